/*
 * Provides a WPF DataGrid column whose cells hold a list of lookup items. In display mode each
 * cell gets a ListBoxTextBlock that joins the item names into one comma-separated line and cuts it
 * with "..." to fit the cell width. In edit mode a GridListBox is built and wired to the column's
 * settings. The column keeps two kinds of settings: BindingBase fields, which are applied per
 * editor with SetBinding against the row's data context, and dependency properties, which are
 * copied as plain values. The DataGrid calls GenerateElement for display, GenerateEditingElement
 * when a cell enters edit mode, and then PrepareCellForEdit, which focuses the new editor.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.Waf.Applications;
using System.Collections;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Settings are read only when a cell generates its element, never pushed to elements that
    /// already exist. Changing a property on the column therefore affects only cells generated
    /// afterwards, not editors or text blocks already on screen.
    /// </summary>
    public class DataGridListBoxColumn : DataGridColumn, IDisposable
    {
        /// <summary>
        /// Copied into each display block when it is generated; when true, each item is shown as
        /// "Name / Description" instead of just its name.
        /// </summary>
        private bool showDescription;
        /// <summary>
        /// When true, each editor gets its IsReadOnly bound to a path named IsReadOnly on the
        /// editor's data context.
        /// </summary>
        private bool supportIsReadOnly;
        /// <summary>
        /// Passed to the editor only when Validation is true and this string is non-empty;
        /// otherwise the editor keeps its own ValidationPath.
        /// </summary>
        private string validationPath;
        public bool ShowDescription
        {
            get
            {
                return this.showDescription;
            }
            set
            {
                this.showDescription = value;
            }
        }

        public bool SupportIsReadOnly
        {
            get
            {
                return this.supportIsReadOnly;
            }
            set
            {
                this.supportIsReadOnly = value;
            }
        }

        public bool AllowReorder
        {
            get
            {
                return (bool)this.GetValue(DataGridListBoxColumn.AllowReorderProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.AllowReorderProperty, value);
            }
        }

        /// <summary>
        /// Defaults to false and is copied to the editor as a value, so a later change to the
        /// column does not reach an editor that is already open.
        /// </summary>
        public static readonly DependencyProperty AllowReorderProperty = DependencyProperty.Register("AllowReorder", typeof(bool), typeof(DataGridListBoxColumn), new UIPropertyMetadata(false));
        public bool AllowEdit
        {
            get
            {
                return (bool)this.GetValue(DataGridListBoxColumn.AllowEditProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.AllowEditProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true; copied to the editor as a value in the same way as AllowReorder.
        /// </summary>
        public static readonly DependencyProperty AllowEditProperty = DependencyProperty.Register("AllowEdit", typeof(bool), typeof(DataGridListBoxColumn), new UIPropertyMetadata(true));
        public bool IsEnabled
        {
            get
            {
                return (bool)this.GetValue(DataGridListBoxColumn.IsEnabledProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Takes precedence over IsEnabled. When set, the editor's IsEnabled follows this binding,
        /// resolved against the row, instead of the fixed column value.
        /// </summary>
        public Binding IsEnabledBinding
        {
            get
            {
                return (Binding)this.GetValue(DataGridListBoxColumn.IsEnabledBindingProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.IsEnabledBindingProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true. It is applied only as false and only when IsEnabledBinding is null; a
        /// true value leaves the editor at its own default.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(DataGridListBoxColumn), new UIPropertyMetadata(true));
        public static readonly DependencyProperty IsEnabledBindingProperty = DependencyProperty.Register("IsEnabledBinding", typeof(Binding), typeof(DataGridListBoxColumn), new UIPropertyMetadata(null));
        public bool AllowDelete
        {
            get
            {
                return (bool)this.GetValue(DataGridListBoxColumn.AllowDeleteProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.AllowDeleteProperty, value);
            }
        }

        /// <summary>
        /// AllowDelete and NoDelete both default to true and are handed to the editor unchanged;
        /// this column gives neither flag any meaning of its own.
        /// </summary>
        public static readonly DependencyProperty AllowDeleteProperty = DependencyProperty.Register("AllowDelete", typeof(bool), typeof(DataGridListBoxColumn), new UIPropertyMetadata(true));
        public bool NoDelete
        {
            get
            {
                return (bool)this.GetValue(DataGridListBoxColumn.NoDeleteProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.NoDeleteProperty, value);
            }
        }

        public static readonly DependencyProperty NoDeleteProperty = DependencyProperty.Register("NoDelete", typeof(bool), typeof(DataGridListBoxColumn), new UIPropertyMetadata(true));
        public string ValidationPath
        {
            get
            {
                return this.validationPath;
            }
            set
            {
                this.validationPath = value;
            }
        }

        public bool Validation
        {
            get
            {
                return (bool)this.GetValue(DataGridListBoxColumn.ValidationProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.ValidationProperty, value);
            }
        }

        /// <summary>
        /// Registered with the Inherits option. When true, each editor binds its Validation
        /// property to a path named Validation on the row, and it may also receive ValidationPath.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register("Validation", typeof(bool), typeof(DataGridListBoxColumn), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// The property is registered with DelegateCommand as its type, so any value stored in it
        /// must be a DelegateCommand, even though the accessor is typed as ICommand.
        /// </summary>
        public ICommand DelSelectionCommand
        {
            get
            {
                return (DelegateCommand)this.GetValue(DataGridListBoxColumn.DelSelectionCommandProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.DelSelectionCommandProperty, value);
            }
        }

        public static readonly DependencyProperty DelSelectionCommandProperty = DependencyProperty.Register("DelSelectionCommand", typeof(DelegateCommand), typeof(DataGridListBoxColumn), new UIPropertyMetadata(null));
        /// <summary>
        /// A property path, not a value. When non-empty, the editor's CanEdit is bound to this path
        /// on the row, so a name like "CanChange" reads the row's CanChange member.
        /// </summary>
        public string CanEdit { get; set; }
        /// <summary>
        /// Shared by both modes: the editor binds it to ItemsControl.ItemsSource, and the display
        /// block binds it to its own IList-typed ItemsSource. The source therefore has to yield an
        /// IList for the display text to work.
        /// </summary>
        private BindingBase itemsSourceBinding;
        public BindingBase ItemsSourceBinding
        {
            get
            {
                return this.itemsSourceBinding;
            }
            set
            {
                this.itemsSourceBinding = value;
            }
        }

        /// <summary>
        /// The optional bindings below are applied to matching GridListBox properties only when
        /// they are non-null. Left null, the editor keeps that property's default.
        /// </summary>
        private BindingBase unerasableReasonsBinding;
        public BindingBase UnerasableReasonsBinding
        {
            get
            {
                return this.unerasableReasonsBinding;
            }
            set
            {
                this.unerasableReasonsBinding = value;
            }
        }

        private BindingBase listModifiedCommandBinding;
        public BindingBase ListModifiedCommandBinding
        {
            get
            {
                return this.listModifiedCommandBinding;
            }
            set
            {
                this.listModifiedCommandBinding = value;
            }
        }

        private BindingBase editButtonCommandBinding;
        public BindingBase EditButtonCommandBinding
        {
            get
            {
                return this.editButtonCommandBinding;
            }
            set
            {
                this.editButtonCommandBinding = value;
            }
        }

        private BindingBase editButtonCommandParBinding;
        public BindingBase EditButtonCommandParBinding
        {
            get
            {
                return this.editButtonCommandParBinding;
            }
            set
            {
                this.editButtonCommandParBinding = value;
            }
        }

        /// <summary>
        /// When set, this binding replaces NoItemsText on the editor; the display block never uses
        /// either of them.
        /// </summary>
        private BindingBase noItemsTextBinding;
        public BindingBase NoItemsTextBinding
        {
            get
            {
                return this.noItemsTextBinding;
            }
            set
            {
                this.noItemsTextBinding = value;
            }
        }

        /// <summary>
        /// Defaults to an empty string and goes to both elements: as NoItemsShortText on the editor
        /// and as NoItemsText on the display block.
        /// </summary>
        public static readonly DependencyProperty NoItemsShortTextProperty = DependencyProperty.Register("NoItemsShortText", typeof(string), typeof(DataGridListBoxColumn), new UIPropertyMetadata(string.Empty));
        public string NoItemsShortText
        {
            get
            {
                return (string)this.GetValue(DataGridListBoxColumn.NoItemsShortTextProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.NoItemsShortTextProperty, value);
            }
        }

        /// <summary>
        /// Defaults to null, and null means it is skipped, which leaves the editor's own empty-list
        /// text in place.
        /// </summary>
        public static readonly DependencyProperty NoItemsTextProperty = DependencyProperty.Register("NoItemsText", typeof(string), typeof(DataGridListBoxColumn), new UIPropertyMetadata(null));
        public string NoItemsText
        {
            get
            {
                return (string)this.GetValue(DataGridListBoxColumn.NoItemsTextProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.NoItemsTextProperty, value);
            }
        }

        public void Dispose()
        {
        }

        private static void OnItemsSourceBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Builds a new GridListBox on each call. Bindings and Validation are read from
        /// cell.Column, while value flags such as AllowEdit come from this instance; both are the
        /// same object when the grid generates its own column.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            GridListBox editList = new GridListBox();
            DataGridListBoxColumn dataGridListBoxColumn = cell.Column as DataGridListBoxColumn;
            editList.AllowEdit = this.AllowEdit;
            editList.AllowDelete = this.AllowDelete;
            editList.AllowReorder = this.AllowReorder;
            editList.NoDelete = this.NoDelete;
            if (dataGridListBoxColumn.ItemsSourceBinding != null)
            {
                editList.SetBinding(ItemsControl.ItemsSourceProperty, dataGridListBoxColumn.ItemsSourceBinding);
            }
            if (dataGridListBoxColumn.unerasableReasonsBinding != null)
            {
                editList.SetBinding(GridListBox.UnerasableReasonsProperty, dataGridListBoxColumn.unerasableReasonsBinding);
            }
            if (dataGridListBoxColumn.ListModifiedCommandBinding != null)
            {
                editList.SetBinding(GridListBox.ListModifiedCommandProperty, dataGridListBoxColumn.ListModifiedCommandBinding);
            }
            if (dataGridListBoxColumn.EditButtonCommandBinding != null)
            {
                editList.SetBinding(GridListBox.EditButtonCommandProperty, dataGridListBoxColumn.EditButtonCommandBinding);
            }
            if (dataGridListBoxColumn.EditButtonCommandParBinding != null)
            {
                editList.SetBinding(GridListBox.EditButtonCommandParProperty, dataGridListBoxColumn.EditButtonCommandParBinding);
            }
            // Unlike the ICommand dependency properties further down, these three item commands
            // are held as bindings, so they resolve against the row item.
            if (dataGridListBoxColumn.addItemCommand != null)
            {
                editList.SetBinding(GridListBox.AddEditItemCommandProperty, dataGridListBoxColumn.addItemCommand);
            }
            if (dataGridListBoxColumn.editItemCommand != null)
            {
                editList.SetBinding(GridListBox.EditItemCommandProperty, dataGridListBoxColumn.editItemCommand);
            }
            if (dataGridListBoxColumn.deleteItemCommand != null)
            {
                editList.SetBinding(GridListBox.DeleteItemCommandProperty, dataGridListBoxColumn.deleteItemCommand);
            }
            // Precedence example: with NoItemsTextBinding set, the editor's text follows that
            // binding. Otherwise, with NoItemsText "Empty", the editor gets "Empty". With both
            // null, nothing is set.
            if (dataGridListBoxColumn.NoItemsTextBinding != null)
            {
                editList.SetBinding(GridListBox.NoItemsTextProperty, dataGridListBoxColumn.NoItemsTextBinding);
            }
            else if (this.NoItemsText != null)
            {
                editList.NoItemsText = this.NoItemsText;
            }
            editList.NoItemsShortText = this.NoItemsShortText;
            if (dataGridListBoxColumn.IsEnabledBinding != null)
            {
                editList.SetBinding(UIElement.IsEnabledProperty, dataGridListBoxColumn.IsEnabledBinding);
            }
            else if (!IsEnabled)
            {
                editList.IsEnabled = false;
            }
            // NaN clears any fixed size so WPF sizes the editor automatically. The fixed Height of
            // 24 applied near the end overrides this height.
            editList.Width = double.NaN;
            editList.HorizontalAlignment = HorizontalAlignment.Stretch;
            editList.Height = double.NaN;
            editList.BorderThickness = new Thickness(0);
            if (AvailableItems != null)
            {
                editList.SetBinding(GridListBox.AvailableItemsProperty, AvailableItems);
            }
            // GetHorizontalAlignment always yields Left, so item content inside the editor is
            // left-aligned while the editor itself stretches across the cell.
            editList.HorizontalContentAlignment = GetHorizontalAlignment();
            editList.HorizontalAlignment = HorizontalAlignment.Stretch;
            // The path IsReadOnly is resolved against the editor's data context, which is the row
            // item, and it targets ComboBox.IsReadOnlyProperty.
            if (this.supportIsReadOnly)
            {
                Binding readOnlyBinding = new Binding("IsReadOnly");
                editList.SetBinding(ComboBox.IsReadOnlyProperty, readOnlyBinding);
            }
            // Validation is read through the column's dependency property, so a value inherited or
            // bound on the column takes effect here.
            if ((bool)(cell.Column as DataGridListBoxColumn).GetValue(DataGridListBoxColumn.ValidationProperty))
            {
                Binding valBinding = new Binding("Validation");
                editList.SetBinding(GridListBox.ValidationProperty, valBinding);
                if (!string.IsNullOrEmpty(validationPath))
                {
                    editList.ValidationPath = validationPath;
                }
            }
            if (!string.IsNullOrEmpty(CanEdit))
            {
                Binding canEditBinding = new Binding(CanEdit);
                editList.SetBinding(GridListBox.CanEditProperty, canEditBinding);
            }

            // Gives the editor a fixed height of 24, replacing the automatic height set earlier,
            // and centres the cell content vertically so the editor sits in the middle of taller
            // rows.
            editList.Height = 24;
            editList.VerticalAlignment = VerticalAlignment.Stretch;
            editList.VerticalContentAlignment = VerticalAlignment.Stretch;
            cell.VerticalAlignment = VerticalAlignment.Center;
            cell.VerticalContentAlignment = VerticalAlignment.Center;
            
            return editList;
        }
        /// <summary>
        /// Builds the read-only display. The fixed font settings matter: GetMatchText measures
        /// glyph widths from this same font family, size and style to decide where to cut the text.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            DataGridListBoxColumn dataGridListBoxColumn = cell.Column as DataGridListBoxColumn;
            ListBoxTextBlock listTextBlock = new ListBoxTextBlock();
            // Set before the ItemsSource binding is attached, because attaching it can already run
            // UpdateDisplayText. That method must know whether to leave the tool tip alone for the
            // ToolTipBinding.
            listTextBlock.HasBindingToolTip = ToolTipBinding != null;
            listTextBlock.ShowDescription = this.ShowDescription;
            listTextBlock.FontFamily = new FontFamily("Arial");
            listTextBlock.FontSize = 12;
            listTextBlock.VerticalAlignment = VerticalAlignment.Center;
            listTextBlock.Foreground = Brushes.Black;
            // ItemsSourceBinding is set only when present, as in the editing element.
            if (dataGridListBoxColumn.ItemsSourceBinding != null)
            {
                listTextBlock.SetBinding(ListBoxTextBlock.ItemsSourceProperty, dataGridListBoxColumn.ItemsSourceBinding);
            }
            // The display uses the short empty-list text, while the editor can get the longer
            // NoItemsText.
            listTextBlock.NoItemsText = NoItemsShortText;
            cell.BorderThickness = new Thickness(0);
            if (this.ToolTipBinding != null)
            {
                listTextBlock.SetBinding(FrameworkElement.ToolTipProperty, this.ToolTipBinding);
                // Keeps the bound tool tip visible even when the text block is disabled.
                System.Windows.Controls.ToolTipService.SetShowOnDisabled(listTextBlock, true);
            }
            return listTextBlock;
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
            return HorizontalAlignment.Left;
        }
        /// <summary>
        /// Focuses the editor so keyboard input goes to the list as soon as editing starts, and
        /// then lets the base class produce the return value.
        /// </summary>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            (editingElement as GridListBox).Focus();
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }
        /// <summary>
        /// When set, it is bound to the editor's AvailableItems; it is not used in display mode.
        /// </summary>
        private BindingBase availableItems;
        public BindingBase AvailableItems
        {
            get
            {
                return this.availableItems;
            }
            set
            {
                this.availableItems = value;
            }
        }

        public ICommand ReorderedCommand
        {
            get
            {
                return (ICommand)base.GetValue(DataGridListBoxColumn.ReorderedCommandProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.ReorderedCommandProperty, value);
            }
        }

        public static readonly DependencyProperty ReorderedCommandProperty = DependencyProperty.Register("ReorderedCommand", typeof(ICommand), typeof(DataGridListBoxColumn), new UIPropertyMetadata(null));
        public ICommand DelButtonCommand
        {
            get
            {
                return (ICommand)base.GetValue(DataGridListBoxColumn.DelButtonCommandProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.DelButtonCommandProperty, value);
            }
        }

        public static readonly DependencyProperty DelButtonCommandProperty = DependencyProperty.Register("DelButtonCommand", typeof(ICommand), typeof(DataGridListBoxColumn), new UIPropertyMetadata(null));
        public ICommand EditButtonCommand
        {
            get
            {
                return (ICommand)base.GetValue(DataGridListBoxColumn.EditButtonCommandProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.EditButtonCommandProperty, value);
            }
        }

        public static readonly DependencyProperty EditButtonCommandProperty = DependencyProperty.Register("EditButtonCommand", typeof(ICommand), typeof(DataGridListBoxColumn), new UIPropertyMetadata(null));
        public string EditButtonCommandPar
        {
            get
            {
                return (string)base.GetValue(DataGridListBoxColumn.EditButtonCommandParProperty);
            }
            set
            {
                base.SetValue(DataGridListBoxColumn.EditButtonCommandParProperty, value);
            }
        }

        public static readonly DependencyProperty EditButtonCommandParProperty = DependencyProperty.Register("EditButtonCommandPar", typeof(string), typeof(DataGridListBoxColumn), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// The edit, add and delete item command bindings are applied to the editor only when they
        /// are non-null.
        /// </summary>
        private BindingBase editItemCommand;

        public BindingBase EditItemCommand
        {
            get
            {
                return this.editItemCommand;
            }
            set
            {
                this.editItemCommand = value;
            }
        }
        private BindingBase addItemCommand;

        public BindingBase AddItemCommand
        {
            get
            {
                return this.addItemCommand;
            }
            set
            {
                this.addItemCommand = value;
            }
        }
        private BindingBase deleteItemCommand;
        public BindingBase DeleteItemCommand
        {
            get
            {
                return this.deleteItemCommand;
            }
            set
            {
                this.deleteItemCommand = value;
            }
        }
        /// <summary>
        /// When set, the display block binds its tool tip to this, and the block stops writing its
        /// full joined text into ToolTip.
        /// </summary>
        public Binding ToolTipBinding { get; set; }
        /// <summary>
        /// A TextBlock that renders a list as one truncated line. It keeps the full text in allText
        /// and shows a width-fitted copy in Text; the full text doubles as the tool tip unless a
        /// bound tool tip exists.
        /// </summary>
        public class ListBoxTextBlock : TextBlock
        {
            public bool ShowDescription
            {
                get { return this.showDescription; }
                set { this.showDescription = value; }
            }
            /// <summary>
            /// Defaults to a localized resource message and is shown only when ItemsSource is
            /// non-null and has zero items.
            /// </summary>
            public static readonly DependencyProperty NoItemsTextProperty = DependencyProperty.Register("NoItemsText", typeof(string), typeof(ListBoxTextBlock), new UIPropertyMetadata(SytarexDictionary.Messages_NoItemInList));
            /// <summary>
            /// Both the change callback and the coerce callback call UpdateAllText, so the text is
            /// rebuilt whenever a value is assigned.
            /// </summary>
            public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IList), typeof(ListBoxTextBlock), new UIPropertyMetadata(null, OnItemsSourceChanged, OnItemsSourceCoerceValueChanged));
            private bool showDescription;
            /// <summary>
            /// Caches the full joined text. A size change then only refits this string and does not
            /// enumerate the list again.
            /// </summary>
            private string allText = string.Empty;

            public ListBoxTextBlock()
            {
                this.SizeChanged += this.ListBoxTextBlock_SizeChanged;
                DataContextChanged += new DependencyPropertyChangedEventHandler(ListBoxTextBlock_DataContextChanged);
            }

            /// <summary>
            /// Rebuilds the text on every data context change, so the display follows a new row
            /// item even when no ItemsSource callback fires.
            /// </summary>
            private void ListBoxTextBlock_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                this.UpdateAllText();
            }

            /// <summary>
            /// The order matters: the full text must be rebuilt before it is refitted to the width.
            /// </summary>
            private void UpdateAllText()
            {
                this.allText = this.GetNames();
                this.UpdateDisplayText();
            }

            /// <summary>
            /// On resize only the width-fitting is redone; the cached full text is reused.
            /// </summary>
            private void ListBoxTextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                this.UpdateDisplayText();
            }

            /// <summary>
            /// The shown text may be cut with "...", while the tool tip always carries the full
            /// text unless HasBindingToolTip is true.
            /// </summary>
            private void UpdateDisplayText()
            {
                this.Text = this.GetMatchText(this.allText);
                if (!this.HasBindingToolTip)
                {
                    this.ToolTip = this.allText;
                }
            }

            public string NoItemsText
            {
                get
                {
                    return (string)GetValue(NoItemsTextProperty);
                }
                set
                {
                    SetValue(NoItemsTextProperty, value);
                }
            }

            public IList ItemsSource
            {
                get
                {
                    return (IList)GetValue(ItemsSourceProperty);
                }
                set
                {
                    SetValue(ItemsSourceProperty, value);
                }
            }

            /// <summary>
            /// Set by the column at generation time; when true, UpdateDisplayText never touches
            /// ToolTip.
            /// </summary>
            public bool HasBindingToolTip { get; internal set; }

            /// <summary>
            /// Returns the value unchanged and is used only for its side effect of refreshing the
            /// text. Objects that are not a ListBoxTextBlock are passed through untouched.
            /// </summary>
            private static object OnItemsSourceCoerceValueChanged(DependencyObject d, object value)
            {
                var l = d as ListBoxTextBlock;
                if (l == null)
                {
                    return value;
                }
                l.UpdateAllText();
                return value;
            }

            private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                (d as ListBoxTextBlock).UpdateAllText();
            }

            /// <summary>
            /// Fits the text to ActualWidth. Glyph advance widths are in em units, so advance times
            /// FontSize gives pixels. Example: width 50, 6 px per character and 3 px per dot, text
            /// "Alpha,Beta". The ninth character brings the total to 54, which is over 50, so the
            /// width drops to 50 - 9 = 41. The kept "Alpha,Be" is then refitted: six characters
            /// make 36 and a seventh would make 42, so the result is "Alpha,...".
            /// </summary>
            private string GetMatchText(string text)
            {
                Typeface typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
                GlyphTypeface glyphTypeface;
                // Throws when the font has no glyph typeface, so a font without one cannot be
                // rendered by this block.
                if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
                {
                    throw new InvalidOperationException("No glyphtypeface found");
                }
                var size = this.FontSize;
                var stringBuilder = new System.Text.StringBuilder(200);
                var width = this.ActualWidth;
                double previewWidth = 0;
                // A character missing from the font's glyph map is neither measured nor appended,
                // so it silently drops out of the shown text.
                for (int n = 0; n < text.Length; n++)
                {
                    ushort glyphIndex = 0;
                    Char c = text[n];
                    if (glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out glyphIndex))
                    {
                        double width2 = glyphTypeface.AdvanceWidths[glyphIndex] * size;
                        previewWidth += width2;
                        if (previewWidth <= width)
                        {
                            stringBuilder.Append(text[n]);
                        }
                        else
                        {
                            glyphIndex = glyphTypeface.CharacterToGlyphMap['.'];
                            width2 = glyphTypeface.AdvanceWidths[glyphIndex] * size;
                            // Reserves room for three dots. Before the first layout ActualWidth is
                            // 0, so the first character already overflows, the width goes
                            // negative, and the result is just "...". The next SizeChanged then
                            // recomputes it.
                            width -= width2 * 3; // allow space for three dots
                            string minusOne = stringBuilder.ToString();
                            previewWidth = 0;
                            stringBuilder = new System.Text.StringBuilder(200);
                            // Every character in the kept prefix was added only after a successful
                            // glyph lookup, so the direct indexer lookups here find them.
                            for (int k = 0; k < minusOne.Length; k++)
                            {
                                glyphIndex = glyphTypeface.CharacterToGlyphMap[minusOne[k]];
                                width2 = glyphTypeface.AdvanceWidths[glyphIndex] * size;
                                previewWidth += width2;
                                if (previewWidth <= width)
                                {
                                    stringBuilder.Append(minusOne[k]);
                                }
                                else
                                {
                                    stringBuilder.Append("...");
                                    return stringBuilder.ToString();
                                }
                            }
                            // The whole kept prefix fits within the reduced width, so the dots are
                            // appended and the scan over the rest of the text stops.
                            stringBuilder.Append("...");
                            break;                            
                        }
                    }
                }
                return stringBuilder.ToString();
            }

            /// <summary>
            /// Three outcomes: a null list gives an empty string, an empty list gives NoItemsText,
            /// and otherwise the names of ILookupData items are joined with "," and no space. Other
            /// item types are skipped. Example with ShowDescription on: items (A, x) and (B, y)
            /// give "A / x,B / y".
            /// </summary>
            private string GetNames()
            {
                if (this.ItemsSource == null)
                {
                    return string.Empty;
                }
                if(this.ItemsSource.Count == 0)
                {
                    return this.NoItemsText ?? string.Empty;
                }
                var stringBuilder = new System.Text.StringBuilder(200);
                foreach (var item in this.ItemsSource)
                {
                    if (item is ILookupData data)
                    {
                        string str = data.Name;
                        if (this.ShowDescription)
                        {
                            str = str + " / " + data.Description;
                        }
                        // The comma goes in only after existing content, so an item whose text is
                        // empty at the start leaves no leading comma.
                        if (stringBuilder.Length > 0)
                        {
                            stringBuilder.Append(",");
                        }
                        stringBuilder.Append(str ?? string.Empty);
                    }
                }
                return stringBuilder.ToString();
            }
        }
    }
}
