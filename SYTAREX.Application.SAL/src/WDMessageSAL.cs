using SYTAREX.Common;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    public class WDMessageSAL : CommonSAL<IWDMessageService>
    {
        public async Task<List<WDMessage>> GetMessage(int userId, DateTime? startPeriod, DateTime? endPeriod, bool IncludeNames, List<int> filters = null, List<int> sortFields = null)
        {
#if DEBUG
            Console.WriteLine("Init GetMessage() of WDMessageSAL");
#endif
            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest()
            {
                SelectByStartPeriod = startPeriod,
                SelectByEndPeriod = endPeriod,
                SelectByUserId = userId ,
                CompleteNames = IncludeNames,
                Filters = filters,
                SortFields = sortFields
            };

            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null)
                return null;

            return response.WDMessages;
        }

        public async Task<List<WDMessage>> GetMessages(int userId, int waterAssocId, int waterSourceId, int distNodeId, int consumerPointId, int requestId, DateTime? startPeriod, DateTime? endPeriod,  bool IncludeNames, List<int> filters = null, List<int> sortFields = null)
        {
#if DEBUG
            Console.WriteLine("Init Solicitações GetMessages() of WDMessageSAL");
            Console.WriteLine("Init Solicitações startPeriod - " +startPeriod);
            Console.WriteLine("Init Solicitações endPeriod - " + endPeriod);
#endif
            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest();
            if (requestId > 0)
            {
                request.SelectByElementType = IccEntityType.WDRequest;
                request.SelectByElementId = requestId;
#if DEBUG
                Console.WriteLine("Init Solicitações SelectByElementType - " + IccEntityType.WDRequest);
                Console.WriteLine("Init Solicitações SelectByElementId - " + requestId);
#endif
            }
            else if (consumerPointId > 0)
            {
                request.SelectByElementType = IccEntityType.WDConsumerPoint; //Todas as mensagens dependentes de id do consumerpoint
                request.SelectByElementId = consumerPointId;
#if DEBUG
                Console.WriteLine("Init Solicitações SelectByElementType - " + IccEntityType.WDConsumerPoint);
                Console.WriteLine("Init Solicitações SelectByElementId - " + consumerPointId);
#endif
            }

            else if (distNodeId > 0)
            {
                request.SelectByElementType = IccEntityType.WDDistNode;
                request.SelectByElementId = distNodeId;
#if DEBUG
                Console.WriteLine("Init Solicitações SelectByElementType - " + IccEntityType.WDDistNode);
                Console.WriteLine("Init Solicitações SelectByElementId - " + distNodeId);
#endif
            }
            else if (waterSourceId > 0)
            {
                request.SelectByElementType = IccEntityType.WDWaterSource;
                request.SelectByElementId = waterSourceId;
#if DEBUG
                Console.WriteLine("Init Solicitações SelectByElementType - " + IccEntityType.WDWaterSource);
                Console.WriteLine("Init Solicitações SelectByElementId - " + waterSourceId);
#endif
            }
            else if (waterAssocId > 0)
            {
                request.SelectByElementType = IccEntityType.WDWaterAssoc;  //Todas as mensagens dependentes de id do waterassoc
                request.SelectByElementId = waterAssocId;
#if DEBUG
                Console.WriteLine("Init Solicitações SelectByElementType - " + IccEntityType.WDWaterAssoc);
                Console.WriteLine("Init Solicitações SelectByElementId - " + waterAssocId);
#endif
            }

            request.IncludeSubElements = true;
            request.SelectByStartPeriod = startPeriod;
            request.SelectByEndPeriod = endPeriod;
            request.SelectByUserId = userId;
            request.CompleteNames = IncludeNames;
            request.Filters = filters;
            request.SortFields = sortFields;
#if DEBUG
            Console.WriteLine("Init Solicitações request " + request);
#endif
            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null)
                return null;

            return response.WDMessages;
        }
        public async Task<List<WDMessage>> GetNewMessage(int userId, DateTime? startPeriod, DateTime? endPeriod, bool IncludeNames, List<int> filters = null, List<int> sortFields = null)
        {
            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest()
            {
                SelectByStartPeriod = startPeriod,
                SelectByEndPeriod = endPeriod,
                SelectByUserId = userId,
                CompleteNames = IncludeNames,
                IncludeSubElements = true,
                NewMessages = true,
                Filters = filters,
                SortFields = sortFields
            };

            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null)
                return null;

            return response.WDMessages;
        }

        public async Task<WDMessage> Get(int messageId)
        {
            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest()
            {
                SelectById = messageId
            };

            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null || response.WDMessages.Count != 1)
                return null;

            return response.WDMessages[0];
        }

        public async Task<List<WDMessage>> Get(List<int> ids)
        {
#if DEBUG
            Console.WriteLine("Init Get() of WDMessageSAL");
#endif
            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest()
            {
                SelectByIds = ids
            };

            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null)
                return null;

            return response.WDMessages;
        }

        public async Task<WDMessage> Save(WDMessage msg)
        {
            if (msg == null)
                throw new ArgumentNullException("message");

            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest()
            {
                DataList = new List<WDMessage>() { msg }
            };

            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.Update(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null || response.WDMessages.Count != 1)
                return null;

            return response.WDMessages[0];
        }

        public async Task<WDMessage> AckMessage(int messageId)
        {
            if (messageId == 0)
                throw new ArgumentNullException("message");

            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest()
            {
                SelectById = messageId
            };

            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.Ack(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null || response.WDMessages.Count != 1)
                return null;

            return response.WDMessages[0];
        }

        public async Task<List<WDMessage>> Save(List<WDMessage> waterAssocs)
        {
            if (waterAssocs == null)
                throw new ArgumentNullException("message");

            IWDMessageService s = ServiceHelper.GetService<IWDMessageService>();
            WDMessageRequest request = new WDMessageRequest()
            {
                DataList = waterAssocs
            };

            WDMessageResponse response = null;
            response = await ExecuteAsync<WDMessageResponse>(s, new Func<IWDMessageService, Task<WDMessageResponse>>((service) => service.Update(request)));

            Uncompress(response);

            if (response == null || response.WDMessages == null)
                return null;

            return response.WDMessages;
        }
        internal static void Uncompress(WDMessageResponse response)
        {
            if (response == null || response.ZipData == null)
                return;
            foreach (int propType in response.ZipData.Keys)
            {
                switch (propType)
                {
                    case 2:
#if DEBUG
                        Console.WriteLine($"Deserialize: {response.ZipData[propType].Length}");
#endif
                        response.WDMessages = Utilities.Deserialize<List<WDMessage>>(response.ZipData[propType]);
                        break;

                    case 5:
#if DEBUG
                        Console.WriteLine($"Deserialize: {response.ZipData[propType].Length}");
#endif
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[propType]);
                        break;

                    case 8:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[propType]);
                        break;
                }
            }
        }
    }
}
