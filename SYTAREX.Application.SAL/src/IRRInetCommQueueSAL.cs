/*
 * Client-side access to the inet communication queue service: each method gets an
 * IIRRInetCommQueueService from ServiceHelper, builds an IRRInetCommQueueRequest and runs the call
 * through the inherited ExecuteAsync. Reads and saves go through GetData or Update and return the
 * response's Queue list, with null signalling a missing response or Queue. Removal is judged by
 * the inherited ErrorCode, not by a returned value.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class IRRInetCommQueueSAL : CommonSAL<IIRRInetCommQueueService>
    {
        /// <summary>
        /// Filtering is by FieldUnitId only; a null response and a null Queue both give null, so
        /// only an empty list from the service means no items.
        /// </summary>
        public async Task<List<IRRInetCommQueue>> GetIRRInetCommQueuesForFieldUnit(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IIRRInetCommQueueService>();
            var request = new IRRInetCommQueueRequest();
            request.FieldUnitId = fieldUnitId;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            if (response == null || response.Queue == null)
                return null;
            return response.Queue;
        }
                
        /// <summary>
        /// The request has no fields set, so GetData gets no field-unit filter.
        /// </summary>
        public async Task<List<IRRInetCommQueue>> Get()
        {
            var service = ServiceHelper.GetService<IIRRInetCommQueueService>();
            var request = new IRRInetCommQueueRequest();
            var response = await ExecuteAsync(service, s => s.GetData(request));
            if (response == null || response.Queue == null)
                return null;
            return response.Queue;
        }

        /// <summary>
        /// The single item is wrapped in a one-element DataList and exactly one item is expected
        /// back; a returned Queue with zero or several items gives null, e.g. a Queue of count 2
        /// returns null.
        /// </summary>
        public async Task<IRRInetCommQueue> Save(IRRInetCommQueue commQueue)
        {
            if (commQueue == null)
                throw new ArgumentNullException(nameof(commQueue));

            var service = ServiceHelper.GetService<IIRRInetCommQueueService>();
            var request = new IRRInetCommQueueRequest { DataList = new List<IRRInetCommQueue>(){commQueue} };
            var response = await ExecuteAsync(service, s => s.Update(request));
            if (response == null || response.Queue == null || response.Queue.Count != 1)
                return null;

            return response.Queue[0];
        }
        /// <summary>
        /// An empty list is passed to Update as is; only a null list is rejected.
        /// </summary>
        public async Task<List<IRRInetCommQueue>> Save(List<IRRInetCommQueue>commQueues)
        {
            if (commQueues == null)
                throw new ArgumentNullException("commqueues");

            var service = ServiceHelper.GetService<IIRRInetCommQueueService>();
            var request = new IRRInetCommQueueRequest {DataList = commQueues};
            var response = await ExecuteAsync(service, s => s.Update(request));
            if (response == null || response.Queue == null)
                return null;

            return response.Queue;
        }
        /// <summary>
        /// RemoveQueueItem's result is not used; true means the inherited ErrorCode equals
        /// SytarexServerErrorCodes.Ok after this call.
        /// </summary>
        public async Task<bool> RemoveFromQueue(int id)
        {
            var service = ServiceHelper.GetService<IIRRInetCommQueueService>();
            await ExecuteAsync(service, s => s.RemoveQueueItem(id));
            if (ErrorCode != SytarexServerErrorCodes.Ok)
                return false;

            return true;
        }
    }
}
