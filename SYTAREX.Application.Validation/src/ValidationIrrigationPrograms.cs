/*
 * Maintains list-wide data for irrigation programs. This includes uniqueness dictionaries for Name
 * and AccessId built from IrrigationProgram_SAL, a lookup of digital-output valves, and an event
 * through which an outside handler judges each program. ValidationIrrigationProgram reads
 * DOValvesDic and calls IsProgramValid during its own CheckValidity. With no subscriber every
 * program passes the group check, and with no lookup a program that has a main line gets the
 * missing-valve error. SetDOValvesDic stores a new lookup and then awaits the base class's
 * CheckModules.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationIrrigationPrograms : ValidationListBase<ValidationIrrigationProgram>
    {
        #region Constructors

        public ValidationIrrigationPrograms(CompositionContainer container, ObservableCollection<IrrigationProgram> programsList)
            : base(container, programsList)
        {
        }

        /// <summary>
        /// Maps an output id to its lookup data. Only SetDOValvesDic assigns it, so it stays null
        /// until then.
        /// </summary>
        private Dictionary<int, DigitalOutputLookupData> doValvesDic;
        #endregion

        public event EventHandler<CheckProgramValidityEventArgs> CheckProgramValidity;

        /// <summary>
        /// Raises CheckProgramValidity synchronously and returns the handler's IsValid and Message.
        /// IsValid starts as false, so a subscriber that never sets it makes the program invalid.
        /// With several subscribers, the shared args object keeps whatever the last one wrote.
        /// </summary>
        public bool IsProgramValid(IrrigationProgram p, out string msg)
        {
            msg = string.Empty;
            // No subscriber means the program counts as valid, with an empty message.
            if (this.CheckProgramValidity != null)
            {
                CheckProgramValidityEventArgs e = new CheckProgramValidityEventArgs(p);
                this.CheckProgramValidity(this, e);
                msg = e.Message;
                return e.IsValid;
            }
            return true;
        }

        // Validation Miscellaneous
        #region List Validations

        public override void GetListValidations()
        {
            // Upper Case
            AddListValidation<string>("Name", new string[] { "Name" });
            // Greater 0, & Unique 
            AddListValidation<int>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            IrrigationProgram modelProgram = model as IrrigationProgram;

            switch (listKey)
            {
                case "Name":
                    return modelProgram.Name;
                case "AccessId":
                    // AccessId is returned unchanged, including 0.
                    return modelProgram.AccessId;
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        public override async Task SetListValidationData()
        {
            IrrigationProgram_SAL sal = new IrrigationProgram_SAL();
            List<NameAccessValidationList> validationList = await sal.GetValidationList();
            var keyValue = new Dictionary<int, object>();
            var keyValueAccessNumber = new Dictionary<int, object>();

            foreach (NameAccessValidationList program in validationList)
            {
                // Stored names are upper-cased and trimmed. A repeated Id in the fetched list
                // makes Dictionary.Add throw.
                keyValue.Add(program.Id, program.Name.ToUpper().Trim());

                // Programs with AccessId 0 are left out of the AccessId dictionary, so a stored 0
                // is never among the values compared.
                if (program.AccessId != 0)
                    keyValueAccessNumber.Add(program.Id, program.AccessId);
            }

            // Set the validation dictionary
            SetListValidationData("Name", keyValue);
            SetListValidationData("AccessId", keyValueAccessNumber);
        }


        #endregion

        /// <summary>
        /// Carries one program to the CheckProgramValidity handlers. The handler writes IsValid and
        /// Message, and IsProgramValid reads them back.
        /// </summary>
        public class CheckProgramValidityEventArgs : EventArgs
        {
            public bool IsValid { get; set; }

            public IrrigationProgram Program { get; private set; }

            public string Message { get; set; }

            public CheckProgramValidityEventArgs(IrrigationProgram program)
            {
                this.Program = program;
            }
        }

        /// <summary>
        /// The field is assigned before CheckModules is awaited, so anything CheckModules reaches
        /// through DOValvesDic sees the new dictionary.
        /// </summary>
        public async Task SetDOValvesDic(Dictionary<int, DigitalOutputLookupData> value)
        {
            this.doValvesDic = value;
            await CheckModules();
        }
        /// <summary>
        /// Returns the same dictionary instance passed to SetDOValvesDic, or null before that call.
        /// ValidationIrrigationProgram reads it for its main-line check.
        /// </summary>
        public Dictionary<int, DigitalOutputLookupData> DOValvesDic
        {
            get
            {
                return this.doValvesDic;
            }
        }
    }
}
