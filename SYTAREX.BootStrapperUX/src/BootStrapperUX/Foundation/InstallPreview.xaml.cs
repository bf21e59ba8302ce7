/*
 * A smaller counterpart of the install option control. It shows a caption and a status icon, with
 * an optional detailed icon, and has no checked state or grouping. Clicks are forwarded through
 * its own Click event in the same way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SYTAREX.BootStrapperUX.Foundation
{
    /// <summary>
    /// Interaction logic for InstallPreview.xaml
    /// </summary>
    public partial class InstallPreview : UserControl
    {
        public static readonly DependencyProperty StatusIconProperty = DependencyProperty.Register("StatusIcon", typeof(ImageSource), typeof(InstallPreview), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ShowDetailedStatusIconProperty = DependencyProperty.Register("ShowDetailedStatusIcon", typeof(bool), typeof(InstallPreview), new UIPropertyMetadata(false));
        /// <summary>
        /// Caption defaults to an empty string, and StatusIcon defaults to null.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(InstallPreview), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Raised with this control as sender and the original RoutedEventArgs.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Click;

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

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public InstallPreview()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no handler is attached.
            if (this.Click != null)
                this.Click(this, e);
        }
    }
}
