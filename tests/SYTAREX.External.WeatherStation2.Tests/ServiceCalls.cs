using System;
using System.Collections.Generic;
using Xunit;

// ServiceHelper.ServiceFactory (set by ServerFake) is one static: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.External.WeatherStation2.Tests
{
    /// <summary>
    /// The SAL calls a ServerFake answered, in order, as ("IContract.Operation", request).
    /// </summary>
    public sealed class ServiceCalls : List<KeyValuePair<string, object>>
    {
        public Func<string, object, object> Recording<T>(Func<string, object, object> answer) => (op, request) =>
        {
            lock (this)
                Add(new KeyValuePair<string, object>(typeof(T).Name + "." + op, request));
            return answer(op, request);
        };
    }
}
