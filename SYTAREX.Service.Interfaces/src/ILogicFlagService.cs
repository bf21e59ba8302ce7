/*
 * Declares the asynchronous WCF contract for logic flags, in which every operation but HandleEvent
 * exchanges a LogicFlagRequest for a LogicFlagResponse, and each may fault with
 * IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ILogicFlagService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<LogicFlagResponse> GetData(LogicFlagRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<LogicFlagResponse> Update(LogicFlagRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<LogicFlagResponse> Sample(LogicFlagRequest request);

        /// <summary>
        /// Unlike the HandleEvent operations on most sibling contracts here, this one returns a
        /// bare Task with no EntityDomainData, though it remains request-reply.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task HandleEvent(LogicFlagEventRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<LogicFlagResponse> UpdateLastSample(LogicFlagRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<LogicFlagResponse> GetSearchStrings(LogicFlagRequest request);
    }
}
