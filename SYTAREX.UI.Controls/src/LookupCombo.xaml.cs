/*
 * A lookup selector built on Selector. Its template supplies a toggle, a popup holding either a
 * plain list or an extended searchable list, and optional edit, delete and extra image buttons.
 * OnApplyTemplate fetches these parts by name and lays out the buttons; it and the Loaded handler
 * then attach event handlers and pass DataContext and filter settings to the parts, Unloaded
 * detaches them, and the templateApplied and loaded flags keep those passes in step.
 * IsDropDownOpen is the shared open state: the toggle, keys, list clicks and grid clicks all write
 * it, and its change callback mirrors it back onto the toggle. When the popup opens, UpdatePopups
 * picks the list from the items; picks in either list flow into SelectedItem, and
 * OnSelectionChanged pushes SelectedItem back out to both lists.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Derives from Selector, so the open state, the popup behaviour and the shortcut keys are
    /// implemented in this class rather than inherited.
    /// </summary>
    public class LookupCombo : Selector, Validation.IValidationUIElement
    {
        CollectionViewSource collection = new CollectionViewSource();

        #region #--- Constructors/Destructor

        #region #---  Public

        /// <summary>
        /// The drop-down height starts at a third of the primary screen height, replacing the
        /// metadata default of 300. Its change callback runs now but cannot size the lists until
        /// OnApplyTemplate has found them. The validation helper is given SelectedValueProperty as
        /// the property it works with.
        /// </summary>
        public LookupCombo()
        {
            // Init the MaxDropDownHeight
            MaxDropDownHeight = System.Windows.SystemParameters.PrimaryScreenHeight / 3; ;
            validationHelper = new Validation.ValidationHelper(this, LookupCombo.SelectedValueProperty);
            SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            Loaded += LookupCombo_Loaded;
            Unloaded += LookupCombo_Unloaded;
        }

        /// <summary>
        /// Set at the end of OnApplyTemplate; until then the Loaded handler does nothing, because
        /// everything it wires is a template child.
        /// </summary>
        private bool templateApplied = false;
        /// <summary>
        /// True between a completed load pass and the next Unloaded. Both the Loaded event and
        /// OnApplyTemplate call LookupCombo_Loaded, so this flag keeps the handlers from being
        /// attached twice in one load.
        /// </summary>
        private bool loaded = false;

        #endregion

        #region #---  Private

        ~LookupCombo()
        {
        }

        /// <summary>
        /// Wires event handlers and DataContext onto the template parts. Usually the template is
        /// applied first: OnApplyTemplate calls this method and sets loaded, and the real Loaded
        /// event that follows returns early. If Loaded fires before the template exists, it returns
        /// at the first check and OnApplyTemplate does the work later. After an Unloaded, the next
        /// Loaded event re-attaches everything to the same parts.
        /// </summary>
        private void LookupCombo_Loaded(object sender, RoutedEventArgs e)
        {
            if (!templateApplied)
                return;

            if (loaded)
                return;

            loaded = true;

            // Rebuilt here because Unloaded clears the extra-buttons panel.
            BuildExtraButtons();

            SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            // Restores the CanExecuteChanged subscription that Unloaded dropped; when the command
            // itself is replaced, SetDelCommand moves the subscription instead.
            if (delButtonCommand != null)
                delButtonCommand.CanExecuteChanged += new EventHandler(delButtonCommand_CanExecuteChanged);
            // For the plain list, selection changes, item clicks and Escape either feed
            // SelectedItem or close the drop-down.
            if (this.listBoxPopup != null)
            {
                this.listBoxPopup.SelectionChanged += new SelectionChangedEventHandler(listBoxPopup_SelectionChanged);
                this.listBoxPopup.ListBoxItemClicked += new ListBox.ListBoxItemClickedEventHandler(listBoxPopup_ListBoxItemClicked);
                this.listBoxPopup.PreviewKeyDown += new KeyEventHandler(listBoxPopup_PreviewKeyDown);
                this.listBoxPopup.PreviewMouseUp += listBoxPopup_PreviewMouseUp;
                listBoxPopup.DataContext = DataContext;
            }
            if (this.listBoxExPopup != null)
            {
                this.listBoxExPopup.SelectionChanged += new SelectionChangedEventHandler(listBoxPopup_SelectionChanged);
                this.listBoxExPopup.PreviewKeyDown += new KeyEventHandler(listBoxPopup_PreviewKeyDown);
                this.listBoxExPopup.SelectedItemHasChanged += new ListBoxEx.SelectedItemChangedHandle(listBoxPopup_ItemSelected);
                // The filter settings are copied, not bound. A later change to FilterItemsCommand,
                // ShowFilterBy or the other filter properties reaches the extended list only on
                // the next load pass.
                this.listBoxExPopup.FilterItemsCommand = FilterItemsCommand;
                this.listBoxExPopup.FilterGetItemsIdsCommand = FilterGetItemsIdsCommand;
                this.listBoxExPopup.ShowFilterBy = ShowFilterBy;
                this.listBoxExPopup.ShowAdvFilterOptions = ShowAdvFilterOptions;
                this.listBoxExPopup.FilterByOptions = FilterByOptions;
                this.listBoxExPopup.SelectedFilterOption = SelectedFilterOption;
                this.listBoxExPopup.CanFilter = CanFilter;
                listBoxExPopup.DataContext = DataContext;
            }
            // listboxExWindow exists only once GetFieldUnitFromValvesList has created the
            // extra-button window, so this branch is skipped on a first load.
            if (this.listboxExWindow != null)
            {
                this.listboxExWindow.PreviewMouseDown += new MouseButtonEventHandler(listboxExWindow_PreviewMouseDown);
                this.listboxExWindow.PreviewKeyDown += new KeyEventHandler(listboxExWindow_PreviewKeyDown);
                ListBoxEx listBox = this.listboxExWindow.Content as ListBoxEx;
                if(listBox != null)
                {
                    listBox.Loaded += listBox_Loaded;
                    listBox.SelectedItemHasChanged += extraButton1ListBoxPopup_ItemSelected;
                    listBox.DataContext = DataContext;
                }
                listboxExWindow.DataContext = DataContext;
            }
            if(delButton != null)
            {
                delButton.Click += new RoutedEventHandler(delButton_Click);
            }
            if(regularPopup != null)
            {
                regularPopup.Opened += new EventHandler(regularPopup_Opened);
                regularPopup.DataContext = DataContext;
            }
            // The toggle drives the drop-down: Checked and Unchecked set IsDropDownOpen, and
            // hovering switches the popup's StaysOpen.
            if(borderAndButton != null)
            {
                borderAndButton.MouseEnter += new MouseEventHandler(borderAndButton_MouseEnter);
                borderAndButton.MouseLeave += new MouseEventHandler(borderAndButton_MouseLeave);
                borderAndButton.Checked += new RoutedEventHandler(borderAndButton_Checked);
                borderAndButton.Unchecked += new RoutedEventHandler(borderAndButton_Unchecked);
            }
        }

        private void listBoxPopup_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Mirror of LookupCombo_Loaded. It returns unless a load pass is active, then detaches the
        /// same handlers and clears DataContext on the parts. The part references themselves are
        /// kept, so a later Loaded can re-attach to them.
        /// </summary>
        private void LookupCombo_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
                return;

            loaded = false;

            // The generated extra buttons are discarded here; BuildExtraButtons recreates them on
            // the next load pass.
            if (extraButtonsPanel != null)
                extraButtonsPanel.Children.Clear();

            SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            if (delButtonCommand != null)
                delButtonCommand.CanExecuteChanged -= new EventHandler(delButtonCommand_CanExecuteChanged);
            if (this.listBoxPopup != null)
            {
                this.listBoxPopup.SelectionChanged -= new SelectionChangedEventHandler(listBoxPopup_SelectionChanged);
                this.listBoxPopup.ListBoxItemClicked -= new ListBox.ListBoxItemClickedEventHandler(listBoxPopup_ListBoxItemClicked);
                this.listBoxPopup.PreviewKeyDown -= new KeyEventHandler(listBoxPopup_PreviewKeyDown);
                this.listBoxPopup.PreviewMouseUp -= listBoxPopup_PreviewMouseUp;
                listBoxPopup.DataContext = null;
            }
            if (this.listBoxExPopup != null)
            {
                this.listBoxExPopup.SelectionChanged -= new SelectionChangedEventHandler(listBoxPopup_SelectionChanged);
                this.listBoxExPopup.PreviewKeyDown -= new KeyEventHandler(listBoxPopup_PreviewKeyDown);
                this.listBoxExPopup.SelectedItemHasChanged -= new ListBoxEx.SelectedItemChangedHandle(listBoxPopup_ItemSelected);
                listBoxExPopup.DataContext = null;
            }
            if (this.listboxExWindow != null)
            {
                this.listboxExWindow.PreviewMouseDown -= new MouseButtonEventHandler(listboxExWindow_PreviewMouseDown);
                this.listboxExWindow.PreviewKeyDown -= new KeyEventHandler(listboxExWindow_PreviewKeyDown);
                ListBoxEx listBox = this.listboxExWindow.Content as ListBoxEx;
                if (listBox != null)
                {
                    listBox.Loaded -= listBox_Loaded;
                    listBox.SelectedItemHasChanged -= extraButton1ListBoxPopup_ItemSelected;
                    listBox.DataContext = null;
                }
                this.listboxExWindow.DataContext = null;
            }
            if (delButton != null)
            {
                delButton.Click -= new RoutedEventHandler(delButton_Click);
            }
            if (regularPopup != null)
            {
                regularPopup.Opened -= new EventHandler(regularPopup_Opened);
                regularPopup.DataContext = null;
            }

            if (borderAndButton != null)
            {
                borderAndButton.MouseEnter -= new MouseEventHandler(borderAndButton_MouseEnter);
                borderAndButton.MouseLeave -= new MouseEventHandler(borderAndButton_MouseLeave);
                borderAndButton.Checked -= new RoutedEventHandler(borderAndButton_Checked);
                borderAndButton.Unchecked -= new RoutedEventHandler(borderAndButton_Unchecked);
            }
        }



        /// <summary>
        /// Until the template has supplied PART_ListBoxPopup, this returns before both UpdatePopups
        /// and the base Selector handling. Once that part exists, the list choice is redone for the
        /// new source and then the base call runs.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (this.listBoxExPopup == null)
                return;

            this.UpdatePopups();

            base.OnItemsSourceChanged(oldValue, newValue);
        }

        /// <summary>
        /// Stores the row selected in a template part named PART_DataGridList, if the template has
        /// one, as lastSelectedItem. A selected row that is not ILookupData is stored as null.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = GetTemplateChild("PART_DataGridList") as DataGrid;
            if (dataGrid != null)
                lastSelectedItem = dataGrid.SelectedItem as ILookupData;
        }

        #endregion

        #endregion

        #region #--- Others Properties

        #region #--- InGrid

        public bool InGrid
        {
            get { return (bool)GetValue(InGridProperty); }
            set { SetValue(InGridProperty, value); }
        }
        public static readonly DependencyProperty InGridProperty =
                          DependencyProperty.Register("InGrid", typeof(bool), typeof(LookupCombo), new PropertyMetadata(false));
        #endregion

        #region #--- ShowTypeImage

        public bool ShowTypeImage
        {
            get { return (bool)GetValue(ShowTypeImageProperty); }
            set { SetValue(ShowTypeImageProperty, value); }
        }
        public static readonly DependencyProperty ShowTypeImageProperty =
          DependencyProperty.Register("ShowTypeImage", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false));

        #endregion

        #region #--- ValidationErrors

        /// <summary>
        /// Read straight from the validation helper created in the constructor.
        /// </summary>
        public IList<string> ValidationErrors
        {
            get { return this.validationHelper.ValidationErrors; }
        }

        #endregion

        #region #--- MaxDropDownHeight

        /// <summary>
        /// Upper bound for the popup; UpdateListBoxesHeight gives the lists inside it a MaxHeight
        /// 30 lower.
        /// </summary>
        public double MaxDropDownHeight
        {
            get { return (double)GetValue(MaxDropDownHeightProperty); }
            set { SetValue(MaxDropDownHeightProperty, value); }
        }

        private static void OnMaxDropDownHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LookupCombo control = d as LookupCombo;
            if (control == null)
                return;

            control.UpdateListBoxesHeight();
        }

        /// <summary>
        /// Sets each popup list's MaxHeight to MaxDropDownHeight minus 30. Values of 30 or less are
        /// ignored and leave the current MaxHeight. Example: the default 300 gives lists of at most
        /// 270, and a 1080-unit screen gives 360 from the constructor and so 330. Lists that do not
        /// exist yet are skipped, and OnApplyTemplate calls this again once they do.
        /// </summary>
        private void UpdateListBoxesHeight()
        {
            double maxDropDownHeight = this.MaxDropDownHeight;
            if (maxDropDownHeight <= 30)
                return;

            if (this.listBoxPopup != null)
                this.listBoxPopup.MaxHeight = maxDropDownHeight - 30;
            if (this.listBoxExPopup != null)
                this.listBoxExPopup.MaxHeight = maxDropDownHeight - 30;
        }

        /// <summary>
        /// The constructor sets a local value on every instance, so this 300.0 default is replaced
        /// from the start.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownHeightProperty =
                DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(LookupCombo), new UIPropertyMetadata(300.0, OnMaxDropDownHeightChanged));

        #endregion

        #region #--- ExtraButtons

        public List<ExtraButton> ExtraButtons
        {
            get { return (List<ExtraButton>)GetValue(ExtraButtonsProperty); }
            set { SetValue(ExtraButtonsProperty, value); }
        }

        /// <summary>
        /// Runs only when the list reference itself changes: adding to or removing from the same
        /// List&lt;ExtraButton&gt; does not rebuild the buttons. Before the template is applied,
        /// BuildExtraButtons returns at once, and OnApplyTemplate builds the buttons later.
        /// </summary>
        private static void OnExtraButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LookupCombo).BuildExtraButtons();
        }

        /// <summary>
        /// Recreates one SmallImageOnlyButton per ExtraButton entry, in list order, inside the
        /// template's PART_ExtraButtonPanel, and shows that panel. A null or empty list clears and
        /// collapses the panel instead. Either way the enclosing buttons panel is re-evaluated,
        /// because this panel is one of the three things that can make it visible.
        /// </summary>
        private void BuildExtraButtons()
        {
            if (extraButtonsPanel == null)
                return;

            if (ExtraButtons == null || ExtraButtons.Count == 0)
            {
                this.extraButtonsPanel.Children.Clear();
                this.extraButtonsPanel.Visibility = Visibility.Collapsed;

                this.UpdateButtonPanelVisibility();
                return;
            }

            // The buttons are rebuilt from scratch each time, so no button from an earlier list
            // survives a rebuild.
            this.extraButtonsPanel.Children.Clear();
            foreach (ExtraButton extraButton in ExtraButtons)
            {
                SmallImageOnlyButton extraImageButton = new SmallImageOnlyButton();
                extraImageButton.ToolTip = extraButton.ToolTip;
                extraImageButton.Source = extraButton.Source;
                if (extraButton.Command != null)
                {
                    // The entry's Binding is applied to the new button rather than evaluated here.
                    // Unless the Binding names its own source, it resolves against the button's
                    // DataContext and keeps tracking it.
                    extraImageButton.SetBinding(SmallImageOnlyButton.CommandProperty, extraButton.Command);
                }

                if (extraButton.CommandPar != null)
                {
                    extraImageButton.SetBinding(SmallImageOnlyButton.CommandParameterProperty, extraButton.CommandPar);
                }

                this.extraButtonsPanel.Children.Add(extraImageButton);
            }

            this.extraButtonsPanel.Visibility = Visibility.Visible;
            this.UpdateButtonPanelVisibility();
        }

        /// <summary>
        /// The buttons border is Visible when the edit button, the delete button or the
        /// extra-button panel is Visible, and Hidden otherwise, so it keeps its layout space even
        /// when empty. Once PART_ButtonsPanel exists, the add, delete and extra-button parts are
        /// read without null checks, so a template that provides the panel must provide all three.
        /// </summary>
        private void UpdateButtonPanelVisibility()
        {
            if (buttonsPanel == null)
                return;

            bool visible = false;
            if (this.addButton.Visibility == Visibility.Visible)
                visible = true;

            if (this.delButton.Visibility == Visibility.Visible)
                visible = true;

            if (this.extraButtonsPanel.Visibility == Visibility.Visible)
                visible = true;

            if (visible)
                this.buttonsPanel.Visibility = Visibility.Visible;
            else this.buttonsPanel.Visibility = Visibility.Hidden;
        }

        public static readonly DependencyProperty ExtraButtonsProperty =
                DependencyProperty.Register("ExtraButtons", typeof(List<ExtraButton>), typeof(LookupCombo), new UIPropertyMetadata(null, OnExtraButtonsChanged));

        /// <summary>
        /// Describes one entry of ExtraButtons. Source and ToolTip are copied onto the generated
        /// button once. Command and CommandPar are Binding objects applied with SetBinding, so
        /// those two keep following their source.
        /// </summary>
        public class ExtraButton : DependencyObject
        {
            public ImageSource Source { get; set; }

            public string ToolTip { get; set; }

            public Binding Command { get; set; }

            public Binding CommandPar { get; set; }
        }

        #endregion

        #region #--- Extra 1 button

        /// <summary>
        /// extraButton1_Click executes this with a null parameter, after checking CanExecute. The
        /// selection window opens only if ExtraButton1AvailableList is non-null after it has run.
        /// </summary>
        public ICommand ExtraButton1GetAvailableList
        {
            get { return (ICommand)GetValue(ExtraButton1GetAvailableListProperty); }
            set { SetValue(ExtraButton1GetAvailableListProperty, value); }
        }

        public static readonly DependencyProperty ExtraButton1GetAvailableListProperty =
          DependencyProperty.Register("ExtraButton1GetAvailableList", typeof(ICommand), typeof(LookupCombo), new UIPropertyMetadata(null, OnExtraButton1GetAvailableListChanged));

        private static void OnExtraButton1GetAvailableListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Items offered in the extra-button window. A picked entry is matched back by Id for
        /// ILookupData, or by GuidId for LookupDataGuid.
        /// </summary>
        public System.Collections.IList ExtraButton1AvailableList
        {
            get { return (System.Collections.IList)GetValue(ExtraButton1AvailableListProperty); }
            set { SetValue(ExtraButton1AvailableListProperty, value); }
        }

        public static readonly DependencyProperty ExtraButton1AvailableListProperty =
                    DependencyProperty.Register("ExtraButton1AvailableList", typeof(System.Collections.IList), typeof(LookupCombo), new UIPropertyMetadata(null));

        /// <summary>
        /// Executed with the matched item, or with null when nothing matched, after the selection
        /// window has been closed; CanExecute is not consulted.
        /// </summary>
        public ICommand ExtraButton1SelectItem
        {
            get { return (ICommand)GetValue(ExtraButton1SelectItemProperty); }
            set { SetValue(ExtraButton1SelectItemProperty, value); }
        }

        public static readonly DependencyProperty ExtraButton1SelectItemProperty =
          DependencyProperty.Register("ExtraButton1SelectItem", typeof(ICommand), typeof(LookupCombo), new UIPropertyMetadata(null));

        public ImageSource ExtraButton1Image
        {
            get { return (ImageSource)GetValue(ExtraButton1ImageProperty); }
            set { SetValue(ExtraButton1ImageProperty, value); }
        }

        public static readonly DependencyProperty ExtraButton1ImageProperty =
                    DependencyProperty.Register("ExtraButton1Image", typeof(ImageSource), typeof(LookupCombo), new UIPropertyMetadata(null));

        public string ExtraButton1ToolTip
        {
            get { return (string)GetValue(ExtraButton1ToolTipProperty); }
            set { SetValue(ExtraButton1ToolTipProperty, value); }
        }

        public static readonly DependencyProperty ExtraButton1ToolTipProperty =
                    DependencyProperty.Register("ExtraButton1ToolTip", typeof(string), typeof(LookupCombo), new UIPropertyMetadata(string.Empty));

        #endregion

        #region #--- Validation

        /// <summary>
        /// Inherited down the element tree through FrameworkPropertyMetadataOptions.Inherits, so a
        /// value set on a container reaches every LookupCombo inside it. All the work happens in
        /// the coerce callback.
        /// </summary>
        public SYTAREX.Domain.IValidation Validation
        {
            get { return this.GetValue(ValidationProperty) as SYTAREX.Domain.IValidation; }
            set { this.SetValue(ValidationProperty, value); }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
        }

        public delegate void DropDownOpennedHandle();
        /// <summary>
        /// Raised from OnIsDropDownOpenChanged on every change of IsDropDownOpen, opening and
        /// closing alike, with no argument saying which.
        /// </summary>
        public event DropDownOpennedHandle DropDownOpenned;

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        /// <summary>
        /// Raises DropDownOpenned, then mirrors the new value onto the toggle. Setting IsChecked
        /// fires Checked or Unchecked, which write the same value back to IsDropDownOpen; since
        /// that value does not change, no second callback follows. Before the template is applied,
        /// the event is still raised but the toggle step is skipped.
        /// </summary>
        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LookupCombo combo = d as LookupCombo;
            if (combo == null)
                return;

            if (combo.DropDownOpenned != null)
                combo.DropDownOpenned();

            if (combo.borderAndButton == null)
                return;

            combo.borderAndButton.IsChecked = (bool)e.NewValue;
        }

        /// <summary>
        /// While the drop-down is closed, marking the preview event handled stops the bubbling
        /// MouseWheel, OnMouseWheel included, from reaching ordinary handlers. While it is open,
        /// the wheel passes on to the list.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (!IsDropDownOpen)
                e.Handled = true;

            base.OnPreviewMouseWheel(e);
        }

        /// <summary>
        /// When true, UpdatePopups shows the plain list whatever the items are.
        /// </summary>
        public bool UseOnlyBasicDropDown
        {
            get { return (bool)GetValue(UseOnlyBasicDropDownProperty); }
            set { SetValue(UseOnlyBasicDropDownProperty, value); }
        }

        /// <summary>
        /// Runs on every set of Validation, inherited values included. If the control has no width
        /// yet because layout has not run, validation is scheduled to run again from the Loaded
        /// event through tb_Loaded. Removing the handler before adding it keeps that one-shot
        /// handler single when several values arrive before loading. The value also goes to the
        /// helper at once and is returned unchanged.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            LookupCombo tb = sender as LookupCombo;
            if (tb.ActualWidth == 0)
            {
                tb.Loaded -= tb_Loaded; tb.Loaded += new RoutedEventHandler(tb_Loaded);
            }
            tb.validationHelper.HandleValidation(value as IValidation);
            return value;
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }

        /// <summary>
        /// Passes the new path, possibly null, to the validation helper. With the null default the
        /// callback does not fire until a value is assigned.
        /// </summary>
        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LookupCombo tb = sender as LookupCombo;
            if (tb == null)
                return;

            string path = e.NewValue as string;
            tb.validationHelper.Path = path;
        }

        public bool IsInDataGrid
        {
            get { return (bool)GetValue(IsInDataGridProperty); }
            set { SetValue(IsInDataGridProperty, value); }
        }

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        /// <summary>
        /// FilterItemsCommand, FilterGetItemsIdsCommand, ShowFilterBy, ShowAdvFilterOptions,
        /// FilterByOptions, SelectedFilterOption and CanFilter are read only in LookupCombo_Loaded,
        /// which copies them onto the extended list.
        /// </summary>
        public ICommand FilterItemsCommand
        {
            get { return (ICommand)GetValue(FilterItemsCommandProperty); }
            set { SetValue(FilterItemsCommandProperty, value); }
        }

        public ICommand FilterGetItemsIdsCommand
        {
            get { return (ICommand)GetValue(FilterGetItemsIdsCommandProperty); }
            set { SetValue(FilterGetItemsIdsCommandProperty, value); }
        }

        public bool ShowFilterBy
        {
            get { return (bool)GetValue(ShowFilterByProperty); }
            set { SetValue(ShowFilterByProperty, value); }
        }

        public bool ShowAdvFilterOptions
        {
            get { return (bool)GetValue(ShowAdvFilterOptionsProperty); }
            set { SetValue(ShowAdvFilterOptionsProperty, value); }
        }

        public List<SYTAREX.Application.LookupData> FilterByOptions
        {
            get { return (List<SYTAREX.Application.LookupData>)GetValue(FilterByOptionsProperty); }
            set { SetValue(FilterByOptionsProperty, value); }
        }

        public object SelectedFilterOption
        {
            get { return GetValue(SelectedFilterOptionProperty); }
            set { SetValue(SelectedFilterOptionProperty, value); }
        }

        public bool CanFilter
        {
            get { return (bool)GetValue(CanFilterProperty); }
            set { SetValue(CanFilterProperty, value); }
        }

        public static readonly DependencyProperty IsDropDownOpenProperty =
                                  DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false, OnIsDropDownOpenChanged));

        public static readonly DependencyProperty UseOnlyBasicDropDownProperty =
                                  DependencyProperty.Register("UseOnlyBasicDropDown", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register("Validation",
                                 typeof(IValidation), typeof(LookupCombo), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, ValidationPropertyChanged, ValidationCoerceValueCallback));

        public static readonly DependencyProperty ValidationPathProperty = DependencyProperty.Register("ValidationPath",
                                 typeof(string), typeof(LookupCombo), new UIPropertyMetadata(null, ValidationPathPropertyChanged));

        public static readonly DependencyProperty IsInDataGridProperty = DependencyProperty.Register("IsInDataGrid", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to true. OnApplyTemplate and OnPropertyChanged copy it to the toggle's
        /// IsEnabled, so false stops the drop-down from being opened by clicking the toggle; F10
        /// still toggles it.
        /// </summary>
        public static readonly DependencyProperty CanEditProperty = DependencyProperty.Register("CanEdit", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(true));

        public static readonly DependencyProperty FilterItemsCommandProperty =
          DependencyProperty.Register("FilterItemsCommand", typeof(ICommand), typeof(LookupCombo), new UIPropertyMetadata(null));

        public static readonly DependencyProperty FilterGetItemsIdsCommandProperty =
          DependencyProperty.Register("FilterGetItemsIdsCommand", typeof(ICommand), typeof(LookupCombo), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ShowFilterByProperty =
            DependencyProperty.Register("ShowFilterBy", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ShowAdvFilterOptionsProperty =
            DependencyProperty.Register("ShowAdvFilterOptions", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false));

        public static readonly DependencyProperty FilterByOptionsProperty =
            DependencyProperty.Register("FilterByOptions", typeof(List<SYTAREX.Application.LookupData>), typeof(LookupCombo), new UIPropertyMetadata(null));

        /// <summary>
        /// The property type is object, so the default is the boxed integer 0, not null.
        /// </summary>
        public static readonly DependencyProperty SelectedFilterOptionProperty =
            DependencyProperty.Register("SelectedFilterOption", typeof(object), typeof(LookupCombo), new UIPropertyMetadata(0));

        public static readonly DependencyProperty CanFilterProperty =
          DependencyProperty.Register("CanFilter", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false));

        // Using a DependencyProperty as the backing store for DelButtonCommand.  This enables animation, styling, binding, etc...
        public ICommand DelButtonCommand
        {
            get { return (ICommand)GetValue(DelButtonCommandProperty); }
            set { SetValue(DelButtonCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// One-shot Loaded handler attached by the coerce callback. Once the control is loaded it
        /// re-runs validation with the current Validation value, then removes itself.
        /// </summary>
        private static void tb_Loaded(object sender, RoutedEventArgs e)
        {
            LookupCombo tb = sender as LookupCombo;
            tb.validationHelper.HandleValidation(tb.Validation);
            tb.Loaded -= tb_Loaded;
        }

        public static readonly DependencyProperty DelButtonCommandProperty =
            DependencyProperty.Register("DelButtonCommand", typeof(ICommand), typeof(LookupCombo), new UIPropertyMetadata(null, DelButtonCommandChanged));

        /// <summary>
        /// Forwards the new command, or null when the property is cleared, to SetDelCommand.
        /// </summary>
        private static void DelButtonCommandChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ICommand command = e.NewValue as ICommand;
            LookupCombo control = o as LookupCombo;
            control.SetDelCommand(command);
        }

        /// <summary>
        /// Keeps the delButtonCommand field and its CanExecuteChanged subscription in step with
        /// DelButtonCommand; the old command is unsubscribed before the new one is attached, so a
        /// replaced command no longer drives the button. If the delete part exists, a command shows
        /// it and puts the edit button alone in column 1, and no command collapses it and spreads
        /// the edit button over columns 0 and 1. The enabled state comes from CanExecute(null) now
        /// and from delButtonCommand_CanExecuteChanged afterwards.
        /// </summary>
        private void SetDelCommand(ICommand c)
        {
            if (this.delButtonCommand != null)
            {
                this.delButtonCommand.CanExecuteChanged -= new EventHandler(delButtonCommand_CanExecuteChanged);
                this.delButtonCommand = null;
            }
            if (c != null)
            {
                this.delButtonCommand = c;
                this.delButtonCommand.CanExecuteChanged += new EventHandler(delButtonCommand_CanExecuteChanged);
            }

            if (this.delButton != null)
            {
                delButton.Command = this.delButtonCommand;
                if (this.delButtonCommand != null)
                {
                    this.delButton.Visibility = Visibility.Visible;
                    if (this.addButton != null)
                    {
                        Grid.SetColumn(this.addButton, 1);
                        Grid.SetColumnSpan(this.addButton, 1);
                    }
                    this.delButton.IsEnabled = this.delButtonCommand.CanExecute(null);
                }
                else
                {
                    this.delButton.Visibility = Visibility.Collapsed;
                    if (this.addButton != null)
                    {
                        Grid.SetColumn(this.addButton, 0);
                        Grid.SetColumnSpan(this.addButton, 2);
                    }
                }
            }
            UpdateButtonPanelVisibility();
        }

        /// <summary>
        /// Re-evaluates CanExecute with a null parameter, the same one SetDelCommand uses, each
        /// time the command reports a change.
        /// </summary>
        private void delButtonCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            if (this.delButton == null)
                return;
            if (this.delButtonCommand != null)
                this.delButton.IsEnabled = this.delButtonCommand.CanExecute(null);
            else
                this.delButton.IsEnabled = false;
        }
        public ICommand EditButtonCommand
        {
            get { return (ICommand)GetValue(EditButtonCommandProperty); }
            set { SetValue(EditButtonCommandProperty, value); }
        }

        public static readonly DependencyProperty EditButtonCommandProperty =
          DependencyProperty.Register("EditButtonCommand", typeof(ICommand), typeof(LookupCombo), new UIPropertyMetadata(null, EditButtonCommandChanged));

        /// <summary>
        /// Applies a new edit command to the add part. A command makes the button visible, enables
        /// it from CanExecute(null) and gives it the current EditButtonCommandPar value. The column
        /// choice depends on whether the delete part exists, not on whether it is visible. A null
        /// command collapses the button and leaves its grid position alone. The buttons panel is
        /// re-evaluated in every case.
        /// </summary>
        private static void EditButtonCommandChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ICommand command = e.NewValue as ICommand;
            LookupCombo control = o as LookupCombo;
            if (control.addButton != null)
            {
                control.addButton.Command = command;
                if (control.addButton.Command != null)
                {
                    control.addButton.Visibility = Visibility.Visible;
                    control.addButton.IsEnabled = control.addButton.Command.CanExecute(null);
                    control.addButton.CommandParameter = control.GetValue(EditButtonCommandParProperty);
                    if (control.delButton != null)
                    {
                        Grid.SetColumn(control.addButton, 1);
                        Grid.SetColumnSpan(control.addButton, 1);
                    }
                    else
                    {
                        Grid.SetColumn(control.addButton, 0);
                        Grid.SetColumnSpan(control.addButton, 2);
                    }
                }
                else
                {
                    control.addButton.Visibility = Visibility.Collapsed;
                }
            }
            control.UpdateButtonPanelVisibility();
        }

        public string EditButtonCommandPar
        {
            get { return (string)GetValue(EditButtonCommandParProperty); }
            set { SetValue(EditButtonCommandParProperty, value); }
        }

        public static readonly DependencyProperty EditButtonCommandParProperty =
          DependencyProperty.Register("EditButtonCommandPar", typeof(string), typeof(LookupCombo), new UIPropertyMetadata(string.Empty, EditButtonCommandParChanged));

        /// <summary>
        /// Updates the parameter only while an edit command is present; without one the add button
        /// stays collapsed. Before the template exists the value lives only in the property, and
        /// OnApplyTemplate reads it from there.
        /// </summary>
        private static void EditButtonCommandParChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            LookupCombo control = o as LookupCombo;
            if (control.addButton != null)
            {
                if (control.addButton.Command != null)
                {
                    control.addButton.Visibility = Visibility.Visible;
                    control.addButton.IsEnabled = control.addButton.Command.CanExecute(null);
                    control.addButton.CommandParameter = e.NewValue;
                }
                else
                {
                    control.addButton.Visibility = Visibility.Collapsed;
                }
                control.UpdateButtonPanelVisibility();
            }
        }

        /// <summary>
        /// Shortcut keys, checked only when base handling left the event unhandled. F10 toggles the
        /// drop-down and is tested on SystemKey as well, since WPF reports F10 as a system key.
        /// Ctrl+Delete runs the delete command with the delete button's parameter and closes, and
        /// F12 closes and then runs the edit command. Ctrl must be the only modifier, so
        /// Ctrl+Shift+Delete does nothing here.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (e.Handled)
                return;

            if (e.SystemKey == Key.F10 || e.Key == Key.F10)
            {
                this.IsDropDownOpen = !this.IsDropDownOpen;
                e.Handled = true;
            }

            if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) &&
                 (e.Key == Key.Delete) && this.delButton != null && this.delButton.IsEnabled)
            {
                // The button's IsEnabled was checked above, and the command's CanExecute is
                // checked again with the real parameter. The drop-down closes and the key counts
                // as handled even when the command declines.
                if (this.delButtonCommand != null && this.delButtonCommand.CanExecute(this.delButton.CommandParameter))
                    this.delButtonCommand.Execute(this.delButton.CommandParameter);
                this.IsDropDownOpen = false;
                e.Handled = true;
            }
            // Unlike Ctrl+Delete, F12 is left unhandled, with the drop-down untouched, unless the
            // command accepts the parameter.
            if (e.Key == Key.F12 && this.addButton != null &&
                this.addButton.Command != null &&
                this.addButton.Command.CanExecute(this.addButton.CommandParameter))
            {
                this.IsDropDownOpen = false;
                this.addButton.Command.Execute(this.addButton.CommandParameter);
                e.Handled = true;
            }
        }

        public bool IsSelectionComboBox
        {
            get { return (bool)GetValue(IsSelectionComboBoxProperty); }
            set { SetValue(IsSelectionComboBoxProperty, value); }
        }

        public static readonly DependencyProperty IsSelectionComboBoxProperty =
          DependencyProperty.Register("IsSelectionComboBox", typeof(bool), typeof(LookupCombo), new UIPropertyMetadata(false));

        public string NotSelectedText
        {
            get { return (string)GetValue(NotSelectedTextProperty); }
            set { SetValue(NotSelectedTextProperty, value); }
        }

        public static readonly DependencyProperty NotSelectedTextProperty =
          DependencyProperty.Register("NotSelectedText", typeof(string), typeof(LookupCombo), new UIPropertyMetadata(string.Empty));

        #endregion

        #region #--- Internal fields

        private Validation.ValidationHelper validationHelper;
        private ICommand delButtonCommand;
        private Button delButton;
        private Button addButton;
        private System.Windows.Controls.Primitives.Popup regularPopup;
        private ListBox listBoxPopup;
        private ListBoxEx listBoxExPopup;
        private System.Windows.Controls.Primitives.ToggleButton borderAndButton;
        private StackPanel extraButtonsPanel;
        private Border buttonsPanel;

        #endregion

        #region #--- Public methods

        /// <summary>
        /// Null until OnApplyTemplate finds PART_DelButton, and stays null for templates without
        /// it.
        /// </summary>
        public Button DelButton
        {
            get
            {
                return delButton;
            }
        }

        public Button AddButton
        {
            get
            {
                return addButton;
            }
        }

        /// <summary>
        /// Looks up the template parts by name and configures the edit and delete buttons from the
        /// current commands. It then builds the extra buttons, sizes the lists and, if no load pass
        /// has run yet, performs the load-time wiring. The toggle named borderAndButton is used
        /// without a null check, so the template must contain it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            string addButtonToolTipText = "Edit Table";
            string delButtonToolTipText = "Remove";

            // The static tooltip strings replace the literals above. Assigning EditTable_ToolTip
            // or RemoveFromComboBoxButton_ToolTip therefore changes the text for every instance
            // whose template is applied afterwards.
            addButtonToolTipText = LookupCombo.EditTable_ToolTip;
            delButtonToolTipText = RemoveFromComboBoxButton_ToolTip;

            addButton = GetTemplateChild("PART_AddButton") as Button;
            delButton = GetTemplateChild("PART_DelButton") as Button;

            buttonsPanel = GetTemplateChild("PART_ButtonsPanel") as Border;
            extraButtonsPanel = GetTemplateChild("PART_ExtraButtonPanel") as StackPanel;

            this.borderAndButton = this.GetTemplateChild("borderAndButton") as System.Windows.Controls.Primitives.ToggleButton;
            borderAndButton.IsEnabled = this.CanEdit;

            this.listBoxPopup = this.GetTemplateChild("PART_ListPopup") as ListBox;
            this.listBoxExPopup = this.GetTemplateChild("PART_ListBoxPopup") as ListBoxEx;

            if (this.addButton != null)
            {
                this.addButton.ToolTip = addButtonToolTipText;
                this.addButton.Command = this.EditButtonCommand;
                if (this.addButton.Command == null)
                {
                    this.addButton.IsEnabled = false;
                    this.addButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.addButton.Visibility = Visibility.Visible;
                    this.addButton.CommandParameter = GetValue(LookupCombo.EditButtonCommandParProperty);
                }
            }

            if (this.delButton != null)
            {
                this.delButton.ToolTip = delButtonToolTipText;
                this.delButton.Command = this.DelButtonCommand;
                // Same column rule as SetDelCommand: with no delete command the edit button spans
                // both columns, otherwise it sits alone in column 1.
                if (this.delButton.Command == null)
                {
                    if (this.addButton != null)
                    {
                        Grid.SetColumn(this.addButton, 0);
                        Grid.SetColumnSpan(this.addButton, 2);
                    }

                    this.delButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (this.addButton != null)
                    {
                        Grid.SetColumn(this.addButton, 1);
                        Grid.SetColumnSpan(this.addButton, 1);
                    }
                    this.delButton.Visibility = Visibility.Visible;
                }
            }

            BuildExtraButtons();

            // Fetched before the load-time wiring below, which attaches its Opened handler.
            this.regularPopup = this.GetTemplateChild("PART_Popup") as System.Windows.Controls.Primitives.Popup;

            base.OnApplyTemplate();

            // Both run after the base call, once every part reference is set; setting
            // MaxDropDownHeight in the constructor had no lists to size.
            UpdateButtonPanelVisibility();
            UpdateListBoxesHeight();

            // Setting the flag first lets LookupCombo_Loaded pass its first check. The loaded flag
            // then stops a second pass when the real Loaded event arrives.
            this.templateApplied = true;

            if (!this.loaded)
                this.LookupCombo_Loaded(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Only CanEdit is handled here: its new value is copied to the toggle so clicking it
        /// cannot open the drop-down while editing is off.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "CanEdit" && this.borderAndButton != null)
            {
                this.borderAndButton.IsEnabled = this.CanEdit;
            }

            base.OnPropertyChanged(e);
        }
        #endregion

        #region #--- Private methods

        /// <summary>
        /// Escape in either popup list closes the drop-down. The event is not marked handled, so it
        /// goes on to other handlers.
        /// </summary>
        private void listBoxPopup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Unchecking the toggle closes the drop-down and makes the popup non-focusable.
        /// </summary>
        private void borderAndButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.IsDropDownOpen = false;
            this.regularPopup.Focusable = false;
        }

        /// <summary>
        /// Takes keyboard focus on a press inside the control, so the shortcuts in OnPreviewKeyDown
        /// apply, then lets normal handling continue.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
                Focus();

            base.OnPreviewMouseDown(e);
        }

        private void borderAndButton_Checked(object sender, RoutedEventArgs e)
        {
            this.IsDropDownOpen = true;
        }

        /// <summary>
        /// Unchecking the toggle closes the drop-down through borderAndButton_Unchecked.
        /// </summary>
        private void listBoxPopup_ListBoxItemClicked(object sender, ListBox.ListBoxItemClickedEventArgs e)
        {
            this.borderAndButton.IsChecked = false;
        }

        /// <summary>
        /// Closes the drop-down when a left press lands outside this control.
        /// </summary>
        private void rootWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsMouseOver)
            {
                this.borderAndButton.IsChecked = false;
            }
        }

        private void borderAndButton_MouseLeave(object sender, MouseEventArgs e)
        {
            regularPopup.StaysOpen = false;
        }

        /// <summary>
        /// While the pointer is over the toggle the popup stays open, leaving a click on the toggle
        /// to the toggle itself. Once the pointer leaves, StaysOpen is false again and a click
        /// elsewhere closes the popup.
        /// </summary>
        private void borderAndButton_MouseEnter(object sender, MouseEventArgs e)
        {
            regularPopup.StaysOpen = true;
        }

        /// <summary>
        /// Asks ExtraButton1GetAvailableList for the choices, respecting CanExecute with a null
        /// parameter, then opens the selection window only if ExtraButton1AvailableList is
        /// non-null.
        /// </summary>
        private void extraButton1_Click(object sender, RoutedEventArgs e)
        {
            if (this.ExtraButton1GetAvailableList == null)
                return;

            if (!this.ExtraButton1GetAvailableList.CanExecute(null))
                return;

            this.ExtraButton1GetAvailableList.Execute(null);

            if (this.ExtraButton1AvailableList != null)
                this.GetFieldUnitFromValvesList();
        }

        /// <summary>
        /// Shows a modal, borderless, transparent 450 by 380 window holding a single-selection,
        /// searchable ListBoxEx filled from ExtraButton1AvailableList with nothing preselected. The
        /// window is placed at the control's screen position, 10 units lower: a control whose
        /// top-left maps to (200, 300) gets Left 200 and Top 310. ShowDialog blocks until Escape or
        /// a pick closes the window. The stored reference lets later load and unload passes reach
        /// its handlers.
        /// </summary>
        private void GetFieldUnitFromValvesList()
        {
            ListBoxEx lb = new ListBoxEx();
            lb.MultiSelection = false;
            lb.CanSearch = true;
            lb.Loaded -= listBox_Loaded;
            lb.Loaded += listBox_Loaded;

            this.listboxExWindow = new Window();
            this.listboxExWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            this.listboxExWindow.Owner = Utils.GetWindow(this);

            Point p1 = this.PointToScreen(new Point(0, 0));

            this.listboxExWindow.Owner.PointToScreen(new System.Windows.Point(0, 0));

            this.listboxExWindow.Top = p1.Y + 10;
            this.listboxExWindow.Left = p1.X;
            this.listboxExWindow.FlowDirection = this.FlowDirection;
            this.listboxExWindow.AllowsTransparency = true;
            this.listboxExWindow.Background = Brushes.Transparent;
            this.listboxExWindow.BorderThickness = new Thickness(0);
            this.listboxExWindow.Content = lb;
            this.listboxExWindow.WindowStyle = WindowStyle.None;
            this.listboxExWindow.Width = 450;
            this.listboxExWindow.Height = 380;
            this.listboxExWindow.PreviewMouseDown += new MouseButtonEventHandler(listboxExWindow_PreviewMouseDown);
            this.listboxExWindow.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(listboxExWindow_PreviewKeyDown);
            this.listboxExWindow.CaptureMouse();

            lb.SetData(this.ExtraButton1AvailableList, new List<SYTAREX.Common.ILookupData>());
            // Picking an item runs extraButton1ListBoxPopup_ItemSelected, which closes this
            // window.
            lb.SelectedItemHasChanged += new ListBoxEx.SelectedItemChangedHandle(extraButton1ListBoxPopup_ItemSelected);

            bool? result = this.listboxExWindow.ShowDialog();
        }

        /// <summary>
        /// Escape closes the window that contains the sender, which ends the ShowDialog call in
        /// GetFieldUnitFromValvesList.
        /// </summary>
        private void listboxExWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Window window = (Utils.GetWindow(sender));
                if (window != null)
                    window.Close();
            }
        }

        private void listboxExWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Calls the list's SetFocus once it has loaded, so keyboard input starts in the list.
        /// </summary>
        private void listBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ListBoxEx).SetFocus();
        }

        /// <summary>
        /// Removes a closed popup from the template's MainGrid. The grid is used without a null
        /// check, so the template must contain it.
        /// </summary>
        private void popup_Closed(object sender, EventArgs e)
        {
            System.Windows.Controls.Primitives.Popup popup = sender as System.Windows.Controls.Primitives.Popup;

            Grid mainGrid = this.GetTemplateChild("MainGrid") as Grid;
            mainGrid.Children.Remove(popup);
        }

        private void popup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                System.Windows.Controls.Primitives.Popup popup = sender as System.Windows.Controls.Primitives.Popup;
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Maps the ids reported by the window's list back to an entry of
        /// ExtraButton1AvailableList. ILookupData entries match on Id, even if they are also
        /// LookupDataGuid, while other LookupDataGuid entries match on GuidId and anything else is
        /// skipped. The first match wins, and with no match the command receives null. The window
        /// is closed before ExtraButton1SelectItem is executed.
        /// </summary>
        private void extraButton1ListBoxPopup_ItemSelected(object sender, int id, Guid gId)
        {
            ListBoxEx lb = sender as ListBoxEx;
            if (lb == null)
                return;

            IList selectedItems = lb.SelectedItems;

            SYTAREX.Common.ILookupData selectedFieldUnit = null;
            foreach (object o in this.ExtraButton1AvailableList)
            {
                SYTAREX.Common.ILookupData lookupData = o as SYTAREX.Common.ILookupData;
                if (lookupData == null)
                {
                    SYTAREX.Application.LookupDataGuid lookupDataGuid = o as SYTAREX.Application.LookupDataGuid;
                    if (lookupDataGuid == null)
                        continue;
                    if (lookupDataGuid.GuidId == gId)
                    {
                        selectedFieldUnit = lookupDataGuid;
                        break;
                    }
                }
                else
                {
                    if (lookupData.Id == id)
                    {
                        selectedFieldUnit = lookupData;
                        break;
                    }
                }
            }

            (lb.Parent as Window).Close();

            if (this.ExtraButton1SelectItem != null)
                this.ExtraButton1SelectItem.Execute(selectedFieldUnit);
        }

        /// <summary>
        /// After the list choice, focuses whichever list is visible. For the plain list it also
        /// focuses the selected item's container, which is found only if the list has already
        /// generated it.
        /// </summary>
        private void regularPopup_Opened(object sender, EventArgs e)
        {
            // UpdatePopups is called here because the ItemsSource is not yet set when the template is applied
            this.UpdatePopups();

            this.InputScope = new System.Windows.Input.InputScope();
            if (this.listBoxPopup.Visibility == Visibility.Visible)
            {
                this.listBoxPopup.Focus();
                if (this.listBoxPopup.SelectedItem != null)
                {
                    var container = this.listBoxPopup.ItemContainerGenerator.ContainerFromItem(this.listBoxPopup.SelectedItem);
                    if (container != null)
                    {
                        ListBoxItem lbi = container as ListBoxItem;
                        if (lbi != null)
                            lbi.Focus();
                    }
                }
            }
            if (this.listBoxExPopup.Visibility == Visibility.Visible)
            {
                this.listBoxExPopup.Focus();
                this.listBoxExPopup.SetFocus();
            }
        }

        /// <summary>
        /// Walks up from the clicked element to the nearest DataGridCell, DataGridColumnHeader or
        /// DataGridRowHeader. A column header click returns without selecting anything. A cell or
        /// row header makes that row's DataContext the SelectedItem and closes the drop-down.
        /// Clicks outside any of these, such as on a scroll bar, reach the top of the tree with
        /// null and change nothing.
        /// </summary>
        private void itemsGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            // iteratively traverse the visual tree
            while ((dep != null) &&
                !(dep is DataGridCell) &&
                !(dep is DataGridColumnHeader) &&
                !(dep is DataGridRowHeader))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
                return;

            if (dep is DataGridColumnHeader)
            {
                return;
            }

            if (dep is DataGridCell)
            {
                DataGridCell cell = (DataGridCell)dep;
                this.SelectedItem = cell.DataContext;

                this.IsDropDownOpen = false;
                return;
            }

            if (dep is DataGridRowHeader)
            {
                DataGridRowHeader header = (DataGridRowHeader)dep;
                this.SelectedItem = header.DataContext;

                this.IsDropDownOpen = false;
                return;
            }
        }

        private void itemsGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Caches the new selection, or null if it is not ILookupData, applies the template if the
        /// parts are missing, then copies the selection to both popup lists. Setting the plain
        /// list's SelectedItem raises its SelectionChanged, which at most writes the same item back
        /// to SelectedItem, so nothing further changes.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            lastSelectedItem = (e.Source as LookupCombo).SelectedItem as ILookupData;
            base.OnSelectionChanged(e);

            if (this.borderAndButton == null)
            {
                // At this point the template child elements like borderAndButton,listBoxPopup,listBoxExPopup are null
                // Apply the template to initialize them.
                this.ApplyTemplate();
            }

            if (this.listBoxExPopup != null)
                this.listBoxExPopup.SelectedItem = lastSelectedItem;
            if (this.listBoxPopup != null)
                this.listBoxPopup.SelectedItem = lastSelectedItem;
        }

        /// <summary>
        /// Chooses between the plain and the extended list. The plain list always receives
        /// ItemsSource. It is shown when there is no source or popup, when UseOnlyBasicDropDown is
        /// set, or when fewer than seven items exist or any of the first seven is not ILookupData.
        /// Example: with six ILookupData items, MoveNext fails on the seventh pass and the plain
        /// list shows; with seven or more, the extended list is sized, filled and focused. Both
        /// list parts are used without null checks.
        /// </summary>
        private void UpdatePopups()
        {
            this.listBoxPopup.InLookupCombo = true;
            this.listBoxPopup.SelectionMode = SelectionMode.Single;
            this.listBoxPopup.ItemsSource = this.ItemsSource;

            if (this.ItemsSource == null || regularPopup == null)
            {
                this.listBoxPopup.Visibility = Visibility.Visible;
                this.listBoxExPopup.Visibility = Visibility.Collapsed;

                return;
            }

            IEnumerator it = this.ItemsSource.GetEnumerator();
            if (it == null)
            {
                this.listBoxPopup.Visibility = Visibility.Visible;
                this.listBoxExPopup.Visibility = Visibility.Collapsed;

                return;
            }

            if (this.UseOnlyBasicDropDown)
            {
                this.listBoxPopup.Visibility = Visibility.Visible;
                this.listBoxExPopup.Visibility = Visibility.Collapsed;

                return;
            }

            // Only the first seven items are inspected, so an eighth item of another type does not
            // prevent the extended list.
            for (int i = 0; i < 7; i++)
            {
                ILookupData data = null;
                bool res = it.MoveNext();
                if (res)
                    data = it.Current as ILookupData;

                if (data == null || !res)
                {
                    this.listBoxPopup.Visibility = Visibility.Visible;
                    this.listBoxExPopup.Visibility = Visibility.Collapsed;

                    return;
                }
            }
            listBoxExPopup.ShowTypeImage = this.ShowTypeImage;
            listBoxExPopup.NoItemsText = this.NotSelectedText;
            listBoxExPopup.SelectedItemHasChanged += new ListBoxEx.SelectedItemChangedHandle(listBoxPopup_ItemSelected);
            listBoxExPopup.Width = 451;
            listBoxExPopup.Height = 260;

            listBoxPopup.Visibility = Visibility.Collapsed;
            listBoxExPopup.Visibility = Visibility.Visible;
            // ItemsSource is passed as IList, so a source that is enumerable but not a list
            // reaches SetData as null. The selection list always holds one entry, which is null
            // when SelectedItem is not ILookupData.
            listBoxExPopup.SetData(this.ItemsSource as IList, new List<ILookupData>() { this.SelectedItem as ILookupData });
            listBoxExPopup.SetFocus();
        }

        /// <summary>
        /// Copies a selection from a popup list into SelectedItem, ignoring any list that is
        /// collapsed. It acts only while the extended list reports no selected items. A ListBoxEx
        /// sender supplies its item through GetSelectedItem, falling back to the list's own
        /// SelectedItem when that returns null. A cleared list selection does nothing, so
        /// SelectedItem is never reset from here.
        /// </summary>
        private void listBoxPopup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListBox popup = sender as System.Windows.Controls.ListBox;

            if (popup == null)
                return;

            if (popup.Visibility == System.Windows.Visibility.Collapsed)
                return;

            object sel = null;
            if (popup.SelectedItem != null)
            {
                if (this.listBoxExPopup.SelectedItems == null || this.listBoxExPopup.SelectedItems.Count == 0)
                {
                    ListBoxEx listBoxEx = popup as ListBoxEx;
                    if (listBoxEx != null)
                    {
                        sel = listBoxEx.GetSelectedItem();
                        if (sel != null)
                        {
                            this.SelectedItem = sel;
                            return;
                        }
                    }
                    this.SelectedItem = popup.SelectedItem;
                }
            }
        }

        private void searchPopup_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Finds the item the extended list reported. LookupDataGuid entries match on GuidId, and
        /// every other entry is cast to ILookupData and matched on Id. The first match becomes
        /// SelectedItem, and the drop-down closes whether or not anything matched.
        /// </summary>
        private void listBoxPopup_ItemSelected(object sender, int id, Guid gId)
        {
            IList selectedItems = this.listBoxExPopup.SelectedItems;

            object sel = null;

            foreach (object o in this.ItemsSource as IList)
            {
                if (o is SYTAREX.Application.LookupDataGuid)
                {
                    if ((o as SYTAREX.Application.LookupDataGuid).GuidId == gId)
                    {
                        this.SelectedItem = o;
                        break;
                    }
                }
                else
                {
                    if ((o as ILookupData).Id == id)
                    {
                        this.SelectedItem = o;
                        break;
                    }
                }
            }

            this.IsDropDownOpen = false;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }

        /// <summary>
        /// Executes the delete command only when the button is not already bound to that same
        /// command. When delButton.Command is delButtonCommand, as SetDelCommand and
        /// OnApplyTemplate arrange, the button runs the command itself and this handler only closes
        /// the drop-down, so the command does not run twice.
        /// </summary>
        private void delButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null && button.IsEnabled && button.Command != this.delButtonCommand && this.delButtonCommand != null &&
                this.delButtonCommand.CanExecute(button.CommandParameter))
            {
                this.delButtonCommand.Execute(button.CommandParameter);
            }

            this.IsDropDownOpen = false;
        }

        #endregion

        #region #--- Static constructor

        public static string EditTable_ToolTip = "Open items defnition form.";
        public static string RemoveFromComboBoxButton_ToolTip = "Remove the selected item";

        /// <summary>
        /// Points the default style key at LookupCombo, so the control takes its own theme style
        /// rather than the one for Selector.
        /// </summary>
        static LookupCombo()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LookupCombo), new FrameworkPropertyMetadata(typeof(LookupCombo)));
        }

        #endregion
        /// <summary>
        /// Holds the most recent extra-button window; each opening replaces it, and closing the
        /// window does not clear it.
        /// </summary>
        private Window listboxExWindow;
        public System.Predicate<object> CheckMatch { get; set; }

        /// <summary>
        /// The last selection seen as ILookupData, written by OnSelectionChanged and
        /// ComboBox_SelectionChanged and copied into both popup lists.
        /// </summary>
        private ILookupData lastSelectedItem;
    }
}
