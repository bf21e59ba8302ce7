/*
 * Shows and edits a 14-bit irrigation-day mask as two rows of seven weekday cells, or, when
 * DaysMethod is not 0, as one interval number in a spinner. Value is the shared state: RefreshView
 * paints its bits, Tb_MouseUp flips them on cell clicks, the spinner's change handler overwrites
 * it, and ToString turns it into text. Changes to Value and DaysMethod do not redraw at once; each
 * schedules RefreshView on the dispatcher at idle priority about 200 ms later. Cell clicks are
 * wired only once a non-null DataContext arrives, and keys given to PushKey reach the spinner
 * through a short-lived dispatcher timer.
 */
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;

namespace SYTAREX.UI.Controls.IrrigationProgram
{
    /// <summary>
    /// IrrDaysView.xaml 的交互逻辑
    /// </summary>
    public partial class IrrDaysView : UserControl
    {
        #region DependencyProperty
        /// <summary>
        /// When true, the control fills its cell and drops its own borders and background, so it
        /// blends into a host grid; focus then gives it a white background.
        /// </summary>
        public static readonly DependencyProperty InGridProperty =
            DependencyProperty.Register(
            "InGrid", typeof(bool), typeof(IrrDaysView),
            new UIPropertyMetadata(false, OnInGridChanged));

        public bool InGrid
        {
            get { return (bool)GetValue(InGridProperty); }
            set { SetValue(InGridProperty, value); }
        }

        /// <summary>
        /// The false branch only puts the 1-pixel borders back; the alignments, transparent
        /// backgrounds and ShowDisableStatus value set by the true branch are left as they are.
        /// </summary>
        private static void OnInGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IrrDaysView daysView = d as IrrDaysView;
            if (daysView == null)
            {
                return;
            }

            if (daysView.InGrid)
            {
                daysView.HorizontalAlignment = HorizontalAlignment.Stretch;
                daysView.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                daysView.VerticalAlignment = VerticalAlignment.Stretch;
                daysView.VerticalContentAlignment = VerticalAlignment.Stretch;

                daysView.WeekDaysBorder.BorderThickness = new Thickness(0);

                daysView.Background = Brushes.Transparent;

                daysView.DaysIntervalSpinner.Background = Brushes.Transparent;
                daysView.DaysIntervalSpinner.BorderThickness = new Thickness(0);
                daysView.DaysIntervalSpinner.ShowDisableStatus = false;
            }
            else
            {
                daysView.WeekDaysBorder.BorderThickness = new Thickness(1);
                daysView.DaysIntervalSpinner.BorderThickness = new Thickness(1);
            }
        }

        /// <summary>
        /// Colours the weekday border by focus, so the user sees that the control is active; the
        /// focus event handler added in the constructor runs as well and sets the background.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);

