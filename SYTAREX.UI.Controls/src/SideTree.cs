using System;
using System.Collections.Generic;
using System.Linq;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Tree over a flat list of TreeDataItem nodes: the roots are the nodes whose ParentID is
    /// Guid.Empty, and TreeViewItemConverter asks GetTreeItems for the children of each node.
    /// </summary>
    public class SideTree : System.Windows.Controls.TreeView
    {
        private List<TreeDataItem> treeItems = new List<TreeDataItem>();

        /// <summary>
        /// Replaces the nodes and shows the roots.
        /// </summary>
        public void SetTreeItems(IEnumerable<TreeDataItem> items)
        {
            treeItems = items == null ? new List<TreeDataItem>() : items.ToList();
            ItemsSource = GetTreeItems(Guid.Empty);
        }

        public List<TreeDataItem> GetTreeItems(Guid parentId)
        {
            return treeItems.Where(i => i.ParentID == parentId).ToList();
        }
    }
}
