// Stand-in for the OPC DA server program that loads a toolkit plug-in (not served here). It is
// not rebuilt as an OPC server: no COM, no clients. It drives the plug-in as that server does:
// asks its parameters, creates the items a client names, browses, reads items from the table the
// plug-in fills through GenericServer, and hands writes to the plug-in.
using System;
using System.Linq;
using System.Reflection;

namespace OPCToolkit
{
    public class ServerHost
    {
        private const int OPC_E_BADRIGHTS = unchecked((int)0xC0040006);
        private const int OPC_E_UNKNOWNITEMID = unchecked((int)0xC0040007);
        private const int Writeable = 2;
        private const int ValidateReasonAddItems = 1;
        private const int BrowseFilterAll = 1;

        public ServerHost(GenericServer plugin)
        {
            Plugin = plugin;
        }

        /// <summary>
        /// Loads the plug-in assembly and creates its first concrete GenericServer type.
        /// </summary>
        public static ServerHost Load(string assemblyPath)
        {
            System.Type type = Assembly.LoadFrom(assemblyPath).GetTypes()
                .First(t => typeof(GenericServer).IsAssignableFrom(t) && !t.IsAbstract);
            return new ServerHost((GenericServer)Activator.CreateInstance(type));
        }

        public GenericServer Plugin { get; }

        public int UpdatePeriod { get; private set; }

        public int BrowseMode { get; private set; }

        public int ValidateMode { get; private set; }

        public char BranchDelimiter { get; private set; }

        /// <summary>
        /// Takes the plug-in's parameters, then lets it create its start-up items.
        /// </summary>
        public int Start(string cmdParams = "")
        {
            var args = new object[4];
            int hr = Call("GetServerParameters", new[] { Out<int>(), Out<int>(), Out<int>(), Out<char>() }, args);
            if (!HRESULTS.Succeeded(hr))
            {
                return hr;
            }

            UpdatePeriod = (int)args[0];
            BrowseMode = (int)args[1];
            ValidateMode = (int)args[2];
            BranchDelimiter = (char)args[3];
            return Call("CreateServerItems", new[] { typeof(string) }, new object[] { cmdParams });
        }

        /// <summary>
        /// The branches and items under a branch ("" is the top).
        /// </summary>
        public BrowseNodeInfo[] Browse(string branch)
        {
            var args = new object[] { branch, 0, BrowseFilterAll, string.Empty, string.Empty, string.Empty, null, null };
            Call("Browse", new[] { typeof(string), typeof(int), typeof(int), typeof(string), typeof(string), typeof(string).MakeByRefType(), Out<int>(), Out<BrowseNodeInfo[]>() }, args);
            return (BrowseNodeInfo[])args[7] ?? new BrowseNodeInfo[0];
        }

        /// <summary>
        /// The full item id of a name under a branch, as a browsing client asks for it; null when
        /// the plug-in refuses it.
        /// </summary>
        public string GetItemId(string branch, string name)
        {
            var args = new object[] { name, branch, null };
            int hr = Call("BrowseGetFullItemID", new[] { typeof(string), typeof(string), Out<string>() }, args);
            return HRESULTS.Succeeded(hr) ? (string)args[2] : null;
        }

        /// <summary>
        /// Asks the plug-in to validate and create the items a client adds; returns the count it
        /// reports. The items it creates land in the server's table.
        /// </summary>
        public int AddItems(params string[] itemIds)
        {
            var args = new object[] { GenericServer.InstanceHandle, itemIds, ValidateReasonAddItems, null };
            return Call("ValidateItems", new[] { typeof(int), typeof(string[]), typeof(int), Out<int[]>() }, args);
        }

        /// <summary>
        /// A copy of the item as the server holds it, or null for an item not created.
        /// </summary>
        public ServerItem Read(string itemId)
        {
            lock (GenericServer.Items)
            {
                return GenericServer.Items.TryGetValue(itemId, out ServerItem item) ? item.Copy() : null;
            }
        }

        /// <summary>
        /// Hands a client's write to the plug-in. The server refuses an item not created or not
        /// writeable; after the plug-in accepts a value the server holds it until the plug-in sets
        /// another.
        /// </summary>
        public int Write(string itemId, object value)
        {
            ServerItem item = Read(itemId);
            if (item == null)
            {
                return OPC_E_UNKNOWNITEMID;
            }

            if ((item.AccessRights & Writeable) == 0)
            {
                return OPC_E_BADRIGHTS;
            }

            var values = new[] { new DeviceItemValue { Handle = item.Handle, Value = value } };
            var args = new object[] { GenericServer.InstanceHandle, values, null };
            int hr = Call("WriteItems", new[] { typeof(int), typeof(DeviceItemValue[]), Out<int[]>() }, args);
            int error = ((int[])args[2])?.FirstOrDefault() ?? GenericServer.E_FAIL;
            if (!HRESULTS.Succeeded(hr) || !HRESULTS.Succeeded(error))
            {
                return HRESULTS.Succeeded(hr) ? error : hr;
            }

            GenericServer.SetItemValue(item.Handle, value, item.Quality, DateTime.UtcNow);
            return hr;
        }

        public void Shutdown()
        {
            Call("ShutdownSignal", System.Type.EmptyTypes, new object[0]);
        }

        private static System.Type Out<T>()
        {
            return typeof(T).MakeByRefType();
        }

        /// <summary>
        /// The plug-in's entry points are its own public methods, found by name and signature; out
        /// and ref results come back in args.
        /// </summary>
        private int Call(string name, System.Type[] parameterTypes, object[] args)
        {
            MethodInfo method = Plugin.GetType().GetMethod(name, parameterTypes)
                ?? throw new MissingMethodException(Plugin.GetType().FullName, name);
            object result = method.Invoke(Plugin, args);
            return result is int hr ? hr : GenericServer.S_OK;
        }
    }
}
