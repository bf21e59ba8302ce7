/*
 * Wraps the sample program service for callers. Each public method gets an ISampleProgramService
 * from ServiceHelper, builds a SampleProgramRequest whose fields pick the data wanted, and sends
 * it through the inherited ExecuteAsync. It then passes the response to Uncompress before reading
 * one property from it. Uncompress has to run first, because it fills those properties from the
 * response's ZipData dictionary. A null response gives a null result rather than an exception.
 */
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using SYTAREX.Service.Helper;

namespace SYTAREX.Application
{
    /// <summary>
    /// SampleProgram Service Access Layer
    /// </summary>
    public class SampleProgramSAL : CommonSAL<ISampleProgramService>
    {
        /// <summary>
        /// Get the SampleProgram given the id
        /// </summary>
        /// <param name="sampleProgramId">Unique id of the SampleProgram</param>
        /// <returns>SampleProgram with the specified id</returns>
        public async Task<Schedule> Get(int sampleProgramId)
        {
            var service = ServiceHelper.GetService<ISampleProgramService>();

            var request = new SampleProgramRequest{Id = sampleProgramId};
            // Only Id is set, so the request asks for one program by its id.
            var response = await ExecuteAsync(service, s => s.GetData(request));
            // Must come before the read below, since SamplePrograms may only be filled from
            // ZipData.
            Uncompress(response);

            // A result comes back only when the list holds exactly one item. An empty list, or a
            // list of two, gives null rather than an error.
            return response == null
                       ? null
                       : response.SamplePrograms != null && response.SamplePrograms.Count == 1
                             ? response.SamplePrograms[0]
                             : null;
        }

        /// <summary>
        /// Gets all SamplePrograms
        /// </summary>
        /// <returns>List of all SamplePrograms</returns>
        public async Task<List<Schedule>> GetAll(List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<ISampleProgramService>();
            // Both arguments go through unchanged, so null filters or sort fields are sent as null
            // and no Id is set.
            var request = new SampleProgramRequest{SortFields = sortFields, Filters = filters};
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            return response == null ? null : response.SamplePrograms;
		}

		/// <summary>
		/// Gets all SampleProfiles associated with this program
		/// </summary>
		/// <returns>Sample profiles LookupData</returns>
		public async Task<List<LookupData>> GetSampleProfilesLookup(int programId)
		{
			var service = ServiceHelper.GetService<ISampleProgramService>();
            var request = new SampleProgramRequest { Id = programId };
			// This calls GetSampleProfilesLookupData rather than GetData, and the result is read
			// from LookupDataList.
			var response = await ExecuteAsync(service, s => s.GetSampleProfilesLookupData(request));
            Uncompress(response);

            return response == null ? null : response.LookupDataList;
		}

        /// <summary>
        /// Gets all SamplePrograms/id-name pairs
        /// </summary>
        /// <returns>List of all SamplePrograms id - name pairs</returns>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<ISampleProgramService>();

            // The JustLookup flag selects id-name pairs, so the result comes from LookupDataList,
            // not SamplePrograms.
            var request = new SampleProgramRequest { JustLookup = true };
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            return response == null ? null : response.LookupDataList;
        }

        /// <summary>
        /// Works like GetLookup, but sets JustValidationList and reads ValidationList.
        /// </summary>
        public async Task<List<NameValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<ISampleProgramService>();

            var request = new SampleProgramRequest { JustValidationList = true };
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            return response == null ? null : response.ValidationList;
        }

        /// <summary>
        /// Save the SampleProgram
        /// </summary>
        /// <param name="sampleProgram">SampleProgram to be saved</param>
        /// <returns>SampleProgram that is updated/added</returns>
        public async Task<Schedule> Save(Schedule sampleProgram)
        {
            // The check comes before any service is fetched, so a null argument never reaches the
            // service.
            if (sampleProgram == null)
                throw new ArgumentNullException("sampleProgram");

            var service = ServiceHelper.GetService<ISampleProgramService>();

            // The single program is wrapped in a one-element list, so both Save overloads send the
            // same kind of request to Update.
            var request = new SampleProgramRequest{DataList = new List<Schedule>{sampleProgram}};
            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);

            // The same exactly-one rule applies as in Get: any other count returns null.
            return response == null
                       ? null
                       : response.SamplePrograms != null && response.SamplePrograms.Count == 1 ? response.SamplePrograms[0] : null;
        }

        /// <summary>
        /// Save a list of SampleProgram
        /// </summary>
        /// <param name="samplePrograms">List of SamplePrograms to be saved.</param>
        /// <returns>List of SamplePrograms that are updated/added.</returns>
        public async Task<List<Schedule>> Save(List<Schedule> samplePrograms)
        {
            // Only null is rejected; an empty list is still sent to Update.
            if (samplePrograms == null)
                throw new ArgumentNullException("samplePrograms");

            var service = ServiceHelper.GetService<ISampleProgramService>();

            var request = new SampleProgramRequest { DataList = samplePrograms };
            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);

            return response == null ? null : response.SamplePrograms;
        }

        /// <summary>
        /// Replaces response properties with data deserialized from ZipData, keyed by the integer
        /// value of SampleProgramRequest.DataType. A null response or a null ZipData leaves the
        /// response unchanged.
        /// </summary>
        internal static void Uncompress(SampleProgramResponse response)
        {
            if (response == null || response.ZipData == null) return;

            // A key that matches no case is ignored. A matched key overwrites its property, even
            // if the service had already set it.
            foreach (var k in response.ZipData.Keys)
            {
                switch (k)
                {
                    case (int) SampleProgramRequest.DataType.Group_Headers:
                        // GroupsHeaders and SearchStrings are filled here too, although no method
                        // in this class reads them.
                        response.GroupsHeaders = Common.Utilities.Deserialize<List<GroupHeader>>(response.ZipData[k]);
                        break;
                    case (int)SampleProgramRequest.DataType.Lookup_Data:
                        response.LookupDataList = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[k]);
                        break;
                    case (int)SampleProgramRequest.DataType.SamplePrograms:
                        response.SamplePrograms = Common.Utilities.Deserialize<List<Schedule>>(response.ZipData[k]);
                        break;
                    case (int)SampleProgramRequest.DataType.Search_Strings:
                        response.SearchStrings = Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[k]);
                        break;
                    case (int)SampleProgramRequest.DataType.Validation_List:
                        response.ValidationList = Common.Utilities.Deserialize<List<NameValidationList>>(response.ZipData[k]);
                        break;
                }
            }
        }
    }
}
