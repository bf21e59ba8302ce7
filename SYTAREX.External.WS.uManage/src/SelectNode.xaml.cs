/*
 * Shows a modal tree of named nodes built from nested TreeItemData dictionaries, and returns the
 * chosen node as the path of names from the root, joined by '..'. SetNodes fills the tree and must
 * run before SetNode, which expands and selects the item named by such a path. OK rebuilds the
 * path from the selection into SelectedItem; Cancel sets it to null.
 */
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.External.WS.uManage
{
    /// <summary>
    /// Interaction logic for SelectNode.xaml
    /// </summary>
    public partial class SelectNode : Window
    {
        public SelectNode()
        {
            // Centering relies on an Owner, which EditFlags assigns before ShowDialog.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.WindowStyle = WindowStyle.ToolWindow;
            this.ShowInTaskbar = false;
            InitializeComponent();
        }

        public void SetNode(string nodeKey)
        {
            if (string.IsNullOrWhiteSpace(nodeKey))
                return;
            
            // 'A..B..C' splits into A, B and C; empty pieces from doubled separators are dropped.
            var nodeKeys = nodeKey.Split(new string[] { ".." }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // Only the first root whose Name equals the first key is opened, and the method
            // returns after it whether or not deeper keys match.
            foreach (TreeViewItem tvi in tv.Items)
            {
                var tid = tvi.Tag as TreeItemData;
                if (tid.Name == nodeKeys[0])
                {
                    tvi.IsExpanded = true;
                    tvi.Focus();
                    tvi.IsSelected = true;
                    foreach (TreeViewItem tvichild in tvi.Items)
                    {
                        // Each child is tried with the remaining keys; every matching level is
                        // expanded and selected in turn, so a deeper match takes the selection
                        // over from its parent.
                        if (SetNode(tvichild, nodeKeys.Skip(1).ToList()))
                        {
                            return;
                        }
                    }

                    return;
                }
            }
        }
        bool SetNode(TreeViewItem tvi, List<string> nodeKeys)
        {
            // No keys left means the path is exhausted, so this item is not matched.
            if (nodeKeys == null || nodeKeys.Count == 0)
                return false;
            var tid = tvi.Tag as TreeItemData;
            if (tid.Name == nodeKeys[0])
            {
                tvi.IsExpanded = true;
                tvi.Focus();
                tvi.IsSelected = true;
                foreach (TreeViewItem tvichild in tvi.Items)
                {
                    if (SetNode(tvichild, nodeKeys.Skip(1).ToList()))
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        public void SetNodes(Dictionary<string, TreeItemData> nodes)
        {
            // Rebuilds the tree from scratch; roots follow the dictionary's enumeration order, and
            // each item keeps its TreeItemData in Tag for matching and path building.
            this.tv.Items.Clear();
            foreach (var key in nodes.Keys)
            {
                var node = nodes[key];
                var child = new TreeViewItem();
                child.Header = node.Name;
                child.Tag = node;
                if (node.Map != null)
                {
                    FillItems(child, node.Map);
                }
                this.tv.Items.Add(child);
            }

        }

        /// <summary>
        /// Recursively adds one TreeViewItem per entry, descending into each non-null Map.
        /// </summary>
        private void FillItems(TreeViewItem tvi, Dictionary<string, TreeItemData> map)
        {
            if (map == null || map.Count == 0)
                return;
            foreach (var key in map.Keys)
            {
                var node = map[key];
                var child = new TreeViewItem();
                child.Header = node.Name;
                child.Tag = node;
                if (node.Map != null)
                {
                    FillItems(child, node.Map);
                }
                tvi.Items.Add(child);
            }
        }

        public string SelectedItem { get; private set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var sel = this.tv.SelectedItem as TreeViewItem;
            string key = string.Empty;
            // Walks up from the selection, prepending each name: with C under B under A the key
            // grows from C to B..C to A..B..C. A root's Parent is the TreeView, so the cast yields
            // null and ends the loop; with no selection the key stays empty.
            while (sel != null)
            {
                var node = sel.Tag as TreeItemData;
                if (!string.IsNullOrEmpty(key))
                {
                    key = ".." + key;
                }
                key = node.Name + key;
                sel = sel.Parent as TreeViewItem;
            }

            this.SelectedItem = key;
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.SelectedItem = null;
            this.DialogResult = false;
            this.Close();
        }

        
    }

    /// <summary>
    /// Node data for the tree: Name is both the header and the path segment, and Map holds the
    /// children keyed by string.
    /// </summary>
    public class TreeItemData
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }
        public Dictionary<string, TreeItemData> Map { get; set; }
    }
}
