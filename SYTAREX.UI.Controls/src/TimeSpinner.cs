/*
 * Edits a nullable count of seconds (Value) through a templated TextBox that shows hours, minutes,
 * optional seconds and an optional AM/PM designator, together with up/down repeat buttons and an
 * optional enable checkbox. Keys reach ProcessKey through the control's PreviewKeyDown or through
 * the deferred PushKey timer. ProcessKey dispatches to increment, decrement, delete, navigation
 * and digit handlers, which find the selected part from the TextBox selection and the culture time
 * separator, build new hours/minutes/seconds and assign Value. Every Value change runs through
 * OnValuePropertyChanged, which clamps with ValidateValue, redraws the text, reselects the same
 * part and raises ValueChanged. The state these share is the template parts found in
 * OnApplyTemplate, showAMPM, and digitsEnteredCount, which counts the digits typed into the
 * current part and is reset whenever another part is selected.
 */
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SYTAREX.Application;
using SYTAREX.Common;
using System.Collections.Generic;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Template parts are looked up by name in OnApplyTemplate, and most methods do nothing while
    /// PART_Time has not been found. ValidationErrors and the Validation/ValidationPath properties
    /// are passed through to a ValidationHelper bound to ValueProperty.
    /// </summary>
    public class TimeSpinner : Control, IValidationUIElement
    {
        #region Member Declarations
        /// <summary>
        /// The AM and PM designators and the time separator are read from the current culture once,
        /// in the constructor. Every selection helper finds part boundaries by searching the
        /// displayed text for timeSeparator, and SelectAmPm uses the length of AMText as the width
        /// of the designator for both AM and PM.
        /// </summary>
        string AMText;
        string PMText;
        string timeSeparator;

        TextBox timeTextBox;
        System.Windows.Controls.Primitives.RepeatButton upButton;
        System.Windows.Controls.Primitives.RepeatButton downButton;

        /// <summary>
        /// True when the displayed text carries an AM/PM designator. It is set in OnApplyTemplate
        /// and OnTimeLengthChanged, and it is false whenever TimeLength is true. The hour digit
        /// rules, the 12-hour conversions in GetTime and SetTime, and the AM/PM part checks all
        /// depend on it.
        /// </summary>
        bool showAMPM;
        private ColumnDefinition columnEnableDisable;
        private CheckBox cbEnableDisable;
        /// <summary>
        /// Number of digits typed into the currently selected part. Hour entry uses it to build a
        /// one- or two-digit value, and it is set back to 0 whenever the selection moves to another
        /// part, so the next digit starts that part afresh.
        /// </summary>
        int digitsEnteredCount;
        /// <summary>
        /// Interval in milliseconds of the one-shot timer that PushKey uses to replay a key.
        /// </summary>
        private const int keyPressDelay= 10;

        ValidationHelper validationHelper;

        public static readonly DependencyProperty ShowDisableStatusProperty = DependencyProperty.Register("ShowDisableStatus", typeof(bool), typeof(TimeSpinner),
                                                                                        new UIPropertyMetadata(true));

        /// <summary>
        /// Background used while keyboard focus is anywhere inside the control;
        /// OnIsKeyboardFocusWithinChanged applies it and restores the InGrid-based background when
        /// focus leaves.
        /// </summary>
        public static readonly DependencyProperty FocusBackgroundProperty = DependencyProperty.Register("FocusBackground",
                                                                               typeof(Brush), typeof(TimeSpinner), new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// When true the control's background is transparent instead of white, both after the
        /// template is applied and when focus leaves.
        /// </summary>
        public static readonly DependencyProperty InGridProperty = DependencyProperty.Register("InGrid", typeof(bool), typeof(TimeSpinner), new UIPropertyMetadata(false));

        /// <summary>
        /// The coerce callback does the work for this property: it hands each new value to the
        /// ValidationHelper. The change callback is empty.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register("Validation", typeof(IValidation), typeof(TimeSpinner), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, ValidationPropertyChanged, ValidationCoerceValueCallback), null);
        public static readonly DependencyProperty ValidationPathProperty = DependencyProperty.Register("ValidationPath", typeof(string), typeof(TimeSpinner), new UIPropertyMetadata(null, new PropertyChangedCallback(ValidationPathPropertyChanged)), null);
        /// <summary>
        /// When true the value is a duration rather than a clock time: the text uses
        /// TimeTypes.Length, there is no AM/PM part, hours are not wrapped at 23, and an hour may
        /// take more than two digits when MaxValue allows it.
        /// </summary>
        public static readonly DependencyProperty TimeLengthProperty = DependencyProperty.Register("TimeLength", typeof(bool), typeof(TimeSpinner), new UIPropertyMetadata(false, OnTimeLengthChanged));
        /// <summary>
        /// Value is the time as a total number of seconds, or null when the control is switched off
        /// through the enable checkbox. It binds two-way by default and inherits down the tree. Its
        /// change callback is the single place where text, checkbox state and the ValueChanged
        /// event are updated.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(TimeSpinner),
                                                                                                    new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                                    FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));
        /// <summary>
        /// When false, every key is swallowed in TimeSpinner_PreviewKeyDown and the up/down buttons
        /// are disabled through OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty CanEditProperty = DependencyProperty.Register("CanEdit", typeof(bool), typeof(TimeSpinner), new UIPropertyMetadata(true));

        /// <summary>
        /// MaxValue and MinValue bound Value in ValidateValue. Every edit handler also checks its
        /// candidate time against them and leaves Value untouched when the candidate falls outside.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(TimeSpinner), new UIPropertyMetadata(1999997999, OnMaxValuePropertyChanged));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int), typeof(TimeSpinner), new UIPropertyMetadata(int.MinValue, OnMinValuePropertyChanged));
        /// <summary>
        /// When false, ValidateValue cuts Value to whole minutes and the seconds part is skipped by
        /// keyboard and mouse navigation.
        /// </summary>
        public static readonly DependencyProperty ShowSecondsProperty = DependencyProperty.Register("ShowSeconds", typeof(bool), typeof(TimeSpinner), new UIPropertyMetadata(true, OnShowSecondsChanged));
        /// <summary>
        /// Controls the width of the checkbox column (18 or 0), and only while it is true does the
        /// checkbox switch Value between null and a number.
        /// </summary>
        public static readonly DependencyProperty CanEnableDisableProperty = DependencyProperty.Register("CanEnableDisable", typeof(bool), typeof(TimeSpinner), new UIPropertyMetadata(false, OnCanEnableDisableChanged));
        /// <summary>
        /// Step in seconds for the seconds part; 0 means no step. A non-zero step snaps the current
        /// Value down to a multiple and guides increment, decrement and typed seconds.
        /// </summary>
        public static readonly DependencyProperty SecondResolutionProperty = DependencyProperty.Register("SecondResolution", typeof(byte), typeof(TimeSpinner), new UIPropertyMetadata((byte)0, OnSecondResolutionChanged), null);

        /// <summary>
        /// Raised from OnValuePropertyChanged only on the pass where the new value already
        /// satisfies ValidateValue, after the text has been redrawn.
        /// </summary>
        public event ValueChangedHandle ValueChanged;
        public delegate void ValueChangedHandle(object sender, EventArgs e);

        /// <summary>
        /// Holds the most recently created PushKey timer. Each timer stops and detaches itself on
        /// its first tick.
        /// </summary>
        DispatcherTimer pushKeyTimer;

        static TimeSpinner()
        {
            // Makes the control look up its default style, and with it the template that supplies
            // the named parts, under the TimeSpinner type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimeSpinner), new FrameworkPropertyMetadata(typeof(TimeSpinner)));
        }

        public bool ShowDisableStatus
        {
            get
            {
                return (bool)GetValue(ShowDisableStatusProperty);
            }

            set
            {
                SetValue(ShowDisableStatusProperty, value);
            }
        }

        public Brush FocusBackground
        {
            get
            {
                return (Brush)GetValue(FocusBackgroundProperty);
            }

            set
            {
                SetValue(FocusBackgroundProperty, value);
            }
        }

        public bool InGrid
        {
            get
            {
                return (bool)GetValue(InGridProperty);
            }

            set
            {
                SetValue(InGridProperty, value);
            }
        }

        #region ExtendedProperties
        public IValidation Validation
        {
            get { return GetValue(ValidationProperty) as IValidation; }
            set { SetValue(ValidationProperty, value); }
        }

        /// <summary>
        /// Runs on every assignment to Validation, before the change callback. While the control
        /// has not been laid out (ActualWidth is 0), a one-shot Loaded handler is attached so that
        /// HandleValidation runs again once the control is loaded. Removing the handler before
        /// adding it keeps a single subscription when Validation is set several times before
        /// loading. The value is returned unchanged.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            var item = sender as TimeSpinner;

            if (item.ActualWidth == 0)
            {
                item.Loaded -= TimeSpinner_Loaded;
                item.Loaded += TimeSpinner_Loaded;
            }

            item.validationHelper.HandleValidation(value as IValidation);

            return value;
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }
        /// <summary>
        /// Forwards the new path to the ValidationHelper. Senders that are not a TimeSpinner are
        /// ignored.
        /// </summary>
        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var caller = sender as TimeSpinner;
            if (caller != null)
            {
                string newPath = e.NewValue as string;
                caller.validationHelper.Path = newPath;
            }
        }
      
        /// <summary>
        /// Static so that it can be attached from the static coerce callback. It detaches itself,
        /// so it runs once per attachment.
        /// </summary>
        private static void TimeSpinner_Loaded(object sender, RoutedEventArgs e)
        {
            var item = sender as TimeSpinner;

            item.validationHelper.HandleValidation(item.Validation);
            item.Loaded -= TimeSpinner_Loaded;
        }


        // Using a DependencyProperty as the backing store for TimeLength.  This enables animation, styling, binding, etc...
        public bool TimeLength
        {
            get { return (bool)GetValue(TimeLengthProperty); }
            set { SetValue(TimeLengthProperty, value); }
        }

        /// <summary>
        /// Recomputes showAMPM and redraws the current value in the new format. Value itself is not
        /// changed.
        /// </summary>
        private static void OnTimeLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var caller = d as TimeSpinner;
            (d as TimeSpinner).showAMPM = ((d as TimeSpinner).TimeLength == true) ? false : Utilities.HasAMPMTimeFormat;
            caller.UpdateText(caller.Value);
        }

        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...
        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set
            {
                // Compares first, so assigning the value the property already holds makes no
                // SetValue call and no change callback runs. Bindings write through SetValue
                // directly and do not pass through this setter.
                if ((int?)GetValue(ValueProperty) != value)
                {
                    SetValue(ValueProperty, value);
                }
            }
        }

        /// <summary>
        /// ValidateValue may adjust the incoming value. When it does, the adjusted value is
        /// assigned, which re-enters this callback, and only that second pass redraws and raises
        /// ValueChanged. For example, with MaxValue 3600, setting 4000 makes the first pass assign
        /// 3600. The second pass finds 3600 unchanged by validation, updates the text and raises
        /// the event once, for 3600.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var caller = sender as TimeSpinner;

            int? validatedValue = (int?)e.NewValue;

            validatedValue = caller.ValidateValue(validatedValue);
         
            // The enable checkbox mirrors whether the value is null, so that external changes to
            // Value keep it in step.
            if (caller.cbEnableDisable != null)
            {
                if (validatedValue != null)
                {
                    caller.cbEnableDisable.IsChecked = true;
                }
                else
                {
                    caller.cbEnableDisable.IsChecked = false;
                }
            }

            if (validatedValue != (int?)e.NewValue)
            {
                caller.Value = validatedValue;
            }
            else
            {
                // Records which part is selected before UpdateText replaces the text, so that the
                // same part can be selected again afterwards. A whole-text selection is treated as
                // hours. This keeps the user's place while spinning or typing.
                bool setHoursSelect = false;
                bool setMinutesSelect = false;
                bool setSecondsSelect = false;
                bool setAmPmSelect = false;
                if (caller.IsAllSelected() || caller.IsHoursSelected() == true)
                {
                    setHoursSelect = true;
                }
                else if (caller.IsMinutesSelected() == true)
                {
                    setMinutesSelect = true;
                }
                else if (caller.IsSecondsSelected() == true)
                {
                    setSecondsSelect = true;
                }
                else if (caller.IsAmPmSelected() == true)
                {
                    setAmPmSelect = true;
                }

                caller.UpdateText(validatedValue);

                if (setHoursSelect == true)
                {
                    caller.SelectHours();
                }
                else if (setMinutesSelect == true)
                {
                    caller.SelectMinutes();
                }
                else if (setSecondsSelect == true)
                {
                    caller.SelectSeconds();
                }
                else if (setAmPmSelect == true)
                {
                    caller.SelectAmPm();
                }

                // Raised only after the text and selection have been updated, so that handlers
                // reading ToString see the new text.
                if (caller.ValueChanged != null)
                {
                    caller.ValueChanged(caller, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Checks are skipped entirely while the control is Hidden or Collapsed, and null is
        /// returned as null. The steps run in order: truncate to whole minutes when seconds are
        /// hidden, clamp to MaxValue, then clamp to MinValue, so MinValue wins if the two cross.
        /// For example, ShowSeconds false, MaxValue 7200 and input 7265 give 7260 and then 7200.
        /// </summary>
        private int? ValidateValue(int? value)
        {
            if(Visibility != Visibility.Visible)
            {
                return value;
            }

            if (value == null)
            {
                return null;
            }
            if (!ShowSeconds)
            {
                // Integer division drops the seconds: 3725 / 60 = 62, and 62 * 60 = 3720.
                value = ((int)value / 60) * 60;
            }
            int val = (int)GetValue(MaxValueProperty);
            if (value > val)
            {
                value = val;
            }
            val = (int)GetValue(MinValueProperty);
            if (value < val)
            {
                value = val;
            }
            return value;
        }

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        /// <summary>
        /// Leaves the text empty for null. The format passed to TimeUtils.Sec2Time is Length for
        /// durations, and Time or TimeAMPM for clock times depending on showAMPM. The selection
        /// helpers depend on the resulting text containing timeSeparator and, in AM/PM mode, a
        /// space before the designator.
        /// </summary>
        private void UpdateText(int? value)
        {
            if (timeTextBox == null) return;
            if (value == null)
            {
                timeTextBox.Text = string.Empty;
                return;
            }
            TimeUtils.TimeTypes tt = TimeUtils.TimeTypes.Length;
            if (TimeLength == false)
            {
                if (showAMPM == false)
                {
                    tt = TimeUtils.TimeTypes.Time;
                }
                else
                {
                    tt = TimeUtils.TimeTypes.TimeAMPM;
                }
            }
            timeTextBox.Text = TimeUtils.Sec2Time((int)value, tt);
        }


        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// Re-clamps the current value against the new bound. Assigning through the Value setter
        /// means nothing happens when the value already fits.
        /// </summary>
        private static void OnMaxValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as TimeSpinner).Value = (sender as TimeSpinner).ValidateValue((sender as TimeSpinner).Value);
        }

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// Same re-clamp as for MaxValue, here against the new lower bound.
        /// </summary>
        private static void OnMinValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as TimeSpinner).Value = (sender as TimeSpinner).ValidateValue((sender as TimeSpinner).Value);
        }

        public bool ShowSeconds
        {
            get { return (bool)GetValue(ShowSecondsProperty); }
            set { SetValue(ShowSecondsProperty, value); }
        }

        private static void OnShowSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var caller = d as TimeSpinner;
            // Re-applies ValidateValue so that hiding seconds truncates the current value to whole
            // minutes.
            caller.Value = caller.ValidateValue(caller.Value);
        }

        public bool CanEnableDisable
        {
            get { return (bool)GetValue(CanEnableDisableProperty); }
            set { SetValue(CanEnableDisableProperty, value); }
        }

        private static void OnCanEnableDisableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var caller = d as TimeSpinner;
            // Before the template is applied the column does not exist yet; OnApplyTemplate
            // applies the same width rule when it finds the column.
            if (caller.columnEnableDisable != null)
            {
                if (caller.CanEnableDisable == true)
                {
                    caller.columnEnableDisable.Width = new GridLength(18);
                }
                else
                {
                    caller.columnEnableDisable.Width = new GridLength(0);
                }
            }
        }

        public byte SecondResolution
        {
            get { return (byte)GetValue(SecondResolutionProperty); }
            set { SetValue(SecondResolutionProperty, value); }
        }

        /// <summary>
        /// Rounds the current value down to a multiple of the new resolution. For example, Value
        /// 125 with resolution 15 gives remainder 5 and new value 120. A resolution of 0 returns
        /// early, which avoids a modulo by zero. A null Value gives a null remainder, so Value
        /// stays null.
        /// </summary>
        private static void OnSecondResolutionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var caller = d as TimeSpinner;

            int? value = (d as TimeSpinner).Value;

            if (caller.SecondResolution == 0)
                return;

            int? remainder = value % ((d as TimeSpinner).SecondResolution);

            caller.Value = value - remainder;
        }

        #endregion
        #endregion Member Declarations

        /// <summary>
        /// Character index of the last mouse press on the text, or -1 when none is pending.
        /// PreviewMouseDown sets it and the next SelectionChanged consumes it.
        /// </summary>
        private int selectByCharacterIndex = -1;

        #region Class Constructor
        /// <summary>
        /// Because PreviewKeyDown tunnels from this control down to the inner TextBox, the handler
        /// attached here sees every key before the TextBox does. Marking a key handled keeps later
        /// handlers, including the TextBox's own, from acting on it.
        /// </summary>
        public TimeSpinner()
        {
            AMText = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
            PMText = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            timeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;

            validationHelper = new ValidationHelper(this, ValueProperty);

            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(TimeSpinner_PreviewKeyDown);
            AllowDrop = false;
        }
        #endregion Class Constructor

        #region OnPropertyChanged
        /// <summary>
        /// CanEdit is matched by property name here. upButton is null until OnApplyTemplate runs,
        /// and OnApplyTemplate applies CanEdit to the buttons itself.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "CanEdit" && upButton!=null)
            {
                upButton.IsEnabled = CanEdit;
                downButton.IsEnabled = CanEdit;
            }

            base.OnPropertyChanged(e);
        }

        #endregion OnPropertyChanged

        #region Key Management
        /// <summary>
        /// Returns the value used as e.Handled. It returns true for every key except Return, so
        /// letters, Back, Space and all other keys are swallowed and the TextBox never edits its
        /// text itself. Tab is swallowed too, so focus is moved explicitly below. Up and Down spin
        /// the selected part, Left and Right move between parts, and Delete zeroes the selected
        /// part.
        /// </summary>
        private bool ProcessKey(Key key)
        {
            switch (key)
            {
                case Key.Up:
                    incTime();
                    break;

                case Key.Down:
                    decTime();
                    break;

                case Key.Left:
                    HandleKeyLeft();
                    break;

                case Key.Right:
                    HandleKeyRight();
                    break;

                case Key.Delete:
                    HandleKeyDel();
                    break;

                case Key.D0:
                case Key.NumPad0:
                case Key.D1:
                case Key.NumPad1:
                case Key.D2:
                case Key.NumPad2:
                case Key.D3:
                case Key.NumPad3:
                case Key.D4:
                case Key.NumPad4:
                case Key.D5:
                case Key.NumPad5:
                case Key.D6:
                case Key.NumPad6:
                case Key.D7:
                case Key.NumPad7:
                case Key.D8:
                case Key.NumPad8:
                case Key.D9:
                case Key.NumPad9:
                    // D0–D9 and NumPad0–NumPad9 are each contiguous in the Key enumeration, so
                    // subtracting the first key of the range gives the digit; for example, NumPad7
                    // − NumPad0 = 7.
                    int digit = 0;

                    if (key >= Key.NumPad0 && key <= Key.NumPad9)
                    {
                        digit = key - Key.NumPad0;
                    }

                    if (key >= Key.D0 && key <= Key.D9)
                    {
                        digit = key - Key.D0;
                    }

                    HandleDigitEntered(digit);
                    UpdateText(Value);
                    break;
                // These keys, like every unlisted key, do nothing here but are still marked
                // handled by the return below.
                case Key.Select:
                case Key.Print:
                case Key.Execute:
                case Key.Snapshot:
                case Key.Insert:
                case Key.Help:
                case Key.Back:
                default:
                    break;
            }


            // Tab has been marked handled, so normal keyboard navigation would not happen; focus
            // is moved here instead, backwards when Shift is held.
            if (key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
            else if (key == Key.Tab)
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // Enter stays unhandled so that it keeps routing to ancestors, for example a dialog's
            // default button.
            if (key == Key.Return || key == Key.Return)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// While CanEdit is false, every key is consumed and ignored. Without a PART_Time template
        /// part, keys pass through untouched.
        /// </summary>
        private void TimeSpinner_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (CanEdit == false)
            {
                e.Handled = true;
                return;
            }

            if (timeTextBox == null)
                return;

            e.Handled = ProcessKey(e.Key);
        }

        /// <summary>
        /// Zeroes the selected part of the current time. A whole-text selection resets everything
        /// to 0:00:00. Parts are read first, with null read as 0, so the other parts keep their
        /// values. An AM/PM selection matches none of the checks and leaves Value alone. The digit
        /// counter is reset so the next digit starts the part afresh.
        /// </summary>
        private void ClearCurrentSelection()
        {
            int hours, minutes, seconds;
            GetCurrentTime(out hours, out minutes, out seconds);

            if (IsAllSelected())
            {
                SetTime(0, 0, 0);
            }

            else if (IsHoursSelected())
            {
                SetTime(0, minutes, seconds);
            }

            if (IsMinutesSelected())
            {
                SetTime(hours, 0, seconds);
            }

            if (IsSecondsSelected())
            {
                SetTime(hours, minutes, 0);
            }

            digitsEnteredCount = 0;
        }


        private void SelectAll()
        {
            if (timeTextBox == null) return;
            timeTextBox.SelectAll();
        }

        /// <summary>
        /// Selects everything before the first separator; for "09:30:00" the separator is at 2, so
        /// characters 0–1 are selected. Does nothing when the text has no separator, as when Value
        /// is null and the text is empty.
        /// </summary>
        private void SelectHours()
        {
            if (timeTextBox == null) return;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            if (firstIndex < 0)
                return;
            timeTextBox.SelectionStart = 0;
            timeTextBox.SelectionLength = firstIndex;
        }

        /// <summary>
        /// Selects the two characters right after the first separator, provided a second separator
        /// exists; for "09:30:00" this selects start 3, length 2, "30".
        /// </summary>
        private void SelectMinutes()
        {
            if (timeTextBox == null) return;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            int secondIndex = timeTextBox.Text.IndexOf(timeSeparator, firstIndex + 1);

            if (firstIndex < 0 || secondIndex < 0)
                return;

            timeTextBox.SelectionStart = firstIndex + 1;
            timeTextBox.SelectionLength = 2;
        }

        /// <summary>
        /// Selects the two characters after the second separator. In AM/PM mode it also needs the
        /// space before the designator, and it does nothing when that space is missing.
        /// </summary>
        private void SelectSeconds()
        {
            if (timeTextBox == null) return;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            int secondIndex = timeTextBox.Text.IndexOf(timeSeparator, firstIndex + 1);
            int thirdIndex = timeTextBox.Text.IndexOf(' ', secondIndex + 1);

            if (firstIndex < 0 || secondIndex < 0)
                return;

            if (TimeLength == false && showAMPM == true && thirdIndex < 0)
                return;

            timeTextBox.SelectionStart = secondIndex + 1;
            timeTextBox.SelectionLength = 2;
        }

        /// <summary>
        /// Selects the designator that follows the space after the seconds, using the length of
        /// AMText; for "09:30:00 PM" the space is at 8, so the selection is start 9, length 2.
        /// </summary>
        private void SelectAmPm()
        {
            if (timeTextBox == null) return;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            int secondIndex = timeTextBox.Text.IndexOf(timeSeparator, firstIndex + 1);
            int thirdIndex = timeTextBox.Text.IndexOf(' ', secondIndex + 1);

            if (firstIndex < 0 || secondIndex < 0)
                return;

            if (TimeLength == false && showAMPM == true && thirdIndex < 0)
                return;

            timeTextBox.SelectionStart = thirdIndex + 1;
            timeTextBox.SelectionLength = AMText.Length;
        }

        /// <summary>
        /// True when the selection covers the whole text. Empty text with no selection also counts,
        /// so typing a digit while Value is null first resets the value to 0:00:00.
        /// </summary>
        private bool IsAllSelected()
        {
            if (timeTextBox == null) return false;

            if (timeTextBox.Text.Length == timeTextBox.SelectionLength)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for a non-empty selection that starts before the first separator and ends at or
        /// before it. In "09:30:00", start 0 length 2 and start 1 length 1 qualify, while start 0
        /// length 5 does not. A bare caret never counts as hours.
        /// </summary>
        private bool IsHoursSelected()
        {
            if (timeTextBox == null) return false;

            if (timeTextBox.SelectionLength == 0)
                return false;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);

            if (firstIndex < 0)
                return false;

            if (timeTextBox.SelectionStart < firstIndex && timeTextBox.SelectionStart + timeTextBox.SelectionLength <= firstIndex)
                return true;

            return false;
        }

        /// <summary>
        /// True when the selection starts at or after the first separator and ends at or before the
        /// second, so a bare caret at 3 or 4 in "09:30:00" counts. A caret right at the second
        /// separator satisfies both this check and the seconds check, which is why the navigation
        /// handlers test later parts first.
        /// </summary>
        private bool IsMinutesSelected()
        {
            if (timeTextBox == null) return false;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            int secondIndex = timeTextBox.Text.IndexOf(timeSeparator, firstIndex + 1);

            if (firstIndex < 0 || secondIndex < 0)
                return false;

            if (timeTextBox.SelectionStart >= firstIndex && timeTextBox.SelectionStart + timeTextBox.SelectionLength <= secondIndex)
                return true;

            return false;
        }

        /// <summary>
        /// In AM/PM mode the seconds run from the second separator up to the space before the
        /// designator. Otherwise any selection starting at or after the second separator counts as
        /// seconds.
        /// </summary>
        private bool IsSecondsSelected()
        {
            if (timeTextBox == null) return false;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            int secondIndex = timeTextBox.Text.IndexOf(timeSeparator, firstIndex + 1);
            int thirdIndex = timeTextBox.Text.IndexOf(' ', secondIndex + 1);

            if (firstIndex < 0 || secondIndex < 0)
                return false;

            if (TimeLength == false && showAMPM == true && thirdIndex < 0)
                return false;

            if (TimeLength == false && showAMPM == true)
            {
                if (timeTextBox.SelectionStart >= secondIndex && timeTextBox.SelectionStart + timeTextBox.SelectionLength <= thirdIndex)
                    return true;
            }
            else
            {
                if (timeTextBox.SelectionStart >= secondIndex)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only in AM/PM mode and only when the space before the designator exists. Any selection
        /// starting at or after that space counts.
        /// </summary>
        private bool IsAmPmSelected()
        {
            if (timeTextBox == null) return false;

            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            int secondIndex = timeTextBox.Text.IndexOf(timeSeparator, firstIndex + 1);
            int thirdIndex = timeTextBox.Text.IndexOf(' ', secondIndex + 1);

            if (firstIndex < 0 || secondIndex < 0 || thirdIndex < 0)
                return false;

            if (TimeLength == true || showAMPM == false)
                return false;

            if (timeTextBox.SelectionStart >= thirdIndex)
                return true;

            return false;
        }

        /// <summary>
        /// Splits Value into parts, treating null as 0. Hours are not wrapped at 24, so durations
        /// keep their full hour count. For example, 45296 gives 12 hours, 34 minutes and 56
        /// seconds.
        /// </summary>
        private void GetCurrentTime(out int hours, out int minutes, out int seconds)
        {
            int value = Value.GetValueOrDefault();

            hours = value / 3600;
            minutes = (value % 3600) / 60;
            seconds = value % 60;
        }

        /// <summary>
        /// Records the selected part, zeroes it, redraws the text and selects the same part again,
        /// so repeated Delete presses stay on one part.
        /// </summary>
        private void HandleKeyDel()
        {
            bool setHoursSelect = false;
            bool setMinutesSelect = false;
            bool setSecondsSelect = false;
            bool setAmPmSelect = false;

            if (IsAllSelected() || IsHoursSelected())
            {
                setHoursSelect = true;
            }
            else if (IsMinutesSelected())
            {
                setMinutesSelect = true;
            }
            else if (IsSecondsSelected())
            {
                setSecondsSelect = true;
            }
            else if (IsAmPmSelected())
            {
                setAmPmSelect = true;
            }

            ClearCurrentSelection();
            UpdateText(Value);

            if (setHoursSelect == true)
            {
                SelectHours();
            }
            else if (setMinutesSelect == true)
            {
                SelectMinutes();
            }
            else if (setSecondsSelect == true)
            {
                SelectSeconds();
            }
            else if (setAmPmSelect == true)
            {
                SelectAmPm();
            }
        }

        /// <summary>
        /// Moves the selection one part to the right. The checks go from the last part to the first
        /// because a caret on a boundary matches two parts; the later part wins. A whole-text
        /// selection goes to hours. Minutes skip hidden seconds, seconds move on to AM/PM only in
        /// AM/PM mode, and an AM/PM selection stays where it is.
        /// </summary>
        private void HandleKeyRight()
        {
            if (IsAllSelected())
            {
                digitsEnteredCount = 0;
                SelectHours();
            }
            else if (IsAmPmSelected())
            {
            }
            else if (IsSecondsSelected())
            {
                digitsEnteredCount = 0;
                if (TimeLength == false && showAMPM == true)
                {
                    SelectAmPm();
                }
            }
            else if (IsMinutesSelected())
            {
                digitsEnteredCount = 0;
                if (ShowSeconds == true)
                {
                    SelectSeconds();
                }
                else
                {
                    if (TimeLength == false && showAMPM == true)
                    {
                        SelectAmPm();
                    }
                }
            }
            else if (IsHoursSelected())
            {
                digitsEnteredCount = 0;
                SelectMinutes();
            }
        }

        /// <summary>
        /// Replays a key after keyPressDelay milliseconds on a Background-priority DispatcherTimer.
        /// Each call creates its own timer and overwrites pushKeyTimer. An earlier timer still
        /// fires because its tick handler works from its own sender.
        /// </summary>
        internal void PushKey(Key key)
        {
            pushKeyTimer = new DispatcherTimer(DispatcherPriority.Background);

            pushKeyTimer.Tag = key;

            pushKeyTimer.Interval = TimeSpan.FromMilliseconds(keyPressDelay);
            pushKeyTimer.Tick += PushKeyTimer_Tick;
            pushKeyTimer.Start();

        }

        /// <summary>
        /// The timer fires once: it is stopped and detached on its first tick. The field is cleared
        /// only when it still refers to this timer, so that a newer pending timer is not lost.
        /// </summary>
        private void PushKeyTimer_Tick(object sender, EventArgs e)
        {
            var timer = (DispatcherTimer)sender;
            Key key = (Key) timer.Tag;
            timer.Stop();
            timer.Tick -= PushKeyTimer_Tick;
            if (pushKeyTimer == timer)
                pushKeyTimer = null;

            if (IsEnabled == false || CanEdit == false)
                return;
            if (timeTextBox == null)
                return;

            // Selecting everything first makes a digit restart from hours. For example, a replayed
            // D5 resets the time to 0:00:00, sets hours to 5 (Value 18000) and moves the selection
            // to minutes. ProcessKey's result is not used here.
            SelectAll();

            ProcessKey(key);
        }

        /// <summary>
        /// Mirrors HandleKeyRight: AM/PM goes back to seconds, or to minutes when seconds are
        /// hidden; seconds go to minutes; minutes go to hours; and an hours selection stays. A
        /// whole-text selection goes to hours.
        /// </summary>
        private void HandleKeyLeft()
        {
            if (IsAllSelected())
            {
                digitsEnteredCount = 0;
                SelectHours();
            }
            else if (IsAmPmSelected())
            {
                digitsEnteredCount = 0;
                if (ShowSeconds == true)
                {
                    SelectSeconds();
                }
                else
                {
                    SelectMinutes();
                }
            }
            else if (IsSecondsSelected())
            {
                digitsEnteredCount = 0;
                SelectMinutes();
            }
            else if (IsMinutesSelected())
            {
                digitsEnteredCount = 0;
                SelectHours();
            }
            else if (IsHoursSelected())
            {
            }
        }

        /// <summary>
        /// A whole-text selection first resets the value to 0:00:00 and selects hours. There is no
        /// else, so the same digit then goes into hours. Each part handler returns true when its
        /// part is complete; the counter is then reset and the next visible part is selected. On
        /// false the same part is selected again for another digit. Digits typed while AM/PM is
        /// selected are ignored.
        /// </summary>
        private void HandleDigitEntered(int digit)
        {
            if (IsAllSelected())
            {
                SetTime(0, 0, 0);
                UpdateText(Value);
                SelectHours();
                digitsEnteredCount = 0;
            }

            if (IsHoursSelected())
            {
                if (HandleHourDigitEneterd(digit))
                {
                    digitsEnteredCount = 0;

                    SelectMinutes();
                }
                else
                {
                    SelectHours();
                }
            }
            else if (IsMinutesSelected())
            {
                if (HandleMinuteDigitEneterd(digit))
                {
                    digitsEnteredCount = 0;

                    if (ShowSeconds == true)
                    {
                        SelectSeconds();
                    }
                    else
                    {
                        if (TimeLength == false && showAMPM == true)
                        {
                            SelectAmPm();
                        }
                    }
                }
                else
                {
                    SelectMinutes();
                }
            }
            else if (IsSecondsSelected())
            {
                if (HandleSecondDigitEneterd(digit))
                {
                    digitsEnteredCount = 0;
                    if (TimeLength == false && showAMPM == true)
                    {
                        SelectAmPm();
                    }
                }
                else
                {
                    SelectSeconds();
                }
            }
            else if (IsAmPmSelected())
            {
                return;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Builds the hour from typed digits and returns true when the hour part is complete. The
        /// first digit replaces the hour. A second digit is appended to the current hour, using the
        /// 12-hour figure in AM/PM mode. Rejected digits return false without changing Value or the
        /// counter. A digit that gives a time outside MinValue/MaxValue is still counted but leaves
        /// Value unchanged.
        /// </summary>
        private bool HandleHourDigitEneterd(int digit)
        {
            int hours, minutes, seconds;
            bool isAM = true;
            hours = 0;
            minutes = 0;
            seconds = 0;

            isAM = (hours < 12) ? true : false;

            // isAM comes from the current value, so a typed 12-hour figure stays in the same half
            // of the day. For example, in the afternoon, typing 1 gives 13:00, and then typing 2
            // turns 13 into 1 and then 12, which gives 12:00 PM.
            GetCurrentTime(out hours, out minutes, out seconds);
            isAM = (hours < 12) ? true : false;

            if (digitsEnteredCount == 0)
            {
                // A 12-hour clock has no hour 0, so 0 is refused as the first digit.
                if (TimeLength == false && showAMPM == true)
                {
                    if (digit == 0)
                    {
                        return false;
                    }
                }

                hours = digit;
            }
            else
            {
                if (TimeLength == false && showAMPM == true)
                {
                    if (digit > 2)
                        return false;
                }

                // In 24-hour mode, when a first digit of 2 or more is followed by a digit above 3,
                // the digit is refused, so 24 and above cannot be formed.
                if (TimeLength == false && showAMPM == false && digitsEnteredCount == 1 && hours > 1 && digit > 3)
                {
                    return false;
                }

                if (showAMPM == true && hours > 12)
                {
                    hours -= 12;
                }

                hours *= 10;
                hours += digit;
            }

            if (hours > 100000)
            {
                return false;
            }

            int time = GetTime(hours, minutes, seconds, isAM);
            if (time >= MinValue && time <= MaxValue)
            {
                SetTime(hours, minutes, seconds, isAM);
            }

            digitsEnteredCount++;


            // Clock hours complete after a first digit that cannot start a valid two-digit hour
            // (above 1 on a 12-hour clock, above 2 on a 24-hour clock) or after any second digit.
            // Durations complete after a second digit.
            if (TimeLength == false)
            {

                if (showAMPM == true)
                {
                    //max 1  - 12
                    if (digitsEnteredCount == 1 && hours > 1)
                    {
                        return true;
                    }
                }
                else
                {
                    if (digitsEnteredCount == 1 && hours > 2)
                        return true;
                }

                //only 2 digits
                if (digitsEnteredCount > 1)
                {
                    return true;
                }
            }
            else
            {
                if (digitsEnteredCount > 1)
                    return true;
            }

            // Otherwise the part also completes when appending one more digit would pass MaxValue.
            // For example, for a duration with MaxValue 36000, typing 5 gives 5 hours; 50 hours
            // (180000) exceeds the maximum, so the selection moves on to minutes.
            GetCurrentTime(out hours, out minutes, out seconds);
            time = GetTime(hours * 10, minutes, seconds, isAM);
            if (time > MaxValue)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first digit replaces the minutes. A second digit is appended to the current minutes,
        /// which after a first accepted digit are that digit. A result of 60 or more is refused
        /// without being counted. The part completes after a first digit above 5, since 6–9 cannot
        /// start a two-digit minute, or after any second digit. For example, 4 then 5 gives 45, and
        /// 7 alone gives 07 and moves on.
        /// </summary>
        private bool HandleMinuteDigitEneterd(int digit)
        {
            int minutes, seconds;
            minutes = 0;
            seconds = 0;
            int hour = 0;
            GetCurrentTime(out hour, out minutes, out seconds);

            if (digitsEnteredCount == 0)
            {
                minutes = digit;
            }
            else
            {
                minutes *= 10;
                minutes += digit;
            }
            if (minutes >= 60)
                return false;

            int time = GetTime(hour, minutes, seconds);
            if (time >= MinValue && time <= MaxValue)
            {
                SetTime(hour, minutes, seconds);
            }

            digitsEnteredCount++;

            //If first digit is greater than 5
            //there can not be any more digits after that so return true
            if (digitsEnteredCount == 1 && minutes > 5)
            {
                return true;
            }

            if (digitsEnteredCount == 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Seconds are built like minutes, with the same refusal at 60 and the same completion
        /// rule. The completion rule is applied to the typed figure, not the snapped one.
        /// </summary>
        private bool HandleSecondDigitEneterd(int digit)
        {
            int minutes, seconds;
            seconds = 0;
            minutes = 0;
            int hour = 0;

            GetCurrentTime(out hour, out minutes, out seconds);
            if (digitsEnteredCount == 0)
            {
                seconds = digit;
            }
            else
            {
                seconds *= 10;
                seconds += digit;
            }
            if (seconds >= 60)
                return false;

            var time = GetTime(hour, minutes, seconds);
            if (time >= MinValue && time <= MaxValue)
            {
                int secondResolution = SecondResolution;

                // With a resolution set, a typed figure off the grid is snapped up when the
                // current seconds are below it and down otherwise. With resolution 15, a typed 40
                // becomes 45 when the current seconds are under 40, and 30 otherwise. Snapping up
                // from 46–59 gives 60, which SetTime carries into the next minute.
                if (secondResolution > 0 && seconds % secondResolution > 0)
                {
                    if (Value % 60 < seconds)
                    {
                        SetTime(hour, minutes, seconds + (secondResolution - (seconds % secondResolution)));
                    }
                    else
                    {
                        SetTime(hour, minutes, seconds - (seconds % secondResolution));
                    }
                }
                else
                {
                    SetTime(hour, minutes, seconds);
                }
            }

            digitsEnteredCount++;

            //If first digit is greater than 5
            //there can not be any more digits after that so return true
            if (digitsEnteredCount == 1 && seconds > 5)
            {
                return true;
            }

            if (digitsEnteredCount == 2)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Parses three text parts into total seconds and returns -1 as soon as any of them fails
        /// to parse. In AM/PM mode the designator must equal AMText or PMText, otherwise the result
        /// is -1; with AM, hour 12 maps to 0.
        /// </summary>
        private int GetTime(string hourText, string minuteText, string secondText, string ampmText)
        {
            int hours = 0;
            int minutes = 0;
            int seconds = 0;

            if (int.TryParse(hourText, out hours) == false)
                return -1;
            if (int.TryParse(minuteText, out minutes) == false)
                return -1;
            if (int.TryParse(secondText, out seconds) == false)
                return -1;

            if (showAMPM == true)
            {
                if (ampmText == AMText)
                {
                    if (hours == 12)
                        hours = 0;
                }
                else if (ampmText == PMText)
                {
                    if (hours > 12)
                        hours += 12;
                }
                else
                {
                    return -1;
                }
            }

            return hours * 3600 + minutes * 60 + seconds;
        }

        /// <summary>
        /// Like the text GetTime without a designator: any unparsable part gives -1, and otherwise
        /// the result is the plain hours·3600 + minutes·60 + seconds total.
        /// </summary>
        private int GetDuration(string hourText, string minuteText, string secondText)
        {
            int hours = 0;
            int minutes = 0;
            int seconds = 0;

            if (int.TryParse(hourText, out hours) == false)
                return -1;
            if (int.TryParse(minuteText, out minutes) == false)
                return -1;
            if (int.TryParse(secondText, out seconds) == false)
                return -1;
                   
            return hours * 3600 + minutes * 60 + seconds;
        }

        /// <summary>
        /// Writes the raw total with no range check of its own; the Value change callback still
        /// clamps it.
        /// </summary>
        private void SetDuration(int hour, int minute, int second)
        {
            Value = hour * 3600 + minute * 60 + second;
        }

        /// <summary>
        /// Takes the hour as a 24-hour or duration figure. For example, 1, 2, 3 gives 3723.
        /// Assigning Value runs the clamp, redraw and ValueChanged path in OnValuePropertyChanged.
        /// </summary>
        private void SetTime(int hour, int minute, int second)
        {
            Value = hour * 3600 + minute * 60 + second;
        }

        /// <summary>
        /// In AM/PM mode the hour is a 12-hour figure: 12 AM becomes 0 and 1–11 PM gain 12, so 7 PM
        /// gives 19 × 3600 = 68400. Totals below 0 are not written.
        /// </summary>
        private void SetTime(int hour, int minute, int second, bool isAM)
        {
            if (showAMPM == true)
            {
                if (isAM == true)
                {
                    if (hour == 12)
                        hour = 0;
                }
                else
                {
                    if (hour < 12)
                        hour += 12;
                }
            }

            if (hour * 3600 + minute * 60 + second >= 0)
            {
                Value = hour * 3600 + minute * 60 + second;
            }
        }
        #endregion Key Management

        #region Window Events
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // When the control itself receives focus, its text is selected from the start and
            // focus is passed on to the inner TextBox, where keys and selection are handled.
            base.OnGotFocus(e);
            if (timeTextBox != null)
            {
                timeTextBox.SelectAll();
                FocusHour();
                timeTextBox.Focus();
            }
        }

        private void FocusHour()
        {
            timeTextBox.SelectionStart = 0;
        }
        #endregion Window Events

        #region OnApplyTemplate
        /// <summary>
        /// May run again when the template changes, so handlers attached to the previous parts are
        /// detached first. If PART_Time is missing, the method returns before wiring the TextBox
        /// and before setting up the buttons' state, the column and the checkbox.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (timeTextBox != null)
            {
                unregisterEvents();
            }

            upButton = this.GetTemplateChild("PART_UpButton") as System.Windows.Controls.Primitives.RepeatButton;
            if (upButton != null)
            {
                upButton.Click += upButton_Click;
            }
            downButton = this.GetTemplateChild("PART_DownButton") as System.Windows.Controls.Primitives.RepeatButton;
            if (downButton != null)
            {
                downButton.Click += downButton_Click;
            }

            timeTextBox = this.GetTemplateChild("PART_Time") as TextBox;
            if (timeTextBox == null)
                return;

            timeTextBox.AllowDrop = false;
            // The caret is hidden because the highlighted selection alone marks the active part.
            timeTextBox.CaretBrush = Brushes.Transparent;

            // Intercept Paste command
            timeTextBox.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnPasteCommand, CanExecutePaste));

            // Copy, Cut and Paste are also intercepted by name in TextBox_PreviewExecuted.
            CommandManager.AddExecutedHandler(timeTextBox, TextBox_PreviewExecuted);

            // showAMPM must be set before the first UpdateText so that the initial text is drawn
            // in the right format.
            showAMPM = (TimeLength == true) ? false : Utilities.HasAMPMTimeFormat;
            UpdateText(Value);

            timeTextBox.PreviewMouseDown += timeTextBox_PreviewMouseDown;
            timeTextBox.MouseLeftButtonUp += timeTextBox_MouseLeftButtonUp;
            timeTextBox.MouseLeftButtonDown += timeTextBox_MouseLeftButtonDown;
            timeTextBox.GotFocus += timeTextBox_GotFocus;
            timeTextBox.TextChanged += TimeTextBox_TextChanged;
            timeTextBox.PreviewKeyDown += TimeTextBox_PreviewKeyDown;

            // The empty menu, together with a ContextMenuOpening handler that marks the event
            // handled, keeps the TextBox's default editing menu from appearing.
            timeTextBox.ContextMenu = new ContextMenu();
            timeTextBox.ContextMenuOpening += timeTextBox_ContextMenuOpening;

            // SelectionChanged is where a pending mouse click is turned into a whole-part
            // selection.
            timeTextBox.SelectionChanged += timeTextBox_SelectionChanged;

            if (InGrid == true)
            {
                Background = Brushes.Transparent;
            }
            else
            {
                Background = Brushes.White;
            }

            if (IsFocused)
            {
                timeTextBox.Focus();
            }

            // The inner TextBox is taken out of the tab order so that Tab reaches the control
            // once; OnGotFocus then forwards focus into the box.
            timeTextBox.IsTabStop = false;

            base.OnApplyTemplate();
            // Applies CanEdit to the buttons now. Afterwards OnPropertyChanged keeps them in step.
            upButton.IsEnabled = CanEdit;
            downButton.IsEnabled = CanEdit;
            UpdateText(Value);
            if (IsKeyboardFocusWithin)
            {
                timeTextBox.SelectAll();
                FocusHour();
                timeTextBox.Focus();
            }

            columnEnableDisable = this.GetTemplateChild("columnEnableBox") as ColumnDefinition;
            if (columnEnableDisable != null)
            {
                if (CanEnableDisable == true)
                {
                    columnEnableDisable.Width = new GridLength(18);
                }
                else
                {
                    columnEnableDisable.Width = new GridLength(0);
                }
            }

            // The checkbox starts in step with whether Value is null. Checked and Unchecked share
            // one handler, which reads IsChecked to tell them apart.
            cbEnableDisable = this.GetTemplateChild("PART_EnableCheckbox") as CheckBox;
            if (cbEnableDisable != null)
            {
                if (Value != null)
                {
                    cbEnableDisable.IsChecked = true;
                }
                else
                {
                    cbEnableDisable.IsChecked = false;
                }
                cbEnableDisable.Checked += CbEnableDisable_Checked;
                cbEnableDisable.Unchecked += CbEnableDisable_Checked;
            }
        }

        /// <summary>
        /// Acts only while CanEnableDisable is true. Unchecking clears Value to null; checking sets
        /// 0 only when Value is null and keeps an existing value otherwise. The Value change then
        /// sets IsChecked to the state it already has.
        /// </summary>
        private void CbEnableDisable_Checked(object sender, RoutedEventArgs e)
        {
            if (CanEnableDisable == true)
            {
                if(cbEnableDisable.IsChecked == false)
                {
                    Value = null;
                }
                else
                {
                    if(Value == null)
                        Value = 0;
                }
            }
        }

        private void TimeTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void TimeTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs after the TextBox has placed its own selection for a mouse press, and replaces that
        /// selection with the whole part under the pressed character. The field is cleared before
        /// selecting because the new selection raises SelectionChanged again, which would otherwise
        /// repeat the work.
        /// </summary>
        private void timeTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (selectByCharacterIndex >= 0)
            {
                var index = selectByCharacterIndex;
                selectByCharacterIndex = -1;
                SelectPartByCharacterIndex(index);
            }
        }

        private void timeTextBox_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        public static void OnPasteCommand(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reporting the command as unavailable keeps Paste from running, whether it comes from
        /// keyboard or menu.
        /// </summary>
        private void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disable the Paste command
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Detaches the button Click handlers and the TextBox's PreviewMouseDown and
        /// ContextMenuOpening handlers before a new template's parts are wired.
        /// </summary>
        private void unregisterEvents()
        {
            downButton.Click -= downButton_Click;
            upButton.Click -= upButton_Click;

            timeTextBox.PreviewMouseDown -= timeTextBox_PreviewMouseDown;
            timeTextBox.ContextMenuOpening -= timeTextBox_ContextMenuOpening;
        }
        #endregion OnApplyTemplate


        /// <summary>
        /// Marking the opening handled stops any context menu from showing over the text.
        /// </summary>
        private void timeTextBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Passing true for snapToText returns the nearest character index instead of -1 when the
        /// press is between characters. The part is selected later, in SelectionChanged.
        /// </summary>
        private void timeTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Get the character index closest to the mouse.
            var position = timeTextBox.GetCharacterIndexFromPoint(e.GetPosition(timeTextBox), true);

            selectByCharacterIndex = position;

        }
        private void timeTextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void timeTextBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        #region Selection Change
        /// <summary>
        /// Selected the item based on the given index which is based on the text.
        /// </summary>
        /// <param name="index"></param>
        private void SelectPartByIndex(int index)
        {
            // IMPORTANT
            // Unfortunately neccessary to delay selection so that it does not get overridden
            // elsewhere.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                        {
                        // Queued on the application dispatcher at Background priority, which runs
                        // after pending input processing, so that selection changes made by that
                        // processing do not override this one.
                        SelectPartByCharacterIndex(index);
                        }),
                    DispatcherPriority.Background);
        }

        /// <summary>
        /// Selects the part of the time at the given character index.
        /// </summary>
        /// <param name="index"></param>
        private void SelectPartByCharacterIndex(int index)
        {
            // Maps a character index to a part. Up to and including the first separator is hours;
            // up to the second separator is minutes; up to the space, or the end of the text
            // without a designator, is seconds, when shown; anything beyond is AM/PM, in AM/PM
            // mode only. For "09:30:00 PM", index 2 selects hours, 4 minutes, 6 seconds and 10 the
            // designator.
            int firstIndex = timeTextBox.Text.IndexOf(timeSeparator);
            int secondIndex = timeTextBox.Text.IndexOf(timeSeparator, firstIndex + 1);
            int thirdIndex = timeTextBox.Text.IndexOf(' ', secondIndex + 1);

            if (firstIndex < 0 || secondIndex < 0)
                return;

            // Without a designator there is no space, so everything after the second separator
            // counts as seconds.
            if (TimeLength == true || showAMPM == false)
                thirdIndex = timeTextBox.Text.Length;

            // In AM/PM mode a text with no space after the seconds leaves thirdIndex at -1, and
            // nothing is selected.
            if (thirdIndex < secondIndex)
                return;
            // A click starts a fresh entry in the chosen part.
            digitsEnteredCount = 0;
            if (index <= firstIndex)
            {
                SelectHours();
            }
            else if (index <= secondIndex)
            {
                SelectMinutes();
            }
            else if (index <= thirdIndex)
            {
                if (ShowSeconds == true)
                {
                    SelectSeconds();
                }
            }
            else
            {
                if (TimeLength == false && showAMPM == true)
                {
                    SelectAmPm();
                }
            }
        }
        #endregion Selection Change

        #region Inc / Desc
        private void downButton_Click(object sender, RoutedEventArgs e)
        {
            decTime();
        }

        private void upButton_Click(object sender, RoutedEventArgs e)
        {
            incTime();
        }

        /// <summary>
        /// Steps the selected part up by one. Clock hours wrap from 23 to 0, while duration hours
        /// grow without limit. Minutes and seconds wrap to 0 without carrying into the next part,
        /// and AM/PM adds or removes 12 hours. The result is written only when it lies within
        /// MinValue/MaxValue; the selection is restored either way. With no part selected, the
        /// current time is rewritten unchanged.
        /// </summary>
        private void incTime()
        {
            int hours, minutes, seconds;
            bool setHoursSelect = false;
            bool setMinutesSelect = false;
            bool setSecondsSelect = false;
            bool setAmPmSelect = false;

            GetCurrentTime(out hours, out minutes, out seconds);

            if (IsHoursSelected())
            {
                setHoursSelect = true;
                if (TimeLength == false)
                {
                    if (hours + 1 > 23)
                    {
                        hours = 0;
                    }
                    else
                    {
                        hours++;
                    }
                }
                else
                {
                    hours++;
                }
            }
            else if (IsMinutesSelected())
            {
                setMinutesSelect = true;
                if (minutes + 1 > 59)
                {
                    minutes = 0;
                }
                else
                {
                    minutes++;
                }
            }
            else if (IsSecondsSelected())
            {
                setSecondsSelect = true;
                int secondResolution = SecondResolution;

                // With a resolution, the step is added and the result is rounded down to a
                // multiple. With resolution 15, 7 becomes 22 and then 15, while 50 becomes 65,
                // which is over 59 and wraps to 0.
                if (secondResolution > 0)
                {
                    if (seconds + secondResolution > 59)
                    {
                        seconds = 0;
                    }
                    else
                    {
                        seconds += secondResolution;
                        seconds = seconds - (seconds % secondResolution);
                    }
                }
                else
                {
                    if (seconds + 1 > 59)
                    {
                        seconds = 0;
                    }
                    else
                    {
                        seconds++;
                    }
                }
            }
            else if (IsAmPmSelected())
            {
                setAmPmSelect = true;
                if (hours < 12)
                {
                    hours += 12;
                }
                else
                {
                    hours -= 12;
                }

            }
            int time = GetTime(hours, minutes, seconds);
            if (time >= MinValue && time <= MaxValue)
            {
                SetTime(hours, minutes, seconds);
            }

            if (setHoursSelect == true)
            {
                SelectHours();
            }
            else if (setMinutesSelect == true)
            {
                SelectMinutes();
            }
            else if (setSecondsSelect == true)
            {
                SelectSeconds();
            }
            else if (setAmPmSelect == true)
            {
                SelectAmPm();
            }
        }

        /// <summary>
        /// Hours are taken as a 24-hour or duration figure, with no conversion.
        /// </summary>
        private int GetTime(int hours, int minutes, int seconds)
        {
            return hours * 3600 + minutes * 60 + seconds;
        }

        /// <summary>
        /// Applies the same 12-hour conversion as the four-argument SetTime, so the bounds check
        /// tests the value that SetTime would store. Outside AM/PM mode, isAM is ignored.
        /// </summary>
        private int GetTime(int hours, int minutes, int seconds, bool isAM)
        {
            if (showAMPM == true && isAM == true)
            {
                if (hours == 12)
                    hours = 0;
            }
            else if (showAMPM == true)
            {
                if (hours < 12)
                    hours += 12;
            }
            return hours * 3600 + minutes * 60 + seconds;
        }

        /// <summary>
        /// Mirrors incTime. Clock hours wrap from 0 to 23, duration hours stop at 0, minutes and
        /// seconds wrap to 59, and AM/PM toggles by 12 hours. The result is written only within
        /// MinValue/MaxValue, and the selected part is restored afterwards.
        /// </summary>
        private void decTime()
        {
            int hours, minutes, seconds;
            bool setHoursSelect = false;
            bool setMinutesSelect = false;
            bool setSecondsSelect = false;
            bool setAmPmSelect = false;

            GetCurrentTime(out hours, out minutes, out seconds);

            if (IsHoursSelected())
            {
                setHoursSelect = true;
                if (TimeLength == false)
                {
                    if (hours == 0)
                    {
                        hours = 23;
                    }
                    else
                    {
                        hours--;
                    }
                }
                else
                {
                    if (hours > 0)
                        hours--;
                }
            }
            else if (IsMinutesSelected())
            {
                setMinutesSelect = true;
                if (minutes == 0)
                {
                    minutes = 59;
                }
                else
                {
                    minutes--;
                }
            }
            else if (IsSecondsSelected())
            {
                setSecondsSelect = true;
                int secondResolution = SecondResolution;

                // With a resolution, 0 wraps to the last multiple below 60 (45 for resolution 15).
                // Otherwise the step is subtracted, the result is rounded down to a multiple and
                // floored at 0. With resolution 15, 40 becomes 25 and then 15, and 20 becomes 5
                // and then 0.
                if (secondResolution > 0)
                {
                    if (seconds == 0)
                    {
                        seconds = 60 - secondResolution;
                    }
                    else
                    {
                        seconds -= secondResolution;
                        seconds = seconds - (seconds % secondResolution);
                        if (seconds < 0)
                            seconds = 0;
                    }
                }
                else
                {
                    if (seconds == 0)
                    {
                        seconds = 59;
                    }
                    else
                    {
                        seconds--;
                    }
                }
            }
            else if (IsAmPmSelected())
            {
                setAmPmSelect = true;
                if (hours < 12)
                {
                    hours += 12;
                }
                else
                {
                    hours -= 12;
                }
            }


            int time = GetTime(hours, minutes, seconds);
            if (time >= MinValue && time <= MaxValue)
            {
                SetTime(hours, minutes, seconds);
            }

            if (setHoursSelect == true)
            {
                SelectHours();
            }
            else if (setMinutesSelect == true)
            {
                SelectMinutes();
            }
            else if (setSecondsSelect == true)
            {
                SelectSeconds();
            }
            else if (setAmPmSelect == true)
            {
                SelectAmPm();
            }

        }

        #endregion Inc / Desc

        #region Properties
        /// <summary>
        /// Errors collected by the ValidationHelper for the Value property.
        /// </summary>
        public IList<string> ValidationErrors
        {
            get { return validationHelper.ValidationErrors; }
        }
        #endregion Properties

        /// <summary>
        /// Applies FocusBackground while focus is anywhere inside the control, including the inner
        /// TextBox. When focus leaves, the InGrid-based background comes back and the whole text is
        /// selected, so the next digit typed after returning starts from hours.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);

            if (IsKeyboardFocusWithin == true)
            {
                Background = FocusBackground;
            }
            else
            {
                if (InGrid == true)
                {
                    Background = Brushes.Transparent;
                }
                else
                {
                    Background = Brushes.White;
                }

                SelectAll();
            }
        }

        #region TextBox Events
        /// <summary>
        /// Commands are matched by the Text of the RoutedUICommand. Executions named Copy, Cut or
        /// Paste are marked handled, which stops them from routing any further.
        /// </summary>
        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string commandName = ((RoutedUICommand)e.Command).Text;

            if (commandName == "Copy" || commandName == "Cut" || commandName == "Paste")
            {
                e.Handled = true;
            }
        }
        #endregion TextBox Events

        #region ToString
        /// <summary>
        /// Returns the displayed text, which is empty when Value is null, or an empty string before
        /// the template has supplied PART_Time.
        /// </summary>
        public override string ToString()
        {
            if (timeTextBox == null)
            {
                return string.Empty;
            }

            return timeTextBox.Text;
        }
        #endregion ToString
    }
}
