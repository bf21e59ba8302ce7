// Part of the SYTAREX server stand-in (stubs/SytarexServer): the duplex IDispatcherService (already
// synchronous, so hosted as it is). Clients register and subscribe entities; when a client saves a
// change to a subscribed entity through the store, the changed properties are pushed to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using SYTAREX.Service;

namespace SytarexServer
{
    public class DispatcherService : IDispatcherService
    {
        private class Client
        {
            public ulong Id;
            public string Session;
            public IDispatcherCallback Callback;
            public readonly HashSet<string> Items = new HashSet<string>();
        }

        private static readonly object gate = new object();
        private static readonly List<Client> clients = new List<Client>();
        private static ulong lastId;

        public ulong SubscribeClient(int userId)
        {
            return Current().Id;
        }

        public void UnsubscribeClient(ulong clientId)
        {
            lock (gate)
                clients.RemoveAll(c => c.Id == clientId);
        }

        public ulong Subscribe(int userId, List<DispatchSubsrcibeData> items, long timeStamp)
        {
            Client client = Current();
            lock (gate)
                foreach (DispatchSubsrcibeData item in items ?? new List<DispatchSubsrcibeData>())
                    client.Items.Add(Key(item.EntityType, item.Id));
            return client.Id;
        }

        public void Unsubscribe()
        {
            string session = OperationContext.Current.SessionId;
            lock (gate)
                clients.RemoveAll(c => c.Session == session);
        }

        public bool StillAlive(ulong clientId)
        {
            lock (gate)
                return clients.Any(c => c.Id == clientId);
        }

        /// <summary>Sends the given properties of a saved entity to the clients subscribed to it.</summary>
        public static void Publish(Type type, int id, List<PropertyInfo> properties, object entity)
        {
            properties = properties.Where(p => Wire(p.GetValue(entity)) != null || p.GetValue(entity) == null).ToList();
            if (properties.Count == 0)
                return;
            var data = new List<DispatchData> { new DispatchData(type, id, properties.Select(p => p.Name).ToList(),
                properties.Select(p => Wire(p.GetValue(entity))).ToList()) };
            List<Client> subscribed;
            lock (gate)
                subscribed = clients.Where(c => c.Items.Contains(Key(type.AssemblyQualifiedName, id))).ToList();
            foreach (Client client in subscribed)
            {
                try
                {
                    client.Callback.UpdatedData(data);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"dispatcher client {client.Id} dropped: {ex.Message}");
                    lock (gate)
                        clients.Remove(client);
                }
            }
        }

        /// <summary>The client of this session, registered on its first call.</summary>
        private static Client Current()
        {
            OperationContext context = OperationContext.Current;
            lock (gate)
            {
                Client client = clients.FirstOrDefault(c => c.Session == context.SessionId);
                if (client == null)
                    clients.Add(client = new Client { Id = ++lastId, Session = context.SessionId,
                        Callback = context.GetCallbackChannel<IDispatcherCallback>() });
                return client;
            }
        }

        /// <summary>Values the callback's List&lt;object&gt; can carry: primitives, strings, times; enums as numbers.</summary>
        private static object Wire(object value)
        {
            if (value == null)
                return null;
            if (value.GetType().IsEnum)
                return Convert.ToInt32(value);
            return value.GetType().IsPrimitive || value is string || value is DateTime || value is decimal ? value : null;
        }

        private static string Key(string assemblyQualifiedName, int id)
        {
            return assemblyQualifiedName.Split(',')[0].Trim() + "#" + id;
        }
    }
}
