/*
 * A DataGrid column that renders every cell, in both display and edit mode, as a MyComboBox whose
 * dropdown is an IrrConditionView. GenerateElement copies each optional binding set on the column
 * onto the new combo box and mirrors the column's text binding into the combo's formatted text. It
 * also carries over a ToolTip binding from the column's CellStyle. For rows implementing
 * ICustomizedCell, it binds the cell background and the combo foreground through
 * ArgbToSolidBrushConverter. The column keeps no per-cell state, and Dispose does nothing.
 */
namespace SYTAREX.UI.Controls
{
    using SYTAREX.Application.Common;
    using SYTAREX.UI.Controls.Converters;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public class DataGridIrrigationConditionColumn : DataGridTextColumn, System.IDisposable
    {
        public void Dispose()
        {            
        }
        public Binding PopupDataContextBinding { get; set; }
        public Binding ValidationBinding { get; set; }
        public string ValidationPath { get; set; }
        public bool SetEnableFalse { get; set; }
        public Binding EnableBinding { get; set; }
        public Binding VisibilityBinding { get; set; }
        public Binding CanEditBinding { get; set; }

        /// <summary>
        /// The editing element is built exactly like the display element. Entering edit mode
        /// therefore swaps in a fresh combo box with identical bindings.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return this.GenerateElement(cell, dataItem);
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            SYTAREX.UI.Controls.MyComboBox cmb = new MyComboBox();
            cmb.DropDownElementType = typeof(SYTAREX.UI.Controls.IrrigationProgram.IrrConditionView);
            if (PopupDataContextBinding != null)
            {
                cmb.SetBinding(MyComboBox.PopupDataContextProperty, PopupDataContextBinding);
            }

            if (ValidationBinding != null)
            {
                cmb.SetBinding(MyComboBox.ValidationProperty, ValidationBinding);
            }

            if (ValidationPath != null)
            {
                cmb.ValidationPath = ValidationPath;
            }

            // SetEnableFalse sets a local false first. EnableBinding and CanEditBinding both
            // target IsEnabledProperty and replace that local value. If both bindings are set,
            // CanEditBinding wins because it is applied last.
            if (SetEnableFalse)
            {
                cmb.IsEnabled = false;
            }

            if (EnableBinding != null)
            {
                cmb.SetBinding(ComboBox.IsEnabledProperty, EnableBinding);
            }

            if (VisibilityBinding != null)
            {
                cmb.SetBinding(ComboBox.VisibilityProperty, VisibilityBinding);
            }

            if (CanEditBinding != null)
            {
                cmb.SetBinding(ComboBox.IsEnabledProperty, CanEditBinding);
            }

            cmb.HorizontalAlignment = GetHorizontalAlignment();
            cmb.VerticalAlignment = VerticalAlignment.Stretch;
            cell.VerticalAlignment = VerticalAlignment.Center;
            cell.VerticalContentAlignment = VerticalAlignment.Center;
            cmb.Margin = new Thickness(3.0, 0.0, 0.0, 0.0);

            // Only the path and mode of the column's Binding are copied. Its converter,
            // StringFormat and source are not. The new binding resolves against the combo's
            // DataContext, which is the row item.
            Binding textEvalBinding = (cell.Column as DataGridIrrigationConditionColumn).Binding as Binding;
            if (textEvalBinding != null)
            {
                Binding formattedBinding = new Binding(textEvalBinding.Path.Path);
                formattedBinding.Mode = textEvalBinding.Mode;
                cmb.SetBinding(SYTAREX.UI.Controls.FormattedTextBlock.FormattedTextProperty, formattedBinding);
                cmb.Foreground = System.Windows.Media.Brushes.Black;
                cmb.FontWeight = FontWeights.Normal;
            }

            Style style = (cell.Column as DataGridIrrigationConditionColumn).CellStyle;
            if ((style != null) && (style.Setters != null))
            {
                // Only ToolTip setters whose value is a Binding are copied, and a literal tooltip
                // value is skipped. ShowOnDisabled keeps the tooltip working when the combo box is
                // disabled.
                foreach (Setter setter in style.Setters)
                {
                    if ((setter != null) && (setter.Property.Name == "ToolTip"))
                    {
                        Binding toolTipBinding = setter.Value as Binding;
                        if (toolTipBinding != null)
                        {
                            cmb.SetBinding(MyComboBox.ToolTipProperty, toolTipBinding);
                            ToolTipService.SetShowOnDisabled(cmb, true);
                        }
                    }
                }
            }

            // Paths are looked up by the column's current DisplayIndex, so reordering columns
            // changes which index the row is asked about. The foreground path and the 30-pixel
            // cell height are applied only when a background path exists.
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
                        cmb.SetBinding(TextBlock.ForegroundProperty, backgroundBindingCell);
                    }

                    cell.Height = 30.0;
                }
            }

            return cmb;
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
            return HorizontalAlignment.Stretch;
        }
    }
}
