/*
 * Describes tree nodes as flat records linked by ID and ParentID, and provides a converter that a
 * tree binding can use to fetch a node's children. The children come from SideTreeObj.GetTreeItems
 * for the node's ID.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class TreeDataItem
    {
        public Guid ID
        {
            get;
            set;
        }
        public Guid ParentID
        {
            get;
            set;
        }

        public string Header
        {
            get;
            set;
        }

        public string IconName
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a relative path from the icon name. For example, IconName "folder.png" gives
        /// "Images/folder.png", and a null name gives "Images/".
        /// </summary>
        public string Icon
        {
            get
            {
                return "Images/" + IconName;
            }
        }

        public SideTree SideTreeObj
        {
            get;
            set;
        }


        public TreeDataItem(SideTree sideTreeObj, Guid id, Guid parentId, string text, string iconName)
        {
            ID = id;
            ParentID = parentId;
            Header = text;
            IconName = iconName;
            SideTreeObj = sideTreeObj;
        }
    }

    public class TreeViewItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a TreeDataItem, null included, gives null. A TreeDataItem
            // whose SideTreeObj is null throws NullReferenceException.
            var treeData = value as TreeDataItem;
            if (treeData == null)
            {
                return null;
            }

            return treeData.SideTreeObj.GetTreeItems(treeData.ID);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Child lookup only flows one way, so this converter can serve only one-way bindings.
            throw new NotSupportedException();
        }
    }
}
