/*
 * Hosts the installer's main window on its own dispatcher loop, and defines a tab control that
 * shows install steps. The constructor that takes a view model wires Closed to shut down the
 * dispatcher, so the blocking loop in Run returns once the window closes. On Loaded it hands the
 * window handle and the window itself to the view model, starts detection and closes the splash
 * screen. The parameterless constructor creates its own view model and skips the Closed and Loaded
 * wiring. SequenceTab exposes dependency properties for caption, icons and progress, plus an
 * Active flag whose change callback swaps the tab's border brush and background resource.
 */
using SYTAREX.UI.Controls;
using Microsoft.Tools.WindowsInstallerXml.UX;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace SYTAREX.BootStrapperUX
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow(InstallViewModel viewModel)
        {
            // Ends the message loop started in Run once the window closes; without this,
            // Dispatcher.Run would keep the calling thread blocked after the window is gone.
            Closed += delegate
            {
                Dispatcher.InvokeShutdown();
            };

            InitializeComponent();
            DataContext = viewModel;
            this.MouseDown += new MouseButtonEventHandler(MainWindow_MouseDown);
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Assumes DataContext is an InstallViewModel; this handler is attached only by the
            // constructor that sets one.
            InstallViewModel vm = this.DataContext as InstallViewModel;
            // The native handle is available once the window has been shown, so it is read here
            // rather than in the constructor, and before Detect runs.
            vm.ViewHwnd = new WindowInteropHelper(this).Handle;
            vm.MainWindow = this;
            vm.Detect();
            SytarexBootStrapperUX.Model.Engine.CloseSplashScreen();
        }

        public MainWindow()
        {
            InitializeComponent();
            DataContext = new InstallViewModel();
            this.MouseDown += new MouseButtonEventHandler(MainWindow_MouseDown);
        }

        /// <summary>
        /// Shows the window and then blocks the calling thread in a dispatcher loop until the
        /// Closed handler shuts it down; only the view-model constructor attaches that handler.
        /// </summary>
        public void Run()
        {
            Show();

            // Dispatcher メッセージ ループは Closed のハンドラーが Dispatcher.InvokeShutdown() を呼び出すことによって終了します。
            System.Windows.Threading.Dispatcher.Run();
        }

        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by dragging anywhere on it with the left button held.
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        /// <summary>
        /// Can be called from any thread: the dialog runs on the window's dispatcher thread and is
        /// owned by this window, and Invoke blocks until it closes, so the user's choice is
        /// returned; OK is only the starting value.
        /// </summary>
        internal MessageBoxResult ShowMsgBox(string message, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage)
        {
            MessageBoxResult result = MessageBoxResult.OK;
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                result = System.Windows.MessageBox.Show(this, message, caption, messageBoxButton, messageBoxImage);
            }));

            return result;
        }
    }


    public partial class SequenceTab : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty FailureTextProperty =
            DependencyProperty.Register("FailureText", typeof(string),
            typeof(SequenceTab));

        public static readonly DependencyProperty ShowOKIconProperty =
            DependencyProperty.Register("ShowOKIcon", typeof(bool), typeof(SequenceTab),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty ShowCancelIconProperty =
            DependencyProperty.Register("ShowCancelIcon", typeof(bool), typeof(SequenceTab),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty TabIconProperty =
            DependencyProperty.Register("TabIcon", typeof(ImageSource), typeof(SequenceTab));

        /// <summary>
        /// Tabs show "Step..." until a caption is set.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string),
            typeof(SequenceTab), new UIPropertyMetadata("Step..."));

        public static readonly DependencyProperty ActiveProperty =
            DependencyProperty.Register("Active", typeof(bool), typeof(SequenceTab),
            new UIPropertyMetadata(false, OnActiveChanged));

        public static readonly DependencyProperty ProgressBarVisibleProperty =
            DependencyProperty.Register("ProgressBarVisible", typeof(bool), typeof(SequenceTab),
            new UIPropertyMetadata(false));

        /// <summary>
        /// The default is cast to double because WPF rejects a default value whose type differs
        /// from the registered property type, so an int 0 would fail at registration.
        /// </summary>
        public static readonly DependencyProperty
            ProgressPercentProperty =
            DependencyProperty.Register("ProgressPercent", typeof(double), typeof(SequenceTab),
            new UIPropertyMetadata((double)0));

        public static readonly DependencyProperty ProgressBarBrushProperty =
            DependencyProperty.Register("ProgressBarBrush", typeof(Brush), typeof(SequenceTab)
            , new UIPropertyMetadata(Brushes.LightSkyBlue));

        public SequenceTab()
        {
            InitializeComponent();
        }

        public string FailureText
        {
            get { return (string)GetValue(FailureTextProperty); }
            set { SetValue(FailureTextProperty, value); }
        }

        public bool ShowOKIcon
        {
            get { return (bool)GetValue(ShowOKIconProperty); }
            set { SetValue(ShowOKIconProperty, value); }
        }

        public bool ShowCancelIcon
        {
            get { return (bool)GetValue(ShowCancelIconProperty); }
            set { SetValue(ShowCancelIconProperty, value); }
        }

        public ImageSource TabIcon
        {
            get { return (ImageSource)GetValue(TabIconProperty); }
            set { SetValue(TabIconProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public bool Active
        {
            get { return (bool)GetValue(ActiveProperty); }
            set { SetValue(ActiveProperty, value); }
        }

        /// <summary>
        /// Runs after Active changes: an active tab gets a near-white opaque border and the
        /// ActiveTabBackground resource, an inactive one gets a transparent border and
        /// TabBackground; a resource that is missing or not a Brush becomes a null background
        /// through the as cast.
        /// </summary>
        static void OnActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SequenceTab tab = d as SequenceTab;
            if (tab.Active)
            {
                tab.backgroundBorder.BorderBrush = (new SolidColorBrush(Color.FromArgb(255, 240, 240, 240)));
                tab.backgroundBorder.Background = tab.Resources["ActiveTabBackground"] as Brush;
            }
            else
            {
                tab.backgroundBorder.BorderBrush = Brushes.Transparent;
                tab.backgroundBorder.Background = tab.Resources["TabBackground"] as Brush;
            }
        }

        public bool ProgressBarVisible
        {
            get { return (bool)GetValue(ProgressBarVisibleProperty); }
            set { SetValue(ProgressBarVisibleProperty, value); }
        }

        public double ProgressPercent
        {
            get { return (double)GetValue(ProgressPercentProperty); }
            set { SetValue(ProgressPercentProperty, value); }
        }

        public Brush ProgressBarBrush
        {
            get { return (Brush)GetValue(ProgressBarBrushProperty); }
            set { SetValue(ProgressBarBrushProperty, value); }
        }
    }
}
