/*
 * Plain property containers with no logic: RootObject groups a list of ReturnDataSet rows with one
 * ReturnParams record, and ExtraData holds two lookup lists side by side.
 */
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace SYTAREX.External.WS.Davis
{
    public class ExtraData
    {
        public List<LookupData> FUsList { get; set; }
        public List<SensorLookupData> AIsList { get; set; }
    }
    /// <summary>
    /// One row per f_date; every column is a string, so any numeric or date use needs parsing by
    /// the caller.
    /// </summary>
    public class ReturnDataSet
    {
        public string f_date { get; set; }
        public string sens_aver_1_600 { get; set; }
        public string sens_sum_5_6 { get; set; }
        public string sens_aver_6_5 { get; set; }
        public string sens_max_6_5 { get; set; }
        public string sens_last_7_7 { get; set; }
        public string sens_aver_22_506 { get; set; }
        public string sens_min_22_506 { get; set; }
        public string sens_max_22_506 { get; set; }
        public string sens_aver_23_507 { get; set; }
        public string sens_aver_26_21 { get; set; }
        public string sens_min_26_21 { get; set; }
        public string sens_aver_1201_1201 { get; set; }

    }
    /// <summary>
    /// row_count and all four dates are also strings, not int or DateTime values.
    /// </summary>
    public class ReturnParams
    {
        public string row_count { get; set; }
        public string dt_from { get; set; }
        public string dt_to { get; set; }
        public string min_date { get; set; }
        public string max_date { get; set; }
    }
    /// <summary>
    /// Both properties stay null until assigned, since no initializer or constructor sets them.
    /// </summary>
    public class RootObject
    {
        public List<ReturnDataSet> ReturnDataSet { get; set; }
        public ReturnParams ReturnParams { get; set; }
    }
}
