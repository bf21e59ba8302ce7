/*
 * A small WPF progress window that appears only after a delay; if it is stopped before the delay
 * elapses, it is never shown. Start creates the window and arms a DispatcherTimer. On the first
 * tick the window shows itself, owned by the main window when that window shares its dispatcher
 * and is loaded, unless Stop or Dispose has already asked it to close. The cancel button runs
 * CancelCommand and cancels the supplied CancellationTokenSource. Header, Percent and
 * HasPercentIndicator are dependency properties the XAML reaches through DataContext set to the
 * window itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SYTAREX.UI.Application.Views;
using System.Waf.Applications;
using System.Threading;
using System.Windows.Threading;
using SYTAREX.Resources;
using SYTAREX.Common;
using System.Waf.Foundation;

namespace SYTAREX.UI.Application.Foundation
{
    public partial class BusyWindow : Window, IBusyWindow, IDisposable
    {
        /// <summary>
        /// The default Header is read from SytarexDictionary when the class is initialised, and the
        /// constructor sets it again for each instance.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
          "Header",
          typeof(String),
          typeof(BusyWindow),
          new UIPropertyMetadata(SytarexDictionary.PleaseWait));

        public static readonly DependencyProperty PercentProperty = DependencyProperty.Register(
          "Percent",
          typeof(Int32),
          typeof(BusyWindow),
          new UIPropertyMetadata(0));


        public static readonly DependencyProperty HasPercentIndicatorProperty = DependencyProperty.Register(
          "HasPercentIndicator",
          typeof(bool),
          typeof(BusyWindow),
          new UIPropertyMetadata(false));

        /// <summary>
        /// Set by Dispose; a timer tick that finds it true closes the window instead of showing it.
        /// </summary>
        public bool ShouldClose { get; set; }

        public string Header
        {
            get { return (String)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public int Percent
        {
            get { return (int)GetValue(PercentProperty); }
            set { SetValue(PercentProperty, value); }
        }

        public bool HasPercentIndicator
        {
            get { return (bool)GetValue(HasPercentIndicatorProperty); }
            set { SetValue(HasPercentIndicatorProperty, value); }
        }

        public DelegateCommand CancelCommand { get; set; }
        /// <summary>
        /// Milliseconds before the window shows; StartShow clamps the value to at least 50, so 0 or
        /// a negative value gives 50 ms and 250 gives 250 ms.
        /// </summary>
        private int delay = 250;
        public int Delay
        {
            get { return delay; }
            set { delay = value; }
        }
        /// <summary>
        /// Optional token source cancelled by the cancel button; it is null when an overload
        /// without it is used.
        /// </summary>
        private CancellationTokenSource ct;
        public BusyWindow()
        {
            this.InitializeComponent();
            SetValue(HeaderProperty, SytarexDictionary.PleaseWait);
            ShowInTaskbar = false;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            DataContext = this;
            Translate();
        }

        /// <summary>
        /// The object initialiser sets ct and Delay before StartShow reads delay for the timer
        /// interval.
        /// </summary>
        public static BusyWindow Start(int delay, CancellationTokenSource ct, bool percent)
        {
            var result = new BusyWindow
            {
                ct = ct,
                Delay = delay,
                HasPercentIndicator = percent
            };
            result.StartShow();
            return result;
        }

        public static BusyWindow Start(int delay = 250, bool percent = false) { return Start(delay, null, percent); }
        public static BusyWindow Start(CancellationTokenSource ct, bool percent = false) { return Start(250, ct, percent); }

        public void Stop()
        {
            Dispose();
        }

        private void Translate()
        {
            btnCancel.Content = SytarexDictionary.Cancel;
        }

        /// <summary>
        /// CancelCommand runs first, then the token source is cancelled; any exception from Cancel,
        /// such as from an already disposed source, is swallowed so the click handler does not
        /// throw.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelCommand != null)
            {
                CancelCommand.Execute(null);
            }
            if (ct != null)
            {
                try
                {
                    ct.Cancel();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Marks the window for closing and removes the timer so no later tick can show it,
            // then closes the window.
            ShouldClose = true;
            StopTimer();
            this.Close();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }


        /// <summary>
        /// Static, so once found it is shared by all instances; it decides whether this window may
        /// take the main window as owner.
        /// </summary>
        private static Dispatcher MainWindowDispatcher = null;

        private void StartShow()
        {
            // Any earlier timer is stopped first, so only one timer can show the window.
            StopTimer();
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Tick += timer_Tick;
            timer.Interval = TimeSpan.FromMilliseconds(Math.Max(50, delay));
            timer.Start();
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                try
                {
                    timer.Tick -= timer_Tick;
                    timer.Stop();
                    timer = null;
                }
                catch
                {
                }
            }
        }
        private System.Windows.Threading.DispatcherTimer timer;

        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped on the first tick, so the window is shown once rather than on
            // every interval.
            StopTimer();
            if (ShouldClose)
            {
                Close();
                return;
            }
            try
            {
                // Failures while reading Application.Current or MainWindow are swallowed, and the
                // window then shows without an owner.
                if (MainWindowDispatcher == null && System.Windows.Application.Current.MainWindow != null && System.Windows.Application.Current.MainWindow.Dispatcher != null)
                {
                    MainWindowDispatcher = System.Windows.Application.Current.MainWindow.Dispatcher;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // Owner is set only when the main window runs on this window's dispatcher and is
                // loaded, because WPF rejects an owner from another thread; otherwise the window
                // shows without an owner.
                if (MainWindowDispatcher != null && MainWindowDispatcher == this.Dispatcher && System.Windows.Application.Current.MainWindow.IsLoaded)
                {
                    Owner = System.Windows.Application.Current.MainWindow;
                }
            }
            catch (Exception)
            {
                // nothing
            }
            Show();
        }
    }
}
