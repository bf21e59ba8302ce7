// Stand-in for WpfPropertyGrid, the WPF property grid (not served here), as the SYTAREX designer
// customised it: edits report the values the selected form elements held before them. A plain
// grid of name and text rows over the selected objects' browsable properties. It is compiled
// into SYTAREX.UI.Controls (its events carry that assembly's BaseUserFormData, and the
// library's PropertySort already lives there), so it has no project of its own.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SYTAREX.UI.Controls.Design;

namespace System.Windows.Controls
{
    public class WpfPropertyGrid : Grid
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(WpfPropertyGrid),
            new PropertyMetadata(null, (d, e) => ((WpfPropertyGrid)d).SelectedObjects = e.NewValue == null ? null : new[] { e.NewValue }));

        private readonly StackPanel rows = new StackPanel();
        private object[] selectedObjects;

        public WpfPropertyGrid()
        {
            Children.Add(new ScrollViewer { Content = rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
        }

        /// <summary>
        /// Raised after an edit, with the edited property, the values each selected form element
        /// held before it and the new value.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public class ValueChangedEventArgs : EventArgs
        {
            public ValueChangedEventArgs(string propertyName, List<KeyValuePair<BaseUserFormData, object>> oldValues, object newValue)
            {
                PropertyName = propertyName;
                OldValues = oldValues;
                NewValue = newValue;
            }

            public string PropertyName { get; private set; }

            public List<KeyValuePair<BaseUserFormData, object>> OldValues { get; private set; }

            public object NewValue { get; private set; }
        }

        public PropertySort PropertySort { get; set; } = PropertySort.CategorizedAlphabetical;

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public object[] SelectedObjects
        {
            get { return selectedObjects; }
            set
            {
                selectedObjects = value == null || value.Length == 0 ? null : value;
                BuildRows();
            }
        }

        /// <summary>
        /// The object whose properties the rows show: the first selected one.
        /// </summary>
        public object SelectedItem
        {
            get { return selectedObjects == null ? null : selectedObjects[0]; }
        }

        /// <summary>
        /// Writes a value (text is converted by the property's converter) to every selected object
        /// and raises ValueChanged.
        /// </summary>
        public void SetPropertyValue(string propertyName, object value)
        {
            if (SelectedItem == null)
                return;
            var descriptor = TypeDescriptor.GetProperties(SelectedItem)[propertyName];
            if (descriptor == null || descriptor.IsReadOnly)
                return;
            if (value is string text && descriptor.PropertyType != typeof(string))
                value = descriptor.Converter.ConvertFromString(null, Globalization.CultureInfo.CurrentCulture, text);

            var oldValues = new List<KeyValuePair<BaseUserFormData, object>>();
            foreach (var item in selectedObjects)
            {
                var itemDescriptor = TypeDescriptor.GetProperties(item)[propertyName];
                if (itemDescriptor == null)
                    continue;
                if (item is BaseUserFormData element)
                    oldValues.Add(new KeyValuePair<BaseUserFormData, object>(element, itemDescriptor.GetValue(item)));
                itemDescriptor.SetValue(item, value);
            }
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(propertyName, oldValues, value));
            RefreshGridProperties();
        }

        /// <summary>
        /// Shows the current value of one property again.
        /// </summary>
        public void InformPropertyChanged(string propertyName)
        {
            foreach (var box in rows.Children.OfType<DockPanel>().Select(p => p.Children[1]).OfType<TextBox>())
                if ((string)box.Tag == propertyName)
                    box.Text = ReadValue(propertyName);
        }

        /// <summary>
        /// Shows the current values of all properties again.
        /// </summary>
        public void RefreshGridProperties()
        {
            foreach (var box in rows.Children.OfType<DockPanel>().Select(p => p.Children[1]).OfType<TextBox>())
                box.Text = ReadValue((string)box.Tag);
        }

        private string ReadValue(string propertyName)
        {
            var descriptor = SelectedItem == null ? null : TypeDescriptor.GetProperties(SelectedItem)[propertyName];
            return descriptor == null ? string.Empty : descriptor.Converter.ConvertToString(null, Globalization.CultureInfo.CurrentCulture, descriptor.GetValue(SelectedItem));
        }

        private void BuildRows()
        {
            rows.Children.Clear();
            if (SelectedItem == null)
                return;
            IEnumerable<PropertyDescriptor> properties = TypeDescriptor.GetProperties(SelectedItem).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable);
            if (PropertySort == PropertySort.Categorized || PropertySort == PropertySort.CategorizedAlphabetical)
                properties = properties.OrderBy(p => p.Category);
            if (PropertySort == PropertySort.Alphabetical || PropertySort == PropertySort.CategorizedAlphabetical)
                properties = properties is IOrderedEnumerable<PropertyDescriptor> ordered ? ordered.ThenBy(p => p.DisplayName) : properties.OrderBy(p => p.DisplayName);
            foreach (var property in properties)
            {
                var label = new TextBlock { Text = property.DisplayName, Width = 120, ToolTip = property.Description };
                var box = new TextBox { Tag = property.Name, IsReadOnly = property.IsReadOnly, Text = ReadValue(property.Name) };
                box.LostKeyboardFocus += (s, e) => Commit((TextBox)s);
                box.KeyDown += (s, e) =>
                {
                    if (e.Key == Key.Enter)
                        Commit((TextBox)s);
                };
                var row = new DockPanel();
                row.Children.Add(label);
                row.Children.Add(box);
                rows.Children.Add(row);
            }
        }

        private void Commit(TextBox box)
        {
            if (box.IsReadOnly || box.Text == ReadValue((string)box.Tag))
                return;
            try
            {
                SetPropertyValue((string)box.Tag, box.Text);
            }
            catch (Exception)
            {
                // Text the property's converter cannot read leaves the value as it was.
                box.Text = ReadValue((string)box.Tag);
            }
        }
    }
}
