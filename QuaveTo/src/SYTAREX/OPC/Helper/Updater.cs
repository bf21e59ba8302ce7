/*
 * Connects OPC branches to the dispatcher service's change notifications. Branches register
 * through SubscribeNotifications, which records them under the entity's type and id and asks the
 * dispatcher for pushes. Pushed batches arrive in UpdatedData and are merged by a 100 ms timer,
 * and each property change then goes to every branch registered for that entity. A watchdog checks
 * the connection every four minutes. On failure it tears the connection down, builds a new one and
 * subscribes every registered entity again. entityBranchMap survives these rebuilds, while
 * notifiedEntities and clientId are reset along with the connection.
 */
namespace SYTAREX.OPC.Helper {
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using SYTAREX.Service;
    using QuaveTo.Entities;
    using SYTAREX.Domain;
    using SYTAREX.Common;
    using SYTAREX.Service.Helper;
    using System.Timers;
    using SYTAREX.Service.Interfaces;
    using SYTAREX.Application.Helper;

    internal class Updater : IDispatcherCallback, IDisposable{
        /// <summary>
        /// Maps entity type to entity id to the branches showing that entity. It is locked on
        /// itself because registration and dispatch run on different threads, and no code in this
        /// class removes entries.
        /// </summary>
        private Dictionary<Type, Dictionary<int, List<BaseBranch>>> entityBranchMap = new Dictionary<Type, Dictionary<int, List<BaseBranch>>>();        
        /// <summary>
        /// Entities this connection has subscribed to; pushes for anything else are dropped. It
        /// stays null until the first subscription and is cleared on teardown.
        /// </summary>
        private Dictionary<Type, Dictionary<int, DispatchData>> notifiedEntities;
        private IDispatcherService dispatcherService;
        private Timer watchDogTimer;
        private Timer serverDataQueueTimer;
        /// <summary>
        /// Batches received since the debounce timer last fired, guarded by locking the queue
        /// itself.
        /// </summary>
        private Queue<List<DispatchData>> serverDataQueue = new Queue<List<DispatchData>>();
        /// <summary>
        /// Zero means no subscription has succeeded yet, which keeps the watchdog idle unless a
        /// subscription has failed.
        /// </summary>
        private UInt64 clientId;
        private bool subscribeFailed;
        /// <summary>
        /// Timestamp of the most recent single-entity subscription, reused when ResubscribeAll
        /// subscribes everything again.
        /// </summary>
        private long lastTimeStamp;

        public Updater(){
            PrepareDispatcherService();
        }

        /// <summary>
        /// Returns without doing anything when the entity is not an IValidatedModel. Otherwise the
        /// branch is recorded, and every call sends a subscribe for that type and id, even a repeat
        /// call for a pair already registered.
        /// </summary>
        public void SubscribeNotifications(object entity, BaseBranch branch, List<string> properties, long timeStamp){
            List<DispatchSubsrcibeData> subscribeData = new List<DispatchSubsrcibeData>();
            IValidatedModel model = entity as IValidatedModel;
            if (model == null)
                return;
            Type t = model.GetType();
            int id = model.GetId();

            lock (entityBranchMap) {
                if (!entityBranchMap.ContainsKey(t))
                    entityBranchMap.Add(t, new Dictionary<int, List<BaseBranch>>());
                if (!entityBranchMap[t].ContainsKey(id))
                    entityBranchMap[t].Add(id, new List<BaseBranch>());
                // The Contains check keeps a branch that subscribes again from receiving each
                // update twice.
                if (!entityBranchMap[t][id].Contains(branch))
                    entityBranchMap[t][id].Add(branch);
            }
            lastTimeStamp = timeStamp;

            subscribeData.Add(new DispatchSubsrcibeData(t, id));

            SubscribeNotifications(subscribeData, timeStamp);           
        }

