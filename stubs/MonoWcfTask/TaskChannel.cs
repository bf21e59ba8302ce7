// Stand-in for the Task-based operations of the .NET Framework WCF client, which Mono's WCF lacks
// (the request reaches the server, the reply comes back, the Task never completes): a channel for
// a Task-based contract T that sends through a channel of T's synchronous copy (SyncContract),
// opened with the binding, address and endpoint behaviours of the factory the caller configured
// for T. Its Task operations run the synchronous call off the caller's thread and complete with
// the reply or the exception (a fault arrives as the same FaultException); its synchronous
// operations, and the members of IClientChannel and the other channel interfaces, go straight to
// the inner channel, so timeouts, extensions, Close and Abort act on the channel that sends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading.Tasks;

namespace MonoWcfTask
{
    public static class TaskChannel
    {
        /// <summary>
        /// A channel for <typeparamref name="T"/> at <paramref name="address"/> (or the factory's
        /// own), sending through T's synchronous copy with the factory's binding and behaviours.
        /// </summary>
        public static T Create<T>(ChannelFactory<T> factory, EndpointAddress address)
        {
            MethodInfo open = typeof(TaskChannel).GetMethod(nameof(Open), BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(SyncContract.For(typeof(T)));
            object channel = Call(open, null, new object[] { factory.Endpoint, address ?? factory.Endpoint.Address });
            return (T)new Proxy(typeof(T), channel).GetTransparentProxy();
        }

        private static object Open<TCopy>(ServiceEndpoint endpoint, EndpointAddress address)
        {
            var factory = new ChannelFactory<TCopy>(endpoint.Binding);
            foreach (IEndpointBehavior behaviour in endpoint.Behaviors)
            {
                factory.Endpoint.Behaviors.Remove(behaviour.GetType());
                factory.Endpoint.Behaviors.Add(behaviour);
            }
            return factory.CreateChannel(address);
        }

        /// <summary>Calls the method, throwing what the method throws.</summary>
        private static object Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        // Apart from TaskChannel, so that a runtime without remoting (.NET) can load TaskChannel.
        private class Proxy : RealProxy, IRemotingTypeInfo
        {
            private static readonly ConcurrentDictionary<Type, Dictionary<MethodInfo, Func<Func<object>, object>>> starts =
                new ConcurrentDictionary<Type, Dictionary<MethodInfo, Func<Func<object>, object>>>();

            private readonly Type contract;
            private readonly object channel;
            private readonly Dictionary<MethodInfo, Func<Func<object>, object>> start;

            public Proxy(Type contract, object channel) : base(contract)
            {
                this.contract = contract;
                this.channel = channel;
                start = starts.GetOrAdd(contract, Starts);
            }

            /// <summary>Per Task operation of the contract: how to start its call as the Task it returns.</summary>
            private static Dictionary<MethodInfo, Func<Func<object>, object>> Starts(Type contract)
            {
                MethodInfo run = typeof(Proxy).GetMethod(nameof(Run), BindingFlags.NonPublic | BindingFlags.Static);
                return contract.GetMethods()
                    .Where(m => m.IsDefined(typeof(OperationContractAttribute), false) && typeof(Task).IsAssignableFrom(m.ReturnType))
                    .ToDictionary(m => m, m => (Func<Func<object>, object>)run
                        .MakeGenericMethod(m.ReturnType == typeof(Task) ? typeof(object) : SyncContract.Unwrap(m.ReturnType))
                        .CreateDelegate(typeof(Func<Func<object>, object>)));
            }

            private static object Run<TResult>(Func<object> call)
            {
                return Task.Run(() => (TResult)call());
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                object[] args = call.Args;
                try
                {
                    object result;
                    if (start.TryGetValue(method, out Func<Func<object>, object> task))
                        result = task(() => Call(SyncContract.CopyOf(method), channel, args));
                    else if (method.DeclaringType == contract)
                        result = Call(SyncContract.CopyOf(method), channel, args);
                    else
                        result = Call(method, channel, args);
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    return new ReturnMessage(ex, call);
                }
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsAssignableFrom(contract) || fromType.IsInstanceOfType(channel);
            }
        }
    }
}
