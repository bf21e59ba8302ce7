/*
 * Serves the hardware page, as a partial view for AJAX requests, and a filter view.
 */
using SYTAREX.Application;
using ElreLio.AppLogic;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace ElreLio.Controllers
{
    [Authorize]
    public class HardwareController : BaseController
    {
        // GET: Hardware
        public virtual async Task<ActionResult> Index()
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();
            if (Request.IsAjaxRequest()) return PartialView();
            return View();
        }

        // GET: Hardware/FilterView
        public virtual ActionResult FilterView()
        {
            // No LoginUser call here, unlike Index.
            return View();
        }
    }
}
