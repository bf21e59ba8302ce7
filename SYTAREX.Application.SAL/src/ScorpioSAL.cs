using SYTAREX.Common;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using SYTAREX.Domain;
using SYTAREX.Application.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Application
{
    /// <summary>
    /// Service Access Layer for Scorpio
    /// </summary>
    public class ScorpioSAL : CommonSAL<IScorpioService>
    {

        public List<DigitalOutputLookupData> DOsLookup { get; set; }

        public List<DigitalInputLookupData> DIsLookup { get; set; }

        public List<MeterLookupData> MetersLookup { get; set; }

        public List<SensorLookupData> SensorsLookup { get; set; }

        public List<SensorLookupData> AIsLookup { get; set; }

        public List<SensorLookupData> AOsLookup { get; set; }

        public List<LookupData> FieldUnitsLookup { get; set; }

        public List<IOModuleLookupData> RoutersLookup { get; set; }

        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Set only from a response through UpdateFromResponse. Outside callers cannot assign it.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        public Project Project { get; set; }

        /// <summary>
        /// Gets Scorpio for specific scorpioId
        /// </summary>
        /// <param name="scorpioId">
        /// The id of Scorpio that should be returned.
        /// </param>
        /// <param name="includeIO">
        /// True if I/O should also return
        /// </param>
        /// <returns>
        /// Scorpio (the one or null).
        /// </returns>
        public async Task<Scorpio> Get(int scorpioId, bool includeIO = false)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectById = scorpioId;
            request.IncludeElementsLookups = includeIO;
            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            // Anything other than exactly one match, including zero matches or duplicates, yields
            // null rather than an exception.
            if (response == null || response.Scorpios == null || response.Scorpios.Count != 1)
            {
                return null;
            }
            else
            {
                return response.Scorpios[0];
            }
        }

        /// <summary>
        /// Get a list of scorpios for a list of ids
        /// </summary>
        /// <param name="ids">
        /// The list of ids.
        /// </param>
        /// <returns>
        /// The list of Scorpios for these ids
        /// </returns>
        public async Task<List<Scorpio>> Get(List<int> ids)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectByIds = ids;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            // The returned list is not matched against the requested ids. Ids the server does not
            // find are simply absent from it.
            if (response == null || response.Scorpios == null)
            {
                return null;
            }
            else
            {
                return response.Scorpios;
            }
        }

        /// <summary>
        /// Gets Scorpio for specific field id and internal number
        /// </summary>
        /// <param name="fieldUnitId">
        /// FieldUnit id to look the scorpio at.
        /// </param>
        /// <param name="internalNum">
        /// Internal number of Scorpio
        /// </param>
        /// <returns>
        /// Scorpio (the one or null).
        /// </returns>
        public async Task<Scorpio> Get(int fieldUnitId, int internalNum)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            // A field unit id paired with an internal number is expected to identify one Scorpio.
            // Zero results or several results both return null.
            if (response == null || response.Scorpios == null || response.Scorpios.Count != 1)
            {
                return null;
            }
            else
            {
                return response.Scorpios[0];
            }
        }

        /// <summary>
        /// Gets Scorpio for specific fieldUnitId
        /// </summary>
        /// <param name="fieldUnitId">
        /// Id of field to get Scorpios from.
        /// </param>
        /// <returns>
        /// List of Scorpios (the ones or null).
        /// </returns>
        public async Task<List<Scorpio>> GetByFieldUnitId(int fieldUnitId, bool includeLookupData, bool includeProjectData, bool includeElementsCount, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeElementsLookups = includeLookupData;
            request.GetElementsCount = includeElementsCount;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Scorpios == null)
            {
                return null;
            }
            else
            {
                // The lookup properties are refreshed only on this success path. When the call
                // returns null, values from an earlier call remain in place.
                UpdateFromResponse(response);
                return response.Scorpios;
            }
        }

        /// <summary>
        /// Gets Scorpios for specific domainId
        /// </summary>
        /// <param name="domainId">
        /// Id of domain to get Scorpios for.
        /// </param>
        /// <returns>
        /// List of Scorpios (the ones or null).
        /// </returns>
        public async Task<List<Scorpio>> GetByDomainId(int domainId, bool includeLookupData, bool includeProjectData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null, int fieldUnit = 0)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            // A fieldUnit value of 0 is the default, so a caller who leaves it out sends 0 as the
            // field unit selector together with the domain.
            request.SelectFieldUnitId = fieldUnit;
            request.SelectDomainId = domainId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeElementsLookups = includeLookupData;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Scorpios == null)
            {
                return null;
            }
            else
            {
                // Same as GetByFieldUnitId: the cached lookups change only when Scorpios came
                // back.
                UpdateFromResponse(response);
                return response.Scorpios;
            }
        }

        public async Task<List<LookupData>> GetIOByModuleId(int moduleId)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectById = moduleId;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetUsedIO(request));

            Uncompress(response);

            if (response == null || response.IOLookupDataList == null)
            {
                return null;
            }
            else
            {
                return response.IOLookupDataList;
            }
        }

        /// <summary>
        /// Gets the valdation list for all existing scorpios
        /// </summary>
        /// <returns>
        /// The Scorpio validation list
        /// </returns>
        public async Task<List<ScorpioValidationList>> GetValidationList()
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();

            // The request sets no selector, so the validation list covers all Scorpios.
            request.JustValidationList = true;
            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.ValidationList == null)
            {
                return null;
            }
            else
            {
                return response.ValidationList;
            }
        }


        /// <summary>
        /// Save a Scorpio
        /// </summary>
        /// <param name="scorpio">
        /// Scorpio to save or update.
        /// </param>
        /// <returns>
        /// The saved Scorpio, or null if it was not returned.
        /// </returns>
        public async Task<Scorpio> Save(Scorpio scorpio)
        {
            // A null argument is rejected before any proxy is created, so a null input never
            // reaches the service.
            if (scorpio == null)
            {
                throw new ArgumentNullException("scorpio");
            }

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            // A single entity is wrapped in a one-item list because the service accepts only
            // DataList.
            request.DataList = new List<Scorpio>() { scorpio };

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.Update(request));

            Uncompress(response);

            // A single entity saved must come back as exactly one. Any other count yields null,
            // and the caller should not assume that null means the save failed on the server.
            if (response == null || response.Scorpios == null || response.Scorpios.Count != 1)
            {
                return null;
            }
            else
            {
                return response.Scorpios[0];
            }
        }


        /// <summary>
        /// Save the List list of Scorpio
        /// </summary>
        /// <param name="scorpios">
        /// List of Scorpios to save or update.
        /// </param>
        /// <returns>
        /// List of Scorpios in the response(s)
        /// </returns>
        public async Task<List<Scorpio>> Save(List<Scorpio> scorpios)
        {
            return await Save(scorpios, false);
        }

        public async Task<List<Scorpio>> SaveFromField(List<Scorpio> scorpios)
        {
            return await Save(scorpios, true);
        }

        private async Task<List<Scorpio>> Save(List<Scorpio> scorpios, bool fromField)
        {
            if (scorpios == null)
            {
                throw new ArgumentNullException("scorpios");
            }

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.DataList = scorpios;
            request.UpdateFromField = fromField;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.Update(request));

            Uncompress(response);

            // Unlike the single-item Save, this method does not check the count or null-check
            // Scorpios. Callers can receive null or a list whose length differs from the input.
            if (response == null)
            {
                return null;
            }
            else
            {
                return response.Scorpios;
            }
        }


        public async Task<Scorpio> SaveFromField(Scorpio scorpio)
        {
            if (scorpio == null)
            {
                throw new ArgumentNullException("scorpio");
            }

            // An entity with nothing tracked as changed is handed back as is, without a server
            // call. A caller therefore gets the same instance back, not a refreshed copy.
            if (scorpio.TrackingState == TrackableEntities.TrackingState.Unchanged)
            {
                return scorpio;
            }

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.DataList = new List<Scorpio>() { scorpio };

            ScorpioResponse response = null;

            // This flag is set after DataList, but it only has to be set before the Update call.
            // It marks the change as coming from the field unit rather than from a user edit.
            request.UpdateFromField = true;
            response = await ExecuteAsync(proxy, s => s.Update(request));

            Uncompress(response);

            if (response == null || response.Scorpios == null || response.Scorpios.Count != 1)
            {
                return null;
            }
            else
            {
                return response.Scorpios[0];
            }
        }


        /// <summary>
        /// Sample all scorpios from a site
        /// </summary>
        /// <param name="fieldUnitId">
        /// The field unit id of all Scorpios that should be sampled.
        /// </param>
        /// <returns>
        ///  True if successful, false otherwise.
        /// </returns>
        public async Task<bool> Sample(int fieldUnitId)
        {

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectFieldUnitId = fieldUnitId;
            Uncompress(await ExecuteAsync(proxy, s => s.Sample(request)));
            // Success is judged only from ErrorCode, which ExecuteAsync is expected to set. The
            // sample response's content is ignored beyond being uncompressed.
            if (ErrorCode != SytarexServerErrorCodes.NONE)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sample selected Scorpios or a slave in selected scorpio
        /// </summary>
        /// <param name="slaveType">
        /// The type of the slave to sample.
        /// </param>
        /// <param name="id">
        /// The id of sampled Scorpio.
        /// </param>
        /// <returns>
        /// True if operation is successful.
        /// </returns>
        public async Task<bool> SampleById(IccEntityType slaveType, int id)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectById = id;
            request.SelectSlaveType = slaveType;
            Uncompress(await ExecuteAsync(proxy, s => s.Sample(request)));
            // As in Sample, the result depends only on ErrorCode and not on any data in the
            // response.
            if (ErrorCode != SytarexServerErrorCodes.NONE)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Gets the lookup data - no Scorpio returned - just lookup
        /// </summary>
        /// <param name="fieldUnitId">
        /// The field unit id of the scorpio.
        /// </param>
        /// <returns>
        /// List of Scorpio lookup data
        /// </returns>
        public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId)
        {

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            // This request asks for lookup rows only. No Scorpio entities are returned, so the
            // cached lookup properties are not touched.
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            else
            {
                return response.LookupDataList;
            }
        }

        /// <summary>
        /// Gets the Scorpio lookup data by domainId
        /// </summary>
        /// <param name="domainId">
        /// The id of the domain.
        /// </param>
        /// <returns>
        /// List of Scorpio lookup data
        /// </returns>
        public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
        {

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.JustLookup = true;
            request.SelectDomainId = domainId;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            else
            {
                return response.LookupDataList;
            }
        }

        /// <summary>
        /// Get used internal numbers in the field, Used during the creation of a new Scorpio
        /// </summary>
        /// <param name="fieldUnitId">
        /// The field unit id of the scorpio
        /// </param>
        /// <returns>
        /// The list of internal number validation lists
        /// </returns>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // The used internal numbers arrive in FieldList, which is compressed under key 4.
            request.JustInternalNumber = true;

            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FieldList == null)
            {
                return null;
            }
            else
            {
                return response.FieldList;
            }
        }

        /// <summary>
        /// Get the list of entities using the scorpios with fieldUnitId
        /// </summary>
        /// <param name="fieldUnitId">
        /// The field unit id of the scorpio
        /// </param>
        /// <returns>
        /// The list of LookupData that are using this scorpio
        /// </returns>
        public async Task<List<IOModuleLookupData>> GetUsedBy(int fieldUnitId)
        {

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);



            ScorpioRequest request = new ScorpioRequest();
            request.SelectFieldUnitId = fieldUnitId;

            // The request selects by field unit, and this flag asks only for the entities that use
            // those Scorpios, which come back in LookupDataList.
            request.JustUsingBy = true;
            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            else
            {
                return response.LookupDataList;
            }
        }

        /// <summary>
        /// Give an answer to a command
        /// </summary>
        /// <param name="scorpioCommand">
        /// The command type.
        /// </param>
        /// <param name="scorpioId">
        /// The Scorpio id.
        /// </param>
        /// <param name="answer">
        /// The answer of command.
        /// </param>
        public async Task HandleCommandAnswer(Scorpio.ScorpioCommand scorpioCommand, int scorpioId, byte answer)
        {

            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            var request = new ScorpioCommandAnswerRequest();
            request.ScorpioId = scorpioId;
            request.CommandType = scorpioCommand;
            request.Answer = answer;

            // Any reply is discarded. Failures surface only through whatever ExecuteAsync records.
            await ExecuteAsync(proxy, s => s.HandleCommandAnswer(request));
        }

        public int TotalPiccolos { get; set; }

        public int TotalIRRInetMs { get; set; }

        /// <summary>
        /// Gets Scorpios for specific ids in a list of ids
        /// </summary>
        /// <param name="ids">
        /// List of ids
        /// </param>
        /// <returns>
        /// List of Scorpios (the ones or null).
        /// </returns>
        public async Task<List<Scorpio>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData, bool includeElementsCount)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            ScorpioRequest request = new ScorpioRequest();
            request.SelectByIds = ids;
            request.IncludeProjectData = includeProjectData;
            request.IncludeElementsLookups = includeLookupData;
            request.GetElementsCount = includeElementsCount;


            ScorpioResponse response = null;

            response = await ExecuteAsync(proxy, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Scorpios == null)
            {
                return null;
            }
            else
            {
                // Refreshes the cached lookups and totals only when the server returned a Scorpios
                // list.
                UpdateFromResponse(response);
                return response.Scorpios;
            }
        }

        /// <summary>
        /// This method calls neither Uncompress nor a null check. The caller must pass a non-null
        /// response that has already been uncompressed; otherwise the compressed sections are never
        /// read, and a null response throws.
        /// </summary>
        public List<Scorpio> LoadFromResponse(ScorpioResponse response)
        {
            UpdateFromResponse(response);
            return response.Scorpios;
        }

        /// <summary>
        /// Copies every lookup list, the project, the totals, the group headers and the time stamp
        /// from the response into this instance. Each property is overwritten even when the
        /// response carries null for it, so a call made without lookups clears lookups loaded by an
        /// earlier call. The response must not be null.
        /// </summary>
        private void UpdateFromResponse(ScorpioResponse response)
        {
            Project = response.Project;
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            MetersLookup = response.Meter_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            AIsLookup = response.AI_Lookup;
            AOsLookup = response.AO_Lookup;
            FieldUnitsLookup = response.FieldUnits_Lookup;
            RoutersLookup = response.Routers_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            TotalPiccolos = response.TotalPiccolos;
            TotalIRRInetMs = response.TotalIRRInetMs;
            SubSystemGroups = response.GroupsHeaders;
            TimeStamp = response.TimeStamp;
        }

        public async Task HandleReject(Scorpio.ScorpioReject scorpioReject, int id, uint data)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            var request = new ScorpioRejectRequest();
            request.Id = id;
            // The unsigned reject data is cast to int without a range check. Values above
            // int.MaxValue wrap to negative numbers; for example, 0xFFFFFFFF is sent as -1.
            request.Data = (int)data;
            request.RejectType = scorpioReject;

            await ExecuteAsync(proxy, s => s.HandleReject(request));
        }

        public async Task<EntityDomainData> HandleEvent(Scorpio.ScorpioEvent scorpioEvent, int id, uint address, byte status, DateTime eventTime)
        {
            // This overload sends 0 as data1. An event that needs a data value must use the other
            // overload.
            return await HandleEvent(scorpioEvent, id, address, 0, status, eventTime);
        }

        public async Task<EntityDomainData> HandleEvent(Scorpio.ScorpioEvent scorpioEvent, int id, uint address, int data1, byte status, DateTime eventTime)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            var request = new ScorpioEventRequest();
            request.EventType = scorpioEvent;
            request.Id = id;
            request.Time = eventTime;
            request.Address = address;
            // The byte status is widened to int, so it always arrives in the range 0 to 255.
            request.Status = (int)status;
            request.Data1 = data1;

            // This call does not uncompress anything, because the return value is an
            // EntityDomainData and not a ScorpioResponse.
            return await ExecuteAsync(proxy, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Get the search strings of all scorpios with ids 
        /// </summary>
        /// <param name="ids">
        /// List of ids whose search strings are needed.
        /// </param>
        /// <returns>
        /// Dictionary of all search string on with their ids
        /// </returns>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IScorpioService proxy = ServiceHelper.GetService<IScorpioService>(false);

            var request = new ScorpioRequest();
            request.SelectByIds = ids;

            var response = await ExecuteAsync(proxy, s => s.GetSearchStrings(request));

            Uncompress(response);

            if (response == null)
            {
                return null;
            }
            else
            {
                // SearchStrings can still be null here, for example when key 13 was absent and the
                // server sent no plain copy.
                return response.SearchStrings;
            }
        }

        /// <summary>
        /// Unpacks the compressed sections of a response into their typed properties, and writes
        /// them back onto the same response object. Each key in ZipData selects exactly one target
        /// property and one element type, so the key numbers must stay in step with the server that
        /// packs them. A key outside 0 to 15 is skipped with no error. A null response, or one with
        /// no ZipData, is left untouched. Any property the server sent uncompressed keeps its value
        /// unless ZipData also carries its key, in which case the unpacked value replaces it.
        /// </summary>
        internal static new void Uncompress(ScorpioResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }
            // The keys are walked in the dictionary's own order. That order does not matter,
            // because every key writes a different property.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case 8:
                        // Key 8 fills IOLookupDataList, which GetIOByModuleId reads. Key 9 fills
                        // LookupDataList, which GetLookup, GetLookupByDomain and GetUsedBy read.
                        // The two keys carry different element types, so swapping them would break
                        // deserialization or give lists of the wrong shape.
                        response.IOLookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 11:
                        response.Routers_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 12:
                        response.Scorpios = Utilities.Deserialize<List<Scorpio>>(response.ZipData[key]);
                        break;
                    case 13:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 14:
                        response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 15:
                        response.ValidationList = Utilities.Deserialize<List<ScorpioValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
