/*
 * Builds FUParametersProfile entities with fixed default settings. CreateAutoInsertRecords returns
 * a profile flagged AutoInsert whose Name and Description come from resource strings.
 * CreateParameterProfile returns one with empty Name and Description. CopyFromAnother copies only
 * the eight numeric settings.
 */
using SYTAREX.Domain;
using System;
using System.ComponentModel.Composition;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ParameterProfileFactory
    {
        public FUParametersProfile CreateAutoInsertRecords()
        {
            SYTAREX.Domain.FUParametersProfile sourceParameterProfile = new FUParametersProfile();
            sourceParameterProfile.AutoInsert = true;
            // FillDefault blanks Name and Description, so they must be assigned after it, as the
            // next two lines do.
            FillDefault(sourceParameterProfile);
            sourceParameterProfile.Name = SYTAREX.Resources.IccDictionary.Default;
            sourceParameterProfile.Description = SYTAREX.Resources.IccDictionary.AutoAddedReadonly;
            return sourceParameterProfile;
        }

        /// <summary>
        /// Name, Description and AutoInsert are not copied, so copying from an auto-inserted
        /// default profile does not carry its flag or labels to the target.
        /// </summary>
        public void CopyFromAnother(SYTAREX.Domain.FUParametersProfile source, SYTAREX.Domain.FUParametersProfile target)
        {
            target.FlowCheckWait = source.FlowCheckWait;
            target.LoggerAlmostFull = source.LoggerAlmostFull;
            target.MaxOutputsAtOnce = source.MaxOutputsAtOnce;
            target.ProgramDebtOption = source.ProgramDebtOption;
            target.ShortPowerFail = source.ShortPowerFail;
            target.StillUncontrolledTime = source.StillUncontrolledTime;
            target.UncontrolFertStabilityTime = source.UncontrolFertStabilityTime;
            target.UncontrolWaterStabilityTime = source.UncontrolWaterStabilityTime;
        }

        public FUParametersProfile CreateParameterProfile()
        {
            var newParameterProfile = new SYTAREX.Domain.FUParametersProfile();
            FillDefault(newParameterProfile);
            return newParameterProfile;
        }

        /// <summary>
        /// Sets every value that CopyFromAnother copies, plus Name and Description; AutoInsert is
        /// left unchanged.
        /// </summary>
        public void FillDefault(FUParametersProfile parameterProfile)
        {
            parameterProfile.Name = string.Empty;
            parameterProfile.Description = string.Empty;
            parameterProfile.LoggerAlmostFull = (Byte)80;
            parameterProfile.MaxOutputsAtOnce = 500;
            parameterProfile.ProgramDebtOption = (Byte)1;
            parameterProfile.UncontrolFertStabilityTime = 0;
            parameterProfile.UncontrolWaterStabilityTime = 300;
            parameterProfile.StillUncontrolledTime = 1800; // == 30 min
            parameterProfile.FlowCheckWait = 5;
            parameterProfile.ShortPowerFail = 86400;
        }
    }
}
