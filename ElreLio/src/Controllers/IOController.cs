/*
 * Serves the IO page and the JSON lookups that fill its filter lists. Every action except
 * FilterView first awaits LoginUser and returns UserNotAuthenticate's result if it fails. Index
 * returns a partial view for Ajax requests and a full view otherwise. Each POST lookup builds a
 * service with the current UserId as SpecialUserId, then sorts the rows by upper-cased name and
 * reduces them to id and name pairs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using ElreLio.AppLogic;
using ElreLio.Models;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application.Helper;
using SYTAREX.Resources;

namespace ElreLio.Controllers
{
    [Authorize]
    public class IOController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }
            else
            {
                if (Request.IsAjaxRequest())
                {
                    return PartialView();
                }
                else
                {
                    return View();
                }
            }
        } //Index

        /// <summary>
        /// This action has no login check, unlike the other actions.
        /// </summary>
        public virtual ActionResult FilterView()
        {
            return View();
        } //FilterView

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetFieldUnits()
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            FieldUnitSAL serviceFU = new FieldUnitSAL() { SpecialUserId = UserId };
            // Names are compared upper-cased, so "beta", "Alpha" and "ALPHA2" come back as Alpha,
            // ALPHA2, beta whatever their case. ToUpper is called on every Name, so each row needs
            // a non-null one.
            var data = (await serviceFU.GetLookup())
                       .OrderBy(f => f.Name.ToUpper()).Select(f => new { id = f.Id, name = f.Name });

            // The reply is a JSON array of {id, name} objects. Because the action is POST-only,
            // Json needs no AllowGet flag.
            return Json(data);
        } //GetFieldUnits

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetDomains()
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            DomainSAL serviceDomain = new DomainSAL() { SpecialUserId = UserId };
            var domains = (await serviceDomain.GetLookup())
                          .OrderBy(d => d.Name.ToUpper()).Select(d => new { id = d.Id, name = d.Name });

            return Json(domains);
        } //GetDomains

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetMainLines(int fieldUnit, int domain)
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            MainLineSAL serviceMainLine = new MainLineSAL() { SpecialUserId = UserId };
            // Exactly one of the two branches below assigns the list, so it is never left null
            // when sorted.
            List<MainLineLookupData> mainLines = null;
            // A domain of 0 means the lookup is by field unit. Any other value searches by
            // operational domain, and the field unit is ignored.
            if (domain == 0) //Search by FieldUnit
            {
                mainLines = await serviceMainLine.GetLookup(fieldUnit);
            }
            else //Search by Domain
            {
                mainLines = await serviceMainLine.GetLookupByOperationalDomain(domain);
            }

            // Main lines get the same case-insensitive ordering and id and name shape as field
            // units and domains, so the client fills all three lists the same way.
            var data = mainLines
                       .OrderBy(ml => ml.Name.ToUpper()).Select(ml => new { id = ml.Id, name = ml.Name });

            return Json(data);
        } //GetMainLines
    } //IOController
}
