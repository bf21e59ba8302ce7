using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using SYTAREX.Application.Factories;
using SYTAREX.Application.Services;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using Xunit;

// ServiceHelper.ServiceFactory, CacheData.Cache and ProjectBL's project are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.Application.Validation.Tests
{
    /// <summary>
    /// The MEF container as the program composes it (036 MainWindow): the factories, the
    /// validation and the application assemblies, the container exported as itself and the
    /// shared cache as ICacheData; the cache's units are the seeded catalogue.
    /// </summary>
    public static class Composition
    {
        public static CompositionContainer Compose()
        {
            var cacheData = new CacheData();
            var units = new List<Unit>();
            new UnitFactory().CreateUnits(units);
            cacheData.BuildData(units);
            CacheData.Cache = cacheData;

            var catalog = new AggregateCatalog();
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(CommProfileFactory).Assembly));
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(ValidationBase).Assembly));
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(IEntityTypeService).Assembly));
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(CacheData).Assembly));
            var container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();
            batch.AddExportedValue(container);
            container.ComposeExportedValue<ICacheData>(cacheData);
            container.Compose(batch);
            return container;
        }

        /// <summary>
        /// Hands the SALs an in-process service per contract (the validation lists load the stored
        /// names and access ids through them).
        /// </summary>
        public static void Serve(params object[] services)
        {
            ServiceHelper.ServiceFactory = type =>
            {
                foreach (var service in services)
                    if (type.IsInstanceOfType(service))
                        return service;
                throw new InvalidOperationException(type.Name);
            };
        }
    }

    /// <summary>
    /// An in-process object for the service contract T: its operations are answered by the test;
    /// the channel members the SAL touches (OperationTimeout, Extensions, Close) act as on an open
    /// channel.
    /// </summary>
    public class FakeChannel<T> : RealProxy, IRemotingTypeInfo
    {
        private readonly Func<object, object> answer;
        private ExtensionCollection<IContextChannel> extensions;

        public FakeChannel(Func<object, object> answer) : base(typeof(T))
        {
            this.answer = answer;
        }

        public T Service => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object result = null;
            if (method.DeclaringType == typeof(T))
                result = answer(call.GetInArg(0));
            else if (method.Name == "get_Extensions")
                result = extensions ?? (extensions = new ExtensionCollection<IContextChannel>((IContextChannel)GetTransparentProxy()));
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o) => fromType == typeof(T) || fromType.IsAssignableFrom(typeof(IClientChannel));
    }
}