        /// <summary>
        /// Runs every four minutes. The timer is stopped during the liveness call so a slow reply
        /// cannot overlap the next check, and it is restarted only when the server answers true. A
        /// false answer, any exception or an earlier failed subscription rebuilds the connection.
        /// </summary>
        private void WatchDogTimerElapsed(object sender,ElapsedEventArgs e){
            // Idle case: there is no service, or no subscribe has succeeded and none has failed.
            if (dispatcherService == null || (clientId == 0 && !subscribeFailed))
                return;
            bool restart = subscribeFailed;
            try {
                if (watchDogTimer != null)
                    watchDogTimer.Stop();
                if (restart || !dispatcherService.StillAlive(clientId)) {
                    restart = true;
                }
                else
                    if (watchDogTimer != null)
                        watchDogTimer.Start();
            }
            catch (Exception exc) {
                SytarexLogging.MainLogDebugMessage(exc.ToString());
                restart = true;
            }

            if (restart) {
                SytarexLogging.MainLogDebugMessage("Restarting the dispatcher service");
                // Tearing down also clears notifiedEntities; every registered entity is then
                // subscribed again on the new connection.
                UnsubscribeDispatcherService();
                PrepareDispatcherService();
                subscribeFailed = false;
                ResubscribeAll();
            }
        }

        /// <summary>
        /// Order matters: the old connection and watchdog are torn down first, so a rebuild never
        /// leaves two watchdog timers firing. 4 * 60 * 1000 ms is 240000 ms.
        /// </summary>
        protected void PrepareDispatcherService() {
            UnsubscribeDispatcherService();
            dispatcherService = ServiceHelper.GetDuplexService<IDispatcherService, IDispatcherCallback>(this);

            watchDogTimer = new Timer(4 * 60 * 1000);
            watchDogTimer.Elapsed += WatchDogTimerElapsed;
            watchDogTimer.AutoReset = true;
            watchDogTimer.Start();
        }

        /// <summary>
        /// Each teardown step swallows its own exceptions, so a broken channel cannot stop the
        /// timer from being released. clientId returns to 0, which idles the watchdog until the
        /// next subscribe succeeds or fails. entityBranchMap is kept so that everything can be
        /// resubscribed.
        /// </summary>
        protected void UnsubscribeDispatcherService() {

            if (dispatcherService != null) {
                try {
                    dispatcherService.Unsubscribe();
                    ServiceHelper.Close(dispatcherService);
                    dispatcherService = null;
                }catch {
                }
            }

            if (watchDogTimer != null) {
                try {
                    watchDogTimer.Elapsed -= WatchDogTimerElapsed;
                    watchDogTimer.Stop();
                    watchDogTimer.Close();
                    watchDogTimer.Dispose();
                    watchDogTimer = null;
                }catch {
                }
            }

            if (notifiedEntities != null)
                notifiedEntities.Clear();
            clientId = 0;
        }

