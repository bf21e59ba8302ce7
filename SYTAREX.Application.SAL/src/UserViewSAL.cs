/*
 * Client-side access to user views and the data shown in them. The read and save methods get the
 * IUserViewService from ServiceHelper, run one service call through the inherited ExecuteAsync,
 * and pass the response to Uncompress, which rebuilds the compressed parts into typed properties
 * before anything is read. Lookup methods return the requested part of the response, or null when
 * the response or that part is missing. LoadViewData, LoadMapElements and GetUserViewImage return
 * nothing or little and instead copy the results into this object's public properties, which
 * callers then read. ViewsDetails travels both ways: each Save sends its current value and
 * replaces it with the server's copy.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds the results of the last load as instance state, so one instance should serve one view
    /// or map context at a time; a later load overwrites what an earlier one stored.
    /// </summary>
    public class UserViewSAL : CommonSAL<IUserViewService>
    {
        #region "Fields"
        /// <summary>
        /// These properties are filled by LoadViewData and LoadMapElements, and the first two also
        /// by GetUserViewImage. Each load assigns every list it covers straight from the response,
        /// so a list the server did not send becomes null rather than keeping its old value.
        /// </summary>
        public List<DigitalInputLookupData> DigitalInputs { get; set; }
        public List<DigitalOutputLookupData> DigitalOutputs { get; set; }
        public List<SensorLookupData> AnalogInputs { get; set; }
        public List<SensorLookupData> AnalogOutputs { get; set; }
        public List<MeterLookupData> MeterDIs { get; set; }
        public List<SensorLookupData> SensorDIs { get; set; }
        public List<MeterLookupData> VirtualMeters { get; set; }
        public List<SensorLookupData> VirtualAIs { get; set; }
        public List<LookupData> InternalFlags { get; set; }
        public List<LookupData> ExternalFlags { get; set; }
        public List<LookupData> LogicFlags { get; set; }
        /// <summary>
        /// LoadViewData fills IrrigationPrograms and MainLines with full responses. LoadMapElements
        /// fills only the matching *Lookup lists. Which of each pair is current therefore depends
        /// on which loader ran last.
        /// </summary>
        public IrrigationProgramResponse IrrigationPrograms { get; set; }
        public List<IrrProgViewLookupData> IrrigationProgramsLookup { get; set; }
        public MainLineResponse MainLines { get; set; }
        public List<MainLineLookupData> MainLinesLookup { get; set; }
        public FilterProgramResponse FilterPrograms { get; set; }
        public FertPumpResponse FertPumps { get; set; }
        public FertFarmResponse FertFarms { get; set; }
        public FertTankResponse FertTanks { get; set; }
        public ReportDefinitionResponse Charts { get; set; }
        public FieldUnitResponse FieldUnits { get; set; }
        public ScorpioResponse Intracs { get; set; }
        public IRRInetMSlaveResponse IRRInetMSlaves { get; set; }
        public PIUResponse PIUs { get; set; }
        public PiccoloResponse PiccoloXRs { get; set; }
        public FieldUnitModuleResponse LocalModules { get; set; }
        /// <summary>
        /// Sent with every Save request and replaced by the server's copy after a successful Save,
        /// so it carries view details from one save or load into the next.
        /// </summary>
        public List<ViewDetails> ViewsDetails { get; set; }
        public List<SensorLookupData> CalcValueDigitals { get; set; }
        public List<SensorLookupData> CalcValueAnalogs { get; set; }
        public List<SubSystemSummary> FieldUnitSummaries { get; set; }
        public List<SubSystemSummary> DomainSummaries { get; set; }
        public List<SubSystemSummary> UserSummaries { get; set; }
        #endregion

        #region User View Methods

        /// <summary>
        /// Gets all the user views
        /// </summary>
        /// <returns></returns>
        public async Task<List<View>> GetUserViews()
        {
            // The same call starts every method in this class; the false argument is passed
            // through unchanged.
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            UserViewResponse response = null;
            // ExecuteAsync comes from CommonSAL. Uncompress returns at once on a null response, so
            // the null check after it still guards the return.
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetData(request));
            Uncompress(response);
            // A null result means no response or no Views part. An empty list from the server is
            // returned as is, so callers can tell "nothing found" from "call failed".
            if (response == null || response.Views == null)
            {
                return null;
            }
            return response.Views;
        }

        /// <summary>
        /// Gets all user views filtered by parent view ID.
        /// </summary>
        /// <param name="parentViewId">Parent view ID</param>
        /// <returns>List of user views</returns>
        public async Task<List<View>> GetUserViews(int parentViewId)
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            UserViewResponse response = null;
            // Same request as the parameterless overload, narrowed to views under the given parent
            // view.
            request.ParentViewId = parentViewId;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Views == null)
            {
                return null;
            }
            return response.Views;
        }

        /// <summary>
        /// Gets user view identified by id
        /// </summary>
        /// <param name="viewId">The user view id</param>
        public async Task<View> Get(int viewId)
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            // SelectById asks the server for a single view.
            request.SelectById = viewId;
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetData(request));
            Uncompress(response);
            // Anything other than exactly one view yields null; for example, zero matches or two
            // matches for the id both return null instead of a view.
            if (response == null || response.Views == null || response.Views.Count != 1)
            {
                return null;
            }
            return response.Views[0];
        }

        /// <summary>
        /// Gets the user views identified by id
        /// </summary>
        /// <param name="ids">The user view ids</param>
        /// <returns>List of user views</returns>
        public async Task<List<View>> Get(List<int> ids)
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            // The id list goes into the request as given; the result holds whatever views the
            // server matched, which need not be one per id.
            request.SelectByIds = ids;
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Views == null)
            {
                return null;
            }
            return response.Views;
        }

        /// <summary>
        /// Gets the validation list of the user views
        /// </summary>
        /// <returns>Validation list of user views</returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            // This flag makes the server fill ValidationList rather than Views, so only that part
            // is checked here.
            request.JustValidationList = true;
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
            {
                return null;
            }
            return response.ValidationList;
        }

        /// <summary>
        /// Saves the new or updated user view to the database.
        /// Returns the newly saved item.
        /// </summary>
        /// <param name="view">The user view</param>
        /// <returns>The user view saved</returns>
        public async Task<View> Save(View view)
        {
            // Checked before any service call, so a null view throws without contacting the
            // server.
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            // The current ViewsDetails goes out with the view. It is null if nothing has loaded or
            // saved it yet.
            request.ViewsDetails = ViewsDetails;
            // The single view is wrapped in a one-item list, because the service's Update takes a
            // DataList, the same shape the list overload sends.
            request.DataList = new List<View>() { view };
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.Update(request));
            Uncompress(response);
            // A save that returns other than exactly one view returns null and leaves ViewsDetails
            // untouched.
            if (response == null || response.Views == null || response.Views.Count != 1)
            {
                return null;
            }
            // Only reached on success. If the response carries no ViewsDetails, the property
            // becomes null and the next Save sends null.
            ViewsDetails = response.ViewsDetails;
            return response.Views[0];
        }

        /// <summary>
        /// Saves the new or updated user view to the database.
        /// Returns the newly saved items.
        /// </summary>
        /// <param name="views">List of the user views to be saved</param>
        /// <returns>The user views saved</returns>
        public async Task<List<View>> Save(List<View> views)
        {
            if (views == null)
            {
                throw new ArgumentNullException("views");
            }
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            // The whole list goes in one Update call. An empty list is not rejected here and is
            // sent as is.
            request.DataList = views;
            request.ViewsDetails = ViewsDetails;
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Views == null)
            {
                return null;
            }
            // As in the single-view Save, ViewsDetails is replaced only when Views came back.
            ViewsDetails = response.ViewsDetails;
            return response.Views;
        }

        /// <summary>
        /// Gets the lookup data of all user views.
        /// </summary>
        /// <returns>Lookup data of user views</returns>
        public async Task<List<UserViewLookupData>> GetLookup()
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            // JustLookup makes the server fill LookupDataList, rebuilt by Uncompress from key 16.
            request.JustLookup = true;
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Gets all user assignment for a user view
        /// </summary>
        /// <param name="viewId">User view Id</param>
        public async Task<List<ViewUser>> GetAssignedUsers(int viewId)
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            // SelectById together with GetUserViewAssignment asks for the users assigned to that
            // view, returned in UserViewAssignments (key 22 in Uncompress).
            request.SelectById = viewId;
            request.GetUserViewAssignment = true;
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.UserViewAssignments == null)
            {
                return null;
            }
            return response.UserViewAssignments;
        }

        /// <summary>
        /// Saves the user association with a view
        /// </summary>
        /// <param name="viewId">View Id</param>
        /// <param name="userViewAssignments">List of user to be associated with a view</param>
        public async Task<bool> SaveAssignedUsers(int viewId, List<ViewUser> userViewAssignments)
        {
            // The response is not uncompressed or inspected. The method returns true once the
            // awaited call completes, so true reports only that ExecuteAsync did not throw.
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            request.UserViewAssignments = userViewAssignments;
            await ExecuteAsync<UserViewResponse>(service, s => s.SaveAssignments(request));
            return true;
        }

        /// <summary>
        /// Passes the view id straight to GetViewImage with no request object. An empty
        /// LookupDataList is treated like a missing one and yields null, unlike GetLookup. On
        /// success the digital input and output lists are also refreshed as a side effect.
        /// </summary>
        public async Task<List<UserViewLookupData>> GetUserViewImage(int viewId)
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewResponse response = await ExecuteAsync<UserViewResponse>(service, s => s.GetViewImage(viewId));
            Uncompress(response);
            if (response == null || response.LookupDataList == null || response.LookupDataList.Count == 0)
            {
                return null;
            }
            // Only these two lists are updated here; every other loaded property keeps its earlier
            // value.
            DigitalInputs = response.DigitalInputs;
            DigitalOutputs = response.DigitalOutputs;
            return response.LookupDataList;
        }

        /// <summary>
        /// Gets all the element data in the user view
        /// </summary>
        /// <remarks>
        /// NOTE: this function does not populate the "Icon" for programs or main lines
        /// because programs may have custom icons that need to be derived on the client.
        /// </remarks>
        /// <param name="viewId">Id of user view</param>
        /// <param name="includeViewDetails">If set to true, view details will be included</param>
        /// <param name="includeLookupData">If set to true, lookup data for all element types will be included</param>
        /// <returns></returns>
        public async Task LoadViewData(int viewId, bool includeViewDetails, bool includeLookupData)
        {
            // Returns nothing; the view's element data lands in this object's properties, so
            // callers read them after awaiting.
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            request.SelectById = viewId;
            UserViewResponse response = null;
            // Both flags are forwarded to the server as given. Any parts they leave out arrive as
            // null and are stored as null below.
            request.IncludeViewDetails = includeViewDetails;
            request.IncludeLookupData = includeLookupData;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetViewData(request));
            Uncompress(response);
            // ErrorCode is inherited state. When the call reports anything other than NORMAL, the
            // method returns before any assignment, so all properties keep the values from the
            // previous load.
            if (response == null || ErrorCode != SytarexServerErrorCodes.NORMAL)
            {
                return;
            }

            // Every property is overwritten, including with null, so no data from an earlier view
            // survives a successful load.
            DigitalInputs = response.DigitalInputs;
            DigitalOutputs = response.DigitalOutputs;
            AnalogInputs = response.AnalogInputs;
            AnalogOutputs = response.AnalogOutputs;
            MeterDIs = response.MeterDIs;
            SensorDIs = response.SensorDIs;
            VirtualMeters = response.VirtualMeters;
            VirtualAIs = response.VirtualAIs;
            InternalFlags = response.InternalFlags;
            ExternalFlags = response.ExternalFlags;
            LogicFlags = response.LogicFlags;
            // Full program and main line responses are stored here. Their Icon values are not
            // filled by the server, so the client derives them.
            IrrigationPrograms = response.IrrigationPrograms;
            MainLines = response.MainLines;
            FilterPrograms = response.FilterPrograms;
            FertPumps = response.FertPumps;
            FertFarms = response.FertFarms;
            FertTanks = response.FertTanks;
            Charts = response.Charts;
            FieldUnits = response.FieldUnits;
            Intracs = response.Intracs;
            IRRInetMSlaves = response.IRRInetMSlaves;
            PIUs = response.PIUs;
            // The response names this part Piccolos; it is stored under PiccoloXRs.
            PiccoloXRs = response.Piccolos;
            LocalModules = response.LocalModules;
            // Also refreshes the ViewsDetails that the next Save will send.
            ViewsDetails = response.ViewsDetails;
            CalcValueDigitals = response.CalcValueDigitals;
            CalcValueAnalogs = response.CalcValueAnalogs;
            FieldUnitSummaries = response.FieldUnitSummaries;
            DomainSummaries = response.DomainSummaries;
            UserSummaries = response.UserSummaries;
        }

        /// <summary>
        /// Gets all elements in the domain map
        /// </summary>
        /// <param name="type">Element type</param>
        /// <param name="domainId">Domain ID</param>
        /// <param name="fieldUnitId">Field Unit ID</param>
        public async Task LoadMapElements(IccEntityType type, int domainId, int fieldUnitId)
        {
            // Selects map elements by element type, domain and field unit, all forwarded without
            // checks.
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();
            request.ElementType = type;
            request.Domain = domainId;
            request.FieldUnitId = fieldUnitId;
            UserViewResponse response = null;
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetMapElements(request));
            Uncompress(response);
            // Same guard as LoadViewData: on a missing response or a non-NORMAL ErrorCode, the
            // earlier property values are kept.
            if (response == null || ErrorCode != SytarexServerErrorCodes.NORMAL)
            {
                return;
            }
            DigitalInputs = response.DigitalInputs;
            DigitalOutputs = response.DigitalOutputs;
            AnalogInputs = response.AnalogInputs;
            AnalogOutputs = response.AnalogOutputs;
            MeterDIs = response.MeterDIs;
            SensorDIs = response.SensorDIs;
            VirtualMeters = response.VirtualMeters;
            VirtualAIs = response.VirtualAIs;
            InternalFlags = response.InternalFlags;
            ExternalFlags = response.ExternalFlags;
            LogicFlags = response.LogicFlags;
            // Here only the lookup variants are stored. IrrigationPrograms and MainLines are not
            // touched, so they may still hold data from an earlier LoadViewData.
            IrrigationProgramsLookup = response.IrrigationProgramsLookup;
            MainLinesLookup = response.MainLinesLookup;
            FilterPrograms = response.FilterPrograms;
            FertPumps = response.FertPumps;
            FertFarms = response.FertFarms;
            FertTanks = response.FertTanks;
            Charts = response.Charts;
            FieldUnits = response.FieldUnits;
            Intracs = response.Intracs;
            IRRInetMSlaves = response.IRRInetMSlaves;
            PIUs = response.PIUs;
            PiccoloXRs = response.Piccolos;
            LocalModules = response.LocalModules;
            // ViewsDetails is replaced here too, which changes what a later Save sends.
            ViewsDetails = response.ViewsDetails;
            CalcValueDigitals = response.CalcValueDigitals;
            CalcValueAnalogs = response.CalcValueAnalogs;
            FieldUnitSummaries = response.FieldUnitSummaries;
            DomainSummaries = response.DomainSummaries;
            UserSummaries = response.UserSummaries;
        }

        public async Task<string[]> GetCustomIconPacks()
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();            
            UserViewResponse response = null;
            // CustomIconPacks is filled by Uncompress from key 3.
            response = await ExecuteAsync<UserViewResponse>(service, s => s.GetCustomIconPacks(request));
            Uncompress(response);

            // Reading from a null response throws; the catch turns that, or any other exception,
            // into a null result.
            try
            {
                return response.CustomIconPacks;
            }
            catch
            {
                return null;
            }            
        }
        #endregion

        /// <summary>
        /// Only asks the server to start the generator. The response is neither uncompressed nor
        /// returned, so failures show only through the inherited error state.
        /// </summary>
        public async Task StartUserViewImageGenerator()
        {
            IUserViewService service = ServiceHelper.GetService<IUserViewService>(false);
            UserViewRequest request = new UserViewRequest();            
            await ExecuteAsync<UserViewResponse>(service, s => s.StartUserViewImageGenerator(request));           
        }

        #region "Inernal Methods"
        /// <summary>
        /// Rebuilds response parts from ZipData in place. Each key names the part to restore. For
        /// plain lists the bytes at that key are deserialized into the matching property. For
        /// nested responses the key only triggers that type's own Uncompress on the nested object,
        /// and the ZipData entry is not read. Called after every service response in this class; it
        /// is internal and static, so it needs no instance.
        /// </summary>
        internal static void Uncompress(UserViewResponse response)
        {
            // Without ZipData nothing was compressed, and the response properties are left exactly
            // as received.
            if (response == null || response.ZipData == null)
            {
                return;
            }
            // Every key writes a different property, so the order in which keys are enumerated
            // does not change the result. Keys with no case below are ignored.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    // For example, a response carrying key 0 gets AnalogInputs rebuilt from that
                    // entry's bytes; without key 0, AnalogInputs keeps whatever the response
                    // already held.
                    case 0:
                        {
                            response.AnalogInputs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 1:
                        {
                            response.AnalogOutputs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                            break;
                        }
                    // Key 2 delegates to ReportDefinitionSAL.Uncompress on the nested Charts
                    // response; the same pattern follows for keys 7, 8, 9, 11, 12, 13, 14, 17, 19,
                    // 20 and 33.
                    case 2:
                        {
                            ReportDefinitionSAL.Uncompress(response.Charts);
                            break;
                        }
                    case 3:
                        {
                            // Key 3 restores the string array returned by GetCustomIconPacks.
                            response.CustomIconPacks = SYTAREX.Common.Utilities.Deserialize<string[]>(response.ZipData[key]);
                            break;
                        }
                    case 4:
                        {
                            response.DigitalInputs = SYTAREX.Common.Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 5:
                        {
                            response.DigitalOutputs = SYTAREX.Common.Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 6:
                        {
                            response.ExternalFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 7:
                        {
                            FertPumpSAL.Uncompress(response.FertPumps);
                            break;
                        }
                    case 8:
                        {
                            FieldUnitSAL.Uncompress(response.FieldUnits);
                            break;
                        }
                    case 9:
                        {
                            FilterProgramSAL.Uncompress(response.FilterPrograms);
                            break;
                        }
                    case 10:
                        {
                            response.InternalFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 11:
                        {
                            ScorpioSAL.Uncompress(response.Intracs);
                            break;
                        }
                    case 12:
                        {
                            IrrigationProgram_SAL.Uncompress(response.IrrigationPrograms);
                            break;
                        }
                    case 13:
                        {
                            IRRInetMSlaveSAL.Uncompress(response.IRRInetMSlaves);
                            break;
                        }
                    case 14:
                        {
                            LocalModuleSAL.Uncompress(response.LocalModules);
                            break;
                        }
                    case 15:
                        {
                            response.LogicFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 16:
                        {
                            // Key 16 restores the list read by GetLookup and GetUserViewImage.
                            response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<UserViewLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 17:
                        {
                            MainLineSAL.Uncompress(response.MainLines);
                            break;
                        }
                    case 18:
                        {
                            response.MeterDIs = SYTAREX.Common.Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 19:
                        {
                            PiccoloSAL.Uncompress(response.Piccolos);
                            break;
                        }
                    case 20:
                        {
                            PiuSAL.Uncompress(response.PIUs);
                            break;
                        }
                    case 21:
                        {
                            response.SensorDIs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 22:
                        {
                            // Key 22 restores the assignments read by GetAssignedUsers.
                            response.UserViewAssignments = SYTAREX.Common.Utilities.Deserialize<List<ViewUser>>(response.ZipData[key]);
                            break;
                        }
                    case 23:
                        {
                            response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                            break;
                        }
                    case 24:
                        {
                            // Key 24 restores the Views list that GetUserViews, Get and both Save
                            // overloads check and return.
                            response.Views = SYTAREX.Common.Utilities.Deserialize<List<View>>(response.ZipData[key]);
                            break;
                        }
                    case 25:
                        {
                            // Key 25 restores ViewsDetails, which Save and both loaders copy into
                            // this object's property.
                            response.ViewsDetails = SYTAREX.Common.Utilities.Deserialize<List<ViewDetails>>(response.ZipData[key]);
                            break;
                        }
                    case 26:
                        {
                            response.VirtualAIs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 27:
                        {
                            response.VirtualMeters = SYTAREX.Common.Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 28:
                        {
                            response.CalcValueDigitals = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 29:
                        {
                            response.CalcValueAnalogs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 30:
                        {
                            // Keys 30 to 32 restore the three summary lists, each into its own
                            // property.
                            response.FieldUnitSummaries = SYTAREX.Common.Utilities.Deserialize<List<SubSystemSummary>>(response.ZipData[key]);
                            break;
                        }
                    case 31:
                        {
                            response.DomainSummaries = SYTAREX.Common.Utilities.Deserialize<List<SubSystemSummary>>(response.ZipData[key]);
                            break;
                        }
                    case 32:
                        {
                            response.UserSummaries = SYTAREX.Common.Utilities.Deserialize<List<SubSystemSummary>>(response.ZipData[key]);
                            break;
                        }
                    case 33:
                        {
                            // Key 33 delegates to FertTank_SAL for the nested tank response.
                            FertTank_SAL.Uncompress(response.FertTanks);
                            break;
                        }
                    case 34:
                        {
                            // Keys 34 and 35 restore the lookup lists that LoadMapElements stores
                            // instead of the full program and main line responses.
                            response.IrrigationProgramsLookup = SYTAREX.Common.Utilities.Deserialize<List<IrrProgViewLookupData>>(response.ZipData[key]);
                            break;
                        }
                    case 35:
                        {
                            response.MainLinesLookup = SYTAREX.Common.Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[key]);
                            break;
                        }
                }
            }
        }
        #endregion
    }

}
