using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using System.Windows.Media;
using SYTAREX.UI.Controls.Converters;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Inherits from DataGridTextColumn and modified to enable binding with the objects time values in the cells
    /// of the DataGrid.
    /// Implements the IDisposable interface.
    /// </summary>
    public class DataGridTimeColumn : DataGridTextColumn, IDisposable
    {
        public static readonly DependencyProperty IsTimeDurationProperty =
           DependencyProperty.Register("IsTimeDuration", typeof(bool), typeof(DataGridTimeColumn), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ShowSecondsProperty =
           DependencyProperty.Register("ShowSeconds", typeof(bool), typeof(DataGridTimeColumn), new UIPropertyMetadata(true));

        public static readonly DependencyProperty MinimumProperty =
           DependencyProperty.Register("Minimum", typeof(int), typeof(DataGridTimeColumn), new UIPropertyMetadata(0));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(DataGridTimeColumn), new UIPropertyMetadata(int.MaxValue));

        /// <summary>
        /// The base binding to control, if the value is a time duration.
        /// </summary>
        private BindingBase isTimeDurationBinding;

        /// <summary>
        /// The base binding to control, if seconds are shown.
        /// </summary>
        private BindingBase showSecondsBinding;

        /// <summary>
        /// The base binding to control the minimum value.
        /// </summary>
        private BindingBase minValueBinding;

        /// <summary>
        /// The base binding to control the maximum value.
        /// </summary>
        private BindingBase maxValueBinding;

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Gets and sets the base binding to control, if the value is a time duration.
        /// </summary>
        public BindingBase IsTimeDurationBinding { get { return isTimeDurationBinding; } set { isTimeDurationBinding = value; } }

        /// <summary>
        /// Gets and sets the flag if the value is a time duration.
        /// </summary>
        public bool IsTimeDuration
        {
            get { return (bool)GetValue(IsTimeDurationProperty); }
            set { SetValue(IsTimeDurationProperty, value); }
        }

        /// <summary>
        /// Gets and sets the base binding to control, if seconds should be shown.
        /// </summary>
        public BindingBase ShowSecondsBinding { get { return showSecondsBinding; } set { showSecondsBinding = value; } }

        /// <summary>
        /// The binding to control, if seconds should be shown.
        /// </summary>
        public bool ShowSeconds
        {
            get { return (bool)GetValue(ShowSecondsProperty); }
            set { SetValue(ShowSecondsProperty, value); }
        }

        /// <summary>
        /// The binding to control, the minimum value.
        /// </summary>
        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// The binding to control, the maximum value.
        /// </summary>
        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// The binding to control, the minimum value.
        /// </summary>
        public BindingBase MinValueBinding { get { return minValueBinding; } set { minValueBinding = value; } }

        /// <summary>
        /// The binding to control, the maximum value.
        /// </summary>
        public BindingBase MaxValueBinding { get { return maxValueBinding; } set { maxValueBinding = value; } }

        /// <summary>
        /// This function is used when the cell is edited.
        /// </summary>
        /// <param name="cell"> actual cell.</param>
        /// <param name="dataItem"> data item behind the cell.</param>
        /// <returns> the element for the edit cell.</returns>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // Editing uses a TimeSpinner bound to the same path as the column binding, keeping its
            // mode and update trigger; the column Binding must be a Binding with a path or this
            // throws.
            TimeSpinner TimeSpinner = new TimeSpinner();
            DataGridTimeColumn column = cell.Column as DataGridTimeColumn;


            var b1 = column.Binding as Binding;
            Binding b = new Binding(b1.Path.Path)
            {
                Mode = b1.Mode,
                UpdateSourceTrigger = b1.UpdateSourceTrigger
            };
            TimeSpinner.SetBinding(TimeSpinner.ValueProperty, b);


            if (MinValueBinding != null)
            {
                // The minimum comes from the grid's DataContext rather than the row, so one limit
                // applies to all rows; only the path of MinValueBinding is used.
                Binding minValueB = new Binding();
                minValueB.Source = DataGridOwner;
                minValueB.Path = new PropertyPath("DataContext." + ((Binding)MinValueBinding).Path.Path);
                TimeSpinner.SetBinding(TimeSpinner.MinValueProperty, minValueB);
            }
            else
            {
                // Without a binding, the Minimum default of 0 applies.
                TimeSpinner.MinValue = Minimum;
            }
            if (MaxValueBinding != null)
            {
                Binding maxValueB = new Binding();
                maxValueB.Source = DataGridOwner;
                maxValueB.Path = new PropertyPath("DataContext." + ((Binding)MaxValueBinding).Path.Path);
                TimeSpinner.SetBinding(TimeSpinner.MaxValueProperty, maxValueB);
            }
            else
            {
                // Without a binding, Maximum defaults to int.MaxValue, leaving the spinner
                // effectively unbounded.
                TimeSpinner.MaxValue = Maximum;
            }
            if (IsTimeDurationBinding != null)
            {
                // Unlike the limit bindings, this binding is applied as given and resolves against
                // the row item.
                TimeSpinner.SetBinding(TimeSpinner.TimeLengthProperty, IsTimeDurationBinding);
            }
            else
            {
                TimeSpinner.TimeLength = IsTimeDuration;
            }

            if (ShowSecondsBinding != null)
            {
                // Like the limits, seconds visibility is read from the grid's DataContext, so all
                // rows share it.
                Binding showSecondsB = new Binding();
                showSecondsB.Source = DataGridOwner;
                showSecondsB.Path = new PropertyPath("DataContext." + ((Binding)ShowSecondsBinding).Path.Path);
                TimeSpinner.SetBinding(TimeSpinner.ShowSecondsProperty, showSecondsB);
            }
            else
            {
                TimeSpinner.ShowSeconds = ShowSeconds;
            }
            // set binding for is read only

            if (SupportIsReadOnly)
            {
                // IsReadOnly and the validation flag below are read from the row's data item.
                b = new Binding("IsReadOnly");
                b.Converter = IsReadOnlyToIsEnabledConverter.Converter;
                TimeSpinner.SetBinding(UIElement.IsEnabledProperty, b);
            }
            //show red if validation is set
            if ((bool)column.GetValue(ValidationProperty))
            {
                b = new Binding("Validation");
                TimeSpinner.SetBinding(TimeSpinner.ValidationProperty, b);
                if (!String.IsNullOrEmpty(ValidationPath))
                    TimeSpinner.ValidationPath = ValidationPath;
            }

            // The CanEdit string is a binding path on the row item.
            if (!String.IsNullOrEmpty(CanEdit))
            {
                b = new Binding(CanEdit);
                TimeSpinner.SetBinding(CheckBox.CanEditProperty, b);
            }
            TimeSpinner.Width = double.NaN;
            TimeSpinner.HorizontalAlignment = HorizontalAlignment.Stretch;
            // The spinner takes the cell's height measured before editing starts.
            TimeSpinner.Height = cell.ActualHeight;

            TimeSpinner.BorderThickness = new Thickness(0);
            return TimeSpinner;
        }

        /// <summary>
        /// This function is for pasting the values of cells.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="cellContent"></param>
        public override void OnPastingCellClipboardContent(object item, object cellContent)
        {
            base.OnPastingCellClipboardContent(item, cellContent);
        }

        /// <summary>
        /// This function is used when a cell is begin edited.
        /// </summary>
        /// <param name="editingElement"></param>
        /// <param name="editingEventArgs"></param>
        /// <returns></returns>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            (editingElement as TimeSpinner).Focus();
            // Focus is moved to the spinner first so typing goes straight into it when editing
            // begins.
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }

        /// <summary>
        /// This function generates the time column elements with the standard of the base class
        /// and sets up the binding properties of the text objects in the cells.
        /// </summary>
        /// <param name="cell"> the actual cell</param>
        /// <param name="dataItem"> the data item behind the cell</param>
        /// <returns></returns>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // The base text block is kept for its styling, but its text binding is replaced by one
            // on the same path that formats the value with SecondsToStrConverter.
            var result = (TextBlock)base.GenerateElement(cell, dataItem);

            var column = cell.Column as DataGridTimeColumn;
            var binding = column.Binding as Binding;
            var path = binding.Path.Path;

            binding = new Binding(path);

            binding.Converter = new SecondsToStrConverter();

            result.SetBinding(TextBlock.TextProperty, binding);

            // Right alignment with a fixed 25 margin keeps the display text lined up with the
            // spinner value, and left-to-right flow keeps the digit order in right-to-left
            // layouts.
            result.Margin = new Thickness(0, 0, 25, 0);
            result.FlowDirection = FlowDirection.LeftToRight;
            result.HorizontalAlignment = HorizontalAlignment.Right;
            result.TextAlignment = TextAlignment.Right;

            // Set the font
            result.FontFamily = new FontFamily("Courier New");
            result.FontWeight = FontWeights.UltraBlack;
            result.FontSize = 12;

            //do any customizations
            var customizedCell = dataItem as SYTAREX.Application.Common.ICustomizedCell;
            if (customizedCell != null && customizedCell.NeedCustomize)
            {
                // Same colouring rule as the combo column: foreground only when a background path
                // exists, both keyed by DisplayIndex.
                path = customizedCell.GetBackgroundBindingPath(cell.Column.DisplayIndex);
                if (!string.IsNullOrEmpty(path))
                {
                    var b = new Binding(path);
                    b.Mode = BindingMode.OneWay;
                    b.Converter = ArgbToSolidBrushConverter.Converter;
                    cell.SetBinding(Control.BackgroundProperty, b);
                    path = customizedCell.GetForegroundBindingPath(cell.Column.DisplayIndex);
                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        b = new Binding(path);
                        b.Mode = BindingMode.OneWay;
                        b.Converter = ArgbToSolidBrushConverter.Converter;
                        result.SetBinding(TextBlock.ForegroundProperty, b);
                    }
                    cell.Height = 30;
                    // The text block height is fixed only for customised cells.
                    result.Height = 16;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the text aligned to the left.
        /// </summary>
        /// <returns></returns>
        private TextAlignment GetTextAlignment()
        {
            return TextAlignment.Left;
        }

        /// <summary>
        /// Returns the vertical alignment to the center.
        /// </summary>
        /// <returns></returns>
        private VerticalAlignment GetVerticalAlignment()
        {
            return VerticalAlignment.Center;
        }

        /// <summary>
        /// Returns the horizontal alignment to the left.
        /// </summary>
        /// <returns></returns>
        private HorizontalAlignment GetHorizontalAlignment()
        {
            return HorizontalAlignment.Left;
        }
    }
}
