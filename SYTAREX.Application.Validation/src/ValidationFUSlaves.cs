/*
 * Supplies the list-level data behind ValidationFUSlave, adding SiteID to the Address and Name
 * keys and answering whether a slave is used as a router. Initialize must be awaited before
 * Address values are read or router use is queried, because it assigns FieldUnitsDic and gathers
 * the router ids from the field unit's Scorpios. SetListValidationData loads field units and slave
 * rows and spreads them over three dictionaries, keyed so that ids from different sources do not
 * collide.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application.Validation
{
    public class ValidationFUSlaves : ValidationListBase<ValidationFUSlave>
    {
        public Dictionary<int, LookupData> FieldUnitsDic;
        /// <summary>
        /// Holds the distinct positive Router values of the Scorpios under one field unit; it stays
        /// null until Initialize runs.
        /// </summary>
        private List<int> usedRouters;
        public ValidationFUSlaves(ObservableCollection<Domain.IRRInetMSlave> slaveList) : base(slaveList)
        {
        }

        public async Task Initialize(int fuId, Dictionary<int, LookupData> fieldUnitsDic)
        {
            List<Scorpio> scorpios = await new ScorpioSAL().GetByFieldUnitId(fuId, false, false, false);
            usedRouters = new List<int>();
            foreach (Scorpio scorpio in scorpios)
            {
                // Null, zero and negative routers are skipped, and the Contains check keeps each
                // id only once.
                if (scorpio.Router != null && scorpio.Router > 0 && !usedRouters.Contains(scorpio.Router.GetValueOrDefault()))
                {
                    usedRouters.Add(scorpio.Router.GetValueOrDefault());
                }
            }
            FieldUnitsDic = fieldUnitsDic;
        }

        public bool IsUseAsRouter(int slaveId)
        {
            if(usedRouters == null)
            {
                return false;
            }
            return usedRouters.Contains(slaveId);
        }

        public override void GetListValidations()
        {
            AddListValidation<int>("Address", new[] { "Address" });
            AddListValidation<string>("Name", new[] {"Name"});
            AddListValidation<int>("SiteID", new[] { "SiteID" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            IRRInetMSlave slave = model as IRRInetMSlave;

            switch (listKey)
            {
                case "Address":
                    // Throws KeyNotFoundException if FieldUnitsDic lacks the slave's FieldUnitId.
                    // The combined value mirrors the Address + SystemAddress rows loaded below.
                    return slave.Address + FieldUnitsDic[slave.FieldUnitId].ProgramStatus;

                case "Name":
                    return slave.Name ?? string.Empty;

                case "SiteID":
                    return slave.SiteID;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            List<FieldUnitValidationList> dataFU = await new FieldUnitSAL().GetValidationList();
            List<FUSlaveValidationList> rows = await new IRRInetMSlaveSAL().GetValidationList();
            Dictionary<int, object> addressList = new Dictionary<int, object>();
            Dictionary<int, object> siteIDList = new Dictionary<int, object>();
            Dictionary<int, object> nameList = new Dictionary<int, object>();
            foreach (FieldUnitValidationList row in dataFU)
            {
                // Field unit keys are shifted by 10000000, so field unit 7 becomes key 10000007
                // and stays apart from slave ids below that value.
                siteIDList.Add(row.Id + 10000000, row.Address);
            }
            foreach (FUSlaveValidationList row in rows)
            {
                if (row.IsSlave)
                {
                    nameList.Add(row.Id, row.Name.ToUpper().Trim());
                    // A SiteID of 0 is left out, so unset site IDs are not stored in the pool.
                    if (row.SiteID != 0)
                    {
                        siteIDList.Add(row.Id, row.SiteID);
                    }
                }
                int id = row.Id;
                if (!row.IsSlave)
                {
                    // Rows that are not slaves take negative keys, so id 15 becomes -1000015. This
                    // lets them share the address dictionary without colliding with slave ids.
                    id = -1000000 - id;
                }
                addressList.Add(id, row.Address + row.SystemAddress);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("Address", addressList);
            SetListValidationData("SiteID", siteIDList);
        }
    }
}
