using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract that registers a client callback for changes of some properties of the
    /// given entities; the entity type goes over the wire as its assembly-qualified name.
    /// </summary>
    [ServiceContract]
    public interface IRealTimeDatabaseService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        void Register(Guid callbackId, string entityType, List<int> ids, List<string> properties);
    }
}
