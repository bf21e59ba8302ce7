/*
 * Each public method wraps one call to the scheduled task service. It fills a ScheduledTaskRequest
 * with a single selector or flag, sends it through ExecuteAsync, unpacks the compressed parts with
 * Uncompress and then reads only the reply property it needs. Uncompress has to run between the
 * call and the null checks, because any list may arrive only as a ZipData entry. Lookups by id or
 * name, and the single-task save, accept a reply only when it holds exactly one task.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Client access to scheduled tasks. Only the full list load refreshes the Users, Project and
    /// SubSystemGroups properties.
    /// </summary>
    public class ScheduledTaskSAL : CommonSAL<IScheduledTaskService>
    {
        /// <summary>
        /// Default arguments (NoDefine, 0) send no entity selection; what the server returns for
        /// that is decided on its side.
        /// </summary>
        public async Task<List<ScheduledTask>> GetScheduledTasks(IccEntityType entityType = IccEntityType.None, int entityId = 0, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            // Filters and SortFields are passed to the server as given, null included; the client
            // does no filtering or sorting of its own.
            ScheduledTaskRequest request = new ScheduledTaskRequest
            {
                SelectEntityType = entityType, SelectEntityId = entityId, Filters = filters, SortFields = sortFields
            };
            ScheduledTaskResponse response = null;
            // The lambda only forwards the request. Whatever ExecuteAsync hands back, null
            // included, is dealt with by the checks that follow.
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            // Unpacking comes before the checks, since ScheduledTasks may exist only inside
            // ZipData.
            Uncompress(response);
            if (response == null || response.ScheduledTasks == null) return null;
            // These are overwritten only when tasks came back, and may be set to null if the reply
            // omits them.
            Users = response.UsersLookup;
            Project = response.Project;
            SubSystemGroups = response.GroupsHeaders;
            return response.ScheduledTasks;
        }


        /// <summary>
        /// Only Id is set on this request, so no entity type, name or filter narrows the query.
        /// </summary>
        public async Task<ScheduledTask> Get(int scheduleTaskId)
        {
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            ScheduledTaskRequest request = new ScheduledTaskRequest
            {
                Id = scheduleTaskId
            };
            ScheduledTaskResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            // Exactly one match is required. A missing or ambiguous task yields null.
            if (response == null || response.ScheduledTasks == null || response.ScheduledTasks.Count != 1) return null;
            return response.ScheduledTasks[0];
        }
        /// <summary>
        /// The name goes out as SelectName exactly as given; no trimming or case change is done
        /// here, and a null name is sent unchanged.
        /// </summary>
        public async Task<ScheduledTask> Get(string name)
        {
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            ScheduledTaskRequest request = new ScheduledTaskRequest
            {
                SelectName = name
            };
            ScheduledTaskResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            // A name shared by several tasks yields null, the same as an unknown name.
            if (response == null || response.ScheduledTasks == null || response.ScheduledTasks.Count != 1) return null;
            return response.ScheduledTasks[0];
        }
        public async Task<bool> RunNow(int id)
        {
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            ScheduledTaskRequest request = new ScheduledTaskRequest
            {
                Id = id
            };
            ScheduledTaskResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.RunNow(request); });
            Uncompress(response);
            // This always returns false, whatever the server replies. Callers cannot use the
            // result to tell whether the task ran.
            return false;
        }

        /// <summary>
        /// A null task throws ArgumentNullException before any service is fetched or called.
        /// </summary>
        public async Task<ScheduledTask> Save(ScheduledTask scheduledTask, bool fromField)
        {
            if (scheduledTask == null) throw new System.ArgumentNullException("scheduledTask");
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            // The single task is wrapped in a list because Update takes a DataList. The reply must
            // hold exactly one task or null is returned.
            ScheduledTaskRequest request = new ScheduledTaskRequest { DataList = new List<ScheduledTask> { scheduledTask }, FromField = fromField};
            ScheduledTaskResponse response = null;
            response = await ExecuteAsync(service, async s =>
            { return await s.Update(request); });
            Uncompress(response);
            // For example, a reply with zero tasks or with two tasks both give null. A null result
            // therefore does not tell the caller whether the server stored the task.
            if (response == null || response.ScheduledTasks == null || response.ScheduledTasks.Count != 1) return null;
            return response.ScheduledTasks[0];
        }
        public async Task<List<ScheduledTask>> Save(List<ScheduledTask> scheduledTasks, bool fromField)
        {
            // A null list throws before any call. An empty list is still sent.
            if (scheduledTasks == null) throw new System.ArgumentNullException("scheduledTasks");
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            // fromField is forwarded as FromField; this class gives it no meaning of its own.
            ScheduledTaskRequest request = new ScheduledTaskRequest { FromField = fromField, DataList = scheduledTasks };
            ScheduledTaskResponse response = null;
            response = await ExecuteAsync(service, async s =>
            { return await s.Update(request); });
            Uncompress(response);
            // Unlike the single-task save, the number of returned tasks is not compared with the
            // number sent, so saving three tasks can return a list of any length.
            if (response == null || response.ScheduledTasks == null) return null;
            return response.ScheduledTasks;
        }

        /// <summary>
        /// No selector is set next to JustLookup, so the lookup is not narrowed by entity, id or
        /// name. Only LookupDataList is read from the reply.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            ScheduledTaskRequest request = new ScheduledTaskRequest
            {
                JustLookup = true
            };
            ScheduledTaskResponse response = null;
            response = await ExecuteAsync(service,
           async s => { return await s.GetData(request); });
            Uncompress(response);
            if (response == null || response.LookupDataList == null) return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Only ValidationList is read from the reply. Any other parts it carries are unpacked by
        /// Uncompress and then dropped with the reply.
        /// </summary>
        public async Task< List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IScheduledTaskService>(false);
            ScheduledTaskRequest request = new ScheduledTaskRequest
            {
                JustValidationList = true,
            };
            ScheduledTaskResponse response = null;
            response = await ExecuteAsync(service,
            async s => { return await s.GetData(request); });
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;
            return response.ValidationList;
        }
        /// <summary>
        /// Written only by GetScheduledTasks from UsersLookup. It is null before the first full
        /// load, and it becomes null again after a full load whose reply has no users.
        /// </summary>
        public List<LookupData> Users { get; set; }
        /// <summary>
        /// The private setter means outside code can read the group headers, but only this class
        /// replaces them.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// The public setter lets callers put in their own project. The next successful full load
        /// overwrites it with the server's value, null included.
        /// </summary>
        public Project Project { get; set; }
        /// <summary>
        /// Same scheme as the module unpacking: each ZipData entry replaces the matching property,
        /// and unknown keys are skipped.
        /// </summary>
        internal static void Uncompress(ScheduledTaskResponse response)
        {
            // A null reply, or one without ZipData, is left as it is, so callers still need their
            // own null checks on the properties afterwards.
            if (response == null || response.ZipData == null) return;
            foreach (int numKey in response.ZipData.Keys)
            {
                // Each key is cast to the response enum. Only the seven named cases below write a
                // property, so each pass writes at most one property per key.
                switch ((ScheduledTaskResponse.eScheduledTaskResponseData)numKey)
                {
                    case ScheduledTaskResponse.eScheduledTaskResponseData.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[numKey]);
                        break;
                    case ScheduledTaskResponse.eScheduledTaskResponseData.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[numKey]);
                        break;
                    case ScheduledTaskResponse.eScheduledTaskResponseData.LookupDataList:
                        // LookupDataList and UsersLookup share the element type LookupData but
                        // come from different keys, so unpacking one never overwrites the other.
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[numKey]);
                        break;
                    case ScheduledTaskResponse.eScheduledTaskResponseData.ScheduledTasks:
                        // A ScheduledTasks part found in ZipData replaces a list the reply may
                        // also carry directly, so the compressed copy is the one callers see.
                        response.ScheduledTasks = Utilities.Deserialize<List<ScheduledTask>>(response.ZipData[numKey]);
                        break;
                    case ScheduledTaskResponse.eScheduledTaskResponseData.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[numKey]);
                        break;
                    case ScheduledTaskResponse.eScheduledTaskResponseData.UsersLookup:
                        response.UsersLookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[numKey]);
                        break;
                    case ScheduledTaskResponse.eScheduledTaskResponseData.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[numKey]);
                        break;
                    default:
                        break;
                }
            }

        }
    }
}
