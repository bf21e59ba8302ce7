using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SYTAREX.Domain;

namespace TrackableEntities.Common
{
    /// <summary>
    /// Provides extension methods for trackable entity collections and items.
    /// </summary>
    [Serializable]
    public static class TrackableExtensions
    {
        /// <summary>
        /// Accept any changes and reset tracking state for tracking item object graph.
        /// </summary>
        /// <param name="item">Item to accept changes for.</param>
        public static void AcceptChanges(this ITrackable item)
        {
            // Initialize parent item
            AcceptChanges(item, null);
        }
        /// <summary>
        /// Accept any changes and reset tracking state for collection of tracking items' object graph.
        /// </summary>
        /// <param name="items">Items to accept changes for.</param>
        public static void AcceptChanges(this IEnumerable<ITrackable> items)
        {
            // Invoke on each item
            foreach (var item in items)
            {
                // Initialize parent item
                AcceptChanges(item, null);
            }
        }
        /// <summary>
        /// Walks the graph depth first, with parent as the item it came from so the back-reference
        /// is not revisited. Exclusion is by type, except that a collection child of the item's own
        /// type is skipped only when it is the parent itself.
        /// </summary>
        private static void AcceptChanges(this ITrackable item, ITrackable parent)
        {
            // Accept all related navigation properties
            var navProps = EntityTypeService.GetEntityNavigationProperties(item);
            foreach (var navProp in navProps)
            {
                // A null value fails both casts below and is skipped.
                var navValue = EntityTypeService.GetPropertyValue(item, navProp.Name);
                // Cast collections to IEnumerable<ITrackable>
                var nav1 = navValue as ITrackable;
                if (nav1 != null)
                {
                    // Exlude parent
                    if (parent == null || nav1.GetType() != parent.GetType())
                    {
                        // Accept changes recursively
                        AcceptChanges(nav1, item);
                    }
                }
                // A value that is both ITrackable and IList goes through both branches.
                var nav2 = navValue as IList;
                if (nav2 != null)
                {
                    // Iterates backwards so RemoveAt does not shift items not yet visited.
                    for (int i = nav2.Count - 1; i >= 0; i--)
                    {
                        var child = nav2[i] as ITrackable;
                        // Elements that are not ITrackable are left in place untouched.
                        if (child == null) continue;
                        // Exclude parent
                        if (parent == null || child.GetType() != parent.GetType()
                            || (child.GetType() == item.GetType() && !ReferenceEquals(child, parent)))
                        {
                            // Remove Deleted items from collection
                            if (child.TrackingState == TrackingState.Deleted)
                            {
                                // Deleted children are removed without recursing, so their own
                                // graphs are not reset.
                                nav2.RemoveAt(i);
                            }
                            else
                            {
                                // Accept changes recursively
                                AcceptChanges(child, item);
                            }
                        }
                    }
                }
            }
            // Reset state to unchanged
            item.TrackingState = TrackingState.Unchanged;
            // Clear modified properties
            item.ModifiedProperties = null;
            // Clear deleted references
            item.DeletedReferences = null;
            // The item itself is reset only after all its children have been handled.
            item.DeletedReferencesKey = null;
        }
    }
}
