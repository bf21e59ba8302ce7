/*
 * Pairs a list of lookup items with an integer FilterBy value.
 */
using System.Collections.Generic;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    public class FilterItemsHelper<T> where T : ILookupData
    {
        public int FilterBy { get; set; }
        public List<T> Items { get; set; }
    }
}
