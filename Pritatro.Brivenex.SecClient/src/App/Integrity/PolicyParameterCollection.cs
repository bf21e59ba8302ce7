namespace App.Integrity
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using Pritatro.Brivenex.SecClient;

    /// <summary>
    /// A keyed collection of policy parameters
    /// </summary>
    internal sealed class PolicyParameterCollection: KeyedCollection<string, IPolicyParameter>
    {
        public PolicyParameterCollection() {}

        /// <summary>
        /// Items are keyed by name; adding a second parameter with the same name throws.
        /// </summary>
        protected override string GetKeyForItem(IPolicyParameter item)
        {
            return item.Name;
        }

        /// <summary>
        /// Add a range of values
        /// </summary>
        public void AddRange(IEnumerable<PolicyParameter> items)
        {
            // Items are added one by one, so a duplicate name stops the loop after the earlier
            // items were already added.
            foreach (var pdsp in items)
            {
                Add(pdsp);
            }
        }
    }
}
