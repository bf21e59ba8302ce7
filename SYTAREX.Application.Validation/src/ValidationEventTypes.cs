/*
 * Holds the list-wide uniqueness data used by ValidationEventType. GetListValidations registers a
 * string Name key and an int SytarexId key. SetListValidationData fetches every stored event type
 * through EventTypeSAL and builds one Id-keyed dictionary per key. GetValidationValueFromModel
 * pulls the matching value from the model under edit for comparison.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace SYTAREX.Application.Validation
{
    public class ValidationEventTypes : ValidationListBase<ValidationEventType>
    {
        public ValidationEventTypes(CompositionContainer container, ObservableCollection<EventType> eventTypesList)
            : base(container, eventTypesList)
        {
        }

        // Validation Miscellaneous
        #region List Validations

        public override void GetListValidations()
        {
            // Name must be Unique 
            AddListValidation<string>("Name", new string[] { "Name" });
            // The int type argument matches the IccId value that both GetValidationValueFromModel
            // and SetListValidationData supply for this key.
            AddListValidation<int>("SytarexId", new string[] { "SytarexId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            EventType modelSys = model as EventType;
            switch (listKey)
            {
                case "Name":
                    // Upper-cased like the stored names, so "Alarm" and "ALARM" give the same
                    // value. A null Name throws here.
                    return modelSys.Name.ToUpper();
                case "SytarexId":
                    return modelSys.IccId;
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        public override async Task SetListValidationData()
        {
            EventTypeSAL sal = new EventTypeSAL();
            List<EventTypeValidationList> validationList = await sal.GetValidationList();
            var keyValue = new Dictionary<int, object>();
            var keyValueSytarexId = new Dictionary<int, object>();

            foreach (EventTypeValidationList sys in validationList)
            {
                // Names are upper-cased but not trimmed here. A repeated Id in the fetched list
                // makes Dictionary.Add throw.
                keyValue.Add(sys.Id, sys.Name.ToUpper());
                keyValueSytarexId.Add(sys.Id, sys.IccId);
            }

            // Set the validation dictionary
            SetListValidationData("Name", keyValue);
            // Every row goes into the SytarexId dictionary, including rows whose IccId is 0.
            SetListValidationData("SytarexId", keyValueSytarexId);
        }


        #endregion 
    }
}
