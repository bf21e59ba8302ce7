using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// List box that, as a LookupCombo drop-down, also tells when an item was clicked
    /// (ListBoxItemClicked), even when the click leaves the selection as it was, so the drop-down
    /// can close on it.
    /// </summary>
    public class ListBox : System.Windows.Controls.ListBox
    {
        public delegate void ListBoxItemClickedEventHandler(object sender, ListBoxItemClickedEventArgs e);

        public class ListBoxItemClickedEventArgs : EventArgs
        {
            public ListBoxItemClickedEventArgs(object item)
            {
                Item = item;
            }

            public object Item { get; private set; }
        }

        public event ListBoxItemClickedEventHandler ListBoxItemClicked;

        /// <summary>
        /// Set when the list is the drop-down of a LookupCombo; only then are clicks reported.
        /// </summary>
        public bool InLookupCombo { get; set; }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (!InLookupCombo)
                return;
            var element = e.OriginalSource as DependencyObject;
            while (element != null && !(element is System.Windows.Controls.ListBoxItem) && element != this)
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            var container = element as System.Windows.Controls.ListBoxItem;
            if (container != null)
                ListBoxItemClicked?.Invoke(this, new ListBoxItemClickedEventArgs(ItemContainerGenerator.ItemFromContainer(container)));
        }
    }
}
