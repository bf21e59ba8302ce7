/*
 * Wraps a TimeSpinner named TimeValue and a revert button named btnRevertToDefault inside a
 * border, and passes the wrapper's own dependency properties down to those two parts. Properties
 * typed as binding lists take effect only when they hold exactly one Binding, which is then set on
 * the matching inner property through FillBinding. Any other content clears that inner property,
 * so it falls back to its own default or style. Plain values such as Minimum or ShowSeconds are
 * copied straight onto the spinner. InGrid and keyboard focus together decide the border and
 * background look, and OnApplyTemplate applies CanEdit and that look again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
 
namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Interaction logic for TimeSpinnerWithDefault.xaml
    /// </summary>
    public partial class TimeSpinnerWithDefault : UserControl
    {
        /// <summary>
        /// Registered as object so the value can be a one-item binding list from markup or an
        /// ICommand set through the CLR wrapper.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(object), typeof(TimeSpinnerWithDefault), new PropertyMetadata(null, CommandChanged));
        /// <summary>
        /// The getter returns null when the stored value is a binding list rather than an ICommand,
        /// so reading Command does not show what markup supplied.
        /// </summary>
        public ICommand Command
        {
            get { return GetValue(CommandProperty) as ICommand; }
            set { SetValue(CommandProperty, value); }
        }

        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault ctrl = d as TimeSpinnerWithDefault;
            if (ctrl == null)
            {
                return;
            }

            // A list with exactly one binding, or an ICommand, is used; null, an empty list or
            // several bindings all count as no command.
            List<Binding> bindingList = e.NewValue as List<Binding>;
            ICommand command = e.NewValue as ICommand;
            Binding actualBinding = null;
            if (bindingList != null && bindingList.Count == 1)
            {
                actualBinding = bindingList[0];
            }

            // Visibility and wiring are both decided from the same two results. For example, a
            // list holding two bindings yields neither a binding nor a command, so the button
            // collapses and its Command is cleared.
            if (actualBinding != null || command != null)
            {
                ctrl.btnRevertToDefault.Visibility = Visibility.Visible;
            }
            else
            {
                ctrl.btnRevertToDefault.Visibility = Visibility.Collapsed;
            }
            // With no binding or command the button's Command is left unbound, and the button
            // stays collapsed.
            if (actualBinding != null)
            {
                // With no explicit source, this binding resolves against the button's DataContext,
                // so its path must make sense from the button's position inside this control.
                ctrl.btnRevertToDefault.SetBinding(Button.CommandProperty, actualBinding);
            }
            else if (command != null)
            {
                ctrl.btnRevertToDefault.Command = command;
            }
            else
            {
                // ClearValue removes a binding as well as a local value, so going from a binding
                // list to nothing leaves no earlier command attached to the button.
                ctrl.btnRevertToDefault.ClearValue(Button.CommandProperty);
            }
        }

        /// <summary>
        /// Unlike Command, only a one-item binding list counts here. A plain object value, even a
        /// non-null one, clears the button's CommandParameter instead of being passed on.
        /// </summary>
        public static readonly DependencyProperty CommandParamsProperty = DependencyProperty.Register("CommandParams", typeof(object), typeof(TimeSpinnerWithDefault), new PropertyMetadata(null, CommandParamsChanged));
        public object CommandParams
        {
            get { return GetValue(CommandParamsProperty); }
            set { SetValue(CommandParamsProperty, value); }
        }

        private static void CommandParamsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault ctrl = d as TimeSpinnerWithDefault;
            if (ctrl == null)
            {
                return;
            }

            List<Binding> bindingList = e.NewValue as List<Binding>;
            Binding actualBinding = null;
            if (bindingList != null && bindingList.Count == 1)
            {
                actualBinding = bindingList[0];
            }
            if (actualBinding != null)
            {
                ctrl.btnRevertToDefault.SetBinding(Button.CommandParameterProperty, actualBinding);
            }
            else
            {
                ctrl.btnRevertToDefault.ClearValue(Button.CommandParameterProperty);
            }
        }

        public static readonly DependencyProperty CanEditProperty =
                DependencyProperty.Register("CanEdit", typeof(bool), typeof(TimeSpinnerWithDefault), new UIPropertyMetadata(true, OnCanEditChanged));

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        /// <summary>
        /// Copies the new value onto the spinner. OnApplyTemplate copies CanEdit again, so the
        /// spinner also receives the default of true, which never triggers this callback.
        /// </summary>
        private static void OnCanEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault ctrl = d as TimeSpinnerWithDefault;
            if (ctrl.TimeValue != null)
            {
                ctrl.TimeValue.CanEdit = ctrl.CanEdit;
            }
        }

        /// <summary>
        /// Expected to hold exactly one Binding, which is bound to the spinner's Validation
        /// property. A null list, an empty list or a list with several items clears that property.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty =
               DependencyProperty.Register("Validation", typeof(List<Binding>), typeof(TimeSpinnerWithDefault), new UIPropertyMetadata(null, OnValidationChanged));

        public List<Binding> Validation
        {
            get { return (List<Binding>)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }

        private static void OnValidationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault ctrl = d as TimeSpinnerWithDefault;
            List<Binding> bindingList = e.NewValue as List<Binding>;
            Binding actualBinding = null;
            if (bindingList != null && bindingList.Count == 1)
            {
                actualBinding = bindingList[0];
            }
            ctrl.FillBinding(TimeSpinner.ValidationProperty, actualBinding);
        }

        /// <summary>
        /// Copied to the spinner as a plain string rather than through a binding. The default empty
        /// string is never pushed, because the callback runs only when the value changes.
        /// </summary>
        public static readonly DependencyProperty ValidationPathProperty =
              DependencyProperty.Register("ValidationPath", typeof(string), typeof(TimeSpinnerWithDefault), new UIPropertyMetadata(string.Empty, OnValidationPathChanged));

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }

        private static void OnValidationPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault ctrl = d as TimeSpinnerWithDefault;
            ctrl.TimeValue.ValidationPath = e.NewValue as string;
        }

        /// <summary>
        /// The spinner's Value is driven only through a binding supplied here as a one-item list.
        /// Setting a list with zero or several items clears whatever the spinner held.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
              DependencyProperty.Register("Value", typeof(List<Binding>), typeof(TimeSpinnerWithDefault), new UIPropertyMetadata(null, OnValueChanged));

        public List<Binding> Value
        {
            get { return (List<Binding>)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault ctrl = d as TimeSpinnerWithDefault;
            List<Binding> bindingList = e.NewValue as List<Binding>;
            Binding actualBinding = null;
            if (bindingList != null && bindingList.Count == 1)
            {
                actualBinding = bindingList[0];
            }
            ctrl.FillBinding(TimeSpinner.ValueProperty, actualBinding);
        }

        /// <summary>
        /// The stored values here are bool or int, so the handlers below pass a plain value straight
        /// to the matching spinner property and use FillBinding only for a binding.
        /// </summary>
        public static readonly DependencyProperty TimeLengthProperty = DependencyProperty.Register("TimeLength", typeof(bool), typeof(TimeSpinnerWithDefault), new PropertyMetadata(true, OnTimeLengthChanged));
        public bool TimeLength
        {
            get { return (bool) GetValue(TimeLengthProperty); }
            set { SetValue(TimeLengthProperty, value); }
        }

        private static void OnTimeLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault c = d as TimeSpinnerWithDefault;
            Binding b = e.NewValue as Binding;
            if (b != null)
            {
                c.FillBinding(TimeSpinner.TimeLengthProperty, b);
            }
            else
            {
                // SetValue with the boxed value sets a local value on the spinner, which takes
                // precedence over any style value there.
                c.TimeValue.SetValue(TimeSpinner.TimeLengthProperty, e.NewValue);
            }
        }

        /// <summary>
        /// The default of 0 stays on this control and reaches the spinner only when Minimum is
        /// changed, because the callback does not run for defaults.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
               DependencyProperty.Register("Minimum", typeof(int), typeof(TimeSpinnerWithDefault), new PropertyMetadata(0, OnMinimumChanged));
        public int Minimum
        {
            get { return (int) GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault c = d as TimeSpinnerWithDefault;
            Binding b = e.NewValue as Binding;
            if (b != null)
            {
                c.FillBinding(TimeSpinner.MinValueProperty, b);
            }
            else
            {
                c.TimeValue.SetValue(TimeSpinner.MinValueProperty, e.NewValue);
            }
        }

        /// <summary>
        /// 24*60*60 evaluates to 86400. As with Minimum, this default is not copied to the spinner
        /// unless the property is changed.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
               DependencyProperty.Register("Maximum", typeof(int), typeof(TimeSpinnerWithDefault), new PropertyMetadata(24*60*60, OnMaximumChanged));
        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault c = d as TimeSpinnerWithDefault;
            Binding b = e.NewValue as Binding;
            if (b != null)
            {
                c.FillBinding(TimeSpinner.MaxValueProperty, b);
            }
            else
            {
                c.TimeValue.SetValue(TimeSpinner.MaxValueProperty, e.NewValue);
            }
        }

        public static readonly DependencyProperty ShowSecondsProperty = DependencyProperty.Register("ShowSeconds", typeof(bool), typeof(TimeSpinnerWithDefault), new PropertyMetadata(true, OnShowSecondsChanged));
        public bool ShowSeconds
        {
            get { return (bool)GetValue(ShowSecondsProperty); }
            set { SetValue(ShowSecondsProperty, value); }
        }

        /// <summary>
        /// Same pattern as Minimum and Maximum: a Binding is bound onto the spinner, and any other
        /// value is set directly on it.
        /// </summary>
        private static void OnShowSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpinnerWithDefault c = d as TimeSpinnerWithDefault;
            Binding b = e.NewValue as Binding;
            if (b != null)
            {
                c.FillBinding(TimeSpinner.ShowSecondsProperty, b);
            }
            else
            {
                c.TimeValue.SetValue(TimeSpinner.ShowSecondsProperty, e.NewValue);
            }
        }
        
        /// <summary>
        /// Binds or clears one spinner property. Callers reset a property by passing a null
        /// binding, and a null property makes the call do nothing. Clearing removes both a binding
        /// and a local value, so the spinner's own default or style applies again.
        /// </summary>
        private void FillBinding(DependencyProperty numericProperty, Binding binding)
        {
            if (binding != null)
            {
                if (numericProperty != null)
                {
                    this.TimeValue.SetBinding(numericProperty, binding);
                }
            }
            else
            {
                if (numericProperty != null)
                {
                    this.TimeValue.ClearValue(numericProperty);
                }
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// The default of false gives the bordered white look. Setting true switches to a
        /// borderless, transparent, auto-sized look.
        /// </summary>
        public static readonly DependencyProperty InGridProperty =
              DependencyProperty.Register("InGrid", typeof(bool), typeof(TimeSpinnerWithDefault), new UIPropertyMetadata(false, OnInGridChanged));
        public bool InGrid
        {
            get { return (bool)GetValue(InGridProperty); }
            set { SetValue(InGridProperty, value); }
        }

        private static void OnInGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TimeSpinnerWithDefault).UpdateDisplay();
        }

        /// <summary>
        /// Called from OnInGridChanged and from OnApplyTemplate, so the look follows InGrid whether
        /// it is set before or after the template is applied.
        /// </summary>
        private void UpdateDisplay()
        {
            if (this.InGrid)
            {
                this.Focusable = true;
                border.BorderThickness = new Thickness(0);
                border.Background = Brushes.Transparent;
                // NaN means Auto in WPF layout, so any fixed size is dropped and the control sizes
                // to the space its container gives it.
                this.Height = Double.NaN;
                this.Width = Double.NaN;
                TimeValue.Background = Brushes.Transparent;
                // Moves keyboard focus into the spinner when focus is granted, which runs
                // OnIsKeyboardFocusWithinChanged and turns both backgrounds white.
                TimeValue.Focus();
            }
            else
            {
                // This branch sets only the border and backgrounds. Focusable, Height and Width
                // keep whatever the grid branch or markup gave them.
                border.BorderThickness = new Thickness(1);
                border.Background = Brushes.White;
                TimeValue.Background = Brushes.White;
            }
        }

        public TimeSpinnerWithDefault()
        {
            InitializeComponent();
            // Fixed to left-to-right, so the time fields keep their order even inside a
            // right-to-left layout.
            this.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            TimeValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;            
            // Starts hidden; it becomes visible only when a single Command binding or a command is supplied.
            btnRevertToDefault.Visibility = System.Windows.Visibility.Collapsed;
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Any left click that reaches this handler moves focus into the spinner, including
            // clicks that land on the border around it.
            TimeValue.Focus();
        }

        /// <summary>
        /// While focus is inside, both parts are always white. When focus leaves, the spinner turns
        /// transparent, and the border turns transparent only when InGrid is true. For example,
        /// with InGrid false the border stays white and the transparent spinner shows it through,
        /// so the control still looks white.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (this.IsKeyboardFocusWithin)
            {
                border.Background = Brushes.White;
                TimeValue.Background = Brushes.White;
            }
            else
            {
                if (InGrid)
                {
                    border.Background = Brushes.Transparent;
                }
                else
                {
                    border.Background = Brushes.White;
                }
                TimeValue.Background = Brushes.Transparent;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Pushes the current CanEdit value, including its unchanged default, before the look
            // is refreshed.
            TimeValue.CanEdit = CanEdit;
            
            UpdateDisplay();
        }

        private void NumericValue_GotFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
