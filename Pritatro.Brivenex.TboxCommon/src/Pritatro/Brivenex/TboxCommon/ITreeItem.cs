using System.Collections.Generic;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// an item in the Project tree
    /// </summary>
    public interface ITreeItem
    {
        /// <summary>
        /// Parent is the tree item that contains this item; Items holds this item's children.
        /// </summary>
        ITreeItem Parent { get; }
        IList<ITreeItem> Items { get; }
    }
}
