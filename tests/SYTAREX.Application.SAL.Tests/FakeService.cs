/*
 * Builds a remoting proxy that stands in for a service contract. It logs every contract call with
 * its first argument and answers the call through the test's callback. Service casts
 * GetTransparentProxy, which routes each call into Invoke, where Close and Abort only mark the
 * object closed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;

namespace SYTAREX.Application.SAL.Tests
{
    /// <summary>
    /// An in-process object for a service contract T (and ICommunicationObject, as the SAL closes
    /// what it is handed): each operation's request is recorded and answered by the test.
    /// </summary>
    public class FakeService<T> : RealProxy, IRemotingTypeInfo
    {
        private readonly Func<string, object, object> answer;
        public readonly List<KeyValuePair<string, object>> Calls = new List<KeyValuePair<string, object>>();
        public bool Closed { get; private set; }

        public FakeService(Func<string, object, object> answer) : base(typeof(T))
        {
            this.answer = answer;
        }

        public T Service => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // Channel calls are neither recorded nor answered. A Close or Abort sets Closed, and
            // nothing resets it.
            if (call.MethodBase.DeclaringType == typeof(ICommunicationObject))
            {
                Closed |= call.MethodName == "Close" || call.MethodName == "Abort";
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
            // Only the first argument is kept; a call without arguments is logged with null.
            object request = call.InArgCount > 0 ? call.GetInArg(0) : null;
            Calls.Add(new KeyValuePair<string, object>(call.MethodName, request));
            try
            {
                return new ReturnMessage(answer(call.MethodName, request), null, 0, call.LogicalCallContext, call);
            }
            catch (Exception ex)
            {
                // An exception from the callback becomes the call's result, so the caller sees it
                // thrown from the contract method.
                return new ReturnMessage(ex, call);
            }
        }

        public string TypeName { get; set; }

        /// <summary>
        /// Lets the transparent proxy be cast to the contract and to ICommunicationObject only.
        /// </summary>
        public bool CanCastTo(Type fromType, object o) => fromType == typeof(T) || fromType == typeof(ICommunicationObject);
    }
}
