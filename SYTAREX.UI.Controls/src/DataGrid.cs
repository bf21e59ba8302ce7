/*
 * Extends the WPF DataGrid with a lock state, custom multi-column sorting, row-header numbering,
 * context menus and key forwarding into cell editors. Header clicks are handled on mouse-up rather
 * than by the base sort. When CustomSortCommand is set, each click updates
 * currentSortDescriptions, raises OnCustomSort, hands the list to the command and then scrolls the
 * previously selected row back into view. IsLockUnLock blocks column reordering and header
 * sorting. Every change to it is copied into a static default that later grids start from. Row
 * headers show 1-based numbers, set when rows load, after removals, and after additions through a
 * 100 ms timer. A 100 ms DispatcherTimer defers ScrollIntoView after selection and sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SYTAREX.Common;
using Keyboard = System.Windows.Input.Keyboard;
using SYTAREX.UI.Controls.IrrigationProgram;
using SYTAREX.Application.Helper;
using SYTAREX.Resources;

namespace SYTAREX.UI.Controls
{
    public class DataGrid : System.Windows.Controls.DataGrid
    {
        /// <summary>
        /// Property path bound to ElementPropertiesView.PropertiesToolTipProperty on the row header
        /// under the pointer. While it is empty, OnMouseMove returns early and binds no tooltip at
        /// all, including the plain one.
        /// </summary>
        private string specialToolTipProperty = string.Empty;
        /// <summary>
        /// Property path bound to the row header's standard tooltip. It is applied only while
        /// specialToolTipProperty is non-empty, because OnMouseMove exits before reaching it
        /// otherwise.
        /// </summary>
        private string rowToolTipProperty = string.Empty;
        /// <summary>
        /// Key seen in the latest OnPreviewKeyDown, exposed through LastKey. OnCurrentCellChanged
        /// resets it to Key.None.
        /// </summary>
        private System.Windows.Input.Key lastKey;
        /// <summary>
        /// Sort list built by header clicks and passed to CustomSortCommand. List order is sort
        /// priority, with index 0 first. SetCurrentSortDescriptions replaces the list object, and
        /// Dispose empties it.
        /// </summary>
        private List<System.ComponentModel.SortDescription> currentSortDescriptions = new List<System.ComponentModel.SortDescription>();
        /// <summary>
        /// Maps each row container to the Background binding it had before OnLoadingRow set a fixed
        /// brush. OnUnloadingRow uses it to put that binding back. Keys are DataGridRow instances
        /// and values are BindingBase.
        /// </summary>
        private Dictionary<object, object> rowBindingMap = new Dictionary<object, object>();

        #region FIELDS

        /// <summary>
        /// Static, so one value is shared by every grid instance. Each change of IsLockUnLock on
        /// any grid writes here. The constructor and OnApplyTemplate read it, so a newly created
        /// grid starts locked or unlocked like the last grid that changed.
        /// </summary>
        private static bool DefaultLockUnLock = true;
        /// <summary>
        /// Set only through the SortDescriptions property and emptied in Dispose. It is separate
        /// from both currentSortDescriptions and the base control's own sort collection.
        /// </summary>
        private System.ComponentModel.SortDescriptionCollection sortDescriptions = null;

        /// <summary>
        /// When this command is set, OnSorting suppresses the built-in sort. Header clicks then
        /// build currentSortDescriptions and pass it to this command instead.
        /// </summary>
        public static readonly DependencyProperty CustomSortCommandProperty = DependencyProperty.Register("CustomSortCommand", typeof(System.Windows.Input.ICommand), typeof(DataGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Raised by HandleClickColumnHeader after currentSortDescriptions and the column arrows
        /// are updated, and before CustomSortCommand executes. Handlers therefore already see the
        /// new sort list.
        /// </summary>
        public event EventHandler OnCustomSort;

        public System.ComponentModel.SortDescriptionCollection SortDescriptions
        {
            get { return sortDescriptions; }
            set
            {
                sortDescriptions = value;
            }
        }
        #endregion

        #region Property

        public System.Windows.Input.ICommand CustomSortCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CustomSortCommandProperty); }
            set { SetValue(CustomSortCommandProperty, value); }
        }
        #endregion

        /// <summary>
        /// Marking the event handled keeps the base class from sorting the items itself while a
        /// custom command exists. The custom sort comes from HandleClickColumnHeader on mouse-up.
        /// With no command set, the standard sort runs.
        /// </summary>
        protected override void OnSorting(System.Windows.Controls.DataGridSortingEventArgs eventArgs)
        {
            if (CustomSortCommand != null)
            {
                eventArgs.Handled = true;
            }
            else
            {
                base.OnSorting(eventArgs);
            }
        }

        /// <summary>
        /// Climbs the visual tree from dep and stops at the first DataGridCell or
        /// DataGridColumnHeader. A cell ends the walk with a null result, so clicks inside cells
        /// never count as header clicks. The walk also ends with null at an element that is not a
        /// Visual, since VisualTreeHelper.GetParent only works on visuals.
        /// </summary>
        private System.Windows.Controls.Primitives.DataGridColumnHeader GetColumnHeader(System.Windows.DependencyObject dep)
        {
            while (dep != null && !(dep is System.Windows.Controls.DataGridCell) && !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader)
                )
            {
                if (dep is System.Windows.Media.Visual)
                {
                    dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                }
                else
                {
                    dep = null;
                }

            }

            if (dep == null)
            {
                return null;
            }

            var columnHeader = dep as System.Windows.Controls.Primitives.DataGridColumnHeader;
            if (columnHeader != null)
            {
                return columnHeader;
            }

            return null;
        }

        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Only double clicks go further (ClickCount of 2 or more). Double clicks on a Thumb or on
        /// an Image named ErrorIcon are ignored. The rest climb to the nearest cell, column header
        /// or row header, and only a row header opens ElementPropertiesView for that header.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            if (e.ClickCount < 2)
            {
                return;
            }

            System.Windows.DependencyObject dep = (System.Windows.DependencyObject)e.OriginalSource;
            if (dep is System.Windows.Controls.Primitives.Thumb)
            {
                return;
            }

            if (dep as System.Windows.Controls.Image is System.Windows.Controls.Image image
                && image.Name == "ErrorIcon")
            {
                return;
            }

            while (dep != null && !(dep is System.Windows.Controls.DataGridCell) &&
                    !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader) &&
                    !(dep is System.Windows.Controls.Primitives.DataGridRowHeader))
            {
                if (dep is System.Windows.Media.Visual)
                {
                    dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                }
                else
                {
                    dep = null;
                }
            }

            if (dep == null)
            {
                return;
            }

            if (dep is System.Windows.Controls.Primitives.DataGridRowHeader rowHeaderParam)
            {
                // This override is synchronous, so the asynchronous Show is started through
                // Utilities.AwaitTask with the argument 50 instead of being awaited here.
                Utilities.AwaitTask(async () =>
                {
                    await ElementPropertiesView.Show(rowHeaderParam);
                }, 50);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// A non-empty path makes OnMouseMove bind the special tooltip on the hovered row header.
        /// An empty path stops new bindings, but bindings already set on headers stay in place.
        /// </summary>
        public void SetRowHeaderSpecialToolTip(string propertyName)
        {
            specialToolTipProperty = propertyName;
        }

        /// <summary>
        /// Standard tooltip path for row headers. OnMouseMove applies it only while a special
        /// tooltip path is also set.
        /// </summary>
        public void SetRowHeaderToolTip(string propertyName)
        {
            rowToolTipProperty = propertyName;
        }

        /// <summary>
        /// True from OnColumnReordering until OnColumnReordered or the next preview mouse-up.
        /// OnPreviewMouseUp reads and clears it so that the release ending a column drag is not
        /// treated as a header click.
        /// </summary>
        private bool inColumnReordering = false;

        /// <summary>
        /// A locked grid cancels the reorder before the base class runs, so column order stays
        /// fixed and inColumnReordering is not set.
        /// </summary>
        protected override void OnColumnReordering(System.Windows.Controls.DataGridColumnReorderingEventArgs e)
        {
            if (IsLockUnLock)
            {
                e.Cancel = true;
                return;
            }

            inColumnReordering = true;
            base.OnColumnReordering(e);
        }

        protected override void OnColumnReordered(System.Windows.Controls.DataGridColumnEventArgs e)
        {
            inColumnReordering = false;
            base.OnColumnReordered(e);
        }

        /// <summary>
        /// Central click handler. A left release on a column header can trigger the custom sort,
        /// and one on a row or row header selects its item. A right release selects the item and
        /// opens a context menu. The early returns for an ending column drag and a Thumb also skip
        /// base.OnPreviewMouseUp.
        /// </summary>
        protected override void OnPreviewMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.DependencyObject dep = (System.Windows.DependencyObject)e.OriginalSource;

            if (inColumnReordering)
            {
                // Clearing the flag here means only the single release that ends the drag is
                // swallowed. Without this return, dropping a dragged header would also sort by it.
                inColumnReordering = false;
                return;
            }

            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                // A Thumb here is a header's resize gripper. Releasing it after a resize must
                // neither sort nor change the selection.
                if (dep is System.Windows.Controls.Primitives.Thumb)
                {
                    return;
                }

                // The sort runs only when the grid is unlocked and CustomSortCommand is set. The
                // return value is ignored, and the row walk below still runs for header clicks.
                var ch = GetColumnHeader(dep);
                if (ch != null)
                {
                    HandleClickColumnHeader(ch);
                }

                // dep was passed to GetColumnHeader by value, so this walk starts again at the
                // original source. It passes through cells, which means a click inside a cell
                // selects its row. It stops at a column header too, so header clicks select
                // nothing.
                while (dep != null &&
                        !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader) &&
                        !(dep is System.Windows.Controls.Primitives.DataGridRowHeader) &&
                        !(dep is System.Windows.Controls.DataGridRow))
                {
                    if (dep is System.Windows.Media.Visual)
                    {
                        dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                    }
                    else
                    {
                        dep = null;
                    }
                }

                if (dep != null)
                {
                    if (dep is System.Windows.Controls.DataGridRow row)
                    {
                        if (row.DataContext != null)
                        {
                            // A row's DataContext is its item, so a release anywhere on a row
                            // explicitly makes that item the SelectedItem. Rows whose DataContext
                            // is null change nothing.
                            this.SelectedItem = row.DataContext;
                        }
                    }
                    else
                    {
                        var rowHeader = dep as System.Windows.Controls.Primitives.DataGridRowHeader;
                        if (rowHeader != null && rowHeader.DataContext != null)
                        {
                            this.SelectedItem = rowHeader.DataContext;
                        }
                    }
                }
            }
            else if (e.ChangedButton == System.Windows.Input.MouseButton.Right)
            {
                // Same climb as the left-button branch. It stops at a column header, row header or
                // row, and leaves dep null when none is found.
                while (dep != null &&
                        !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader) &&
                        !(dep is System.Windows.Controls.Primitives.DataGridRowHeader) &&
                        !(dep is System.Windows.Controls.DataGridRow))
                {
                    if (dep is System.Windows.Media.Visual)
                    {
                        dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                    }
                    else
                    {
                        dep = null;
                    }
                }

                if (dep != null)
                {
                    // All three are filled from whichever row or row header was hit. contextParent
                    // is always set when rowDataContext is, so it is non-null whenever a menu is
                    // opened below.
                    SytarexContextMenu contextMenu = null;
                    object rowDataContext = null;
                    FrameworkElement contextParent = null;

                    if (dep is System.Windows.Controls.DataGridRow row)
                    {
                        if (row.DataContext != null)
                        {
                            this.SelectedItem = row.DataContext;
                            // Subscribers of GetRowHeaderContextMenuEvent get the first chance to
                            // supply the menu for this item.
                            contextMenu = GetRowHeaderContextMenu(row.DataContext);
                            rowDataContext = row.DataContext;
                            contextParent = row;
                        }
                    }
                    else
                    {
                        var rowHeader = dep as System.Windows.Controls.Primitives.DataGridRowHeader;
                        if (rowHeader != null && rowHeader.DataContext != null)
                        {
                            rowDataContext = rowHeader.DataContext;
                            this.SelectedItem = rowHeader.DataContext;
                            contextMenu = GetRowHeaderContextMenu(rowHeader.DataContext);
                            contextParent = rowHeader;
                        }
                    }

                    // Fallback when no subscriber supplies a menu. Reflection looks for a public
                    // property named MenuItems on the item, and an IEnumerable value becomes the
                    // ItemsSource of a new SytarexContextMenu. An item without that property, or
                    // with a null value, gets no menu.
                    if (rowDataContext != null && contextMenu == null)
                    {
                        var property = rowDataContext.GetType().GetProperty("MenuItems");
                        if (property != null)
                        {
                            var menuItems = property.GetValue(rowDataContext, null) as IEnumerable;
                            if (menuItems != null)
                            {
                                contextMenu = new SytarexContextMenu();
                                contextMenu.ItemsSource = menuItems;
                            }
                        }
                    }

                    // The menu takes the grid's FlowDirection, is attached to the hit row or row
                    // header, and opens immediately. It stays assigned to that element after
                    // closing and is replaced on the next right click that finds a menu.
                    if (contextMenu != null)
                    {
                        contextMenu.FlowDirection = this.FlowDirection;
                        contextParent.ContextMenu = contextMenu;
                        contextMenu.IsOpen = true;
                    }
                }
            }

            base.OnPreviewMouseUp(e);
        }

        /// <summary>
        /// Handlers receive the row's item in DataContext and may set ContextMenu. All handlers
        /// share one args object, so the last handler to assign ContextMenu decides the menu.
        /// </summary>
        public event EventHandler<GetRowHeaderContextMenuEventArgs> GetRowHeaderContextMenuEvent;
        /// <summary>
        /// Returns null when nobody subscribed or no handler set a menu. The caller then falls back
        /// to the item's MenuItems property. Virtual, so a subclass can supply menus without the
        /// event.
        /// </summary>
        protected virtual SytarexContextMenu GetRowHeaderContextMenu(object rowDataContext)
        {
            if (GetRowHeaderContextMenuEvent != null)
            {
                var args = new GetRowHeaderContextMenuEventArgs(rowDataContext);
                GetRowHeaderContextMenuEvent(this, args);
                return args.ContextMenu;
            }

            return null;
        }

        /// <summary>
        /// Carries the row's item into GetRowHeaderContextMenuEvent handlers and the chosen menu
        /// back out. ContextMenu is its only writable member.
        /// </summary>
        public class GetRowHeaderContextMenuEventArgs : EventArgs
        {
            private SytarexContextMenu contextMenu;
            private object dataContext;

            public SytarexContextMenu ContextMenu { get => contextMenu; set => contextMenu = value; }
            public object DataContext => dataContext;

            public GetRowHeaderContextMenuEventArgs(object dataContext)
            {
                this.dataContext = dataContext;
            }
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Rebinds tooltips on the row header under the pointer at every mouse move, but only while
        /// a special tooltip path is set. The bindings use a path only, so their source is the
        /// header's DataContext, which is the row item. Moves over cells or column headers change
        /// nothing.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (string.IsNullOrEmpty(specialToolTipProperty))
            {
                return;
            }

            System.Windows.DependencyObject dep = (System.Windows.DependencyObject)e.OriginalSource;
            if (dep is System.Windows.Controls.Primitives.Thumb)
            {
                return;
            }

            while (dep != null && !(dep is System.Windows.Controls.DataGridCell) &&
                    !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader) &&
                    !(dep is System.Windows.Controls.Primitives.DataGridRowHeader))
            {
                if (dep is System.Windows.Media.Visual)
                {
                    dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                }
                else
                {
                    dep = null;
                }
            }

            if (dep == null)
            {
                return;
            }

            if (dep is System.Windows.Controls.Primitives.DataGridRowHeader rowHeaderParam)
            {
                // While the header shows the Help cursor, the special tooltip binding is left as
                // it is and not set again.
                if (rowHeaderParam.Cursor != System.Windows.Input.Cursors.Help)
                {
                    rowHeaderParam.SetBinding(ElementPropertiesView.PropertiesToolTipProperty, specialToolTipProperty);
                }
                if (!string.IsNullOrEmpty(rowToolTipProperty))
                {
                    rowHeaderParam.SetBinding(System.Windows.Controls.ToolTipService.ToolTipProperty, rowToolTipProperty);
                }

            }
        }

        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Returns the live list, not a copy. Changes made by a caller are used by the next header
        /// click and the next CustomSortCommand execution.
        /// </summary>
        public List<System.ComponentModel.SortDescription> CurrentSortDescriptions
        {
            get { return currentSortDescriptions; }
        }

        /// <summary>
        /// Builds a new list from the given collection and keeps only entries with a non-empty
        /// PropertyName. An empty collection leaves an empty list, so the next plain header click
        /// starts a fresh single-column sort.
        /// </summary>
        public void SetCurrentSortDescriptions(System.ComponentModel.SortDescriptionCollection sortDescriptions)
        {
            currentSortDescriptions = new List<System.ComponentModel.SortDescription>();
            foreach (var sd in sortDescriptions)
            {
                if (!string.IsNullOrEmpty(sd.PropertyName))
                {
                    currentSortDescriptions.Add(sd);
                }
            }
        }

        /// <summary>
        /// Returns true only when a sort was issued. It does nothing when the grid is locked,
        /// CustomSortCommand is missing or CanExecute(null) is false, the header has no column, or
        /// the column's SortMemberPath is empty.
        /// </summary>
        private bool HandleClickColumnHeader(System.Windows.Controls.Primitives.DataGridColumnHeader ch)
        {
            if (IsLockUnLock)
            {
                return false;
            }

            // The selected row container is captured before the command runs, since sorting can
            // move the selected item. GetRow may scroll to create the container. Its Item is
            // scrolled back into view after the sort.
            System.Windows.Controls.DataGridRow row = null;
            if (SelectedIndex >= 0)
            {
                row = GetRow(SelectedIndex);
            }

            if (CustomSortCommand != null && CustomSortCommand.CanExecute(null))
            {
                var column = ch.Column;

                if (column == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(column.SortMemberPath))
                {
                    return false;
                }

                // Toggles the direction. An unsorted (null) or Descending column becomes
                // Ascending, and an Ascending column becomes Descending. Repeated clicks on a new
                // column therefore give Ascending, then Descending, then Ascending.
                System.ComponentModel.ListSortDirection sortDirect = ((column.SortDirection ?? System.ComponentModel.ListSortDirection.Descending) == System.ComponentModel.ListSortDirection.Descending) ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;

                // Any modifier state other than exactly Shift (including Shift+Ctrl) counts as a
                // plain click. The sort list is reset to this column alone, and every other
                // column's arrow is cleared.
                if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift)
                {
                    this.currentSortDescriptions.Clear();
                    foreach (var col in Columns)
                    {
                        col.SortDirection = null;
                    }

                    this.currentSortDescriptions.Add(new System.ComponentModel.SortDescription(column.SortMemberPath, sortDirect));
                    column.SortDirection = sortDirect;
                }
                else
                {
                    // Shift adds to the current sort. A sentinel with an empty PropertyName means
                    // the column is not listed yet. An existing entry is updated in place and
                    // keeps its priority, otherwise the column is appended last. For example,
                    // [Name Asc] plus a shift-click on unsorted Date gives [Name Asc, Date Asc],
                    // and a shift-click on Name then gives [Name Desc, Date Asc].
                    System.ComponentModel.SortDescription oldSortSD = new System.ComponentModel.SortDescription();
					oldSortSD.PropertyName = string.Empty;
					

                    for (int i = 0; i < this.currentSortDescriptions.Count; i++)
                    {
                        if (this.currentSortDescriptions[i].PropertyName == column.SortMemberPath)
                        {
                            oldSortSD = currentSortDescriptions[i];
                            this.currentSortDescriptions[i] = new System.ComponentModel.SortDescription(oldSortSD.PropertyName, sortDirect);
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(oldSortSD.PropertyName))
                    {
                        this.currentSortDescriptions.Add(new System.ComponentModel.SortDescription(column.SortMemberPath, sortDirect));
                    }

                    column.SortDirection = sortDirect;
                }

                // Raised before the command executes, with empty EventArgs. Handlers can inspect
                // CurrentSortDescriptions.
                if (OnCustomSort != null)
                {
                    OnCustomSort(this, new EventArgs());
                }

                // The grid does not reorder items itself. The command receives the live sort list
                // object.
                CustomSortCommand.Execute(this.currentSortDescriptions);

                // Uses the same deferred scroll as selection changes. A selection change arriving
                // within 100 ms replaces scrollTo, and the last value wins.
                if (row != null)
                {
                    scrollTo = row.Item;
                    StartScrollToView();
                }

                return true;

            }
            return false;
        }

        #region IsLockUnLock Routed Event

        /// <summary>
        /// Raised only by OnExecutedLockUnLock, bubbling from the grid. Setting IsLockUnLock
        /// directly or calling SetLockUnLock does not raise it.
        /// </summary>
        public event RoutedEventHandler IsLockUnLockChanged
        {
            add { AddHandler(IsLockUnLockEvent, value); }
            remove { RemoveHandler(IsLockUnLockEvent, value); }
        }

        public static readonly RoutedEvent IsLockUnLockEvent =
            EventManager.RegisterRoutedEvent("IsLockUnLockChanged", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(DataGrid));

        #endregion

        #region HasGrouping

        /// <summary>
        /// True adds a group style loaded from the control's theme dictionary when GroupStyle is
        /// empty. False removes the first group style.
        /// </summary>
        public bool HasGrouping
        {
            get { return (bool)GetValue(HasGroupingProperty); }
            set { SetValue(HasGroupingProperty, value); }
        }

        public static readonly DependencyProperty HasGroupingProperty =
            DependencyProperty.Register("HasGrouping", typeof(bool), typeof(DataGrid), new UIPropertyMetadata(false, new PropertyChangedCallback(OnHasGroupingChanged)));

        private static void OnHasGroupingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DataGrid).UpdateGrouping();
        }

        private void UpdateGrouping()
        {
            // The dictionary is loaded again each time grouping turns on while GroupStyle is
            // empty. HidesIfEmpty is set to false on the added style so empty groups stay visible.
            if (GroupStyle.Count == 0 && HasGrouping)
            {
                var dic = new ResourceDictionary
                {
                    Source = new Uri("pack://application:,,,/SYTAREX.UI.Controls;component/Themes/DataGrid.xaml", UriKind.RelativeOrAbsolute)
                };

                var dataGridHeaderStyle = dic["DataGridGrouping"] as GroupStyle;
                GroupStyle.Add(dataGridHeaderStyle);
                GroupStyle[0].HidesIfEmpty = false;
            }

            // Only index 0 is removed. Any further group styles remain, and the removed one need
            // not be the style added above.
            if (GroupStyle.Count > 0 && !HasGrouping)
            {
                GroupStyle.RemoveAt(0);
            }

        }

        #endregion

        #region Timer

        /// <summary>
        /// Created on demand by StartScrollToView and discarded after its first tick. scrollTo
        /// holds the item to show, written by both selection changes and sorting.
        /// </summary>
        private DispatcherTimer scrollToViewTimer = null;
        private object scrollTo = null;

        #endregion

        /// <summary>
        /// Columns are never generated from the items. IsLockUnLock starts from the shared static
        /// default. The delete handler is registered with handledEventsToo set to true, so it runs
        /// even when another handler already marked the preview handled.
        /// </summary>
        public DataGrid()
        {
            AutoGenerateColumns = false;
            IsLockUnLock = DefaultLockUnLock;
            this.AddHandler(System.Windows.Input.CommandManager.PreviewExecutedEvent, new System.Windows.Input.ExecutedRoutedEventHandler(DataGrid_OnPreviewExecuted), true);
        }

        /// <summary>
        /// Asks for confirmation before the built-in delete. Any answer other than Yes marks the
        /// command handled, which stops it before items are removed.
        /// </summary>
        private void DataGrid_OnPreviewExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (e.Command == System.Windows.Controls.DataGrid.DeleteCommand)
            {
                var res = TaskDialog.Show(Utils.GetWindow(this), SytarexDictionary.Delete, SytarexDictionary.ConfirmDeleteSelectedItem, string.Empty);
                if (res != SYTAREX.Common.TaskDialogResult.Yes)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A ComboBoxItem sits in the drop-down's own visual tree, which is not a descendant of the
        /// grid. The search therefore restarts from the ComboBox that templates the items'
        /// ItemsPresenter. Other elements are searched from themselves.
        /// </summary>
        private static DataGrid GetParentDatagrid(System.Windows.UIElement element)
        {
            System.Windows.UIElement ve;
            if (element is System.Windows.Controls.ComboBoxItem)
            {
                ve = FindParentControl<System.Windows.Controls.ItemsPresenter>(element as System.Windows.Controls.ComboBoxItem).TemplatedParent as System.Windows.Controls.ComboBox;
            }
            else
            {
                ve = element;
            }

            return FindParentControl<SYTAREX.UI.Controls.DataGrid>(ve);
        }

        /// <summary>
        /// Finds the nearest ancestor of the given type in the visual tree.
        /// </summary>
        /// <typeparam name="T">Type of the ancestor.</typeparam>
        /// <param name="outerDepObj">Element to start from.</param>
        /// <returns>The ancestor, or null when none is found.</returns>
        public static T FindParentControl<T>(System.Windows.DependencyObject outerDepObj) where T : System.Windows.DependencyObject
        {
            // The search starts at the parent, so outerDepObj itself never matches even when it is
            // of type T.
            System.Windows.DependencyObject dObjParent = System.Windows.Media.VisualTreeHelper.GetParent(outerDepObj);
            if (dObjParent == null)
            {
                return null;
            }

            if (dObjParent is T)
            {
                return dObjParent as T;
            }

            while ((dObjParent = System.Windows.Media.VisualTreeHelper.GetParent(dObjParent)) != null)
            {
                if (dObjParent is T)
                {
                    return dObjParent as T;
                }
            }

            return null;
        }

        private void DataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            foreach (var c in Columns)
            {
            }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old source to the new one. Sources
        /// that do not implement INotifyCollectionChanged are not watched. Dispose removes the
        /// subscription from the current source.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            var oldnotify = oldValue as INotifyCollectionChanged;
            if (oldnotify != null)
            {
                oldnotify.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.itemsSource_CollectionChanged);
            }

            var newNotify = newValue as INotifyCollectionChanged;
            if (newNotify != null)
            {
                newNotify.CollectionChanged += new NotifyCollectionChangedEventHandler(this.itemsSource_CollectionChanged);
            }
        }

        /// <summary>
        /// Any change to the source collection first commits a pending edit in the grid.
        /// </summary>
        private void itemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CommitEdit();
        }

        /// <summary>
        /// Preview runs before OnKeyDown and OnKeyUp, so LastKey already reports the current key
        /// while those handlers run.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            lastKey = e.Key;
        }

        /// <summary>
        /// When a key that EditKey accepts is pressed on a focused cell that is not being edited,
        /// editing starts and the key is pushed into the editor control, so the first keystroke is
        /// not lost. Focus is read again after BeginEdit because editing can move it into the
        /// editor.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            var fe = Keyboard.FocusedElement as UIElement;

            DataGridCell cell = fe as DataGridCell;

            // While a cell is being edited, focus is normally inside its editor, not on the
            // DataGridCell itself. This branch therefore handles only the key that starts editing.
            if (cell != null && e.IsDown && EditKey(e.Key))
            {
                BeginEdit();
                fe = Keyboard.FocusedElement as UIElement;

                UIElement feVisual = fe;
                if (fe != null)
                {
                    IrrDaysView td = null;
                    TimeSpinner ts = null;
                    Spinner spinner = null;
                    NumericTextBox nt = null;
                    QuantityField qf = null;

                    // If focus stayed on the cell after BeginEdit, only the listed column types
                    // are searched, downwards into the cell. Otherwise the search goes upwards
                    // from the newly focused element.
                    if (feVisual is DataGridCell)
                    {
                        // The editors of these columns are searched below the cell.
                        if (cell.Column is DataGridIrrgDaysColumn || cell.Column is DataGridQuantityColumn || cell.Column is DataGridSpinnerColumn)
                        {
                            // Descends through the first child at each level only. It stops at the
                            // first IrrDaysView, QuantityField, NumericTextBox, TimeSpinner or
                            // Spinner, or at an element with no children.
                            while (feVisual != null)
                            {
                                td = feVisual as IrrDaysView;
                                if (td != null)
                                {
                                    break;
                                }

                                qf = feVisual as QuantityField;
                                if (qf != null)
                                {
                                    break;
                                }

                                nt = feVisual as NumericTextBox;
                                if (nt != null)
                                {
                                    break;
                                }

                                ts = feVisual as TimeSpinner;
                                if (ts != null)
                                {
                                    break;
                                }

                                spinner = feVisual as Spinner;
                                if (spinner != null || VisualTreeHelper.GetChildrenCount(feVisual) == 0)
                                {
                                    break;
                                }

                                feVisual = VisualTreeHelper.GetChild(feVisual, 0) as UIElement;
                            }
                        }
                    }
                    else
                    {
                        // Climbs from the focused element to the nearest NumericTextBox,
                        // TimeSpinner, Spinner or QuantityField. This covers focus landing on an
                        // element inside one of these editors. The climb ends with nothing found
                        // at the tree root or at a parent that is not a UIElement.
                        while (feVisual != null)
                        {
                            if (feVisual is NumericTextBox)
                            {
                                nt = feVisual as NumericTextBox;
                                break;
                            }
                            else if (feVisual is TimeSpinner)
                            {
                                ts = feVisual as TimeSpinner;
                                break;
                            }
                            else if (feVisual is Spinner)
                            {
                                spinner = feVisual as Spinner;
                                break;
                            }
                            else if (feVisual is QuantityField)
                            {
                                qf = feVisual as QuantityField;
                                break;
                            }
                            else
                            {
                                feVisual = VisualTreeHelper.GetParent(feVisual) as UIElement;
                            }
                        }
                    }

                    // Each found editor receives the key through PushKey, and the event is marked
                    // handled so the base grid does not act on it again. QuantityField is the
                    // exception: the event stays unhandled and base.OnKeyDown still sees the key.
                    if (ts != null)
                    {
                        ts.PushKey(e.Key);
                        e.Handled = true;
                    }

                    if (spinner != null)
                    {
                        spinner.PushKey(e.Key);
                        e.Handled = true;
                    }

                    if (td != null)
                    {
                        td.PushKey(e.Key);
                        e.Handled = true;
                    }

                    // The whole current text is selected before the key is pushed.
                    if (nt != null)
                    {
                        nt.SelectAll();
                        nt.PushKey(e.Key);
                        e.Handled = true;
                    }

                    if (qf != null)
                    {
                        qf.PushKey(e.Key);
                    }
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Digits, numpad digits and letters return true. The listed modifier, navigation, Tab,
        /// Enter, Escape, Delete and Key.System (Alt combinations) return false. Every other key
        /// returns true, for example Space, Back, F2 or punctuation.
        /// </summary>
        private bool EditKey(Key key)
        {
            if (key >= Key.D0 && key <= Key.D9)
            {
                return true;
            }

            if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                return true;
            }

            if (key >= Key.A && key <= Key.Z)
            {
                return true;
            }

            if (key == Key.Escape || key == Key.Tab || key == Key.CapsLock || key == Key.LeftShift || key == Key.LeftCtrl || key == Key.LWin
                || key == Key.LeftAlt || key == Key.RightAlt || key == Key.RightCtrl || key == Key.RightShift || key == Key.Left || key == Key.Up
                || key == Key.Down || key == Key.Right || key == Key.Enter || key == Key.Delete || key == Key.System)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Depth-first search below myVisual for a TextBox, TimeSpinner or LookupCombo, written
        /// into ue. ue keeps its initial value when nothing matches. The break ends only the loop
        /// at the matching level, so a match in a later branch replaces one found earlier.
        /// </summary>
        private void EnumVisual(Visual myVisual, ref Visual ue)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
            {
                Visual childVisual = VisualTreeHelper.GetChild(myVisual, i) as Visual;
                if (childVisual is TextBox || childVisual is TimeSpinner || childVisual is LookupCombo)
                {
                    ue = childVisual;
                    break;
                }

                EnumVisual(childVisual, ref ue);
            }
        }

        /// <summary>
        /// F2 on a template-column cell starts editing and moves keyboard focus to the editor
        /// control found under the newly focused element. If none is found, ve stays the focused
        /// element and is focused again. base.OnKeyUp runs in every case.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            var fe = Keyboard.FocusedElement as UIElement;

            DataGridCell dgc = fe as DataGridCell;

            DataGridTemplateColumn dgtc = null;
            if (dgc != null)
            {
                dgtc = dgc.Column as DataGridTemplateColumn;
            }

            if (dgtc != null && e.Key == Key.F2)
            {
                BeginEdit();
                fe = Keyboard.FocusedElement as UIElement;

                Visual ve = fe;
                EnumVisual(fe, ref ve);

                Keyboard.Focus(ve as UIElement);

            }
            base.OnKeyUp(e);
        }

        public Key LastKey
        {
            get { return lastKey; }
        }

        /// <summary>
        /// Only selections that add exactly one item scroll. The scroll is deferred by the timer,
        /// so several changes within 100 ms scroll only to the last item.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            if (e.AddedItems.Count == 1)
            {
                scrollTo = e.AddedItems[0];
                StartScrollToView();
            }
        }

        /// <summary>
        /// Debounce. Stop followed by Start restarts the 100 ms interval, so each call postpones
        /// the scroll.
        /// </summary>
        private void StartScrollToView()
        {
            if (scrollToViewTimer == null)
            {
                scrollToViewTimer = new DispatcherTimer();
                scrollToViewTimer.Interval = TimeSpan.FromMilliseconds(100);
                scrollToViewTimer.Tick += new EventHandler(scrollToViewTimer_Tick);
            }

            scrollToViewTimer.Stop();
            scrollToViewTimer.Start();
        }

        /// <summary>
        /// The timer is unhooked and dropped on its first tick, so it fires once per
        /// StartScrollToView burst. DispatcherTimer ticks on the UI thread, so ScrollIntoView can
        /// be called directly.
        /// </summary>
        private void scrollToViewTimer_Tick(object sender, EventArgs e)
        {
            scrollToViewTimer.Tick -= new EventHandler(scrollToViewTimer_Tick);
            scrollToViewTimer.Stop();
            scrollToViewTimer = null;

            if (scrollTo != null)
            {
                ScrollIntoView(scrollTo);
                scrollTo = null;
            }
        }

        /// <summary>
        /// Resets lastKey so that after moving to another cell, LastKey reports only keys pressed
        /// there.
        /// </summary>
        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            lastKey = Key.None;
        }

        protected override void OnInitializingNewItem(InitializingNewItemEventArgs e)
        {
            base.OnInitializingNewItem(e);
        }

        #region IsList

        public bool IsList
        {
            get { return (bool)GetValue(IsListProperty); }
            set { SetValue(IsListProperty, value); }
        }

        public static readonly DependencyProperty IsListProperty =
            DependencyProperty.Register("IsList", typeof(bool), typeof(DataGrid), new UIPropertyMetadata(false));

        #endregion

        #region LockButtonCommand

        public System.Windows.Input.ICommand LockButtonCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(LockButtonCommandProperty); }
            set { SetValue(LockButtonCommandProperty, value); }
        }

        public static readonly DependencyProperty LockButtonCommandProperty =
            DependencyProperty.Register("LockButtonCommand", typeof(System.Windows.Input.ICommand), typeof(DataGrid), new UIPropertyMetadata(null));

        #endregion LockButtonCommand

        #region CanLockUnLock

        /// <summary>
        /// Decides whether the lock toggle command can execute, through OnCanLockUnLock. Defaults
        /// to true.
        /// </summary>
        public bool CanLockUnLock
        {
            get { return (bool)GetValue(CanLockUnLockProperty); }
            set { SetValue(CanLockUnLockProperty, value); }
        }

        public static readonly DependencyProperty CanLockUnLockProperty =
            DependencyProperty.Register("CanLockUnLock", typeof(bool), typeof(DataGrid), new UIPropertyMetadata(true));

        #endregion

        #region IsLockUnLock

        /// <summary>
        /// True means locked: column reordering is cancelled and header clicks do not sort.
        /// Defaults to true, and every change is copied into the static DefaultLockUnLock.
        /// </summary>
        public bool IsLockUnLock
        {
            get { return (bool)GetValue(IsLockUnLockProperty); }
            set { SetValue(IsLockUnLockProperty, value); }
        }

        public static readonly DependencyProperty IsLockUnLockProperty =
            DependencyProperty.Register("IsLockUnLock", typeof(bool), typeof(DataGrid), new UIPropertyMetadata(true, new PropertyChangedCallback(OnIsLockUnlockChanged)));

        private static void OnIsLockUnlockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writing the static here is what carries the lock state over to grids created later.
            if (e.NewValue is bool)
            {
                DefaultLockUnLock = (bool)e.NewValue;
            }
        }
        #endregion

        /// <summary>
        /// After a removal, headers of realized rows are renumbered at once, and CanUserAddRows is
        /// switched off and back on. After an addition, renumbering is deferred by a 100 ms
        /// System.Timers.Timer, so a burst of adds renumbers only once. Other actions change no
        /// headers.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                IEnumerable itemsSource = ItemsSource;
                if (itemsSource == null)
                {
                    return;
                }
                else
                {
                    // Walks ItemsSource and renumbers only rows that have containers. Virtualized
                    // items get their number in OnLoadingRow when realized. The new-item
                    // placeholder row shows "*".
                    foreach (object item in itemsSource)
                    {
                        DataGridRow row = ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                        if (row != null)
                        {
                            if (item == CollectionView.NewItemPlaceholder)
                            {
                                row.Header = "*";
                            }
                            else
                            {
                                row.Header = (row.GetIndex() + 1).ToString();
                            }
                        }
                    }
                }

                // Dispatcher.Invoke called on the UI thread runs the delegate immediately.
                // CanUserAddRows is therefore back to true before this method returns.
                if (CanUserAddRows)
                {
                    CanUserAddRows = false;
                    Dispatcher.Invoke(new Action(() =>
                    {
                        this.CanUserAddRows = true;
                    }));
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The lock keeps the null check and creation consistent with
                // reindexHeaderTimer_Elapsed, which clears the field on a pool thread. A timer is
                // created only when none is pending.
                lock (this)
                {
                    if (reindexHeaderTimer == null)
                    {
                        reindexHeaderTimer = new Timer(100);
                        reindexHeaderTimer.Elapsed += new ElapsedEventHandler(reindexHeaderTimer_Elapsed);
                        reindexHeaderTimer.Start();
                    }
                }
            }
        }

        #region Button lock/unlock

        /// <summary>
        /// Toggle from the scroll viewer template, found in OnApplyTemplate. Checked means
        /// unlocked.
        /// </summary>
        private ToggleButton lockUnLockButton;

        /// <summary>
        /// Does nothing until OnApplyTemplate has found the button. The button's checked state is
        /// the opposite of IsLockUnLock: SetLockUnLock(true) checks the button and sets
        /// IsLockUnLock to false. IsLockUnLockChanged is not raised.
        /// </summary>
        public void SetLockUnLock(bool lockUnLock)
        {
            if (lockUnLockButton != null)
            {
                lockUnLockButton.IsChecked = lockUnLock;
                this.IsLockUnLock = !lockUnLock;
            }
        }

        #endregion

        #region ReindexHeader

        /// <summary>
        /// Pending single-shot renumber timer, or null when none is pending. Created in
        /// OnItemsChanged and disposed in its own Elapsed handler.
        /// </summary>
        private System.Timers.Timer reindexHeaderTimer;

        /// <summary>
        /// Elapsed runs on a thread-pool thread. The timer is unhooked and disposed under the lock,
        /// so the next Add creates a fresh one. Renumbering is then marshalled synchronously to the
        /// UI thread, because headers belong to UI objects. Failures at each step are logged and
        /// not rethrown.
        /// </summary>
        private void reindexHeaderTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (this)
            {
                if (reindexHeaderTimer != null)
                {
                    try
                    {
                        reindexHeaderTimer.Elapsed -= new System.Timers.ElapsedEventHandler(reindexHeaderTimer_Elapsed);
                        reindexHeaderTimer.Close();
                        reindexHeaderTimer.Dispose();
                        reindexHeaderTimer = null;
                    }
                    catch (Exception ex)
                    {
                        SytarexLogging.MainLogDebugMessage(ex.ToString());
                    }
                }
            }

            try
            {
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    try
                    {
                        ReindexHeader();
                    }
                    catch (Exception ex)
                    {
                        SytarexLogging.MainLogErrorMessage(ex.ToString());
                    }
                }
                ));
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Gives every realized row its 1-based position as the header text and skips indices
        /// without a container. SelectedItem is read before the loop and written back after it.
        /// </summary>
        private void ReindexHeader()
        {
            object oldSelectItem = SelectedItem;
            int i = 0;

            while (true)
            {
                if (this.Items == null || i > this.Items.Count)
                {
                    break;
                }

                DataGridRow row = (DataGridRow)(this.ItemContainerGenerator.ContainerFromIndex(i));
                if (row == null)
                {
                    i++;
                    continue;
                }

                row.Header = (row.GetIndex() + 1).ToString();
                i++;
            }

            this.SelectedItem = oldSelectItem;
        }

        #endregion
        /// <summary>
        /// Runs for every row load, including recycled containers, so the header is always
        /// refreshed: "*" for the placeholder, otherwise index plus one. Items implementing
        /// IListHandler with UseSpecidicBackGround get a fixed background brush.
        /// </summary>
        protected override void OnLoadingRow(System.Windows.Controls.DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);

            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                e.Row.Header = "*";
            }
            else
            {
                e.Row.Header = (e.Row.GetIndex() + 1).ToString();
            }

            if (e.Row.Item is SYTAREX.Common.IListHandler iListHandler && iListHandler.UseSpecidicBackGround)
            {
                // The whole block runs only for a row not yet in rowBindingMap. A Background
                // binding, if present, is saved before being overridden. A row without a binding
                // gets the brush but no map entry.
                if (!rowBindingMap.ContainsKey(e.Row))
                {
                    var expression = e.Row.GetBindingExpression(BackgroundProperty);
                    if (expression != null)
                    {
                        BindingBase bindingBase = expression.ParentBinding;
                        rowBindingMap.Add(e.Row, bindingBase);
                    }

                    // Background is packed ARGB with alpha in bits 24-31, red in 16-23, green in
                    // 8-15 and blue in 0-7. For example, 0x80FF0000 gives A=128, R=255, G=0, B=0,
                    // a half-transparent red.
                    byte a = (byte)((iListHandler.Background & 0xFF000000) >> 24);
                    byte r = (byte)((iListHandler.Background & 0x00FF0000) >> 16);
                    byte g = (byte)((iListHandler.Background & 0x0000FF00) >> 8);
                    byte b = (byte)((iListHandler.Background & 0x000000FF) >> 0);
                    e.Row.Background = new SolidColorBrush(Color.FromArgb(a, r, g, b));
                }
            }
        }

        /// <summary>
        /// The header is cleared so a recycled container does not show a stale number. A saved
        /// Background binding is reapplied and replaces the fixed brush. The map entry itself
        /// remains.
        /// </summary>
        protected override void OnUnloadingRow(System.Windows.Controls.DataGridRowEventArgs e)
        {
            e.Row.Header = null;

            if (rowBindingMap.ContainsKey(e.Row))
            {
                var bindingBase = rowBindingMap[e.Row] as BindingBase;
                e.Row.SetBinding(BackgroundProperty, bindingBase);
            }

            base.OnUnloadingRow(e);
        }

        #region LockUnLock Command

        /// <summary>
        /// Gets or Sets the LockUnLockCommand property. 
        /// </summary>
        public System.Windows.Input.ICommand LockUnLockCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(LockUnLockCommandProperty); }
            set { SetValue(LockUnLockCommandProperty, value); }
        }

        /// <summary>
        /// LockUnLockCommand Dependency Property
        /// </summary>
        public static readonly DependencyProperty LockUnLockCommandProperty =
            DependencyProperty.Register("LockUnLockCommand", typeof(System.Windows.Input.ICommand), typeof(DataGrid), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets the command used to invoke the LockUnLock action.
        /// </summary>
        public static System.Windows.Input.RoutedUICommand LockUnLockUICommand
        {
            // Lock toggling travels as ApplicationCommands.SelectAll. The static constructor binds
            // this command at class level to OnExecutedLockUnLock and OnCanLockUnLock.
            get { return System.Windows.Input.ApplicationCommands.SelectAll; }
        }

        /// <summary>
        /// The default style key makes the theme style for this subclass apply. The class command
        /// binding covers every instance without per-instance registration.
        /// </summary>
        static DataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGrid), new FrameworkPropertyMetadata(typeof(DataGrid)));
            CommandManager.RegisterClassCommandBinding(typeof(DataGrid), new CommandBinding(LockUnLockUICommand, OnExecutedLockUnLock, OnCanLockUnLock));
        }

        /// <summary>
        /// CanExecute mirrors CanLockUnLock. Marking the query handled stops it from routing
        /// further.
        /// </summary>
        private static void OnCanLockUnLock(object sender, CanExecuteRoutedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            e.CanExecute = (bool)dataGrid.GetValue(CanLockUnLockProperty);
            e.Handled = true;
        }

        /// <summary>
        /// Flips IsLockUnLock, which also updates the shared static default through its callback,
        /// then raises the bubbling IsLockUnLockChanged event from this grid.
        /// </summary>
        private static void OnExecutedLockUnLock(object sender, ExecutedRoutedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;

            bool isLockUnLock = (bool)dataGrid.GetValue(IsLockUnLockProperty);
            dataGrid.IsLockUnLock = !isLockUnLock;

            dataGrid.RaiseEvent(new RoutedEventArgs(IsLockUnLockEvent));

            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// Commits the current row edit first, then focuses the first cell of the entity's row. A
        /// null entity, or one without a realized row, results only in the commit. If the row has
        /// no cells presenter yet, its template is applied and the entity is scrolled into view
        /// before the presenter is looked up again.
        /// </summary>
        public void Focus(object entity)
        {
            CommitEdit(DataGridEditingUnit.Row, true);

            if (entity == null)
            {
                return;
            }

            var row = ItemContainerGenerator.ContainerFromItem(entity) as DataGridRow;
            if (row == null)
            {
                return;
            }

            if (row != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
                if (presenter == null)
                {
                    row.ApplyTemplate();
                    ScrollIntoView(entity, Columns[0]);
                    presenter = GetVisualChild<DataGridCellsPresenter>(row);
                }

                if (presenter == null)
                {
                    return;
                }

                DataGridCell dgc = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(0);
                if (dgc != null)
                {
                    dgc.Focus();
                }
            }
        }

        /// <summary>
        /// Depth-first search in child order: each child and its subtree are checked before the
        /// next sibling. The parent itself is never tested. Returns the first match, or null when
        /// there is none.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }

                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        /// <summary>
        /// A null column moves focus to the next element after the grid. Otherwise it focuses the
        /// selected row's cell at the column's index in Columns and starts editing; nothing happens if
        /// there is no selection.
        /// </summary>
        public void Focus(System.Windows.Controls.DataGridColumn column)
        {
            if (column == null)
            {
                Focus();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                return;
            }

            int row = this.SelectedIndex;
            int col = Columns.IndexOf(column);

            if (row < 0)
            {
                return;
            }

            if (col < 0)
            {
                return;
            }

            // GetCell may scroll to realize both the row and the cell. Editing starts only when a
            // cell was obtained.
            DataGridCell cell = GetCell(row, col);
            if (cell == null)
            {
                return;
            }

            cell.Focus();

            this.BeginEdit();
        }

        /// <summary>
        /// Obtains the row through GetRow, which may scroll. The template is applied when the cells
        /// presenter is missing. If the cell at the column index has no container, the column is
        /// scrolled into view and the lookup repeated. The result can still be null.
        /// </summary>
        public DataGridCell GetCell(int row, int column)
        {
            DataGridRow rowContainer = GetRow(row);

            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    rowContainer.ApplyTemplate();
                    presenter = GetVisualChild<DataGridCellsPresenter>(rowContainer);
                }

                if (presenter == null)
                {
                    return null;
                }

                DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                if (cell == null)
                {
                    ScrollIntoView(rowContainer.Item, Columns[column]);
                    cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                }
                return cell;
            }
            return null;
        }

        #region For Accessibility
        /// <summary>
        /// Replaces the standard grid automation peer with the custom one defined below.
        /// </summary>
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new ControlSpecificCustomAutomationPeer(this);
        }
        #endregion

        /// <summary>
        /// Reports an empty name for the grid and wraps every item in
        /// CustomDummyItemAutomationPeer.
        /// </summary>
        public class ControlSpecificCustomAutomationPeer : ItemsControlAutomationPeer
        {
            public ControlSpecificCustomAutomationPeer(ItemsControl owner)
                : base(owner)
            {
            }

            protected override string GetNameCore()
            {
                return "";
            }

            protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
            {
                return new CustomDummyItemAutomationPeer(item, this);
            }
        }

        /// <summary>
        /// Exposes each item as a Text element named by the item's ToString, or an empty string for
        /// a null item or null text, with the class name "Dummy".
        /// </summary>
        public class CustomDummyItemAutomationPeer : ItemAutomationPeer
        {
            public CustomDummyItemAutomationPeer(object item, ItemsControlAutomationPeer itemsControlAutomationPeer)
                : base(item, itemsControlAutomationPeer)
            {
            }

            protected override string GetNameCore()
            {
                if (Item == null)
                {
                    return "";
                }
                else
                {
                    return Item.ToString() ?? "";
                }
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.Text;
            }

            protected override string GetClassNameCore()
            {
                return "Dummy";
            }
        }

        /// <summary>
        /// If the container is not realized and index is below Items.Count, the item is scrolled
        /// into view and the lookup repeated. Otherwise the result of the first lookup is returned,
        /// possibly null.
        /// </summary>
        public DataGridRow GetRow(int index)
        {
            DataGridRow row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null && Items.Count > index)
            {
                this.ScrollIntoView(Items[index]);
                row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        #region Horizontal Scroll bar

        // Overriden control template elements
        private ScrollBar horizontalScrollBar;
        /// <summary>
        /// Scroll viewer named DG_ScrollViewer in the control template, cached by OnApplyTemplate.
        /// </summary>
        private ScrollViewer scrollViewer;

        /// <summary>
        /// Applies the scroll viewer's own template first so its named parts can be found
        /// immediately. It then caches the horizontal scroll bar and the lock toggle from that
        /// template. The toggle is set to the opposite of the shared default, and IsLockUnLock is
        /// set to the default.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var scrollViewer = GetTemplateChild("DG_ScrollViewer") as ScrollViewer;
            this.scrollViewer = scrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ApplyTemplate();
                var horizontalScrollBar = scrollViewer.Template.FindName("PART_HorizontalScrollBar", scrollViewer) as ScrollBar;
                this.horizontalScrollBar = horizontalScrollBar;
            }

            var lockUnLockButton = scrollViewer.Template.FindName("PART_LockUnlockButton", scrollViewer) as ToggleButton;
            if (lockUnLockButton != null)
            {
                this.lockUnLockButton = lockUnLockButton;
            }

            // A button kept from an earlier template remains in use when the new template has
            // none, since the field is only overwritten with a non-null value.
            if (this.lockUnLockButton != null)
            {
                this.lockUnLockButton.IsChecked = !DefaultLockUnLock;
                IsLockUnLock = DefaultLockUnLock;
            }
        }

        public void SetHorizontalOffset(double offset)
        {
            var dataGridScrollViewer = this.scrollViewer;
            var scroll = horizontalScrollBar;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Must be called explicitly. It disposes every column that implements IDisposable and then
        /// empties Columns. It also unsubscribes from the current ItemsSource's CollectionChanged
        /// and clears the sort lists and the binding map. Clearing sortDescriptions empties the
        /// collection object the caller assigned through SortDescriptions.
        /// </summary>
        public void Dispose()
        {
            if (this.Columns != null)
            {
                foreach (DataGridColumn column in this.Columns)
                {
                    var item = column as IDisposable;
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }
                this.Columns.Clear();
            }

            var newNotify = this.ItemsSource as INotifyCollectionChanged;
            if (newNotify != null)
            {
                newNotify.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.itemsSource_CollectionChanged);
            }

            if (currentSortDescriptions != null)
            {
                currentSortDescriptions.Clear();
            }

            if (rowBindingMap != null)
            {
                rowBindingMap.Clear();
            }

            if (sortDescriptions != null)
            {
                sortDescriptions.Clear();
            }

            scrollTo = null;
        }

        #endregion
    }
}
