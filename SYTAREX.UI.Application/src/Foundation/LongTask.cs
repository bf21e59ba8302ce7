/*
 * Runs a caller-supplied action while a BusyWindow shows progress and offers a cancel button.
 * PrepareTask stores the action and the percent flag, and DoTask calls Run, copies out the error
 * state and then disposes the instance. By default Run starts the action as a pool task and shows
 * the window modally on the calling thread, and a continuation on that thread's context disposes
 * the window. When RunInCurrentThread is set, the action runs on the calling thread instead, and
 * the window lives on a separate STA thread with its own dispatcher loop. The update, message and
 * cancel members reach the window through its dispatcher, which GetDispatcher looks up under a
 * lock on the instance.
 */
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.UI.Application.Services;
using SYTAREX.UI.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Interop;

namespace SYTAREX.UI.Application.Foundation
{
    public class LongTask : IDisposable
    {
        #region PROPERTIES
        /// <summary>
        /// Set by Cancel and by any exception from the action, including a thread abort, and
        /// returned by Run, so true means either canceled or failed.
        /// </summary>
        private bool canceled = false;
        /// <summary>
        /// Set only when the action throws something other than ThreadAbortException; DoTask copies
        /// it out as hadError.
        /// </summary>
        private bool error = false;
        /// <summary>
        /// Holds the action's exception, or an exception thrown while the pool-mode continuation
        /// disposes the window, in which case error stays false.
        /// </summary>
        private Exception exception = null;
        /// <summary>
        /// Created in Run on the calling thread, or in RunBusyIndicatorThread on its own STA
        /// thread; its Dispatcher is the only route the update methods use to reach it.
        /// </summary>
        private BusyWindow busyIndicator = null;
        private DelegateCommand cancelCommand = null;
        /// <summary>
        /// The pool thread running the action, written under lock(this); Cancel aborts it only
        /// while it is non-null.
        /// </summary>
        private Thread taskThread = null;
        private bool showPercentIndicatior = false;
        private ManualResetEvent stopWaitWindow = null;
        /// <summary>
        /// Lets the window code skip showing the window when the action has already ended.
        /// </summary>
        private bool taskFinished = false;
        private System.Windows.FlowDirection flowDirection = FlowDirection.LeftToRight;

        #endregion
        #region INTERFACE

        public LongTask()
        {
            // Both checks always pass on a new instance; the command bound to Cancel is handed to
            // the window so its cancel button ends up calling Cancel.
            if (cancelCommand == null)
                cancelCommand = new DelegateCommand(Cancel, CanCancel);

            if (stopWaitWindow == null)
                stopWaitWindow = new ManualResetEvent(false);

        }

        #endregion

        #region DESTRUCTORS
        ~LongTask()
        {
        }
        #endregion
        #region METHODS

