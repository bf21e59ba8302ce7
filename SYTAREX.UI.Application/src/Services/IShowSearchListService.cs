using SYTAREX.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SYTAREX.UI.Application.Services
{
    public interface IShowSearchListService
    {
        /// <summary>
        /// The caller fills AvailableItems before calling Show, then reads SelectedItem or
        /// SelectedId after a confirmed result.
        /// </summary>
        IList AvailableItems { get; set; }

        ILookupData SelectedItem { get; set; }

        /// <summary>
        /// Shows the view
        /// </summary>
        /// <param name="parent"></param>
        /// <returns>True if the input was confirmed, false if the user has cancelled</returns>
        bool Show(Object parent);

        String Title { get; set; }

         int SelectedId { get; set; }
    }
}
