/*
 * Adds nothing to LookupData beyond giving it its own data-contract type name.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class FertFarmLookupData : LookupData
    {
    }
}
