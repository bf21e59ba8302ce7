/*
 * Shows numeric DataGrid cells as right-aligned text blocks and edits them with a NumericTextBox.
 * Each time an editor is created, the column's settings go onto it. Decimal places, minimum,
 * maximum and background are either copied as bindings against the row item or given as fixed
 * values. The enabled state comes from IsEnabledBinding, the row's IsReadOnly, or the plain
 * IsEnabled flag, in that order of precedence. The display path can also bind cell colours from a
 * background binding or from row items that implement ICustomizedCell. The newest editor is kept
 * so that CommitEdit can push its value from outside the grid's own edit cycle, and Dispose drops
 * that reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using SYTAREX.Application.Common;
using SYTAREX.UI.Controls.Converters;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// CommitEdit is the public entry for a forced commit, and Dispose only releases the remembered
    /// editor.
    /// </summary>
    public class DataGridNumericColumn : DataGridTextColumn, IDataGridEditableColumn, IDisposable
    {
        /// <summary>
        /// When true, each new editor's IsEnabled is bound to the row item's IsReadOnly property
        /// through IsReadOnlyToIsEnabledConverter.
        /// </summary>
        bool supportIsReadOnly;
        /// <summary>
        /// Defaults to true. It is applied to an editor only under the precedence rules at the end
        /// of GenerateEditingElement.
        /// </summary>
        bool isEnabled = true;
        /// <summary>
        /// Passed to the editor only when the column's Validation flag is true and this string is
        /// non-empty.
        /// </summary>
        string validationPath;
        /// <summary>
        /// When set, this replaces the fixed DecimalPlaces value on each editor. Only its path,
        /// mode and update trigger are used.
        /// </summary>
        Binding decimalPlacesBinding;
        Binding minimumValueBinding;
        Binding maximumValueBinding;
        /// <summary>
        /// Used twice: on the editor's Background and, in GenerateElement, on the display cell's
        /// Background.
        /// </summary>
        Binding backgroundColorBinding;

        #region Dispose

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // With the reference cleared, a later CommitEdit finds no editor and does nothing.
            lastEditControl = null;
        }

        #endregion

        #region 公开属性

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEnabled
        {
            set { isEnabled = value; }
            get { return isEnabled; }
        }

        /// <summary>
        /// 调用ViewModel的IsEnabled属性进行绑定
        /// </summary>
        public Binding IsEnabledBinding
        {
            // Unlike the other binding properties, this Binding object is set on each editor as it
            // is, so its converter and source settings also apply.
            set { SetValue(IsEnabledBindingProperty, value); }
            get { return (Binding)GetValue(IsEnabledBindingProperty); }
        }
        /// <summary>
        /// 调用ViewModel的IsEnabled属性进行绑定的依赖项
        /// </summary>
        public static readonly DependencyProperty IsEnabledBindingProperty = DependencyProperty.Register(
            "IsEnabledBinding", typeof(Binding), typeof(DataGridNumericColumn),
            new UIPropertyMetadata(null)
            );

        /// <summary>
        /// 是否支持IsReadOnly属性进行绑定
        /// </summary>
        public bool SupportIsReadOnly
        {
            set { supportIsReadOnly = value; }
            get { return supportIsReadOnly; }
        }

        /// <summary>
        /// 验证控件绑定路径
        /// </summary>
        public string ValidationPath
        {
            set { validationPath = value; }
            get { return validationPath; }
        }

        /// <summary>
        /// 是否有效
        /// </summary>
        public bool Validation
        {
            set { SetValue(ValidationProperty, value); }
            get { return (bool)GetValue(ValidationProperty); }
        }
        /// <summary>
        /// 是否有效
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register(
            "Validation", typeof(bool), typeof(DataGridNumericColumn),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits)
            );

        /// <summary>
        /// 小数位绑定源
        /// </summary>
        public Binding DecimalPlacesBinding
        {
            set { decimalPlacesBinding = value; }
            get { return decimalPlacesBinding; }
        }
        /// <summary>
        /// 小数位
        /// </summary>
        public int DecimalPlaces
        {
            // Read only when DecimalPlacesBinding is null. It defaults to 0.
            set { SetValue(DecimalPlacesProperty, value); }
            get { return (int)GetValue(DecimalPlacesProperty); }
        }
        /// <summary>
        /// 小数位数
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register(
            "DecimalPlaces", typeof(int), typeof(DataGridNumericColumn),
            new UIPropertyMetadata(0)
            );

        /// <summary>
        /// 最小值绑定源
        /// </summary>
        public Binding MinimumValueBinding
        {
            set { minimumValueBinding = value; }
            get { return minimumValueBinding; }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        public double MinimumValue
        {
            // Defaults to double.MinValue, so there is no practical lower bound unless set. Read
            // only when MinimumValueBinding is null.
            set { SetValue(MinimumValueProperty, value); }
            get { return (double)GetValue(MinimumValueProperty); }
        }
        /// <summary>
        /// 设置最小值
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register(
            "MinimumValue", typeof(double), typeof(DataGridNumericColumn),
            new UIPropertyMetadata(double.MinValue)
            );

        /// <summary>
        /// 最大值绑定源
        /// </summary>
        public Binding MaximumValueBinding
        {
            set { maximumValueBinding = value; }
            get { return maximumValueBinding; }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public double MaximumValue
        {
            // Defaults to double.MaxValue. Read only when MaximumValueBinding is null.
            set { SetValue(MaximumValueProperty, value); }
            get { return (double)GetValue(MaximumValueProperty); }
        }
        /// <summary>
        /// 设置最大值
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register(
            "MaximumValue", typeof(double), typeof(DataGridNumericColumn),
            new UIPropertyMetadata(double.MaxValue)
            );

        /// <summary>
        /// 绑定字符串，指定是否可编辑
        /// </summary>
        public string CanEdit { set; get; }

        /// <summary>
        /// 设置前景色
        /// </summary>
        private Brush foreGroundBrush = null;

        /// <summary>
        /// 设置前景色
        /// </summary>
        public Brush ForeGroundBrush
        {
            // When null, the display text falls back to black.
            set { foreGroundBrush = value; }
            get { return foreGroundBrush; }
        }

        /// <summary>
        /// 需要绑定的背景色
        /// </summary>
        public Binding BackgroundColorBinding
        {
            set { backgroundColorBinding = value; }
            get { return backgroundColorBinding; }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Numeric settings and bindings are read from the cell's column, cast to this type. The
        /// read-only support, validation path, IsEnabled, IsEnabledBinding and CanEdit values come
        /// from this instance.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var textBox = new NumericTextBox();
            var column = cell.Column as DataGridNumericColumn;
            // The column's Binding must be a Binding with a Path; otherwise b1.Path throws.
            var b1 = column.Binding as Binding;
            // Each rebuilt binding carries over only Path, Mode and UpdateSourceTrigger. A
            // converter, StringFormat, Source or ElementName on the original is dropped, so the
            // path resolves against the editor's DataContext, the row item.
            Binding b2 = new Binding(b1.Path.Path);
            b2.Mode = b1.Mode;
            b2.UpdateSourceTrigger = b1.UpdateSourceTrigger;

            //设置对齐方式
            textBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBox.SetBinding(NumericTextBox.ValueProperty, b2);
            // NaN means automatic width, so the Stretch alignment makes the editor fill the cell.
            textBox.Width = double.NaN;
            // White is only the starting background. A BackgroundColorBinding set further down
            // replaces it.
            textBox.Background = Brushes.White;
            textBox.Margin = new Thickness(5, 0, 5, 0);
            //设置小数位
            b1 = column.DecimalPlacesBinding;
            if (b1 != null)
            {
                b2 = new Binding(b1.Path.Path);
                b2.Mode = b1.Mode;
                b2.UpdateSourceTrigger = b1.UpdateSourceTrigger;
                textBox.SetBinding(NumericTextBox.DecimalPlacesProperty, b2);
            }
            else
            {
                // A fixed copy taken when the editor is created, so later changes to the column do
                // not reach editors that already exist.
                textBox.DecimalPlaces = column.DecimalPlaces;
            }
            //设置最小值
            b1 = column.minimumValueBinding;
            if (b1 != null)
            {
                b2 = new Binding(b1.Path.Path);
                b2.Mode = b1.Mode;
                b2.UpdateSourceTrigger = b1.UpdateSourceTrigger;
                textBox.SetBinding(NumericTextBox.MinimumValueProperty, b2);
            }
            else
            {
                textBox.MinimumValue = column.MinimumValue;
            }
            //设置最大值
            b1 = column.maximumValueBinding;
            if (b1 != null)
            {
                b2 = new Binding(b1.Path.Path);
                b2.Mode = b1.Mode;
                b2.UpdateSourceTrigger = b1.UpdateSourceTrigger;
                textBox.SetBinding(NumericTextBox.MaximumValueProperty, b2);
            }
            else
            {
                textBox.MaximumValue = column.MaximumValue;
            }

            // This is applied after the white background so that the bound colour wins. Without a
            // binding, the editor stays white.
            b1 = column.backgroundColorBinding;
            if (b1 != null)
            {
                b2 = new Binding(b1.Path.Path);
                b2.Mode = b1.Mode;
                b2.UpdateSourceTrigger = b1.UpdateSourceTrigger;
                textBox.SetBinding(Control.BackgroundProperty, b2);
            }
            if (supportIsReadOnly)
            {
                // The path is relative to the row item, which the editor inherits as its
                // DataContext.
                b2 = new Binding("IsReadOnly");
                b2.Converter = IsReadOnlyToIsEnabledConverter.Converter;
                textBox.SetBinding(UIElement.IsEnabledProperty, b2);
            }
            //添加处理对是否有效的判断
            if ((bool)(cell.Column as DataGridNumericColumn).GetValue(DataGridNumericColumn.ValidationProperty))
            {
                // OneWay, so the editor reads the row's Validation value and never writes it back.
                b2 = new Binding("Validation");
                b2.Mode = BindingMode.OneWay;
                textBox.SetBinding(NumericTextBox.ValidationProperty, b2);

                if (!string.IsNullOrEmpty(validationPath))
                {
                    textBox.ValidationPath = validationPath;
                }
            }

            // This runs after the IsReadOnly binding: IsEnabledBinding replaces it, and the plain
            // IsEnabled value replaces it only when it disables the editor.
            if (IsEnabledBinding != null)
            {
                textBox.SetBinding(UIElement.IsEnabledProperty, IsEnabledBinding);
            }
            else if (!supportIsReadOnly || !IsEnabled)
            {
                // With supportIsReadOnly true and IsEnabled true, this is skipped and the
                // IsReadOnly binding stays. With supportIsReadOnly false, IsEnabled is assigned
                // whether it is true or false.
                textBox.IsEnabled = IsEnabled;
            }

            // CanEdit is a path on the row item, bound to CheckBox.CanEditProperty on the editor.
            if (!string.IsNullOrEmpty(CanEdit))
            {
                Binding canEditBinding = new Binding(CanEdit);
                textBox.SetBinding(CheckBox.CanEditProperty, canEditBinding);
            }

            // Only the most recently generated editor is remembered. Each new edit overwrites it.
            lastEditControl = textBox;

            textBox.BorderThickness = new Thickness(0);
            textBox.VerticalContentAlignment = VerticalAlignment.Center;
            textBox.Focus();

            return textBox;
        }

        /// <summary>
        /// The base class builds the TextBlock bound to the column's Binding, and this method
        /// restyles it and adds optional colour bindings.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement textBlock = base.GenerateElement(cell, dataItem);
            textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(0, 0, 23, 0);
            // content is the same element as textBlock seen as a TextBlock, so the settings below
            // change the returned element. If the base returned anything else, content would be
            // null.
            System.Windows.Controls.TextBlock content = textBlock as System.Windows.Controls.TextBlock;

            if (foreGroundBrush != null)
                content.Foreground = foreGroundBrush;
            else
                content.Foreground = Brushes.Black;
            content.FontFamily = new FontFamily("Arial");
            content.FontSize = 12;
            content.FontWeight = FontWeights.Normal;
            content.FlowDirection = FlowDirection.LeftToRight;
            // Numbers are right-aligned with left-to-right flow.
            content.TextAlignment = TextAlignment.Right;
            content.Margin = new Thickness(5, 0, 5, 0);
            if (foreGroundBrush != null)
                content.Foreground = foreGroundBrush;

            Binding b1;
            Binding b2;
            // The column-wide background binding takes precedence. Per-row customisation through
            // ICustomizedCell is consulted only when that binding is absent.
            if (backgroundColorBinding != null)
            {
                b1 = new Binding(backgroundColorBinding.Path.Path);
                b1.Mode = backgroundColorBinding.Mode;
                b1.UpdateSourceTrigger = backgroundColorBinding.UpdateSourceTrigger;
                cell.SetBinding(Control.BackgroundProperty, b1);
                // The cell height is fixed at 30 only when a background binding is applied, so
                // coloured cells share one height.
                cell.Height = 30;
                content.Height = 16;
            }
            else if (dataItem is ICustomizedCell && (dataItem as ICustomizedCell).NeedCustomize)
            {
                // The path is looked up by the column's current DisplayIndex. If the user moves
                // the column, cells generated afterwards ask for a different index.
                string path = (dataItem as ICustomizedCell).GetBackgroundBindingPath(cell.Column.DisplayIndex);
                if (!string.IsNullOrEmpty(path))
                {
                    b2 = new Binding(path);
                    b2.Mode = BindingMode.OneWay;
                    // The bound value goes through ArgbToSolidBrushConverter before it becomes the
                    // cell brush.
                    b2.Converter = ArgbToSolidBrushConverter.Converter;

                    cell.SetBinding(Control.BackgroundProperty, b2);

                    // A foreground path is requested only after a non-empty background path, so a
                    // row with no background customisation keeps the fixed foreground.
                    path = (dataItem as ICustomizedCell).GetForegroundBindingPath(cell.Column.DisplayIndex);
                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        b2 = new Binding(path);
                        b2.Mode = System.Windows.Data.BindingMode.OneWay;
                        b2.Converter = ArgbToSolidBrushConverter.Converter;

                        content.SetBinding(System.Windows.Controls.TextBlock.ForegroundProperty, b2);
                    }
                    cell.Height = 30;
                    content.Height = 16;
                }
            }
            return textBlock;
        }

        #endregion

        #region 私有方法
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

        private FrameworkElement lastEditControl;
        /// <summary>
        /// Lets callers outside the grid's edit cycle force the last editor's value into its
        /// source.
        /// </summary>
        public void CommitEdit()
        {
            if (lastEditControl != null)
            {
                CommitCellEdit(lastEditControl);
                // The cast holds because lastEditControl is only ever set to a NumericTextBox. The
                // editor's current Value is passed as the unedited value to the cancel step that
                // follows the commit.
                CancelCellEdit(lastEditControl, (lastEditControl as NumericTextBox).Value);
            }
        }
        #endregion
    }
}
