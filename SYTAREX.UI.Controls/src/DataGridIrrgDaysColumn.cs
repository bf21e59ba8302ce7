/*
 * Defines a DataGrid column that shows and edits each cell with an IrrDaysView instead of a text
 * box. GenerateElement calls GenerateEditingElement, so display and edit modes get the same
 * control. That control is set up from the column's optional Binding properties. Display mode then
 * adds per-row cell colors when the row item implements ICustomizedCell. Each generated control is
 * stored in lastEditControl; the next generation overwrites it and Dispose clears it.
 */
using SYTAREX.UI.Controls.IrrigationProgram;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    public class DataGridIrrgDaysColumn : DataGridTextColumn, IDataGridEditableColumn, IDisposable
    {
        /// <summary>
        /// Holds a Binding object rather than a bound value; GenerateEditingElement applies it to
        /// each generated control's IsEnabled unless ForceDisabled is set.
        /// </summary>
        public static readonly DependencyProperty IsEnabledBindingProperty =
       DependencyProperty.Register("IsEnabledBinding", typeof(Binding), typeof(DataGridIrrgDaysColumn), new UIPropertyMetadata(null));

        #region Properties

        /// <summary>
        /// Plain field-backed flag, default true, so it cannot be a binding target; it is read only
        /// when ForceDisabled is false and IsEnabledBinding is null.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }


        public Binding IsEnabledBinding
        {
            get { return (Binding)GetValue(IsEnabledBindingProperty); }
            set { SetValue(IsEnabledBindingProperty, value); }
        }

        public bool SupportIsReadOnly
        {
            get { return supportIsReadOnly; }
            set { supportIsReadOnly = value; }
        }

        public string ValidationPath
        {
            get { return validationPath; }
            set { validationPath = value; }
        }

        /// <summary>
        /// Registered with Inherits, so a value set on an ancestor flows down to this column;
        /// default false.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register(
                "Validation",
                typeof(Boolean),
                typeof(DataGridIrrgDaysColumn),
                new FrameworkPropertyMetadata(
                        false,
                        FrameworkPropertyMetadataOptions.Inherits
                    )
                );

        public Boolean Validation
        {
            get { return (Boolean)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }

        
        /// <summary>
        /// A property path string; it becomes an IsEditable binding only when CanEditBinding is
        /// null and this is non-empty.
        /// </summary>
        public string CanEdit
        {
            get;
            set;
        }

        public Binding ValidationBinding
        {
            get;
            set;
        }

        public bool ForceDisabled
        {
            get;
            set;
        }

        public Binding CanEditBinding
        {
            get;
            set;
        }

        public Binding VisibityBinding
        {
            get;
            set;
        }

        public Binding ForegroundBinding
        {
            get;
            set;
        }

        public Binding BackColorBinding
        {
            get;
            set;
        }

        public Binding FocusBackColorBinding
        {
            get;
            set;
        }

        public Binding ValueBinding
        {
            get;
            set;
        }

        public Binding CurrentWeekBinding
        {
            get;
            set;
        }

        public Binding OneWeekViewBinding 
        {
            get;
            set;
        }

        public Binding DaysMethod
        {
            get;
            set;
        }
        #endregion

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            IrrDaysView element = new IrrDaysView();
            element.InGrid = true;
            element.HorizontalAlignment = HorizontalAlignment.Stretch;
            // A NaN width means automatic sizing, which together with Stretch lets the control
            // fill the cell width.
            element.Width = double.NaN;
            // Transparent by default, so a cell background set in GenerateElement shows through
            // unless BackColorBinding replaces it below.
            element.Background = Brushes.Transparent;

            // Sizes under 8 are ignored and the control keeps its own font size; for example 7 is
            // skipped and 12 is copied.
            if (FontSize >= 8)
            {
                element.FontSize = FontSize;
            }

            if (this.CurrentWeekBinding != null)
            {
                element.SetBinding(IrrDaysView.CurrentWeekProperty, CurrentWeekBinding);
            }

            if (this.OneWeekViewBinding != null)
            {
                element.SetBinding(IrrDaysView.OneWeekViewProperty, OneWeekViewBinding);
            }

            if (this.DaysMethod != null)
            {
                element.SetBinding(IrrDaysView.DaysMethodProperty, DaysMethod);
            }

            // ForceDisabled wins over IsEnabledBinding, which wins over the IsEnabled flag.
            if (this.ForceDisabled)
            {
                element.IsEnabled = false;
            }
            else if (IsEnabledBinding != null)
            {
                // Compares the binding's path text, not a bound value: a path written as FALSE
                // gives a fixed false instead of a binding.
                if (IsEnabledBinding.Path.Path == "FALSE")
                {
                    // it doesn't work if I try to put IsEnabled binding to false
                    element.SetValue(IrrDaysView.IsEnabledProperty, false);
                }
                else
                {
                    element.SetBinding(IrrDaysView.IsEnabledProperty, IsEnabledBinding);
                }
            }
            else
            {
                element.IsEnabled = IsEnabled;
            }

            if (this.CanEditBinding != null)
            {
                element.SetBinding(IrrDaysView.IsEditableProperty, CanEditBinding);
            }
            else if (!string.IsNullOrEmpty(CanEdit))
            {
                // Binds to the named path on the cell's data context; for example a CanEdit of
                // "IsActive" binds IsEditable to the row item's IsActive.
                Binding b = new Binding(CanEdit);
                element.SetBinding(IrrDaysView.IsEditableProperty, b);
            }
            if (this.VisibityBinding != null)
            {
                element.SetBinding(IrrDaysView.VisibilityProperty, VisibityBinding);
            }

            if (this.ForegroundBinding != null)
            {
                element.SetBinding(IrrDaysView.ForegroundProperty, ForegroundBinding);
            }

            if (this.BackColorBinding != null)
            {
                element.SetBinding(IrrDaysView.BackgroundProperty, BackColorBinding);
            }

            // Overwritten on every generation, so it refers only to the most recent control from
            // either mode.
            lastEditControl = element;

            element.BorderThickness = new Thickness(0);
            element.VerticalContentAlignment = VerticalAlignment.Center;

            // Acts as a null check; the Value binding is applied after all the other bindings and
            // styling.
            if (this.ValueBinding is Binding)
            {
                element.SetBinding(IrrDaysView.ValueProperty, ValueBinding);
            }

            element.Focus();
            // Set last, after every binding and value above is in place.
            element.FinishPrepareInGrid = true;
            return element;
        }

        //Drawing of each component inside the DataGrid
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // Display mode builds the same IrrDaysView as edit mode, so the cell shows the control
            // rather than plain text.
            FrameworkElement fe = GenerateEditingElement(cell, dataItem);

            // Background color from current schedule
            Application.Common.ICustomizedCell dataRow = dataItem as Application.Common.ICustomizedCell;
            if (dataRow != null && dataRow.NeedCustomize)
            {
                // Paths are looked up by the column's DisplayIndex at generation time, so cells
                // generated after a column reorder get the path for the new position.
                string backgroundBinding = dataRow.GetBackgroundBindingPath(cell.Column.DisplayIndex);
                if (!string.IsNullOrEmpty(backgroundBinding))
                {
                    Binding b = new Binding(backgroundBinding);
                    b.Mode = BindingMode.OneWay;
                    b.Converter = Converters.ArgbToSolidBrushConverter.Converter;
                    // The background goes on the cell, not on the control, and passes through
                    // ArgbToSolidBrushConverter.
                    cell.SetBinding(Control.BackgroundProperty, b);

                    // The foreground path is read only when a background path exists. It is
                    // checked with IsNullOrWhiteSpace rather than IsNullOrEmpty, and its binding
                    // targets the generated control's Foreground.
                    backgroundBinding = dataRow.GetForegroundBindingPath(cell.Column.DisplayIndex);
                    if (!string.IsNullOrWhiteSpace(backgroundBinding))
                    {
                        b = new Binding(backgroundBinding);
                        b.Mode = BindingMode.OneWay;
                        b.Converter = Converters.ArgbToSolidBrushConverter.Converter;
                        fe.SetBinding(Control.ForegroundProperty, b);

                    }
                    // Customized rows get a fixed height of 30; other rows keep their default
                    // height.
                    cell.Height = 30;
                }
            }

            return fe;
        }

        private TextAlignment GetTextAlignment()
        {
            return TextAlignment.Left;
        }

        private VerticalAlignment GetVerticalAlignment()
        {
            return VerticalAlignment.Center;
        }

        private HorizontalAlignment GetHorizontalAlignment()
        {
            return HorizontalAlignment.Right;
        }

        bool supportIsReadOnly;
        private string validationPath;
        private bool isEnabled = true;
        private FrameworkElement lastEditControl;

        #region IDataGridEditableColumn Members

        public void CommitEdit()
        {
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only drops the reference to the last control; bindings already set on generated
            // controls stay in place.
            lastEditControl = null;
        }
        #endregion

    }
}
