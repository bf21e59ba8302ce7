/*
 * Gives the DataGrid two elements per cell. For display it uses a right-aligned TextBlock bound
 * through the column's Binding. While editing it uses a Spinner that takes the column's MinValue,
 * MaxValue and Increment and is bound two-way to the same path. PrepareCellForEdit focuses the
 * spinner and returns its current value as the cell's unedited value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Grid column that shows a number as right-aligned text and edits it in a Spinner with the
    /// column's limits and step. A key typed on the cell goes to the spinner (DataGrid.OnKeyDown).
    /// </summary>
    public class DataGridSpinnerColumn : DataGridBoundColumn
    {
        /// <summary>
        /// Together with MaxValue, the default covers the whole double range, so the spinner has no
        /// limit unless the column sets one.
        /// </summary>
        public double MinValue { get; set; } = double.MinValue;

        public double MaxValue { get; set; } = double.MaxValue;

        public double Increment { get; set; } = 1.0;

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var text = new System.Windows.Controls.TextBlock
            {
                TextAlignment = TextAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(2, 0, 2, 0)
            };
            if (Binding != null)
                text.SetBinding(System.Windows.Controls.TextBlock.TextProperty, Binding);
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var spinner = new Spinner { MinValue = MinValue, MaxValue = MaxValue, Increment = Increment };
            // Only a Binding carries a Path that can be copied. Any other BindingBase, or none at
            // all, leaves the spinner unbound.
            var source = Binding as Binding;
            if (source != null)
            {
                // Builds a new binding on the same path instead of reusing the column's own. The
                // PropertyChanged trigger writes every spin step to the source at once. Only the
                // path is copied, not the source binding's converter or format.
                spinner.SetBinding(Spinner.ValueProperty, new Binding(source.Path.Path)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            return spinner;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            editingElement.Focus();
            // Null when the editing element is not a Spinner.
            return (editingElement as Spinner)?.Value;
        }
    }
}
