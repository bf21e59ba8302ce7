/*
 * A TabItem that moves its parent TabControl's selection away when the item becomes hidden while
 * selected. It also wraps its content in an AdornerDecorator. On hiding, it scans left and then
 * right for the nearest visible TabItem and selects it. Content changes are intercepted so that
 * UIElement content becomes the child of a new AdornerDecorator, giving adorners on that content a
 * layer inside the tab.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;

namespace SYTAREX.UI.Controls
{
    public class SmallTabItem : TabItem
    {
        public SmallTabItem()
        {
            IsVisibleChanged += TabItem_IsVisibleChanged;
        }

        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isVisible = (bool)e.NewValue;

            if (isVisible == false)
            {
                // The check uses the logical Parent. The selection logic runs only when that
                // parent is a TabControl and this item is its SelectedItem.
                TabControl tc = this.Parent as TabControl;
                if (tc != null)
                {
                    if (tc.SelectedItem == this)
                    {
                        bool found = false;
                        // Captured before the loops so that both scans start from the hidden tab's
                        // position.
                        int selectedIndex = tc.SelectedIndex;

                        // first, look to the left of the current item
                        for (int i = selectedIndex - 1; i >= 0; i--)
                        {
                            // Entries that are not TabItem objects are skipped in both directions.
                            TabItem tci = tc.Items[i] as TabItem;
                            if (tci != null)
                            {
                                if (tci.IsVisible == true)
                                {
                                    // Example: tabs 0 to 3, tab 2 selected and then hidden. If tab
                                    // 1 is visible it is chosen. If tabs 0 and 1 are hidden too,
                                    // the right-hand scan tries tab 3.
                                    tc.SelectedIndex = i;
                                    found = true;
                                    break;
                                }
                            }
                        }

                        // nothing found to the left, so look to the right
                        if (!found)
                        {
                            // If no visible TabItem exists on either side, SelectedIndex is left
                            // unchanged.
                            for (int i = selectedIndex + 1; i < tc.Items.Count; i++)
                            {
                                TabItem tci = tc.Items[i] as TabItem;
                                if (tci != null)
                                {
                                    if (tci.IsVisible == true)
                                    {
                                        tc.SelectedIndex = i;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // This return stops the recursion. Setting Content to the new decorator re-enters this
            // override with an AdornerDecorator, which exits here.
            AdornerDecorator adorner = newContent as AdornerDecorator;
            if (adorner != null)
                return;

            adorner = new AdornerDecorator();
            UIElement uiElement = newContent as UIElement;
            // Content that is not a UIElement, such as a string or a data object, is left as it
            // is.
            if (uiElement == null)
                return;

            // Content is cleared first so the element is detached from the tab before it becomes
            // the decorator's child, because an element can have only one logical parent. The null
            // content re-enters this method and returns at the UIElement check.
            Content = null;
            adorner.Child = uiElement;
            Content = adorner;
        }

        static SmallTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallTabItem), new FrameworkPropertyMetadata(typeof(SmallTabItem)));
        }
    }
}
