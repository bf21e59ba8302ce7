/*
 * List validators for solenoid types and flow sources; both check only name uniqueness. Each one
 * registers the Name key and loads stored records through its SAL class into an Id-to-name
 * dictionary in SetListValidationData. It returns the upper-cased name of an in-memory item from
 * GetValidationValueFromModel. Unlike the fert and SrcDec list validators, both pass a
 * CompositionContainer to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
namespace SYTAREX.Application.Validation
{
    public class ValidationSolenoidTypes : ValidationListBase<ValidationSolenoidType>
    {
        public ValidationSolenoidTypes(CompositionContainer container, ObservableCollection<Domain.SolenoidType> expFlowAreasList)
            : base(container, expFlowAreasList) { }
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
        }
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var solenoidType = model as SolenoidType;
            if (listKey == "Name")
            {
                // Upper-cases the name for comparison, so "Valve" gives "VALVE". Any key other
                // than Name throws.
                return solenoidType.Name.ToUpper();
            }
            else
            {
                throw new ArgumentOutOfRangeException("listKey");
            }
        }
        public override async Task SetListValidationData()
        {
            var sal = new SolenoidTypeSAL();
            var data = await sal.GetValidationList();
            var names = new Dictionary<int, object>();
            var accesses = new Dictionary<int, object>();
            foreach (var item in data)
            {
                // Each stored row contributes its upper-cased, trimmed name under its Id, and Add
                // throws if an Id repeats.
                names.Add(item.Id, item.Name.ToUpper().Trim());
                accesses.Add(item.Id, item.Id);
            }
            // Only the Name dictionary goes to the base class, matching the single key registered
            // in GetListValidations.
            SetListValidationData("Name", names);
        }
    }
    public class ValidationFlowSources : ValidationListBase<ValidationFlowSource>
    {
        public ValidationFlowSources(CompositionContainer container, ObservableCollection<Domain.FlowSource> expFlowAreasList)
            : base(container, expFlowAreasList) { }
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
        }
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var flowSource = model as FlowSource;
            if (listKey == "Name")
            {
                // Upper-cases the flow source name the same way as for solenoid types, for
                // comparison with the stored names.
                return flowSource.Name.ToUpper();
            }
            else
            {
                throw new ArgumentOutOfRangeException("listKey");
            }
        }
        public override async Task SetListValidationData()
        {
            var sal = new FlowSourceSAL();
            var data = await sal.GetValidationList();
            var names = new Dictionary<int, object>();
            var accesses = new Dictionary<int, object>();
            foreach (var item in data)
            {
                // Stored names are upper-cased and trimmed and keyed by Id; a repeated Id makes
                // Add throw.
                names.Add(item.Id, item.Name.ToUpper().Trim());
                accesses.Add(item.Id, item.Id);
            }
            // As with solenoid types, only the Name data is passed on, since Name is the only
            // registered key.
            SetListValidationData("Name", names);
        }
    }
}
