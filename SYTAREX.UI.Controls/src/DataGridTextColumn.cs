/*
 * Replaces the stock WPF text column's cells with its own elements: a TextBlock for display and a
 * SytarexTextbox for editing. Each element gets a fresh Binding built from the column Binding's
 * path. When an editor is built, GenerateEditingElement works out from the row item's
 * IsEnabledBinding property and the column's IsEnabled flag whether to edit at all. If the cell
 * may not be edited, it hands back the display element from GenerateElement instead. Both methods
 * then add validation, colour and CanEdit bindings. GenerateElement also sets tooltips and, for
 * items implementing ICustomizedCell, per-column colour paths.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using SYTAREX.Application.Common;
using SYTAREX.UI.Controls.Converters;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// display text in column
    /// </summary>
    public class DataGridTextColumn : System.Windows.Controls.DataGridTextColumn, IDisposable
    {
        #region Fields

        /// <summary>
        /// IsEnabledBinding DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsEnabledBindingProperty = DependencyProperty.Register("IsEnabledBinding", typeof(Binding), typeof(DataGridTextColumn), new UIPropertyMetadata(null));


        /// <summary>
        /// show validation
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register("Validation", typeof(bool), typeof(DataGridTextColumn), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, ValidationPropertyChanged));

        /// <summary>
        /// indicate the column is enabled
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// support readonly or not
        /// </summary>
        private bool supportIsReadOnly;

        /// <summary>
        /// Validation Path
        /// </summary>
        private string validationPath;

        /// <summary>
        /// TextForeGround Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextForeGroundProperty = DependencyProperty.Register("TextForeGround", typeof(Binding), typeof(DataGridTextColumn), new UIPropertyMetadata(null));

        /// <summary>
        /// TextBackGround Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextBackGroundProperty = DependencyProperty.Register("TextBackGround", typeof(Binding), typeof(DataGridTextColumn), new UIPropertyMetadata(null));

        #endregion Fields

        #region Functions

        #region Public Functions

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // After this, GenerateEditingElement no longer reads a per-row enable flag, so editors
            // built later follow only IsEnabled or SupportIsReadOnly.
            this.IsEnabledBinding = null;
        }

        #endregion Public Functions

        #region Private Functions

        /// <summary>
        /// validation property changed event for UIElement
        /// </summary>
        /// <param name="sender">UIElement</param>
        /// <param name="e">the changed argument</param>
        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // stub function for SytarexTextbox
        }

        #endregion Private Functions

        #endregion Functions

        #region Properties

        /// <summary>
        /// get or set the column is enabled or not
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // Plain field, not a dependency property, so it cannot be data-bound.
                // GenerateEditingElement reads it only while building an editor, so changing it
                // does not touch editors that already exist.
                return this.isEnabled;
            }

            set
            {
                this.isEnabled = value;
            }
        }

        /// <summary>
        /// get or set the IsEnalbed binding
        /// </summary>
        public Binding IsEnabledBinding
        {
            get
            {
                // Used twice by GenerateEditingElement: its Path.Path names a row-item property
                // read by reflection, and the whole Binding is then applied to the editor's
                // IsEnabled.
                return (Binding)this.GetValue(IsEnabledBindingProperty);
            }

            set
            {
                this.SetValue(IsEnabledBindingProperty, value);
            }
        }

        /// <summary>
        /// get or set support the Readonly Binding from the DataSource if exists
        /// </summary>
        public bool SupportIsReadOnly
        {
            get
            {
                // When true, the editor's IsEnabled is bound to the row item's "IsReadOnly"
                // property through IsReadOnlyToIsEnabledConverter, unless IsEnabledBinding is also
                // set, which replaces that binding.
                return this.supportIsReadOnly;
            }

            set
            {
                this.supportIsReadOnly = value;
            }
        }

        /// <summary>
        /// get or set Validation Path
        /// </summary>
        public string ValidationPath
        {
            get
            {
                // Copied into the ValidationPath of the editor and of the display element only
                // when Validation is true and this path is not null or empty.
                return this.validationPath;
            }

            set
            {
                this.validationPath = value;
            }
        }

        /// <summary>
        /// show the text validate error or not
        /// </summary>
        public bool Validation
        {
            get
            {
                // Registered with Inherits; the generation methods read it from cell.Column rather
                // than through this getter.
                return (bool)this.GetValue(ValidationProperty);
            }

            set
            {
                this.SetValue(ValidationProperty, value);
            }
        }

        /// <summary>
        /// get or set the binding path of the can edit flag
        /// </summary>
        public string CanEdit { get; set; }

        /// <summary>
        /// Gets or sets TextForeGround
        /// </summary>
        public Binding TextForeGround
        {
            get
            {
                // Holds a Binding object as the property's value; it is applied to the editor's
                // Foreground and to the display TextBlock's Foreground.
                return (Binding)this.GetValue(TextForeGroundProperty);
            }

            set
            {
                this.SetValue(TextForeGroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets TextBackGround
        /// </summary>
        public Binding TextBackGround
        {
            get
            {
                // Applied to the editor's Background, but in display mode to the cell's
                // Background, so it fills the whole cell rather than only the text.
                return (Binding)this.GetValue(TextBackGroundProperty);
            }

            set
            {
                this.SetValue(TextBackGroundProperty, value);
            }
        }

        #endregion Properties

        #region Override Functions

        /// <summary>
        /// cell to edit
        /// </summary>
        /// <param name="cell">cell</param>
        /// <param name="dataItem">object</param>
        /// <returns>FrameworkElement</returns>
        protected override FrameworkElement GenerateEditingElement(System.Windows.Controls.DataGridCell cell, object dataItem)
        {
            // Looked up by the "CellFocusVisual" key in the application resources; a missing key
            // leaves the cell with a null focus style.
            cell.FocusVisualStyle = System.Windows.Application.Current.Resources["CellFocusVisual"] as System.Windows.Style;
            // Starts as true, so an item without the property named by the binding path stays
            // editable.
            bool enable = true;
            if (this.IsEnabledBinding != null && dataItem != null)
            {
                Type t = dataItem.GetType();
                if (t != null)
                {
                    // Reads the public property named by the path directly on the item, so a
                    // dotted path such as "A.B" finds nothing and enable stays true. Example: path
                    // "IsActive" with item.IsActive == false gives enable == false; a null
                    // property value also converts to false.
                    System.Reflection.PropertyInfo pi = t.GetProperty(this.IsEnabledBinding.Path.Path);
                    if (pi != null)
                    {
                        enable = Convert.ToBoolean(pi.GetValue(dataItem, null));
                    }
                }
            }

            // A disabled row or a column with IsEnabled false gets the read-only TextBlock, so the
            // cell shows its value but cannot be typed into.
            if ((this.IsEnabledBinding != null && !enable) || !this.isEnabled)
            {
                return this.GenerateElement(cell, dataItem);
            }

            SytarexTextbox txtbox = new SytarexTextbox();
            txtbox.IsPassword = this.IsPassword;
            // GetTextAlignment always gives Left and GetVerticalAlignment always gives Center, so
            // the editor's alignment is fixed.
            txtbox.TextAlignment = this.GetTextAlignment();
            txtbox.VerticalContentAlignment = this.GetVerticalAlignment();
            txtbox.FontSize = this.FontSize;
            txtbox.BorderThickness = new Thickness(0);
            // Only a plain Binding is copied. If the column's Binding is another BindingBase type,
            // bind is null and the editor gets no text binding.
            Binding bind = ((cell.Column as DataGridTextColumn).Binding as Binding);

            if (bind != null)
            {
                // The copy carries only Path, Mode and UpdateSourceTrigger. Converter,
                // StringFormat, Source and validation rules on the column Binding do not reach the
                // editor.
                Binding newBind = new Binding(bind.Path.Path);
                newBind.Mode = bind.Mode;
                newBind.UpdateSourceTrigger = bind.UpdateSourceTrigger;

                // In password mode the value goes to PasswordProperty and Text is left unbound.
                if (!this.IsPassword)
                {
                    txtbox.SetBinding(TextBox.TextProperty, newBind);
                }
                else
                {
                    txtbox.SetBinding(SytarexTextbox.PasswordProperty, newBind);
                }
            }

            if (this.supportIsReadOnly)
            {
                // The path is resolved against the editor's DataContext, which is the row item.
                Binding ib = new Binding("IsReadOnly");
                ib.Converter = IsReadOnlyToIsEnabledConverter.Converter;
                txtbox.SetBinding(FrameworkElement.IsEnabledProperty, ib);
            }

            if ((bool)(cell.Column as DataGridTextColumn).GetValue(ValidationProperty))
            {
                Binding validationbinding = new Binding();
                // Binds to a property named "Validation" on the row item, OneWay, so the editor
                // shows validation state without writing it back.
                validationbinding.Path = new PropertyPath("Validation");
                validationbinding.Mode = BindingMode.OneWay;
                txtbox.SetBinding(SytarexTextbox.ValidationProperty, validationbinding);
                if (!string.IsNullOrEmpty(this.validationPath))
                {
                    txtbox.ValidationPath = this.validationPath;
                }
            }
            // With IsEnabledBinding set, the editor follows that binding for as long as it lives.
            // Otherwise the IsReadOnly binding above is kept, or without it the column's IsEnabled
            // flag is copied once, when the editor is built.
            if (this.IsEnabledBinding != null)
            {
                txtbox.SetBinding(FrameworkElement.IsEnabledProperty, this.IsEnabledBinding);
            }
            else if (!this.supportIsReadOnly)
            {
                txtbox.IsEnabled = this.IsEnabled;
            }

            if (!string.IsNullOrEmpty(this.CanEdit))
            {
                // CanEdit is a path into the row item; a null or empty path adds no CanEdit
                // binding.
                Binding canEditbinding = new Binding(this.CanEdit);
                txtbox.SetBinding(SytarexTextbox.CanEditProperty, canEditbinding);
            }

            if (this.TextForeGround != null)
            {
                // The same Binding instance is set on every editor this column builds; each
                // SetBinding call creates its own expression for that editor.
                txtbox.SetBinding(Control.ForegroundProperty, this.TextForeGround);
            }

            if (this.TextBackGround != null)
            {
                txtbox.SetBinding(Control.BackgroundProperty, this.TextBackGround);
            }

            return txtbox;
        }

        /// <summary>
        /// cell to display
        /// </summary>
        /// <param name="cell">cell</param>
        /// <param name="dataItem">object</param>
        /// <returns>FrameworkElement</returns>
        protected override FrameworkElement GenerateElement(System.Windows.Controls.DataGridCell cell, object dataItem)
        {
            // Also called by GenerateEditingElement for rows that may not be edited, so those
            // cells look the same in both modes.
            var textBlock = new TextBlock();

            textBlock.HorizontalAlignment = this.GetHorizontalAlignment();

            textBlock.VerticalAlignment = VerticalAlignment.Stretch;
            // Changes the cell's own alignment as well as the TextBlock's, each time a display
            // element is built.
            cell.VerticalAlignment = VerticalAlignment.Center;
            cell.VerticalContentAlignment = VerticalAlignment.Center;

            textBlock.FontWeight = FontWeights.Normal;
            textBlock.Margin = new Thickness(3, 0, 0, 0);

            textBlock.FontSize = this.FontSize;
            Binding bind = ((cell.Column as DataGridTextColumn).Binding as Binding);
            if (bind != null)
            {
                // The display copy keeps Path and Mode but not UpdateSourceTrigger, and none of
                // the column Binding's converter or format.
                Binding nb = new Binding(bind.Path.Path);
                nb.Mode = bind.Mode;
                if (!this.IsPassword)
                {
                    textBlock.SetBinding(TextBlock.TextProperty, nb);
                }
                else
                {
                    // The mask is a fixed string whatever the value, even an empty one, so the
                    // length of the value is not shown.
                    textBlock.Text = "••••••••••";
                }

                // Black is set only when a Binding exists. A TextForeGround binding below replaces
                // it, and an ICustomizedCell foreground path replaces that in turn.
                textBlock.Foreground = Brushes.Black;
                textBlock.FontWeight = FontWeights.Normal;
            }

            // validation
            var c = cell.Column as DataGridTextColumn;
            if ((bool)c.GetValue(ValidationProperty))
            {
                Binding validationBinding = new Binding();
                validationBinding.Path = new PropertyPath("Validation");
                // Binds to the row item's "Validation" property with the default binding mode,
                // unlike the editor's explicit OneWay.
                textBlock.SetBinding(TextBlock.ValidationProperty, validationBinding);
                if (!string.IsNullOrEmpty(this.validationPath))
                {
                    textBlock.ValidationPath = this.validationPath;
                }
            }

            // tool tip
            Style cellStyle = c.CellStyle;
            // Tooltip precedence: a ToolTip setter in the column's CellStyle whose value is a
            // Binding wins, then ToolTipBinding, then the ToolTip string. Setters with non-Binding
            // values are skipped; if several Binding setters match, the last one applied stays.
            bool hasframeworkTooltip = false;
            if (cellStyle != null)
            {
                if (cellStyle.Setters != null)
                {
                    // OfType keeps only Setter entries, so EventSetters in the style are passed
                    // over.
                    foreach (Setter setter in cellStyle.Setters.OfType<Setter>())
                    {
                        if (setter != null && setter.Property.Name == "ToolTip")
                        {
                            if (setter.Value is Binding bindTooltip)
                            {
                                textBlock.SetBinding(TextBlock.ToolTipProperty, bindTooltip);
                                hasframeworkTooltip = true;
                                // Lets the tooltip show while the TextBlock is disabled.
                                ToolTipService.SetShowOnDisabled(textBlock, true);
                            }
                        }
                    }
                }
            }

            if (hasframeworkTooltip == false)
            {
                if (this.ToolTipBinding != null)
                {
                    textBlock.SetBinding(TextBlock.ToolTipProperty, this.ToolTipBinding);
                    ToolTipService.SetShowOnDisabled(textBlock, true);
                }
                else if (this.ToolTip != null)
                {
                    // The plain string is used only when neither a style binding nor
                    // ToolTipBinding is present.
                    textBlock.ToolTip = this.ToolTip;
                }
            }

            if (this.TextForeGround != null)
            {
                textBlock.SetBinding(TextBlock.ForegroundProperty, this.TextForeGround);
            }

            if (this.TextBackGround != null)
            {
                cell.SetBinding(Control.BackgroundProperty, this.TextBackGround);
            }

            // customized cell
            var si = dataItem as ICustomizedCell;
            // The row item can supply colour paths per column. These bindings are set after
            // TextForeGround and TextBackGround and replace them on the same properties.
            if (si != null && si.NeedCustomize)
            {
                string bkColourPath;
                // The key is DisplayIndex, so reordering columns changes which paths a column
                // receives.
                bkColourPath = si.GetBackgroundBindingPath(cell.Column.DisplayIndex);
                // The foreground path is asked for only when a background path exists, so an item
                // that supplies only a foreground path gets no custom colour.
                if (!string.IsNullOrEmpty(bkColourPath))
                {
                    //do data contex binding.
                    Binding bkBind = new Binding(bkColourPath);
                    bkBind.Mode = BindingMode.OneWay;
                    // Bound values pass through ArgbToSolidBrushConverter to become brushes for
                    // the cell background.
                    bkBind.Converter = Converters.ArgbToSolidBrushConverter.Converter;
                    cell.SetBinding(Control.BackgroundProperty, bkBind);

                    string foreBkColourPath = si.GetForegroundBindingPath(cell.Column.DisplayIndex);
                    if (!string.IsNullOrWhiteSpace(foreBkColourPath))
                    {
                        Binding foreBkBind = new Binding(foreBkColourPath);
                        foreBkBind.Mode = BindingMode.OneWay;
                        foreBkBind.Converter = Converters.ArgbToSolidBrushConverter.Converter;
                        textBlock.SetBinding(TextBlock.ForegroundProperty, foreBkBind);
                    }
                }
            }

            // Fixes the cell height at 30 each time the display element is built.
            cell.Height = 30;
            textBlock.VerticalAlignment = VerticalAlignment.Stretch;
            // NaN is WPF's Auto height, so the stretched TextBlock fills the 30-unit cell.
            textBlock.Height = double.NaN; // let textblock adjust the height to fill it's parent, DataGridCell.
            return textBlock;
        }

        /// <summary>
        /// cell mouse up event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void Cell_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a DataGridCell sender is handled; any other sender returns without changing
            // focus.
            System.Windows.Controls.DataGridCell c = sender as System.Windows.Controls.DataGridCell;
            if (c == null)
            {
                return;
            }

            DataGrid dataGrid = Utils.GetParent<DataGrid>(c);

            c.Focus();
            System.Windows.Input.Keyboard.Focus(c);
            // Sets logical focus, keyboard focus and the cell's FocusedElement value in turn, the
            // last one pointing at the parent DataGrid.
            System.Windows.Input.FocusManager.SetFocusedElement(c, dataGrid);
        }

        /// <summary>
        /// get editing element
        /// </summary>
        /// <param name="editingElement">FrameworkElement</param>
        /// <param name="editingEventArgs">RoutedEventArgs</param>
        /// <returns>object</returns>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            // Returns the base result unchanged. DataGrid keeps this unedited value for a later
            // cancel, and the editing element may be a display TextBlock when the row was
            // disabled.
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }

        /// <summary>
        /// Gets TextAlignment
        /// </summary>
        /// <returns>TextAlignment</returns>
        private TextAlignment GetTextAlignment()
        {
            // Constant; changing it changes every editor this column builds.
            return TextAlignment.Left;
        }

        /// <summary>
        /// Gets VerticalAlignment
        /// </summary>
        /// <returns>VerticalAlignment</returns>
        private VerticalAlignment GetVerticalAlignment()
        {
            // Constant vertical content alignment for editors.
            return VerticalAlignment.Center;
        }

        /// <summary>
        /// Gets HorizontalAlignment
        /// </summary>
        /// <returns>HorizontalAlignment</returns>
        private HorizontalAlignment GetHorizontalAlignment()
        {
            // Constant; display TextBlocks stretch across the cell width.
            return HorizontalAlignment.Stretch;
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsPassword
        /// </summary>
        public bool IsPassword { get; set; }

        /// <summary>
        /// Gets or sets ToolTipBinding
        /// </summary>
        public Binding ToolTipBinding { get; set; }

        /// <summary>
        /// Gets or sets ToolTip
        /// </summary>
        public string ToolTip { get; set; }
        #endregion Override Functions
    }
}
