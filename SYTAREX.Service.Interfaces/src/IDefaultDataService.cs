/*
 * Declares a WCF contract with one parameterless operation that returns no data and declares no
 * fault type.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IDefaultDataService
    {
        [OperationContract]
        Task BuildDefaultData();
    }
}
