/*
 * Shows a text link that runs Command with CommandParams when clicked, and underlines the text
 * while the pointer is over it. The control subscribes to the current command's CanExecuteChanged
 * and moves that handler whenever Command is replaced. It enables the text at full opacity or
 * disables it at half opacity to match CanExecute. Its own IsEnabled picks a white or white-smoke
 * background.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using SYTAREX.Resources;

namespace SYTAREX.UI.Controls
{
    public partial class OpenLink : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty LinkTextProperty = DependencyProperty.Register(
            "LinkText",
            typeof(string),
            typeof(OpenLink),
            new UIPropertyMetadata(String.Empty)
            );

        public string LinkText
        {
            get { return (string)GetValue(LinkTextProperty); }
            set { SetValue(LinkTextProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
                    "Command",
                    typeof(ICommand),
                    typeof(OpenLink),
                    new UIPropertyMetadata(null, OnCommandChanged)
                );

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandParamsProperty = DependencyProperty.Register(
                    "CommandParams",
                    typeof(object),
                    typeof(OpenLink),
                    new UIPropertyMetadata(null)
                 );

        public object CommandParams
        {
            get { return GetValue(CommandParamsProperty); }
            set { SetValue(CommandParamsProperty, value); }
        }

        /// <summary>
        /// Unhooking the old command first stops a replaced command from still driving the link's
        /// state. Setting Command to null only unhooks, and the text keeps its last enabled state.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OpenLink openLink = d as OpenLink;
            if (openLink == null)
            {
                return;
            }

            ICommand oldCommand = e.OldValue as ICommand;
            if (oldCommand != null)
            {
                openLink.RemoveCommandCanExecuteChanged(oldCommand);
            }

            ICommand newCommand = e.NewValue as ICommand;
            if (newCommand != null)
            {
                openLink.AddCommandCanExecuteChanged();
            }
        }

        /// <summary>
        /// Reads this.Command, which already holds the new value inside the change callback, and
        /// evaluates CanExecute at once so the state is right before any event fires. CanExecute
        /// sees CommandParams as it is at that moment; changing CommandParams alone does not
        /// re-evaluate it.
        /// </summary>
        private void AddCommandCanExecuteChanged()
        {
            if (this.Command != null)
            {
                this.Command.CanExecuteChanged += new EventHandler(Command_CanExecuteChanged);

                if (this.Command.CanExecute(CommandParams))
                {
                    this.txtLink.IsEnabled = true;
                    this.txtLink.Opacity = 1.0;
                }
                else
                {
                    this.txtLink.IsEnabled = false;
                    this.txtLink.Opacity = 0.5;
                }
            }
        }

        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            if (this.Command == null)
            {
                return;
            }
            if (this.Command.CanExecute(CommandParams))
            {
                this.txtLink.IsEnabled = true;
                this.txtLink.Opacity = 1.0;
            }
            else
            {
                this.txtLink.IsEnabled = false;
                this.txtLink.Opacity = 0.5;
            }
        }

        private void RemoveCommandCanExecuteChanged(ICommand cmd)
        {
            if (cmd != null)
            {
                // A new delegate instance still removes the earlier subscription, because delegate
                // equality compares the target and the method.
                cmd.CanExecuteChanged -= new EventHandler(Command_CanExecuteChanged);
            }
        }
        #endregion

        public OpenLink()
        {
            InitializeComponent();
            this.VerticalContentAlignment = VerticalAlignment.Center;
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(OpenLink_IsEnabledChanged);
        }

        /// <summary>
        /// Follows the control's own IsEnabled, which is separate from the command-driven state of
        /// txtLink.
        /// </summary>
        private void OpenLink_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsEnabled)
            {
                this.Background = Brushes.White;
            }
            else
            {
                this.Background = Brushes.WhiteSmoke;
            }
        }

        private void txtLink_MouseEnter(object sender, MouseEventArgs e)
        {
            this.txtLink.TextDecorations = TextDecorations.Underline;
        }

        private void txtLink_MouseLeave(object sender, MouseEventArgs e)
        {
            this.txtLink.TextDecorations = null;
        }

        private void txtLink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // CanExecute is checked again at click time, so the command runs only if it accepts
            // the current CommandParams.
            if (Command != null)
            {
                if (this.Command.CanExecute(CommandParams))
                {
                    this.Command.Execute(CommandParams);
                }
            }
        }
    }
}
