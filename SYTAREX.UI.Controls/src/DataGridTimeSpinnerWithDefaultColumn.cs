/*
 * A DataGrid column that edits a time value with a TimeSpinnerWithDefault control.
 * GenerateEditingElement builds the spinner from the column's settings. For time-length, seconds,
 * minimum and maximum, a binding takes precedence over the matching plain value. GenerateElement
 * reuses that builder for display mode, makes the spinner's background transparent, and binds cell
 * colours for rows implementing ICustomizedCell. The enabled state comes from ForceDisabled,
 * IsEnabledBinding (where the path "FALSE" means always disabled) or IsEnabled. Editability comes
 * from CanEditBinding, CanEdit or the column's IsReadOnly. Every built spinner is remembered in
 * lastEditControl, which Dispose clears.
 */
namespace SYTAREX.UI.Controls
{
    using SYTAREX.Application.Common;
    using SYTAREX.UI.Controls.Converters;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    public class DataGridTimeSpinnerWithDefaultColumn : DataGridTextColumn, IDataGridEditableColumn,System.IDisposable
    {
        /// <summary>
        /// Dispose only releases the reference to the last built spinner.
        /// </summary>
        public void Dispose()
        {
            this.lastEditControl = null;
        }
        #region 依赖属性

        /// <summary>
        /// The property's value is a Binding object that the column never evaluates itself. It is
        /// applied to each spinner that GenerateEditingElement builds.
        /// </summary>
        public static readonly DependencyProperty IsEnabledBindingProperty = DependencyProperty.Register(
            "IsEnabledBinding", typeof(Binding), typeof(DataGridTimeSpinnerWithDefaultColumn), new UIPropertyMetadata(null));
        /// <summary>
        /// 绑定启用属性，与直接定义启用属性IsEnabled冲突
        /// </summary>
        public Binding IsEnabledBinding
        {
            get { return (Binding)GetValue(IsEnabledBindingProperty); }
            set { SetValue(IsEnabledBindingProperty, value); }
        }

        //需要定义一个属性，
        private bool isEnabled = true;

        /// <summary>
        /// This plain CLR flag is consulted only when ForceDisabled is false and IsEnabledBinding
        /// is null.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
        #endregion

        #region 自定义属性

        private bool supportIsReadOnly;
        public bool SupportIsReadOnly
        {
            get
            {
                return supportIsReadOnly;
            }
            set
            {
                supportIsReadOnly = value;
            }
        }

        public static readonly DependencyProperty ValidationProperty =
            DependencyProperty.Register("Validation", typeof(bool), typeof(DataGridTimeSpinnerWithDefaultColumn),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public bool Validation
        {
            get
            {
                return (bool)GetValue(ValidationProperty);
            }
            set
            {
                SetValue(ValidationProperty, value);
            }
        }

        private string validationPath;
        public string ValidationPath
        {
            get
            {
                return validationPath;
            }
            set
            {
                validationPath = value;
            }
        }

        /// <summary>
        /// GenerateEditingElement reads this backing field directly. When it is set, it takes
        /// precedence over MinimumTime.
        /// </summary>
        private Binding minimumTimeBinding;

        public Binding MinimumTimeBinding
        {
            get
            {
                return minimumTimeBinding;
            }
            set
            {
                minimumTimeBinding = value;
            }
        }

        private Binding maximumTimeBinding;

        public Binding MaximumTimeBinding
        {
            get
            {
                return maximumTimeBinding;
            }
            set
            {
                maximumTimeBinding = value;
            }
        }

        /// <summary>
        /// CanEdit is a property path. A new Binding is made from it for each spinner, but only
        /// when CanEditBinding is null.
        /// </summary>
        public string CanEdit { get; set; }

        public Binding TimeValueBinding { get; set; }

        public Binding ValidationBinding { get; set; }

        public bool ForceDisabled { get; set; }

        public Binding CanEditBinding { get; set; }

        public Binding VisibityBinding { get; set; }

        public Binding ForegroundBinding { get; set; }

        public Binding BackColorBinding { get; set; }

        public Binding FocusBackColorBinding { get; set; }

        public Binding IsTimeLengthBinding { get; set; }

        /// <summary>
        /// Null leaves the spinner's own TimeLength default in place. The same holds for
        /// ShowSeconds, MinimumTime and MaximumTime.
        /// </summary>
        public bool? IsTimeLength { get; set; }

        public Binding ShowSecondsBinding { get; set; }

        public bool? ShowSeconds { get; set; }

        public int? MinimumTime { get; set; }

        public int? MaximumTime { get; set; }

        public Binding DefaultCommand { get; set; }

        public Binding DefaultCommandParams { get; set; }

        #endregion

        /// <summary>
        /// This holds the most recently built spinner, from either display or edit generation,
        /// because GenerateElement goes through GenerateEditingElement.
        /// </summary>
        private FrameworkElement lastEditControl;

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            TimeSpinnerWithDefault control = new TimeSpinnerWithDefault();

            control.FontSize = FontSize;
            control.InGrid = true;
            control.HorizontalAlignment = HorizontalAlignment.Stretch;
            control.Width = double.NaN;
            control.Background = System.Windows.Media.Brushes.White;

            if (FontSize >= 8.0)
            {
                control.FontSize = FontSize;
            }

            // The spinner's Value receives a one-element list holding the binding rather than
            // being bound to it. The command and command parameters below are passed the same way.
            if (TimeValueBinding != null)
            {
                List<Binding> list1 = new List<Binding> { TimeValueBinding };
                control.SetValue(TimeSpinnerWithDefault.ValueProperty, list1);
            }

            if (IsTimeLengthBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.TimeLengthProperty, IsTimeLengthBinding);
            }
            else if (IsTimeLength != null)
            {
                control.TimeLength = (bool)IsTimeLength;
            }

            if (ShowSecondsBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.ShowSecondsProperty, ShowSecondsBinding);
            }
            else if (ShowSeconds != null)
            {
                control.ShowSeconds = (bool)ShowSeconds;
            }

