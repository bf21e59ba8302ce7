/*
 * A WPF user control that shows a five-ball busy indicator with an optional percentage label.
 * Setting BallColor derives the five per-ball brushes, each with less opacity than the one before.
 * Visibility changes on the control hide or show the vbProgress element. The Progress setter
 * marshals onto the UI dispatcher, which updates the tbPercents text and visibility. When the
 * value changes, it then waits for background-priority work so the new label can be drawn. Dispose
 * only detaches the visibility handler hooked up in the constructor.
 */
namespace SYTAREX.UI.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// Interaction logic for CircularProgressBar.xaml
	/// </summary>
	public partial class CircularProgressBar : UserControl, IDisposable
	{
		#region Properties
		/// <summary>
		/// The default alphas 255, 221, 187, 153 and 119 drop by 34 per ball. They are the same
		/// values OnColorChanged applies, so the defaults match a white BallColor.
		/// </summary>
		public static readonly DependencyProperty Ball1ColorProperty = DependencyProperty.Register(
			"Ball1Color", typeof(Brush), typeof(CircularProgressBar), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 255, 255, 255))));

		public Brush Ball1Color
		{
			get { return (Brush)GetValue(Ball1ColorProperty); }
			set { SetValue(Ball1ColorProperty, value); }
		}

		public static readonly DependencyProperty Ball2ColorProperty = DependencyProperty.Register(
			"Ball2Color", typeof(Brush), typeof(CircularProgressBar), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(221, 255, 255, 255))));

		public Brush Ball2Color
		{
			get { return (Brush)GetValue(Ball2ColorProperty); }
			set { SetValue(Ball2ColorProperty, value); }
		}

		public static readonly DependencyProperty Ball3ColorProperty = DependencyProperty.Register(
			"Ball3Color", typeof(Brush), typeof(CircularProgressBar), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(187, 255, 255, 255))));

		public Brush Ball3Color
		{
			get { return (Brush)GetValue(Ball3ColorProperty); }
			set { SetValue(Ball3ColorProperty, value); }
		}

		public static readonly DependencyProperty Ball4ColorProperty = DependencyProperty.Register(
			"Ball4Color", typeof(Brush), typeof(CircularProgressBar), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(153, 255, 255, 255))));

		public Brush Ball4Color
		{
			get { return (Brush)GetValue(Ball4ColorProperty); }
			set { SetValue(Ball4ColorProperty, value); }
		}

		public static readonly DependencyProperty Ball5ColorProperty = DependencyProperty.Register(
			"Ball5Color", typeof(Brush), typeof(CircularProgressBar), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(119, 255, 255, 255))));

		public Brush Ball5Color
		{
			get { return (Brush)GetValue(Ball5ColorProperty); }
			set { SetValue(Ball5ColorProperty, value); }
		}

		/// <summary>
		/// Only a SolidColorBrush triggers OnColorChanged's derivation. Other brush types leave the
		/// five ball brushes as they were.
		/// </summary>
		public static readonly DependencyProperty BallColorProperty = DependencyProperty.Register(
			"BallColor", typeof(Brush), typeof(CircularProgressBar), new UIPropertyMetadata(Brushes.White, OnColorChanged));

		public Brush BallColor
		{
			get { return (Brush)GetValue(BallColorProperty); }
			set { SetValue(BallColorProperty, value); }
		}

		/// <summary>
		/// Color is a struct, so changing A alters only the local copy and never the incoming
		/// brush. Each ball gets the same RGB with a fixed alpha, and the brush's own alpha is
		/// discarded. For example, BallColor (255, 0, 128, 0) gives Ball3Color (187, 0, 128, 0).
		/// Any BallNColor set directly is overwritten on the next BallColor change.
		/// </summary>
		private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as CircularProgressBar;
			if (control == null)
			{
				return;
			}

			var newColor = e.NewValue as SolidColorBrush;
			if (newColor == null)
			{
				return;
			}

			var color = newColor.Color;

			color.A = 255;
			control.Ball1Color = new SolidColorBrush(color);

			color.A = 221;
			control.Ball2Color = new SolidColorBrush(color);

			color.A = 187;
			control.Ball3Color = new SolidColorBrush(color);

			color.A = 153;
			control.Ball4Color = new SolidColorBrush(color);

			color.A = 119;
			control.Ball5Color = new SolidColorBrush(color);
		}
		#endregion

		#region ctor

		public CircularProgressBar()
		{
			this.InitializeComponent();

			this.IsVisibleChanged += CircularProgressBar_IsVisibleChanged;
		}

		public void HideCircularProgressBar()
		{
			vbProgress.Visibility = Visibility.Hidden;
		}
		/// <summary>
		/// This only shows the indicator while the control itself is visible. Calling it on a
		/// hidden control has no effect until IsVisibleChanged fires.
		/// </summary>
		public void ShowCircularProgressBar()
		{
			if (this.IsVisible)
				vbProgress.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// This keeps vbProgress in step with the control's own visibility, so the balls are hidden
		/// whenever the control leaves the visible tree.
		/// </summary>
		private void CircularProgressBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.IsVisible)
				ShowCircularProgressBar();
			else
				HideCircularProgressBar();
		}
		#endregion

		#region partial ctor

		private const string PERCENTS_TEXT = "{0}%";
		#endregion

		private int progress;
		/// <summary>
		/// Starting at Int32.MinValue makes the first UpdateProgress always take the wait branch.
		/// </summary>
		private int lastUpdatedProgress = Int32.MinValue;

		private delegate void VoidDelegete();

		/// <summary>
		/// Int32.MinValue means "no percentage" and hides the label. Any other value shows it, for
		/// example 42 becomes "42%". The text is formatted even while hidden.
		/// </summary>
		private void UpdateProgress()
		{
			if (progress == Int32.MinValue)
			{
				if (tbPercents.Visibility != Visibility.Hidden)
					tbPercents.Visibility = Visibility.Hidden;
			}
			else
			{
				if (tbPercents.Visibility != Visibility.Visible)
					tbPercents.Visibility = Visibility.Visible;
			}

			tbPercents.Text = String.Format(PERCENTS_TEXT, progress);

			// This branch runs whenever the value changed, or whenever the last value is negative.
			// The empty Background-priority Invoke returns only after work queued at higher
			// priorities, such as layout and rendering, has run, so the new text appears before
			// the caller continues.
			if ((lastUpdatedProgress < 0) || (lastUpdatedProgress != progress))
			{
				lastUpdatedProgress = progress;
				this.Dispatcher.Invoke(new Action(() => { }),System.Windows.Threading.DispatcherPriority.Background,null);
			}
		}

		/// <summary>
		/// The getter reads the field directly. The setter runs synchronously on the dispatcher, so
		/// a caller on another thread blocks until the UI thread has stored the value and updated
		/// the label.
		/// </summary>
		public int Progress
		{
			get
			{
				return progress;
			}
			set
			{
				this.Dispatcher.Invoke(new Action(() =>
				{
					progress = value;
					UpdateProgress();
				}), System.Windows.Threading.DispatcherPriority.Background, null);
			}
		}

		/// <summary>
		/// Dispose removes the handler added in the constructor. After that, visibility changes no
		/// longer hide or show vbProgress.
		/// </summary>
		public void Dispose()
		{
			this.IsVisibleChanged -= CircularProgressBar_IsVisibleChanged;
		}
	}
}
