/*
 * Holds two plain calculation records: a data-contract record with an id and three double values,
 * and a per-valve daily quantity with its date.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.ReportDef.WaterBalanceSheet
{
    [Serializable]
    [DataContractAttribute]
    public class ProgramValveWaterQuantityCalcRecord
    {
        #region Public Members
        [DataMemberAttribute]
        public int Id { get; set; }
        [DataMemberAttribute]
        public double GA { get; set; }
        [DataMemberAttribute]
        public double VE { get; set; }
        [DataMemberAttribute]
        public double Q { get; set; }
        #endregion Public Members
        #region Constructor
        public ProgramValveWaterQuantityCalcRecord()
        {

        }
        #endregion
    }

    /// <summary>
    /// Has no Serializable or DataContract attribute, unlike the record above, so it is marked for
    /// neither serialization.
    /// </summary>
    public class DailyQuantity
    {
        public int ValveId { get; set; }
        public double Quantity { get; set; }
        public DateTime Date { get; set; }

        public DailyQuantity()
        {

        }
    }
}
