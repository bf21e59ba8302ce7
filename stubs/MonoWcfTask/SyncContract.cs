// Stand-in for part of the .NET Framework WCF client's Task-based operations, which Mono's WCF
// lacks (it never completes an operation whose contract returns Task, as client or as server):
// a synchronous copy of a service contract, emitted once per contract, that puts the same messages
// on the wire. The copy keeps the ServiceContract (name, namespace, session mode, callback
// contract), every other attribute of the contract, its operations and their parameters, and
// names each operation as .NET Framework does (a Task method's "Async" suffix dropped); a Task<T>
// operation returns T, a Task operation returns nothing. TaskChannel calls through the copies;
// the SYTAREX server stand-in (stubs/SytarexServer) hosts them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.ServiceModel;
using System.Threading.Tasks;

namespace MonoWcfTask
{
    public static class SyncContract
    {
        private static readonly ModuleBuilder module = AppDomain.CurrentDomain.DefineDynamicAssembly(
            new AssemblyName("MonoWcfTask.SyncContracts"), AssemblyBuilderAccess.Run).DefineDynamicModule("SyncContracts");
        private static readonly Dictionary<Type, Type> copies = new Dictionary<Type, Type>();
        private static readonly Dictionary<MethodInfo, MethodInfo> copyOf = new Dictionary<MethodInfo, MethodInfo>();

        /// <summary>Whether an operation of the contract returns Task or Task&lt;T&gt;.</summary>
        public static bool IsTaskBased(Type contract)
        {
            return Operations(contract).Any(m => typeof(Task).IsAssignableFrom(m.ReturnType));
        }

        /// <summary>The synchronous copy of a service contract, emitted on first use.</summary>
        public static Type For(Type contract)
        {
            lock (copies)
            {
                if (!copies.TryGetValue(contract, out Type copy))
                    copies.Add(contract, copy = Emit(contract));
                return copy;
            }
        }

        /// <summary>The copy's method for an operation of the original contract.</summary>
        public static MethodInfo CopyOf(MethodInfo operation)
        {
            For(operation.DeclaringType);
            lock (copies)
                return copyOf[operation];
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

        private static IEnumerable<MethodInfo> Operations(Type contract)
        {
            return contract.GetMethods().Where(m => m.IsDefined(typeof(OperationContractAttribute), false));
        }

        private static Type Emit(Type original)
        {
            ServiceContractAttribute sc = original.GetCustomAttribute<ServiceContractAttribute>();
            string name = sc.Name ?? original.Name;
            string ns = sc.Namespace ?? "http://tempuri.org/";
            TypeBuilder contract = module.DefineType("MonoWcfTask.Sync." + original.FullName,
                TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
            foreach (CustomAttributeData data in original.GetCustomAttributesData())
                contract.SetCustomAttribute(data.AttributeType == typeof(ServiceContractAttribute)
                    ? Copy(data, ("Name", name), ("Namespace", ns)) : Copy(data));

            var methods = new List<(MethodInfo Original, MethodBuilder Copy)>();
            foreach (MethodInfo m in Operations(original))
            {
                OperationContractAttribute oc = m.GetCustomAttribute<OperationContractAttribute>();
                bool task = typeof(Task).IsAssignableFrom(m.ReturnType);
                string op = oc.Name ?? (task && m.Name.EndsWith("Async") ? m.Name.Substring(0, m.Name.Length - 5) : m.Name);
                string action = oc.Action ?? ns + (ns.EndsWith("/") ? "" : "/") + name + "/" + op;
                ParameterInfo[] parameters = m.GetParameters();
                MethodBuilder copy = contract.DefineMethod(m.Name,
                    MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual |
                    MethodAttributes.HideBySig | MethodAttributes.NewSlot,
                    Unwrap(m.ReturnType), parameters.Select(p => p.ParameterType).ToArray());
                foreach (ParameterInfo p in new[] { m.ReturnParameter }.Concat(parameters))
                {
                    ParameterBuilder copied = copy.DefineParameter(p.Position + 1, p.Attributes, p.Name);
                    foreach (CustomAttributeData data in p.GetCustomAttributesData())
                        copied.SetCustomAttribute(Copy(data));
                }
                foreach (CustomAttributeData data in m.GetCustomAttributesData())
                {
                    if (data.AttributeType != typeof(OperationContractAttribute))
                        copy.SetCustomAttribute(Copy(data));
                    else if (oc.IsOneWay)
                        copy.SetCustomAttribute(Copy(data, ("Name", op), ("Action", action)));
                    else
                        copy.SetCustomAttribute(Copy(data, ("Name", op), ("Action", action), ("ReplyAction", oc.ReplyAction ?? action + "Response")));
                }
                methods.Add((m, copy));
            }
            Type created = contract.CreateType();
            foreach (var (m, copy) in methods)
                copyOf.Add(m, created.GetMethod(copy.Name, m.GetParameters().Select(p => p.ParameterType).ToArray()));
            return created;
        }

        /// <summary>An attribute as the original carries it, with the named properties set as given.</summary>
        private static CustomAttributeBuilder Copy(CustomAttributeData data, params (string Name, object Value)[] set)
        {
            var named = data.NamedArguments.Where(a => set.All(s => s.Name != a.MemberName)).ToList();
            var properties = named.Where(a => !a.IsField).Select(a => ((PropertyInfo)a.MemberInfo, Value(a.TypedValue)))
                .Concat(set.Select(s => (data.AttributeType.GetProperty(s.Name), s.Value))).ToArray();
            var fields = named.Where(a => a.IsField).Select(a => ((FieldInfo)a.MemberInfo, Value(a.TypedValue))).ToArray();
            return new CustomAttributeBuilder(data.Constructor, data.ConstructorArguments.Select(Value).ToArray(),
                properties.Select(p => p.Item1).ToArray(), properties.Select(p => p.Item2).ToArray(),
                fields.Select(f => f.Item1).ToArray(), fields.Select(f => f.Item2).ToArray());
        }

        private static object Value(CustomAttributeTypedArgument argument)
        {
            if (argument.Value is ReadOnlyCollection<CustomAttributeTypedArgument> items)
            {
                Array array = Array.CreateInstance(argument.ArgumentType.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(Value(items[i]), i);
                return array;
            }
            return argument.ArgumentType.IsEnum ? Enum.ToObject(argument.ArgumentType, argument.Value) : argument.Value;
        }
    }
}
