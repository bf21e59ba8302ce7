/*
 * Holds response metadata: row count, requested range and min/max dates, as unparsed strings, null
 * when absent.
 */
namespace SYTAREX.External.WS.NetSens
{
    public class ReturnParams
    {
        public string row_count { get; set; }
        public string dt_from { get; set; }
        public string dt_to { get; set; }
        public string min_date { get; set; }
        public string max_date { get; set; }
    }
}
