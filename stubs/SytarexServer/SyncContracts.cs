// Part of the SYTAREX server stand-in (stubs/SytarexServer). Mono's WCF never completes an operation
// whose contract returns Task, so the stand-in hosts synchronous copies of the 033 contracts (the
// same messages on the wire, from stubs/MonoWcfTask's SyncContract, which Mono clients send
// through too), and one class, emitted at start-up, that hands every call to Store.Invoke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.ServiceModel;
using MonoWcfTask;

namespace SytarexServer
{
    public static class SyncContracts
    {
        /// <summary>The original (Task-based) operation behind each emitted one, by "ContractType.Operation".</summary>
        public static readonly Dictionary<string, MethodInfo> Operations = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Takes the synchronous copy of every contract in <paramref name="originals"/> and emits
        /// one service class implementing them all, derived from <paramref name="baseService"/>
        /// (Mono listens once per address, so one service answers every contract on the port);
        /// returns that class and, per copy, its original.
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
                Type created = SyncContract.For(original);
                copies.Add(created, original);
                service.AddInterfaceImplementation(created);

                foreach (MethodInfo m in original.GetMethods().Where(m => m.IsDefined(typeof(OperationContractAttribute), false)))
                {
                    MethodInfo copy = SyncContract.CopyOf(m);
                    Type ret = copy.ReturnType;
                    Type[] parameters = copy.GetParameters().Select(p => p.ParameterType).ToArray();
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
                    service.DefineMethodOverride(impl, copy);
                }
            }
            return service.CreateType();
        }
    }
}
