/*
 * Shows a caption with an optional unit in parentheses by recomputing TextBlock.Text whenever
 * Caption or UnitText changes. The control also takes part in validation. An inherited Validation
 * object and a ValidationPath are passed to a ValidationHelper created in the constructor for the
 * Text property. That helper also supplies ValidationErrors, and both validation callbacks rely on
 * it being present.
 */
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class TextBlockWithUnit : TextBlock, IValidationUIElement
    {
        static TextBlockWithUnit()
        {
            CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(TextBlockWithUnit),
                new UIPropertyMetadata(string.Empty, OnCaptionChanged));

            UnitTextProperty = DependencyProperty.Register("UnitText", typeof(string), typeof(TextBlockWithUnit),
                new UIPropertyMetadata(string.Empty, OnUnitTextChanged));

            // Inherits lets a Validation set on a container reach every TextBlockWithUnit inside
            // it.
            ValidationProperty = DependencyProperty.Register(
                "Validation",
                typeof(IValidation),
                typeof(TextBlockWithUnit),
                new FrameworkPropertyMetadata(
                        null,
                        FrameworkPropertyMetadataOptions.Inherits,
                        ValidationPropertyChanged,
                        ValidationCoerceValueCallback
                    )
                );

            ValidationPathProperty = DependencyProperty.Register(
                "ValidationPath",
                typeof(string),
                typeof(TextBlockWithUnit),
                new UIPropertyMetadata(null, ValidationPathPropertyChanged)
            );

            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBlockWithUnit), new FrameworkPropertyMetadata(typeof(TextBlockWithUnit)));
        }

        public TextBlockWithUnit()
        {
            // Ties the helper to Text, the property that GetText fills.
            this.validationHelper = new ValidationHelper(this, TextProperty);
        }

        #region Caption

        public static readonly DependencyProperty CaptionProperty;

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        static void OnCaptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlockWithUnit textBlock = d as TextBlockWithUnit;
            // Overwrites Text, so a Text value set directly is lost on the next Caption or
            // UnitText change.
            textBlock.Text = textBlock.GetText();
        }

        #endregion Caption

        #region UnitText

        public static readonly DependencyProperty UnitTextProperty;

        public string UnitText
        {
            get => (string)GetValue(UnitTextProperty);
            set => SetValue(UnitTextProperty, value);
        }

        static void OnUnitTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlockWithUnit textBlock = d as TextBlockWithUnit;
            textBlock.Text = textBlock.GetText();
        }

        /// <summary>
        /// Example: Caption "Flow" and UnitText "l/h" give "Flow (l/h)". An empty UnitText gives
        /// just the caption. A unit with an empty caption gives an empty string, not "(l/h)".
        /// </summary>
        private string GetText()
        {
            if (string.IsNullOrEmpty(this.UnitText))
            {
                return this.Caption;
            }
            else
            {
                if (string.IsNullOrEmpty(this.Caption))
                {
                    return string.Empty;
                }
                return string.Format("{0} ({1})", this.Caption, this.UnitText);
            }
        }

        #endregion

        #region Validation

        public IValidation Validation
        {
            get { return (IValidation)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }

        /// <summary>
        /// The validation work happens here rather than in the change callback. The helper receives
        /// each coerced value, and the value is returned unchanged.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            TextBlockWithUnit uiActuatorIndicator = sender as TextBlockWithUnit;
            uiActuatorIndicator.validationHelper.HandleValidation(value as IValidation);
            return value;
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { }

        public static readonly DependencyProperty ValidationProperty;


        #endregion

        #region ValidationPath

        public static readonly DependencyProperty ValidationPathProperty;

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }

        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextBlockWithUnit uiActuatorIndicator = sender as TextBlockWithUnit;
            if (uiActuatorIndicator != null)
            {
                // A cleared path passes null to the helper.
                string propertyType = e.NewValue as string;
                uiActuatorIndicator.validationHelper.Path = propertyType;
            }
        }

        /// <summary>
        /// Reads straight through to the helper's list.
        /// </summary>
        public IList<string> ValidationErrors => validationHelper.ValidationErrors;

        private ValidationHelper validationHelper;

        #endregion

    }
}
