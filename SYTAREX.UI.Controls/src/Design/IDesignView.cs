/*
 * Declares contracts for user data attached to design view elements. Both contracts let a view
 * model be set, and the element contract adds entity type, lookup, filter and naming queries.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;

namespace SYTAREX.UI.Controls.Design
{
    public interface IBaseViewElementUserData
    {
        void SetViewModel(object viewModel);
    }

    /// <summary>
    /// GetAvailableItems returns a Task, so callers await it, while the other queries return their
    /// lists directly.
    /// </summary>
    public interface IBaseElementUserData
    {
        IccEntityType EntityType { get; set; }

        System.Threading.Tasks.Task<IList> GetAvailableItems();
        List<LookupData> GetAvailableFilterOptions();
        List<HirarchicalData> GetAvailableAdvFilterOptions();
        ICommand GetFilterItemsCommand();
        ICommand GetFilterGetItemsIdsCommand();
        String GetElementName(int elementId);
        /// <summary>
        /// Overload that names an element of an explicitly given entity type.
        /// </summary>
        String GetElementName(IccEntityType entityType, int elementId);
        ILookupData GetCurrentSelectedElement();

        void SetViewModel(object viewModel);
        object GetViewModel();
        IccEntityType GetViewElementType();
        int GetElementId();
        int ElementGroup { get; set; }
    }
}
