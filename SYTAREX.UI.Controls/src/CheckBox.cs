/*
 * A WPF check box that joins the validation layer through a ValidationHelper tied to IsChecked.
 * The Validation object can be set here or inherited from an ancestor, and each time it is coerced
 * it is handed to the helper. If the control has no width yet, a one-shot Loaded handler hands it
 * over again. ValidationPath is copied into the helper's Path, CanEdit is mirrored onto IsEnabled,
 * and ValidationErrors reads the helper's list.
 */
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class CheckBox : System.Windows.Controls.CheckBox, IValidationUIElement
    {
        /// <summary>
        /// Created in the instance constructor for IsChecked; the property callbacks below use it
        /// directly.
        /// </summary>
        ValidationHelper validationHelper;

        #region Validation Property

        /// <summary>
        /// Registered with Inherits, so a Validation set on a parent element flows down to this
        /// control; the coerce callback is where the helper is told, and the changed callback does
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty =
                       DependencyProperty.Register("Validation", typeof(IValidation), typeof(CheckBox),
                       new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, ValidationPropertyChanged, ValidationCoerceValueCallback));

        public IValidation Validation
        {
            get => GetValue(ValidationProperty) as IValidation;
            set => SetValue(ValidationProperty, value);
        }
        /// <summary>
        /// Returns the value unchanged. An ActualWidth of 0 is taken to mean the control is not
        /// laid out yet. The Loaded handler is removed before it is added, so repeated coercions
        /// leave only one subscription.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            CheckBox me = sender as CheckBox;

            if (me.ActualWidth == 0)
            {
                me.Loaded -= tb_Loaded;
                me.Loaded += tb_Loaded;
            }
            // The helper is told at once as well, not only after Loaded.
            me.validationHelper.HandleValidation(value as IValidation);

            return value;
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region Validation Path Property

        public static readonly DependencyProperty ValidationPathProperty =
                       DependencyProperty.Register("ValidationPath", typeof(string), typeof(CheckBox),
                       new UIPropertyMetadata(null, ValidationPathPropertyChanged));

        public string ValidationPath
        {
            get => (string)GetValue(ValidationPathProperty);
            set => SetValue(ValidationPathProperty, value);
        }

        /// <summary>
        /// Passes the new path to the helper as it is, including null.
        /// </summary>
        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CheckBox tb = sender as CheckBox;
            if (tb != null)
            {
                string newValue = e.NewValue as string;
                tb.validationHelper.Path = newValue;
            }
        }
        #endregion

        #region CanEdit Property

        /// <summary>
        /// Defaults to true, so the control starts enabled unless CanEdit is set to false.
        /// </summary>
        public static readonly DependencyProperty CanEditProperty =
            DependencyProperty.Register("CanEdit", typeof(bool), typeof(CheckBox), new UIPropertyMetadata(true, OnCanEditChanged));

        public bool CanEdit
        {
            get => (bool)GetValue(CanEditProperty);
            set => SetValue(CanEditProperty, value);
        }
        /// <summary>
        /// OnPropertyChanged below also copies CanEdit into IsEnabled by matching the property
        /// name.
        /// </summary>
        private static void OnCanEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CheckBox).IsEnabled = (d as CheckBox).CanEdit;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Repeats HandleValidation with the current Validation once the control is loaded, then
        /// unsubscribes. A later Loaded event only runs it again if a new coercion subscribes it
        /// again.
        /// </summary>
        private static void tb_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            cb.validationHelper.HandleValidation(cb.Validation);

            cb.Loaded -= tb_Loaded;
        }

        public CheckBox()
        {
            validationHelper = new ValidationHelper(this, CheckBox.IsCheckedProperty);
        }

        /// <summary>
        /// Overrides DefaultStyleKey so WPF looks for a style keyed on this type instead of the
        /// base CheckBox style.
        /// </summary>
        static CheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBox), new FrameworkPropertyMetadata(typeof(CheckBox)));
        }


        #endregion

        #region Override Function

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if(e.Property.Name== "CanEdit")
            {
                IsEnabled = CanEdit;
            }
            base.OnPropertyChanged(e);
        }
        #endregion

        #region IValidationUIElement

        /// <summary>
        /// Returns a new empty list when there is no helper, so callers never get null.
        /// </summary>
        public IList<string> ValidationErrors
        {
            get
            {
                if (validationHelper != null)
                {
                    return validationHelper.ValidationErrors;
                }
                return new List<string>();
            }
        }

        #endregion

    }
}
