/*
 * Sets the static ServiceHelper.ServiceFactory so that each contract the code asks for gets a
 * RealProxy-based Channel bound to this server. A call on that proxy lands in Channel.Invoke,
 * which logs the first argument in Calls under "Contract.Operation" and looks up an answer that
 * Answer registered under the same key. Because the factory is static, the last FakeServer created
 * serves every contract until one is disposed, which clears it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using SYTAREX.Service.Helper;

namespace SYTAREX.Application.Reports.Tests
{
    /// <summary>
    /// Every service contract in process, through ServiceHelper.ServiceFactory: an operation the
    /// test answers gets that answer (wrapped in a Task when the contract returns one), any other
    /// operation an empty response. Requests are recorded.
    /// </summary>
    public sealed class FakeServer : IDisposable
    {
        private readonly Dictionary<string, Func<object, object>> answers = new Dictionary<string, Func<object, object>>();
        /// <summary>
        /// Shared by every Channel and read by the tests; Invoke adds to it under a lock on the
        /// list itself.
        /// </summary>
        public readonly List<KeyValuePair<string, object>> Calls = new List<KeyValuePair<string, object>>();

        public FakeServer()
        {
            ServiceHelper.ServiceFactory = type => new Channel(type, this).GetTransparentProxy();
        }

        /// <summary>
        /// Answers "IContract.Operation" with the given response built from the request.
        /// </summary>
        public FakeServer Answer<TContract>(string operation, Func<object, object> answer)
        {
            // Keyed by the contract's simple type name plus the method name as declared, so it
            // matches Invoke's key; a later answer for the same key replaces an earlier one.
            answers[typeof(TContract).Name + "." + operation] = answer;
            return this;
        }

        public void Dispose() => ServiceHelper.ServiceFactory = null;

        private sealed class Channel : RealProxy, IRemotingTypeInfo
        {
            private readonly Type contract;
            private readonly FakeServer server;
            private readonly ExtensionCollection<IContextChannel> extensions;

            public Channel(Type contract, FakeServer server) : base(contract)
            {
                this.contract = contract;
                this.server = server;
                // The cast to IContextChannel passes through CanCastTo's IClientChannel clause;
                // this collection is what get_Extensions returns.
                extensions = new ExtensionCollection<IContextChannel>((IContextChannel)GetTransparentProxy());
            }

            public string TypeName { get; set; }

            /// <summary>
            /// Lets the transparent proxy pass casts to the contract and to IClientChannel or any
            /// interface it inherits, so callers can use it as a WCF client channel.
            /// </summary>
            public bool CanCastTo(Type fromType, object o) => fromType.IsAssignableFrom(contract) || fromType.IsAssignableFrom(typeof(IClientChannel));

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                // Members not declared directly on the contract, such as channel members or
                // operations of an inherited interface, get null, except get_Extensions.
                if (method.DeclaringType != contract)
                {
                    object result = method.Name == "get_Extensions" ? extensions : null;
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                object request = call.InArgCount > 0 ? call.GetInArg(0) : null;
                string key = contract.Name + "." + method.Name;
                lock (server.Calls)
                    server.Calls.Add(new KeyValuePair<string, object>(key, request));
                // Task<T> is unwrapped to T: a Task<R> operation with no answer gets new R(),
                // which is then wrapped back through Task.FromResult<R>.
                Type responseType = method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>)
                    ? method.ReturnType.GetGenericArguments()[0] : method.ReturnType;
                // Without an answer, a void operation gets null and any other type a fresh
                // instance from its parameterless constructor.
                object response = server.answers.TryGetValue(key, out var answer) ? answer(request)
                    : responseType == typeof(void) ? null : Activator.CreateInstance(responseType);
                if (responseType != method.ReturnType)
                    response = typeof(Task).GetMethod("FromResult").MakeGenericMethod(responseType).Invoke(null, new[] { response });
                return new ReturnMessage(response, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
