/*
 * Defines an attached Image property for TabItemEx elements, with static accessors that read and
 * write it on the given tab.
 */
using System.Windows;
using System.Windows.Controls;


namespace SYTAREX.UI.Controls
{
    public static class TabItemExProperties
    {
        #region Public Methods
        public static Image GetTabItemImage(TabItemEx tabItem)
        {
            return (Image)tabItem.GetValue(TabItemExImageProperty);
        }

        public static void SetTabItemExImage(TabItemEx tabItem, Image value)
        {
            tabItem.SetValue(TabItemExImageProperty, value);
        }
        #endregion

        #region TabItemExImage

        /// <summary>
        /// Registered without metadata, so the value defaults to null and is not inherited by child
        /// elements.
        /// </summary>
        public static readonly DependencyProperty TabItemExImageProperty =
            DependencyProperty.RegisterAttached(
            "TabItemExImage", typeof(Image), typeof(TabItemExProperties));

        #endregion
    }
}
