/*
 * A slider that carries a validation object and a validation path and passes both to a helper tied
 * to its Value property. Validation is handled in the coerce callback. If the slider has no width
 * yet at that point, the same validation is run once more when Loaded fires.
 */
using System.Windows;
using System.Windows.Controls;
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;

namespace SYTAREX.UI.Controls
{
	public class Slider : System.Windows.Controls.Slider
	{
		/// <summary>
		/// The Inherits option lets the value flow down from an ancestor; each set goes through the
		/// coerce callback, which runs validation.
		/// </summary>
		public static readonly DependencyProperty ValidationProperty =
			   DependencyProperty.Register("Validation", typeof(IValidation), typeof(Slider), new FrameworkPropertyMetadata(null,
				   FrameworkPropertyMetadataOptions.Inherits, ValidationPropertyChanged, ValidationCoerceValueCallback));

		private ValidationHelper validationHelper;

		public Slider()
			: base()
		{
			this.validationHelper = new ValidationHelper(this, Slider.ValueProperty);
		}

		public IValidation Validation
		{
			get { return this.GetValue(ValidationProperty) as IValidation; }
			set { this.SetValue(ValidationProperty, value); }
		}
		/// <summary>
		/// Used only as a hook, since the value is returned unchanged. A width of zero means the
		/// slider is not laid out yet. Removing the handler before adding it keeps at most one
		/// Loaded subscription when coercion repeats, because delegates to the same static method
		/// compare equal.
		/// </summary>
		private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
		{
			var thisTextBox = sender as Slider;

			if (thisTextBox.ActualWidth == 0)
			{
				thisTextBox.Loaded -= new RoutedEventHandler(tb_Loaded);
				thisTextBox.Loaded += tb_Loaded;
			}
			thisTextBox.validationHelper.HandleValidation(value as IValidation);

			return (value);
		}

		private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		public string ValidationPath
		{
			get { return (string)this.GetValue(ValidationPathProperty); }
			set { this.SetValue(ValidationPathProperty, value); }
		}
		public static readonly DependencyProperty ValidationPathProperty =
			  DependencyProperty.Register("ValidationPath", typeof(string), typeof(Slider),
				  new UIPropertyMetadata(null, ValidationPathPropertyChanged));

		private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var thisTextBox = sender as Slider;

			if (thisTextBox != null)
			{
				var path = e.NewValue as string;
				thisTextBox.validationHelper.Path = path;
			}
		}

		/// <summary>
		/// Reruns validation with the current value, then unsubscribes, so each arming fires at
		/// most once.
		/// </summary>
		private static void tb_Loaded(object sender, RoutedEventArgs e)
		{
			var thisTextBox = sender as Slider;
			thisTextBox.validationHelper.HandleValidation(thisTextBox.Validation);
			thisTextBox.Loaded -= new RoutedEventHandler(tb_Loaded);
		}

		/// <summary>
		/// Makes theme lookup use a style keyed by this type instead of the base Slider style.
		/// </summary>
		static Slider()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Slider), new FrameworkPropertyMetadata(typeof(Slider)));
		}
	}
}
