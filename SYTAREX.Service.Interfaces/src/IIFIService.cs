/*
 * Declares a WCF contract of six operations with IccServerException faults. Four map an IFIRequest
 * to an IFIResponse, while InformStatus and InformLocalSiteId take an IFIInformStatusRequest and
 * return no data.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IIFIService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<IFIResponse> GetData(IFIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<IFIResponse> Update(IFIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<IFIResponse> GetSerialPorts(IFIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task InformStatus(IFIInformStatusRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<IFIResponse> GetLoggers(IFIRequest request);

        /// <summary>
        /// InformLocalSiteId reuses the IFIInformStatusRequest type of InformStatus, so both read
        /// their input from the same message shape.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task InformLocalSiteId(IFIInformStatusRequest request);
    }
}
