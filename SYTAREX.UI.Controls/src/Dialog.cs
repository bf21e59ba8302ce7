using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Window that hosts a view: a title line (TextTitle) above the content. Hosted views size and
    /// place it through SetMinSize, SetSize and Center.
    /// </summary>
    public class Dialog : Window
    {
        private readonly ContentPresenter presenter = new ContentPresenter();

        public Dialog()
        {
            TextTitle = new System.Windows.Controls.TextBlock { Margin = new Thickness(8, 4, 8, 4), FontWeight = FontWeights.Bold };
            var panel = new DockPanel();
            DockPanel.SetDock(TextTitle, Dock.Top);
            panel.Children.Add(TextTitle);
            panel.Children.Add(presenter);
            base.Content = panel;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// The title line; its text is also the window's title.
        /// </summary>
        public System.Windows.Controls.TextBlock TextTitle { get; private set; }

        /// <summary>
        /// The hosted view, shown under the title line.
        /// </summary>
        public new object Content
        {
            get { return presenter.Content; }
            set { presenter.Content = value; }
        }

        public void SetTitle(string title)
        {
            TextTitle.Text = title;
            Title = title;
        }

        public void SetMinSize(double width, double height)
        {
            MinWidth = width;
            MinHeight = height;
        }

        /// <summary>
        /// A size that is not a number (an unsized view) leaves the window sizing to its content.
        /// </summary>
        public void SetSize(double width, double height)
        {
            if (double.IsNaN(width) || double.IsNaN(height))
            {
                SizeToContent = SizeToContent.WidthAndHeight;
                return;
            }
            SizeToContent = SizeToContent.Manual;
            Width = System.Math.Max(width, MinWidth);
            Height = System.Math.Max(height, MinHeight);
        }

        /// <summary>
        /// Centres the window over its owner, or over the work area when it has none.
        /// </summary>
        public void Center()
        {
            Rect area = Owner != null && Owner.IsLoaded
                ? new Rect(Owner.Left, Owner.Top, Owner.ActualWidth, Owner.ActualHeight)
                : SystemParameters.WorkArea;
            double width = double.IsNaN(Width) ? ActualWidth : Width;
            double height = double.IsNaN(Height) ? ActualHeight : Height;
            Left = area.Left + (area.Width - width) / 2;
            Top = area.Top + (area.Height - height) / 2;
        }

        /// <summary>
        /// Shows a view in a modal dialog with the given title and returns the dialog's result.
        /// </summary>
        public static bool? ShowDialog(object content, Window owner, string title)
        {
            var dialog = new Dialog { Owner = owner, Content = content, ShowInTaskbar = false };
            dialog.SetTitle(title);
            dialog.SizeToContent = SizeToContent.WidthAndHeight;
            return dialog.ShowDialog();
        }
    }

    /// <summary>
    /// A small tool window for the property editors, opened at a given screen point.
    /// </summary>
    public static class SmallDialog
    {
        public static bool? ShowDialog(FrameworkElement content, Window owner, string title, WindowStartupLocation location, Point position)
        {
            var dialog = new Dialog
            {
                Owner = owner,
                Content = content,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Left = position.X,
                Top = position.Y
            };
            dialog.SetTitle(title);
            if (location != WindowStartupLocation.Manual && (position.X < 0 || position.Y < 0))
                dialog.WindowStartupLocation = location;
            return dialog.ShowDialog();
        }
    }
}
