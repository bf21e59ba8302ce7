/*
 * Pairs a LookupData element with a WaitForReleaseReason code in one WCF data contract.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace SYTAREX.Service.Interfaces
{
    #region WaitForReleaseReasonInfo
    [Serializable]
    [DataContract]
    public class WaitForReleaseReasonInfo
    {
        /// <summary>
        /// Values count up from MainLineStop = 1, so FertPumpAlarm is 3 and
        /// FieldUnitPauseIrrigation is 14; inserting a member mid-list renumbers every later one,
        /// and 0 has no name.
        /// </summary>
        public enum WaitForReleaseReason
        {
            MainLineStop = 1,
            MainLineWateringProgram,
            FertPumpAlarm,
            FertPumpWatering,
            FertPumpWateringProgram,
            FertFarmBusy,
            FieldUnitPowerProblem,
            PauseIrrigation,
            FertPumpManualOpen,
            FertPumpManualOpenValve,
            ValveManualOpen,
            FieldUnitACFailure,
            FieldUnitACOverCurrent,
            FieldUnitPauseIrrigation
        }
        [DataMember]
        public LookupData Element { get; set; }
        [DataMember]
        public WaitForReleaseReason Reason { get; set; }
    }
    #endregion
}
