// Part of the SYTAREX server stand-in (stubs/SytarexServer). Mono's WCF never completes an operation
// whose contract returns Task, so the stand-in hosts synchronous copies of the 033 contracts: the
// same contract name and namespace, operation names, actions, reply actions, parameter names and
// faults on the wire, emitted at start-up, and one class that hands every call to Store.Invoke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SytarexServer
{
    public static class SyncContracts
    {
        /// <summary>The original (Task-based) operation behind each emitted one, by "ContractType.Operation".</summary>
        public static readonly Dictionary<string, MethodInfo> Operations = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Emits a synchronous copy of every contract in <paramref name="originals"/> and one
        /// service class implementing them all, derived from <paramref name="baseService"/> (Mono
        /// listens once per address, so one service answers every contract on the port); returns
        /// that class and, per copy, its original.
        /// </summary>
        public static Type Build(IEnumerable<Type> originals, Type baseService, out Dictionary<Type, Type> copies)
        {
            copies = new Dictionary<Type, Type>();
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName("SytarexServer.SyncContracts"), AssemblyBuilderAccess.Run);
            ModuleBuilder module = assembly.DefineDynamicModule("SyncContracts");
            TypeBuilder service = module.DefineType("SytarexServer.Sync.StandInService",
                TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Sealed, baseService);
            service.DefineDefaultConstructor(MethodAttributes.Public);

            MethodInfo invoke = typeof(Store).GetMethod(nameof(Store.Invoke));
            foreach (Type original in originals)
            {
                ServiceContractAttribute sc = original.GetCustomAttribute<ServiceContractAttribute>();
                string name = sc.Name ?? original.Name;
                string ns = sc.Namespace ?? "http://tempuri.org/";
                TypeBuilder contract = module.DefineType("SytarexServer.Sync." + original.Name,
                    TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
                contract.SetCustomAttribute(Attribute<ServiceContractAttribute>(
                    ("Name", name), ("Namespace", ns), ("SessionMode", sc.SessionMode)));

                var methods = new List<(MethodBuilder Copy, MethodInfo Original, Type Return, Type[] Parameters)>();
                foreach (MethodInfo m in original.GetMethods())
                {
                    OperationContractAttribute oc = m.GetCustomAttribute<OperationContractAttribute>();
                    if (oc == null)
                        continue;
                    string op = oc.Name ?? m.Name;
                    string action = oc.Action ?? ns + (ns.EndsWith("/") ? "" : "/") + name + "/" + op;
                    Type ret = Unwrap(m.ReturnType);
                    Type[] parameters = m.GetParameters().Select(p => p.ParameterType).ToArray();
                    MethodBuilder copy = contract.DefineMethod(m.Name,
                        MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual |
                        MethodAttributes.HideBySig | MethodAttributes.NewSlot, ret, parameters);
                    foreach (ParameterInfo p in m.GetParameters())
                        copy.DefineParameter(p.Position + 1, ParameterAttributes.None, p.Name);
                    var named = new List<(string, object)> { ("Name", op), ("Action", action), ("IsOneWay", oc.IsOneWay) };
                    if (!oc.IsOneWay)
                        named.Add(("ReplyAction", oc.ReplyAction ?? action + "Response"));
                    copy.SetCustomAttribute(Attribute<OperationContractAttribute>(named.ToArray()));
                    foreach (FaultContractAttribute fault in m.GetCustomAttributes<FaultContractAttribute>())
                        copy.SetCustomAttribute(new CustomAttributeBuilder(
                            typeof(FaultContractAttribute).GetConstructor(new[] { typeof(Type) }), new object[] { fault.DetailType }));
                    methods.Add((copy, m, ret, parameters));
                }
                Type created = contract.CreateType();
                copies.Add(created, original);
                service.AddInterfaceImplementation(created);

                foreach (var (copy, m, ret, parameters) in methods)
                {
                    string key = original.FullName + "." + m.Name;
                    Operations[key] = m;
                    MethodBuilder impl = service.DefineMethod(created.Name + "." + m.Name,
                        MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final |
                        MethodAttributes.HideBySig | MethodAttributes.NewSlot, ret, parameters);
                    ILGenerator il = impl.GetILGenerator();
                    il.Emit(OpCodes.Ldstr, key);
                    il.Emit(OpCodes.Ldc_I4, parameters.Length);
                    il.Emit(OpCodes.Newarr, typeof(object));
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        il.Emit(OpCodes.Dup);
                        il.Emit(OpCodes.Ldc_I4, i);
                        il.Emit(OpCodes.Ldarg, i + 1);
                        if (parameters[i].IsValueType)
                            il.Emit(OpCodes.Box, parameters[i]);
                        il.Emit(OpCodes.Stelem_Ref);
                    }
                    il.Emit(OpCodes.Call, invoke);
                    if (ret == typeof(void))
                        il.Emit(OpCodes.Pop);
                    else if (ret.IsValueType)
                        il.Emit(OpCodes.Unbox_Any, ret);
                    else
                        il.Emit(OpCodes.Castclass, ret);
                    il.Emit(OpCodes.Ret);
                    service.DefineMethodOverride(impl, created.GetMethod(m.Name));
                }
            }
            return service.CreateType();
        }

        /// <summary>What a Task-based operation returns on the wire: T for Task&lt;T&gt;, nothing for Task.</summary>
        public static Type Unwrap(Type type)
        {
            if (type == typeof(Task))
                return typeof(void);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                return type.GetGenericArguments()[0];
            return type;
        }

        private static CustomAttributeBuilder Attribute<T>(params (string Name, object Value)[] properties)
        {
            PropertyInfo[] infos = properties.Select(p => typeof(T).GetProperty(p.Name)).ToArray();
            return new CustomAttributeBuilder(typeof(T).GetConstructor(Type.EmptyTypes), new object[0],
                infos, properties.Select(p => p.Value).ToArray());
        }
    }
}
