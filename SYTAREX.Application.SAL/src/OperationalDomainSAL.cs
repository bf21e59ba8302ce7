/*
 * Wraps the operational domain service. Read methods fetch domains, lookups or validation lists;
 * command methods pause or resume domains, update their programs, or run and stop their main
 * lines. Every method gets the service through ServiceHelper, fills one OperationalDomainRequest
 * and runs it through the inherited ExecuteAsync. Saves and commands pass base.Source to
 * GetService, while reads do not. Reads and saves go through Uncompress first, command methods
 * judge success by the instance's ErrorCode after the call, and the lookup properties hold the
 * lists from the last read that asked for elements.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    /// <summary>
    /// Take care of operational domain communications
    /// </summary>
    public class OperationalDomainSAL : CommonSAL<IOperationalDomainService>
    {
        #region Methods

        /// <summary>
        /// Gets list of operational domains
        /// </summary>
        /// <param name="includeElements">Whether to include the lookup lists</param>
        /// <returns>List of operational domains</returns>
        public async Task<List<OperationalDomain>> GetOperationalDomains(bool includeElements)
        {
            // IncludeElements controls both what is requested and, further down, whether the
            // cached element lists are refreshed.
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            request.IncludeElements = includeElements;
            OperationalDomainResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            // Uncompress runs before the checks because OperationalDomains and the element lists
            // may exist only in ZipData until then.
            Uncompress(response);

            // If no domain list comes back, nothing is cached and null is returned, even when
            // element lists were sent.
            if (response == null || response.OperationalDomains == null)
            {
                return null;
            }

            // When includeElements is false, the five lists keep what an earlier call stored, so
            // they can describe a different request than the domains just returned. When it is
            // true, each list is replaced, possibly by null.
            if (includeElements)
            {
                OperationalDomainsDOValves = response.OperationalDomainsDOValves;
                OperationalDomainsMainLines = response.OperationalDomainsMainLines;
                OperationalDomainsFieldUnits = response.OperationalDomainsFieldUnits;
                WeatherStations = response.WeatherStations;
                Users = response.Users;
            }

            return response.OperationalDomains;
        }

        /// <summary>
        /// Gets or sets list of Operational Domains Do Valves
        /// from last operation.
        /// </summary>
        public List<DigitalOutputLookupData> OperationalDomainsDOValves { get; set; }

        /// <summary>
        /// Gets or sets list of Operational Domains MainLines
        /// from last operation.
        /// </summary>
        public List<MainLineLookupData> OperationalDomainsMainLines { get; set; }

        /// <summary>
        /// Gets or sets list of Operational Domains Field Units
        /// from last operation.
        /// </summary>
        public List<LookupData> OperationalDomainsFieldUnits { get; set; }

        /// <summary>
        /// Gets or sets list of Weather Stations
        /// from last operation.
        /// </summary>
        public List<WeatherStation> WeatherStations { get; set; }

        /// <summary>
        /// Gets or sets list of Users
        /// from last operation.
        /// </summary>
        public List<LookupData> Users { get; set; }

        /// <summary>
        /// Gets an operational domain
        /// </summary>
        /// <param name="operationalDomainId">operational domain identification number</param>
        /// <param name="includeElements">Whether to include the lookup lists</param>
        /// <returns>OperationalDomain object</returns>
        public async Task<OperationalDomain> Get(int operationalDomainId, bool includeElements)
        {
            // This is the same request as GetOperationalDomains narrowed by Id, so the element
            // lists are cached the same way when asked for.
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            request.Id = operationalDomainId;
            request.IncludeElements = includeElements;
            OperationalDomainResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            // The result is null unless exactly one domain returns: an unknown id gives 0 and two
            // results also fail. In either case the element lists are not cached, even when
            // requested.
            if (response == null || response.OperationalDomains == null || response.OperationalDomains.Count != 1)
            {
                return null;
            }

            if (includeElements)
            {
                OperationalDomainsDOValves = response.OperationalDomainsDOValves;
                OperationalDomainsMainLines = response.OperationalDomainsMainLines;
                OperationalDomainsFieldUnits = response.OperationalDomainsFieldUnits;
                WeatherStations = response.WeatherStations;
                Users = response.Users;
            }

            return response.OperationalDomains[0];
        }


        /// <summary>
        /// Gets an operational domain
        /// </summary>
        /// <param name="name">OperationalDomain's name</param>
        /// <returns>OperationalDomain object</returns>
        public async Task<OperationalDomain> Get(string name)
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            // Selecting by name sends no IncludeElements, so this overload never refreshes the
            // cached lists.
            request.SelectName = name;
            OperationalDomainResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.OperationalDomains == null || response.OperationalDomains.Count != 1)
            {
                return null;
            }

            return response.OperationalDomains[0];
        }


        /// <summary>
        /// Save a operationalDomain
        /// </summary>
        /// <param name="operationalDomain">OperationalDomain object</param>
        /// <returns>OperationalDomain object</returns>
        public async Task<OperationalDomain> Save(OperationalDomain operationalDomain)
        {
            // Null is rejected before the service is contacted.
            if (operationalDomain == null)
            {
                throw new ArgumentNullException("operationalDomain");
            }

            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            // The one object is sent as a single-element DataList to the same Update operation the
            // list overload uses, and exactly one object must come back for a non-null result.
            request.DataList = new List<OperationalDomain>() { operationalDomain };
            OperationalDomainResponse response = null;
            response = await base.ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.OperationalDomains == null || response.OperationalDomains.Count != 1)
            {
                return null;
            }

            return response.OperationalDomains[0];
        }

        /// <summary>
        /// Save a collection of operationalDomains
        /// </summary>
        /// <param name="operationalDomains">OperationalDomains collection</param>
        /// <returns>Updated OperationalDomains collection</returns>
        public async Task<List<OperationalDomain>> Save(List<OperationalDomain> operationalDomains)
        {
            // Only null is refused. An empty list still reaches Update, and the returned list is
            // passed back without comparing its count with the number sent.
            if (operationalDomains == null)
            {
                throw new ArgumentNullException("operationalDomains");
            }

            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            // The caller's list object itself becomes DataList; it is not copied.
            request.DataList = operationalDomains;
            OperationalDomainResponse response = null;
            response = await base.ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);

            if (response == null || response.OperationalDomains == null)
            {
                return null;
            }

            return response.OperationalDomains;
        }


        /// <summary>
        /// Gets Lookup list
        /// </summary>
        /// <returns>List of LookupData objects</returns>
        public async Task<List<LookupData>> GetLookup()
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            // JustLookup limits the reply to the lookup list, read from LookupDataList or ZipData
            // key 2.
            request.JustLookup = true;
            OperationalDomainResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }


        /// <summary>
        /// Gets validation list
        /// </summary>
        /// <returns>List of validation lists</returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            // JustValidationList likewise asks only for ValidationList, which is ZipData key 9.
            request.JustValidationList = true;
            OperationalDomainResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.ValidationList == null)
            {
                return null;
            }

            return response.ValidationList;
        }

        /// <summary>
        /// Pause an operational domain
        /// </summary>
        /// <param name="operDomainId">Operational Domain id</param>
        /// <param name="dateTime">Time when it is going to be resumed</param>
        /// <returns>True if any action was taken, False if not</returns>
        public async Task<bool> Pause(int operDomainId, DateTime dateTime)
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            // The five-minute Timeout is set on this instance rather than on the request, and this
            // method does not restore it afterwards, so later calls through the same instance see
            // it too.
            this.Timeout = TimeSpan.FromMinutes(5);
            request.Id = operDomainId;
            // dateTime travels as OperationEndTime; nothing here checks that it lies in the
            // future.
            request.OperationEndTime = dateTime;
            OperationalDomainResponse response = await base.ExecuteAsync(service, s => s.PauseDomain(request));
            // Any ErrorCode other than NoError and a null response both count as failure; the
            // response is neither uncompressed nor inspected further.
            if (this.ErrorCode != SytarexServerErrorCodes.NoError || response == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resume an operational domain
        /// </summary>
        /// <param name="operDomainId">Operational Domain id</param>
        /// <returns>True if any action was taken, False if not</returns>
        public async Task<bool> Resume(int operDomainId)
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            this.Timeout = TimeSpan.FromMinutes(5);
            request.Id = operDomainId;
            // The value from ExecuteAsync is the service's own boolean answer, returned as is when
            // ErrorCode is NoError, so a false from the service still reports that no action was
            // taken.
            var result = await base.ExecuteAsync(service, s => s.ResumeDomain(request));
            if (this.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// Update an operational domain programs
        /// </summary>
        /// <param name="operationalDomains">Operational Domains ids</param>
        /// <param name="cropTypes">To filter which programs are affected, also update active program one by one</param>
        /// <param name="resumeManualPrograms">update manual programs or not as well.</param>
        /// <param name="updateAllPrograms">True if all programs should be modified else only active programs.</param>
        /// <returns>True if it was successful.</returns>
        public async Task<bool> UpdatePrograms(List<int> operationalDomains, List<int> cropTypes, bool resumeManualPrograms = false, bool updateAllPrograms = false)
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            this.Timeout = TimeSpan.FromMinutes(5);
            // This overload picks programs by domain ids and crop types and forwards the
            // manual-program and all-programs flags; IrrigationProgramIds keeps its default.
            request.CropTypeIds = cropTypes;
            request.OperationalDomains = operationalDomains;
            request.ResumeManualPrograms = resumeManualPrograms;
            request.UpdateAllPrograms = updateAllPrograms;
            // The service's return value is discarded, and only ErrorCode decides the result.
            await base.ExecuteAsync(service, s => s.UpdatePrograms(request));
            if (this.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update an operational domain programs
        /// </summary>
        /// <param name="programsIds">Irrigation programs ids to modify</param>
        /// <param name="updateAllPrograms">True if all programs should be modified else only active programs.</param>
        /// <returns>True if it was successfull.</returns>
        public async Task<bool> UpdateIrrigationPrograms(List<int> programsIds, bool updateAllPrograms)
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            this.Timeout = TimeSpan.FromMinutes(5);
            // The same UpdatePrograms operation is called, but programs are chosen directly
            // through IrrigationProgramIds, and no domains or crop types are sent.
            request.IrrigationProgramIds = programsIds;
            request.UpdateAllPrograms = updateAllPrograms;
            await base.ExecuteAsync(service, s => s.UpdatePrograms(request));
            if (this.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Try to run main lines.
        /// </summary>
        /// <param name="domainId">Domain.</param>
        /// <returns>True if it was successful</returns>
        public async Task<bool> RunMainLines(int domainId)
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            // Neither RunMainLines nor StopMainLines sets a Timeout, so each uses whatever the
            // instance currently holds, which may be the five minutes left by an earlier command.
            request.Id = domainId;
            await base.ExecuteAsync(service, s => s.RunMainLines(request));
            if (this.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Try to stop main lines.
        /// </summary>
        /// <param name="domainId">Domain id.</param>
        /// <returns>True if it was successful</returns>
        public async Task<bool> StopMainLines(int domainId)
        {
            IOperationalDomainService service = ServiceHelper.GetService<IOperationalDomainService>(
                base.Source,
                false);
            OperationalDomainRequest request = new OperationalDomainRequest();
            request.Id = domainId;
            // This mirrors RunMainLines with the StopMainLines operation; success again means
            // ErrorCode is NoError after the call.
            await base.ExecuteAsync(service, s => s.StopMainLines(request));
            if (this.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Copies each serialized blob in ZipData into the matching typed property of the response,
        /// deserializing with Utilities.Deserialize into that property's type.
        /// </summary>
        internal static new void Uncompress(OperationalDomainResponse response)
        {
            // A response without ZipData is returned unchanged.
            if (response == null || response.ZipData == null)
            {
                return;
            }

            // Keys 0 to 10 follow the alphabetical order of the properties they fill: key 3 fills
            // OperationalDomains and key 10 fills WeatherStations. The numbering differs from the
            // netProtect response, where key 3 is Meters, and keys outside the range fall through
            // the switch and are ignored.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.FieldList = SYTAREX.Common.Utilities.Deserialize<List<IntValidationList>>(
                            response.ZipData[key]);
                        break;
                    case 1:
                        response.GroupsHeaders = SYTAREX.Common.Utilities.Deserialize<List<GroupHeader>>(
                            response.ZipData[key]);
                        break;
                    case 2:
                        response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(
                            response.ZipData[key]);
                        break;
                    case 3:
                        response.OperationalDomains = SYTAREX.Common.Utilities.Deserialize<List<OperationalDomain>>(
                            response.ZipData[key]);
                        break;
                    case 4:
                        response.OperationalDomainsDOValves = SYTAREX.Common.Utilities.Deserialize<List<DigitalOutputLookupData>>(
                            response.ZipData[key]);
                        break;
                    case 5:
                        response.OperationalDomainsFieldUnits = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(
                            response.ZipData[key]);
                        break;
                    case 6:
                        response.OperationalDomainsMainLines = SYTAREX.Common.Utilities.Deserialize<List<MainLineLookupData>>(
                            response.ZipData[key]);
                        break;
                    case 7:
                        response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 8:
                        // Key 8 fills Users, the list GetOperationalDomains caches when elements
                        // are included.
                        response.Users = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.WeatherStations = SYTAREX.Common.Utilities.Deserialize<List<WeatherStation>>(response.ZipData[key]);
                        break;
                }
            }
        }

        #endregion
    }
}
