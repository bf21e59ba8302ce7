/*
 * Builds the dashboard summary for one field unit, for one domain or for the entire system.
 * Subsystem summaries come from SubSystemSummarySAL, and its field-unit and domain lookups are
 * indexed by id to supply a name and description. In the whole-system case, supervisors get a
 * summary combined from the per-field-unit records, while other users get the stored record of
 * type All. A load error or a missing summary returns an empty JSON result instead of a view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;

namespace ElreLio.Controllers
{
    [Authorize]
    public class DashboardController : BaseController
    {
        //
        // GET: /Dashboard/
        public async virtual Task<ActionResult> Index(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var dbSal = new SubSystemSummarySAL();
            dbSal.SpecialUserId = UserId;

            List<SubSystemSummary> subSystems;

            // A field unit id takes precedence over a domain id when both are given. When both are
            // 0, the field-unit query is called with id 0 for the whole system.
            if (fieldUnitId > 0)
                subSystems = await dbSal.GetByFieldUnitId(fieldUnitId, true, true);
            else
                if (domainId > 0)
                    subSystems = await dbSal.GetByDomainAsync(domainId, true, true);
                else
                    subSystems = await dbSal.GetByFieldUnitId(0, true, true); //this will fetch all the sts

            // A nonzero ErrorCode from the service ends the request with an empty JSON result that
            // allows GET.
            if (dbSal.ErrorCode != 0)
                return new JsonResult { JsonRequestBehavior = JsonRequestBehavior.AllowGet };

            var fieldUnitsMap =
                new Dictionary<int, FldUnitViewLookupData>();

            // For duplicate ids the first lookup seen is kept, so repeated ids never make Add
            // throw.
            foreach (var lookup in dbSal.FieldUnits)
                if (!fieldUnitsMap.ContainsKey(lookup.Id))
                    fieldUnitsMap.Add(lookup.Id, lookup);

            var domainsMap = new Dictionary<int, LookupData>();

            foreach (var lookup in dbSal.Domains)
                if (!domainsMap.ContainsKey(lookup.Id))
                    domainsMap.Add(lookup.Id, lookup);

            await ElreLioUtils.PrepareCacheData();

            var project = ProjectBL.GetProject();

            SubSystemSummary subSystem = null;
            DashboardModel model = null;

            // In the whole-system case, supervisors get a new summary that
            // SubSystemSummaryBL.Update fills from only the FieldUnit-type records. Other users
            // get the first record of type All, if there is one.
            if (fieldUnitId == 0 && domainId == 0)
            {
                //in ALL, Pull up all of the summary records
                if (CurrentUser.User.Supervisor)
                {
                    subSystem = new SubSystemSummary();
                    SubSystemSummaryBL.Update(subSystem, subSystems.Where(s => s.SubSystemType == (int) IccEntityType.FieldUnit).ToList(), false);
                }
                else
                {
                    foreach (var sts in subSystems)
                        if (sts.SubSystemType == (int) IccEntityType.All)
                        {
                            subSystem = sts;
                            break;
                        }
                }

                if (subSystem == null)
                    return new JsonResult { JsonRequestBehavior = JsonRequestBehavior.AllowGet };

                model = new DashboardModel(subSystem, IccDictionary.EntireSystem, string.Empty, project);
            }
            else
            {
                string name = string.Empty, description = string.Empty;

                // For a single field unit or domain, the first returned summary is used. Its name
                // and description come from the lookup map matching its type and id, and they stay
                // empty when no entry matches.
                subSystem = subSystems.FirstOrDefault();

                if (subSystem == null)
                    return new JsonResult { JsonRequestBehavior = JsonRequestBehavior.AllowGet };

                if (subSystem.SubSystemType == (int) IccEntityType.FieldUnit && fieldUnitsMap.ContainsKey(subSystem.SubSystemId))
                {
                    name = fieldUnitsMap[subSystem.SubSystemId].Name;
                    description = fieldUnitsMap[subSystem.SubSystemId].Description;
                }
                if (subSystem.SubSystemType == (int) IccEntityType.Domain && domainsMap.ContainsKey(subSystem.SubSystemId))
                {
                    name = domainsMap[subSystem.SubSystemId].Name;
                    description = domainsMap[subSystem.SubSystemId].Description;
                }

                model = new DashboardModel(subSystem, name, description, project);
            }

            // Ajax requests get the model as a partial view, while other requests get the full
            // view.
            if (Request.IsAjaxRequest())
                return PartialView(model);
            else
                return View(model);
        }
    }
}
