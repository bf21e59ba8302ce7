/*
 * Top-level container pairing the returned rows with their parameters.
 */
using System.Collections.Generic;

namespace SYTAREX.External.WS.uManage
{
    public class RootObject
    {
        public List<ReturnDataSet> ReturnDataSet { get; set; }
        public ReturnParams ReturnParams { get; set; }
    }
}
