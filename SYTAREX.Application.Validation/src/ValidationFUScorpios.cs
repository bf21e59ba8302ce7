/*
 * Supplies the list-level data behind ValidationFUScorpio: the Address and Name keys, the model
 * values for them, and the stored rows from ScorpioSAL. Names come only from rows flagged
 * IsScorpio, while addresses come from every row, so a Scorpio address is compared against all
 * address rows the service returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application.Validation
{
    public class ValidationFUScorpios : ValidationListBase<ValidationFUScorpio>
    {       
        public Dictionary<int, LookupData> FieldUnitsDic;

        public ValidationFUScorpios(ObservableCollection<Scorpio> scorpioList, Dictionary<int, LookupData> fieldUnitsDic) : base(scorpioList)
        {
            FieldUnitsDic = fieldUnitsDic;
        }

        public override void GetListValidations()
        {
            AddListValidation<int>("Address", new[] {"Address"});
            AddListValidation<string>("Name", new[] {"Name"});
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            Scorpio scorpio = model as Scorpio;

            switch (listKey)
            {
                case "Address":
                    // FieldUnitsDic must contain the Scorpio's FieldUnitId, or the indexer throws
                    // KeyNotFoundException. The value is built in the same shape as the Address +
                    // SystemAddress values loaded below.
                    return scorpio.Address + FieldUnitsDic[scorpio.FieldUnitId].ProgramStatus;

                case "Name":
                    return scorpio.Name ?? string.Empty;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            List<ScorpioValidationList> scorpios = await new ScorpioSAL().GetValidationList();
            Dictionary<int, object> addressList = new Dictionary<int, object>();
            Dictionary<int, object> nameList = new Dictionary<int, object>();

            foreach (ScorpioValidationList scorpioReadonly in scorpios)
            {
                if (scorpioReadonly.IsScorpio)
                {
                    // Only Scorpio rows enter the name pool, upper-cased and trimmed.
                    nameList.Add(scorpioReadonly.Id, scorpioReadonly.Name.ToUpper().Trim());
                }
                int id = scorpioReadonly.Id;
                if (!scorpioReadonly.IsScorpio)
                {
                    // Non-Scorpio rows get negative keys so they do not collide with Scorpio ids
                    // in the shared address dictionary, as long as ids are not negative. For
                    // example, id 42 becomes -1000042.
                    id = -1000000 - id;
                }
                addressList.Add(id, scorpioReadonly.Address + scorpioReadonly.SystemAddress);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("Address", addressList);
        }
    }
}
