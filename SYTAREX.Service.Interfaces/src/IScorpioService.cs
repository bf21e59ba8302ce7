/*
 * Declares a WCF service contract of eight asynchronous operations that a host implements and
 * clients call through a proxy. Five of them take the same ScorpioRequest and return
 * ScorpioResponse, so the operation called decides what the service does with the request. Every
 * operation may fail with a typed fault carrying IccServerException, which a WCF client receives
 * as FaultException<IccServerException>.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IScorpioService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ScorpioResponse> GetData(ScorpioRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ScorpioResponse> GetUsedIO(ScorpioRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ScorpioResponse> Update(ScorpioRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ScorpioResponse> Sample(ScorpioRequest request);

        /// <summary>
        /// Returns a bare Task, so the caller gets no data back, only completion or a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleCommandAnswer(ScorpioCommandAnswerRequest request);

        /// <summary>
        /// Like HandleCommandAnswer, it takes its own request type rather than ScorpioRequest.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleReject(ScorpioRejectRequest request);

        /// <summary>
        /// The only operation here whose result is DataEntities.EntityDomainData instead of a
        /// ScorpioResponse.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataEntities.EntityDomainData> HandleEvent(ScorpioEventRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ScorpioResponse> GetSearchStrings(ScorpioRequest request);

    }
}
