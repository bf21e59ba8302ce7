/*
 * Keys for the shared toolbar, tab, grid and item-view elements, registered by
 * ViewModelPresentation under "ViewElement." plus the member name.
 */
namespace SYTAREX.UI.Application.Foundation
{
    public enum ViewElement
    {
        ToolBar = 1,
        ToolbarSeperator = 5,
        ToolBar_Copy,
        ToolBar_Cut,
        ToolBar_Paste,
        ToolBar_Add = 10,
        ToolBar_Delete,
        ToolBar_Save,
        ToolBar_Revert,

        TabControl = 30,

        DataGrid = 50,
        ItemView = 100
        
    }
}