            if (this.IsKeyboardFocusWithin)
            {
                WeekDaysBorder.BorderBrush = Brushes.DeepSkyBlue;
            }
            else
            {
                WeekDaysBorder.BorderBrush = Brushes.DarkGray;
            }
        }



        //------------------------------------------------------------------

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(
            "IsEditable", typeof(bool), typeof(IrrDaysView),
            new UIPropertyMetadata(true, OnIsEditableChanged));

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Turning editing off only blocks focus here; the spinner's own input and the day cells
        /// are still handled elsewhere, and IsEditable is checked again in Tb_MouseUp and
        /// PushKeyTimer_Tick.
        /// </summary>
        private static void OnIsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IrrDaysView daysView = d as IrrDaysView;
            if (daysView == null)
            {
                return;
            }

            if (daysView.IsEditable)
            {
                daysView.GridDaysView.Focusable = true;
                daysView.DaysIntervalSpinner.Focusable = true;
            }
            else
            {
                // This stops the grid and spinner from taking focus. Cell clicks are ignored in
                // Tb_MouseUp.
                daysView.GridDaysView.Focusable = false;
                daysView.DaysIntervalSpinner.Focusable = false;
            }
        }



        //------------------------------------------------------------------

        public static readonly DependencyProperty DaysMethodProperty =
            DependencyProperty.Register(
            "DaysMethod", typeof(int), typeof(IrrDaysView),
            new UIPropertyMetadata(0, OnDaysMethodChanged));

        /// <summary>
        /// 0 selects the weekday-mask mode; 1 makes Value an interval number shown in the spinner.
        /// Other non-zero values show the spinner here, but ToString and RefreshView treat only 1
        /// as the interval mode.
        /// </summary>
        public int DaysMethod
        {
            get { return (int)GetValue(DaysMethodProperty); }
            set { SetValue(DaysMethodProperty, value); }
        }

        private static void OnDaysMethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IrrDaysView daysView = d as IrrDaysView;
            if (daysView == null)
            {
                return;
            }

            // When switching to the spinner, the current Value is copied into it, so the number
            // shown matches the stored mask value.
            Action action = () =>
            {
                if (daysView.DaysMethod == 0)
                {
                    daysView.DaysIntervalSpinner.Visibility = Visibility.Collapsed;                   
                    daysView.WeekDaysBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    daysView.DaysIntervalSpinner.Visibility = Visibility.Visible;
                    daysView.WeekDaysBorder.Visibility = Visibility.Collapsed;                
                    daysView.DaysIntervalSpinner.Value = daysView.Value;
                }
                daysView.RefreshView();
            };
            
            // The continuation runs on a thread-pool thread, so the UI work is passed back to the
            // control's dispatcher; the 200 ms delay plus idle priority lets related property
            // changes settle before the view is rebuilt. Each change schedules its own refresh;
            // they are not merged.
            System.Threading.Tasks.Task.Delay(200).ContinueWith(t =>
            {
                daysView.Dispatcher.BeginInvoke(action, DispatcherPriority.ApplicationIdle);
            });
         }
        //------------------------------------------------------------------
        public int CurrentWeek
        {
            get { return (int)GetValue(CurrentWeekProperty); }
            set { SetValue(CurrentWeekProperty, value); }
        }
        public static readonly DependencyProperty CurrentWeekProperty =
          DependencyProperty.Register(
          "CurrentWeek", typeof(int), typeof(IrrDaysView),
          new UIPropertyMetadata(1, OnCurrentWeekChanged));

        /// <summary>
        /// Any value other than 1 shows the second-week indicator, so 0 or 3 behave like 2. Hidden
        /// rather than Collapsed keeps the indicator column the same width.
        /// </summary>
        private static void OnCurrentWeekChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IrrDaysView daysView = d as IrrDaysView;
            if (daysView == null)
            {
                return;
            }

            if (daysView.CurrentWeek == 1)
            {
                daysView.Week1Indicator.Visibility = Visibility.Visible;
                daysView.Week2Indicator.Visibility = Visibility.Hidden;
            }
            else
            {
                daysView.Week1Indicator.Visibility = Visibility.Hidden;
                daysView.Week2Indicator.Visibility = Visibility.Visible;
            }
        }

        //------------------------------------------------------------------

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
            "Value", typeof(int), typeof(IrrDaysView),
            new UIPropertyMetadata(0, OnValueChanged));
        /// <summary>
        /// Bits 0–6 hold the first week and bits 7–13 the second, each by DayOfWeek order (Sunday =
        /// 0), except that Monday-first cultures swap the two Sunday bits as shown in RefreshView.
        /// In interval mode the whole int is the day count.
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IrrDaysView daysView = d as IrrDaysView;

            if (daysView == null)
            {
                return;
            }

            Action action = () =>
            {
                daysView.RefreshView();
            };

            // Same deferred refresh as for DaysMethod, so a Value set before the template or
            // DataContext is ready is still drawn.
            System.Threading.Tasks.Task.Delay(200).ContinueWith(t =>
            {
                daysView.Dispatcher.BeginInvoke(action, DispatcherPriority.ApplicationIdle);
            });

        }

        #endregion

        #region ToString

        /// <summary>
        /// Builds readable text from the mask using the cell texts, which are culture day names.
        /// For example, with Monday first and bits 1 and 8 set, the result is the week-1 label plus
        /// " Mo" and the week-2 label plus " Mo". With no bits set it returns a single space.
        /// </summary>
        public override string ToString()
        {
            int currentValue = Value;
            // Interval mode prints the number alone, with no day names.
            if(DaysMethod == 1)
            {
                return currentValue.ToString();
            }

            DayOfWeek firstDayOfWeek = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

            string week1 = string.Empty;
            string week2 = string.Empty;

            for (int i = 0; i < 7; i++)
            {
                // Rotates the cell position into a bit index: with Monday first (1), i = 0 gives
                // bit 1 and i = 5 gives bit 6, while i = 6 would give bit 0.
                int bitIndex = (i + (int)firstDayOfWeek) % 7;
                // For Monday-first cultures the Sunday cell of week 1 reads bit 7 instead of bit
                // 0; the second loop mirrors this so week 2's Sunday reads bit 0. These loops must
                // match RefreshView, or the text and the highlighted cells would disagree.
                if (firstDayOfWeek != 0 && firstDayOfWeek == DayOfWeek.Monday && i == 6)//强制面对星期日的输入为一周的日期0~6，
                {
                    bitIndex = 7;
                }
                // Cells 0–6 are named W1… and 7–13 W2…, so the name check sorts each set day into
                // its week's string.
                bool isSet = (currentValue & (1 << bitIndex)) != 0;
                TextBlock tb = daysControls[i];
                if (isSet)
                {
                    if (tb.Name.StartsWith("W1"))
                    {
                        week1 += tb.Text + ",";
                    }
                    else
                    {
                        week2 += tb.Text + ",";
                    }
                }
            }

            for (int i = 0; i < 7; i++)
            {
                // Second-week bits start at 7: with Monday first, i = 0 gives bit 8 (Monday) and i
                // = 6 would give bit 7, but it is moved to bit 0.
                int bitIndex = 7 + (i + (int)firstDayOfWeek) % 7;
                if (firstDayOfWeek != 0 && firstDayOfWeek == DayOfWeek.Monday && i == 6)//强制面对星期日的输入为一周的日期0~6，
                {
                    bitIndex = 0;
                }
                bool isSet = (currentValue & (1 << bitIndex)) != 0;
                TextBlock tb = daysControls[i+7];
                if (isSet)
                {
                    if (tb.Name.StartsWith("W1"))
                    {
                        week1 += tb.Text + ",";
                    }
                    else
                    {
                        week2 += tb.Text + ",";
                    }
                }
            }
            // The label is added only when the week has at least one set day, so an empty week
            // adds no text.
            if (!string.IsNullOrEmpty(week1))
            {
                week1 = SytarexDictionary.IrrigationGroupDef_Week1 + " " + week1;
            }
            if (!string.IsNullOrEmpty(week2))
            {
                week2 = SytarexDictionary.IrrigationGroupDef_Week2 + " " + week2;
            }
            // Each added day leaves a trailing comma; only the last one is cut off.
            if (week1.EndsWith(","))
            {
                week1 = week1.Substring(0, week1.Length - 1);
            }
            if (week2.EndsWith(","))
            {
                week2 = week2.Substring(0, week2.Length - 1);
            }
            return week1 + " " + week2;
        }
        #endregion

        #region private

        /// <summary>
        /// Rebuilds everything the user sees from Value and the mode properties: font size, week
        /// indicators, and the per-cell colours and Tags. The Tag stored on each cell is the bit
        /// that Tb_MouseUp later flips, so cell positions and bits stay linked only through this
        /// method.
        /// </summary>
        private void RefreshView()
        {
            this.SetFontSize();
            // The indicator text depends on flow direction, so a right-to-left layout gets a
            // different glyph.
            if (this.FlowDirection == FlowDirection.LeftToRight)
            {
                Week1Indicator.Text = "4";
                Week2Indicator.Text = "4";
            }
            else
            {
                Week1Indicator.Text = "3";
                Week2Indicator.Text = "3";
            }
            int currentValue = Value;
            // In interval mode only the spinner is synced; the day cells are left as they were.
            if (DaysMethod == 1)
            {
                DaysIntervalSpinner.Value = currentValue;
                return;
            }
            DayOfWeek firstDayOfWeek = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // One-week mode colours only cells 0–6 and uses the plain rotation without the
            // Monday-first Sunday remap, so Sunday keeps bit 0 here. Week-2 cells keep their old
            // Tags and colours, but their row has zero height.
            if (OneWeekView)
            {
                for (int i = 0; i < 7; i++)
                {
                    int bitIndex = (i + (int)firstDayOfWeek) % 7;
                    bool isSet = (currentValue & (1 << bitIndex)) != 0;
                    TextBlock tb = daysControls[i];
                    tb.Tag = bitIndex;
                    if (isSet)
                    {
                        tb.Foreground = Brushes.White;
                        tb.Background = Brushes.Blue;
                    }
                    else
                    {
                        // Unset cells get an almost fully transparent white rather than no brush,
                        // so they look empty but still have a painted background.
                        tb.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
                        tb.Foreground = Brushes.Black;
                    }
                }
                return;
            }

            // Two-week mode: each loop repeats the bit mapping used by ToString and stores it in
            // Tag, so a click flips exactly the bit that lit the cell.
            for (int i = 0; i < 7; i++)
            {
                int bitIndex = (i + (int)firstDayOfWeek) % 7;
                if (firstDayOfWeek != 0 && firstDayOfWeek == DayOfWeek.Monday && i == 6)//强制面对星期日的输入为一周的日期0~6，
                {
                    bitIndex = 7;
                }
                bool isSet = (currentValue & (1 << bitIndex)) != 0;
                TextBlock tb = daysControls[i];
                tb.Tag = bitIndex;
                if (isSet)
                {
                    tb.Foreground = Brushes.White;
                    tb.Background = Brushes.Blue;
                }
                else
                {

                    tb.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
                    tb.Foreground = Brushes.Black;

                }
            }

            for (int i = 0; i < 7; i++)
            {
                int bitIndex = 7 + (i + (int)firstDayOfWeek) % 7;
                if (firstDayOfWeek != 0 && firstDayOfWeek == DayOfWeek.Monday && i == 6)//强制面对星期日的输入为一周的日期0~6，
                {
                    bitIndex = 0;
                }
                bool isSet = (currentValue & (1 << bitIndex)) != 0;
                TextBlock tb = daysControls[i + 7];
                tb.Tag = bitIndex;
                if (isSet)
                {
                    tb.Foreground = Brushes.White;
                    tb.Background = Brushes.Blue;
                }
                else
                {
                    tb.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
                    tb.Foreground = Brushes.Black;
                }
            }
        }
        #endregion

        #region OneWeek
        /// <summary>
        /// Switching to one week gives the first row the full 28 px height and collapses the second
        /// row and both week-label columns to zero.
        /// </summary>
        public static readonly DependencyProperty OneWeekViewProperty =
            DependencyProperty.Register(
            "OneWeekView", typeof(bool), typeof(IrrDaysView),
            new UIPropertyMetadata(false, OnOneWeekViewChanged));

        public bool OneWeekView
        {
            get { return (bool)GetValue(OneWeekViewProperty); }
            set { SetValue(OneWeekViewProperty, value); }
        }

        public bool FinishPrepareInGrid { get; internal set; }

        /// <summary>
        /// Only the grid sizes change here; cell colours and Tags are updated at the next
        /// RefreshView.
        /// </summary>
        private static void OnOneWeekViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IrrDaysView daysView = d as IrrDaysView;
            if (daysView == null)
            {
                return;
            }

            if (daysView.OneWeekView)
            {
                daysView.FirstWeekRow.Height = new GridLength(28);
                daysView.SecondWeekRow.Height = new GridLength(0);
                daysView.WeekTextColumn.Width = new GridLength(0);
                daysView.WeekIndicatorColumn.Width = new GridLength(0);
            }
            else
            {
                daysView.FirstWeekRow.Height = new GridLength(14);
                daysView.SecondWeekRow.Height = new GridLength(14);
                daysView.WeekTextColumn.Width = new GridLength(10);
                daysView.WeekIndicatorColumn.Width = new GridLength(10);
            }
        }

        #endregion

        #region GridDaysView
        /// <summary>
        /// Fixed order: indexes 0–6 are the week-1 cells and 7–13 the week-2 cells; RefreshView,
        /// ToString and SetFontSize all rely on this order.
        /// </summary>
        TextBlock[] daysControls;
        private DispatcherTimer pushKeyTimer;

        /// <summary>
        /// The cell array must be filled before day names are set and before any refresh runs,
        /// since those steps index into it.
        /// </summary>
        public IrrDaysView()
        {
            InitializeComponent();
            this.FontSize = 12;


            WeekDaysBorder.BorderThickness = new Thickness(1);
            DaysIntervalSpinner.BorderThickness = new Thickness(1);

            daysControls = new TextBlock[]
            {
                W1D1,W1D2,W1D3,W1D4,W1D5,W1D6,W1D7,
                W2D1,W2D2,W2D3,W2D4,W2D5,W2D6,W2D7
            };


            RegisterEvents();


            // ShortestDayNames is in Sunday-first order, so the same rotation as the bit mapping
            // is used: with Monday first, cell 0 gets dayNames[1] and cell 6 gets dayNames[0].
            // Both weeks get the same names.
            string[] dayNames = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortestDayNames;
            DayOfWeek firstDayOfWeek = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            for (int i = 0; i < 7; i++)
            {
                int index = ((int)firstDayOfWeek + i) % 7;
                daysControls[i].Text = dayNames[index];
                daysControls[i].Width = 15;

                daysControls[i + 7].Text = dayNames[index];
                daysControls[i + 7].Width = 15;
            }

            this.IsKeyboardFocusWithinChanged += new System.Windows.DependencyPropertyChangedEventHandler(IrrDaysView_IsKeyboardFocusWithinChanged);

            DaysIntervalSpinner.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Cell text is three quarters of the control's font size, so the default 12 gives 9;
        /// one-week mode always uses 12 because its single row is twice as tall.
        /// </summary>
        private void SetFontSize()
        {
            double fontSize = this.FontSize * 3 / 4;

            if (OneWeekView)
            {
                fontSize = 12;
            }
            for (int i = 0; i < 7; i++)
            {
                daysControls[i].FontSize = fontSize;
                daysControls[i + 7].FontSize = fontSize;
            }
        }

        /// <summary>
        /// Only an in-grid control changes background with focus: white while it has focus,
        /// transparent otherwise.
        /// </summary>
        private void IrrDaysView_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (InGrid && this.IsKeyboardFocusWithin)
            {
                this.Background = Brushes.White;
            }
            else
            {
                this.Background = Brushes.Transparent;
            }
        }


        private void RegisterEvents()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(IrrDaysView_DataContextChanged);
        }

        /// <summary>
        /// Click handlers are removed before they are added again, so each cell never has more than
        /// one. With a null DataContext the cells get no click handler and no refresh.
        /// </summary>
        private void IrrDaysView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != e.NewValue)
            {
                for (int i = 0; i < daysControls.Length; i++)
                {
                    daysControls[i].PreviewMouseUp -= new MouseButtonEventHandler(Tb_MouseUp);
                }
                if (this.DataContext != null)
                {
                    for (int i = 0; i < daysControls.Length; i++)
                    {
                        daysControls[i].PreviewMouseUp += new MouseButtonEventHandler(Tb_MouseUp);
                    }

                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Linear search for a cell's position in daysControls; returns -1 for a TextBlock that is
        /// not one of the 14 cells.
        /// </summary>
        private int GetIndex(TextBlock tb)
        {
            for (int i = 0; i < daysControls.Length; i++)
            {
                if (daysControls[i] == tb)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Flips the bit stored in the clicked cell's Tag and writes the result back to Value,
        /// which schedules a redraw. Example: Value = 2 (bit 1 set) and a click on the cell tagged
        /// 1 clears it, so Value becomes 0.
        /// </summary>
        private void Tb_MouseUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = e.Source as TextBlock;
            if (tb != null && IsEditable)
            {
                int index = (tb.Tag == null ? -1 : (int)tb.Tag);
                int currValue = Value;
                bool isSet = (currValue & (1 << index)) != 0;
                bool shouldSet = !isSet;
                // The bit is first cleared and then set again only if it was off, which turns the
                // whole change into a toggle.
                currValue = currValue & ~(1 << index);
                if (shouldSet)
                {
                    currValue = currValue | (1 << index);
                }
                // In one-week mode the matching week-2 bit (index + 7) is also flipped on its own,
                // so a click toggles the same day in both halves of the mask.
                if (OneWeekView)
                {
                    index = index + 7;
                    isSet = (currValue & (1 << index)) != 0;
                    shouldSet = !isSet;
                    currValue = currValue & ~(1 << index);
                    if (shouldSet)
                    {
                        currValue = currValue | (1 << index);
                    }
                }
                Value = currValue;

            }

        }
        #endregion
        /// <summary>
        /// A null spinner value is stored as 0. Writing Value schedules a refresh, which copies the
        /// same number back into the spinner.
        /// </summary>
        private void DaysIntervalSpinner_ValueChanged(object sender, EventArgs e)
        {
            Value = (int)DaysIntervalSpinner.Value.GetValueOrDefault();
        }

        /// <summary>
        /// Each call stops and drops any pending timer before making a new one, so in a quick burst
        /// of calls only the last key is delivered, about 10 ms later at background priority.
        /// </summary>
        internal void PushKey(Key key)
        {
            if (pushKeyTimer != null)
            {
                pushKeyTimer.Stop();
                pushKeyTimer.Tick -= PushKeyTimer_Tick;
            }
            pushKeyTimer = new DispatcherTimer(DispatcherPriority.Background);
            pushKeyTimer.Tag = key;
            pushKeyTimer.Interval = TimeSpan.FromMilliseconds(10);
            pushKeyTimer.Tick += PushKeyTimer_Tick;
            pushKeyTimer.Start();
        }

        /// <summary>
        /// The timer is stopped, unhooked and cleared first, so a later PushKey starts fresh even
        /// when this key is then ignored.
        /// </summary>
        private void PushKeyTimer_Tick(object sender, EventArgs e)
        {
            Key keyDown = (Key)pushKeyTimer.Tag;
            pushKeyTimer.Stop();
            pushKeyTimer.Tick -= PushKeyTimer_Tick;
            pushKeyTimer = null;
            if (!this.IsEnabled || !IsEditable)
            {
                return;
            }

            // Keys are forwarded only in interval mode, since only the spinner takes typed input.
            if(DaysMethod != 1)
            {
                return;
            }
            // The control is focused before the spinner, so focus moves inside this view before
            // the key is passed on.
            this.Focus();
            DaysIntervalSpinner.Focus();
            DaysIntervalSpinner.PushKey(keyDown);
        }
    }
}
