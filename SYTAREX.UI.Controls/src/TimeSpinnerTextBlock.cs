/*
 * A TextBlock that shows an integer Value as time text, using either a length format or a clock
 * format with or without AM/PM. Changes to Value and to TimeLength both lead to UpdateText, which
 * picks a TimeUtils.TimeTypes entry and passes the number to TimeUtils.Sec2Time. OnApplyTemplate
 * runs the same update. The showAMPM field holds whether the clock format uses AM/PM; it is set in
 * the constructor and recomputed when TimeLength changes.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    public class TimeSpinnerTextBlock : TextBlock
    {
        #region TimeLength

        public bool TimeLength
        {
            get { return (bool)GetValue(TimeLengthProperty); }
            set { SetValue(TimeLengthProperty, value); }
        }

        public static readonly DependencyProperty TimeLengthProperty =
            DependencyProperty.Register("TimeLength",
                typeof(bool),
                typeof(TimeSpinnerTextBlock),
                new UIPropertyMetadata(false, OnTimeLengthChanged));

        /// <summary>
        /// showAMPM must be recomputed before UpdateText, because UpdateText reads it whenever
        /// TimeLength is false.
        /// </summary>
        private static void OnTimeLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           var textBlock =  d as TimeSpinnerTextBlock;
           (d as TimeSpinnerTextBlock).showAMPM = !(d as TimeSpinnerTextBlock).TimeLength && Utilities.HasAMPMTimeFormat;
           textBlock.UpdateText(textBlock.Value);
        }

        #endregion

        #region Value

        /// <summary>
        /// Bindings and styles call SetValue directly, so the check in this setter only affects
        /// code that assigns through the property.
        /// </summary>
        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set
            {
                var oldValue = (int?)GetValue(ValueProperty);
                // Both the number and HasValue are compared. Going from null to 0 gives equal
                // GetValueOrDefault results, but HasValue differs, so the value is still set.
                if (oldValue.GetValueOrDefault() != value.GetValueOrDefault() || oldValue.HasValue != value.HasValue)
                    SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// AffectsMeasure requests a new layout measure on each change. Inherits passes a Value set
        /// on an ancestor down to nested elements that use this property. BindsTwoWayByDefault
        /// makes plain bindings write back to their source.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value",
                typeof(int?),
                typeof(TimeSpinnerTextBlock),
                new FrameworkPropertyMetadata(null,
                        FrameworkPropertyMetadataOptions.AffectsMeasure
                        | FrameworkPropertyMetadataOptions.Inherits
                        | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                        OnValuePropertyChanged));

        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender  as TimeSpinnerTextBlock;
            // A null value clears the text inside UpdateText.
            var value = (int?)e.NewValue;
            textBlock.UpdateText(value);
        }

        #endregion

        /// <summary>
        /// AMText, PMText and timeSeparator are captured once from the current culture in the
        /// constructor.
        /// </summary>
        private string AMText;
        private string PMText;
        private string timeSeparator;
        /// <summary>
        /// True when the clock format should include AM/PM. It is always false while TimeLength is
        /// true.
        /// </summary>
        private bool showAMPM;

        private void UpdateText(int? value)
        {
            if (!value.HasValue)
            {
                this.Text = string.Empty;
                return;
            }

            // Length is the starting choice and stays in effect when TimeLength is true.
            var type = TimeUtils.TimeTypes.Length;
            if (!this.TimeLength)
            {
                type = this.showAMPM ? TimeUtils.TimeTypes.TimeAMPM : TimeUtils.TimeTypes.Time;
            }

            this.Text = TimeUtils.Sec2Time(value.Value, type);
        }

        public TimeSpinnerTextBlock()
        {
            AMText = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
            PMText = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            timeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
            // TimeLength still has its default of false here, so this is true exactly when
            // Utilities.HasAMPMTimeFormat is.
            this.showAMPM = !TimeLength && Utilities.HasAMPMTimeFormat;
            // These are local values, which take precedence over style setters. A style therefore
            // cannot change the font, weight or alignments set here.
            this.FontFamily = new FontFamily("Arial");
            this.FontWeight = FontWeights.Normal;
            this.VerticalAlignment = VerticalAlignment.Center;

            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                this.HorizontalAlignment = HorizontalAlignment.Left;
            else
                this.HorizontalAlignment = HorizontalAlignment.Right;

            this.AllowDrop = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Refreshes the text once the template is in place, covering a Value or TimeLength set
            // earlier.
            this.UpdateText(this.Value);
        }
    }
}
