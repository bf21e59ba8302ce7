/*
 * Pairs a list of returned data sets with one returned parameters object.
 */
using System.Collections.Generic;
namespace SYTAREX.External.WS.NetSens
{
    public class RootObject
    {
        public List<ReturnDataSet> ReturnDataSet { get; set; }
        public ReturnParams ReturnParams { get; set; }
    }


}
