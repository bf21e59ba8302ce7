using System.Collections.Generic;
using System.ServiceModel;

namespace SYTAREX.Service
{
    /// <summary>
    /// Duplex service that pushes property changes of subscribed entities to its clients through
    /// IDispatcherCallback. A client registers once (SubscribeClient), subscribes the entities it
    /// shows (Subscribe, which gives the id StillAlive checks) and leaves with Unsubscribe or
    /// UnsubscribeClient.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IDispatcherCallback), SessionMode = SessionMode.Required)]
    public interface IDispatcherService
    {
        [OperationContract]
        ulong SubscribeClient(int userId);

        [OperationContract]
        void UnsubscribeClient(ulong clientId);

        [OperationContract]
        ulong Subscribe(int userId, List<DispatchSubsrcibeData> items, long timeStamp);

        [OperationContract]
        void Unsubscribe();

        [OperationContract]
        bool StillAlive(ulong clientId);
    }

    /// <summary>
    /// Client side of IDispatcherService: receives the changed properties of subscribed entities.
    /// </summary>
    public interface IDispatcherCallback
    {
        [OperationContract(IsOneWay = true)]
        void UpdatedData(List<DispatchData> data);
    }
}
