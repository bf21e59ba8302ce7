/*
 * Answers the service contracts reached through ServiceHelper.ServiceFactory with functions given
 * by the test. The constructor installs a factory that looks up the answer registered for the
 * requested contract type and wraps it in a Channel. That Channel's transparent proxy sends each
 * contract call to the answer as (method name, first argument). Serve works after construction
 * too, since the factory reads the dictionary at each call, and Dispose sets the factory to null.
 * Each constructor overwrites the static factory, so only the newest instance is in effect.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SYTAREX.Service.Helper;

namespace SYTAREX.External.WeatherStation.Tests
{
    /// <summary>
    /// The SYTAREX server as the drivers' SAL calls reach it through ServiceHelper.ServiceFactory:
    /// each contract's operations are answered by the test. The objects handed out also pass as
    /// IClientChannel, because the SAL sets the channel's timeout and user info.
    /// </summary>
    public sealed class ServerFake : IDisposable
    {
        private readonly Dictionary<Type, Func<string, object, object>> answers = new Dictionary<Type, Func<string, object, object>>();

        public ServerFake()
        {
            // A contract with no answer throws EndpointNotFoundException naming that contract, at
            // the moment a client is asked for.
            ServiceHelper.ServiceFactory = type => answers.TryGetValue(type, out var answer)
                ? new Channel(type, answer).GetTransparentProxy()
                : throw new EndpointNotFoundException(type.Name);
        }

        /// <summary>Answers contract T's operations: (operation name, request) -> reply.</summary>
        public ServerFake Serve<T>(Func<string, object, object> answer)
        {
            // Serving the same contract twice keeps the later answer; returning this allows calls
            // to be chained.
            answers[typeof(T)] = answer;
            return this;
        }

        public void Dispose() => ServiceHelper.ServiceFactory = null;

        private class Channel : RealProxy, IRemotingTypeInfo
        {
            private readonly Type contract;
            private readonly Func<string, object, object> answer;
            private ExtensionCollection<IContextChannel> extensions;

            public Channel(Type contract, Func<string, object, object> answer) : base(contract)
            {
                this.contract = contract;
                this.answer = answer;
            }

            public string TypeName { get; set; }

            /// <summary>
            /// Allows casts to the contract and to IClientChannel or any interface it extends, such
            /// as IContextChannel; every other cast fails.
            /// </summary>
            public bool CanCastTo(Type fromType, object o) => fromType == contract || fromType.IsAssignableFrom(typeof(IClientChannel));

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Calls to channel members rather than the contract return null, except
                // Extensions. That collection is created on first use, tied to this proxy, and
                // returned again on later calls.
                if (call.MethodBase.DeclaringType != contract)
                {
                    object result = null;
                    if (call.MethodName == "get_Extensions")
                    {
                        result = extensions ?? (extensions = new ExtensionCollection<IContextChannel>((IContextChannel)GetTransparentProxy()));
                    }
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                try
                {
                    // The answer gets the method name, such as "Update", and the first argument or
                    // null. It must return what the contract method returns, which for async
                    // operations is a Task.
                    return new ReturnMessage(answer(call.MethodName, call.InArgCount > 0 ? call.GetInArg(0) : null), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    // An exception from the answer is put in the reply, so the caller sees it
                    // thrown from the call.
                    return new ReturnMessage(ex, call);
                }
            }
        }
    }
}
