/*
 * Validates measurement units. ValidationUnits fills reference names and abbreviations from the
 * cached time-unit lookup and reads the stored units to seed an id counter handed out through
 * NextId. ValidationUnit checks required fields and asks the list whether the name and
 * abbreviation are unique. Both sides of the comparison are trimmed and upper-cased, so " kg " and
 * "KG" give the same value.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationUnits : ValidationListBase<ValidationUnit>
    {
        #region Constructors
        public ValidationUnits(System.ComponentModel.Composition.Hosting.CompositionContainer container, ObservableCollection<Domain.Unit> unitsList) : base(container, unitsList) { }
        #endregion //Constructors

        public override void GetListValidations()
        {
            // Both keys are strings; any other key makes GetValidationValueFromModel throw
            // ArgumentOutOfRangeException.
            AddListValidation<string>("Name", new [] { "Name" } );
            AddListValidation<string>("Abbreviation", new [] {"Abbreviation" } );
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // A null Name or Abbreviation counts as empty; CheckValidity reports the empty field.
            var un = model as Unit;

            switch (listKey)
            {
                case "Name":
                    return (un.Name ?? string.Empty).Trim().ToUpper();
                case "Abbreviation":
                    return (un.Abbreviation ?? string.Empty).Trim().ToUpper();
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }



        /// <summary>
        /// Holds the highest id handed out so far; it is set from the stored units in
        /// SetListValidationData, which must run before NextId is read.
        /// </summary>
        private int LastId;
        /// <summary>
        /// Every read increments LastId, so two reads give two ids: with a stored maximum Id of 7
        /// the reads return 8, then 9.
        /// </summary>
        public int NextId
        {
            get
            {
                LastId = LastId + 1;
                return LastId;
            }
        }

        public async override Task SetListValidationData()
        {
            UnitSAL unitSAL = new UnitSAL();
            // The reference data is the cached time units. A unit lookup holds the abbreviation as
            // its Name and the unit's name as its Description.
            var luvals = CacheData.Cache.GetUnitsLookup(Common.UnitClassification.Time);

            Dictionary<int, object> dicNames = new Dictionary<int, object>();
            Dictionary<int, object> dicAbbreviations = new Dictionary<int, object>();

            foreach (var luval in luvals)
            {
                // A duplicate lookup Id would make Dictionary.Add throw ArgumentException.
                dicNames.Add(luval.Id, luval.Description.ToUpper().Trim());
                dicAbbreviations.Add(luval.Id, luval.Name.ToUpper().Trim());
            }

            SetListValidationData("Name", dicNames);
            SetListValidationData("Abbreviation", dicAbbreviations);

            // Enumerable.Max throws on an empty sequence, which the Count check below avoids; with
            // no units the first NextId returns 1.
            var units = await unitSAL.GetAll();
            // With no units stored yet, ids start after 0.
            LastId = units.Count == 0 ? 0 : units.Max(u => u.Id);

        }
    }
    public class ValidationUnit : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var unit = this.Model as Unit;
            if (string.IsNullOrEmpty(unit.Name))
            {
                SetErrorValidation("Name", Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            if (string.IsNullOrEmpty(unit.Abbreviation))
            {
                SetErrorValidation("Abbreviation", Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            // An A of 0 is an error only for weight units; other classes may leave it at 0.
            if (unit.A == 0 && unit.Class == (int)Common.UnitClassification.Weight)
            {
                SetErrorValidation("A", Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            // Without a list only the field checks run; with one, a duplicate name or abbreviation
            // adds a duplicate-value error on that field.
            if (ValidationList != null)
            {
                var nameIsUnique = await ValidationList.IsUnique(Model, "Name");
                if (!nameIsUnique)
                {
                    SetErrorValidation("Name", Resources.SytarexDictionary.Messages_ErrorDuplicateValue);
                }

                var abrevIsUnique = await ValidationList.IsUnique(Model, "Abbreviation");
                if (!abrevIsUnique)
                {
                    SetErrorValidation("Abbreviation", Resources.SytarexDictionary.Messages_ErrorDuplicateValue);
                }
            }
        }

        public override void SetPropertiesToMonitor()
        {
            return;
        }
    }
}