        /// <summary>
        /// Entity types arrive as names and are resolved with Type.GetType. Names that do not
        /// resolve are skipped locally but still sent to the dispatcher. A failed Subscribe leaves
        /// clientId unchanged and has the next watchdog tick rebuild the connection.
        /// </summary>
        protected void SubscribeNotifications(List<DispatchSubsrcibeData> items,long timeStamp) {
            if (notifiedEntities == null)
                notifiedEntities = new Dictionary<Type, Dictionary<int, DispatchData>>();
            foreach (DispatchSubsrcibeData item in items) {
                Type t = Type.GetType(item.EntityType);
                if (t == null)
                    continue;
                if(!notifiedEntities.ContainsKey(t))
                    notifiedEntities.Add(t, new Dictionary<int,DispatchData>());
                if (!notifiedEntities[t].ContainsKey(item.Id))
                    notifiedEntities[t].Add(item.Id, new DispatchData(t, item.Id, new List<string>(), new List<object>()));
            }
            try {
                // The id the dispatcher returns replaces clientId on each success, and later
                // StillAlive checks use it.
                clientId = dispatcherService.Subscribe(0,items, timeStamp);
            }catch(Exception){
                subscribeFailed = true;
            }
        }

      
        /// <summary>
        /// Called by the dispatcher with pushed changes. Batches are queued and the 100 ms one-shot
        /// timer is restarted on each arrival, so updates are handed on only after a 100 ms pause.
        /// For example, three batches 40 ms apart are processed together about 100 ms after the
        /// third. Pushes that arrive before any subscription are dropped.
        /// </summary>
        public virtual void UpdatedData(List<DispatchData> data) {
            if (data == null)
                return;
            if (notifiedEntities == null)
                return;

            lock (serverDataQueue) {
                serverDataQueue.Enqueue(data);

                if (serverDataQueueTimer == null) {
                    serverDataQueueTimer = new Timer(100);
                    serverDataQueueTimer.AutoReset = false;
                    serverDataQueueTimer.Elapsed += new ElapsedEventHandler(serverDataQueueTimer_Elapsed);

                }
                serverDataQueueTimer.Stop();
                serverDataQueueTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Under the queue lock it disposes the timer and sets it to
        /// null, so the next UpdatedData starts a new one. It then drains all queued batches into
        /// one list and processes that list outside the lock.
        /// </summary>
        void serverDataQueueTimer_Elapsed(object sender, ElapsedEventArgs e) {
            Utilities.SetThreadName("OpcServerUpdateDataFromServer");
            List<DispatchData> finalData = new List<DispatchData>();
            lock (serverDataQueue) {

                try {
                    serverDataQueueTimer.Elapsed -= serverDataQueueTimer_Elapsed;
                    serverDataQueueTimer.Stop();
                    serverDataQueueTimer.Close();
                    serverDataQueueTimer.Dispose();
                    serverDataQueueTimer = null;
                }
                catch {
                }
                while (serverDataQueue.Count > 0) {
                    List<DispatchData> data = serverDataQueue.Dequeue();
                    finalData.AddRange(data);
                }
            }
            UpdateDataThread(finalData);
        }

        /// <summary>
        /// Properties, UpdatedTimes and Values are parallel lists matched by index. Any exception
        /// ends processing of the rest of the merged batch.
        /// </summary>
        void UpdateDataThread(List<DispatchData> data) {
            if (data == null)
                return;

            try {
                foreach (DispatchData item in data) {
                    Type t = Type.GetType(item.EntityType);
                    int id = item.Id;
                    if (t == null)
                        continue;
                    if (!notifiedEntities.ContainsKey(t))
                        continue;
                    if (!notifiedEntities[t].ContainsKey(id))
                        continue;

                    for (int index = 0; index < item.Properties.Count; index++) {
                        string property = item.Properties[index];
                        long updatedTime = item.UpdatedTimes[index];
                        object value = item.Values[index];
                        UpdateData(t, id, property, value, updatedTime);
                    }
                }
            }
            catch (Exception) {
               
            }
        }
        
        protected virtual void UpdateData(Type t, int id, string property, object value, long timeStamp){
            List<BaseBranch> branches;
            lock (entityBranchMap) {
                if (!entityBranchMap.ContainsKey(t))
                    return;
                if (!entityBranchMap[t].ContainsKey(id))
                    return;
                // The branch list is copied under the lock and branches are called outside it. A
                // branch that registers during its own update therefore does not modify the list
                // being enumerated, and the lock is not held while branch code runs.
                branches = new List<BaseBranch>(entityBranchMap[t][id]);
            }
            if (branches == null || branches.Count <=0)
                return;
            foreach (BaseBranch branch in branches) {
                branch.UpdateFromField(property, value, timeStamp);
            }
        }

       private void UpdateFieldUnitData(int id, string property, object value){
        }

        /// <summary>
        /// Builds one subscribe item for each registered type and id and sends them all in a single
        /// call with lastTimeStamp. Nothing is sent when no branch has been registered.
        /// </summary>
        private void ResubscribeAll() {
            List<DispatchSubsrcibeData> items = new List<DispatchSubsrcibeData>();
            lock (entityBranchMap) {
                foreach (KeyValuePair<Type, Dictionary<int, List<BaseBranch>>> entry in entityBranchMap)
                    foreach (int id in entry.Value.Keys)
                        items.Add(new DispatchSubsrcibeData(entry.Key, id));
            }
            if (items.Count > 0)
                SubscribeNotifications(items, lastTimeStamp);
        }

        /// <summary>
        /// Releases the dispatcher connection and watchdog through the same teardown used on
        /// restart.
        /// </summary>
        public void Dispose() {
            UnsubscribeDispatcherService();
        }
    }
}
