using System.Collections.Generic;

namespace SYTAREX.External.WS.LogStar
{
    /// <summary>
    /// The header of a LogStarRoot: one entry per measurement slot, keyed like the record's slot
    /// properties ("k1".."k99"), naming the station's channel in that slot.
    /// </summary>
    public class Header : Dictionary<string, HeaderField>
    {
    }

    /// <summary>
    /// A channel's name and unit, as the payload gives them.
    /// </summary>
    public class HeaderField
    {
        public string name { get; set; }
        public string unit { get; set; }
    }
}
