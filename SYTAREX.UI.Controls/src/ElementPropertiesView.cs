using SYTAREX.Application;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// The element properties pop-up of a grid row header: PropertiesToolTip holds the row's
    /// ElementPropertiesViewData, and Show fills it (FillPropertiesAsync or FillProperties) and
    /// opens a pop-up under the header with the header text, one "name: value" line per property
    /// and, when the data asks for it, a details button running DetailsCommand.
    /// </summary>
    public static class ElementPropertiesView
    {
        public static readonly DependencyProperty PropertiesToolTipProperty =
            DependencyProperty.RegisterAttached("PropertiesToolTip", typeof(ElementPropertiesViewData), typeof(ElementPropertiesView));

        public static ElementPropertiesViewData GetPropertiesToolTip(DependencyObject element)
        {
            return (ElementPropertiesViewData)element.GetValue(PropertiesToolTipProperty);
        }

        public static void SetPropertiesToolTip(DependencyObject element, ElementPropertiesViewData value)
        {
            element.SetValue(PropertiesToolTipProperty, value);
        }

        /// <summary>
        /// Returns without a pop-up when no data is attached. The async fill is awaited first, so
        /// the pop-up shows the filled values. FillProperties runs only when there is no async
        /// fill.
        /// </summary>
        public static async Task Show(FrameworkElement element)
        {
            var data = GetPropertiesToolTip(element);
            if (data == null)
                return;
            if (data.FillPropertiesAsync != null)
                await data.FillPropertiesAsync(data);
            else
                data.FillProperties?.Invoke(data);
            // This is set before FilteredProperties is read below. The Standard value is stored on
            // the data, so it remains on later shows.
            if (data.Filter == 0)
                data.Filter = ElementProperty.PropertyTypes.Standard;

            var panel = new StackPanel { Margin = new Thickness(6) };
            panel.Children.Add(new System.Windows.Controls.TextBlock { Text = data.Header, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 4) });
            foreach (var property in data.FilteredProperties)
                panel.Children.Add(new System.Windows.Controls.TextBlock { Text = property.Name + ": " + property.Value });
            // Each Show builds a new pop-up. StaysOpen false closes it on a click outside.
            var popup = new Popup
            {
                PlacementTarget = element,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                Child = new Border { Child = panel, Background = SystemColors.InfoBrush, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) }
            };
            // A details button is added only when there is also a command for it to run.
            if (data.ShowDetailsButton && data.DetailsCommand != null)
            {
                var details = new System.Windows.Controls.Button
                {
                    Content = "...",
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Command = data.DetailsCommand,
                    CommandParameter = data.DetailsCommandParameters
                };
                // Clicking the button both closes the pop-up and runs DetailsCommand.
                details.Click += (s, e) => popup.IsOpen = false;
                panel.Children.Add(details);
            }
            popup.IsOpen = true;
        }
    }
}
