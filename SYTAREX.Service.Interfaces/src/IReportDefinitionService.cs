/*
 * Declares an asynchronous WCF contract for report definitions with GetData, Update and
 * SaveAssignments, all exchanging a ReportDefinitionRequest for a ReportDefinitionResponse and
 * able to fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IReportDefinitionService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ReportDefinitionResponse> GetData(ReportDefinitionRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ReportDefinitionResponse> Update(ReportDefinitionRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ReportDefinitionResponse> SaveAssignments(ReportDefinitionRequest request);
    }
}
