/*
 * Declares the asynchronous WCF contract for messages to send, with operations to list, update,
 * remove, send and check sending, each able to fault with IccServerException.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IMessageToSendService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MessageToSendResponse> GetMessages(MessageToSendRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MessageToSendResponse> Update(MessageToSendRequest request);

        /// <summary>
        /// Takes a bare integer id instead of a request object, and RemoveMessages below takes a
        /// List&lt;int&gt;, which WCF serializes as an array; both still return a
        /// MessageToSendResponse.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MessageToSendResponse> RemoveMessage(int id);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MessageToSendResponse> RemoveMessages(List<int> ids);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MessageToSendResponse> SendMessage(MessageToSendRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MessageToSendResponse> CheckSendMessage(MessageToSendRequest request);
    }
}
