/*
 * Serves the action-center page after confirming the login, returning a partial view for Ajax
 * requests and a full view otherwise, and serves a separate filter view.
 */
using System.Threading.Tasks;
using System.Web.Mvc;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    [Authorize]
    public class ActionCenterController : BaseController
    {
        //
        // GET: /ActionCenter/
        public async virtual Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // The same action serves in-page Ajax loading with a partial view and direct
            // navigation with a full page.
            if (Request.IsAjaxRequest())
                return PartialView();
            else
                return View();
        }

        //Filters View
        public virtual ActionResult FilterView()
        {
            // No LoginUser call is made here, so the class-level Authorize attribute is the only
            // check before the view is returned.
            return View();
        }
    }
}
