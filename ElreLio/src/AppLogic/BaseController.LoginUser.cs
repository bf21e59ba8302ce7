/*
 * Resolves the signed-in user for the current request and fills the controller's per-request state
 * before a view renders. LoginUser first awaits the license check, then reads the client's UTC
 * offset, loads the user and sets CurrentUser, UserId and the display name. It then decodes the
 * user's stored view settings and turns them into ViewBag flags that decide which menus and
 * sections the views show. It returns true only when a user was found and every step finished
 * without an exception.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Mvc;
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using ElreLio.Models;
using WD.Model;

namespace ElreLio.AppLogic
{
    public partial class BaseController : Controller
    {
        /// <summary>
        /// Returns false for anonymous requests and for any failure in the try block, and true once
        /// all ViewBag flags are set.
        /// </summary>
        protected async Task<bool> LoginUser()
        {

            // This call is outside the try, so an exception it raises reaches the caller instead
            // of turning into a false result.
            await CheckSystemLicense();

            try
            {

                // The offset is reset first so a missing or non-numeric header leaves 0, not the
                // value left over from an earlier call on this controller.
                UtcOffset = 0;
                var header = Request.Headers.Get("utcOffset");
                if (!string.IsNullOrEmpty(header))
                {
                    var i = 0;
                    if (int.TryParse(header, out i))
                    {
                        // The header value is stored with its sign flipped, so a header of "120"
                        // gives UtcOffset -120 and "-60" gives 60.
                        UtcOffset = -1 * i;
                    }
                }

                var user = await ElreLioUtils.GetUser(this.Request);

                // A wrapper with no inner User counts as anonymous, like a null result, and UserId
                // -1 marks that no user is signed in.
                if (user == null || user.User == null)
                {
                    ViewBag.CurrentUser = null;
                    CurrentUser = null;

                    UserId = -1;
                    return false;
                }
                else
                {
                    CurrentUser = user;
                    ViewBag.CurrentUser = user;

                    UserId = user.User.Id;
                    // The display name falls back to Login when FirstName is empty, and LastName
                    // is appended only when present, so "Ana" and "Ruiz" give "Ana Ruiz" and "Ana"
                    // alone gives "Ana".
                    if (string.IsNullOrEmpty(user.User.FirstName))
                    {
                        ViewBag.UserName = user.User.Login;
                    }
                    else
                    {
                        string displayName = user.User.FirstName;

                        if (!string.IsNullOrEmpty(user.User.LastName))
                        {
                            displayName += " " + user.User.LastName;
                        }

                        ViewBag.UserName = displayName;
                    }
                }


                // The stored JSON is decoded on every login, and a null result is replaced with a
                // new default object so the flag checks below never dereference null.
                var userFilterViews = XmlHelper.DeserializeFromJson<UserFilterView>(user.User.UserWebFilterViews);
                if (userFilterViews == null)
                {
                    userFilterViews = new UserFilterView();
                }

                user.UserFilterViews = userFilterViews;

                // The map needs three things: its view setting, a non-blank API key held elsewhere
                // in this controller, and the user's own map permission.
                ViewBag.CanGIS = userFilterViews.Map && !string.IsNullOrWhiteSpace(gisAPIKey) && user.CanViewMap();
                
                //Native Menus
                ViewBag.CanIrrigationPrograms = userFilterViews.IrrigationView && userFilterViews.IV_IrrigationPrograms && user.CanViewIrrigationPrograms();
                // Each native menu needs the IrrigationView master switch, its own IV_ setting and
                // the matching permission check on the user.
                ViewBag.CanMainLines = userFilterViews.IrrigationView && userFilterViews.IV_MainLines && user.CanViewMainLines();
                ViewBag.CanFertPumps = userFilterViews.IrrigationView && userFilterViews.IV_FertPumps && user.CanViewFertPumps();
                ViewBag.CanFertFarms = userFilterViews.IrrigationView && userFilterViews.IV_FertFarms && user.CanViewFertFarms();
                // If IV_FertTanks is a nullable bool, "!= false" lets a null value count as
                // enabled, while the plain "&&" terms need an explicit true.
                ViewBag.CanFertTanks = userFilterViews.IrrigationView && userFilterViews.IV_FertTanks != false && user.CanViewFertTanks();
                ViewBag.CanFilterPrograms = userFilterViews.IrrigationView && userFilterViews.IV_FilterPrograms && user.CanViewFilterPrograms();

                ViewBag.CanIOs = userFilterViews.IrrigationView && userFilterViews.IV_IO && user.CanViewIO();

                // Each I/O sub-type builds on CanIOs, which already includes the user's I/O
                // permission, and adds its own IV_IO_ setting.
                ViewBag.CanIO_DIs = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_DI;
                ViewBag.CanIO_DOs = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_DO;
                ViewBag.CanIO_AIs = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_AI;
                ViewBag.CanIO_AOs = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_AO;
                ViewBag.CanIO_Meters = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_Meter;
                ViewBag.CanIO_Sensors = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_Sensor;
                ViewBag.CanIO_IntFlags = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_IntFlag;
                ViewBag.CanIO_ExtFlags = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_ExtFlag;
                ViewBag.CanIO_LogFlags = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_LogFlag;
                ViewBag.CanIO_VirtualAIs = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_VirtualAI;
                ViewBag.CanIO_VirtualMeters = ViewBag.CanIOs && userFilterViews.IrrigationView && userFilterViews.IV_IO && userFilterViews.IV_IO_VirtualMeter;

                //Action Center
                ViewBag.Can_EventLogs = userFilterViews.EventLog;
                ViewBag.Can_ActionCenter = userFilterViews.ActionCenter;

                // Action Center sub-pages are shown only when the ActionCenter section itself is
                // enabled.
                ViewBag.Can_FieldUnitActionCenter = userFilterViews.ActionCenter && userFilterViews.ActionCenter_FieldUnits;
                ViewBag.Can_WeatherStations = userFilterViews.ActionCenter && userFilterViews.ActionCenter_WeatherStations;
                ViewBag.Can_CropTypes = userFilterViews.ActionCenter && userFilterViews.ActionCenter_CropTypes;

                // Net protection pages also need the Supervisor flag, so a non-supervisor never
                // sees them whatever the view settings say.
                ViewBag.Can_NetProtects = user.User.Supervisor && userFilterViews.ActionCenter && userFilterViews.ActionCenter_NetProtects;
                ViewBag.Can_CalcValueDigitals = userFilterViews.ActionCenter && userFilterViews.ActionCenter_CalcValueDigitals;
                ViewBag.Can_CalcValueAnalogs = userFilterViews.ActionCenter && userFilterViews.ActionCenter_CalcValueAnalogs;

                ViewBag.Can_Hardware = userFilterViews.Hardware;

                // Each hardware type is gated by the Hardware section switch plus its own setting.
                ViewBag.Can_FieldUnitHardware = userFilterViews.Hardware && userFilterViews.Hardware_FieldUnits;
                ViewBag.Can_LocalModuleHardware = userFilterViews.Hardware && userFilterViews.Hardware_LocalModules;
                ViewBag.Can_VelvetroHardware = userFilterViews.Hardware && userFilterViews.Hardware_Intracts;
                ViewBag.Can_ImpactHardware = userFilterViews.Hardware && userFilterViews.Hardware_Impacts;
                ViewBag.Can_PIUHardware = userFilterViews.Hardware && userFilterViews.Hardware_PIUs;
                ViewBag.Can_PiccoloXRHardware = userFilterViews.Hardware && userFilterViews.Hardware_PiccoloXRs;
                ViewBag.Can_IRRInetMSlaveHardware = userFilterViews.Hardware && userFilterViews.Hardware_IRRInetMSlaves;
                // The same "!= false" test is used here, so a null setting, if the property allows
                // one, shows these three hardware types.
                ViewBag.Can_SCCommHardware = userFilterViews.Hardware && userFilterViews.Hardware_SCComms != false;
                ViewBag.Can_SrcDecHardware = userFilterViews.Hardware && userFilterViews.Hardware_SrcDecs != false;
                ViewBag.Can_SrcDecAdapterHardware = userFilterViews.Hardware && userFilterViews.Hardware_SrcDecAdapters != false;

                ViewBag.Can_OpDomains = userFilterViews.OperationalDomains;
                ViewBag.Can_UserViews = userFilterViews.UserViews;

                // Dashboard widgets follow the same pattern: the Dashboard switch and the widget's
                // own setting.
                ViewBag.Can_Dashboard = userFilterViews.Dashboard;
                ViewBag.Can_Dashboard_Irrigation = userFilterViews.Dashboard && userFilterViews.Dashboard_Irrigation;
                ViewBag.Can_Dashboard_MainLine = userFilterViews.Dashboard && userFilterViews.Dashboard_MainLine;
                ViewBag.Can_Dashboard_DO = userFilterViews.Dashboard && userFilterViews.Dashboard_DO;
                ViewBag.Can_Dashboard_FertPump = userFilterViews.Dashboard && userFilterViews.Dashboard_FertPump;
                ViewBag.Can_Dashboard_FilterProgram = userFilterViews.Dashboard && userFilterViews.Dashboard_FilterProgram;
                ViewBag.Can_Dashboard_Hardware = userFilterViews.Dashboard && userFilterViews.Dashboard_Hardware;
                ViewBag.Can_Dashboard_FieldUnit = userFilterViews.Dashboard && userFilterViews.Dashboard_FieldUnit != false;
                ViewBag.Can_Dashboard_Accumulation = userFilterViews.Dashboard && userFilterViews.Dashboard_Accumulation;

                return true;
            }
            catch (Exception)
            {
                // Any exception returns false, but CurrentUser, UserId and ViewBag values set
                // before the throw stay as they were.
                return false;
            }
        }
    }
}
