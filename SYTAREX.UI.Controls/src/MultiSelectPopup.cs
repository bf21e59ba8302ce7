/*
 * A control that, once it is inside a Dialog window, passes its own Width and Height plus 50 to
 * that window's SetSize, calls Center, hides the window from the taskbar and then auto-sizes
 * itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Interaction logic for MultiSelectPopup.xaml
    /// </summary>
    public partial class MultiSelectPopup : UserControl
    {
        public MultiSelectPopup()
        {
            InitializeComponent();
            // NaN makes WPF auto-size the control. SetWindowPosition reads Width and Height again
            // later, so values set on the instance after construction take effect there.
            Height = double.NaN;
            Width = double.NaN;
            PositionWindow();
        }

        private void PositionWindow()
        {
            // Background priority lets loading and layout work run first. Until the control is
            // inside a Dialog, the callback posts itself again, with no retry limit.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                if (!SetWindowPosition())
                    PositionWindow();
            }));
        }

        private bool SetWindowPosition()
        {
            var window = Window.GetWindow(this) as Dialog;
            if (window == null)
                return false;
            // The requested size is saved before it is reset to auto. For example, Width 300 and
            // Height 200 give a 350 by 250 window. If either was left NaN, that sum stays NaN.
            var w = Width;
            var h = Height;
            Height = Double.NaN;
            Width = Double.NaN;
            window.SetMinSize(200, 200);
            window.UseLayoutRounding = true;
            window.SetSize(w + 50, h + 50);
            window.Center();
            window.ShowInTaskbar = false;
            return true;
        }

        private void cbNoFilter_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still loading the XAML, before
            // ItemsList is assigned, which is why the null check is needed.
            if (ItemsList != null)
                ItemsList.IsEnabled = false;
        }

        private void cbNoFilter_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ItemsList != null)
                ItemsList.IsEnabled = true;
        }
    }
}
