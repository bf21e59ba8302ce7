/*
 * Holds one row of a returned data set with every column a string, f_date alongside the sens_
 * columns; RootObject gathers these rows into a list next to ReturnParams.
 */
namespace SYTAREX.External.WS.uManage
{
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
}
