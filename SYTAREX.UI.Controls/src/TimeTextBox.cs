/*
 * Edits a duration held as whole seconds in Time and shown as hours, minutes and optionally
 * seconds separated by colons. The text keeps a fixed layout edited in overwrite mode: typed
 * digits replace the character at the caret, Delete and Backspace write zeros, and a regex built
 * from MaxHours and ShowSeconds rejects edits that do not fit. updateText renders Time into the
 * text, and the TextChanged handler parses the text back into Time, so each side keeps the other
 * in step. The format is rebuilt on Initialized and whenever MaxHours or ShowSeconds is assigned
 * through its property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace SYTAREX.UI.Controls
{
    public class TimeTextBox : SytarexTextbox
    {

        public static readonly DependencyProperty MaxHoursProperty = DependencyProperty.Register("MaxHours", typeof(byte), typeof(TimeTextBox),
             new UIPropertyMetadata((byte)(1)));

        /// <summary>
        /// Only this CLR setter rebuilds the format, since there is no change callback; a value WPF
        /// writes through SetValue, as bindings do, waits for the next rebuild, such as the one on
        /// Initialized.
        /// </summary>
        public byte MaxHours
        {
            get { return (byte)GetValue(MaxHoursProperty); }
            set
            {
                this.SetValue(MaxHoursProperty, value);
                updateStringFormat();
            }
        }


        public static readonly DependencyProperty ShowSecondsProperty = DependencyProperty.Register("ShowSeconds", typeof(bool), typeof(TimeTextBox),
            new UIPropertyMetadata(true, OnShowSecondsChanged));
        
        /// <summary>
        /// Both this setter and the change callback rebuild the format, so a direct assignment that
        /// changes the value rebuilds it twice.
        /// </summary>
        public bool ShowSeconds
        {
            get { return (bool)GetValue(ShowSecondsProperty); }
            set
            {
                SetValue(ShowSecondsProperty, value);
                updateStringFormat();
            }
        }

        static void OnShowSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as TimeTextBox;
            item.updateStringFormat();
        }

        /// <summary>
        /// Builds an hours pattern that bounds each digit separately. Below 10 it is the single
        /// class [0-MaxHours]; otherwise the leading digit of MaxHours bounds the first position
        /// and each further position is [0-9]. Example: MaxHours 24 gives floor(log10 24) = 1
        /// trailing [0-9] and a leading digit of floor(10^0.38) = 2, so the pattern is [0-2][0-9].
        /// </summary>
        void updateStringFormat()
        {
            string str;
            if (MaxHours < 10)
            {
                str = "[0-" + MaxHours.ToString() + "]";
            }
            else
            {
                str = string.Empty;
                for (int i = 0; i < Math.Floor(Math.Log10(MaxHours)); ++i)
                {
                    str += "[0-9]";
                }
                str = "[0-" + Math.Floor(Math.Pow(10, Math.Log10(MaxHours) - Math.Floor(Math.Log10(MaxHours)))).ToString() + "]" + str;
            }
            // Captured first because writing the zero text fires TextChanged, which parses that
            // text and stores 0 in Time.
            int time = Time;
            if (ShowSeconds)
            {
                TimeEx = new Regex(@"(^(" + str + @")\:([0-5][0-9])\:([0-5][0-9])$)");
                // The text is reset to zero, then updateText below rewrites it from the Time held
                // before the reset.
                SetValue(TextBox.TextProperty, "0:00:00");
            }
            else
            {
                TimeEx = new Regex(@"(^(" + str + @")\:([0-5][0-9])$)");
                SetValue(TextBox.TextProperty, "0:00");
            }
            updateText(time);
        }

        // Using a DependencyProperty as the backing store for Time.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(int), typeof(TimeTextBox),
              new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
              OnTimeChanged));

        /// <summary>
        /// The text is rendered first and the value stored afterwards; updateText already stores
        /// it, so the second write changes nothing.
        /// </summary>
        public int Time
        {
            get { return (int)this.GetValue(TimeProperty); }
            set { updateText(value);
                this.SetValue(TimeProperty, value); }
        }

        /// <summary>
        /// Splits total seconds for display. For example, 3725 gives 1 h, 2 min and 5 s. The hour
        /// field is padded to floor(log10 MaxHours) + 1 digits: with MaxHours 24 that is 2, giving
        /// "01:02:05". With MaxHours 1 it is 1, giving "1:02:05".
        /// </summary>
        private void updateText(int time)
        {
            int hours = (int)Math.Floor((double)time / 3600);
            int hourStringLength = (int)Math.Floor(Math.Log10(MaxHours)) + 1;
            int minutes = (int)Math.Floor((double)(time - hours * 3600) / 60);
            // Hours are not capped by MaxHours here; PadLeft only adds leading zeros and never
            // shortens a longer hour field.
            int seconds = time % 60;
            if (ShowSeconds)
                SetValue(TextBox.TextProperty,
                      hours.ToString().PadLeft(hourStringLength, '0') + ":"
                    + minutes.ToString().PadLeft(2, '0') + ":"
                    + seconds.ToString().PadLeft(2, '0'));
            else
                SetValue(TextBox.TextProperty,
                      hours.ToString().PadLeft(hourStringLength, '0') + ":"
                    + minutes.ToString().PadLeft(2, '0'));
            // When reached from OnTimeChanged this stores the value already held, which WPF does
            // not count as a change, so the callback does not fire again.
            SetValue(TimeProperty, time);
        }

        /// <summary>
        /// Fires for bound and direct changes alike, so the text follows Time from either source.
        /// </summary>
        private static void OnTimeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var item = o as TimeTextBox;
            int time = (int)e.NewValue;

            item.updateText(time);
        }

        /// <summary>
        /// Replaced by updateStringFormat with an anchored pattern, so this initial value is in
        /// effect only until the first rebuild.
        /// </summary>
        private Regex TimeEx = new Regex(@"([0-9]):([0-5][0-9])");

        public TimeTextBox()
            : base()
        {
            this.PreviewTextInput += NumericTextBox_PreviewTextInput;
            this.PreviewKeyDown += TimeTextBox_PreviewKeyDown;
            this.TextChanged += TimeTextBox_TextChanged;
            this.Initialized += TimeTextBox_Initialized;
        }

        private void TimeTextBox_Initialized(object sender, EventArgs e)
        {
            updateStringFormat();
        }

        static TimeTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimeTextBox), new FrameworkPropertyMetadata(typeof(TimeTextBox)));
        }

        /// <summary>
        /// Parses the text back into seconds. A single character, such as a pasted 5, is expanded
        /// to 05:00:00 (or 05:00), and a non-digit becomes all zeros. Assigning Text here raises
        /// this handler again for the expanded text.
        /// </summary>
        void TimeTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String str = Text;

            if (str == null)
                SetValue(TimeProperty, 0);

            str = Text;

            if (str.Length == 1)
            {
                byte newVal = 0;
                if (!byte.TryParse(str, out newVal))
                    str = ShowSeconds ? "00:00:00" : "00:00";
                else
                    str = string.Format(ShowSeconds ? "0{0}:00:00" : "0{0}:00", newVal);
                Text = str;
            }

            // The hour field is whatever comes before the fixed ":MM:SS" (6 characters) or ":MM"
            // (3). Example: "01:02:05" has length 8, so hours are "01", minutes "02" and seconds
            // "05", giving 3725.
            int hourStrLen = str.Length - (ShowSeconds ? 6 : 3);
            int newHours, newMinutes, newSeconds = 0;
            if (hourStrLen < 1 || !int.TryParse(str.Substring(0, hourStrLen), out newHours)
                || !int.TryParse(str.Substring(hourStrLen + 1, 2), out newMinutes)
                || (ShowSeconds && !int.TryParse(str.Substring(hourStrLen + 4), out newSeconds)))
            {
                // Text that cannot be parsed is replaced by the rendering of the current Time,
                // which undoes the edit.
                updateText(Time);
                return;
            }

            SetValue(TimeProperty, newHours * 3600 + newMinutes * 60 + newSeconds);

        }

        /// <summary>
        /// Implements overwrite typing. Input with the caret at the end is dropped, and any
        /// selection is zeroed first. A digit replaces the character under the caret unless that is
        /// a colon, and is kept only if the result matches TimeEx. Example with MaxHours 1 and
        /// seconds shown: typing 7 at index 2 of "0:00:00" gives "0:70:00", which fails [0-5] and
        /// is discarded. Every input is marked handled, so the TextBox never inserts text itself.
        /// </summary>
        private void NumericTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox)
            {
                if (SelectionStart >= Text.Length)
                {
                    e.Handled = true;
                    return;
                }
                if (SelectionLength > 0)
                {
                    clearSelection();
                }
                if ((e.Text[0] >= '0' && e.Text[0] <= '9') && (Text[SelectionStart] != ':'))
                {
                    // just a number
                    {
                        String str = Text;
                        str = str.Remove(SelectionStart, 1);
                        str = str.Insert(SelectionStart, e.Text);

                        if (TimeEx.IsMatch(str))
                        {
                            int newPos = SelectionStart;
                            SetValue(TextBox.TextProperty, str);
                            // The caret moves past the new digit and over a following colon, so
                            // typing continues into the next field.
                            SelectionStart = newPos + 1;
                            if (SelectionStart < Text.Length && Text[SelectionStart] == ':')
                                SelectionStart++;

                        }
                    }
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Overwrites each non-colon character in the selection with 0, keeping the length and the
        /// separators, then returns the caret to the selection start.
        /// </summary>
        private void clearSelection()
        {
            int pos = SelectionStart;
            String str = Text;
            for (int i = SelectionStart; i < SelectionStart + SelectionLength; i++)
            {
                if (str[i] != ':')
                {
                    str = str.Remove(i, 1);
                    str = str.Insert(i, "0");
                }
            }
            SelectionLength = 0;
            SetValue(TextBox.TextProperty, str);
            SelectionStart = pos;
        }

        /// <summary>
        /// Delete and Backspace are turned into zeroing in place so the layout never shrinks; other
        /// keys are left unhandled and pass through.
        /// </summary>
        private void TimeTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            String str = Text;
            switch (e.Key)
            {
                // With no selection, zeroes the character under the caret and advances as typing
                // does; a colon or the end of the text leaves the text unchanged.
                case Key.Delete:
                    if (SelectionLength > 0)
                    {
                        clearSelection();
                    }
                    else
                        if ((SelectionStart < Text.Length) && (Text[SelectionStart] != ':'))
                        {
                            int newPos = SelectionStart;
                            str = str.Remove(newPos, 1);
                            str = str.Insert(newPos, "0");


                            SetValue(TextBox.TextProperty, str);
                            SelectionStart = newPos + 1;
                            if (SelectionStart < Text.Length && Text[SelectionStart] == ':')
                                SelectionStart++;
                        }
                    e.Handled = true;
                    break;

                // Backspace steps over a colon first. Example: in "1:02:05" with the caret at 2,
                // the colon at index 1 is skipped and index 0 becomes 0, giving "0:02:05" with the
                // caret at 0.
                case Key.Back:
                    if (SelectionStart > 0)
                    {
                        if (Text[SelectionStart - 1] == ':')
                            SelectionStart--;
                        int newPos = SelectionStart - 1;

                        str = str.Remove(newPos, 1);
                        str = str.Insert(newPos, "0");
                        SetValue(TextBox.TextProperty, str);
                        SelectionStart = newPos;
                    }
                    e.Handled = true;
                    break;
            }
        }
    }
}
