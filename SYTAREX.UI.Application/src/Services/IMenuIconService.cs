/*
 * Contract that returns icon image bytes for a menu item type.
 */
using SYTAREX.Application;

namespace SYTAREX.UI.Application.Services
{
    public interface IMenuIconService
    {   
        byte[] GetIconBytes(MenuItemType menuItemType);
    }
}
