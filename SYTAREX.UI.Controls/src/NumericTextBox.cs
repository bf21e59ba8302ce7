using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Number entry box. Value holds the number (null for an empty box); the text shows it with
    /// DecimalPlaces decimals. Typing accepts digits, one decimal separator when DecimalPlaces is
    /// above 0, and a leading minus when the minimum allows negatives. Value follows the text while
    /// it parses and lies within MinimumValue..MaximumValue; on leaving the box the number is
    /// clamped to those limits and the text is written again in the fixed format.
    /// </summary>
    public class NumericTextBox : SytarexTextbox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(NumericTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericTextBox),
            new UIPropertyMetadata(0, (d, e) => ((NumericTextBox)d).WriteText()));

        public static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.Register("MinimumValue", typeof(double?), typeof(NumericTextBox), new UIPropertyMetadata(null));

        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("MaximumValue", typeof(double?), typeof(NumericTextBox), new UIPropertyMetadata(null));

        private bool fromText;
        private DispatcherTimer pushKeyTimer;

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public NumericTextBox()
        {
            HorizontalContentAlignment = HorizontalAlignment.Right;
        }

        static NumericTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericTextBox), new FrameworkPropertyMetadata(typeof(NumericTextBox)));
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        public double? MinimumValue
        {
            get { return (double?)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        public double? MaximumValue
        {
            get { return (double?)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        private static string Separator
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumericTextBox)d;
            // While the user types, the text already holds the number and is left as typed.
            if (!box.fromText)
                box.WriteText();
            box.ValueChanged?.Invoke(box, new ValueChangedEventArgs(e.OldValue, e.NewValue));
        }

        private void WriteText()
        {
            string text = Value.HasValue
                ? Value.Value.ToString("F" + Math.Max(0, DecimalPlaces), CultureInfo.CurrentCulture)
                : string.Empty;
            if (Text != text)
                Text = text;
        }

        /// <summary>
        /// Parses the box's text: null for an empty box, otherwise the number when the text is
        /// one and no more decimals than allowed are given.
        /// </summary>
        internal bool TryParse(string text, out double? value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text))
                return true;
            int sep = text.IndexOf(Separator, StringComparison.Ordinal);
            if (sep >= 0 && text.Length - sep - Separator.Length > Math.Max(0, DecimalPlaces))
                return false;
            if (!double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out double number))
                return false;
            value = number;
            return true;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                bool digit = c >= '0' && c <= '9';
                bool separator = DecimalPlaces > 0 && Separator.IndexOf(c) >= 0 && !Text.Contains(Separator);
                bool minus = c == '-' && SelectionStart == 0 && !Text.StartsWith("-") && (!MinimumValue.HasValue || MinimumValue < 0);
                if (!digit && !separator && !minus)
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (IsPassword || !TryParse(Text, out double? value))
                return;
            if (value.HasValue && ((MinimumValue.HasValue && value < MinimumValue) || (MaximumValue.HasValue && value > MaximumValue)))
                return;
            if (Nullable.Equals(value, Value))
                return;
            fromText = true;
            try
            {
                Value = value;
            }
            finally
            {
                fromText = false;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (IsPassword)
                return;
            if (!TryParse(Text, out double? value))
                value = Value;
            if (value.HasValue && MinimumValue.HasValue && value < MinimumValue)
                value = MinimumValue;
            if (value.HasValue && MaximumValue.HasValue && value > MaximumValue)
                value = MaximumValue;
            Value = value;
            WriteText();
        }

        /// <summary>
        /// Types the digit of a key pressed on a grid cell into the box once pending layout and
        /// focus work has run; other keys only leave the box focused with its text selected.
        /// </summary>
        internal void PushKey(Key key)
        {
            pushKeyTimer = new DispatcherTimer(DispatcherPriority.Background);
            pushKeyTimer.Tag = key;
            pushKeyTimer.Interval = TimeSpan.FromMilliseconds(10);
            pushKeyTimer.Tick += PushKeyTimer_Tick;
            pushKeyTimer.Start();
        }

        private void PushKeyTimer_Tick(object sender, EventArgs e)
        {
            var timer = (DispatcherTimer)sender;
            timer.Stop();
            timer.Tick -= PushKeyTimer_Tick;
            if (timer == pushKeyTimer)
                pushKeyTimer = null;
            if (!IsEnabled || !CanEdit)
                return;

            Focus();
            Key key = (Key)timer.Tag;
            int? digit = null;
            if (key >= Key.D0 && key <= Key.D9)
                digit = key - Key.D0;
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                digit = key - Key.NumPad0;
            if (digit.HasValue)
            {
                SelectedText = digit.Value.ToString(CultureInfo.InvariantCulture);
                SelectionLength = 0;
                SelectionStart = Text.Length;
            }
        }
    }
}
