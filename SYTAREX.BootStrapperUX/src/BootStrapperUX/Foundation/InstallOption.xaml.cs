/*
 * A WPF user control for one install choice. Its caption, checked state, status icon,
 * detailed-icon flag, radio-button mode and group name are dependency properties, so markup can
 * bind and style them. The private click handler re-raises the inner click through the control's
 * own Click event, with the control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SYTAREX.BootStrapperUX.Foundation
{
    /// <summary>
    /// Interaction logic for InstallOption.xaml
    /// </summary>
    public partial class InstallOption : UserControl
    {
        /// <summary>
        /// Each registered name must match its CLR wrapper below for bindings to resolve. Defaults
        /// are false for the flags, null for Group and StatusIcon, and an empty string for Caption.
        /// </summary>
        public static readonly DependencyProperty ShowAsRadioButtonProperty = DependencyProperty.Register("ShowAsRadioButton", typeof(bool), typeof(InstallOption), new UIPropertyMetadata(false));
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("Group", typeof(string), typeof(InstallOption), new UIPropertyMetadata(null));
        public static readonly DependencyProperty StatusIconProperty = DependencyProperty.Register("StatusIcon", typeof(ImageSource), typeof(InstallOption), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ShowDetailedStatusIconProperty = DependencyProperty.Register("ShowDetailedStatusIcon", typeof(bool), typeof(InstallOption), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(InstallOption), new UIPropertyMetadata(false));
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(InstallOption), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Subscribers get the inner element's RoutedEventArgs, but the sender is this control.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Click;

        /// <summary>
        /// Bindings and styles set the dependency property directly and skip this wrapper, so logic
        /// added to a setter would not run for them.
        /// </summary>
        public bool ShowAsRadioButton
        {
            get { return (bool)GetValue(ShowAsRadioButtonProperty); }
            set { SetValue(ShowAsRadioButtonProperty, value); }
        }

        public string Group
        {
            get { return (string)GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }

        public ImageSource StatusIcon
        {
            get { return (ImageSource)GetValue(StatusIconProperty); }
            set { SetValue(StatusIconProperty, value); }
        }

        public bool ShowDetailedStatusIcon
        {
            get { return (bool)GetValue(ShowDetailedStatusIconProperty); }
            set { SetValue(ShowDetailedStatusIconProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public InstallOption()
        {
            // Loads the markup part, so it must run before any named child element is used.
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click is ignored; the check keeps a null delegate from being
            // invoked.
            if (this.Click != null)
                this.Click(this, e);
        }
    }
}
