/*
 * Declares a WCF contract that reads and writes DefaultsId lists directly, with no request objects
 * and no declared fault type.
 */
using SYTAREX.Domain;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IDefaultsIdService
    {
        [OperationContract]
        Task<List<DefaultsId>> GetData();

        [OperationContract]
        Task<List<DefaultsId>> Update(List<DefaultsId> defaultsId);
    }
}
