using System;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using SYTAREX.UI.Controls.Converters;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Inherits from DataGridComboBoxColumn an modified to enable binding with the objects values in the cells
    /// of the DataGrid.
    /// Implements the IDisposable interface.
    /// </summary>
    public class DataGridComboBoxColumn : System.Windows.Controls.DataGridComboBoxColumn, IDisposable
    {
        /// <summary>
        /// Checks if the column supports read only flag.
        /// </summary>
        private bool supportIsReadOnly;
        /// <summary>
        /// The binding path for the validation  of a cell.
        /// </summary>
        private string validationPath;

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Enables binding IsEnabled to the row's IsReadOnly flag when no stronger enabling rule is
        /// set.
        /// </summary>
        public bool SupportIsReadOnly { get { return supportIsReadOnly; } set { supportIsReadOnly = value; } }
        public string ValidationPath { get { return validationPath; } set { validationPath = value; } }
        public static readonly DependencyProperty ValidationProperty =
            DependencyProperty.Register("Validation", typeof(bool), typeof(DataGridComboBoxColumn), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public bool Validation
        {
            get { return (bool)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }
        public string CanEdit
        { get; set; }

        public static readonly DependencyProperty DelSelectionCommandProperty =
            DependencyProperty.Register("DelSelectionCommand", typeof(DelegateCommand), typeof(DataGridComboBoxColumn), new UIPropertyMetadata(delegate { }));
        /// <summary>
        /// Property which stores some the delegate command as a specified control.
        /// </summary>
       public ICommand DelSelectionCommand
        {
            get { return (DelegateCommand)GetValue(DelSelectionCommandProperty); }
            set { SetValue(DelSelectionCommandProperty, value); }
        }

        public static readonly DependencyProperty UseOnlyBasicDropDownProperty = DependencyProperty.Register("UseOnlyBasicDropDown", typeof(bool), typeof(DataGridComboBoxColumn), new UIPropertyMetadata(false));
        /// <summary>
        /// Property which stores if the control uses the basic drop down function.
        /// </summary>
        public bool UseOnlyBasicDropDown
        {
            get { return (bool)GetValue(UseOnlyBasicDropDownProperty); }
            set { SetValue(UseOnlyBasicDropDownProperty, value); }
        }

        public static readonly DependencyProperty NotSelectedTextProperty = DependencyProperty.Register("NotSelectedText", typeof(string), typeof(DataGridComboBoxColumn), new UIPropertyMetadata(delegate { }));
        /// <summary>
        /// Property which stores the text that is displayed when no item is selected.
        /// </summary>
        public string NotSelectedText
        {
            get { return (string)GetValue(NotSelectedTextProperty); }
            set { SetValue(NotSelectedTextProperty, value); }
        }

        public static readonly DependencyProperty ClearSelectionCommandBindingProperty =
            DependencyProperty.Register("ClearSelectionCommandBinding", typeof(BindingBase), typeof(DataGridComboBoxColumn), new UIPropertyMetadata(delegate { }));
        /// <summary>
        /// Property which stores some the clear selection specific control.
        /// </summary>
        public BindingBase ClearSelectionCommandBinding
        {
            get { return (BindingBase)GetValue(ClearSelectionCommandBindingProperty); }
            set { SetValue(ClearSelectionCommandBindingProperty, value); }
        }

        public static readonly DependencyProperty AddEditCommandBindingProperty =
        DependencyProperty.Register("AddEditCommandBinding", typeof(BindingBase), typeof(DataGridComboBoxColumn), new UIPropertyMetadata(delegate { }));
        /// <summary>
        /// Property which stores the add edit command binding specific control.
        /// </summary>
        public BindingBase AddEditCommandBinding
        {
            get { return (BindingBase)GetValue(AddEditCommandBindingProperty); }
            set { SetValue(AddEditCommandBindingProperty, value); }
        }
        /// <summary>
        /// Property of the flow direction type.
        /// </summary>
        public FlowDirection? ForceFlowDirection { get; set; }

        /// <summary>
        /// Property of the binding item source type.
        /// </summary>
        public Binding ItemSourceBinding { get; set; }
        /// <summary>
        /// Property of the binding validation type.
        /// </summary>
        public Binding ValidationBinding { get; set; }
        /// <summary>
        /// Property of the boolean type.
        /// </summary>
        public bool ForceDisable { get; set; }
        /// <summary>
        /// Property of the binding enable type.
        /// </summary>
        public Binding EnabledBinding { get; set; }

        /// <summary>
        /// Property of the binding visibility type.
        /// </summary>
        public Binding VisibilityBinding { get; set; }
        /// <summary>
        /// Property of the binding edit type.
        /// </summary>
        public Binding CanEditBinding { get; set; }

        /// <summary>
        /// Font size of the editing element, used when greater than 8.
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// This function sets the cell binding function and enables the usage of DelSelect, AddEdit as well as DropDownOpen events.
       /// To set up these the corresponding the delegated command are needed.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // The editing control is a LookupCombo, so the base ComboBox editing element is never
            // created; the same method also builds the display element.
            LookupCombo LookupCombo = new LookupCombo();
            var column = cell.Column as DataGridComboBoxColumn;
            // This value is overwritten below before use; the selected value binding is applied
            // later from the column directly.
            var binding = column.SelectedValueBinding as Binding;
            LookupCombo.HorizontalContentAlignment = GetHorizontalAlignment();
            LookupCombo.SelectedValuePath = column.SelectedValuePath;
            // Sizes of 8 or less, including the default 0, leave the inherited font size.
            if (FontSize > 8)
            {
                LookupCombo.FontSize = FontSize;
            }
            // A clear-selection binding set here can be replaced by a DelButtonCommand setter in
            // the editing style, and later by DelSelectionCommand when that command can execute.
            binding = column.ClearSelectionCommandBinding as Binding;
            if (binding != null)
            {
                LookupCombo.SetBinding(LookupCombo.DelButtonCommandProperty, binding);
            }
            binding = column.AddEditCommandBinding as Binding;
            if (binding != null)
            {
                LookupCombo.SetBinding(LookupCombo.EditButtonCommandProperty, binding);
            }
            LookupCombo.Foreground = Brushes.Black;

            LookupCombo.Background = Brushes.Transparent;

            // Tracks whether an items source binding was found, so the column's own ItemsSource is
            // used only as the last fallback.
            bool hasSource = false;

            if (ItemSourceBinding != null)
            {
                LookupCombo.SetBinding(ItemsControl.ItemsSourceProperty, ItemSourceBinding);
                hasSource = true;
            }
            else
            {
                // Without an ItemSourceBinding, the ItemsSource and DelButtonCommand setters of
                // the editing style are copied onto the combo by property name, because the style
                // itself is not applied to it.
                if (column.EditingElementStyle != null && column.EditingElementStyle.Setters != null)
                {
                    foreach (Setter s in column.EditingElementStyle.Setters)
                    {
                        if (s != null && s.Property.Name == "ItemsSource")
                        {
                            Binding b = s.Value as Binding;
                            // Only binding setter values are taken; a plain value in an
                            // ItemsSource setter is ignored and the column ItemsSource is used
                            // instead.
                            if (b != null)
                            {
                                LookupCombo.SetBinding(ItemsControl.ItemsSourceProperty, b);
                                hasSource = true;
                            }
                        }
                        if (s != null && s.Property.Name == "DelButtonCommand")
                        {
                            Binding b = s.Value as Binding;
                            if (b != null)
                                LookupCombo.SetBinding(LookupCombo.DelButtonCommandProperty, b);
                        }
                    }
                }
            }

            // Reached when no binding supplied the items, including when the column ItemsSource is
            // null.
            if (!hasSource)
                LookupCombo.ItemsSource = column.ItemsSource;


            if (ForceFlowDirection != null)
                LookupCombo.FlowDirection = ForceFlowDirection.GetValueOrDefault();

            // The selected value binding is set after the items source so the value can be matched
            // against the loaded items.
            if (column.SelectedValueBinding != null)
                LookupCombo.SetBinding(Selector.SelectedValueProperty, column.SelectedValueBinding);
            LookupCombo.SelectedValuePath = column.SelectedValuePath;

            LookupCombo.HorizontalAlignment = HorizontalAlignment.Stretch;


            // Order of precedence for enabling: ForceDisable, then EnabledBinding, then the row's
            // IsReadOnly flag; when none applies, IsEnabled is left at its default.
            if (ForceDisable)
                LookupCombo.IsEnabled = false;
            else if (EnabledBinding != null)
                LookupCombo.SetBinding(UIElement.IsEnabledProperty, EnabledBinding);
            else if (supportIsReadOnly)
            {
                // The binding has no source, so IsReadOnly is read from the data item of the row
                // through the inherited DataContext.
                var b = new Binding("IsReadOnly");
                b.Converter = IsReadOnlyToIsEnabledConverter.Converter;
                LookupCombo.SetBinding(UIElement.IsEnabledProperty, b);
            }

            if (VisibilityBinding != null)
                LookupCombo.SetBinding(UIElement.VisibilityProperty, VisibilityBinding);
            //show red if validation is set


            if (ValidationBinding != null)
                LookupCombo.SetBinding(LookupCombo.ValidationProperty, ValidationBinding);
            if (!String.IsNullOrEmpty(ValidationPath))
                LookupCombo.SetValue(LookupCombo.ValidationPathProperty, ValidationPath);

            // CanEditBinding takes precedence over the CanEdit path string; the string is treated
            // as a binding path on the data item.
            if (CanEditBinding != null)
                LookupCombo.SetBinding(LookupCombo.CanEditProperty, CanEditBinding);
            else if (!String.IsNullOrEmpty(CanEdit))
            {
                var b = new Binding(CanEdit);
                LookupCombo.SetBinding(LookupCombo.CanEditProperty, b);
            }
            if (DelSelectionCommand != null)
            {
                // CanExecute is checked only once, when the element is built; the command is not
                // rebound if its state changes later.
                if (DelSelectionCommand.CanExecute(null))
                    LookupCombo.DelButtonCommand = DelSelectionCommand;
            }
            LookupCombo.UseOnlyBasicDropDown = UseOnlyBasicDropDown;
            LookupCombo.NotSelectedText = NotSelectedText;
            LookupCombo.BorderThickness=new Thickness(0);
            LookupCombo.FocusVisualStyle=null;
            LookupCombo.InGrid = true;
            // The cell is pinned at 30 while the combo height is left automatic so it fills the
            // cell.
            cell.Height = 30;
            LookupCombo.Height = double.NaN;
            return LookupCombo;
        }

        /// <summary>
        /// This function checks if the edit element is a combo box. Otherwise the element is returned.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // The display element reuses the editing element, so cells always show a LookupCombo
            // rather than a text block.
            var result = GenerateEditingElement(cell, dataItem);
            var lc = result as LookupCombo;
            if(lc==null)
            {
                return result;
            }
            lc.BorderThickness = new Thickness(0);
            var customizedCell=dataItem as SYTAREX.Application.Common.ICustomizedCell;
            // Custom colours apply only when the data item implements ICustomizedCell and asks for
            // it; paths are looked up by the column's current DisplayIndex, so reordering columns
            // changes which path is used.
            if(customizedCell!=null && customizedCell.NeedCustomize)
            {
                var path = customizedCell.GetBackgroundBindingPath(cell.Column.DisplayIndex);
                if (!string.IsNullOrEmpty(path))
                {
                    var b = new Binding(path);
                    b.Mode = BindingMode.OneWay;
                    b.Converter = ArgbToSolidBrushConverter.Converter;
                    cell.SetBinding(Control.BackgroundProperty, b);
                    // The foreground path is read only when a background path exists; a foreground
                    // without a background is never applied.
                    path= customizedCell.GetForegroundBindingPath(cell.Column.DisplayIndex);
                    if(!string.IsNullOrWhiteSpace(path))
                    {
                        b = new Binding(path);
                        b.Mode = BindingMode.OneWay;
                        b.Converter = ArgbToSolidBrushConverter.Converter;
                        lc.SetBinding(Control.ForegroundProperty, b);
                    }
                    cell.Height = 30;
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
