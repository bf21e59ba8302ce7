/*
 * Shows a list of lookup items (ILookupData) in a DataGrid from the control's template, with
 * search, filtering, optional check-box multi-selection and edit/delete/OK/Cancel buttons. SetData
 * wraps each item in lookupWithSelect, marks the preselected ones and binds the grid to a
 * CollectionViewSource view. When CanFilter is set, FilterItems decides which rows the view shows,
 * using an id set from the two filter-by combos, a bit mask from the advanced-options menu and the
 * search text. In single-selection mode a click or Enter reports the chosen item's Id and Guid
 * through ItemSelected and SelectedItemHasChanged. In multi-selection mode OK reports every
 * checked item through OKPressed, grouped by ItemType. OnApplyTemplate stores the template parts
 * in fields, and most handlers return early while those fields are still null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;

namespace SYTAREX.UI.Controls
{
    public class ListBoxEx : ListBox
    {

        /// <summary>
        /// Row wrapper: pairs an item with the check state that the selection column binds to
        /// TwoWay. Raising PropertyChanged lets the grid show changes made in code, such as
        /// toggle-all or a mouse-down toggle.
        /// </summary>
        protected class lookupWithSelect : INotifyPropertyChanged {

            private bool selected;
            public ILookupData Data { get; set; }
            public bool Selected { 
                get{
                    return this.selected;
                } set {
                    // Clearing is refused when Data is NotErasable, so such a row stays checked
                    // once checked, even when toggle-all unchecks everything. When a NotErasable
                    // row is built with false, the field simply stays at its default false.
                    if(!value && Data != null && Data.NotErasable)
                        return;

                    selected = value;
                    this.RaisePropertyChanged("Selected");
                }
            }

            public lookupWithSelect(ILookupData data, bool selected) {
                this.Data = data;
                this.Selected = selected;
            }
            /// <summary>
            /// Fixed values for template bindings: Validation is always null and RowHeaderForeColor
            /// is always white.
            /// </summary>
            public object Validation {
                get {
                    return null;
                }
            }
            public Brush RowHeaderForeColor {
                get {
                    return Brushes.White;
                }
            }

            private void RaisePropertyChanged(string property) {
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Preselected items from SetData, keyed first by ItemType and then by Id (the bool value
        /// is always true). A row counts as preselected only when both its ItemType and its Id
        /// match.
        /// </summary>
        Dictionary<int, Dictionary<int, bool>> existItemsId = new Dictionary<int, Dictionary<int, bool>>();
        /// <summary>
        /// Last text typed in the search box. The next/previous search uses it, while FilterItems
        /// reads the TextBox itself.
        /// </summary>
        string searchText = String.Empty;
        /// <summary>
        /// Its View is the grid's ItemsSource after SetData or after CanFilter is turned on.
        /// FilterItems is attached as its Filter only while CanFilter is true.
        /// </summary>
        CollectionViewSource collection = new CollectionViewSource();
        /// <summary>
        /// Null means no id restriction. Otherwise the keys are the allowed Data.Id values (values
        /// are always 0), filled by filterByItems_SelectionChanged.
        /// </summary>
        Dictionary<int, int> FilterItemsIds = null;
        /// <summary>
        /// Id of the element last chosen in the filter-by-element combo, or -1 when none is chosen.
        /// It lets a repeated choice skip a new query.
        /// </summary>
        int lastFilterById = -1;
        /// <summary>
        /// Run with a FilterItemsHelper that holds the chosen filter kind and element. After it
        /// returns, the helper's Items are read back as the set of allowed ids.
        /// </summary>
        public static readonly DependencyProperty FilterGetItemsIdsCommandProperty =
            DependencyProperty.Register(
                "FilterGetItemsIdsCommand",typeof(ICommand), typeof(ListBoxEx),
                new UIPropertyMetadata(null)
                );

        public static readonly DependencyProperty ShowFilterByProperty =
            DependencyProperty.Register(
                "ShowFilterBy",typeof(bool), typeof(ListBoxEx),
                new UIPropertyMetadata(false)
                );
        public static readonly DependencyProperty ShowAdvFilterOptionsProperty =
            DependencyProperty.Register(
                "ShowAdvFilterOptions",typeof(bool), typeof(ListBoxEx),
                new UIPropertyMetadata(false)
                );

        //---------------------------------------------
        public static readonly DependencyProperty FilterByOptionsProperty =
            DependencyProperty.Register(
                "FilterByOptions", typeof(List<LookupData>), typeof(ListBoxEx),
                new UIPropertyMetadata(null)
                );

        /// <summary>
        /// The default is a boxed int 0, although the property is typed object.
        /// </summary>
        public static readonly DependencyProperty SelectedFilterOptionProperty =
            DependencyProperty.Register(
                "SelectedFilterOption", typeof(object), typeof(ListBoxEx),
                new UIPropertyMetadata(0)
                );
        /// <summary>
        /// Run when the filter-by combo changes, to get the elements listed in the second combo.
        /// Its result is read back from the helper's Items.
        /// </summary>
        public static readonly DependencyProperty FilterItemsCommandProperty =
            DependencyProperty.Register(
                "FilterItemsCommand",typeof(ICommand), typeof(ListBoxEx),
                new UIPropertyMetadata(null)
                );
        /// <summary>
        /// On change, each entry is made a checkable menu item that runs filterAdvOptionsCommand
        /// with its own Id.
        /// </summary>
        public static readonly DependencyProperty FilterAdvOptionsProperty =
            DependencyProperty.Register(
                "FilterAdvOptions", typeof(List<HirarchicalData>), typeof(ListBoxEx),
                new UIPropertyMetadata(null, OnFilterAdvOptionsChanged )
                );

        /// <summary>
        /// The OK and Cancel buttons also show whenever MultiSelection is true, regardless of this
        /// value.
        /// </summary>
        public static readonly DependencyProperty ShowOkCancelButtonsProperty =
            DependencyProperty.Register(
                "ShowOkCancelButtons", typeof(bool), typeof(ListBoxEx),
                new UIPropertyMetadata(false, OnShowOkCancelButtonsChanged)
                );

        /// <summary>
        /// Created in the constructor and tied to Selector.SelectedValueProperty. The Validation
        /// coerce callback and the ValidationPath callback both use it.
        /// </summary>
        private ValidationHelper validationHelper;
        /// <summary>
        /// Uses FrameworkPropertyMetadataOptions.Inherits, so a value set on an ancestor element
        /// flows down to this control. The coerce callback does the work and the changed callback
        /// is empty.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty =
                DependencyProperty.Register(
                    "Validation", typeof(IValidation), typeof(ListBoxEx),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(ListBoxEx.ValidationPropertyChanged),new CoerceValueCallback(ListBoxEx.ValidationCoerceValueCallback))
                );


        public static readonly DependencyProperty ValidationPathProperty =
            DependencyProperty.Register(
                "ValidationPath", typeof(string), typeof(ListBoxEx),
                new UIPropertyMetadata(null, ValidationPathPropertyChanged)
                );

        /// <summary>
        /// Static captions applied in OnApplyTemplate. Because they are shared, a change affects
        /// every instance whose template is applied afterwards, but not templates already applied.
        /// </summary>
        public static string TBOptionsText = "Options";
        public static string ToggleCheckToolTip = "Select all or Unselect all elements";
        public static string TransFilter = "Display";
        public static string TransName = "Name";
        public static string TransDescription = "Description";
        public static string TransEnterSearchHere = "Enter search text here";
        public static string TransSearchNext = "Next";
        public static string TransSearchPrev = "Prev";
        public static string TransEditTable = "Edit Table";
        public static string TransDelButton = "Delete";
        public static string TransOKButton = "Accept changes";
        public static string TransCancelButton = "Cancel";
        public static string TransCaseSensitive = "Case Sensitive";
        public static string TransWholeWord = "Whole Word";
        public static string TransType = "Type";
        public static string NoItemsInList = "No Items in list";
        public static string AllElementsText = "All Elements";

        public static readonly DependencyProperty ShowTypeImageProperty =
            DependencyProperty.Register(
                "ShowTypeImage", typeof(bool), typeof(ListBoxEx),
                new UIPropertyMetadata(false, OnShowTypeImageChanged)
                );
        /// <summary>
        /// Does nothing until OnApplyTemplate has found the type-image column, because
        /// typeImageColumn is still null before then.
        /// </summary>
        private static void OnShowTypeImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ListBoxEx control = d as ListBoxEx;
            if (control.typeImageColumn == null)
                return;

            if (control.ShowTypeImage) {
                control.typeImageColumn.Visibility = System.Windows.Visibility.Visible; 
            } else {
                control.typeImageColumn.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #region Public Properties
        public bool ShowTypeImage {
            get {
                return (bool)GetValue(ListBoxEx.ShowTypeImageProperty);
            }
            set {
                SetValue(ListBoxEx.ShowTypeImageProperty, value);
            }
        }


        public ICommand FilterGetItemsIdsCommand {
            get {
                return (ICommand)GetValue(FilterGetItemsIdsCommandProperty);
            }
            set {
                SetValue(FilterGetItemsIdsCommandProperty, value);
            }
        }

        public bool ShowFilterBy {
            get {
                return (bool)GetValue(ShowFilterByProperty);
            }
            set {
                SetValue(ShowFilterByProperty, value);
            }
        }
        public bool ShowAdvFilterOptions {
            get {
                return (bool)GetValue(ShowAdvFilterOptionsProperty);
            }
            set {
                SetValue(ShowAdvFilterOptionsProperty, value);
            }
        }
        
        public List<LookupData> FilterByOptions {
            get {
                return (List<LookupData>)GetValue(FilterByOptionsProperty);
            }
            set {
                SetValue(FilterByOptionsProperty, value);
            }
        }

        public object SelectedFilterOption {
            get {
                return GetValue(SelectedFilterOptionProperty);
            }
            set {
                SetValue(SelectedFilterOptionProperty, value);
            }
        }

        public ICommand FilterItemsCommand {
            get {
                return (ICommand)GetValue(FilterItemsCommandProperty);
            }
            set {
                SetValue(FilterItemsCommandProperty, value);
            }
        }
        public List<HirarchicalData> FilterAdvOptions {
            get {
                return (List<HirarchicalData>)GetValue(FilterAdvOptionsProperty);
            }
            set {
                SetValue(FilterAdvOptionsProperty, value);
            }
        }
         

        /// <summary>
        /// Wires the new options as menu commands, then calls FilterAdvOptionsChanged(0) to
        /// recompute the bit mask and the menu label. If the template is not applied yet, that call
        /// returns early, and OnApplyTemplate repeats it.
        /// </summary>
        private static void OnFilterAdvOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            
            ListBoxEx control = d as ListBoxEx;
            if (control == null)
                return;

            var n = e.NewValue as List<HirarchicalData>;

            if (null == n) 
                return;

            // The Id becomes the command parameter, so FilterAdvOptionsChanged learns which option
            // was clicked.
            foreach (HirarchicalData item in n) {
                item.Command = control.filterAdvOptionsCommand;
                item.CommandParameter = item.Id;
                item.IsCheckable = true;
            }

            control.FilterAdvOptionsChanged(0);
        }

        /// <summary>
        /// Maps a wrapped item back to the instance with the same Id in the list passed to SetData;
        /// only Id is compared, not ItemType. The argument itself comes back when there is no list,
        /// the argument is not ILookupData, or no Id matches.
        /// </summary>
        object GetOriginalData(object data) {
            if (originalItems == null)
                return data;

            ILookupData ld = data as ILookupData;
            if (ld == null)
                return data;

            // Both branches do the same first-match scan. This one covers an ObservableCollection
            // directly; the one below covers any IEnumerable<ILookupData>.
            if(originalItems is ObservableCollection<ILookupData>) {
                foreach (var item in (originalItems as ObservableCollection<ILookupData>)) {
                    if (item.Id == ld.Id) {
                        return item;
                    }
                }
                return data;
            }

            IEnumerable<ILookupData> ie = (originalItems as IEnumerable<ILookupData>);
            if (ie == null)
                return data;

            foreach (var item in ie) {
                if (item.Id == ld.Id) {
                    return item;
                }
            }
            return data;

        }
        /// <summary>
        /// For a wrapper this returns the caller's own instance via GetOriginalData, unlike
        /// GetSelectedItem, which returns the wrapped Data.
        /// </summary>
        public object SelectedItemData {
            get {
                lookupWithSelect s = this.SelectedItem as lookupWithSelect;
                if (s != null)
                    return GetOriginalData(s.Data);

                return this.SelectedItem;
            }
        }

        public bool ShowOkCancelButtons {
            get {
                return (bool)GetValue(ShowOkCancelButtonsProperty);
            }
            set {
                SetValue(ListBoxEx.ShowOkCancelButtonsProperty, value);
            }
        }

        private static void OnShowOkCancelButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ListBoxEx o = d as ListBoxEx;
            o.SetOkCancelVisibility();
        }

        /// <summary>
        /// Both buttons must exist, which means the template has been applied. The panel visibility
        /// is recomputed afterwards because it depends on these buttons.
        /// </summary>
        private void SetOkCancelVisibility() {
            if (okButton == null || cancelButton == null)
                return;

            if (ShowOkCancelButtons || MultiSelection) {
                okButton.Visibility = Visibility.Visible;
                cancelButton.Visibility = Visibility.Visible;
            } else {
                okButton.Visibility = Visibility.Collapsed;
                cancelButton.Visibility = Visibility.Collapsed;
            }
            UpdateButtonPanelVisibility();
        }
        #endregion

        public IValidation Validation {
            get { return GetValue(ValidationProperty) as IValidation; }
            set {
                SetValue(ValidationProperty, value);
            }
        }

        /// <summary>
        /// Runs on every set of Validation. If the control is not laid out yet (ActualWidth 0),
        /// tb_Loaded is hooked so validation runs again after Loaded. Removing the handler before
        /// adding it keeps at most one subscription. The value itself is returned unchanged.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value) {
            ListBoxEx comboBox = sender as ListBoxEx;

            if (comboBox.ActualWidth == 0) {
                comboBox.Loaded -= tb_Loaded;
                comboBox.Loaded += tb_Loaded;
            }
            comboBox.validationHelper.HandleValidation(value as IValidation);
            return value;
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
        }

        public string ValidationPath {
            get {
                return (string)GetValue(ValidationPathProperty);
            }

            set {
                SetValue(ValidationPathProperty, value);
            }
        }

        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            ListBoxEx comboBoxEx = sender as ListBoxEx;
            if (comboBoxEx != null) {
                string newPath = e.NewValue as string;
                comboBoxEx.validationHelper.Path = newPath;
            }
        }

        /// <summary>
        /// Unhooks itself, so the re-run happens once for each coercion that hooked it.
        /// </summary>
        static private void tb_Loaded(object sender, RoutedEventArgs e) {
            ListBoxEx ce = sender as ListBoxEx;
            ce.validationHelper.HandleValidation(ce.Validation);
            ce.Loaded -= tb_Loaded;
        }

        public string NoItemsText {
            get {
                return (string)GetValue(NoItemsTextProperty);
            }
            set {
                SetValue(ListBoxEx.NoItemsTextProperty, value);
            }
        }

        public static readonly DependencyProperty NoItemsTextProperty =
            DependencyProperty.Register(
                "NoItemsText", typeof(string), typeof(ListBoxEx),
                new UIPropertyMetadata("No Items")
                );

        public bool MultiSelection {
            get {
                return (bool)GetValue(ListBoxEx.MultiSelectionProperty);
            }
            set {
                SetValue(ListBoxEx.MultiSelectionProperty, value);
            }
        }

        public static readonly DependencyProperty MultiSelectionProperty =
            DependencyProperty.Register(
                "MultiSelection", typeof(bool), typeof(ListBoxEx),
                new UIPropertyMetadata(false,MultiSelectionChangedCallback)
                );
        /// <summary>
        /// Shows or hides the grid's first column. Before the template is applied, itemsGrid is
        /// null and nothing changes.
        /// </summary>
        static void MultiSelectionChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            ListBoxEx l = o as ListBoxEx;

            if (l.itemsGrid != null)
                l.itemsGrid.Columns[0].Visibility = ((bool?)e.NewValue).GetValueOrDefault()? Visibility.Visible:Visibility.Collapsed;
        }

        /// <summary>
        /// Wraps every entry as an unchecked row, and a null list gives an empty list. An entry
        /// that is not ILookupData gets a wrapper with null Data, which FilterItems always lets
        /// through.
        /// </summary>
        private List<lookupWithSelect> GetAvailableItems(IList items) {
            List<lookupWithSelect> insert = new List<lookupWithSelect>();
            if (items == null)
                return insert;

            foreach (var item in items) {
                insert.Add(new lookupWithSelect(item as ILookupData, false));
            }
            return insert;
        }

        private Button delButton;
        private ICommand delButtonCommand;
        /// <summary>
        /// The CLR property below only reads and writes a private field. The button wiring in
        /// SetDelCommand runs only when this dependency property changes, through a binding or
        /// SetValue.
        /// </summary>
        public static readonly DependencyProperty DelButtonCommandProperty =
            DependencyProperty.Register(
                "DelButtonCommand", typeof(ICommand), typeof(ListBoxEx),
                new UIPropertyMetadata(null, DelButtonCommandChanged)
                );

        public ICommand DelButtonCommand {
            get {
                return delButtonCommand;
            }
            set {
                delButtonCommand = value;
            }
        }
        private static void DelButtonCommandChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            ICommand newCommand = e.NewValue as ICommand;
            ListBoxEx ctl = o as ListBoxEx;
            ctl.SetDelCommand(newCommand);
        }
        /// <summary>
        /// Moves the CanExecuteChanged subscription from the old command to the new one, then lays
        /// out the buttons. With a delete command, the edit button sits in column 1 with span 1
        /// next to the delete button. Without one, the delete button collapses and the edit button
        /// spans columns 0 and 1.
        /// </summary>
        private void SetDelCommand(ICommand c) {
            if (this.DelButtonCommand != null) {
                this.DelButtonCommand.CanExecuteChanged -= delButtonCommand_CanExecuteChanged;
                this.DelButtonCommand = null;
            }
            if (c != null) {
                this.DelButtonCommand = c;
                this.DelButtonCommand.CanExecuteChanged += delButtonCommand_CanExecuteChanged;
            }

            // Before the template is applied, only the subscription changes; the layout is set up
            // later in OnApplyTemplate.
            if(delButton != null) {
                if (DelButtonCommand != null) {
                    delButton.Visibility = Visibility.Visible; 
                    if(editButton != null) {
                        Grid.SetColumn(editButton,1);
                        Grid.SetColumnSpan(editButton, 1);

                    }
                    delButton.IsEnabled = DelButtonCommand.CanExecute(null);
                } else {
                    delButton.Visibility = Visibility.Collapsed;
                    if (editButton != null) {
                        Grid.SetColumn(editButton, 0);
                        Grid.SetColumnSpan(editButton, 2);
                    }
                }
            }

            UpdateButtonPanelVisibility();

        }
        /// <summary>
        /// Keeps the delete button's enabled state in step with the command, calling CanExecute
        /// with a null parameter.
        /// </summary>
        void delButtonCommand_CanExecuteChanged(object sender, EventArgs e) {
            if(this.delButton == null)
                return;

            if (DelButtonCommand != null)
                delButton.IsEnabled = DelButtonCommand.CanExecute(null);
            else {
                delButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Reports Id 0 and Guid.Empty through both events. The delete command itself is the
        /// button's Command, assigned in OnApplyTemplate.
        /// </summary>
        private void delButton_Click(object sender, RoutedEventArgs e) {
            if (SelectedItemHasChanged != null) {
                SelectedItemHasChanged(this, 0, Guid.Empty);
            }
            if (ItemSelected != null) {
                ItemSelected(0, Guid.Empty);
            }
        }

        private Button toggleSelectionButton;
        private Button editButton;
        private ICommand editButtonCommand;
        public static readonly DependencyProperty EditButtonCommandProperty =
            DependencyProperty.Register(
                "EditButtonCommand", typeof(ICommand), typeof(ListBoxEx),
                new UIPropertyMetadata(null, EditButtonCommandChanged)
                );

        public static readonly DependencyProperty EditButtonCommandParProperty =
            DependencyProperty.Register(
                "EditButtonCommandPar", typeof(string), typeof(ListBoxEx),
                new UIPropertyMetadata(string.Empty, EditButtonCommandParChanged)
                );

        public ICommand EditButtonCommand {
            get {
                return editButtonCommand;
            }
            set {
                editButtonCommand = value;
            }
        }
        /// <summary>
        /// Unlike the delete command, this assigns the button's Command directly and copies the
        /// current EditButtonCommandPar as its parameter. A null command collapses the button.
        /// </summary>
        private static void EditButtonCommandChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            ICommand newCommand = e.NewValue as ICommand;
            ListBoxEx ctl = o as ListBoxEx;
            ctl.editButtonCommand = newCommand;
            if (ctl.editButton != null) {
                ctl.editButton.Command = newCommand;
                if (ctl.editButton.Command != null) {
                    ctl.editButton.Visibility = Visibility.Visible;
                    ctl.editButton.IsEnabled = ctl.editButton.Command.CanExecute(null);

                    // The parameter is read from the dependency property here, because
                    // EditButtonCommandParChanged may have run before the command existed.
                    ctl.editButton.CommandParameter = ctl.GetValue(EditButtonCommandParProperty);
                } else {
                    ctl.editButton.Visibility = Visibility.Collapsed;
                }
                ctl.UpdateButtonPanelVisibility();
            }
        }

        public string EditButtonCommandPar {
            get {
                return (string)GetValue(EditButtonCommandParProperty);
            }
            set {
                SetValue(EditButtonCommandParProperty, value);
            }
        }
        /// <summary>
        /// Applies the new parameter only while the button has a command; otherwise the button
        /// stays collapsed.
        /// </summary>
        private static void EditButtonCommandParChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            ListBoxEx ctl = o as ListBoxEx;
            if (ctl.editButton != null) {
                if (ctl.editButton.Command != null) {
                    ctl.editButton.Visibility = Visibility.Visible;
                    ctl.editButton.IsEnabled = ctl.editButton.Command.CanExecute(null);
                    ctl.editButton.CommandParameter = e.NewValue;
                } else {
                    ctl.editButton.Visibility = Visibility.Collapsed;
                }
                ctl.UpdateButtonPanelVisibility();
            }
        }

        private Image iconFilter;

        public bool CanFilter {
            get {
                return (bool)GetValue(CanFilterProperty);
            }
            set {
                SetValue(CanFilterProperty, value);
            }
        }

        public static readonly DependencyProperty CanFilterProperty =
            DependencyProperty.Register(
                "CanFilter", typeof(bool), typeof(ListBoxEx),
                new UIPropertyMetadata(false, CanFilterPathPropertyChanged)
                );

        /// <summary>
        /// Runs only after OnApplyTemplate, which sets iconFilter. If filtering is switched on
        /// before SetData has given the view a source, it builds one from the current ItemsSource
        /// and sends the grid through the filtered view.
        /// </summary>
        private static void CanFilterPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            ListBoxEx comboBoxEx = sender as ListBoxEx;
            if (comboBoxEx != null && comboBoxEx.iconFilter != null) {
                comboBoxEx.updateSearchControls();
                if(((bool?)e.NewValue).GetValueOrDefault() &&
                    ((comboBoxEx.collection.Source == null) && (comboBoxEx.ItemsSource != null))) {
                    // Plain item lists are wrapped first, so the view holds lookupWithSelect rows
                    // that FilterItems can read.
                    if(!(comboBoxEx.ItemsSource is List<lookupWithSelect>))
                        comboBoxEx.ItemsSource = comboBoxEx.GetAvailableItems(comboBoxEx.ItemsSource as IList);

                    comboBoxEx.collection.Source = comboBoxEx.ItemsSource; 
                    comboBoxEx.itemsGrid.ItemsSource = comboBoxEx.collection.View;
                    comboBoxEx.collection.View.Filter = comboBoxEx.FilterItems;
                }
            }
        }

        private MenuItem menuItemCaseSensitive;
        private MenuItem menuItemWholeWord;
        private TextBox searchTextBox;
        
        /// <summary>
        /// A row stays visible only if it passes three checks in order: the id set, the advanced
        /// bit mask, and the search text. Rows without Data always pass. The search text is read
        /// from searchTextBox, so the template must be applied.
        /// </summary>
        protected bool FilterItems(object record) {
            lookupWithSelect o = record as lookupWithSelect;
            if (o == null||o.Data==null)
                return true;

            // With a filter-by element chosen, only ids returned by FilterGetItemsIdsCommand
            // remain.
            if (FilterItemsIds != null) {
                if (!FilterItemsIds.ContainsKey(o.Data.Id))
                    return false;
            }
            // The row needs at least one bit in common with the mask. For example, with a mask of
            // 6, an ItemFilter of 4 gives 4 & 6 = 4 and the row is kept; an ItemFilter of 1 gives
            // 0 and the row is hidden.
            if (advFilterBits != 0) {
                if ((o.Data.ItemFilter & advFilterBits) == 0) {
                    return false;
                }
            }

            // A null Text is passed as an empty string. The case and whole-word options come from
            // the options menu.
            return o.Data.MatchFilter(this.searchTextBox.Text == null ? String.Empty : this.searchTextBox.Text, this.isCaseSensitiveSearch, isWholeWordSearch);

        }

        public bool CanSearch {
            get {
                return (bool)GetValue(CanSearchProperty);
            }
            set {
                SetValue(CanSearchProperty, value);
            }
        }

        public static readonly DependencyProperty CanSearchProperty =
            DependencyProperty.Register(
                "CanSearch", typeof(bool), typeof(ListBoxEx),
                new UIPropertyMetadata(false, CanSearchPathPropertyChanged)
                );

        private static void CanSearchPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            ListBoxEx comboBoxEx = sender as ListBoxEx;
            if (comboBoxEx != null && comboBoxEx.iconSearch != null)
                comboBoxEx.updateSearchControls();
        }

        /// <summary>
        /// The setter paints the search box transparent when a match was found and orange-red when
        /// not, using a new brush each time.
        /// </summary>
        private bool haveFound = false;
        public bool HaveFound {
            get {
                return haveFound;
            }
            set {
                haveFound = value;
                if (this.searchTextBox != null)
                    this.searchTextBox.Background = new SolidColorBrush(value ? Colors.Transparent : Colors.OrangeRed);
            }
        }


        /// <summary>
        /// The list given to SetData, kept so GetOriginalData can return the caller's own
        /// instances.
        /// </summary>
        private IList originalItems;
        /// <summary>
        /// Only a list of wrappers becomes the CollectionViewSource's source; any other source goes
        /// to the base class untouched.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
            if (this.ItemsSource != null && this.ItemsSource is IList<lookupWithSelect>) {
                if (!(this.ItemsSource is IEnumerable<lookupWithSelect>))
                    this.ItemsSource = GetAvailableItems(this.ItemsSource as IList);

                collection.Source = this.ItemsSource;
            }
            base.OnItemsSourceChanged(oldValue, newValue);
        }
        /// <summary>
        /// True while SetData runs, so itemsGrid_SelectionChanged does not copy the grid's
        /// temporary selection into SelectedValue.
        /// </summary>
        bool InDataSetup = false;
        /// <summary>
        /// Loads items and marks the preselected ones. The search text is cleared and the list is
        /// stored even when items is null, in which case the method stops there. Otherwise the
        /// template is forced so itemsGrid exists, rows are wrapped and marked, the filter is
        /// chosen from CanFilter, the grid is bound to the view, and the first preselected item is
        /// selected and scrolled into view.
        /// </summary>
        public void SetData(IList items, IList selectedItems) {
            originalItems = items;
            if (this.searchTextBox != null)
                this.searchTextBox.Text = String.Empty;

            // A null list leaves the previous rows and view in place.
            if (items == null)
                return;

            InDataSetup = true;

            // ApplyTemplate runs OnApplyTemplate, which sets itemsGrid and the other parts used
            // below.
            if (this.itemsGrid == null)
                this.ApplyTemplate();

            // Any list other than an ObservableCollection is first copied through an
            // IEnumerable<ILookupData> cast.
            if (items is ObservableCollection<ILookupData>)
                this.ItemsSource = GetAvailableItems((items as ObservableCollection<ILookupData>));
            else {
                List<lookupWithSelect> insert = GetAvailableItems(new ObservableCollection<ILookupData>(items as IEnumerable<ILookupData>));
                this.ItemsSource = insert;
            }

            existItemsId.Clear();
            // Duplicate selected items are ignored, and entries that are not ILookupData are
            // skipped.
            if (selectedItems != null) { 
                foreach (object item in selectedItems) {
                    ILookupData d = item as ILookupData;
                    if (d != null) {
                        if (!existItemsId.ContainsKey(d.ItemType)) {
                            existItemsId.Add(d.ItemType, new Dictionary<int, bool>());
                        }
                        if (!existItemsId[d.ItemType].ContainsKey(d.Id)) {
                            existItemsId[d.ItemType].Add((item as ILookupData).Id, true);
                        }
                    }
                }
            }
            // Each row is set checked or unchecked from existItemsId, which is matched on both
            // ItemType and Id.
            foreach (var item in this.ItemsSource as IList<lookupWithSelect>) {
                if (item != null && item.Data != null) {
                    ILookupData ld = item.Data;
                    if (ld != null && existItemsId.ContainsKey(ld.ItemType) && existItemsId[ld.ItemType].ContainsKey(ld.Id)) {
                        item.Selected = true;
                    } else {
                        item.Selected = false;
                    }
                }
            }

            // The constructor sets this path to "Data.Id", so the grid's SelectedValue is the
            // wrapped item's Id.
            itemsGrid.SelectedValuePath = SelectedValuePath;
            if (CanFilter)
                collection.View.Filter = FilterItems;
            else
                collection.View.Filter = null;

            itemsGrid.ItemsSource = collection.View;
            // Setting 0 clears the grid selection unless some row has Id 0.
            itemsGrid.SelectedValue = 0;
            // Only the first entry of selectedItems is focused, matched on both ItemType and Id.
            if (selectedItems != null && selectedItems.Count > 0 && selectedItems[0] != null) {
                foreach (var item in itemsGrid.ItemsSource) {

                    lookupWithSelect l = item as lookupWithSelect;
                    ILookupData d = selectedItems[0] as ILookupData;

                    if (l.Data.ItemType == d.ItemType && l.Data.Id == d.Id) {
                        itemsGrid.SelectedValue = (item as lookupWithSelect).Data.Id;
                        FocusRow(item);
                        break;
                    }
                }
            }
            InDataSetup = false;
        }

        /// <summary>
        /// Queued at Background priority so it runs after pending layout work, once the grid has
        /// rows for the new view.
        /// </summary>
        private void FocusRow(object item) {
            itemsGrid.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => {
                itemsGrid.ScrollIntoView(item);
            }));
		}

		/// <summary>
		/// The SelectedValuePath set here makes SelectedValue the wrapped Id. The command is what
		/// the advanced-options menu entries run.
		/// </summary>
		public ListBoxEx() {
            validationHelper = new ValidationHelper(this, Selector.SelectedValueProperty);
             this.SelectedValuePath = "Data.Id";

            filterAdvOptionsCommand = new DelegateCommand(FilterAdvOptionsChanged);
        }

        private Image iconSearch;
        private Button nextButton;
        private Button previousButton;
        private MenuItem optionsMenu;
        private ILookupData lastSelectedItem;
        private bool isWholeWordSearch;
        private bool isCaseSensitiveSearch;
        private System.Windows.Controls.TextBlock searchNoTextLabel;
        private Button okButton;
        private Button cancelButton;
        private DataGrid itemsGrid;
        private Popup optionPopup;
        private Border buttonsPanel;
        private LookupCombo filterByItems;
        private LookupCombo filterBy;
        private MenuButton filterAdvMenu;
        private System.Windows.Controls.DataGridTemplateColumn typeImageColumn;
        private DataGridCheckBoxColumn selectColumn;
        private DataGridTextColumn nameColumn;
        private static string assemblyName;
        private static ImageSource imgChecked;
        private static ImageSource imgUnChecked;

        /// <summary>
        /// Guarded only on iconFilter, so the search icon and the next and previous buttons must
        /// also be in the template.
        /// </summary>
        private void updateSearchControls() {
            if (iconFilter == null)
                return;

            bool canFilter = ((bool?)GetValue(CanFilterProperty)).GetValueOrDefault();
            bool canSearch = ((bool?)GetValue(CanSearchProperty)).GetValueOrDefault();
            iconFilter.Visibility = canFilter ? Visibility.Visible : Visibility.Collapsed;
            iconSearch.Visibility = canSearch ? Visibility.Visible : Visibility.Collapsed;
            nextButton.Visibility = canSearch ? Visibility.Visible : Visibility.Collapsed;
            previousButton.Visibility = canSearch ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Cyclic forward search over ItemsSource that starts just after the grid's selected index,
        /// or after 0 when nothing is selected. With fewer than two rows nothing happens and
        /// HaveFound is left as it was. For example, with 4 rows and index 2 selected, rows 3, 0
        /// and 1 are tried, then row 2 ends the loop and decides HaveFound.
        /// </summary>
        private void searchNextButton_Click(object sender, RoutedEventArgs e) {
            if (optionPopup != null)
                optionPopup.IsOpen = false;

            List<lookupWithSelect> it = this.ItemsSource as List<lookupWithSelect>;

            if (it == null)
                return;

            if (it.Count < 2)
                return;

            // The walk follows the order of the ItemsSource list, addressed with the grid's index.
            int start = Math.Max(0, itemsGrid.SelectedIndex);
            int current = start;
            for (; ; ) {
                current = current + 1;
                if (current >= it.Count)
                    current = 0;

                lookupWithSelect l = it[current];

                // Back at the start, HaveFound shows only whether the start row matches, and the
                // selection stays where it was.
                if (current == start) {
                    HaveFound = l.Data.MatchFilter(searchText, isCaseSensitiveSearch, isWholeWordSearch);
                    break;
                } else if (l != null && l.Data.MatchFilter(searchText, isCaseSensitiveSearch, isWholeWordSearch)) {
                    HaveFound = true;
                    // A match selects the same position in this control's Items, which the grid
                    // then shows as selected.
                    this.itemsGrid.SelectedItem = this.Items[current];
                    break;
                }
            }

        }

        /// <summary>
        /// Mirror of searchNextButton_Click that walks backwards. For example, with 4 rows and
        /// index 1 selected, rows 0, 3 and 2 are tried before returning to row 1.
        /// </summary>
        private void searchPreviousButton_Click(object sender, RoutedEventArgs e) {
            if (optionPopup != null)
                optionPopup.IsOpen = false;
            List<lookupWithSelect> it = this.ItemsSource as List<lookupWithSelect>;

            if (it == null)
                return;

            if (it.Count < 2)
                return;

            // With nothing selected, the start is 0, so the first row tried is the last one.
            int start = Math.Max(0, itemsGrid.SelectedIndex);
            int current = start;
            for (; ; ) {
                current = current - 1;
                if (current < 0)
                    current = it.Count - 1;

                lookupWithSelect l = it[current];
                if (current == start) {
                    HaveFound = l.Data.MatchFilter(searchText, isCaseSensitiveSearch, isWholeWordSearch);
                    break;
                } else if (l != null && l.Data.MatchFilter(searchText, isCaseSensitiveSearch, isWholeWordSearch)) {
                    HaveFound = true;
                    this.itemsGrid.SelectedItem = this.Items[current];
                    break;
                }
            }
        }
        /// <summary>
        /// Remembers the Data of the last selected row.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
            lookupWithSelect l = (e.Source as ListBoxEx).SelectedItem as lookupWithSelect;
            if (l != null) {
                lastSelectedItem = l.Data;
            }
            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// Returns the wrapped Data, not the caller's instance; SelectedItemData performs that
        /// mapping instead.
        /// </summary>
        public object GetSelectedItem() {
            lookupWithSelect l = this.SelectedItem as lookupWithSelect;
            if (l != null)
                return l.Data;

            return this.SelectedItem;
        }

        private void wholeWordCheckBox_Checked(object sender, RoutedEventArgs e) {
            isWholeWordSearch = true;
        }
        private void wholeWordCheckBox_Unchecked(object sender, RoutedEventArgs e) {
            isWholeWordSearch = false;
        }
        private void caseSensitiveCheckBox_Checked(object sender, RoutedEventArgs e) {
            isCaseSensitiveSearch = true;
        }
        private void caseSensitiveCheckBox_Unchecked(object sender, RoutedEventArgs e) {
            isCaseSensitiveSearch = false;
        }
        /// <summary>
        /// Stores the text and shows the placeholder label when it is empty. With CanSearch, the
        /// current row is kept if it still matches, otherwise the search jumps to the next match.
        /// With CanFilter, the view is refreshed so rows are hidden or shown as typed.
        /// </summary>
        private void searchText_TextChanged(object sender, TextChangedEventArgs e) {
            searchText = (sender as TextBox).Text;

            searchNoTextLabel.Visibility = (string.IsNullOrEmpty(searchText) ? Visibility.Visible : Visibility.Hidden);

            // Next and previous stay disabled while the text is empty or nothing matched.
            if (CanSearch) {
                if (itemsGrid.SelectedIndex >= 0) {
                    if (!((itemsGrid.SelectedItem as lookupWithSelect).Data.MatchFilter(searchText, isCaseSensitiveSearch, isWholeWordSearch))) {
                         this.searchNextButton_Click(this, new RoutedEventArgs());
                    } else {
                        HaveFound = true;
                    }
                } else {
                     this.searchNextButton_Click(this, new RoutedEventArgs());
                }
                this.nextButton.IsEnabled = this.HaveFound && !string.IsNullOrEmpty(searchText);
                this.previousButton.IsEnabled = this.HaveFound && !string.IsNullOrEmpty(searchText);
            }
            if (CanFilter) {
                this.collection.View.Refresh();
            }
        }

        /// <summary>
        /// Enter reports the selected row only in single-selection mode and only after a match was
        /// found. Only one event is raised here: SelectedItemHasChanged when it has handlers,
        /// otherwise ItemSelected. The key is marked handled either way.
        /// </summary>
        private void searchTextBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return || e.Key == Key.Return) {
                if (itemsGrid.SelectedIndex >= 0 && !this.MultiSelection) {
                    if (HaveFound) {
                        int id = (itemsGrid.SelectedItem as lookupWithSelect).Data.Id;
                        Guid gId = Guid.Empty;
                        if ((itemsGrid.SelectedItem as lookupWithSelect).Data is LookupDataGuid) {
                            gId = ((itemsGrid.SelectedItem as lookupWithSelect).Data as LookupDataGuid).GuidId;
                        }
                        // LookupDataGuid rows also pass their GuidId; other rows pass Guid.Empty.
                        if (SelectedItemHasChanged != null) {
                            SelectedItemHasChanged(this, id, gId);
                        } else if (ItemSelected != null) {
                            ItemSelected(id, gId);
                        }
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Receives the checked rows as ItemType → (Id → true), the same shape SetData builds from
        /// selectedItems.
        /// </summary>
        public delegate void OkPressedHandler(Dictionary<int, Dictionary<int, bool>> selectedItemsId);
        public delegate void CancelPressedHandler();
        public event OkPressedHandler OKPressed;
        public event CancelPressedHandler CancelPressed;

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            if (CancelPressed != null) {
                this.CancelPressed();
            }
        }

        /// <summary>
        /// Collects every checked row of ItemsSource, including rows the filter is hiding. For
        /// example, checked rows (type 1, id 5), (type 1, id 7) and (type 2, id 5) give {1: {5, 7},
        /// 2: {5}}.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e) {
            Dictionary<int, Dictionary<int, bool>> selectedItemsId = new Dictionary<int, Dictionary<int, bool>>();
            if (this.ItemsSource != null) {
                // Assumes the items were set as a List of wrappers, as SetData and
                // GetAvailableItems produce.
                foreach (var item in this.ItemsSource as List<lookupWithSelect>) {
                    if (item.Selected) {
                        if (!selectedItemsId.ContainsKey(item.Data.ItemType)) {
                            selectedItemsId.Add(item.Data.ItemType, new Dictionary<int,bool>());
                        }
                        if (!selectedItemsId[item.Data.ItemType].ContainsKey(item.Data.Id)) {
                            selectedItemsId[item.Data.ItemType].Add(item.Data.Id, true);
                        }
                   }
                }
            }
            if (OKPressed != null) {
                this.OKPressed(selectedItemsId);
            }
        }


        /// <summary>
        /// Finds the named template parts, applies the static captions and wires the handlers. Many
        /// parts are used without a null check, including the toggle, edit, delete, search, OK and
        /// Cancel buttons, the grid, the filter caption and both option menu items, so the template
        /// must supply them.
        /// </summary>
        public override void OnApplyTemplate() {
            Button optionButton = this.GetTemplateChild("OptionButton") as Button;
            if (optionButton != null) {
                StackPanel txt = optionButton.Content as StackPanel;
                if (txt != null) {
                    System.Windows.Controls.TextBlock tb = txt.Children[0] as System.Windows.Controls.TextBlock;
                    if (tb != null)
                        tb.Text = TBOptionsText;
                }
                    
                    // The option button opens and closes the options popup.
                    optionButton.Click += new RoutedEventHandler(b_Click);
            }

            optionPopup = this.GetTemplateChild("OptionPopup") as Popup;
            if (optionPopup != null)
                optionPopup.LostFocus += new RoutedEventHandler(optionPopup_LostFocus);


            this.buttonsPanel = this.GetTemplateChild("PART_ButtonsPanel") as Border;


            this.editButton = this.GetTemplateChild("PART_EditTableButton") as Button;

            // The Tag holds the current toggle-all state as a bool, starting at false, so the
            // first click checks every row.
            this.toggleSelectionButton = this.GetTemplateChild("PART_ToggleCheckButton") as Button;
            toggleSelectionButton.ToolTip = ToggleCheckToolTip;
            this.toggleSelectionButton.Tag = false;
            this.toggleSelectionButton.Click += new RoutedEventHandler(toggleSelectionButton_Click);

            this.delButton = this.GetTemplateChild("PART_DelButton") as Button;


            this.itemsGrid = this.GetTemplateChild("PART_DataGridList") as DataGrid;

            this.iconSearch = GetTemplateChild("PART_SearchIcon") as Image;
            this.iconFilter = GetTemplateChild("PART_FilterIcon") as Image;
            this.nextButton = this.GetTemplateChild("PART_SearchNext") as Button;
            this.previousButton = this.GetTemplateChild("PART_SearchPrevious") as Button;
            this.searchTextBox = this.GetTemplateChild("PART_SearchTextBox") as TextBox;
            this.okButton = this.GetTemplateChild("PART_OK") as Button;
            this.cancelButton = this.GetTemplateChild("PART_Cancel") as Button;
            this.searchNoTextLabel = this.GetTemplateChild("PART_NoSearchTextLabel") as System.Windows.Controls.TextBlock;
            this.optionsMenu = this.GetTemplateChild("PART_Options") as MenuItem;
            this.menuItemCaseSensitive = this.GetTemplateChild("PART_IsCaseSensitiveMenuItem") as MenuItem;
            this.menuItemWholeWord = this.GetTemplateChild("PART_IsWholeWordMenuItem") as MenuItem;
            selectColumn = this.GetTemplateChild("PART_SelectedColumn") as DataGridCheckBoxColumn;
            this.nameColumn = this.GetTemplateChild("PART_NameColumn") as DataGridTextColumn;
            DataGridTextColumn descColumn = this.GetTemplateChild("PART_DescColumn") as DataGridTextColumn;
            TextBlock tbFilter = this.GetTemplateChild("PART_ListBoxFilterDiaplay") as TextBlock;
            tbFilter.Text = TransFilter;

            if (nameColumn != null) 
                nameColumn.Header = TransName;

            if (descColumn != null)
                descColumn.Header = TransDescription;

            if (searchNoTextLabel != null)
                searchNoTextLabel.Text = TransEnterSearchHere;


            if (nextButton != null) {
                System.Windows.Controls.TextBlock t = nextButton.Content as System.Windows.Controls.TextBlock;
                if (t != null)
                    t.Text = TransSearchNext;
            }
            if (previousButton != null) {
                System.Windows.Controls.TextBlock t = previousButton.Content as System.Windows.Controls.TextBlock;
                if (t != null)
                    t.Text = TransSearchPrev;
            }

            updateSearchControls();

            // Selection in the grid is driven by these mouse handlers: mouse-down decides what was
            // hit and mouse-up completes single-selection clicks.
            this.itemsGrid.PreviewMouseUp += new MouseButtonEventHandler(itemsGrid_PreviewMouseUp);
            this.itemsGrid.PreviewMouseDown += new MouseButtonEventHandler(itemsGrid_PreviewMouseDown);
            this.itemsGrid.SelectionChanged += new SelectionChangedEventHandler(itemsGrid_SelectionChanged);
            this.itemsGrid.Sorting += new DataGridSortingEventHandler(itemsGrid_Sorting);

            // Commands bound before the template existed are applied here, because the change
            // callbacks skipped the buttons while they were null.
            editButton.ToolTip = TransEditTable;
            editButton.Command = this.EditButtonCommand;
            if (editButton.Command == null) {
                editButton.IsEnabled = false;
                editButton.Visibility = Visibility.Collapsed;
            }
            editButton.CommandParameter = this.GetValue(EditButtonCommandParProperty);
            editButton.Click += new RoutedEventHandler(editButton_Click);

            delButton.ToolTip = TransDelButton;
            delButton.Command = this.DelButtonCommand;
            if (delButton.Command == null) {
                delButton.Visibility = Visibility.Collapsed;
            }
            
            delButton.Click += new RoutedEventHandler(delButton_Click);

            nextButton.Click += new RoutedEventHandler(searchNextButton_Click);
            previousButton.Click += new RoutedEventHandler(searchPreviousButton_Click);
 
            searchTextBox.TextChanged += new TextChangedEventHandler(searchText_TextChanged);
            this.searchTextBox.KeyDown += new KeyEventHandler(searchTextBox_KeyDown);
            this.searchTextBox.PreviewKeyDown += new KeyEventHandler(searchTextBox_PreviewKeyDown);
            this.itemsGrid.SelectionUnit = DataGridSelectionUnit.FullRow;

            // If the search box already holds text when the template is applied, a search runs at
            // once.
            if (!string.IsNullOrWhiteSpace(this.searchTextBox.Text)) {
                this.searchNextButton_Click(this, new RoutedEventArgs());
            }
                
            SetOkCancelVisibility();

            // In multi-selection mode the check column writes to Selected on every click through a
            // TwoWay PropertyChanged binding. Otherwise the column is removed, and Columns[0]
            // becomes the next column.
            if(selectColumn != null) {
                if (MultiSelection) { 
                    selectColumn.Visibility = Visibility.Visible;
                    Binding b = new Binding("Selected");
                    b.Mode = BindingMode.TwoWay;
                    b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    selectColumn.Binding = b;
                } else
                    itemsGrid.Columns.Remove(selectColumn);
            }

            // The toggle-all button copies the visibility of the grid's first column.
            toggleSelectionButton.Visibility = itemsGrid.Columns[0].Visibility;

            okButton.ToolTip = TransOKButton;
            okButton.Click += new RoutedEventHandler(okButton_Click);
            

            cancelButton.ToolTip = TransCancelButton;
            cancelButton.Click += new RoutedEventHandler(cancelButton_Click);

            nextButton.IsEnabled = false;
            previousButton.IsEnabled = false;
            
            menuItemCaseSensitive.Header = TransCaseSensitive;
            menuItemCaseSensitive.Checked += new RoutedEventHandler(caseSensitiveCheckBox_Checked);
            menuItemCaseSensitive.Unchecked += new RoutedEventHandler(caseSensitiveCheckBox_Unchecked);

            menuItemWholeWord.Header = TransWholeWord;
            menuItemWholeWord.Checked += new RoutedEventHandler(wholeWordCheckBox_Checked);
            menuItemWholeWord.Unchecked += new RoutedEventHandler(wholeWordCheckBox_Unchecked);


            if(searchTextBox != null) {
                searchTextBox.GotFocus += new RoutedEventHandler(searchTextBox_GotFocus);
            }
            filterByItems = GetTemplateChild("PART_FilterByElement") as LookupCombo;
            filterBy = GetTemplateChild("PART_FilterBy") as LookupCombo;

            // The element combo stays hidden until a nonzero filter kind is chosen.
            if (filterByItems != null) {
                filterByItems.SelectionChanged += new SelectionChangedEventHandler(filterByItems_SelectionChanged);
                filterByItems.Visibility = Visibility.Hidden;
            }
            if (filterBy != null) {
                filterBy.SelectionChanged += new SelectionChangedEventHandler(filterBy_SelectionChanged);

            }

            // The menu's context menu follows this control's FlowDirection.
            // FilterAdvOptionsChanged is rerun here because earlier calls returned while
            // filterAdvMenu was null.
            filterAdvMenu = GetTemplateChild("PART_FilterAdvMenu") as Controls.MenuButton;
            if (filterAdvMenu != null) {
                var c = filterAdvMenu.DropDownContextMenu as SytarexContextMenu;
                if (c != null) {
                    c.FlowDirection = this.FlowDirection;
                }
                FilterAdvOptionsChanged(0);
            }

            // When ShowTypeImage is false, the column is removed from the grid rather than
            // collapsed.
            typeImageColumn = GetTemplateChild("PART_TypeImage") as System.Windows.Controls.DataGridTemplateColumn;
            if(typeImageColumn != null) {
                typeImageColumn.Header = TransType;
                if(this.ShowTypeImage) {
                    typeImageColumn.Visibility = Visibility.Visible;
                } else {
                    itemsGrid.Columns.Remove( typeImageColumn);
                }
            }

            base.OnApplyTemplate();

            UpdateButtonPanelVisibility();
        }

        /// <summary>
        /// Completes a single-selection click started on a cell in itemsGrid_PreviewMouseDown. It
        /// selects the cell's row and raises both events with the row's Id and Guid.
        /// </summary>
        private void itemsGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            if (closeOnMouseUp) {
                closeOnMouseUp = false;
                // The flag is reset first, so a stray mouse-up without a matching mouse-down does
                // nothing.
                this.SelectedItem = selectedCell.DataContext;

                lookupWithSelect i = this.SelectedItem as lookupWithSelect;
                if (i == null || i.Data == null)
                    return;

                int id = i.Data.Id;
                Guid gId = Guid.Empty;
                if (i.Data is LookupDataGuid) {
                    gId = (i.Data as LookupDataGuid).GuidId;
                }
                if (SelectedItemHasChanged != null) {
                    SelectedItemHasChanged(this, id, gId);
                }
                if (ItemSelected != null) {
                    ItemSelected(id, gId);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only the name column is sorted here; other columns keep the grid's default sorting.
        /// </summary>
        private void itemsGrid_Sorting(object sender, DataGridSortingEventArgs e) {
            DataGridColumn column = e.Column;
            if (column != this.nameColumn)
                return;

            IComparer d = null;
            e.Handled = true;
			// Ascending switches to descending; no direction or descending switches to ascending.
			ListSortDirection direction = ((column.SortDirection.GetValueOrDefault() == ListSortDirection.Ascending) && column.SortDirection.HasValue) ? ListSortDirection.Descending : ListSortDirection.Ascending;
            column.SortDirection = direction;
            // The default view of the grid's source must be a ListCollectionView for this cast.
            ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(itemsGrid.ItemsSource);
            d = new MySort(direction);

            view.CustomSort = d;
        }

        /// <summary>
        /// Orders rows by Data.Name with AlphanumComparatorFast. Rows without Data sort as an empty
        /// name.
        /// </summary>
        public class MySort : IComparer {
            ListSortDirection direction;
            public MySort(ListSortDirection direction) {
                this.direction = direction;
            }

            public int Compare(object x, object y) {
                lookupWithSelect fiX = x as lookupWithSelect;
                lookupWithSelect fiY = y as lookupWithSelect;
                string xName = String.Empty;
                string yName = String.Empty;
                if (fiX != null && fiX.Data != null) {
                    xName = fiX.Data.Name;
                }
                if (fiY != null && fiY.Data != null) {
                    yName = fiY.Data.Name;
                }
                // Descending is done by swapping the arguments rather than negating the result.
                return direction == ListSortDirection.Ascending ? AlphanumComparatorFast.CompareStrings(xName, yName) : AlphanumComparatorFast.CompareStrings(yName, xName);
            }

        }
        /// <summary>
        /// Set on mouse-down over a cell in single-selection mode and used by the next mouse-up.
        /// </summary>
        private bool closeOnMouseUp = false;
        private DataGridCell selectedCell = null;

        /// <summary>
        /// Points the default style at this type's theme style. The assembly name is used to load
        /// the toggle images.
        /// </summary>
        static ListBoxEx() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListBoxEx), new FrameworkPropertyMetadata(typeof(ListBoxEx)));
            assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        }

        /// <summary>
        /// Flips the stored state, swaps the button image, and sets every row currently in the grid
        /// view to that state. Rows hidden by the filter keep their state, and NotErasable rows
        /// refuse to be unchecked.
        /// </summary>
        private void toggleSelectionButton_Click(object sender, RoutedEventArgs e) {
            if (this.itemsGrid == null || this.itemsGrid.Items == null)
                return;

            // Tag is set in OnApplyTemplate, so this cast assumes the template has been applied.
            bool value  = (bool)toggleSelectionButton.Tag;
            value = !value;

            SmallImageOnlyButton sc = (System.Windows.Controls.Button)this.toggleSelectionButton as SmallImageOnlyButton;
            if (sc != null) {
                // Both images are loaded once and kept in static fields shared by every instance.
                if (imgChecked == null) {
                    imgChecked = Utils.GetBitmapImage("Images/selectall.png", assemblyName);
                    imgUnChecked = Utils.GetBitmapImage("Images/uncheckall.png", assemblyName);
                }
                if (value)
                    sc.Source = imgChecked;
                else
                    sc.Source = imgUnChecked;
            }
            foreach (var d in this.itemsGrid.Items) {
                lookupWithSelect l = d as lookupWithSelect;
                if (l != null) {
                    l.Selected = value;
                }
            }

            toggleSelectionButton.Tag = value;
        }

        /// <summary>
        /// Id of the last filter kind chosen, so choosing the same kind again does not reload the
        /// element list.
        /// </summary>
        private int lastId = -1;

        /// <summary>
        /// Turns the chosen element into an id set for FilterItems. Each early exit clears the set
        /// and refreshes the view, so every row becomes visible again.
        /// </summary>
        private async void filterByItems_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            LookupData l = filterByItems.SelectedItem as LookupData;

            // Id 0 or no selection means no restriction. lastFilterById is reset to -1 so a later
            // real choice is queried again.
            if (l == null || l.Id == 0) {
                lastFilterById = -1;
                FilterItemsIds = null;
                RefreshView();
                return;
            }
            // A repeated choice keeps the current id set without running the command again.
            if (l.Id == lastFilterById)
                return;

            lastFilterById = l.Id;

            if (FilterGetItemsIdsCommand == null) {
                FilterItemsIds = null;
                RefreshView();
                return;
            }
            if(filterBy == null) {
                FilterItemsIds = null;
                RefreshView();
                return;
            }

            LookupData fb = filterBy.SelectedItem as LookupData;
            if (fb == null) {
                FilterItemsIds = null;
                RefreshView();
                return;
            }

            // The helper carries the filter kind in FilterBy and the chosen element as a single
            // Items entry with an empty name.
            FilterItemsHelper<LookupData> filterHelper = new FilterItemsHelper<LookupData>();

            filterHelper.FilterBy = fb.Id;
            filterHelper.Items = new List<LookupData>();
            filterHelper.Items.Add(new LookupData(l.Id, string.Empty));
            // A DelegateCommandAsync<object> is awaited so the helper is filled before it is read.
            // Any other command is run synchronously.
            DelegateCommandAsync<object> dfi = FilterGetItemsIdsCommand as DelegateCommandAsync<object>;
            if(dfi != null) {
                await dfi.ExecuteAsync(filterHelper);
            } else {
                FilterGetItemsIdsCommand.Execute(filterHelper);
            }

            // If the command left Items null, there is no restriction.
            if(filterHelper.Items == null) {
                FilterItemsIds = null;
                RefreshView();
                return;
            }
            // Returned ids become keys; duplicates are ignored.
            FilterItemsIds = new Dictionary<int, int>();
            foreach (var item in filterHelper.Items) {
                if (!FilterItemsIds.ContainsKey(item.Id))
                    FilterItemsIds.Add(item.Id, 0);
            }
            RefreshView();
        }

        /// <summary>
        /// Re-runs the view filter. Before a view exists it does nothing.
        /// </summary>
        private void RefreshView() {
            if (collection != null && collection.View != null) {
                collection.View.Refresh();
            }
        }
        /// <summary>
        /// A nonzero filter kind shows the element combo and, when the kind changed, loads its
        /// elements with FilterItemsCommand and selects the first one. That selection triggers
        /// filterByItems_SelectionChanged. The method ends by clearing the id set and refreshing
        /// the view.
        /// </summary>
        private async void filterBy_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            LookupCombo lb = sender as LookupCombo;

            if (lb == null) {
                FilterItemsIds = null;
                RefreshView();
                return;
            }
            LookupData o = lb.SelectedItem as LookupData;

            if (filterByItems == null) {
                FilterItemsIds = null;
                RefreshView();
                return;
            }

            // Kind 0 or no kind hides the element combo.
            if (o == null || o.Id == 0) {
                filterByItems.Visibility = Visibility.Hidden;
            } else {
                filterByItems.Visibility = Visibility.Visible;
                // The same kind as last time returns early, keeping the current id set and
                // elements.
                if (o.Id == lastId)
                    return;

                lastId = o.Id;
                if (FilterItemsCommand != null) {
                    FilterItemsHelper<LookupData> helper = new FilterItemsHelper<LookupData>();
                    helper.FilterBy = o.Id;
                    DelegateCommandAsync<object> ca = FilterItemsCommand as DelegateCommandAsync<object>;
                    if (ca != null) {
                        await ca.ExecuteAsync(helper);
                    } else {
                        FilterItemsCommand.Execute(helper);
                    }
                    // A null Items leaves the element combo's previous list unchanged.
                    if(helper.Items != null) {
                        lb.SelectedValuePath = "Id";
                        filterByItems.ItemsSource = helper.Items;
                        if (helper.Items.Count > 0) {
                            filterByItems.SelectedItem = helper.Items[0];
                        }
                    }
                }
            }
            // Reached for kind 0, for a changed kind, and when no FilterItemsCommand is set.
            FilterItemsIds = null;
            RefreshView();
        }

        /// <summary>
        /// Lets the keyboard move the selection while focus stays in the search box. Ctrl+Down and
        /// Ctrl+Up run the next and previous search. Other keys are not marked handled, so the text
        /// box still receives them.
        /// </summary>
        private void searchTextBox_PreviewKeyDown(object sender, KeyEventArgs e) {

            if (e.Key == Key.Down && Keyboard.Modifiers == ModifierKeys.Control) {
                this.searchNextButton_Click(nextButton, new RoutedEventArgs());
                return;
            }
            if (e.Key == Key.Up && Keyboard.Modifiers == ModifierKeys.Control) {
                searchPreviousButton_Click(previousButton, new RoutedEventArgs());
                return;
            }
            if (itemsGrid == null || itemsGrid.Items == null)
                return;

            // Index of the last row. For example, with 10 rows and index 8 selected, PageDown
            // (Key.Next) gives min(9, 13) = 9, and PageUp from 3 gives max(0, -2) = 0.
            int maxCount = itemsGrid.Items.Count - 1;
            if (e.Key == Key.Down) {
                if (itemsGrid.SelectedIndex < maxCount) {
                    itemsGrid.SelectedIndex++;
                    HaveFound = true;
                }
            }
            if (e.Key == Key.Up) {
                if (itemsGrid.SelectedIndex > 0) {
                    itemsGrid.SelectedIndex--;
                    HaveFound = true;
                }
            }
            // PageDown and PageUp move five rows, clamped to the ends. Down from index -1 selects
            // row 0.
            if(e.Key == Key.Next) {
                int s = itemsGrid.SelectedIndex + 5;
                s = Math.Min(maxCount, s);
                itemsGrid.SelectedIndex = s;
                HaveFound = true;
            }
            if (e.Key == Key.Prior) {
                int s = itemsGrid.SelectedIndex - 5;
                s = Math.Max(0, s);
                itemsGrid.SelectedIndex = s;
                HaveFound = true;
            }
            if (e.Key == Key.Home) {
                itemsGrid.SelectedIndex = 0;
                HaveFound = true;
            }
            if (e.Key == Key.End) {
                itemsGrid.SelectedIndex = maxCount;
                HaveFound = true;
            }
        }

        /// <summary>
        /// Shows the bottom panel when any of the four buttons is visible or ShowFilterBy is set.
        /// Once the panel exists, all four buttons are read without null checks.
        /// </summary>
        private void UpdateButtonPanelVisibility() {
            if (this.buttonsPanel == null)
                return;

            bool show = false;
            if (this.cancelButton.Visibility == Visibility.Visible)
                show = true;

            if (this.okButton.Visibility == Visibility.Visible)
                show = true;

            if (this.delButton.Visibility == Visibility.Visible)
                show = true;

            if (this.editButton.Visibility == Visibility.Visible)
                show = true;

            // ShowFilterBy keeps the panel visible even when every button is collapsed.
            if (show || ShowFilterBy)
                buttonsPanel.Visibility = Visibility.Visible;
            else
                buttonsPanel.Visibility = Visibility.Collapsed;

        }

        private void searchTextBox_GotFocus(object sender, RoutedEventArgs e) {
            if (optionPopup != null)
                optionPopup.IsOpen = false;

        }

        private void optionPopup_LostFocus(object sender, RoutedEventArgs e) {

        }

        /// <summary>
        /// The Options button opens and closes the popup.
        /// </summary>
        private void b_Click(object sender, RoutedEventArgs e) {
            if (optionPopup != null)
                optionPopup.IsOpen = !optionPopup.IsOpen;

        }

        /// <summary>
        /// In multi-selection mode the edit button also raises CancelPressed; the edit command
        /// itself runs as the button's Command.
        /// </summary>
        private void editButton_Click(object sender, RoutedEventArgs e) {
            if (MultiSelection && CancelPressed != null)
                this.CancelPressed();
        }

        /// <summary>
        /// In single-selection mode the grid's SelectedValue (the wrapped Id) is copied to this
        /// control, except while SetData runs. Marked handled so the grid's routed event does not
        /// bubble on as if it came from this control.
        /// </summary>
        void itemsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(!MultiSelection && !InDataSetup)
                this.SelectedValue = itemsGrid.SelectedValue;

            // Only a DelegateCommand is asked to requery CanExecute. Other command types rely on
            // their own notifications.
            if (DelButtonCommand != null)
                (DelButtonCommand as DelegateCommand)?.RaiseCanExecuteChanged();

            e.Handled = true;
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to the nearest cell, column header or
        /// row header, noting whether it passed a CheckBox. It stops without action if the walk
        /// meets a non-Visual element or finds nothing.
        /// </summary>
        void itemsGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            DependencyObject d = (DependencyObject)e.OriginalSource;
            bool isCheck = false;
            // Content elements such as text runs are not Visual, so a click on one ends the
            // handler here.
            while (d != null && (!(d is DataGridCell) && !(d is DataGridColumnHeader) && !(d is DataGridRowHeader))) {
                if (!(d is Visual))
                    return;

                if (d is CheckBox) {
                    isCheck = true;
                }
                d = VisualTreeHelper.GetParent(d);
            }

            // Clicks outside any cell or header do nothing.
            if (d == null)
                return;

            if (d is DataGridColumnHeader)
                return;

            // In multi-selection mode a click on the check box is left to its binding, and a click
            // elsewhere in the cell toggles the row.
            if (MultiSelection) {
                if (isCheck)
                    return;

                if (d is DataGridCell) {
                    DataGridCell cell = d as DataGridCell;
                    this.SelectedItem = cell.DataContext;
                    lookupWithSelect dd = this.SelectedItem as lookupWithSelect;
                    if (dd != null) {
                        dd.Selected = !dd.Selected;
                    }
                }
            } else {
                // A cell click is only armed here and completed on mouse-up by
                // itemsGrid_PreviewMouseUp.
                if (d is DataGridCell) {
                    selectedCell = d as DataGridCell;
                    this.closeOnMouseUp = true;
                } else if (d is DataGridRowHeader) {
                    // A row-header click selects the row and reports it at once, marking the event
                    // handled.
                    DataGridRowHeader rh = d as DataGridRowHeader;
                    this.SelectedItem = rh.DataContext;

                    lookupWithSelect i = this.SelectedItem as lookupWithSelect;

                    int id = i.Data.Id;
                    Guid gId = Guid.Empty;
                    if (i.Data is LookupDataGuid) {
                        gId = (i.Data as LookupDataGuid).GuidId;
                    }
                    if (SelectedItemHasChanged != null) {
                        SelectedItemHasChanged(this, id, gId);
                    }

                    if (ItemSelected != null) {
                        ItemSelected(id, gId);
                    }

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Raised on a completed click, on Enter (only when SelectedItemHasChanged has no
        /// handlers), and by delete with Id 0.
        /// </summary>
        public event ItemSelectedHandler ItemSelected;
        public delegate void ItemSelectedHandler(int id,Guid gId);

        /// <summary>
        /// Same data as ItemSelected, plus the sending control.
        /// </summary>
        public delegate void SelectedItemChangedHandle(object sender,int id,Guid guidId);
        public event SelectedItemChangedHandle SelectedItemHasChanged;


        /// <summary>
        /// Returns the wrapped Data for a grid row, or null for anything that is not a
        /// lookupWithSelect.
        /// </summary>
        public ILookupData GetItemValue(object item) {
            lookupWithSelect s = item as lookupWithSelect;
            if (s == null)
                return null;

            return s.Data;
        }

        /// <summary>
        /// Bitwise OR of the Ids of the checked advanced options with Id above 0, so those Ids act
        /// as flags; 0 means no restriction.
        /// </summary>
        private int advFilterBits = 0;
        ICommand filterAdvOptionsCommand = null;
        /// <summary>
        /// Set while check marks are being rewritten, so any nested call returns at once.
        /// </summary>
        bool inChangeFilterOption = false;
        /// <summary>
        /// Normalises the advanced-option check marks, rebuilds the bit mask and the menu label,
        /// and refreshes the view. The parameter is the clicked option's Id, and anything that is
        /// not an int counts as 0. For example, with options 0 "all", 1 "A", 2 "B" and 4 "C",
        /// checking A and C gives a mask of 5, the label "A,C", and unchecks option 0.
        /// </summary>
        private void FilterAdvOptionsChanged(object param) {
            if (filterAdvMenu == null)
                return;

            if (inChangeFilterOption)
                return;

            inChangeFilterOption = true;


            string name = string.Empty;
            List<HirarchicalData> items = FilterAdvOptions;
            if (items == null)
                items = new List<HirarchicalData>();

            bool all = true;
            int id = 0;
            if (param is int)
                id = (int)param;

            advFilterBits = 0;

            // si es cero se cambia el check de 0 y se quita el del resto.
            if (id == 0) {
                // Used below: if option 0 is checked after the click, every other option is
                // unchecked.
                bool zeroItemChecked = false;

                foreach (HirarchicalData fe in items) {
                    if (fe.Id == 0 && fe.IsChecked)
                        zeroItemChecked = true;
                }

                if(zeroItemChecked) {
                    foreach (HirarchicalData fe in items) {
                        if (fe.Id != 0 && fe.IsChecked) {
                            fe.IsChecked = false;
                        }
                    }
                }
                
            }

            // Nothing above 0 checked means the "all" state.
            foreach (HirarchicalData fe in items) {
                if (fe.Id > 0 && fe.IsChecked) {
                    all = false;
                }
            }
            // In the "all" state, only option 0 is checked, and the label is AllElementsText.
            if (all) {
                foreach (HirarchicalData fe in items) {
                    if (fe.Id == 0) {
                        fe.IsChecked = true;
                    } else {
                        fe.IsChecked = false;
                    }
                }
                name = AllElementsText;
            } else {
                // Otherwise option 0 is unchecked, and the label joins the checked names with
                // commas, in list order.
                foreach (HirarchicalData fe in items) {
                    if (fe.Id == 0 && fe.IsChecked)
                        fe.IsChecked = false;

                    if (fe.Id > 0 && fe.IsChecked) {
                        string n = fe.Name;
                        name += (name.Length > 0 ? "," : string.Empty) + n;
                    }
                } 
            }

            // Computed after the check marks are final, so the mask matches what the menu shows.
            foreach (HirarchicalData fe in items) {
                if (fe.Id > 0 && fe.IsChecked) {
                    advFilterBits |= fe.Id;
                }
            }

            // The label is also the tooltip, so a long list of names can still be read.
            filterAdvMenu.Text = name;
            filterAdvMenu.ToolTip = name;
            inChangeFilterOption = false;
            RefreshView();
        }

        /// <summary>
        /// Any focus arriving on the control, including GotFocus bubbling from its children, is
        /// moved to the search box, which must already exist.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e) {
            this.searchTextBox.Focus();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Deferred at Background priority so the focus moves after pending work, such as layout,
        /// is done. Unlike OnGotFocus, it tolerates a missing search box.
        /// </summary>
        public void SetFocus() {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if(this.searchTextBox != null)
                    this.searchTextBox.Focus();
            }));
        }

        /// <summary>
        /// A left-button press on the control drags the window that contains it.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e) {
            base.OnMouseDown(e);
            // DragMove is called only while the left button is down, because Window.DragMove
            // requires that.
            if (e.LeftButton == MouseButtonState.Pressed) {
                Window w = Utils.GetWindow(this);
                if (w != null)
                    w.DragMove();
            }
        }
    }
}
