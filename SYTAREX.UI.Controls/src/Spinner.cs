namespace SYTAREX.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.UI.Controls.Validation;

    /// <summary>
    /// Spinner
    /// </summary>
    public class Spinner : Control, IValidationUIElement
    {
        /// <summary>
        /// Numeric text control
        /// </summary>
        private NumericTextBox numericTextBox;

        /// <summary>
        /// Up button
        /// </summary>
        private RepeatButton upButton;

        /// <summary>
        /// Down button
        /// </summary>
        private RepeatButton downButton;

        /// <summary>
        /// Validation Helper
        /// </summary>
        private ValidationHelper validationHelper;

        /// <summary>
        /// Validation DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ValidationProperty;

        /// <summary>
        /// Validation path DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ValidationPathProperty;

        /// <summary>
        /// show disable state DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ShowDisableStatusProperty;

        /// <summary>
        /// Value DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// ShowLoading DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ShowLoadingProperty;

        /// <summary>
        /// assembly name
        /// </summary>
        private static string assemblyName;

        /// <summary>
        /// Increment DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IncrementProperty;

        /// <summary>
        /// MaxValue DependencyProperty
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty;

        /// <summary>
        /// MinValue DependencyProperty
        /// </summary>
        public static readonly DependencyProperty MinValueProperty;

        /// <summary>
        /// CanEdit DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CanEditProperty;

        /// <summary>
        /// show waiting image
        /// </summary>
        private AnimatedGif imgPleaseWait;

        /// <summary>
        /// spinner push key timer
        /// </summary>
        private DispatcherTimer pushKeyTimer;

        /// <summary>
        /// Validation inherits, so a value set on a parent reaches every Spinner below it.
        /// </summary>
        public IValidation Validation
        {
            get { return this.GetValue(Spinner.ValidationProperty) as IValidation; }
            set { this.SetValue(Spinner.ValidationProperty, value); }
        }

        /// <summary>
        /// validation coerce value
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="value">value</param>
        /// <returns>the value</returns>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            Spinner spinnerSender = sender as Spinner;
            // The coerce callback serves as a hook that runs on every Validation assignment, and
            // the value is returned unchanged. Before the control has been laid out (ActualWidth
            // 0), validation is run again on Loaded. The -= before += keeps at most one Loaded
            // subscription however often this runs.
            if (spinnerSender.ActualWidth == 0)
            {
                spinnerSender.Loaded -= Spinner_Loaded;
                spinnerSender.Loaded += Spinner_Loaded;
            }

            spinnerSender.validationHelper.HandleValidation(value as IValidation);
            return value;
        }

        /// <summary>
        /// Handles the Loaded
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private static void Spinner_Loaded(object sender, RoutedEventArgs e)
        {
            Spinner s = sender as Spinner;
            s.validationHelper.HandleValidation(s.Validation);
            // One-shot: the handler removes itself after the first Loaded.
            s.Loaded -= Spinner_Loaded;
        }

        /// <summary>
        /// validation property changed event for UIElement
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">the changed argument</param>
        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // stub function for Control
        }

        /// <summary>
        /// Gets Value
        /// </summary>
        public double? Value
        {
            get
            {
                return (double?)this.GetValue(Spinner.ValueProperty);
            }

            set
            {
                // The setter skips equal values. Bindings and SetValue calls bypass this setter,
                // so OnValuePropertyChanged also pushes the value into the text box.
                double? tmpValue = (double?)this.GetValue(Spinner.ValueProperty);
                if (tmpValue != value)
                {
                    this.SetValue(Spinner.ValueProperty, value);
                    if (this.numericTextBox != null)
                    {
                        this.numericTextBox.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// On value changed
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">the changed argument</param>
        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var spinner = sender as Spinner;
            if (spinner.numericTextBox != null)
            {
                spinner.numericTextBox.Value = (double?)e.NewValue;
            }
        }

        /// <summary>
        /// static constructor
        /// </summary>
        static Spinner()
        {
            Spinner.ValidationProperty = DependencyProperty.Register("Validation", typeof(IValidation), typeof(Spinner), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, ValidationPropertyChanged, ValidationCoerceValueCallback));
            Spinner.ValidationPathProperty = DependencyProperty.Register("ValidationPath", typeof(string), typeof(Spinner), new UIPropertyMetadata(null, ValidationPathPropertyChanged));
            Spinner.ShowDisableStatusProperty = DependencyProperty.Register("ShowDisableStatus", typeof(bool), typeof(Spinner), new UIPropertyMetadata(true));

            // The default is 0.0, not null. The binding is two-way by default, and Inherits lets
            // descendants pick up the value. Nothing coerces Value into MinValue..MaxValue, so
            // typed or bound values are not clamped here.
            Spinner.ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(Spinner), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));
            Spinner.ShowLoadingProperty = DependencyProperty.Register("ShowLoading", typeof(bool), typeof(Spinner), new PropertyMetadata(false, OnShowLoadingChanged));
            // The step defaults to 1. The limits default to the full double range, so no clamping
            // happens until they are set.
            Spinner.IncrementProperty = DependencyProperty.Register("Increment", typeof(double), typeof(Spinner), new UIPropertyMetadata(1.0));
            Spinner.MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(Spinner), new UIPropertyMetadata(double.MaxValue, OnMaxValuePropertyChanged));
            Spinner.MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(Spinner), new UIPropertyMetadata(double.MinValue, OnMinValuePropertyChanged));
            Spinner.CanEditProperty = DependencyProperty.Register("CanEdit", typeof(bool), typeof(Spinner), new UIPropertyMetadata(true, OnCanEditPropertyChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Spinner), new FrameworkPropertyMetadata(typeof(Spinner)));

            Spinner.assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        }

        /// <summary>
        /// On show waiting image changed
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">the changed argument</param>
        private static void OnShowLoadingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var spinner = sender as Spinner;
            if (spinner.imgPleaseWait == null)
            {
                return;
            }

            if (spinner.ShowLoading)
            {
                spinner.imgPleaseWait.Image = "loading.gif";
                // A ShowLoading change made before the template is applied returns early above and
                // has no effect.
                spinner.imgPleaseWait.Visibility = Visibility.Visible;
            }
            else
            {
                spinner.imgPleaseWait.Visibility = Visibility.Collapsed;
                spinner.imgPleaseWait.Image = null;
            }
        }

        /// <summary>
        /// Gets or sets Increment
        /// </summary>
        public double Increment
        {
            get { return (double)this.GetValue(Spinner.IncrementProperty); }
            set { this.SetValue(Spinner.IncrementProperty, value); }
        }

        /// <summary>
        /// Gets or sets MaxValue
        /// </summary>
        public double MaxValue
        {
            get { return (double)this.GetValue(Spinner.MaxValueProperty); }
            set { this.SetValue(Spinner.MaxValueProperty, value); }
        }

        /// <summary>
        /// Change Max Value
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">the change argument</param>
        private static void OnMaxValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Spinner spinner = sender as Spinner;
            double maxValue = (double)e.NewValue;

            // Lowering the maximum below the current value pulls the value down, while raising it
            // never changes the value. A null value compares false and stays null.
            if (spinner.Value > maxValue)
            {
                spinner.Value = maxValue;
            }
        }

        /// <summary>
        /// Gets or sets MinValue
        /// </summary>
        public double MinValue
        {
            get { return (double)this.GetValue(Spinner.MinValueProperty); }
            set { this.SetValue(Spinner.MinValueProperty, value); }
        }

        /// <summary>
        /// Change MinValue
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">changed argument</param>
        private static void OnMinValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Spinner spinner = sender as Spinner;
            double minValue = (double)e.NewValue;

            // Raising the minimum above the current value pulls the value up. A null value stays
            // null.
            if (spinner.Value < minValue)
            {
                spinner.Value = minValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether CanEdit
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return (bool)this.GetValue(Spinner.CanEditProperty);
            }

            set
            {
                this.SetValue(Spinner.CanEditProperty, value);
            }
        }

        /// <summary>
        /// On CanEdit changed
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">the changed argument</param>
        private static void OnCanEditPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Not editable means both buttons are disabled and the text box is read-only. Any part
            // missing from the template is skipped.
            Spinner spinner = sender as Spinner;
            if (spinner.upButton != null)
            {
                spinner.upButton.IsEnabled = spinner.CanEdit;
            }

            if (spinner.downButton != null)
            {
                spinner.downButton.IsEnabled = spinner.CanEdit;
            }

            if (spinner.numericTextBox != null)
            {
                spinner.numericTextBox.IsReadOnly = !spinner.CanEdit;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Spinner"/> class.
        /// </summary>
        public Spinner()
        {
            // The helper must exist before Validation is first coerced, since the coerce callback
            // calls it with no null check. Validation inherits, so this can happen as soon as the
            // control joins a tree.
            this.validationHelper = new ValidationHelper(this, Spinner.ValueProperty);
            AllowDrop = false;
        }

        /// <summary>
        /// OnKeyboardFocusWithinChanged
        /// </summary>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            // Focus entering any part of the control moves it into the text box and selects all,
            // so typing replaces the number. Losing focus does nothing.
            bool hasfocus = Convert.ToBoolean(e.NewValue);
            if (this.numericTextBox != null)
            {
                if (hasfocus)
                {
                    this.numericTextBox.Focus();
                    this.numericTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Overrides OnApplyTemplate
        /// </summary>
        public override void OnApplyTemplate()
        {
            this.upButton = this.GetTemplateChild("PART_UpButton") as RepeatButton;
            if (this.upButton != null)
            {
                // The buttons take no focus, so clicking or holding them keeps keyboard focus in
                // the text box.
                this.upButton.Focusable = false;
                this.upButton.Click += this.upButton_Click;
            }

            this.downButton = this.GetTemplateChild("PART_DownButton") as RepeatButton;
            if (this.downButton != null)
            {
                this.downButton.Focusable = false;
                this.downButton.Click += this.downButton_Click;
            }

            this.numericTextBox = this.GetTemplateChild("PART_InternalTextBox") as NumericTextBox;
            if (this.numericTextBox != null)
            {
                this.numericTextBox.Value = this.Value;
                this.numericTextBox.ValueChanged += this.numericTextBox_ValueChanged;
                this.numericTextBox.PreviewKeyDown += this.numericTextBox_PreviewKeyDown;
                // Typed input is limited to 10 characters.
                this.numericTextBox.MaxLength = 10;
            }

            this.imgPleaseWait = this.GetTemplateChild("imgPleaseWait") as AnimatedGif;

            this.upButton.IsEnabled = this.CanEdit;
            this.downButton.IsEnabled = this.CanEdit;
            this.numericTextBox.IsReadOnly = !this.CanEdit;
            this.numericTextBox.CanEdit = this.CanEdit;

            // Forced left-to-right so an inherited right-to-left flow does not mirror the buttons
            // and digits.
            FlowDirection = System.Windows.FlowDirection.LeftToRight;
            base.OnApplyTemplate();
        }

        private void numericTextBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Handler of Cut or Paste Event, decide if the command can be executed.
        /// </summary>
        /// <param name="sender">hander</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string cmdTxt = ((RoutedUICommand)e.Command).Text;
            // When not editable, Cut and Paste are swallowed, recognised by the command's text.
            if (!this.CanEdit)
            {
                if (cmdTxt == "Cut" || cmdTxt == "Paste")
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handler for the paste event
        /// </summary>
        /// <param name="sender">hander</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        public static void OnPasteCommand(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handler of CanEecute for paste command, to decide can be excute or not.
        /// </summary>
        /// <param name="sender">hander</param>
        /// <param name="e">CanExecuteRoutedEventArgs</param>
        private void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!this.CanEdit)
            {
                // Paste is reported as unavailable while not editable. Otherwise the default
                // answer is left alone.
                e.CanExecute = false;
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "IsReadOnly")
            {
                if (this.upButton != null)
                {
                    // The parts are re-synced from CanEdit, not from the IsReadOnly value that
                    // changed.
                    this.upButton.IsEnabled = this.CanEdit;
                    this.downButton.IsEnabled = this.CanEdit;
                    this.numericTextBox.IsReadOnly = !this.CanEdit;
                }
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Processes the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>True if the key needs/should be processed - otherwise false.</returns>
        private bool ProcessKey(System.Windows.Input.Key key)
        {
            // A true return marks the key handled, which keeps it from the text box. When
            // editable, Up and Down step the value and every key still reaches the text box. When
            // not editable, only Tab, Return and Escape pass and all other keys are swallowed.
            if (this.CanEdit)
            {
                if (key == Key.Up && this.upButton != null)
                {
                    this.upButton_Click(this, new RoutedEventArgs());
                }

                if (key == Key.Down && this.downButton != null)
                {
                    this.downButton_Click(this, new RoutedEventArgs());
                }

                return false;
            }
            else
            {
                switch (key)
                {
                    case Key.Tab:
                    case Key.Return:
                    case Key.Escape:
                        return false;
                }
            }

            return true; // All other keys always need processing
        }

        /// <summary>
        /// Handles the PreviewKeyDown
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void numericTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This avoids a tab being inserted into textbox!
            if ((e.Key == Key.Tab) && ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift))
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                e.Handled = true;
                return;
            }

            e.Handled = this.ProcessKey(e.Key);
        }

        /// <summary>
        /// Push Key
        /// </summary>
        /// <param name="key">Key</param>
        internal void PushKey(Key key)
        {
            // delay the proccess
            this.pushKeyTimer = new DispatcherTimer(DispatcherPriority.Background);
            this.pushKeyTimer.Tag = key;
            this.pushKeyTimer.Interval = TimeSpan.FromMilliseconds(10);
            this.pushKeyTimer.Tick += this.PushKeyTimer_Tick;
            this.pushKeyTimer.Start();
        }

        /// <summary>
        /// Handles the Tick
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PushKeyTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            if (timer == null)
            {
                return;
            }

            Key key = (Key)timer.Tag;

            timer.Stop();
            timer.Tick -= this.PushKeyTimer_Tick;

            // The field is cleared only when it still refers to this timer, so a newer pending
            // timer is not lost.
            if (timer == this.pushKeyTimer)
            {
                this.pushKeyTimer = null;
            }

            if (!this.IsEnabled || !this.CanEdit)
            {
                return;
            }

            if (this.numericTextBox == null)
            {
                return;
            }

            this.numericTextBox.SelectAll();
            this.numericTextBox.Focus();

            // A digit key from the main row or the number pad replaces Value with that single
            // digit. For example, NumPad7 gives 7, and the result is not checked against MinValue
            // or MaxValue. Other keys only focus the box and select its text.
            int? numberKey = null;
            if (key >= Key.D0 && key <= Key.D9)
            {
                numberKey = key - Key.D0;
            }

            if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                numberKey = key - Key.NumPad0;
            }

            if (numberKey != null)
            {
                this.Value = (double?)numberKey;
            }
        }

        /// <summary>
        /// Handles the ValueChanged
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ValueChangedEventArgs"/> instance containing the event data.</param>
        private void numericTextBox_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The text box's number is copied into Value first, then ValueChanged is raised.
            // Handlers therefore already see the new Value.
            this.Value = numericTextBox.Value;
            this.OnValueChanged();
        }

        /// <summary>
        /// Handles the Click
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void downButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Value == null)
            {
                this.Value = 0;
            }

            // Null counts as 0 before stepping, and the result is floored at the minimum. For
            // example, Value 3, Increment 1, Min 2.5 gives 2, which becomes 2.5.
            double newValue = this.Value.GetValueOrDefault() - this.Increment;
            if (newValue >= (double)this.GetValue(Spinner.MinValueProperty))
            {
                this.Value = newValue;
            }
            else
            {
                this.Value = (double)this.GetValue(Spinner.MinValueProperty);
            }
        }

        /// <summary>
        /// Handles the Click
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void upButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Value == null)
            {
                this.Value = 0;
            }

            // Stepping up from below the minimum jumps straight to the minimum, then the result is
            // capped at the maximum. For example, Value -5, Increment 1, Min 0 gives -4, which
            // becomes 0. Value 9.5, Increment 1, Max 10 gives 10.5, which becomes 10.
            double newValue = this.Value.GetValueOrDefault() + this.Increment;
            if (newValue <= (double)this.GetValue(Spinner.MinValueProperty))
            {
                newValue = (double)this.GetValue(Spinner.MinValueProperty);
            }

            if (newValue <= (double)this.GetValue(Spinner.MaxValueProperty))
            {
                this.Value = newValue;
            }
            else
            {
                this.Value = (double)this.GetValue(Spinner.MaxValueProperty);
            }
        }

        /// <summary>
        /// value changed event
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// on value changed
        /// </summary>
        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                this.ValueChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets the validation errors
        /// </summary>
        public IList<string> ValidationErrors
        {
            get
            {
                return this.validationHelper.ValidationErrors;
            }
        }

        /// <summary>
        /// Gets or sets the path used to get the validation - the value will be inherited from the DataSource validation.
        /// </summary>
        public string ValidationPath
        {
            get
            {
                return (string)this.GetValue(Spinner.ValidationPathProperty);
            }

            set
            {
                this.SetValue(Spinner.ValidationPathProperty, value);
            }
        }

        /// <summary>
        /// ValidationPathBinding PropertyChanged
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Spinner spinner = sender as Spinner;

            if (spinner != null)
            {
                string newValue = e.NewValue as string;
                // The path is handed straight to the helper, and null is passed on as null.
                spinner.validationHelper.Path = newValue;
            }
        }

        /// <summary>
        /// Gets or sets the show disable status
        /// </summary>
        public bool ShowDisableStatus
        {
            get
            {
                return (bool)this.GetValue(Spinner.ShowDisableStatusProperty);
            }

            set
            {
                this.SetValue(Spinner.ShowDisableStatusProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ShowLoading
        /// </summary>
        public bool ShowLoading
        {
            get
            {
                return (bool)this.GetValue(Spinner.ShowLoadingProperty);
            }

            set
            {
                this.SetValue(Spinner.ShowLoadingProperty, value);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Null and NaN both render as an empty string. Other values use double.ToString in the
            // current culture.
            if (!this.Value.HasValue)
            {
                return string.Empty;
            }

            double value = this.Value.GetValueOrDefault();
            if (double.IsNaN(value))
            {
                return string.Empty;
            }

            return value.ToString();
        }
    }
}
