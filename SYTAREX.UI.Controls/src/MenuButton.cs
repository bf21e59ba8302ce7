/*
 * Turns a toggle button into a drop-down menu button. A click checks the button and opens the
 * assigned context menu below it, and any closing of the menu unchecks it, so the checked state
 * follows whether the menu is open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// A button showing Text that drops down DropDownContextMenu under itself when clicked.
    /// </summary>
    public class MenuButton : ToggleButton
    {
        /// <summary>
        /// Setting Text copies the new value into Content, replacing any content set before.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(MenuButton),
            new UIPropertyMetadata(null, (d, e) => ((MenuButton)d).Content = e.NewValue));

        public static readonly DependencyProperty DropDownContextMenuProperty =
            DependencyProperty.Register("DropDownContextMenu", typeof(ContextMenu), typeof(MenuButton), new UIPropertyMetadata(null));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ContextMenu DropDownContextMenu
        {
            get { return (ContextMenu)GetValue(DropDownContextMenuProperty); }
            set { SetValue(DropDownContextMenuProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            var menu = DropDownContextMenu;
            if (menu == null)
            {
                // With no menu, the toggle that base.OnClick made is undone, so the button never
                // stays pressed.
                IsChecked = false;
                return;
            }
            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            // Removing before adding keeps a single handler however often the button is clicked.
            menu.Closed -= Menu_Closed;
            menu.Closed += Menu_Closed;
            // A click on an already checked button unchecks it in base.OnClick, so this line then
            // closes the open menu.
            menu.IsOpen = IsChecked == true;
        }

        private void Menu_Closed(object sender, RoutedEventArgs e)
        {
            IsChecked = false;
        }
    }
}
