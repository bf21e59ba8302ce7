/*
 * A self-contained message box. Show builds a TaskDialog, presets Result to the cancel answer and
 * hosts the dialog in a modal tool window. OnApplyTemplate fills the template's button panel with
 * one button per answer of the Buttons set. Every path that ends the dialog (a button through
 * CloseCommand, or Escape) goes through Close, which stores Result and closes the hosting window.
 * Show then returns Result, so closing the window by its title bar still yields the preset answer.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Message box of the application: a header, the message (Content), details that the expand
    /// button shows or hides, and a row of buttons for the chosen TaskDialogButton set. A button
    /// sets Result and closes the window; the close button and Escape give Cancel (No for a
    /// yes/no question). Its look is the TaskDialog style of TaskDialogControl.xaml, whose text
    /// templates the template selectors there pick.
    /// </summary>
    [TemplatePart(Name = "PART_Buttons", Type = typeof(Panel))]
    public class TaskDialog : HeaderedContentControl
    {
        public static readonly DependencyProperty DetailProperty =
            DependencyProperty.Register("Detail", typeof(object), typeof(TaskDialog), new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(TaskDialog), new UIPropertyMetadata(false));

        /// <summary>
        /// Created for each instance in the constructor: a reference default in metadata would be
        /// one object shared by every dialog.
        /// </summary>
        public static readonly DependencyProperty ToggleButtonTextsProperty =
            DependencyProperty.Register("ToggleButtonTexts", typeof(TaskDialogToggleButtonTexts), typeof(TaskDialog), new UIPropertyMetadata(null));

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(TaskDialogIcon), typeof(TaskDialog), new UIPropertyMetadata(TaskDialogIcon.None));

        /// <summary>
        /// Ends the dialog with the TaskDialogResult given as the parameter.
        /// </summary>
        public static readonly RoutedCommand CloseCommand = new RoutedCommand("Close", typeof(TaskDialog));

        static TaskDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TaskDialog), new FrameworkPropertyMetadata(typeof(TaskDialog)));
        }

        public TaskDialog()
        {
            ToggleButtonTexts = new TaskDialogToggleButtonTexts();
            // The buttons sit inside the dialog, so their CloseCommand routes up to this binding.
            // A parameter that is not a TaskDialogResult ends the dialog with CancelResult.
            CommandBindings.Add(new CommandBinding(CloseCommand, (s, e) => Close(e.Parameter is TaskDialogResult r ? r : CancelResult)));
        }

        public object Detail
        {
            get { return GetValue(DetailProperty); }
            set { SetValue(DetailProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public TaskDialogToggleButtonTexts ToggleButtonTexts
        {
            get { return (TaskDialogToggleButtonTexts)GetValue(ToggleButtonTextsProperty); }
            set { SetValue(ToggleButtonTextsProperty, value); }
        }

        public TaskDialogIcon Icon
        {
            get { return (TaskDialogIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Read by OnApplyTemplate and CancelResult, so it must be set before the template is
        /// applied; Show sets it in the initializer, before the window opens.
        /// </summary>
        public TaskDialogButton Buttons { get; set; } = TaskDialogButton.Ok;

        /// <summary>
        /// Show presets this to CancelResult, since a window closed by its own close button never
        /// passes through Close.
        /// </summary>
        public TaskDialogResult Result { get; private set; }

        /// <summary>
        /// What closing without a button gives.
        /// </summary>
        private TaskDialogResult CancelResult
        {
            // Ok gives Ok, YesNo gives No, and OkCancel, YesNoCancel or any other value gives
            // Cancel.
            get { return Buttons == TaskDialogButton.YesNo ? TaskDialogResult.No : Buttons == TaskDialogButton.Ok ? TaskDialogResult.Ok : TaskDialogResult.Cancel; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var panel = GetTemplateChild("PART_Buttons") as Panel;
            if (panel == null)
                return;
            // Clearing leaves the panel holding only the buttons built here.
            panel.Children.Clear();
            // The first button of each set is the default, so Enter gives Ok or Yes. A Buttons
            // value outside these four cases leaves the panel empty.
            switch (Buttons)
            {
                case TaskDialogButton.Ok:
                    AddButton(panel, SytarexDictionary.OK, TaskDialogResult.Ok, true);
                    break;
                case TaskDialogButton.OkCancel:
                    AddButton(panel, SytarexDictionary.OK, TaskDialogResult.Ok, true);
                    AddButton(panel, SytarexDictionary.Cancel, TaskDialogResult.Cancel, false);
                    break;
                case TaskDialogButton.YesNo:
                    AddButton(panel, SytarexDictionary.Yes, TaskDialogResult.Yes, true);
                    AddButton(panel, SytarexDictionary.No, TaskDialogResult.No, false);
                    break;
                case TaskDialogButton.YesNoCancel:
                    AddButton(panel, SytarexDictionary.Yes, TaskDialogResult.Yes, true);
                    AddButton(panel, SytarexDictionary.No, TaskDialogResult.No, false);
                    AddButton(panel, SytarexDictionary.Cancel, TaskDialogResult.Cancel, false);
                    break;
            }
        }

        private static void AddButton(Panel panel, string text, TaskDialogResult result, bool isDefault)
        {
            // Each button runs CloseCommand with its answer as the parameter, which the
            // constructor's binding turns into Close.
            panel.Children.Add(new System.Windows.Controls.Button
            {
                Content = text,
                MinWidth = 75,
                Margin = new Thickness(4, 0, 0, 0),
                IsDefault = isDefault,
                Command = CloseCommand,
                CommandParameter = result
            });
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape reaches this handler only while focus is inside the dialog; with YesNo it
            // closes with No.
            base.OnKeyDown(e);
            if (e.Key == Key.Escape)
            {
                Close(CancelResult);
                e.Handled = true;
            }
        }

        private void Close(TaskDialogResult result)
        {
            Result = result;
            // Outside a window only Result is set and nothing closes.
            Window.GetWindow(this)?.Close();
        }

        /// <summary>
        /// Asks a yes/no question over the owner window and waits for the answer.
        /// </summary>
        public static TaskDialogResult Show(Window owner, string header, string content, string detail)
        {
            // This shortest form always asks a question: YesNo buttons with the question icon.
            return Show(owner, header, content, detail, TaskDialogButton.YesNo, TaskDialogIcon.Question);
        }

        public static TaskDialogResult Show(Window owner, string header, string content, string detail, TaskDialogButton buttons, TaskDialogIcon icon)
        {
            // The header doubles as the window title.
            return Show(owner, header, header, content, detail, buttons, icon);
        }

        /// <summary>
        /// The same with a window title of its own above the header.
        /// </summary>
        public static TaskDialogResult Show(Window owner, string title, string header, string content, string detail, TaskDialogButton buttons, TaskDialogIcon icon)
        {
            // An empty or null detail is stored as null rather than an empty string.
            var dialog = new TaskDialog
            {
                Header = header,
                Content = content,
                Detail = string.IsNullOrEmpty(detail) ? null : detail,
                Buttons = buttons,
                Icon = icon
            };
            dialog.Result = dialog.CancelResult;
            var window = new Window
            {
                Owner = owner,
                Title = title,
                Content = dialog,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.ToolWindow,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner
            };
            // ShowDialog blocks until the window closes, so Result is read only after the answer
            // has been given.
            window.ShowDialog();
            return dialog.Result;
        }
    }
}
