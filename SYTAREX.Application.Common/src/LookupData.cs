/*
 * Defines the lookup records used for named items. LookupData is keyed by an integer Id, and
 * LookupDataGuid also carries a Guid; both implement ILookupData and are marked for data-contract
 * serialisation. LookupDataGuid holds generic helpers over lists of any ILookupData: conversion to
 * plain LookupData, merge by Id, id extraction and linear search. LookupData's static methods
 * forward to those helpers. Driver maps a driver kind to a DLL file-name pattern.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    public class Driver
    {
        public enum DriverType
        {
            None = 0,
            WeatherStation = 1
        }

        /// <summary>
        /// WeatherStation yields a wildcard pattern over DLL names, and None or any other value
        /// yields an empty string.
        /// </summary>
        public static string GetFilePattern(DriverType driverType)
        {
            if (driverType == DriverType.WeatherStation)
            {
                return @"SYTAREX.External.WS*.dll";
            }

            return String.Empty;
        }
    }

    /// <summary>
    /// Plain lookup record keyed by the integer Id (Name, Description, optional picture); the
    /// same members as LookupDataGuid without the Guid. Only members marked DataMember are
    /// serialised.
    /// </summary>
    [Serializable]
    [DataContract]
    public class LookupData : ILookupData
    {
        [DataMember]
        public byte[] Picture { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public int ProgramStatus { get; set; }

        [DataMember]
        public int HWStatus { get; set; }

        [DataMember]
        public int OwnerStatus { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }

        /// <summary>
        /// These two carry no DataMember, so after data-contract deserialisation they keep the
        /// default 0.
        /// </summary>
        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        // Special for GraphicsMap
        [DataMember]
        public int PendingRequest { get; set; }

        // Special for GraphicsMap
        [DataMember]
        public int FieldUnitId { get; set; }

        // Special for GeographicsMapPoint
        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        public LookupData()
        {
        }

        /// <summary>
        /// The short constructors chain to the four-argument one with no picture. The two-argument
        /// form sets an empty description rather than null.
        /// </summary>
        public LookupData(int id, String name)
            : this(null, id, name, String.Empty)
        {
        }

        public LookupData(int id, String name, String description)
            : this(null, id, name, description)
        {
        }

        public LookupData(byte[] picture, int id, String name, String description)
        {
            this.Picture = picture;
            this.Id = id;
            this.Name = name;
            this.Description = description;
        }

        /// <summary>
        /// True when str matches Name or Description under the given case and whole-word options.
        /// Description is tested only when Name does not match.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                   SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        /// <summary>
        /// Forwards to LookupDataGuid so both record types share one implementation.
        /// </summary>
        public static List<LookupData> BuildLookupDataList<T>(List<T> list) where T : ILookupData
        {
            return LookupDataGuid.BuildLookupDataList(list);
        }

        public static T GetData<T>(List<T> list, int id) where T : ILookupData
        {
            return LookupDataGuid.GetData(list, id);
        }
    }

    /// <summary>
    /// Has the same members as LookupData plus GuidId. Its static helpers accept lists of any
    /// ILookupData and key only on the integer Id, never on GuidId.
    /// </summary>
    [Serializable]
    [DataContract]
    public class LookupDataGuid : ILookupData
    {
        [DataMember]
        public byte[] Picture { get; set; }


        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public Guid GuidId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public int ProgramStatus { get; set; }

        [DataMember]
        public int HWStatus { get; set; }

        [DataMember]
        public int OwnerStatus { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }

        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        public LookupDataGuid()
        {
        }

        public LookupDataGuid(int id, Guid guidId, String name)
        {
            this.Id = id;
            this.GuidId = guidId;
            this.Name = name;
            this.Description = String.Empty;
        }

        public LookupDataGuid(int id, Guid guidId, String name, String description)
        {
            this.Id = id;
            this.GuidId = guidId;
            this.Name = name;
            this.Description = description;
        }

        public LookupDataGuid(byte[] picture, int id, Guid guidId, String name, String description)
        {
            this.Id = id;
            this.GuidId = guidId;
            this.Name = name;
            this.Description = description;
            this.Picture = picture;
        }

        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            if (SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord))
            {
                return true;
            }

            return SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        /// <summary>
        /// Copies only Id, Name and Description into new LookupData objects, in input order.
        /// Picture is null, and the status, owner and map fields stay at their defaults.
        /// </summary>
        public static List<LookupData> BuildLookupDataList<T>(List<T> list) where T : ILookupData
        {
            List<LookupData> lookupDataList = new List<LookupData>();
            foreach (T t in list)
            {
                lookupDataList.Add(new LookupData(null, t.Id, t.Name, t.Description));
            }

            return lookupDataList;
        }

        /// <summary>
        /// Upserts changedItems into list by Id, in place: an unknown Id is appended and a known
        /// one replaces the element at its position. For example, [1:A, 2:B] with changes [2:B2,
        /// 3:C] becomes [1:A, 2:B2, 3:C]. A null argument leaves everything unchanged. Duplicate
        /// Ids already in list make Dictionary.Add throw, while duplicates within changedItems are
        /// applied in order, so the last one wins.
        /// </summary>
        public static void Merge<T>(List<T> list, List<T> changedItems) where T : ILookupData
        {
            if (list == null)
            {
                return;
            }

            if (changedItems == null)
            {
                return;
            }

            Dictionary<int, T> map = new Dictionary<int, T>();
            foreach (T item in list)
            {
                map.Add(item.Id, item);
            }

            foreach (T changedItem in changedItems)
            {
                if (!map.ContainsKey(changedItem.Id))
                {
                    map.Add(changedItem.Id, changedItem);
                    list.Add(changedItem);
                }
                else
                {
                    // The map always holds the element currently stored for each Id, so IndexOf
                    // still finds the right slot when the same Id changes again later in
                    // changedItems.
                    int index = list.IndexOf(map[changedItem.Id]);
                    list[index] = changedItem;
                    map[changedItem.Id] = changedItem;
                }
            }
        }

        /// <summary>
        /// Dictionary form of Merge: each changed item is stored under its Id, adding a new entry
        /// or overwriting an old one. The T2 : T1 constraint lets a list of a subtype update a map
        /// of the base type. Null arguments do nothing, and with duplicate Ids the last item wins.
        /// </summary>
        public static void Merge<T1, T2>(Dictionary<int, T1> map, List<T2> changedItems) where T1 : ILookupData where T2 : T1
        {
            if (map == null)
            {
                return;
            }

            if (changedItems == null)
            {
                return;
            }

            foreach (T2 changedItem in changedItems)
            {
                if (!map.ContainsKey(changedItem.Id))
                {
                    map.Add(changedItem.Id, changedItem);
                }
                else
                {
                    map[changedItem.Id] = changedItem;
                }
            }
        }

        /// <summary>
        /// Returns the Ids in list order, keeping duplicates; an empty list gives an empty result.
        /// </summary>
        public static List<int> GetIdList<T>(List<T> list) where T : ILookupData
        {
            List<int> idList = new List<int>();
            foreach (T item in list)
            {
                idList.Add(item.Id);
            }
            return idList;
        }

        /// <summary>
        /// Scans linearly and returns the first item with that Id, or default(T), which is null for
        /// reference types, when none matches.
        /// </summary>
        public static T GetData<T>(List<T> list, int id) where T : ILookupData
        {
            foreach (T item in list)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return default(T);
        }

        // Special for GraphicsMap
        [DataMember]
        public int PendingRequest { get; set; }

        // Special for GraphicsMap
        [DataMember]
        public int FieldUnitId { get; set; }

        /// <summary>
        /// Runs the same linear scan as GetData but returns only whether any item has that Id.
        /// </summary>
        public static bool Contains<T>(List<T> list, int id) where T : ILookupData
        {
            foreach (T item in list)
            {
                if (item.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        // Special for GeographicsMapPoint
        [DataMember]
        public double? Latitude { get; set; }

        // Special for GeographicsMapPoint
        [DataMember]
        public double? Longitude { get; set; }

        // Special for GeographicsMapPoint
        [DataMember]
        public double? Zoom { get; set; }
    }
}