            if (minimumTimeBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.MinimumProperty, minimumTimeBinding);
            }
            else if (MinimumTime != null)
            {
                control.Minimum = (int)MinimumTime;
            }

            if (maximumTimeBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.MaximumProperty, maximumTimeBinding);
            }
            else if (MaximumTime != null)
            {
                control.Maximum = (int)MaximumTime;
            }

            if (DefaultCommand != null)
            {
                List<Binding> list1 = new List<Binding> { DefaultCommand };
                control.SetValue(TimeSpinnerWithDefault.CommandProperty, list1);
            }

            if (DefaultCommandParams != null)
            {
                List<Binding> list1 = new List<Binding> { DefaultCommandParams };
                control.SetValue(TimeSpinnerWithDefault.CommandParamsProperty, list1);
            }

            //针对不符合条件的进行策略禁用状态
            if (IsEnabledBinding != null)
            {
                if (IsEnabledBinding.Path.Path == "FALSE")
                {
                    control.IsEnabled = false;
                }
                else
                {
                    control.SetBinding(UIElement.IsEnabledProperty, IsEnabledBinding);
                }
            }

            // ValidationPath is passed on only together with ValidationBinding, and only when it
            // is non-empty.
            if (ValidationBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.ValidationProperty, ValidationBinding);
                if (!string.IsNullOrEmpty(validationPath))
                {
                    control.ValidationPath = validationPath;
                }
            }

            // ForceDisabled sets a local false, which replaces any IsEnabled binding applied
            // above. Otherwise the binding is applied unless it is the "FALSE" marker. With no
            // binding at all, the column's IsEnabled value is copied.
            if (ForceDisabled)
            {
                control.IsEnabled = false;
            }
            else if (IsEnabledBinding != null)
            {
                if (IsEnabledBinding.Path.Path != "FALSE")
                {
                    control.SetBinding(UIElement.IsEnabledProperty, IsEnabledBinding);
                }
            }
            else
            {
                control.IsEnabled = IsEnabled;
            }

            // Editability is taken from the first available of CanEditBinding, a binding built
            // from the CanEdit path, or the column's IsReadOnly flag. If none applies, the spinner
            // keeps its own CanEdit default.
            if (CanEditBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.CanEditProperty, CanEditBinding);
            }
            else if (!string.IsNullOrEmpty(CanEdit))
            {
                Binding CanEditBinding = new Binding(CanEdit);
                control.SetBinding(TimeSpinnerWithDefault.CanEditProperty, CanEditBinding);
            }
            else if (IsReadOnly)
            {
                control.CanEdit = false;
            }

            if (VisibityBinding != null)
            {
                control.SetBinding(UIElement.VisibilityProperty, VisibityBinding);
            }

            if (ForegroundBinding != null)
            {
                control.SetBinding(Control.ForegroundProperty, ForegroundBinding);
            }

            if (BackColorBinding != null)
            {
                control.SetBinding(Control.BackgroundProperty, BackColorBinding);
            }

             if (minimumTimeBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.MinimumProperty, minimumTimeBinding);
            }

            if (maximumTimeBinding != null)
            {
                control.SetBinding(TimeSpinnerWithDefault.MaximumProperty, maximumTimeBinding);
            }

            // Focus is requested on every built spinner, including display-mode ones created
            // through GenerateElement.
            lastEditControl = control;
            control.BorderThickness = new Thickness(0.0);
            control.VerticalContentAlignment = VerticalAlignment.Center;
            control.InGrid = true;
            control.Focus();
            return control;
        }

        /// <summary>
        /// Display cells show a live spinner built by the editing path. A null result can only come
        /// from a failed cast, in which case the cell gets no element.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            TimeSpinnerWithDefault control = this.GenerateEditingElement(cell, dataItem) as TimeSpinnerWithDefault;
            if (control == null)
            {
                return null;
            }

            // Transparent replaces the white editing background, so the cell's own background
            // shows through, including a background bound just below.
            control.Background = System.Windows.Media.Brushes.Transparent;

            // For customized rows, the cell background and the spinner foreground are bound to
            // ARGB values through ArgbToSolidBrushConverter. Paths are looked up by the column's
            // current DisplayIndex. The foreground binding and the 30-pixel cell height are
            // applied only when a background path exists.
            ICustomizedCell customizedCell = dataItem as ICustomizedCell;
            if ((customizedCell != null) && customizedCell.NeedCustomize)
            {
                string path = customizedCell.GetBackgroundBindingPath(cell.Column.DisplayIndex);
                if (!string.IsNullOrEmpty(path))
                {
                    Binding backgroundBindingCell = new Binding(path);
                    backgroundBindingCell.Mode = BindingMode.OneWay;
                    backgroundBindingCell.Converter = ArgbToSolidBrushConverter.Converter;
                    cell.SetBinding(ContentControl.BackgroundProperty, backgroundBindingCell);

                    path = customizedCell.GetForegroundBindingPath(cell.Column.DisplayIndex);
                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        backgroundBindingCell = new Binding(path);
                        backgroundBindingCell.Mode = BindingMode.OneWay;
                        backgroundBindingCell.Converter = ArgbToSolidBrushConverter.Converter;
                        control.SetBinding(Control.ForegroundProperty, backgroundBindingCell);
                    }

                    cell.Height = 30.0;
                }
            }

            return control;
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
        public void CommitEdit()
        {

        }
    }

}
