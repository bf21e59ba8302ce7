/*
 * Describes an irrigation program for display as a serializable data contract implementing
 * ILookupData. It adds group details, live water figures (remaining water, debt, cycles, actual
 * and expected flow) and status flags to the usual lookup fields. MatchFilter searches Name and
 * Description. The Ferts and Valves lists are not data members, so a remote receiver gets the
 * counts and the first valve's id and type instead of the lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class IrrProgViewLookupData : ILookupData
    {
        /// <summary>
        /// No DataMember attribute, so ItemFilter and AccessId stay out of data contract
        /// serialization.
        /// </summary>
        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int GroupId { get; set; }

        [DataMember]
        public int IndexInGroup { get; set; }

        [DataMember]
        public int GroupAccessId { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int MainLineId { get; set; }

        [DataMember]
        public byte IrrigationBasis { get; set; }

        [DataMember]
        public double IrrQuantity { get; set; }


        [DataMember]
        public double RemainingWater { get; set; }


        [DataMember]
        public double WaterDebt { get; set; }

        /// <summary>
        /// A byte, so the cycle count is limited to 0 to 255.
        /// </summary>
        [DataMember]
        public byte RemainingCycles { get; set; }

        [DataMember]
        public int WaterValvesCount { get; set; }

        [DataMember]
        public int FertPumpsCount { get; set; }

        [DataMember]
        public double ActualFlow { get; set; }

        [DataMember]
        public double ExpectedFlow { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public int ProgramStatus { get; set; }

        [DataMember]
        public int GroupStatus { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }


        /// <summary>
        /// True when str matches Name or, failing that, Description, using the same case and
        /// whole-word options for both.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                   SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        [DataMember]
        public int OwnerId { get; set; }


        [DataMember]
        public IccEntityType OwnerType { get; set; }

        /// <summary>
        /// Nullable, so a program with no map position can send null for the coordinates and zoom.
        /// </summary>
        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        [DataMember]
        public bool Active { get; set; }

        [DataMember]
        public bool HasRemainingFert { get; set; }

        [DataMember]
        public bool GroupSuspend { get; set; }

        /// <summary>
        /// Ferts and Valves lack DataMember, so data contract serialization skips them and they
        /// stay null on the receiving side.
        /// </summary>
        public List<IrrigationProgramFert> Ferts { get; set; }

        public List<IrrigationProgramValve> Valves { get; set; }

        /// <summary>
        /// FirstValveId is paired with FirstValveType, so the id is read together with that entity
        /// type.
        /// </summary>
        [DataMember]
        public int FirstValveId { get; set; }

        [DataMember]
        public IccEntityType FirstValveType { get; set; }
    }
}
