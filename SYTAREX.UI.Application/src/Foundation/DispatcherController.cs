/*
 * Receives data pushed by the dispatcher service over a duplex channel, hands it to every
 * registered IDispatcherNotifier, and keeps that channel subscribed. Incoming batches are queued
 * and coalesced by a 100 ms one-shot timer, then delivered as one flattened list, and a flag keeps
 * two deliveries from running at once. A 45 s watchdog polls StillAlive; on failure, a fault or a
 * zero id it rebuilds the channel, calls SubscribeClient on the UI thread and asks each notifier
 * to resubscribe. Timers, queue and notifier list are changed under lock(this), and setting
 * ShutingDown tears them down together with the channel.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Service;
using SYTAREX.Service.Helper;
using SYTAREX.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Timer = System.Timers.Timer;

namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// Controller used as a dispatcher of events and notifications
    /// </summary>
    public class DispatcherController : IDispatcherCallback
    {
        #region helper

        /// <summary>
        /// Setting true does the whole teardown under lock(this): the watchdog is stopped and
        /// disposed, channel events are unhooked, the channel is closed with errors ignored, the id
        /// is reset to 0 and the notifier list is cleared and set to null. Setting false only
        /// stores the flag and rebuilds nothing; the callback, timer and subscribe paths check the
        /// flag and return early once it is true.
        /// </summary>
        public bool ShutingDown
        {
            get
            {
                return shutingDown;
            }

            set
            {
                shutingDown = value;

                if (shutingDown)
                {
                    try
                    {
                        lock (this)
                        {
                            if (watchDogTimer != null)
                            {
                                 watchDogTimer.Elapsed -= WatchDogTimerElapsed;
                                 watchDogTimer.Stop();
                                 watchDogTimer.Close();
                                 watchDogTimer.Dispose();
                                 watchDogTimer = null;
                            }
                            // Events are unhooked before closing so the closed channel no longer
                            // calls back into this controller.
                            if (dispatcherService is ICommunicationObject commObject)
                            {
                                commObject.Closed -= commObject_Closed;
                                commObject.Closing -= commObject_Closing;
                                commObject.Faulted -= commObject_Faulted;
                            }

                            if (dispatcherService != null)
                            {
                                try
                                {
                                    ServiceHelper.Close(dispatcherService);
                                }
                                catch
                                {

                                }

                                dispatcherServiceID = 0;
                                dispatcherService = null;
                            }

                            if (controllers != null)
                            {
                                controllers.Clear();
                                // After this Remove returns -1, because its lookup on the null
                                // list throws.
                                controllers = null;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// UpdateData from Server Callback
        /// </summary>
        /// <param name="data">List of Dispatchers</param>
        public void UpdatedData(List<DispatchData> data)
        {
            if (ShutingDown) return;

            // A null batch is dropped before it reaches the queue.
            if (data is null) return;

            // Each call restarts the 100 ms one-shot timer, so a burst is coalesced: batches
            // arriving at 0, 40 and 80 ms are processed together about 180 ms in, once 100 ms have
            // passed with no new batch.
            lock (this)
            {
                //Add the data queue 
                serverDataQueue.Enqueue(data);

                //Start the timer for it 

                if (serverDataQueueTimer == null)
                {
                    //Wait a bit to relax 
                    serverDataQueueTimer = new Timer(100.0);
                    // AutoReset false makes the timer fire once; the elapsed handler disposes it
                    // and the next call creates a new one.
                    serverDataQueueTimer.AutoReset = false;
                    serverDataQueueTimer.Elapsed += serverDataQueueTimer_Elapsed;
                }

                serverDataQueueTimer.Stop();
                serverDataQueueTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the coalescing timer fires. It disposes the spent
        /// timer, then either arms a new 100 ms timer and leaves the queue untouched when a
        /// previous delivery is still running, or drains every queued batch into one list. That
        /// list is delivered outside the lock, so UpdatedData is not blocked while notifiers work.
        /// </summary>
        void serverDataQueueTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Utilities.SetThreadName("MainUpdateDataFromServer");
            //Just to make sure we won't lock this for a every long time, and just reuse this code 

            //This should be safe, process it in batches .. 

            List<DispatchData> procesData = new List<DispatchData>();


            lock (this)
            {
                if (serverDataQueueTimer != null)
                {
                    //Kill it the next time around 
                    try
                    {
                        //this is to realtive the pain on this thread, 
                        serverDataQueueTimer.Elapsed -= serverDataQueueTimer_Elapsed;
                        serverDataQueueTimer.Stop();
                        serverDataQueueTimer.Close();
                        serverDataQueueTimer.Dispose();
                        serverDataQueueTimer = null;
                    }
                    catch (Exception ctimer)
                    {
                        SytarexLogging.MainLogDebugMessage(ctimer.ToString());
                    }
                }

                if (ShutingDown) return;

                //Only one thread is updating the data .. else they are about to collide ...
                if (inProcessServerQueue)
                {
                    // This lock is on the same object the thread already holds, so it is
                    // re-entered rather than waited on.
                    lock (this)
                    {
                        if (serverDataQueueTimer == null)
                        {
                            //Retry again -- might get in the other iteration .. 
                            //Wait a bit to relax 
                            serverDataQueueTimer = new Timer(100.0);
                            serverDataQueueTimer.AutoReset = false;
                            serverDataQueueTimer.Elapsed += serverDataQueueTimer_Elapsed;
                        }

                        serverDataQueueTimer.Stop();
                        serverDataQueueTimer.Start();
                    }

                    return;
                }

                // Batches are appended in arrival order, e.g. queued lists of 3 and 2 items become
                // one list of 5.
                while (serverDataQueue != null && serverDataQueue.Count > 0)
                {
                    List<DispatchData> work = serverDataQueue.Dequeue();

                    procesData.AddRange(work);
                }
            }

            // UpdateDataThread sets the in-progress flag that makes a tick firing during delivery
            // defer.
            UpdateDataThread(procesData);
        }

        internal ulong DispatcherServiceID
        {
            get { return dispatcherServiceID; }
        }

        /// <summary>
        /// Used after a resubscribe to refresh all tabs; when null that refresh is skipped.
        /// </summary>
        public IMainWindowViewModel MainWindowViewModel { get; internal set; }

        /// <summary>
        /// Runs every 45 s from the watchdog timer and directly from the Faulted handler. It does
        /// nothing while a resubscribe is under way, when there is no channel, or when no Subscribe
        /// has produced a clientId and none has failed yet.
        /// </summary>
        private void WatchDogTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (inResubscribe) return;

            //Ups .. no service running or anything .. just return
            if (dispatcherService == null || (clientId == 0 && !subscribeFailed)) return;

            if (ShutingDown) return;

            try
            {
                // Stopping the timer while the check runs keeps a slow StillAlive call, bounded by
                // the 10 s timeout, from overlapping the next tick.
                lock (this)
                    if (watchDogTimer != null) watchDogTimer.Stop();

                //We create a watchdog for the service -- when it dies -- well ResubScribe
                if (dispatcherService is IClientChannel clientChannel)
                {
                    clientChannel.OperationTimeout = TimeSpan.FromSeconds(10);
                }

                // A failed Subscribe, or a zero service id (the earlier SubscribeClient never
                // succeeded), is treated the same as a dead server.
                if (subscribeFailed || !dispatcherService.StillAlive(clientId) || dispatcherServiceID == 0)
                {
                    //Phew, retry everything 
                    ReSubscribe();
                }
            }
            catch (Exception wt)
            {
                //Phew, retry everything 
                SytarexLogging.MainLogDebugMessage(wt.ToString());
                // The old timer is not restarted; ReSubscribe goes through
                // PrepareDispatcherService, which disposes this watchdog and starts a new one.
                ReSubscribe();
                return;
            }

            //Else, refocus the process again 
            lock (this)
            {
                // watchDogTimer may by now be the new timer created by ReSubscribe; starting a
                // timer that is already running changes nothing.
                try
                {
                    if (watchDogTimer != null) watchDogTimer.Start();
                }
                catch (Exception wt)
                {
                    //Phew, retry everything 
                    SytarexLogging.MainLogDebugMessage(wt.ToString());
                    ReSubscribe();
                    return;
                }
            }

        }

        /// <summary>
        /// Sets inResubscribe so the watchdog and the Faulted handler stay out until the cycle
        /// ends. When SubscribeNotifications returns true, the flag is cleared later on the UI
        /// thread, by ResubscribeNotifications or by the catch around SubscribeClient. On false it
        /// is cleared here, e.g. when the new channel is not an IClientChannel.
        /// </summary>
        private void ReSubscribe()
        {

            if (inResubscribe) return;
            if (ShutingDown) return;

            inResubscribe = true;

            //This is like the resubcribe hence will generate the full list .. 
            PrepareDispatcherService();

            if (!SubscribeNotifications())
            {
                inResubscribe = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread after SubscribeClient succeeds. Each notifier is asked to resend
        /// its subscriptions; one that throws is logged with its type name and the loop goes on
        /// with the rest. It ends the resubscribe cycle by clearing inResubscribe, also on the
        /// early return when there is no list or no service id.
        /// </summary>
        private void ResubscribeNotifications()
        {
            if (controllers == null || dispatcherServiceID == 0)
            {
                inResubscribe = false;
                return;
            }

            foreach (IDispatcherNotifier notifier in controllers)
            {
                try
                {
                    if (notifier != null)
                        //This is convient to reset the items we kepy track 
                        notifier.ReSubscribeNotifications();
                }
                catch (Exception ex)
                {
                    string name = string.Empty;

                    try
                    {
                        Type type = notifier.GetType();
                        if (type != null)
                            name = type.FullName;
                    }
                    catch
                    {

                    }

                    SytarexLogging.MainLogDebugMessage("Exception in ReSubscribeNotifications controller " + name);
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }
            }

            if (MainWindowViewModel != null) Utilities.AwaitTask(async () =>
            {
                if (MainWindowViewModel != null)
                    await MainWindowViewModel.RefreshAllTabs();
            }, 50);

            inResubscribe = false;
        }

        /// <summary>
        /// Replaces any current channel with a new duplex channel that uses this controller as the
        /// callback. It resets the service id to 0 so the next SubscribeNotifications call goes
        /// ahead instead of returning false. Because UnsubscribeDispatcherService has just disposed
        /// the watchdog, the null check below normally creates and starts a fresh 45 s timer on
        /// each call.
        /// </summary>
        internal void PrepareDispatcherService()
        {
            if (ShutingDown) return;

            UnsubscribeDispatcherService(true);

            dispatcherServiceID = 0;

            dispatcherService = ServiceHelper.GetDuplexService<IDispatcherService, IDispatcherCallback>(this);

            // Only Faulted leads to work; the Closed and Closing handlers are empty.
            if (dispatcherService is ICommunicationObject commObject)
            {
                commObject.Closed += commObject_Closed;
                commObject.Closing += commObject_Closing;
                commObject.Faulted += commObject_Faulted;
            }


            //This gets complict ..  a timer
            lock (this)
                if (watchDogTimer == null)
                {
                    watchDogTimer = new Timer(45000.0); //every 45 seconds will do the trick 
                    watchDogTimer.Elapsed += WatchDogTimerElapsed;
                    watchDogTimer.AutoReset = true;
                    watchDogTimer.Start();
                }

        }

        /// <summary>
        /// A faulted channel runs the watchdog check at once on the raising thread instead of
        /// waiting up to 45 s for the next tick.
        /// </summary>
        private void commObject_Faulted(object sender, EventArgs e)
        {
            if (inResubscribe) return;

            WatchDogTimerElapsed(this, null);
        }

        private void commObject_Closing(object sender, EventArgs e)
        {
        }

        private void commObject_Closed(object sender, EventArgs e)
        {
        }


        internal void UnsubscribeDispatcherService()
        {
            UnsubscribeDispatcherService(false);
        }

        /// <summary>
        /// Sends UnsubscribeClient with the current id under a 10 s timeout, then closes the
        /// channel even if that call failed, and clears the id and reference either way. Events are
        /// unhooked first so a fault raised while closing does not reach commObject_Faulted and
        /// start a new check.
        /// </summary>
        internal void UnsubscribeDispatcherService(bool force)
        {
            try
            {
                //Just make a clean entry 

                if (dispatcherService != null)
                {
                    try
                    {
                        if (dispatcherService is ICommunicationObject commObject)
                        {
                            commObject.Closed -= commObject_Closed;
                            commObject.Closing -= commObject_Closing;
                            commObject.Faulted -= commObject_Faulted;
                        }

                        if (dispatcherService is IClientChannel clientChannel)
                        {
                            clientChannel.OperationTimeout = TimeSpan.FromSeconds(10);
                        }

                        dispatcherService.UnsubscribeClient(dispatcherServiceID);

                    }
                    catch (Exception ex)
                    {
                        SytarexLogging.MainLogDebugMessage("Exception in this.dispatcherService.UnsubscribeClient");
                        SytarexLogging.MainLogDebugMessage(ex.ToString());
                    }

                    try
                    {
                        ServiceHelper.Close(dispatcherService);
                    }
                    catch (Exception csh)
                    {
                        SytarexLogging.MainLogDebugMessage("Exception in ServiceHelper.Close<IDispatcherService>");
                        SytarexLogging.MainLogDebugMessage(csh.ToString());
                    }

                    dispatcherServiceID = 0;
                    dispatcherService = null;
                }

                //And the watch dog also 
                //Just in case ..
                lock (this)
                {
                    if (watchDogTimer != null)
                    {
                        watchDogTimer.Stop();
                        watchDogTimer.Elapsed -= WatchDogTimerElapsed;
                        watchDogTimer.Close();
                        watchDogTimer.Dispose();
                        watchDogTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogCritialFault(ex.ToString());
            }
        }


        /// <summary>
        /// Adds a notifier once; adding the same instance again is ignored, so it receives each
        /// batch only once.
        /// </summary>
        internal void AddController(IDispatcherNotifier controller)
        {
            lock (this)
            {
                if (!controllers.Contains(controller))
                    controllers.Add(controller);
            }
        }

        /// <summary>
        /// Returns how many notifiers remain, so a caller can see when the list becomes empty, or
        /// -1 if the lookup throws.
        /// </summary>
        internal int Remove(IDispatcherNotifier controller)
        {

            lock (this)
            {
                try
                {
                    if (controllers.Contains(controller))
                    {
                        controllers.Remove(controller);
                    }

                    return controllers.Count;
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }
            }

            return -1;
        }

        /// <summary>
        /// Runs on a dedicated thread with a 30 s timeout. The returned clientId is what the
        /// watchdog passes to StillAlive, and the watchdog stays idle while it is 0 and no
        /// Subscribe has failed. A failure is logged and leaves clientId unchanged; the next
        /// watchdog tick treats it as a dead server and resubscribes.
        /// </summary>
        private void SubscribeNotificationsThread(object param)
        {
            // A parameter that is not SubscribeData ends the thread silently.
            SubscribeData data = param as SubscribeData;

            if (data == null) return;

            if (ShutingDown) return;
            if (dispatcherService == null) return;

            try
            {
                if (dispatcherService is IClientChannel clientChannel)
                {
                    clientChannel.OperationTimeout = TimeSpan.FromSeconds(30);
                }

                // The result replaces clientId for the whole controller; when several of these
                // threads run, the last to finish sets the id the watchdog uses.
                clientId = dispatcherService.Subscribe(data.UserId, data.Items, data.TimeStamp);
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogDebugMessage(ex.ToString());
                subscribeFailed = true;
            }
        }


        /// <summary>
        /// Starts a new thread per call and returns at once, so the caller learns of a failure only
        /// through subscribeFailed and the watchdog. The thread is a foreground thread, so one
        /// blocked in Subscribe keeps the process alive until the 30 s timeout.
        /// </summary>
        internal void SubscribeNotifications(SubscribeData subscribeData)
        {
            Thread newThread = new Thread(new ParameterizedThreadStart(SubscribeNotificationsThread));
            newThread.Start(subscribeData);
        }

        /// <summary>
        /// Returns false without doing anything when there is no channel, when an id is already
        /// held, or when the channel is not an IClientChannel. Dispatcher.Invoke runs the work
        /// synchronously on the WPF UI thread and blocks the caller until it ends. Because the
        /// lambda catches its own errors, true is returned even if SubscribeClient failed, which
        /// leaves the id at 0.
        /// </summary>
        internal bool SubscribeNotifications()
        {
            if (dispatcherService == null) return false;

            IClientChannel channel = null;

            //Check for a valid channel 
            lock (this)
            {
                if (dispatcherServiceID > 0) return false;

                //This is valid for doing things like this -- only ONE thread at the time or we risk some timeouts ..  
                channel = dispatcherService as IClientChannel;

                if (channel == null) return false;
            }

            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    try
                    {
                        if (channel != null)
                        {
                            channel.OperationTimeout = TimeSpan.FromSeconds(10);
                        }

                        dispatcherServiceID = dispatcherService.SubscribeClient(UserBL.CurrentUserId);
                        // Every listener resends its items below, so an earlier failed Subscribe is
                        // made good.
                        subscribeFailed = false;
                        //Invoke the subscribe for all the controllers 
                        ResubscribeNotifications();

                        return;
                    }
                    catch (Exception exc)
                    {
                        SytarexLogging.MainLogDebugMessage(exc.ToString());
                        // Ends the resubscribe cycle here, because ResubscribeNotifications, which
                        // normally clears the flag, is not reached.
                        inResubscribe = false;
                        return;
                    }
                }
                ));
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogDebugMessage(ex.ToString());
                return false;
            }


            //Keep on the UI thread

            return true;
        }



        /// <summary>
        /// Delivers one flattened list to every registered notifier in registration order.
        /// inProcessServerQueue stays true for the whole call, so a timer tick that fires meanwhile
        /// re-arms instead of delivering a second batch at the same time. The list is copied with
        /// ToList so notifiers added or removed during delivery do not disturb the loop. An
        /// exception from any notifier is logged as critical and ends delivery of this batch, and
        /// the flag is cleared either way.
        /// </summary>
        public void UpdateDataThread(object param)
        {
            try
            {
                inProcessServerQueue = true;
                List<DispatchData> data = param as List<DispatchData>;

                if (data == null || data.Count == 0)
                {
                    inProcessServerQueue = false;
                    return;
                }

                foreach (IDispatcherNotifier idn in controllers.ToList())
                {
                    idn.UpdateDataFromServerTask(data);
                }
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogCritialFault(ex.ToString());
            }

            inProcessServerQueue = false;
        }

        #endregion

        #region memebers

        /// <summary>
        /// Registered notifiers, changed under lock(this); null after shutdown.
        /// </summary>
        private List<IDispatcherNotifier> controllers = new List<IDispatcherNotifier>();
        /// <summary>
        /// Current duplex channel; null before PrepareDispatcherService and after unsubscribe or
        /// shutdown.
        /// </summary>
        private IDispatcherService dispatcherService;
        private Timer watchDogTimer;

        private bool shutingDown = false;

        private Timer serverDataQueueTimer;
        /// <summary>
        /// Batches received but not yet delivered; only touched under lock(this).
        /// </summary>
        private Queue<List<DispatchData>> serverDataQueue = new Queue<List<DispatchData>>();
        /// <summary>
        /// Id from SubscribeClient, sent back with UnsubscribeClient; 0 means not registered, and
        /// SubscribeNotifications proceeds only while it is 0.
        /// </summary>
        private ulong dispatcherServiceID = 0;
        /// <summary>
        /// True for the length of one resubscribe cycle; the watchdog, the Faulted handler and
        /// ReSubscribe return early while it is set.
        /// </summary>
        private bool inResubscribe = false;

        /// <summary>
        /// Set by UpdateDataThread while notifiers are being called; a coalescing-timer tick that
        /// sees it re-arms instead of draining the queue.
        /// </summary>
        private bool inProcessServerQueue = false;


        /// <summary>
        /// Id from Subscribe that the watchdog passes to StillAlive.
        /// </summary>
        private ulong clientId = 0;
        /// <summary>
        /// Set when Subscribe throws and cleared after a successful SubscribeClient; while true the
        /// watchdog resubscribes on every tick.
        /// </summary>
        private bool subscribeFailed = false;
        #endregion
    }
}
