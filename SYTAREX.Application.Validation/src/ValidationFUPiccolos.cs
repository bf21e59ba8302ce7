/*
 * Keeps list-wide uniqueness data for Piccolo units under three keys: Address, SecondaryAddress
 * and Name. GetListValidations registers the keys. GetValidationValueFromModel reads the matching
 * value from an in-memory unit. SetListValidationData loads the stored baseline for the same keys
 * from PiccoloSAL, with each dictionary keyed by entity Id. The key strings must match across all
 * three methods, because an unknown key in GetValidationValueFromModel throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// List-level validator for Piccolo units that tracks Address, SecondaryAddress and Name.
    /// </summary>
    public class ValidationFUPiccolos : ValidationListBase<ValidationFUPiccolo>
    {
        public ValidationFUPiccolos(ObservableCollection<Piccolo> piccoloList) : base(piccoloList)
        {

        }

        public override void GetListValidations()
        {
            // ValidationFUPiccolo reads the Address and SecondaryAddress maps back through
            // GetMonitor, using these same keys.
            AddListValidation<int>("Address", new[] { "Address" });
            AddListValidation<int>("SecondaryAddress", new[] { "SecondaryAddress" });
            AddListValidation<string>("Name", new[] { "Name" });


        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var entity = model as Piccolo;
            switch (listKey)
            {
                case "Address":
                    return entity.Address;
                case "SecondaryAddress":
                    return entity.SecondaryAddress;
                case "Name":
                    // A null name becomes empty, so the compared value is never null.
                    return entity.Name ?? string.Empty;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        /// <summary>
        /// Stored secondary addresses come from SiteID. Only positive values are kept, so unset
        /// secondary addresses never collide.
        /// </summary>
        public async override Task SetListValidationData()
        {
            var eValidationList = await new PiccoloSAL().GetValidationList();
            var dictName = new Dictionary<int, object>();
            var dictAddress = new Dictionary<int, object>();
            var dictSecondary = new Dictionary<int, object>();

            foreach (var v in eValidationList)
            {
                // Stored names are upper-cased and trimmed, so " pump 1 " becomes "PUMP 1".
                dictName.Add(v.Id, v.Name.ToUpper().Trim());
                // Dictionary.Add throws on a repeated key, so each Id may appear only once in the
                // stored list.
                dictAddress.Add(v.Id, (int)v.Address);
                if (v.SiteID > 0)
                {
                    dictSecondary.Add(v.Id, v.SiteID);
                }
            }

            SetListValidationData("Name", dictName);
            SetListValidationData("Address", dictAddress);
            SetListValidationData("SecondaryAddress", dictSecondary);
        }
    }


}
