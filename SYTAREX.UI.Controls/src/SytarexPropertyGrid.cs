/*
 * Wraps the Windows Forms PropertyGrid, hosted in a WindowsFormsHost from the control template, as
 * a WPF control. SelectedObject and SelectedObjects are passed on to the hosted grid only after
 * OnApplyTemplate has found it; changes made earlier are skipped and replayed there. Whenever the
 * user selects a different property, the values of that property are captured across all selected
 * objects by reflection. Each edit raises ValueChanged with that captured list and the new value,
 * then captures again. A selected object that implements INotifyPropertyChanged makes the grid
 * refresh whenever it reports a change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PropertySort = System.Windows.Controls.PropertySort;

namespace SYTAREX.UI.Controls
{
    public class SytarexPropertyGrid : System.Windows.Controls.Control
    {
        #region Dependency Properties

        public static readonly DependencyProperty PropertySortProperty;
        public PropertySort PropertySort
        {
            get { return (PropertySort)GetValue(PropertySortProperty); }
            set { SetValue(PropertySortProperty, value); }
        }
        private static void OnPropertySortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bf = d as SytarexPropertyGrid;
            var pg = bf._propertyGrid;

            if (pg == null)
            {
                return;
            }
        }


        #region ValueChanged

        /// <summary>
        /// Carries the edited property name, the values captured before the edit (one per selected
        /// object whose property could be read) and the new value.
        /// </summary>
        public class ValueChangedEventArgs : EventArgs
        {
            private string propertyName;
            private List<object> oldValues;
            private object oldValue;
            private object newValue;

            public string PropertyName
            {
                get { return propertyName; }
                private set { propertyName = value; }
            }

            public List<object> OldValues
            {
                get { return oldValues; }
                private set { oldValues = value; }
            }

            public object OldValue
            {
                get { return oldValue; }
                private set { oldValue = value; }
            }

            public object NewValue
            {
                get { return newValue; }
                private set { newValue = value; }
            }

            public ValueChangedEventArgs(string propertyName
                , List<object> oldValues
                , object newValue)
            {
                this.propertyName = propertyName;
                this.oldValues = oldValues;
                this.newValue = newValue;
            }
        }

        private DateTime lastRefresh = DateTime.MinValue;
        /// <summary>
        /// Raised from _propertyGrid_PropertyValueChanged only while a captured list of old values
        /// exists.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;
        #endregion ValueChanged

        /// <summary>
        /// Identifies the SelectedObjects dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectsProperty =
         DependencyProperty.Register("SelectedObjects",
         typeof(List<object>), typeof(SytarexPropertyGrid),
         new UIPropertyMetadata(null, OnSelectedObjectsChanged));

        /// <summary>
        /// Gets or sets the multiple selected object the user interface (UI) will display properties for. Coupled to the PropertyGrid.SelectedObjects. If SelectedObjects.Count() = 0 PropertyGrid.SelectedObjects is set to null.
        /// </summary>
        public List<object> SelectedObjects
        {
            get { return (List<object>)GetValue(SelectedObjectsProperty); }
            set { SetValue(SelectedObjectsProperty, value); }
        }

        /// <summary>
        /// Identifies the SelectedObject dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectProperty =
         DependencyProperty.Register("SelectedObject",
         typeof(object), typeof(SytarexPropertyGrid),
         new PropertyMetadata(false, OnSelectedObject));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }
        private static void OnSelectedObject(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pg = d as SytarexPropertyGrid;
            pg.HandleSelectedObjectChanged();
        }

        /// <summary>
        /// Unsubscribes from the previous object before swapping, so only the current object can
        /// trigger refreshes.
        /// </summary>
        private void HandleSelectedObjectChanged()
        {
            // Before the template is applied there is no hosted grid; OnApplyTemplate applies
            // SelectedObject once the grid exists.
            if (this.PropertyGrid == null)
            {
                return;
            }

            if (this.PropertyGrid.SelectedObject is INotifyPropertyChanged currObj)
            {
                currObj.PropertyChanged -= (selectedObject_PropertyChanged);
            }

            this.PropertyGrid.SelectedObject = this.SelectedObject;

            if (this.PropertyGrid.SelectedObject is INotifyPropertyChanged newObj)
            {
                newObj.PropertyChanged += (selectedObject_PropertyChanged);
            }
        }

        /// <summary>
        /// Refreshes the whole grid, so values changed in code rather than through the grid are
        /// shown.
        /// </summary>
        private void selectedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyGrid.Refresh();
        }
        /// <summary>
        /// The list is copied into an array, so adding to or removing from the same List instance
        /// later does not reach the grid until the property is assigned again.
        /// </summary>
        private static void OnSelectedObjectsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pg = (SytarexPropertyGrid)d;

            if (pg.PropertyGrid == null)
            {
                return;
            }

            if (pg.SelectedObjects != null)
            {
                pg.PropertyGrid.SelectedObjects = pg.SelectedObjects.ToArray();
            }
            else
            {
                pg.PropertyGrid.SelectedObjects = null;
            }
        }

        #endregion Dependency Properties

        private PropertyGrid _propertyGrid;

        /// <summary>
        /// Looks up the template part named "host" and, through it, the grid named "propertyGrid1".
        /// It hides the toolbar and attaches the edit and selection handlers before replaying any
        /// selection made earlier.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.GetTemplateChild("host") is WindowsFormsHost host)
            {
                _propertyGrid = host.FindName("propertyGrid1") as PropertyGrid;
                _propertyGrid.ToolbarVisible = false;

                _propertyGrid.PropertyValueChanged += (_propertyGrid_PropertyValueChanged);
                _propertyGrid.SelectedGridItemChanged += (_propertyGrid_SelectedGridItemChanged);

                // Pushes SelectedObject only when it was actually set, so the registered default
                // of false is never handed to the grid.
                if (DependencyPropertyHelper.GetValueSource(this, SelectedObjectProperty).BaseValueSource != BaseValueSource.Default)
                    HandleSelectedObjectChanged();
                // The handler reads SelectedObjects from the control rather than from the event
                // args, so empty args are enough here.
                if (this.SelectedObjects != null)
                    OnSelectedObjectsChanged(this, new DependencyPropertyChangedEventArgs());
            }
        }
        // https://stackoverflow.com/questions/1886271/determing-textbox-property-name-that-has-been-updated-on-propertyvaluechanged
        private GridItem GetRootReferenceGridItem(GridItem gridItem)
        {
            // If the item's owning component is a reference type, the item is its own root.
            // Otherwise, for example for X inside a Point-typed Location property, the loop climbs
            // to Location, whose owning component is a class, and returns it.
            GridItem rootGridItem = gridItem;

            if (rootGridItem.PropertyDescriptor.ComponentType.IsValueType == false)
                return rootGridItem;

            // Stops before the topmost item, so the search never climbs past the second level of
            // the tree.
            while (gridItem.Parent.Parent != null)
            {
                gridItem = gridItem.Parent;
                if (gridItem.PropertyDescriptor != null && gridItem.PropertyDescriptor.ComponentType.IsValueType == false)
                {
                    rootGridItem = gridItem;
                    break;
                }
            }

            return rootGridItem;
        }

        List<object> oldValues = null;
        /// <summary>
        /// Builds the chain of property names from the root reference item upward, for example
        /// ["Settings", "Location"]. For each selected object it follows every name but the last by
        /// reflection, then reads the last one. Objects where a step yields null or the property is
        /// missing are skipped, so the list can be shorter than the selection. A selection that is
        /// not a property sets the list to null.
        /// </summary>
        private void SetOldValues()
        {
            var gridItem = _propertyGrid.SelectedGridItem;
            if(gridItem != null &&  gridItem.GridItemType == GridItemType.Property)
            {
                gridItem = GetRootReferenceGridItem(gridItem);

                var path = new List<string>();
                // Inserting at index 0 while walking up through the parents keeps the names
                // ordered from outermost to innermost.
                for (var item = gridItem; item != null && item.GridItemType == GridItemType.Property && item.PropertyDescriptor != null; item = item.Parent)
                    path.Insert(0, item.PropertyDescriptor.Name);

                oldValues = new List<object>();
                for (int sIndex = 0; sIndex < _propertyGrid.SelectedObjects.Length; sIndex++)
                {
                    var selected = _propertyGrid.SelectedObjects[sIndex];
                    for (int p = 0; selected != null && p < path.Count - 1; p++)
                        selected = selected.GetType().GetProperty(path[p])?.GetValue(selected, null);
                    if (selected == null)
                        continue;
                    var pInfo = selected.GetType().GetProperty(gridItem.PropertyDescriptor.Name);
                    if (pInfo != null)
                    {
                        object value = pInfo.GetValue(selected, null);
                        oldValues.Add(value);
                    }
                }
            }
            else
                oldValues = null;
        }
        /// <summary>
        /// Remembers the descriptor that the current captured list belongs to, so that list is
        /// replaced only when the selection moves to a different property.
        /// </summary>
        PropertyDescriptor lastProperty = null;
        private void _propertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            if (e.NewSelection == null)
            {
                oldValues = null;
                lastProperty = null;
                return;
            }
            // Reselecting the same descriptor keeps the current snapshot, which is refreshed after
            // each edit of that property.
            if (lastProperty == null 
                    || e.NewSelection.PropertyDescriptor != lastProperty)
            {
                // Items without a descriptor, such as category rows, leave nothing to capture.
                if(e.NewSelection.PropertyDescriptor == null)
                {
                    lastProperty = null;
                    oldValues = null;
                    return;
                }
                SetOldValues();
                lastProperty = e.NewSelection.PropertyDescriptor;
            }
        }

        /// <summary>
        /// With no subscribers it returns at once, and no new capture is taken. The reported name
        /// comes from the edited item, while the old values were read at its root reference item.
        /// Editing X inside Location therefore reports "X" with the old Location values and the new
        /// X value.
        /// </summary>
        private void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (ValueChanged == null)
                return;

            var changedItem = e.ChangedItem;

            if (changedItem == null
                || changedItem.PropertyDescriptor == null
                || string.IsNullOrWhiteSpace(changedItem.PropertyDescriptor.Name))
            {
                return;
            }

            string propertyName = changedItem.PropertyDescriptor.Name;

            if (oldValues != null)
            {
                // The snapshot is recaptured after each edit, so the next edit reports the values
                // from just before it.
                ValueChanged(this, new ValueChangedEventArgs(propertyName, oldValues, e.ChangedItem.Value));
                SetOldValues();
            }
        }

        #region Types and Style Classes

        /// <summary>
        /// Null until OnApplyTemplate has found the hosted grid.
        /// </summary>
        public PropertyGrid PropertyGrid
        {
            get { return _propertyGrid; }
        }
        #endregion Types and Style Classes

        /// <summary>
        /// Registers PropertySort with a default of CategorizedAlphabetical and points
        /// DefaultStyleKey at this type, so the theme style that holds the "host" part is found.
        /// </summary>
        static SytarexPropertyGrid()
        {
            PropertySortProperty = DependencyProperty.Register("PropertySort",
                typeof(PropertySort), typeof(SytarexPropertyGrid),
                new UIPropertyMetadata(PropertySort.CategorizedAlphabetical, OnPropertySortChanged));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SytarexPropertyGrid), new FrameworkPropertyMetadata(typeof(SytarexPropertyGrid)));
        }
    }
}
