/*
 * A WPF user control that frames a chart with eight clickable period labels, previous/next buttons
 * and a from/to date range. Clicking a label runs SelectPeriodCommand with that label's number, 1
 * to 8. SelectedPeriod is bound two-way to the DataContext, and every change to it repaints the
 * labels so that only the matching one is red. The constructor binds both properties, sets the
 * localized texts and, for right-to-left cultures, swaps the roles of the navigation buttons.
 * Print and GetBitmap render the chart to bitmaps, Print adding a header, and Dispose releases the
 * chart.
 */
using SYTAREX.Resources;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Interaction logic for SytarexChart.xaml
    /// </summary>
    public partial class SytarexChart : UserControl, IDisposable
    {
        #region Word Dependency Properties

        /// <summary>
        /// The constructor binds this to the DataContext's SelectPeriodCommand; the click handlers
        /// pass the period number as the parameter.
        /// </summary>
        public static readonly DependencyProperty SelectPeriodCommandProperty = DependencyProperty.Register("SelectPeriodCommand", typeof(System.Windows.Input.ICommand), typeof(SytarexChart), new UIPropertyMetadata(null));
        public System.Windows.Input.ICommand SelectPeriodCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(SelectPeriodCommandProperty); }
            set { SetValue(SelectPeriodCommandProperty, value); }
        }

        /// <summary>
        /// The default of 1 marks the first label. Each change recolours the labels, and any value
        /// outside 1 to 8 leaves every label in the normal colour.
        /// </summary>
        public static readonly DependencyProperty SelectedPeriodProperty = DependencyProperty.Register("SelectedPeriod", typeof(int), typeof(SytarexChart), new UIPropertyMetadata(1, OnSelectedPeriodChanged));
        public int SelectedPeriod
        {
            get { return (int)GetValue(SelectedPeriodProperty); }
            set { SetValue(SelectedPeriodProperty, value); }
        }
        private static void OnSelectedPeriodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((d as SytarexChart)).UpdateColors();
        }


        /// <summary>
        /// Set once in the static constructor and shared by all instances; assemblyName is used to
        /// find the logo image when printing.
        /// </summary>
        private static Brush normalPeriodColor;
        private static Brush selectedPeriodColor;
        private static string assemblyName;

        #endregion


        /// <summary>
        /// Resets all eight labels first and then highlights at most one. For example,
        /// SelectedPeriod 3 paints tbPeriodRange3 red and leaves the other seven in the normal
        /// colour.
        /// </summary>
        private void UpdateColors()
        {
            SetDefaultColors();
            switch (SelectedPeriod)
            {
                case 1:
                    tbPeriodRange1.Foreground = selectedPeriodColor;
                    break;
                case 2:
                    tbPeriodRange2.Foreground = selectedPeriodColor;
                    break;
                case 3:
                    tbPeriodRange3.Foreground = selectedPeriodColor;
                    break;
                case 4:
                    tbPeriodRange4.Foreground = selectedPeriodColor;
                    break;
                case 5:
                    tbPeriodRange5.Foreground = selectedPeriodColor;
                    break;
                case 6:
                    tbPeriodRange6.Foreground = selectedPeriodColor;
                    break;
                case 7:
                    tbPeriodRange7.Foreground = selectedPeriodColor;
                    break;
                case 8:
                    tbPeriodRange8.Foreground = selectedPeriodColor;
                    break;
                default:
                    break;
            }
        }
        private void SetDefaultColors()
        {
            tbPeriodRange1.Foreground = normalPeriodColor;
            tbPeriodRange2.Foreground = normalPeriodColor;
            tbPeriodRange3.Foreground = normalPeriodColor;
            tbPeriodRange4.Foreground = normalPeriodColor;
            tbPeriodRange5.Foreground = normalPeriodColor;
            tbPeriodRange6.Foreground = normalPeriodColor;
            tbPeriodRange7.Foreground = normalPeriodColor;
            tbPeriodRange8.Foreground = normalPeriodColor;
        }
        /// <summary>
        /// InitializeComponent must come first because the named labels and buttons are used right
        /// after it. The Loaded handler repaints the labels once the binding has a DataContext to
        /// read SelectedPeriod from.
        /// </summary>
        public SytarexChart()
        {
            InitializeComponent();
            SetBinding(SelectPeriodCommandProperty, "SelectPeriodCommand");
            SetDefaultColors();
            // TwoWay with the PropertyChanged trigger, so a value set on the control is written
            // back to the source at once.
            Binding b = new Binding("SelectedPeriod");
            b.Mode = BindingMode.TwoWay;
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            SetBinding(SelectedPeriodProperty, b);
            Translate();
            Loaded += SytarexChart_Loaded;
        }

        private void SytarexChart_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateColors();
        }

        /// <summary>
        /// Chooses the buttons' flow direction from the current culture and mirrors their images to
        /// match. In right-to-left cultures the next and previous roles are exchanged, so both the
        /// tooltips and the Command bindings are swapped.
        /// </summary>
        private void Translate()
        {
            btnNext.FlowDirection = (System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight);
            btnPrevious.FlowDirection = (System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight);
            btnNext.ImageFlowDirection= btnNext.FlowDirection;
            btnPrevious.ImageFlowDirection = btnPrevious.FlowDirection;

            if (btnNext.FlowDirection == FlowDirection.LeftToRight)
            {
                btnNext.ToolTip = SytarexDictionary.Reports_Charts_NextPeriod_ToolTip;
                btnPrevious.ToolTip = SytarexDictionary.Reports_Charts_PreviousPeriod_ToolTip;
            }
            else
            {
                // Both binding expressions are read before either SetBinding call, because setting
                // btnPrevious's binding first would replace the expression that btnNext needs.
                // Both buttons need a Command binding from the XAML.
                BindingExpression previousBE = btnPrevious.GetBindingExpression(Button.CommandProperty);
                BindingExpression nextBE = btnNext.GetBindingExpression(Button.CommandProperty);
                btnNext.ToolTip = SytarexDictionary.Reports_Charts_PreviousPeriod_ToolTip;
                btnPrevious.ToolTip = SytarexDictionary.Reports_Charts_NextPeriod_ToolTip;

                btnPrevious.SetBinding(Button.CommandProperty, nextBE.ParentBinding);
                btnNext.SetBinding(Button.CommandProperty, previousBE.ParentBinding);
            }


            // The remaining texts and tooltips come from the localized dictionary; the label order
            // here matches period numbers 1 to 8.
            txtFromTime.Text = SytarexDictionary.Reports_FromDate;
            txtLastTime.Text = SytarexDictionary.Reports_ToDate;

            tbPeriodRange1.Text = SytarexDictionary.Reports_Chart_OneDay;
            tbPeriodRange1.ToolTip = SytarexDictionary.Reports_Chart_OneDay_ToolTip;

            tbPeriodRange2.Text = SytarexDictionary.Reports_Chart_ThreeDay;
            tbPeriodRange2.ToolTip = SytarexDictionary.Reports_Chart_ThreeDay_ToolTip;

            tbPeriodRange3.Text = SytarexDictionary.Reports_Chart_OneWeek;
            tbPeriodRange3.ToolTip = SytarexDictionary.Reports_Chart_OneWeek_ToolTip;

            tbPeriodRange4.Text = SytarexDictionary.Reports_Chart_TwoWeek;
            tbPeriodRange4.ToolTip = SytarexDictionary.Reports_Chart_TwoWeek_ToolTip;

            tbPeriodRange5.Text = SytarexDictionary.Reports_Chart_OneMonth;
            tbPeriodRange5.ToolTip = SytarexDictionary.Reports_Chart_OneMonth_ToolTip;

            tbPeriodRange6.Text = SytarexDictionary.Reports_Chart_ThreeMonth;
            tbPeriodRange6.ToolTip = SytarexDictionary.Reports_Chart_ThreeMonth_ToolTip;

            tbPeriodRange7.Text = SytarexDictionary.Reports_Chart_YTD;
            tbPeriodRange7.ToolTip = SytarexDictionary.Reports_Chart_YTD_ToolTip;

            tbPeriodRange8.Text = SytarexDictionary.Reports_Chart_OneYear;
            tbPeriodRange8.ToolTip = SytarexDictionary.Reports_Chart_OneYear_ToolTip;

            btnRefresh.ToolTip = SytarexDictionary.Reports_Chart_ShowByDateRange;

        }

        #region Range Change Events
        /// <summary>
        /// Each handler sends a fixed period number and does nothing when no command is bound.
        /// </summary>
        private void tbPeriodRange1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(1);
            }
        }
        private void tbPeriodRange2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(2);
            }
        }
        private void tbPeriodRange3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(3);
            }
        }
        private void tbPeriodRange4_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(4);
            }
        }
        private void tbPeriodRange5_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(5);
            }
        }
        private void tbPeriodRange6_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(6);
            }
        }
        private void tbPeriodRange7_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(7);
            }
        }
        private void tbPeriodRange8_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPeriodCommand != null)
            {
                SelectPeriodCommand.Execute(8);
            }
        }

        #endregion

        #region Static Constructor
        /// <summary>
        /// The normal colour is a fixed RGB brush and the selected colour is red.
        /// </summary>
        static SytarexChart()
        {
            normalPeriodColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(73, 151, 183));
            selectedPeriodColor = Brushes.Red;
            assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        }

        #endregion

        /// <summary>
        /// Opens a print dialog preset to landscape at 150 dpi and prints only if the user
        /// confirms. The chart is rendered at the printable size minus 120 by 100 units and drawn
        /// at (50,50). For example, a printable area of 1056 by 816 gives a 936 by 716 bitmap.
        /// </summary>
        public void Print()
        {
            string title = GetTitle();

            PrintDialog pd = new PrintDialog();
            pd.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
            pd.PrintTicket.PageResolution = new System.Printing.PageResolution(150, 150);
            if (pd.ShowDialog().GetValueOrDefault())
            {
                pd.PrintTicket.PageResolution = new System.Printing.PageResolution(150, 150);
                Size pageSize = new Size(pd.PrintableAreaWidth - 120, pd.PrintableAreaHeight - 100);
                // Uses the ticket's resolution and falls back to 96 dpi on an axis that has none.
                var image = chart.ToBitmap((int)(pd.PrintableAreaWidth - 120), (int)(pd.PrintableAreaHeight - 100), pd.PrintTicket.PageResolution.X ?? 96, pd.PrintTicket.PageResolution.Y ?? 96);
                var v = new DrawingVisual();
                using (var dc = v.RenderOpen())
                {
                    // The header is drawn in this order: logo at (20,20), product name beside it,
                    // date and time at the right, and the centred title.
                    BitmapImage source = Utils.GetBitmapImage("Images/Sytarex_32.png", assemblyName);
                    dc.DrawImage(source, new Rect(20, 20, source.Width, source.Height));

                    FormattedText textLocaln = new FormattedText("SYTAREX PRO",
                          System.Globalization.CultureInfo.CurrentCulture, (System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight), new Typeface("Arial"), 14, Brushes.Black);
                    textLocaln.TextAlignment = TextAlignment.Left;
                    // In right-to-left cultures the x position is moved right by the text's width,
                    // so the name still starts just right of the logo.
                    dc.DrawText(textLocaln, new Point(55 + (textLocaln.FlowDirection == FlowDirection.RightToLeft ? textLocaln.Width : 0) , 30));


                    textLocaln = new FormattedText(System.DateTime.Now.ToString(),
                      System.Globalization.CultureInfo.CurrentCulture, (System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight), new Typeface("Arial"), 12, Brushes.Black);
                    textLocaln.TextAlignment = TextAlignment.Right;
                    // Right-aligned, so x is the text's right end, 20 units inside the printable
                    // width, with the same width shift in right-to-left cultures.
                    dc.DrawText(textLocaln, new Point(pd.PrintableAreaWidth - (textLocaln.FlowDirection == FlowDirection.RightToLeft ? textLocaln.Width : 0) - 20, 25));


                    textLocaln = new FormattedText(title,
                      System.Globalization.CultureInfo.CurrentCulture, (System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight), new Typeface("Arial"), 16, Brushes.Black);
                    textLocaln.TextAlignment = TextAlignment.Center;
                    // Centre alignment makes x the middle of the title, which is half the
                    // printable width.
                    dc.DrawText(textLocaln, new Point(pd.PrintableAreaWidth / 2, 20));

                    dc.DrawImage(image, new Rect(50, 50, pageSize.Width, pageSize.Height));
                }
                pd.PrintVisual(v, "SYTAREX PRO CHART");
            }
        }

        /// <summary>
        /// Renders at 96 dpi on both axes; the overload below takes any dpi.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource GetBitmap(int width, int height)
        {
            return chart.ToBitmap(width, height, 96, 96);
        }

      
        public System.Windows.Media.Imaging.BitmapSource GetBitmap(int width, int height, int dpiX, int dpiY)
        {
            return chart.ToBitmap(width, height, dpiX, dpiY);
        }

        /// <summary>
        /// Falls back to the generic Reports_Charts text unless the control sits in a Dialog window
        /// whose TextTitle is set. In that case the dialog's title text is used.
        /// </summary>
        public string GetTitle()
        {
            string title = SytarexDictionary.Reports_Charts;
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                Dialog dialog = window as Dialog;
                if (dialog != null)
                {
                    if (dialog.TextTitle != null)
                    {
                        title = dialog.TextTitle.Text;
                    }
                }
            }
            return title;
        }

        /// <summary>
        /// Sets chart to null after disposing it, so repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (chart != null)
            {
                chart.Dispose();
                chart = null;
            }
        }
    }
}
