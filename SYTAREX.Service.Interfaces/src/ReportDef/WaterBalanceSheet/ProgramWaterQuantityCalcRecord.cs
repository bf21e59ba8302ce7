/*
 * Data-contract record of one step in a program's water quantity calculation: a timestamp, integer
 * and double factors under short names, flags, a byte field, and Valves, a list of per-valve
 * records. No constructor is defined, so Valves stays null until a caller assigns it.
 * Deserialization fills only the members present in the payload.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.ReportDef.WaterBalanceSheet
{
    /// <summary>
    ///     Global definitions for the WaterBalanceSheet extra data
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProgramWaterQuantityCalcRecord
    {
        [DataMember]
        public DateTime DT { get; set; }

        [DataMember]
        public int IB { get; set; }

        [DataMember]
        public int CT { get; set; }

        [DataMember]
        public double BQ { get; set; }

        [DataMember]
        public double ET { get; set; }

        [DataMember]
        public double D { get; set; }

        [DataMember]
        public double DF { get; set; }

        [DataMember]
        public double CUF { get; set; }

        [DataMember]
        public double CKc { get; set; }

        [DataMember]
        public int C { get; set; }

        [DataMember]
        public int OD { get; set; }

        [DataMember]
        public double PUF { get; set; }

        [DataMember]
        public int Dys { get; set; }
        //Clock Days from Sow date
        [DataMember]
        public List<ProgramValveWaterQuantityCalcRecord> Valves { get; set; }

        /// <summary>
        /// Stored as a byte, so CYC can only hold values from 0 to 255.
        /// </summary>
        [DataMember]
        public byte CYC { get; set; }

        [DataMember]
        public bool STP { get; set; }

        [DataMember]
        public double EF { get; set; }

        [DataMember]
        public bool MXQ { get; set; }

        [DataMember]
        public bool MNQ { get; set; }
    }
}
