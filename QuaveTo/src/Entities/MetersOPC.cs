using System;
using System.Collections.Generic;
using System.Linq;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.OPC.Helper;

namespace QuaveTo.Entities
{
    /// <summary>
    /// Branch listing every meter of one field unit. It has no leaves of its own, and each child is
    /// a MeterOPC.
    /// </summary>
    internal class MetersOPC : BaseBranch
    {
        #region Private Members
        /// <summary>
        /// Passed down unchanged to every MeterOPC child, so all meters sample through this field
        /// unit.
        /// </summary>
        private int fieldUnitId;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="fieldUnitId"></param>
        public MetersOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.GetSytarexItems()"/>
        /// <seealso cref="BaseBranch.GetSytarexItems()"/>
        /// </summary>
        /// <returns>Object lookup list.</returns>
        protected override List<SytarexItemData> GetSytarexItems()
        {
            // Returns null on a server error instead of an empty list, so the caller can tell a
            // failure apart from a field unit that has no meters.
            MeterDI_SAL sal = new MeterDI_SAL();
            List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> lookupList = sal.GetLookupSync(fieldUnitId);
            if (sal.ErrorCode != SytarexServerErrorCodes.NoError)
                return null;

            List<SytarexItemData> items = new List<SytarexItemData>();
            foreach(var item in lookupList)
            {
                // Only id, name and description are kept. The child meter reads the rest from the
                // server when its leaves load.
                items.Add(new SytarexItemData(item.Id, item.Name, item.Description));
            }
            return items;
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.CreateSubItemType(string)"/>
        /// <seealso cref="BaseBranch.CreateSubItemType(string)"/>
        /// </summary>
        /// <param name="branch">Name of the item to create</param>
        /// <returns>Created OPC item</returns>
        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }
        
        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.CreateChildBranch(SYTAREX.OPC.Helper.SytarexItemData)"/>
        /// <seealso cref="BaseBranch.CreateChildBranch(SytarexItemData)"/>
        /// </summary>
        /// <param name="lookup">Sytarex object id</param>
        /// <returns>Created OPC item</returns>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            // Each lookup becomes a meter branch bound to this field unit. The lookup id is what
            // the meter loads by.
            return new MeterOPC(fieldUnitId, lookup);
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.LoadLeaves()"/>
        /// <seealso cref="BaseBranch.LoadLeaves()"/>
        /// </summary>
        protected override void LoadLeaves()
        {
        }
        #endregion
    }
}
