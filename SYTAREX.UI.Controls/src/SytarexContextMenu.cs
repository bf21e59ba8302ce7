/*
 * A ContextMenu type with static factory methods that build MenuItem objects for menus assembled
 * in code. The ItemsSource override only passes through to the base class. Separators made here
 * are ordinary MenuItems with a dashed header and a height of 5, not Separator controls.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYTAREX.UI.Controls
{
    public class SytarexContextMenu : ContextMenu
    {
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        public static MenuItem GetMenuSeparator()
        {
            // Because this is a MenuItem, styles that target MenuItem apply to it as well.
            return new MenuItem
            {
                Header = "-----",
                Height = 5
            };
        }

        public static MenuItem GetMenuItem(string header, ICommand command)
        {
            // Delegates to the full overload with no tooltip, image, assembly name or gesture
            // text, so the item gets only a header, a command and the minimum width.
            return GetMenuItem(header, command, null, null, null, null);
        }

        public static MenuItem GetMenuItem(string header, ICommand command, string toolTip, string image, string assemblyName, string gestureText)
        {
            var menuItem = new MenuItem();
            menuItem.Header = header;
            menuItem.Command = command;
            // An icon is added only for a non-blank image name. assemblyName is passed along with
            // it to Utils.GetBitmapImage.
            if (!string.IsNullOrWhiteSpace(image))      
                menuItem.Icon = new Image { Source = Utils.GetBitmapImage(image, assemblyName), Stretch = System.Windows.Media.Stretch.None };
            // InputGestureText only displays the shortcut beside the header; it does not register
            // a key binding.
            if (!string.IsNullOrWhiteSpace(gestureText))
                menuItem.InputGestureText = gestureText;
            // Each item built here gets a minimum width of 150, so short headers still produce a
            // menu of that width.
            menuItem.MinWidth = 150;
            return menuItem;
        }

        static SytarexContextMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytarexContextMenu), new FrameworkPropertyMetadata(typeof(SytarexContextMenu)));
        }
    }
}