        /// <summary>
        /// Returns canceled, so false means the action ran to completion without an exception.
        /// </summary>
        private bool Run() {
            this.taskThread = null;
            if (this.RunInCurrentThread)
            {
                return RunOnCurrentThread();
            }

            // Pool threads do not take the caller's culture, so it is captured here and applied to
            // both CurrentCulture and CurrentUICulture inside the task.
            var threadCulture = Thread.CurrentThread.CurrentCulture;

            // Created on the calling thread because ShowDialog below and the continuation that
            // disposes it both run on this thread's context.
            busyIndicator = new BusyWindow();
            var w = busyIndicator;
            w.HasPercentIndicator = this.showPercentIndicatior;
            w.CancelCommand = this.cancelCommand;
            w.ShowInTaskbar = false;

            var task = Task.Factory.StartNew(() =>
            {
                try
                {
                    lock (this)
                    {
                        taskThread = Thread.CurrentThread;
                    }
                    Thread.CurrentThread.CurrentCulture = threadCulture;
                    Thread.CurrentThread.CurrentUICulture = threadCulture;

                    this.TaskAction();
                }
                catch (ThreadAbortException)
                {
                    canceled = true;
                }
                catch (Exception ex)
                {
                    canceled = true;
                    error = true;
                    exception = ex;
                }

                // Cleared on the pool thread itself, outside any catch or finally block, so a
                // later Cancel cannot abort the thread once it is free for other work, and an
                // abort holding the lock never waits on this thread.
                lock (this)
                {
                    taskThread = null;
                }
            });

            // Runs after the action ends, on the context captured at scheduling time; clearing
            // taskThread here keeps a late Cancel from aborting anything.
            var closeOnFinishTask = new Action<Task>(t =>
            {
                try
                {
                    lock (this)
                    {
                        taskThread = null;
                        taskFinished = true;
                    }
                    w.Dispose();
                }
                catch (ThreadAbortException)
                {
                    canceled = true;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
            });

            try
            {
                // FromCurrentSynchronizationContext throws when the calling thread has no
                // synchronization context; the empty catch then makes Run return without showing
                // the window.
                task.ContinueWith(closeOnFinishTask, TaskScheduler.FromCurrentSynchronizationContext());
                if (taskFinished) // Task already finished, skip waitwindow
                    return canceled;

                var ownerWindow = Utils.GetWindow(this.Owner);
                if (ownerWindow != null)
                {
                    w.Owner = ownerWindow;
                    w.FlowDirection = ownerWindow.FlowDirection;
                }
                
                // Blocks while pumping messages, which lets the continuation run on this same
                // thread.
                w.ShowDialog();
            }
            catch
            { 
            }

            return canceled;
        }

        public bool RunInCurrentThread { get; set; }

        public object Owner { get; set; }

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLong(IntPtr hwnd,
            int index,
            int newStyle); 

        IntPtr windowHandle = IntPtr.Zero;
        IntPtr ownerHandle = IntPtr.Zero;

        /// <summary>
        /// The owner handle and flow direction are read here, on the owner's thread, because the
        /// window thread cannot touch the owner's WPF objects; it gets only the raw handle.
        /// </summary>
        private bool RunOnCurrentThread()
        {
            ownerHandle = IntPtr.Zero;
            var window = Utils.GetWindow(Owner);

            if (window != null) {
                ownerHandle = LongTask.GetHandler(window);
                this.flowDirection = window.FlowDirection;
            }

            // WPF windows need an STA thread; a background thread does not keep the process alive
            // if its dispatcher loop is never shut down.
            var thread = new Thread(RunBusyIndicatorThread) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "BusyIndicator";
            thread.Start();

            try
            {
                TaskAction();
            }
            catch (ThreadAbortException)
            {
                canceled = true;
            }
            catch (Exception ex)
            {
                canceled = true;
                error = true;
                exception = ex;
            }

            // Dispose here calls CloseBusyIndicator to ask the window to close; if the window
            // thread has not yet built it, that thread sees taskFinished and shuts itself down.
            taskFinished = true;
            Dispose();
            return canceled;

        }
        public void HideTaskBusyIndicator()
        {
            this.CloseBusyIndicator();
        }

        public void ResumeBusyIndicator()
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null)
                return;

            dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    this.busyIndicator.Opacity = 1;
                }
                catch
                {
                }

            }));
        }

        /// <summary>
        /// Window.GetWindow must run on the object's own dispatcher; a non-DependencyObject gives
        /// null, and any error is logged and also gives null.
        /// </summary>
        private static Window GetWindow(object view)
        {
            var obj = view as System.Windows.DependencyObject;
            if (obj == null)
                return null;

            Window window = null;
            Action a = new Action(() => {
                try
                {
                    window = Window.GetWindow(obj);
                }
                catch(Exception ex)
                {
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                    window = null;
                }

            });

            if (obj.Dispatcher != null)
                obj.Dispatcher.Invoke(a);
            else
                a();

            return window;
        }

        public static LongTask PrepareTask(Action task, bool showPercentIndicator)
        {
            var longTask = new LongTask();
            longTask.TaskAction = task;
            longTask.showPercentIndicatior = showPercentIndicator;

            return longTask;
        }

        /// <summary>
        /// The window is built on this thread so it belongs to this thread's dispatcher;
        /// Dispatcher.Run blocks until busyIndicator_Closed calls InvokeShutdown.
        /// </summary>
        private void RunBusyIndicatorThread()
        {
            BusyWindow w;
            lock (this)
            {
                busyIndicator = new BusyWindow();
                w = busyIndicator;
                w.HasPercentIndicator = this.showPercentIndicatior;
                w.CancelCommand = this.cancelCommand;
                w.ShowInTaskbar = false;
            }

            // Covers an action that returns before this thread gets to run.
            if (taskFinished)  // Task already finished, skip waitwindow
            {
                w.Dispatcher.InvokeShutdown();
                Dispose();
                return;
            }
            
            w.FlowDirection = this.flowDirection;

            w.Closed += busyIndicator_Closed;
            w.Show();
            // The owner is set through raw Win32 handles because owner and window live on
            // different threads, and the window's handle is only available after Show.
            if (ownerHandle != IntPtr.Zero)
            {
                // for desktop app, this code should be called after the window is showm
                SetOwnerWindowMultithread(LongTask.GetHandler(w), ownerHandle);
            }


            System.Windows.Threading.Dispatcher.Run();
        }

        /// <summary>
        /// Ends the Dispatcher.Run loop started in RunBusyIndicatorThread, which lets that thread
        /// exit.
        /// </summary>
        private void busyIndicator_Closed(object sender, EventArgs e)
        {
            if(this.busyIndicator != null)
            {
                if (this.busyIndicator.Dispatcher != null)
                {
                    try
                    {
                        this.busyIndicator.Dispatcher.InvokeShutdown();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// -8 is GWL_HWNDPARENT; nothing is set when either handle is zero.
        /// </summary>
        public static void SetOwnerWindowMultithread(IntPtr windowHandleOwned, IntPtr intPtrOwner) {
            int gwlHwndparent = (-8);

            if (windowHandleOwned != IntPtr.Zero && intPtrOwner != IntPtr.Zero) { 
                SetWindowLong(windowHandleOwned, gwlHwndparent, intPtrOwner.ToInt32()); //important!
            }
        }

        /// <summary>
        /// Acts only in current-thread mode; it sets ShouldClose rather than calling Close, leaving
        /// the window, which belongs to another thread, to close itself.
        /// </summary>
        private void CloseBusyIndicator()
        {
            if (!this.RunInCurrentThread)
                return;

            lock (this)
            {
                var w = busyIndicator;
                if (w != null && !w.ShouldClose)
                {
                    w.ShouldClose = true;
                }
            }
        }

        /// <summary>
        /// In pool mode the worker thread is aborted, and Run's catch marks the run canceled; in
        /// current-thread mode the action itself is not interrupted and only the window is asked to
        /// close.
        /// </summary>
        private void Cancel(object param)
        {
            canceled = true;
            try
            {
                lock (this)
                {
                    if (!this.RunInCurrentThread && taskThread != null)
                    {
                        taskThread.Abort();
                    }
                }
            }
            catch
            { 
            }

            // Cleared again outside the lock, even when the abort failed.
            taskThread = null;
            this.CloseBusyIndicator();
        }

        private bool CanCancel(object param)
        {
            return true;
        }

        /// <summary>
        /// Returns null when there is no window or its dispatcher is shutting down, so every caller
        /// silently does nothing in that case.
        /// </summary>
        private System.Windows.Threading.Dispatcher GetDispatcher()
        {
            System.Windows.Threading.Dispatcher dispatcher = null;
            lock (this)
            {
                var w = busyIndicator;
                if (w == null)
                    return null;
                try
                {
                    dispatcher = w.Dispatcher;
                    if (dispatcher.HasShutdownFinished || dispatcher.HasShutdownStarted)
                        return null;
                }
                catch
                {
                    return null;
                }
            }
            return dispatcher;
        }

        /// <summary>
        /// BeginInvoke queues the change without blocking the caller, so progress reports do not
        /// wait on the window thread.
        /// </summary>
        public void UpdatePercent(int percent)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null)
                return;

            try
            {
                dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        busyIndicator.Percent = percent;
                    }
                    catch
                    {
                    }

                }));
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Takes the LongTask created by the PrepareTask method, shows the BusyIndicator and processes the task in another thread
        /// </summary>
        /// <returns> True if the task was canceled or had an execution error</returns>
        public static bool DoTask(LongTask longTask, out bool hadError, out Exception exception)
        {
            // hadError and exception are read from the instance after Run returns; a canceled run
            // without an exception reports true with hadError false.
            hadError = false;
            exception = null;
            bool result = false;
            result = longTask.Run();
            hadError = longTask.error;
            exception = longTask.exception;

            try
            {
                longTask.Dispose();
            }
            catch (Exception e) //Dispose shouldn't throw exceptions. But bugs happen...
            {
                SytarexLogging.MainLogDebugMessage(e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns the yes/no answer, false for a plain warning or when no window is available, and
        /// true after the fallback MessageBox if anything throws.
        /// </summary>
        public bool ShowWarning(string title, string message, bool yesNo = false)
        {
            try
            {
                bool yesNoAnswer = false;
                // The window is made nearly transparent and stays so afterwards; only
                // ResumeBusyIndicator sets the opacity back to 1.
                SuspendBusyIndicator();
                var dispatcher = GetDispatcher();
                if (dispatcher == null || this.busyIndicator == null)
                    return false;

                // Invoke is synchronous, so the calling worker waits until the user closes the
                // dialog, which is owned by the busy window.
                dispatcher.Invoke(new Action(() =>
                {
                    message = Utilities.GetFormattedText(message);
                    if (yesNo)
                    {
                        QuestionService questionService = new QuestionService();
                        yesNoAnswer = questionService.ShowYesNoWarning(this.busyIndicator, title, message);
                    }
                    else
                    {
                        MessageService messageService = new MessageService();
                        messageService.ShowWarning(this.busyIndicator, title, message);
                    }
                }));

                return yesNoAnswer;
            }
            catch(Exception e)
            {
                // When the message is empty, the exception text is shown instead.
                if (String.IsNullOrEmpty(message))
                    message = "Failure: " + e.Message;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return true;
        }

        /// <summary>
        /// Uses a blocking Invoke, so the opacity change is done before the caller goes on to show
        /// a dialog.
        /// </summary>
        public void SuspendBusyIndicator()
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null)
                return;

            try
            {
                dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        busyIndicator.Opacity = 0.01;
                    }
                    catch { }
                }));
            }
            catch { }
        }

        public void UpdateMessage(string msg)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null)
                return;

            try
            {
                dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (busyIndicator != null)
                            busyIndicator.Header = msg;
                    }
                    catch { }
                }));
            }
            catch { }
        }

        /// <summary>
        /// Can be called more than once, since each field is set to null after release; DoTask
        /// disposes again after RunOnCurrentThread has already done so.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (taskThread != null)
                {
                    taskThread = null;
                }
            }
            catch (System.Exception)
            {
            }

            try
            {
                if (busyIndicator != null)
                {
                    // In current-thread mode the window belongs to its own thread, so it is only
                    // asked to close; in pool mode it is disposed directly.
                    if (this.RunInCurrentThread)
                        CloseBusyIndicator();
                    else
                        busyIndicator.Dispose();

                    busyIndicator = null;
                }
            }
            catch { }

            try
            {
                if (stopWaitWindow != null)
                {
                    stopWaitWindow.Dispose();
                    stopWaitWindow = null;
                }
            }
            catch { }

        }

        /// <summary>
        /// Public entry for the same cancel path the window's cancel command uses.
        /// </summary>
        public void Cancel()
        {
            this.Cancel(null);
        }

        Action TaskAction { get; set; }
        #endregion

        /// <summary>
        /// Works like ShowWarning without a yes/no choice, and likewise leaves the window
        /// suspended.
        /// </summary>
        public void ShowInfo(string title, string message)
        {
            try
            {

                SuspendBusyIndicator();
                var dispatcher = GetDispatcher();
                if (dispatcher == null || this.busyIndicator == null)
                    return;

                dispatcher.Invoke(new Action(() =>
                {
                    message = Utilities.GetFormattedText(message);
                    MessageService messageService = new MessageService();
                    messageService.ShowInfo(this.busyIndicator, title, message);
                }));
            }
            catch (Exception e)
            {
                if (String.IsNullOrEmpty(message))
                    message = "Failure: " + e.Message;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// The handle is zero until the window has been shown, which is why RunBusyIndicatorThread
        /// reads it only after Show.
        /// </summary>
        public static IntPtr GetHandler(Window window) {
            var interop = new System.Windows.Interop.WindowInteropHelper(window);

            return interop.Handle;
        }
    }
}
