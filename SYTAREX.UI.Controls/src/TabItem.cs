/*
 * Tab item with two behaviours. When it is hidden while selected in a TabControl parent, selection
 * moves to the nearest visible tab, searching leftward first and then rightward. Any UIElement
 * content that is not already an AdornerDecorator is wrapped in one, which gives adorners on that
 * content a layer inside the tab.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SYTAREX.UI.Controls
{
    public class TabItem : System.Windows.Controls.TabItem
    {
        public TabItem() : base()
        {
            IsVisibleChanged += TabItem_IsVisibleChanged;
        }

        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to hidden matters; becoming visible leaves the selection as it is.
            if(!(bool)e.NewValue)
            {
                var tc = Parent as System.Windows.Controls.TabControl;
                if(tc!=null && tc.SelectedItem==this)
                {
                    bool handled = false;
                    int i = tc.SelectedIndex;
                    // Example: with tabs 0 to 3, tab 2 selected and hidden, and tab 1 hidden, tab
                    // 0 is chosen. If no earlier tab is visible, the later tabs are tried; if none
                    // is visible at all, the selection stays put.
                    for (int j=i-1;j>=0;j--)
                    {
                        var item = tc.Items[j] as System.Windows.Controls.TabItem;
                        if(item!=null && item.IsVisible)
                        {
                            tc.SelectedIndex = j;
                            handled = true;
                            break;

                        }
                    }
                    if(!handled)
                    {
                        for (int j = i+1; j <tc.Items.Count; j++)
                        {
                            var item = tc.Items[j] as System.Windows.Controls.TabItem;
                            if (item != null && item.IsVisible)
                            {
                                tc.SelectedIndex = j;
                                handled = true;
                                break;

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static Ctor.
        /// </summary>
        static TabItem()
        {
          FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TabItem), new FrameworkPropertyMetadata(typeof(TabItem)));
        }
       
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            var ad = newContent as AdornerDecorator;
            if (ad != null)
                return;
            ad = new AdornerDecorator();
            var child = newContent as UIElement;
            if (child == null)
                return;
            // Content is cleared before the child is reparented because an element cannot have two
            // logical parents. Setting Content again re-enters this method, which then returns at
            // the decorator check.
            this.Content = null;
            ad.Child= child;
            this.Content = ad;
        }
    }
}
