/*
 * Declares the asynchronous WCF contract for project data, printers, licensing, installation files
 * and SMS modem status, each operation able to fault with IccServerException.
 */
using SYTAREX.Common;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IProjectService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> GetData(ProjectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> Update(ProjectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> GetPrinters(ProjectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> RefreshLicenseData(ProjectRequest request);

        /// <summary>
        /// The only parameterless operation here, returning an SmsStatus from SYTAREX.Common
        /// instead of a ProjectResponse.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SmsStatus> GetSmsModemStatus();

        /// <summary>
        /// GetInstallationFileSize and GetInstallationFile are separate calls, so a client can
        /// learn the size before asking for the file itself, though the contract does not require
        /// that order.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> GetInstallationFileSize(ProjectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> GetInstallationFile(ProjectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> GetLicenseCode(ProjectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> SetLicenseCode(ProjectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ProjectResponse> GetLastDoneDate(ProjectRequest request);
    }
}
