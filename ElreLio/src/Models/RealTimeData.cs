/*
 * Keeps an in-memory store of domain entities up to date with DispatchData updates and records
 * when each entity last changed. FillEntitiesData stores entities by IccEntityType and id, adds a
 * change row for each in realTime, and subscribes the matching CLR type and ids with the
 * dispatcher service on a background thread. Incoming lists arrive at UpdatedData, are merged over
 * a 100 ms quiet window, and are applied property by property under the static syncUpdates lock.
 * Each change stamps the row's LastChange and raises NotifyData, and GetChangedElements later
 * reads the rows changed since a given stamp. A watchdog pings the service every four minutes and
 * rebuilds the connection when the ping fails.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Timers;

namespace ElreLio.Models
{
    /// <summary>
    /// Each instance has its own channel, entity store, change table and subscribed-pair set, but
    /// syncUpdates is static, so batches of different instances never run at the same time. The
    /// watchdog timer and notifiedEntities are guarded by lock(this). The update queue is guarded
    /// by locking the queue object itself. The change rows and the per-type entity dictionaries are
    /// guarded by lock(realTime).
    /// </summary>
    public class RealTimeData : SYTAREX.Service.IDispatcherCallback, IDisposable
    {
        /// <summary>
        /// True only while UpdateDataThread applies a batch inside the syncUpdates lock. While it
        /// is set, UnsubscribeDispatcherService only records a request instead of closing the
        /// channel.
        /// </summary>
        public bool UpdatingFromServer { get; set; }
        /// <summary>
        /// Set by UnsubscribeDispatcherService when it is called mid-batch. UpdateDataThread reads
        /// and clears it after the batch, then starts the deferred unsubscribe on a new thread.
        /// </summary>
        public bool UnsubscribeDispatcherServiceWhenFinish { get; set; }
        /// <summary>
        /// Highest update stamp applied so far, kept by UpdateLastChange as a running maximum. It
        /// only rises: updates stamped 500, 480 and 510 leave it at 510.
        /// </summary>
        public long TimeStamp { get; internal set; }

        /// <summary>
        /// Open duplex channel. It is null before PrepareDispatcherService runs and after a
        /// successful unsubscribe.
        /// </summary>
        private SYTAREX.Service.IDispatcherService dispatcherService;
        /// <summary>
        /// Pings the service every 240000 ms. It is replaced by each PrepareDispatcherService and
        /// disposed on unsubscribe.
        /// </summary>
        private System.Timers.Timer watchDogTimer;
        /// <summary>
        /// Set of subscribed (CLR type, id) pairs; this class only checks whether a key is present,
        /// never the inner DispatchData value. The first SubscribeNotifications creates it, so it
        /// is null until then, and UpdatedData drops all data while it is null.
        /// </summary>
        private Dictionary<Type, Dictionary<int, SYTAREX.Service.DispatchData>> notifiedEntities;
        /// <summary>
        /// Callback lists waiting for the debounce timer to fire. Every access locks the queue
        /// object itself.
        /// </summary>
        private Queue<List<SYTAREX.Service.DispatchData>> serverDataQueue = new Queue<List<SYTAREX.Service.DispatchData>>();
        /// <summary>
        /// One-shot 100 ms timer, created by the first UpdatedData of a burst and disposed when it
        /// fires. It is null between bursts.
        /// </summary>
        private System.Timers.Timer serverDataQueueTimer;
        /// <summary>
        /// Id returned by the service from Subscribe. It stays 0 until a Subscribe call succeeds,
        /// and the watchdog skips its ping while it is 0.
        /// </summary>
        private ulong clientId;

        /// <summary>
        /// Opens a new duplex channel with this instance as the callback object and starts a new
        /// watchdog. The old channel and timer are removed first, so one instance never has two
        /// watchdogs ticking. Unsubscribing also clears notifiedEntities. After this call no
        /// incoming update is applied until FillEntitiesData or SubscribeNotifications subscribes
        /// the pairs again.
        /// </summary>
        public void PrepareDispatcherService()
        {
            // A running update batch is waited for, so the old connection and watchdog are closed
            // here rather than put off until after they are replaced below.
            lock (syncUpdates)
                UnsubscribeDispatcherService();

            // The channel is built outside lock(this); that lock guards only the timer fields
            // below.
            dispatcherService = SYTAREX.Service.Helper.ServiceHelper.GetDuplexService<SYTAREX.Service.IDispatcherService, SYTAREX.Service.IDispatcherCallback>(this);

            lock (this)
            {
                // 240000 ms is four minutes. AutoReset keeps the timer ticking, and the Elapsed
                // handler stops and restarts it around each ping.
                watchDogTimer = new System.Timers.Timer(240000d);
                watchDogTimer.Elapsed += WatchDogTimerElapsed;
                watchDogTimer.AutoReset = true;
                watchDogTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread on every tick. It stops the timer so that a slow StillAlive
        /// call cannot overlap the next tick, pings with clientId, and restarts the timer on
        /// success. A false reply, an exception from the ping or a failed restart all lead to
        /// Start, which replaces both the channel and the timer.
        /// </summary>
        void WatchDogTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Before the first successful Subscribe there is no client id to check, so the tick
            // ends with the timer still running.
            if (dispatcherService == null || clientId == 0)
                return;

            bool restart = false;

            try
            {
                // A concurrent unsubscribe may already have disposed and nulled the timer. The
                // null check under lock(this) covers that case.
                lock (this)
                {
                    if (watchDogTimer != null)
                        watchDogTimer.Stop();
                }

                if (!dispatcherService.StillAlive(clientId))
                    restart = true;
            }
            catch (Exception ex)
            {
                // A ping that throws, for example on a faulted channel, counts the same as a false
                // reply.
                SytarexLogging.MainLogDebugMessage(ex.ToString());
                restart = true;
            }

            if (!restart)
            {
                lock (this)
                {
                    try
                    {
                        // If the restart fails, the connection is treated as dead, so the watchdog
                        // is rebuilt rather than left stopped.
                        if (watchDogTimer != null)
                            watchDogTimer.Start();
                    }
                    catch (Exception ex)
                    {
                        SytarexLogging.MainLogDebugMessage(ex.ToString());
                        restart = true;
                    }
                }
            }

            // Start runs on this timer's own thread. It disposes this very timer and creates a new
            // one.
            if (restart) Start();
        }

        /// <summary>
        /// The watchdog calls this to reconnect; it does exactly what PrepareDispatcherService
        /// does.
        /// </summary>
        public void Start()
        {
            PrepareDispatcherService();
        }

        /// <summary>
        /// Closes the channel and, unless the close is deferred, disposes the watchdog and forgets
        /// all subscribed pairs. Exceptions from Unsubscribe or Close are swallowed. The channel
        /// field then stays set, but the timer and the pair set are still cleared below.
        /// </summary>
        protected void UnsubscribeDispatcherService()
        {
            if (dispatcherService != null)
            {
                try
                {
                    // Mid-batch the close is put off. The return leaves the channel, timer and
                    // pair set as they are, and UpdateDataThread calls this method again on a new
                    // thread once the batch ends.
                    if (UpdatingFromServer)
                    {
                        UnsubscribeDispatcherServiceWhenFinish = true;
                        return;
                    }

                    dispatcherService.Unsubscribe();
                    ServiceHelper.Close<IDispatcherService>(dispatcherService);
                    dispatcherService = null;
                }
                catch { }
            }

            // Runs even when there is no channel. A second call finds the timer already null and
            // only clears an already empty set.
            lock (this)
            {
                if (watchDogTimer != null)
                {
                    watchDogTimer.Dispose();
                    watchDogTimer = null;
                }

                // After clearing, the next subscribe request for any pair counts as new and is
                // sent to the service again.
                if (notifiedEntities != null)
                    notifiedEntities.Clear();
            }
        }

        /// <summary>
        /// All exceptions are logged. If Subscribe fails, clientId keeps its old value, and while
        /// it is 0 the watchdog skips its checks. The pairs are then taken back out of
        /// notifiedEntities, so the next FillEntitiesData for them subscribes them again.
        /// </summary>
        void SubscribeNotificationsThread(object param)
        {
            try
            {
                SubscribeData data = param as SubscribeData;

                if (data == null)
                    return;

                // With no open channel the thread returns, and the pairs stay marked in
                // notifiedEntities, so later requests for them are not sent again.
                if (dispatcherService == null)
                    return;

                try
                {
                    // A successful call replaces clientId, which the watchdog then passes to
                    // StillAlive.
                    clientId = dispatcherService.Subscribe(data.UserId, data.Items, data.TimeStamp);
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogDebugMessage(ex.ToString());

                    lock (this)
                    {
                        foreach (SYTAREX.Service.DispatchSubsrcibeData item in data.Items)
                        {
                            Type eType = Type.GetType(item.EntityType);

                            // An unsubscribe may have cleared the set in the meantime. ContainsKey
                            // guards the outer lookup, and Dictionary.Remove returns false for an
                            // id that is missing.
                            if (notifiedEntities.ContainsKey(eType))
                                notifiedEntities[eType].Remove(item.Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogDebugMessage(ex.ToString());
            }
        }

        /// <summary>
        /// This only subscribes to (type, id) pairs not already subscribed, so repeated calls for
        /// the same entities do not subscribe again. Items whose EntityType does not resolve to a
        /// Type are skipped.
        /// </summary>
        protected void SubscribeNotifications(List<SYTAREX.Service.DispatchSubsrcibeData> items, long timeStamp)
        {
            List<SYTAREX.Service.DispatchSubsrcibeData> newItems = new List<SYTAREX.Service.DispatchSubsrcibeData>();

            // Pairs are marked inside lock(this) before the server call. If two callers ask for
            // the same id at once, the second finds it already present, so it is sent only once.
            lock (this)
            {
                if (notifiedEntities == null)
                    notifiedEntities = new Dictionary<Type, Dictionary<int, SYTAREX.Service.DispatchData>>();

                foreach (SYTAREX.Service.DispatchSubsrcibeData item in items)
                {
                    bool newItem = false;

                    // Type.GetType returns null for a name it cannot resolve. Such items are
                    // neither marked nor sent.
                    Type eType = Type.GetType(item.EntityType);

                    if (eType != null)
                    {
                        if (!notifiedEntities.ContainsKey(eType))
                            notifiedEntities.Add(eType, new Dictionary<int, DispatchData>());

                        if (!notifiedEntities[eType].ContainsKey(item.Id))
                        {
                            // Only the key matters here. The placeholder carries the type, the id
                            // and empty property and value lists.
                            notifiedEntities[eType].Add(item.Id, new DispatchData(eType, item.Id, new List<string>(), new List<object>()));
                            newItem = true;
                        }

                        if (newItem)
                            newItems.Add(item);
                    }
                }
            }

            // Example: items for ids 1, 2 and 3 of one type, where 2 is already marked, give
            // newItems {1, 3}. If no item is new, no thread is started.
            if (newItems != null && newItems.Count > 0)
            {
                SubscribeData data = new SubscribeData();
                data.UserId = 0;
                data.Items = newItems;
                data.TimeStamp = timeStamp;

                // Subscribe runs on its own thread, so the caller does not wait for the service
                // round trip. The time stamp is passed through unchanged.
                Thread subscribeThread = new Thread(SubscribeNotificationsThread);
                subscribeThread.Start(data);
            }
        }

        /// <summary>
        /// Looks up stored field units by id in the order given. Ids that are not stored are
        /// skipped, so the result can be shorter than ids. If no field units are stored at all, the
        /// list is empty.
        /// </summary>
        internal List<FieldUnit> GetFieldUnits(List<int> ids)
        {
            List<FieldUnit> fieldUnits = new List<FieldUnit>();

            if (!realTimeEntities.ContainsKey(IccEntityType.FieldUnit))
                return fieldUnits;

            Dictionary<int, object> fieldUnitsEntities = realTimeEntities[IccEntityType.FieldUnit];

            foreach (int id in ids)
                if (fieldUnitsEntities.ContainsKey(id))
                    fieldUnits.Add(fieldUnitsEntities[id] as FieldUnit);

            return fieldUnits;
        }

        /// <summary>
        /// Subscribes the entities as they stand after saving. Subscription only ever adds pairs,
        /// so saved entities that are already subscribed cause no server call.
        /// </summary>
        protected void UpdateSubscribeNotifications(System.Collections.IList modifiedEntities, System.Collections.IList afterSaveitems, List<string> properties, long timeStamp)
        {
            SubscribeNotifications(afterSaveitems, properties, timeStamp);
        }

        /// <summary>
        /// Each item's runtime type and GetId form the pair. Items that do not implement
        /// IValidatedModel are dropped.
        /// </summary>
        protected void SubscribeNotifications(System.Collections.IList items, List<string> properties, long timeStamp)
        {
            List<DispatchSubsrcibeData> itemsList = new List<DispatchSubsrcibeData>();

            foreach (var item in items)
            {
                IValidatedModel validatedModel = item as IValidatedModel;

                if (validatedModel != null)
                    itemsList.Add(new DispatchSubsrcibeData(item.GetType(), validatedModel.GetId()));
            }

            SubscribeNotifications(itemsList, timeStamp);
        }

        /// <summary>
        /// Builds one pair per id, all of the same type. A duplicate id in the list is sent at most
        /// once, because it is already marked when the loop reaches it the second time.
        /// </summary>
        public void SubscribeNotifications(Type type, List<int> ids, List<string> properties, long timeStamp)
        {
            List<DispatchSubsrcibeData> items = new List<DispatchSubsrcibeData>();

            foreach (int id in ids)
                items.Add(new DispatchSubsrcibeData(type, id));

            SubscribeNotifications(items, timeStamp);
        }

        /// <summary>
        /// Applies one merged batch. In each DispatchData, Properties[i], UpdatedTimes[i] and
        /// Values[i] describe one change, and the loop runs to Properties.Count. Entities whose
        /// type does not resolve, or whose pair is not in notifiedEntities, are skipped entirely.
        /// For the rest, each property is written to the stored entity under lock(realTime), and
        /// NotifyData is raised after that lock is released.
        /// </summary>
        private void UpdateDataFromServer(List<SYTAREX.Service.DispatchData> data)
        {
            foreach (SYTAREX.Service.DispatchData item in data)
            {
                Type eType = Type.GetType(item.EntityType);

                // This is resolved before the null check. For a null type GetIccEntityType gives
                // None, but the item is skipped on the next line anyway.
                IccEntityType iccType = GetIccEntityType(eType);
                int id = item.Id;

                if (eType == null)
                    continue;

                bool subscribed;

                // The pair check is a snapshot. An unsubscribe that runs just after it does not
                // stop this item's remaining updates.
                lock (this)
                    subscribed = notifiedEntities.ContainsKey(eType) && notifiedEntities[eType].ContainsKey(id);

                if (subscribed)
                {
                    for (int i = 0; i < item.Properties.Count; i++)
                    {
                        string property = item.Properties[i];
                        long timeStamp = item.UpdatedTimes[i];
                        object value = item.Values[i];

                        // UpdateData and UpdateLastChange lock realTime again. Monitor locks are
                        // re-entrant, so the nested lock on the same thread does not block.
                        lock (realTime)
                            UpdateData(iccType, id, property, value, timeStamp);

                        // NotifyData fires for every property of a subscribed pair, even when the
                        // entity is not in the store or its type maps to None and UpdateData
                        // changed nothing. Handlers run on the thread that applies the batch,
                        // while syncUpdates is still held.
                        if (NotifyData != null)
                            NotifyData(this, new NotifyDataEventArgs(eType, id, property, value));
                    }
                }
            }
        }

        /// <summary>
        /// Maps a CLR type to its IccEntityType by exact type equality, so a subclass of a listed
        /// type maps to None. GetDomainType is the reverse mapping; Piccolo and PiccoloXR are
        /// paired in both.
        /// </summary>
        private IccEntityType GetIccEntityType(Type t)
        {
            if (t == typeof(SYTAREX.Domain.AI))
                return IccEntityType.AnalogInput;

            if (t == typeof(SYTAREX.Domain.AO))
                return IccEntityType.AnalogOutput;

            if (t == typeof(SYTAREX.Domain.DI))
                return IccEntityType.DigitalInput;

            if (t == typeof(SYTAREX.Domain.DOValve))
                return IccEntityType.DigitalOutput;

            if (t == typeof(SYTAREX.Domain.MeterDI))
                return IccEntityType.MeterDI;

            if (t == typeof(SYTAREX.Domain.SensorDI))
                return IccEntityType.SensorDI;

            if (t == typeof(SYTAREX.Domain.VirtualAI))
                return IccEntityType.VirtualAI;

            if (t == typeof(SYTAREX.Domain.VirtualMeter))
                return IccEntityType.VirtualMeter;

            if (t == typeof(SYTAREX.Domain.DummyFlag))
                return IccEntityType.DummyFlag;

            if (t == typeof(SYTAREX.Domain.ExternalFlag))
                return IccEntityType.ExternalFlag;

            if (t == typeof(SYTAREX.Domain.LogicFlag))
                return IccEntityType.LogicFlag;

            if (t == typeof(SYTAREX.Domain.FertFarm))
                return IccEntityType.FertFarm;

            if (t == typeof(SYTAREX.Domain.FertPump))
                return IccEntityType.FertPump;

            if (t == typeof(SYTAREX.Domain.FertTank))
                return IccEntityType.FertTank;

            if (t == typeof(SYTAREX.Domain.FilterProgram))
                return IccEntityType.FilterProgram;

            if (t == typeof(SYTAREX.Domain.MainLine))
                return IccEntityType.MainLine;

            if (t == typeof(SYTAREX.Domain.Scorpio))
                return IccEntityType.Scorpio;

            if (t == typeof(SYTAREX.Domain.Piccolo))
                return IccEntityType.PiccoloXR;

            if (t == typeof(SYTAREX.Domain.IRRInetMSlave))
                return IccEntityType.IRRInetMSlave;

            if (t == typeof(SYTAREX.Domain.FieldUnit))
                return IccEntityType.FieldUnit;

            // None has no case in UpdateData, so data for an unlisted type changes no entity and
            // stamps no row.
            return IccEntityType.None;
        }

        /// <summary>
        /// Raised once per applied property. It carries the entity's CLR type, id, property name
        /// and the raw value as received, before any conversion done by the updaters.
        /// </summary>
        public event EventHandler<NotifyDataEventArgs> NotifyData;

        /// <summary>
        /// Applies a batch under the static syncUpdates lock, so batches never overlap, and
        /// PrepareDispatcherService waits for a batch that is running. An exception anywhere in the
        /// batch, for example from a Convert call, is logged and the rest of the batch is dropped.
        /// Input that is empty or not a DispatchData list does nothing.
        /// </summary>
        private void UpdateDataThread(object param)
        {
            try
            {
                List<SYTAREX.Service.DispatchData> data = param as List<SYTAREX.Service.DispatchData>;

                if (data == null || data.Count == 0)
                    return;

                lock (syncUpdates)
                {
                    // While this is set, an unsubscribe request from another thread is deferred
                    // instead of closing the channel mid-batch.
                    UpdatingFromServer = true;

                    UpdateDataFromServer(data);

                    UpdatingFromServer = false;

                    // The flag is cleared before the thread starts, so one request leads to
                    // exactly one deferred unsubscribe.
                    if (UnsubscribeDispatcherServiceWhenFinish)
                    {
                        UnsubscribeDispatcherServiceWhenFinish = false;

                        Thread unsubscribeThread = new Thread(UnsubscribeDispatchServiceThread);
                        unsubscribeThread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogDebugMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Debounces incoming data. Each call queues its list and restarts a 100 ms one-shot timer,
        /// so the queued lists are applied together once 100 ms pass without a new call. Example:
        /// calls at 0, 50 and 120 ms make the timer fire at about 220 ms, with all three lists in
        /// arrival order. Null data, and any data that arrives before the first subscription, is
        /// dropped.
        /// </summary>
        public virtual void UpdatedData(List<DispatchData> data)
        {
            if (data == null)
                return;

            if (notifiedEntities == null)
                return;

            lock (serverDataQueue)
            {
                serverDataQueue.Enqueue(data);

                if (serverDataQueueTimer == null)
                {
                    // With AutoReset false the timer fires once. Its handler disposes it, and the
                    // next burst creates a new one.
                    serverDataQueueTimer = new System.Timers.Timer(100) { AutoReset = false };
                    serverDataQueueTimer.Elapsed += serverDataQueueTimer_Elapsed;
                }

                // Stop followed by Start resets the countdown to the full 100 ms.
                serverDataQueueTimer.Stop();
                serverDataQueueTimer.Start();
            }
        }

        /// <summary>
        /// Takes the timer and the queued lists under the queue lock. A racing UpdatedData call
        /// therefore either lands in this batch or creates a new timer for the next one. The merged
        /// list is then applied on this thread-pool thread.
        /// </summary>
        void serverDataQueueTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            List<DispatchData> data = new List<DispatchData>();

            lock (serverDataQueue)
            {
                // Nulling the field under the lock is what makes the next UpdatedData create a
                // fresh timer.
                serverDataQueueTimer.Stop();
                serverDataQueueTimer.Close();
                serverDataQueueTimer.Dispose();
                serverDataQueueTimer = null;

                while (serverDataQueue.Count > 0)
                {
                    var dList = serverDataQueue.Dequeue();
                    data.AddRange(dList);
                }
            }

            // This is called directly, not on a new thread, so the timer's thread blocks while the
            // batch waits for syncUpdates.
            UpdateDataThread(data);
        }

        /// <summary>
        /// Thread body for a deferred unsubscribe. Any exception is logged here instead of being
        /// left unhandled on the thread.
        /// </summary>
        void UnsubscribeDispatchServiceThread(object param)
        {
            try
            {
                UnsubscribeDispatcherService();
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogDebugMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Disposes the change table, then closes the channel and the watchdog. If a batch is
        /// running at that moment, the close is deferred until the batch ends, as
        /// UnsubscribeDispatcherService describes.
        /// </summary>
        public void Dispose()
        {
            if (realTime != null)
                realTime.Dispose();

            UnsubscribeDispatcherService();
        }

        /// <summary>
        /// Finds the stored entity for the pair and hands the change to that type's updater, which
        /// converts the value, sets the property and stamps the row. A pair that was subscribed but
        /// never stored returns without stamping, as does a type with no case. Subclasses can
        /// override this method.
        /// </summary>
        protected virtual void UpdateData(IccEntityType iccType, int id, string property, object value, long timeStamp)
        {
            if (realTimeEntities == null)
                return;

            Dictionary<int, object> typeEntities = null;

            // This lock covers the type lookup. The per-type dictionary is read under the lock on
            // realTime that the caller holds, as FillEntitiesData writes it under that lock.
            lock (realTimeEntities)
            {
                if (!realTimeEntities.ContainsKey(iccType))
                    return;

                typeEntities = realTimeEntities[iccType];
            }

            // An id the store does not hold returns without touching LastChange or TimeStamp.
            if (typeEntities == null || !typeEntities.ContainsKey(id))
                return;

            // Each case casts the stored object to the domain class that FillEntitiesData stored
            // under that IccEntityType key.
            switch (iccType)
            {
                case IccEntityType.AnalogInput:
                    AI ai = typeEntities[id] as AI;
                    UpdateAnalogInputFromServer(ai, property, value, timeStamp);
                    break;
                case IccEntityType.AnalogOutput:
                    AO ao = typeEntities[id] as AO;
                    UpdateAnalogOutputFromServer(ao, property, value, timeStamp);
                    break;
                case IccEntityType.DigitalInput:
                    DI di = typeEntities[id] as DI;
                    UpdateDigitalInputFromServer(di, property, value, timeStamp);
                    break;
                case IccEntityType.DigitalOutput:
                    DOValve dov = typeEntities[id] as DOValve;
                    UpdateDigitalOutputFromServer(dov, property, value, timeStamp);
                    break;
                case IccEntityType.MeterDI:
                    MeterDI mi = typeEntities[id] as MeterDI;
                    UpdateMeterFromServer(mi, property, value, timeStamp);
                    break;
                case IccEntityType.SensorDI:
                    SensorDI si = typeEntities[id] as SensorDI;
                    UpdateSensorFromServer(si, property, value, timeStamp);
                    break;
                case IccEntityType.VirtualMeter:
                    VirtualMeter vm = typeEntities[id] as VirtualMeter;
                    UpdateVirtualMeterFromServer(vm, property, value, timeStamp);
                    break;
                case IccEntityType.VirtualAI:
                    VirtualAI vai = typeEntities[id] as VirtualAI;
                    UpdateVirtualAIFromServer(vai, property, value, timeStamp);
                    break;
                case IccEntityType.ExternalFlag:
                    ExternalFlag es = typeEntities[id] as ExternalFlag;
                    UpdateExternalFlagFromServer(es, property, value, timeStamp);
                    break;
                case IccEntityType.DummyFlag:
                    DummyFlag df = typeEntities[id] as DummyFlag;
                    UpdateInternalFlagFromServer(df, property, value, timeStamp);
                    break;
                case IccEntityType.LogicFlag:
                    LogicFlag lf = typeEntities[id] as LogicFlag;
                    UpdateLogicFlagFromServer(lf, property, value, timeStamp);
                    break;
                case IccEntityType.FertFarm:
                    FertFarm ff = typeEntities[id] as FertFarm;
                    UpdateFertFarmFromServer(ff, property, value, timeStamp);
                    break;
                case IccEntityType.FertPump:
                    FertPump fp = typeEntities[id] as FertPump;
                    UpdateFertPumpFromServer(fp, property, value, timeStamp);
                    break;
                case IccEntityType.FertTank:
                    FertTank ft = typeEntities[id] as FertTank;
                    UpdateFertTankFromServer(ft, property, value, timeStamp);
                    break;
                case IccEntityType.FilterProgram:
                    FilterProgram fpr = typeEntities[id] as FilterProgram;
                    UpdateFilterProgramFromServer(fpr, property, value, timeStamp);
                    break;
                case IccEntityType.MainLine:
                    MainLine mil = typeEntities[id] as MainLine;
                    UpdateMainLineFromServer(mil, property, value, timeStamp);
                    break;
                case IccEntityType.FieldUnit:
                    FieldUnit fild = typeEntities[id] as FieldUnit;
                    UpdateFieldUnitFromServer(fild, property, value, timeStamp);
                    break;
                case IccEntityType.Scorpio:
                    Scorpio sco = typeEntities[id] as Scorpio;
                    UpdateVelvetroFromServer(sco, property, value, timeStamp);
                    break;
                case IccEntityType.PiccoloXR:
                    Piccolo pi = typeEntities[id] as Piccolo;
                    UpdatePiccoloXRFromServer(pi, property, value, timeStamp);
                    break;
                case IccEntityType.IRRInetMSlave:
                    IRRInetMSlave space = typeEntities[id] as IRRInetMSlave;
                    UpdateIRRInetMSlaveFromServer(space, property, value, timeStamp);
                    break;
                case IccEntityType.PIU:
                    PIU piu = typeEntities[id] as PIU;
                    UpdatePIUFromServer(piu, property, value, timeStamp);
                    break;

            }
        }

        /// <summary>
        /// Stores or replaces the given entities under domainType, makes sure each has a change
        /// row, and subscribes them. An existing row keeps its LastChange; only a missing row is
        /// created, with timeStamp. Types that GetDomainType does not map are stored but not
        /// subscribed.
        /// </summary>
        public void FillEntitiesData<T>(List<T> entities, IccEntityType domainType, List<string> propertiesToUpdate, long timeStamp) where T : IValidatedModel
        {
            // Only the creation of the per-type dictionary is done under the realTimeEntities
            // lock. The dictionary is then filled under lock(realTime), the same lock
            // UpdateDataFromServer holds while it reads it.
            lock (realTimeEntities)
            {
                if (!realTimeEntities.ContainsKey(domainType))
                    realTimeEntities.Add(domainType, new Dictionary<int, object>());
            }

            Dictionary<int, object> typeEntities = realTimeEntities[domainType];

            List<int> ids = new List<int>();

            lock (realTime)
            {
                foreach (var entity in entities)
                {
                    int id = entity.GetId();

                    ids.Add(id);

                    // For an id that is already stored, the new object replaces the old one, so
                    // later updates land on the new object and no longer on the old one.
                    if (!typeEntities.ContainsKey(id))
                        typeEntities.Add(id, entity);
                    else
                        typeEntities[id] = entity;

                    // Example: storing AI 5 with timeStamp 100 creates the row (AnalogInput, 5,
                    // LastChange 100). Storing AI 5 again with 200 keeps 100, because the row
                    // already exists.
                    if (realTime.Elements.FindByTypeId((int)domainType, id) == null)
                        realTime.Elements.AddElementsRow(id, timeStamp, (int)domainType);
                }

                // Commits the new rows, so the table carries no pending changes.
                realTime.AcceptChanges();
            }

            Type t = GetDomainType(domainType);

            if (t == null)
                return;

            // Ids that are already subscribed are filtered out there, so calling this again only
            // subscribes the new ids.
            SubscribeNotifications(t, ids, propertiesToUpdate, timeStamp);
        }

        /// <summary>
        /// Reverse of GetIccEntityType, used for the subscription step. Any IccEntityType without a
        /// case yields null, and FillEntitiesData then skips subscribing.
        /// </summary>
        private Type GetDomainType(IccEntityType iccType)
        {
            switch (iccType)
            {
                case IccEntityType.AnalogInput:
                    return typeof(AI);
                case IccEntityType.AnalogOutput:
                    return typeof(AO);
                case IccEntityType.DigitalInput:
                    return typeof(DI);
                case IccEntityType.DigitalOutput:
                    return typeof(DOValve);
                case IccEntityType.MeterDI:
                    return typeof(MeterDI);
                case IccEntityType.SensorDI:
                    return typeof(SensorDI);
                case IccEntityType.VirtualAI:
                    return typeof(VirtualAI);
                case IccEntityType.VirtualMeter:
                    return typeof(VirtualMeter);
                case IccEntityType.DummyFlag:
                    return typeof(DummyFlag);
                case IccEntityType.ExternalFlag:
                    return typeof(ExternalFlag);
                case IccEntityType.LogicFlag:
                    return typeof(LogicFlag);
                case IccEntityType.FertFarm:
                    return typeof(FertFarm);
                case IccEntityType.FertPump:
                    return typeof(FertPump);
                case IccEntityType.FertTank:
                    return typeof(FertTank);
                case IccEntityType.FilterProgram:
                    return typeof(FilterProgram);
                case IccEntityType.MainLine:
                    return typeof(MainLine);
                case IccEntityType.FieldUnit:
                    return typeof(FieldUnit);
                case IccEntityType.Scorpio:
                    return typeof(Scorpio);
                case IccEntityType.PiccoloXR:
                    return typeof(Piccolo);
                case IccEntityType.IRRInetMSlave:
                    return typeof(IRRInetMSlave);
            }

            return null;
        }

        /// <summary>
        /// For nullable fields a null value clears the field. For the others, Convert maps null to
        /// 0, so an HWStatus of null becomes 0.
        /// </summary>
        private void UpdateAnalogInputFromServer(AI e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "HWStatus":
                    e.HWStatus = Convert.ToInt32(value);
                    break;
                case "LastUpdate":
                    // Other values go through Convert.ToDateTime, which returns a DateTime
                    // unchanged and parses a string using the current culture.
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    // Convert.ToInt32 rounds a fractional number to the nearest even integer: 2.5
                    // gives 2 and 3.5 gives 4.
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "StatusBits":
                    e.StatusBits = value == null ? (Int32?)null : Convert.ToInt32(value);
                    break;
                case "Value":
                    e.Value = Convert.ToDouble(value);
                    break;
            }

            // This runs after the switch for every property, recognised or not. An unknown
            // property name therefore still marks the analog input as changed.
            UpdateLastChange(e.Id, (int)IccEntityType.AnalogInput, timeStamp);
        }

        /// <summary>
        /// Same properties and conversions as the analog input updater, stamped under AnalogOutput.
        /// </summary>
        private void UpdateAnalogOutputFromServer(AO e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "HWStatus":
                    e.HWStatus = Convert.ToInt32(value);
                    break;
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "StatusBits":
                    e.StatusBits = value == null ? (Int32?)null : Convert.ToInt32(value);
                    break;
                case "Value":
                    e.Value = Convert.ToDouble(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.AnalogOutput, timeStamp);
        }

        /// <summary>
        /// Digital inputs add counters and times. RemainStabilityTime can be cleared by null, while
        /// NumberOns, OwnerStatus and TotalOnTime turn null into 0.
        /// </summary>
        private void UpdateDigitalInputFromServer(DI e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "CountersResetDate":
                    e.CountersResetDate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "HWStatus":
                    e.HWStatus = Convert.ToInt32(value);
                    break;
                case "LastOnStarted":
                    e.LastOnStarted = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "NumberOns":
                    e.NumberOns = Convert.ToInt32(value);
                    break;
                case "OwnerStatus":
                    e.OwnerStatus = Convert.ToInt32(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "RemainStabilityTime":
                    e.RemainStabilityTime = value == null ? (int?)null : Convert.ToInt32(value);
                    break;
                case "StatusBits":
                    e.StatusBits = value == null ? (Int32?)null : Convert.ToInt32(value);
                    break;
                case "TotalOnTime":
                    e.TotalOnTime = Convert.ToInt32(value);
                    break;
                    
            }

            UpdateLastChange(e.Id, (int)IccEntityType.DigitalInput, timeStamp);
        }

        /// <summary>
        /// DOValve has no Value case. OwnerStatus and ProgramStatus are not nullable here, so null
        /// becomes 0 for both.
        /// </summary>
        private void UpdateDigitalOutputFromServer(DOValve e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "StatusBits":
                    e.StatusBits = value == null ? (Int32?)null : Convert.ToInt32(value);
                    break;
                case "HWStatus":
                    e.HWStatus = Convert.ToInt32(value);
                    break;
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "OwnerStatus":
                    e.OwnerStatus = Convert.ToInt32(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "ProgramStatus":
                    e.ProgramStatus = Convert.ToInt32(value);
                    break;

                    
            }

            UpdateLastChange(e.Id, (int)IccEntityType.DigitalOutput, timeStamp);
        }

        private void UpdateMeterFromServer(SYTAREX.Domain.MeterDI e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "Accumulator":
                    e.Accumulator = Convert.ToDouble(value);
                    break;
                case "Flow":
                    e.Flow = Convert.ToDouble(value);
                    break;
                case "HWStatus":
                    e.HWStatus = Convert.ToInt32(value);
                    break;
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "OwnerStatus":
                    e.OwnerStatus = Convert.ToInt32(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "ProgramStatus":
                    e.ProgramStatus = Convert.ToInt32(value);
                    break;
                case "StatusBits":
                    e.StatusBits = value == null ? (Int32?)null : Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.MeterDI, timeStamp);
        }

        /// <summary>
        /// Takes the meter's properties except HWStatus. An HWStatus update matches no case and
        /// only stamps the row.
        /// </summary>
        private void UpdateVirtualMeterFromServer(VirtualMeter e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "Accumulator":
                    e.Accumulator = Convert.ToDouble(value);
                    break;
                case "Flow":
                    e.Flow = Convert.ToDouble(value);
                    break;
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "OwnerStatus":
                    e.OwnerStatus = Convert.ToInt32(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "ProgramStatus":
                    e.ProgramStatus = Convert.ToInt32(value);
                    break;
                case "StatusBits":
                    e.StatusBits = value == null ? (Int32?)null : Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.VirtualMeter, timeStamp);
        }

        /// <summary>
        /// Same property set and conversions as the analog input updater, stamped under SensorDI.
        /// </summary>
        private void UpdateSensorFromServer(SYTAREX.Domain.SensorDI e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "HWStatus":
                    e.HWStatus = Convert.ToInt32(value);
                    break;
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "StatusBits":
                    e.StatusBits = value == null ? (Int32?)null : Convert.ToInt32(value);
                    break;
                case "Value":
                    e.Value = Convert.ToDouble(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.SensorDI, timeStamp);
        }

        /// <summary>
        /// Only four properties are handled. A StatusBits or HWStatus update for a virtual AI only
        /// stamps the row.
        /// </summary>
        private void UpdateVirtualAIFromServer(VirtualAI e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Value":
                    e.Value = Convert.ToDouble(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.VirtualAI, timeStamp);
        }

        /// <summary>
        /// Status uses Convert.ToBoolean: a nonzero number gives true and null gives false. A
        /// string must read True or False; a string such as 1 throws FormatException, which drops
        /// the rest of the batch in UpdateDataThread.
        /// </summary>
        private void UpdateExternalFlagFromServer(SYTAREX.Domain.ExternalFlag e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = Convert.ToBoolean(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.ExternalFlag, timeStamp);
        }

        /// <summary>
        /// Handles DummyFlag entities stored under IccEntityType.DummyFlag. Besides the common flag
        /// fields, it also takes OwnerStatus and ProgramStatus.
        /// </summary>
        private void UpdateInternalFlagFromServer(SYTAREX.Domain.DummyFlag e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "OwnerStatus":
                    e.OwnerStatus = Convert.ToInt32(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "ProgramStatus":
                    e.ProgramStatus = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = Convert.ToBoolean(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.DummyFlag, timeStamp);
        }

        /// <summary>
        /// Same properties and conversions as the external flag updater, stamped under LogicFlag.
        /// </summary>
        private void UpdateLogicFlagFromServer(SYTAREX.Domain.LogicFlag e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = Convert.ToBoolean(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.LogicFlag, timeStamp);
        }
        
        /// <summary>
        /// No time fields here. Fertilize is a bool and FertPumpsAlarms an int, so null gives false
        /// and 0.
        /// </summary>
        private void UpdateFertFarmFromServer(SYTAREX.Domain.FertFarm e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "Fertilize":
                    e.Fertilize = Convert.ToBoolean(value);
                    break;
                case "FertPumpsAlarms":
                    e.FertPumpsAlarms = Convert.ToInt32(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.FertFarm, timeStamp);
        }

        /// <summary>
        /// Unlike the flags, a pump's Status is an int. FertFlow and the remaining quantities are
        /// doubles, so null reads as 0.
        /// </summary>
        private void UpdateFertPumpFromServer(SYTAREX.Domain.FertPump e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = Convert.ToInt32(value);
                    break;
                case "FertFlow":
                    e.FertFlow = Convert.ToDouble(value);
                    break;
                case "Fertilize":
                    e.Fertilize = Convert.ToBoolean(value);
                    break;
                case "RemainingFert":
                    e.RemainingFert = Convert.ToDouble(value);
                    break;
                case "RemainingPrefert":
                    e.RemainingPrefert = Convert.ToDouble(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.FertPump, timeStamp);
        }

        /// <summary>
        /// A tank keeps LastFillDate as a nullable date and CurrQuantity as a double. It has no
        /// LastSample or PendingRequest case.
        /// </summary>
        private void UpdateFertTankFromServer(SYTAREX.Domain.FertTank e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastFillDate":
                    e.LastFillDate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "CurrQuantity":
                    e.CurrQuantity = Convert.ToDouble(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.FertTank, timeStamp);
        }

        /// <summary>
        /// Status and CurrentDPConsecutiveFlushes go through Convert.ToByte. It rounds (2.6 gives
        /// 3) and throws OverflowException for values outside 0 to 255, such as 300.
        /// </summary>
        private void UpdateFilterProgramFromServer(SYTAREX.Domain.FilterProgram e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = Convert.ToByte(value);
                    break;
                case "CurrentDPConsecutiveFlushes":
                    e.CurrentDPConsecutiveFlushes = Convert.ToByte(value);
                    break;
                case "FlushingCounter":
                    e.FlushingCounter = Convert.ToInt32(value);
                    break;
                case "FlushingCounterReset":
                    // FlushingCounterReset is assigned with no null check; Convert.ToDateTime maps
                    // null to DateTime.MinValue.
                    e.FlushingCounterReset = Convert.ToDateTime(value);
                    break;
                case "RemainingDelayBeforeStartFlushing":
                    e.RemainingDelayBeforeStartFlushing = Convert.ToInt32(value);
                    break;
                case "RemainingDelayBetweenFilterValves":
                    e.RemainingDelayBetweenFilterValves = Convert.ToInt32(value);
                    break;
                case "RemainingFlushingTime":
                    e.RemainingFlushingTime = Convert.ToInt32(value);
                    break;
                case "RemainingIntervalBetweenFlushes":
                    e.RemainingIntervalBetweenFlushes = Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.FilterProgram, timeStamp);
        }

        /// <summary>
        /// MainLine takes Alarm and Status as ints, and null gives 0 for both.
        /// </summary>
        private void UpdateMainLineFromServer(SYTAREX.Domain.MainLine e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Alarm":
                    e.Alarm = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.MainLine, timeStamp);
        }

        /// <summary>
        /// Most field unit states are nullable and are cleared by null. The exceptions are
        /// PauseIrrigation, which maps null to false explicitly, Status, which maps null to 0, and
        /// the Has flags, FullDownloadOrUploadRequire and SuspendCommunication, which
        /// Convert.ToBoolean maps from null to false.
        /// </summary>
        private void UpdateFieldUnitFromServer(SYTAREX.Domain.FieldUnit e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "ACFailure":
                    e.ACFailure = value == null ? (bool?)null : Convert.ToBoolean(value);
                    break;
                case "AcOverCurrent":
                    e.AcOverCurrent = value == null ? (bool?)null : Convert.ToBoolean(value);
                    break;
                case "Battery1Status":
                    e.Battery1Status = value == null ? (int?)null : Convert.ToInt32(value);
                    break;
                case "Battery2Status":
                    e.Battery2Status = value == null ? (int?)null : Convert.ToInt32(value);
                    break;
                case "CommFailureSince":
                    e.CommFailureSince = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "DownloadStage":
                    e.DownloadStage = value == null ? (int?)null : Convert.ToInt32(value);
                    break;
                case "FieldUnitTime":
                    e.FieldUnitTime = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "FullDownloadOrUploadRequire":
                    e.FullDownloadOrUploadRequire = Convert.ToBoolean(value);
                    break;
                case "HasCommFail":
                    e.HasCommFail = Convert.ToBoolean(value);
                    break;
                case "HasHardwareFail":
                    e.HasHardwareFail = Convert.ToBoolean(value);
                    break;
                case "HasMainLineAlarm":
                    e.HasMainLineAlarm = Convert.ToBoolean(value);
                    break;
                case "HasManualOpenValve":
                    e.HasManualOpenValve = Convert.ToBoolean(value);
                    break;
                case "HasProgramAlarm":
                    e.HasProgramAlarm = Convert.ToBoolean(value);
                    break;
                case "HasProgramOpenValve":
                    e.HasProgramOpenValve = Convert.ToBoolean(value);
                    break;
                case "PauseIrrigation":
                    e.PauseIrrigation = value == null ? false : Convert.ToBoolean(value);
                    break;
                case "UploadStage":
                    e.UploadStage = value == null ? (int?)null : Convert.ToInt32(value);
                    break;
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    // Status becomes 0, not null, when the value is null, even though the target
                    // is Int32?.
                    e.Status = value == null ? (Int32?)0 : Convert.ToInt32(value);
                    break;
                case "SuspendCommunication":
                    e.SuspendCommunication = Convert.ToBoolean(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.FieldUnit, timeStamp);
        }

        /// <summary>
        /// Handles Scorpio entities stored under IccEntityType.Scorpio. A null Status becomes 0.
        /// </summary>
        private void UpdateVelvetroFromServer(SYTAREX.Domain.Scorpio e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = value == null ? (Int32?)0 : Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.Scorpio, timeStamp);
        }

        /// <summary>
        /// Handles Piccolo entities stamped under PiccoloXR. Both Status and SecondaryStatus turn
        /// null into 0.
        /// </summary>
        private void UpdatePiccoloXRFromServer(SYTAREX.Domain.Piccolo e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = value == null ? (Int32?)0 : Convert.ToInt32(value);
                    break;
                case "SecondaryStatus":
                    e.SecondaryStatus = value == null ? (Int32?)0 : Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.PiccoloXR, timeStamp);
        }

        /// <summary>
        /// Same four properties as the Scorpio updater, stamped under IRRInetMSlave.
        /// </summary>
        private void UpdateIRRInetMSlaveFromServer(SYTAREX.Domain.IRRInetMSlave e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "LastSample":
                    e.LastSample = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "PendingRequest":
                    e.PendingRequest = Convert.ToInt32(value);
                    break;
                case "Status":
                    e.Status = value == null ? (Int32?)0 : Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.IRRInetMSlave, timeStamp);
        }

        /// <summary>
        /// PIU entities take only LastUpdate and Status. Any other property just stamps the row
        /// under PIU.
        /// </summary>
        private void UpdatePIUFromServer(SYTAREX.Domain.PIU e, string property, object value, long timeStamp)
        {
            switch (property)
            {
                case "LastUpdate":
                    e.LastUpdate = value == null ? (DateTime?)null : Convert.ToDateTime(value);
                    break;
                case "Status":
                    e.Status = value == null ? (Int32?)0 : Convert.ToInt32(value);
                    break;
            }

            UpdateLastChange(e.Id, (int)IccEntityType.PIU, timeStamp);
        }


        /// <summary>
        /// Static, so every RealTimeData shares it. A running batch of one instance blocks batches,
        /// and PrepareDispatcherService, of all the others.
        /// </summary>
        private static object syncUpdates = new object();

        /// <summary>
        /// Change table with one row per stored (type, id) and the stamp of its latest applied
        /// update. FillEntitiesData creates the rows and GetChangedElements reads them. Its lock
        /// also guards the per-type entity dictionaries.
        /// </summary>
        private RealTime realTime = new RealTime();
        /// <summary>
        /// Entity store keyed by IccEntityType, then id, holding the domain object. Its own lock is
        /// taken only when a type key is added or looked up.
        /// </summary>
        private Dictionary<IccEntityType, Dictionary<int, object>> realTimeEntities = new Dictionary<IccEntityType, Dictionary<int, object>>();

        /// <summary>
        /// Raises the row's LastChange and the instance TimeStamp to timeStamp, never lowering
        /// either. Example: a row at 500 stays at 500 when it receives 480 and becomes 520 when it
        /// receives 520. A pair that has no row still raises TimeStamp.
        /// </summary>
        private void UpdateLastChange(int id, int type, long timeStamp)
        {
            lock (realTime)
            {
                RealTime.ElementsRow element = realTime.Elements.FindByTypeId(type, id);

                if (element != null && element.LastChange < timeStamp)
                {
                    element.LastChange = timeStamp;
                    // Accepting the row at once leaves the table with no pending changes after
                    // every update.
                    element.AcceptChanges();
                }

                if (TimeStamp < timeStamp)
                    TimeStamp = timeStamp;
            }
        }

        /// <summary>
        /// Collects the requested entities (elementsMap, keyed by type and id) that changed at or
        /// after timeStamp. It also adds every requested entity whose field unit changed. The first
        /// pass gathers changed field units; the second walks all other rows. lastTimeStamp returns
        /// the highest LastChange of any row, or timeStamp if that is higher. mapFieldUnits returns
        /// each field unit touched, keyed by id.
        /// </summary>
        public Dictionary<IccEntityType, List<object>> GetChangedElements(Dictionary<IccEntityType, Dictionary<int, bool>> elementsMap, long timeStamp, out long lastTimeStamp, out Dictionary<int, FieldUnit> mapFieldUnits)
        {
            lastTimeStamp = timeStamp;
            mapFieldUnits = new Dictionary<int, FieldUnit>();

            Dictionary<IccEntityType, List<object>> lEntities = new Dictionary<IccEntityType, List<object>>();

            lock (realTime)
            {
                // Pass one looks only at field-unit rows with LastChange >= timeStamp. ToList
                // copies the matching rows before the loop runs.
                foreach (RealTime.ElementsRow e in realTime.Elements.Where(d => d.LastChange >= timeStamp && d.Type == (int)IccEntityType.FieldUnit).ToList())
                {
                    if (lastTimeStamp < e.LastChange)
                        lastTimeStamp = e.LastChange;

                    IccEntityType iccType = (IccEntityType)e.Type;

                    if (elementsMap.ContainsKey(iccType) && elementsMap[iccType].ContainsKey(e.Id) && realTimeEntities.ContainsKey(iccType))
                    {
                        object re;

                        if (realTimeEntities[iccType].TryGetValue(e.Id, out re))
                        {
                            if (!lEntities.ContainsKey(iccType))
                                lEntities.Add(iccType, new List<object>());

                            lEntities[iccType].Add(re);
                            // The key is the row id. A stored object that is not a FieldUnit maps
                            // to null.
                            if (!mapFieldUnits.ContainsKey(e.Id))
                                mapFieldUnits.Add(e.Id, re as FieldUnit);
                        }
                    }
                }

                // Pass two walks every row, so lastTimeStamp also covers rows that are not
                // returned.
                foreach (RealTime.ElementsRow e in realTime.Elements.ToList())
                {
                    if (lastTimeStamp < e.LastChange)
                        lastTimeStamp = e.LastChange;

                    IccEntityType iccType = (IccEntityType)e.Type;

                    if (iccType != IccEntityType.FieldUnit && elementsMap.ContainsKey(iccType) && elementsMap[iccType].ContainsKey(e.Id) && realTimeEntities.ContainsKey(iccType))
                    {
                        object re;

                        if (realTimeEntities[iccType].TryGetValue(e.Id, out re))
                        {
                            // The field unit id is compared with > 0, so null or 0 never selects a
                            // field unit; a lifted comparison with null is false.
                            int? fieldUnitId = FieldUnitBL.GetFieldUnitId(iccType, re);

                            // Example with timeStamp 100: field unit 7 changed at 150 and was
                            // taken in pass one. AI 3 on unit 7, with LastChange 90, is included
                            // through its unit. DI 4 on unit 9, changed at 120, is included by its
                            // own stamp, and unit 9 enters the map if stored. AO 2 on unit 9, at
                            // 50, then follows if its row comes later. lastTimeStamp ends at 150.
                            if ((fieldUnitId > 0 && mapFieldUnits.ContainsKey(fieldUnitId.Value)) || e.LastChange >= timeStamp)
                            {
                                if (!lEntities.ContainsKey(iccType))
                                    lEntities.Add(iccType, new List<object>());

                                lEntities[iccType].Add(re);

                                // A field unit reached this way goes into mapFieldUnits only, not
                                // into the returned lists, and only when it is stored.
                                if (fieldUnitId > 0 && !mapFieldUnits.ContainsKey(fieldUnitId.Value) && realTimeEntities.ContainsKey(IccEntityType.FieldUnit) && realTimeEntities[IccEntityType.FieldUnit].ContainsKey(fieldUnitId.Value))
                                {
                                    FieldUnit fu = realTimeEntities[IccEntityType.FieldUnit][fieldUnitId.Value] as FieldUnit;
                                    if (fu != null && !mapFieldUnits.ContainsKey(fu.Id))
                                        mapFieldUnits.Add(fu.Id, fu);
                                }
                            }
                        }
                    }
                }
            }

            return lEntities;
        }

        /// <summary>
        /// Returns the stored object for the pair as IElement. The result is null when the type or
        /// the id is not stored, or when the object does not implement IElement.
        /// </summary>
        internal IElement GetElement(IccEntityType iccEntityType, int id)
        {
            if (realTimeEntities == null)
                return null;

            if (!realTimeEntities.ContainsKey(iccEntityType))
                return null;

            Dictionary<int, object> typeEntities = realTimeEntities[iccEntityType];

            if (!typeEntities.ContainsKey(id))
                return null;

            return typeEntities[id] as IElement;
        }

        /// <summary>
        /// Bundles the arguments for SubscribeNotificationsThread, which, as a thread start method,
        /// takes a single object.
        /// </summary>
        class SubscribeData
        {
            public int UserId { get; set; }
            public List<SYTAREX.Service.DispatchSubsrcibeData> Items { get; set; }
            public long TimeStamp { get; set; }
        }

        /// <summary>
        /// Event data for NotifyData. All four values are set once, in the constructor.
        /// </summary>
        public class NotifyDataEventArgs : EventArgs
        {
            public NotifyDataEventArgs(Type t, int id, string property, object value)
            {
                EntityType = t;
                EntityId = id;
                Property = property;
                Value = value;
            }

            public Type EntityType { get; private set; }
            public int EntityId { get; private set; }
            public string Property { get; private set; }
            public object Value { get; private set; }
        }
    }
}
