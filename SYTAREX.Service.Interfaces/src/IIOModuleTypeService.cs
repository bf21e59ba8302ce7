/*
 * Declares a WCF contract that reads and writes IOModuleType lists directly, without request
 * objects or a declared fault type.
 */
using SYTAREX.Domain;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IIOModuleTypeService
    {
        [OperationContract]
        Task<List<IOModuleType>> GetData();

        /// <summary>
        /// The parameter name ModuleTypes becomes the message part name, so renaming it changes the
        /// wire format.
        /// </summary>
        [OperationContract]
        Task<List<IOModuleType>> Update(List<IOModuleType> ModuleTypes);
    }
}
