/*
 * Shows user views: GetModel(int) fetches the view's lookup rows, takes row 0 as the view and,
 * when present, row 1 as the image Base64 (Description) and item-info JSON (Name), copies the
 * service's digital inputs and outputs into side and child lists, and builds a UserViewModel.
 * ShowView renders Details only for ajax requests and sends other requests to the Home page, while
 * GetViewImage returns the image source and items as JSON, or a plain string on failure.
 */
using SYTAREX.Application;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace ElreLio.Controllers
{
    [Authorize]
    public class UserViewController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            // The default page shows the view with id 0.
            return await ShowView(0); // Compelled show the default one
        }

        private async Task<UserViewModel> GetModel(int id)
        {
            UserViewSAL service = new UserViewSAL { SpecialUserId = UserId };
            List<UserViewLookupData> result = await service.GetUserViewImage(id);
            // A null or empty result yields a null model, which the callers report as not found.
            if (result == null || result.Count < 1)
            {
                return null;
            }
            UserViewLookupData uv = result[0];
            string imageBase64 = string.Empty;
            string uvItemsInfoJson = string.Empty;
            if (result.Count > 1)
            {
                imageBase64 = result[1].Description;
                uvItemsInfoJson = result[1].Name;
            }
            List<LookupData> sideViews = new List<LookupData>();
            List<LookupData> childViews = new List<LookupData>();

            // DigitalInputs and DigitalOutputs are read from the same service instance after
            // GetUserViewImage, and each copy uses AccessId as both OwnerId and AccessId.
            foreach (DigitalInputLookupData di in service.DigitalInputs)
            {
                sideViews.Add(new LookupData { Id = di.Id, OwnerId = di.AccessId, Name = di.Name, Description = di.Description, AccessId = di.AccessId });
            }
            foreach (DigitalOutputLookupData dout in service.DigitalOutputs)
            {
                childViews.Add(new LookupData { Id = dout.Id, OwnerId = dout.AccessId, Name = dout.Name, Description = dout.Description, AccessId = dout.AccessId });
            }
            return await GetModel(uv, imageBase64, uvItemsInfoJson, sideViews, childViews);
        }

        private async Task<UserViewModel> GetModel(UserViewLookupData uv, string imageBase64, string uvItemsInfoJson, List<LookupData> sideViews, List<LookupData> childViews)
        {
            if (uv == null)
            {
                return null;
            }
            return new UserViewModel(uv, imageBase64, uvItemsInfoJson , sideViews, childViews) ;
        }

        public virtual async Task<ActionResult> ShowView(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();
            // Cache data is prepared before the model is built, as GetViewImage also does.
            await ElreLioUtils.PrepareCacheData(); // just in case

            UserViewModel model = await GetModel(id);
            if (model == null)
            {
                return HttpNotFound(string.Format("No data for id={0}", id));
            }

            model.User = CurrentUser;

            ViewBag.PageName = "userview-details";
            ViewBag.CurrentURL = Request.RawUrl;

            // Only ajax requests get the Details view; a direct page load is redirected to the
            // Home page.
            if (Request.IsAjaxRequest())
            {
                return View("Details", model);
            }
            else // do the normal thing
                return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Returns object so a failure can be a plain string instead of an ActionResult; the
        /// success JSON is allowed on GET requests.
        /// </summary>
        public virtual async Task<object> GetViewImage(int id)
        {
            object result;
            if (!await LoginUser())
            {
                result = "NOT Authorized";
                return result;
            }
            await ElreLioUtils.PrepareCacheData(); // just in case

            UserViewModel model = await GetModel(id);
            if (model == null)
            {
                result = "Not found";
                return result;
            }

            return Json(new {  ImageSrc = model.ImageSrc , UserViewImageItems = model.UserViewImageItems }, JsonRequestBehavior.AllowGet);
        }
    }
}
