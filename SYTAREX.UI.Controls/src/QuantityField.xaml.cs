/*
 * Combines a numeric editor, a time spinner and a unit caption into one field that shows at most
 * one of the two editors, depending on DisplayType. Most settings arrive as a List<Binding>
 * holding one Binding. Each change callback hands that Binding to FillBinding, which binds or
 * clears the matching property on one or both inner editors. Focus, mouse clicks and forwarded
 * keys are redirected into the editor that is active. While keyboard focus is inside the field the
 * colours switch to FocusBackground and black text, and the field's own Foreground binding is
 * restored when focus leaves. InGrid switches between a bordered white look and a borderless
 * transparent one.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Threading;

namespace SYTAREX.UI.Controls
{
    public partial class QuantityField : UserControl
    {
        /// <summary>
        /// Applied to the border and to both editors while keyboard focus is anywhere inside the
        /// field; defaults to white.
        /// </summary>
        static public readonly DependencyProperty FocusBackgroundProperty = DependencyProperty.Register("FocusBackground", typeof(Brush), typeof(QuantityField), new UIPropertyMetadata(Brushes.White));
        static public readonly DependencyProperty CanEditProperty = DependencyProperty.Register("CanEdit", typeof(Boolean), typeof(QuantityField), new UIPropertyMetadata(true, OnCanEditChanged));
        /// <summary>
        /// Like the other List&lt;Binding&gt; properties, only a list with exactly one entry is
        /// used; null, empty or longer lists make the callback clear the target property instead of
        /// binding it.
        /// </summary>
        static public readonly DependencyProperty ValidationProperty = DependencyProperty.Register("Validation", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnValidationChanged));
        static public readonly DependencyProperty ValidationPathProperty = DependencyProperty.Register("ValidationPath", typeof(String), typeof(QuantityField), new UIPropertyMetadata(String.Empty, OnValidationPathChanged));
        static public readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnDecimalPlacesChanged));
        static public readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnUnitChanged));
        static public readonly DependencyProperty ValueVolumeProperty = DependencyProperty.Register("ValueVolume", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnValueVolumeChanged));
        static public readonly DependencyProperty ValueTimeProperty = DependencyProperty.Register("ValueTime", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnValueTimeChanged));
        static public readonly DependencyProperty MinimumTimeProperty = DependencyProperty.Register("MinimumTime", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnMinimumTimeChanged));
        static public readonly DependencyProperty MaximumTimeProperty = DependencyProperty.Register("MaximumTime", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnMaximumTimeChanged));
        static public readonly DependencyProperty MinimumQuantityProperty = DependencyProperty.Register("MinimumQuantity", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnMinimumQuantityChanged));
        static public readonly DependencyProperty MaximumQuantityProperty = DependencyProperty.Register("MaximumQuantity", typeof(List<Binding>), typeof(QuantityField), new UIPropertyMetadata(null, OnMaximumQuantityChanged));
        static public readonly DependencyProperty DisplayTypeProperty = DependencyProperty.Register("DisplayType", typeof(int), typeof(QuantityField), new UIPropertyMetadata(0, OnDisplayTypeChanged));
        static public readonly DependencyProperty InGridProperty = DependencyProperty.Register("InGrid", typeof(bool), typeof(QuantityField), new UIPropertyMetadata(false, OnInGridChanged));
        

        public Brush FocusBackground
        {
            get { return (Brush)GetValue(FocusBackgroundProperty); }
            set { SetValue(FocusBackgroundProperty, value); }
        }
        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }
        /// <summary>
        /// Forwards the new flag to each inner editor that exists; OnApplyTemplate copies CanEdit
        /// to the editors again.
        /// </summary>
        static void OnCanEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { 
            QuantityField q = d as QuantityField;

            if (q.NumericValue != null)
                q.NumericValue.CanEdit = q.CanEdit;

            if (q.TimeValue != null)
                q.TimeValue.CanEdit = q.CanEdit;
        }
        public List<Binding> Validation
        {
            get { return (List<Binding>)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }
        static void OnValidationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;
            Binding b = null;
            // The same Binding object is applied to the Validation property of both editors, so
            // both follow one source.
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];

            q.FillBinding(NumericTextBox.ValidationProperty, TimeSpinner.ValidationProperty, b);
        }
        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }
        static void OnValidationPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            // Unlike the binding-based properties, the path string is assigned directly to both
            // editors.
            q.NumericValue.ValidationPath = e.NewValue as string;
            q.TimeValue.ValidationPath = e.NewValue as string;
        }
        public List<Binding> DecimalPlaces
        {
            get { return (List<Binding>)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }
        static void OnDecimalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            Binding b = null;
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];

            // Only the numeric editor has decimal places; passing null as the time property makes
            // FillBinding skip the spinner.
            q.FillBinding(NumericTextBox.DecimalPlacesProperty, null, b);
        }
        public List<Binding> Unit
        {
            get { return (List<Binding>)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }
        static void OnUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;
            // Unlike the other list properties, a list without exactly one entry leaves the
            // current caption binding in place rather than clearing it.
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                q.UnitText.SetBinding(TextBlock.TextProperty, ((List<Binding>)e.NewValue)[0]);
        }
        public List<Binding> ValueVolume
        {
            get { return (List<Binding>)GetValue(ValueVolumeProperty); }
            set { SetValue(ValueVolumeProperty, value); }
        }
        static void OnValueVolumeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            Binding b = null;
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];

            // Binds the numeric editor only; ValueTime drives the spinner, and DisplayType decides
            // which of the two is shown.
            q.FillBinding(NumericTextBox.ValueProperty, null, b);
        }
        public List<Binding> ValueTime
        {
            get { return (List<Binding>)GetValue(ValueTimeProperty); }
            set { SetValue(ValueTimeProperty, value); }
        }
        static void OnValueTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            Binding b = null;
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];

            q.FillBinding(null, TimeSpinner.ValueProperty, b);
        }
        public List<Binding> MinimumTime
        {
            get { return (List<Binding>)GetValue(MinimumTimeProperty); }
            set { SetValue(MinimumTimeProperty, value); }
        }
        static void OnMinimumTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            Binding b = null;
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];

            // Sets only the spinner's lower bound, and MaximumTime below sets its upper bound in
            // the same way; the numeric editor is not touched.
            q.FillBinding(null, TimeSpinner.MinValueProperty, b);
        }
        public List<Binding> MaximumTime
        {
            get { return (List<Binding>)GetValue(MaximumTimeProperty); }
            set { SetValue(MaximumTimeProperty, value); }
        }
        static void OnMaximumTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            Binding b = null;
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];

            q.FillBinding(null, TimeSpinner.MaxValueProperty, b);
        }
        public List<Binding> MinimumQuantity
        {
            get { return (List<Binding>)GetValue(MinimumQuantityProperty); }
            set { SetValue(MinimumQuantityProperty, value); }
        }
        static void OnMinimumQuantityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            Binding b = null;
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];
        }
        public List<Binding> MaximumQuantity
        {
            get { return (List<Binding>)GetValue(MaximumQuantityProperty); }
            set { SetValue(MaximumQuantityProperty, value); }
        }
        static void OnMaximumQuantityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            Binding b = null;
            if (e.NewValue is List<Binding> && ((List<Binding>)e.NewValue).Count == 1)
                b = ((List<Binding>)e.NewValue)[0];
        }
        public int DisplayType
        {
            get { return (int)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }
        static void OnDisplayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuantityField q = d as QuantityField;

            // Only Time and Quantity show an editor; None, Unit and any other number hide both.
            // The callback does not run for the default 0, so a new field keeps the hidden state
            // set by the constructor until another value is assigned.
            switch (q.DisplayType)
            {
                case (int)QuantityDisplayType.Time:

                    q.NumericDisplay.Visibility = Visibility.Collapsed;
                    q.TimeValue.Visibility = Visibility.Visible;
                    break;
                case (int)QuantityDisplayType.Quantity:

                    q.NumericDisplay.Visibility = Visibility.Visible;
                    q.TimeValue.Visibility = Visibility.Collapsed;
                    break;

                default:
                    q.NumericDisplay.Visibility = Visibility.Collapsed;
                    q.TimeValue.Visibility = Visibility.Collapsed;
                    break;
            }

            // Re-applies the InGrid look after the switch.
            q.UpdateDisplay();
        }
        /// <summary>
        /// Delivery of the key waits for a 10 ms background-priority timer, so pending layout and
        /// focus work runs before the inner editor is focused. A second call before the tick
        /// stops and unhooks the earlier timer, then replaces the field.
        /// </summary>
        internal void PushKey(Key key)
        {
            if (pushKeyTimer != null)
            {
                pushKeyTimer.Stop();
                pushKeyTimer.Tick -= PushKeyTimer_Tick;
            }
            pushKeyTimer = new System.Windows.Threading.DispatcherTimer(DispatcherPriority.Background);
            pushKeyTimer.Tag = key;
            pushKeyTimer.Interval = TimeSpan.FromMilliseconds(10);
            pushKeyTimer.Tick += PushKeyTimer_Tick;
            pushKeyTimer.Start();
        }
        void PushKeyTimer_Tick(object sender, EventArgs e)
        {
            // A tick that arrives after the timer has been consumed finds the field null and does
            // nothing.
            if (pushKeyTimer == null)
                return;

            // The key is read from Tag before the timer is discarded; each timer delivers once and
            // is then stopped, unhooked and released.
            Key k = (Key)pushKeyTimer.Tag;
            pushKeyTimer.Stop();
            pushKeyTimer.Tick -= PushKeyTimer_Tick;
            pushKeyTimer = null;

            // A disabled or read-only field drops the key, and since the timer is already cleared
            // nothing retries it.
            if (!this.IsEnabled || !this.CanEdit)
                return;

            // Any DisplayType other than Time or Quantity also drops the key.
            switch (DisplayType)
            {
                case (int)QuantityDisplayType.Time:                                 {

                    TimeValue.Focus();
                    TimeValue.PushKey(k);
                    return;
                }
                case (int)QuantityDisplayType.Quantity:                             {

                    // The numeric text is focused and fully selected before the key is forwarded.
                    NumericValue.Focus();
                    NumericValue.SelectAll();
                    NumericValue.PushKey(k);
                    return;
                }
            }
        }
        /// <summary>
        /// Holds the one pending key-delivery timer; null when no key is waiting.
        /// </summary>
        System.Windows.Threading.DispatcherTimer pushKeyTimer;
        /// <summary>
        /// Binds or clears one property on each inner editor, and a null property skips that
        /// editor. With a null binding, ClearValue removes any local value or binding, so the
        /// editor property falls back to its own default. Example: OnValueTimeChanged passes (null,
        /// TimeSpinner.ValueProperty, b), which touches only the spinner.
        /// </summary>
        void FillBinding(DependencyProperty numericProperty, DependencyProperty timeProperty, Binding binding)
        {
            if (binding != null)
            {
                if (numericProperty != null)
                    NumericValue.SetBinding(numericProperty, binding);
                
                if (timeProperty != null)
                    TimeValue.SetBinding(timeProperty, binding);
            }
            else
            {
                if (numericProperty != null)
                    NumericValue.ClearValue(numericProperty);

                if (timeProperty != null)
                    TimeValue.ClearValue(timeProperty);
            }
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        public bool InGrid
        {
            get { return (bool)GetValue(InGridProperty); }
            set { SetValue(InGridProperty, value); }
        }
        static void OnInGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { (d as QuantityField).UpdateDisplay(); }
        /// <summary>
        /// Sets the look for the current InGrid value. The grid branch makes the field itself
        /// focusable, sizes it to its content by setting Height and Width to NaN, right-aligns the
        /// numeric display and hides the numeric editor's disabled styling. Called from the InGrid
        /// and DisplayType callbacks and from OnApplyTemplate.
        /// </summary>
        void UpdateDisplay()
        {
            if (this.InGrid)
            {
                this.Focusable = true;
                border.BorderThickness = new Thickness(0);
                border.Background = Brushes.Transparent;
                Height = double.NaN;
                Width = double.NaN;
                TimeValue.InGrid = this.InGrid;
                NumericDisplay.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                TimeValue.Background = Brushes.Transparent;
                NumericValue.Background = Brushes.Transparent;
                NumericValue.ShowDisableStatus = false;
                UnitColumn.Width = GridLength.Auto;

                NumericValue.ShowDisableStatus = false;
            }
            else
            {
                // The bordered branch restores the border, the white backgrounds and the disabled
                // styling, and leaves Focusable, Height, Width and alignment unchanged.
                border.BorderThickness = new Thickness(1);
                border.Background = Brushes.White;
                TimeValue.InGrid = this.InGrid;
                TimeValue.Background = Brushes.White;
                NumericValue.Background = Brushes.White;
                UnitColumn.Width = GridLength.Auto;
                NumericValue.ShowDisableStatus = true;
            }
        }
        public QuantityField()
        {
            InitializeComponent();

            // The field itself is always laid out left to right; only the time spinner follows a
            // right-to-left culture, chosen once here from the current culture.
            this.FlowDirection = FlowDirection.LeftToRight;

            NumericDisplay.HorizontalAlignment = HorizontalAlignment.Right;
            NumericValue.HorizontalAlignment = HorizontalAlignment.Right;
            TimeValue.HorizontalAlignment = HorizontalAlignment.Stretch;

            // Both editors start hidden until DisplayType is set to Time or Quantity.
            NumericDisplay.Visibility = Visibility.Collapsed;
            TimeValue.Visibility = Visibility.Collapsed;

            UnitColumn.Width = GridLength.Auto;

            if (CultureInfo.CurrentCulture.TextInfo.IsRightToLeft)
                TimeValue.FlowDirection = FlowDirection.RightToLeft;
            else
                TimeValue.FlowDirection = FlowDirection.LeftToRight;
        }
        protected override void OnGotFocus(RoutedEventArgs e)
		{
            base.OnGotFocus(e);

            // Keyboard focus that lands on the field itself is passed on to the active editor.
            switch (DisplayType)
            {
                case (int)QuantityDisplayType.Time:
                    {
                        if (TimeValue != null)
                            TimeValue.Focus();
                        
                        break;
                    }
                case (int)QuantityDisplayType.Quantity:
                    {
                        // IsVisible is false while the editor or any ancestor is collapsed, so a
                        // hidden numeric editor is left alone.
                        if (NumericValue.IsVisible)
                        {
                            NumericValue.SelectAll();
                            NumericValue.Focus();
                        }
                        break;
                    }
            }
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Runs for every DisplayType; the IsVisible check keeps a click from focusing a
            // numeric editor that is not shown.
            if (NumericValue.IsVisible)
            {
                NumericValue.Focus();
                NumericValue.SelectAll();
            }
        }
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);

            // The field's own Foreground binding, if there is one, is reused below to restore the
            // editors' text colour.
            BindingExpression b = GetBindingExpression(Control.ForegroundProperty);

            if (IsKeyboardFocusWithin)
            {
                // While focus is inside, both editors get FocusBackground and black text, and the
                // black replaces any Foreground binding they held.
                border.Background = FocusBackground;
                NumericValue.Background = FocusBackground;
                TimeValue.Background = FocusBackground;
                NumericValue.Foreground = Brushes.Black;
                TimeValue.Foreground = Brushes.Black;
            }
            else
            {
                // On focus loss the border returns to the colour for the InGrid mode, while both
                // editors become transparent in either mode.
                if (InGrid)
                    border.Background = Brushes.Transparent;
                else
                    border.Background = Brushes.White;

                NumericValue.Background = Brushes.Transparent;
                TimeValue.Background = Brushes.Transparent;

                // The editors' Foreground binding is restored only when the field's own Foreground
                // is bound; the unit caption receives the same binding.
                if (b != null && b.ParentBinding != null)
                {
                    NumericValue.SetBinding(Control.ForegroundProperty, b.ParentBinding);
                    UnitText.SetBinding(TextBlock.ForegroundProperty, b.ParentBinding);
                    TimeValue.SetBinding(Control.ForegroundProperty, b.ParentBinding);
                }
            }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Pushes CanEdit and the field's Foreground binding into each editor that exists, then
            // re-applies the InGrid look.
            BindingExpression b = GetBindingExpression(Control.ForegroundProperty);

            if (NumericValue != null)
            {
                NumericValue.CanEdit = this.CanEdit;

                if (b != null && b.ParentBinding != null)
                {
                    NumericValue.SetBinding(Control.ForegroundProperty, b.ParentBinding);
                    UnitText.SetBinding(TextBlock.ForegroundProperty, b.ParentBinding);
                }
            }

            if (TimeValue != null)
            {
                TimeValue.CanEdit = this.CanEdit;

                if (b != null && b.ParentBinding != null)
                    TimeValue.SetBinding(Control.ForegroundProperty, b.ParentBinding);
            }

            UpdateDisplay();
        }
        /// <summary>
        /// Clicking the unit caption moves focus into the numeric editor with its text selected.
        /// </summary>
        void UnitText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NumericValue.Focus();
            NumericValue.SelectAll();
        }
		void NumericValue_GotFocus(object sender, RoutedEventArgs e)
		{
			// Selects the whole number each time the numeric editor gains focus.
			NumericValue.SelectAll();
		}
        /// <summary>
        /// Returns the spinner's own ToString in Time mode, the raw numeric text in Quantity mode,
        /// and an empty string otherwise.
        /// </summary>
        public override string ToString()
        {
            switch (DisplayType)
            {
                case (int)QuantityDisplayType.Time:
                    {
                        return TimeValue.ToString();
                    }
                case (int)QuantityDisplayType.Quantity:
                    {
                        return NumericValue.Text;
                    }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Stored as an int in DisplayType: None 0, Time 1, Unit 2, Quantity 3. Unit has no branch in
    /// the switches above, so it hides both editors just as None does.
    /// </summary>
    public enum QuantityDisplayType
    {
        None,
        Time,
        Unit,
        Quantity
	}
}
