/*
 * Names one report table and lists, as ints from the owning report's Columns enum, the columns it
 * shows; DisplayedColumns starts null.
 */
#region Using Directives

using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContractAttribute]
    public class TableDef
    {
        [DataMemberAttribute]
        public List<int> DisplayedColumns { get; set; }

        [DataMemberAttribute]
        public string TableName { get; set; }
    }
}
