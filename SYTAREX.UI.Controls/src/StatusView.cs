/*
 * Shows a row of status icons picked by the bits of an integer value. Callers register images by
 * key through SetImage, then call Prepare, which places them in the horizontal panel in ascending
 * key order. Every change to Value then recomputes which icons are visible. A nearly transparent
 * rectangle under the panel gives the whole grid a painted background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SYTAREX.UI.Controls
{
	public class StatusView : Grid
	{
		public int? Value
		{
			get { return (int?)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		private StackPanel sp;

		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?),
			typeof(StatusView), new UIPropertyMetadata((int?)0, OnValueChanged));

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as StatusView).RefreshView();
		}

		private Dictionary<int, Image> images = new Dictionary<int, Image>();

		public StatusView() : base()
		{
			var r = new Rectangle();
			r.Fill = new SolidColorBrush(Colors.White);
			r.Fill.Opacity = 0.0001;
			r.StrokeThickness = 0;
			Children.Add(r);
			sp = new StackPanel();
			sp.Orientation = Orientation.Horizontal;
			Children.Add(sp);
			this.Height = 25;
		}

		/// <summary>
		/// Null images are ignored. A key that is already present gets a fresh Image, which appears
		/// in the panel only after Prepare rebuilds it.
		/// </summary>
		public void SetImage(int bit, ImageSource image)
		{
			if (image == null)
			{
				return;
			}
			var i = new Image();
			i.Source = image;
			i.Stretch = Stretch.None;
			i.VerticalAlignment = VerticalAlignment.Center;
			i.Margin = new Thickness(0, 0, 5, 0);
			i.Visibility = Visibility.Collapsed;

			if (images.ContainsKey(bit))
			{
				images[bit] = i;
			}
			else
			{
				images.Add(bit, i);
			}
		}

		public void Prepare()
		{
			sp.Children.Clear();
			// The keys are sorted so the icon order follows the keys and not the order they were
			// added; for example, keys 3, 0 and 1 display as 0, 1, 3.
			var keys = images.Keys.ToArray();
			Array.Sort(keys);
			foreach (var c in keys)
			{
				images[c].Visibility = Visibility.Collapsed;
				sp.Children.Add(images[c]);
			}
			this.RefreshView();
		}

		/// <summary>
		/// A null value hides every icon, and zero shows only the key-0 icon. Any other value hides
		/// key 0 and maps keys 1 to 8 onto bits 0 to 7, so a value of 5 (binary 101) shows icons 1
		/// and 3. Keys outside 0 to 8 keep whatever visibility they already had.
		/// </summary>
		private void RefreshView()
		{
			if (!this.Value.HasValue)
			{
				foreach (var b in images.Keys)
				{
					images[b].Visibility = Visibility.Collapsed;
				}
			}
			else if (this.Value == 0)
			{
				foreach (var b in images.Keys)
				{
					images[b].Visibility = Visibility.Collapsed;
				}
				if (images.Keys.Contains(0))
				{
					images[0].Visibility = Visibility.Visible;
				}
			}
			else
			{
				if (images.Keys.Contains(0))
				{
					images[0].Visibility = Visibility.Collapsed;
				}
				foreach (var b in images.Keys)
				{
					if ((b > 0) && (b <= 8))
					{
						if ((this.Value & (1 << (b - 1))) == 0)
						{
							images[b].Visibility = Visibility.Collapsed;
						}
						else
						{
							images[b].Visibility = Visibility.Visible;
						}
					}
				}
			}
		}
	}
}
