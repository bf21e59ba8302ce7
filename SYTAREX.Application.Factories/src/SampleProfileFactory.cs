/*
 * Produces SampleProfile records in a default state and copies settings from one profile to
 * another. Create builds an empty profile and awaits FillDefault, which clears the description and
 * AutoInsert flag, sets the count fields to 0 and takes the name from the validation list as the
 * next free value. CopyFromAnother moves sixteen count fields, Accumulation among them, onto an
 * existing target.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class SampleProfileFactory
    {
        #region Create Sample Profiles
        /// <summary>
        /// The task completes only after FillDefault's name lookup has finished, so callers must
        /// await it before reading Name.
        /// </summary>
        public async Task<SampleProfile> Create(ValidationSampleProfiles validationList)
        {
            var sampleProfile = new SampleProfile();
            await FillDefault(sampleProfile, validationList);
            return sampleProfile;
        }
        #endregion

        #region Copy Sample Program

        /// <summary>
        /// Only settings move across; Name, Description and AutoInsert stay as they were on the
        /// target, so the copy keeps its own identity.
        /// </summary>
        public void CopyFromAnother(SampleProfile source, SampleProfile target)
        {
            target.Accumulation = source.Accumulation;
            target.AnalogInput = source.AnalogInput;
            target.AnalogOutput = source.AnalogOutput;
            target.Counters = source.Counters;
            target.DigitalInput = source.DigitalInput;
            target.DigitalOutput = source.DigitalOutput;
            target.Dummy = source.Dummy;
            target.FertPump = source.FertPump;
            target.FilterProgram = source.FilterProgram;
            target.Irrigation = source.Irrigation;
            target.LogicCondition = source.LogicCondition;
            target.MainLine = source.MainLine;
            target.RemoteUnit = source.RemoteUnit;
            target.ReportMeter = source.ReportMeter;
            target.TATI = source.TATI;
            target.VirtualAI = source.VirtualAI;
        }

        #endregion

        #region Fill Default
        public async Task FillDefault(SampleProfile sampleProfile, ValidationSampleProfiles validationList)
        {
            // Accumulation is not set here, so a new profile keeps its starting value, while
            // CopyFromAnother does transfer it.
            sampleProfile.AnalogInput = 0;
            sampleProfile.AnalogOutput = 0;
            sampleProfile.AutoInsert = false;
            sampleProfile.Counters = 0;
            sampleProfile.Description = string.Empty;
            sampleProfile.DigitalInput = 0;
            sampleProfile.DigitalOutput = 0;
            sampleProfile.Dummy = 0;
            sampleProfile.FertPump = 0;
            sampleProfile.FilterProgram = 0;
            sampleProfile.Irrigation = 0;
            sampleProfile.LogicCondition = 0;
            sampleProfile.MainLine = 0;
            // Name is the only value that depends on stored data: the validation list supplies an
            // unused value for its "Name" column, starting from the resource text.
            sampleProfile.Name = sampleProfile.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.SampleProfile);
            sampleProfile.RemoteUnit = 0;
            sampleProfile.ReportMeter = 0;
            sampleProfile.TATI = 0;
            sampleProfile.VirtualAI = 0;
        }

        #endregion

    }
}
