/*
 * Builds new sample programs, which are held as Domain.Schedule objects. Create makes an empty
 * schedule and awaits FillDefault, which marks it time-driven and names it with the next unused
 * name the validation list finds from the default-name resource text.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class SampleProgramFactory
    {
        #region Create Sample Programs
        public async Task<Domain.Schedule> Create(ValidationSamplePrograms validationList)
        {
            var sampleProgram = new Domain.Schedule();
            await FillDefault(sampleProgram, validationList);
            return sampleProgram;
        }
        #endregion

        #region Copy Sample Program

        public void CopyFromAnother(Domain.Schedule source, Domain.Schedule target)
        {
        }

        #endregion

        #region Fill Default
        public async Task FillDefault(Domain.Schedule sampleProgram, ValidationSamplePrograms validationList)
        {
            // Type is held as an int, so the ProgramType value is cast before it is stored.
            sampleProgram.Type = (int)ProgramType.TimeDriven;
            sampleProgram.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.SampleProgramDef_SampleProgramDefaultName);
        }

        #endregion

    }
}
