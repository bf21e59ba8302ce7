/*
 * Loads operational domains, weather stations, crop types, valves, internal flags, main lines and
 * field units into maps keyed by id, then links each valve and flag to a domain and each domain to
 * a weather station and a percentage factor. From these it computes daily irrigation factors,
 * volumes and totals over a range of days. Each daily series is an array of DaysRange slots in
 * which slot i holds the value for the date i days before BaseDate. Order matters: set DaysRange
 * and BaseDate first, then call the Fill overloads, then the Build methods, and only then the
 * calculation methods. When a lookup fails, the calculation methods mostly fall back to neutral
 * values such as 1, 100 or 0.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYTAREX.Application
{
    /// <summary>
    /// Provides necessary data to calculate program quantity in various calculation methods
    /// Calculates the current quantity or quantity for next 45 days
    /// Also provides actual ET for this calculation
    /// it can be used in ETo calculation, Conventional calculation and Semi-Automatic calculation
    /// </summary>
    public class ProgramQuantityCalculationData
    {
        /// <summary>
        /// Switches that let callers leave out the crop-type user factor, the domain factor and the
        /// division by valve efficiency in the calculation methods. They only control whether a
        /// value is used; the fill and build methods ignore them.
        /// </summary>
        public bool UseCropTypeUserFactor = true;
        public bool UseOpDomainFactor = true;
        public bool UseValveEfficiency = true;
        /// <summary>
        /// Length of every daily array built here. Set it before BuildEtsData and the dated Fill
        /// overloads, because they size their arrays from it. The range readers below do not check
        /// bounds, so the indices passed to them must stay inside it.
        /// </summary>
        public int DaysRange = 45;
        /// <summary>
        /// Reference day for slot 0, where slot i means i days before this date. With BaseDate as
        /// day D, a value dated D-2 goes to slot 2, and one dated D+1 gets -1 and is dropped.
        /// Changing it after filling leaves the arrays aligned to the old date.
        /// </summary>
        public DateTime BaseDate = DateTime.Today;


        /// <summary>
        /// Domains keyed by Id; every Build method checks domain ids against this map.
        /// </summary>
        public Dictionary<int, OperationalDomain> OpDomainMap = new Dictionary<int, OperationalDomain>();
        /// <summary>
        /// Per domain id, the weather station chosen by BuildOpDomainWeatherStationMap, or null
        /// when no level of the chain supplies one.
        /// </summary>
        public Dictionary<int, WeatherStation> OpDomainWeatherStationMap = new Dictionary<int, WeatherStation>();
        /// <summary>
        /// Per domain id, a percentage from BuildOpDomainFactorMap; 100 is neutral, and readers
        /// divide by 100 before multiplying.
        /// </summary>
        public Dictionary<int, double> OpDomainFactorMap = new Dictionary<int, double>();

        /// <summary>
        /// Only stations present here can be assigned to domains or have their ET gaps filled by
        /// BuildEtsData.
        /// </summary>
        public Dictionary<int, WeatherStation> WeatherStationsMap = new Dictionary<int, WeatherStation>();
        /// <summary>
        /// For each WeatherStation, provides array of Et Values
        /// </summary>
        public Dictionary<int, double[]> WeatherStationEtValues = new Dictionary<int, double[]>(); // day range

        /// <summary>
        /// GetAutomaticVolumeForValve applies Kc and user factors only for crop types present here,
        /// and GetCropTypeKcsAvg returns 1 for crop types missing here.
        /// </summary>
        public Dictionary<int, CropType> CropTypeMap = new Dictionary<int, CropType>();
        /// <summary>
        /// Per CropTypeId an array of Kcs for each day will be provided
        /// </summary>
        public Dictionary<int, double[]> CropTypeKcs = new Dictionary<int, double[]>(); // day range

        /// <summary>
        /// Per CropTypeId an array of UserFactors for each day will be provided
        /// </summary>
        public Dictionary<int, double[]> CropTypeUserFactors = new Dictionary<int, double[]>(); // day range
        /// <summary>
        /// Per crop type id, daily depth already scaled by the crop type's Factor percentage.
        /// </summary>
        public Dictionary<int, double[]> CropTypeDailyDepth = new Dictionary<int, double[]>(); // day range

        public Dictionary<int, DOValve> ValvesMap = new Dictionary<int, DOValve>();
        public Dictionary<int, DummyFlag> IntFlagsMap = new Dictionary<int, DummyFlag>();
        public Dictionary<int, MainLine> MainLinesMap = new Dictionary<int, MainLine>();
        public Dictionary<int, FieldUnit> FieldUnitsMap = new Dictionary<int, FieldUnit>();

        /// <summary>
        /// Per valve id, the resolved domain id, or 0 when none could be found.
        /// </summary>
        public Dictionary<int, int> ValveOpDomainMap = new Dictionary<int, int>();
        /// <summary>
        /// Per internal flag id, the domain id of its field unit, or 0.
        /// </summary>
        public Dictionary<int, int> IntFlagOpDomainMap = new Dictionary<int, int>();


        #region build & fill
        /// <summary>
        /// Finds each domain's weather station by walking from the domain up its Parent chain. The
        /// first level with WSImpact set, WS &gt; 0, WSType 0 and a station present in
        /// WeatherStationsMap wins. A domain whose own WSImpact is false gets null without any
        /// walk, and an ancestor counts only if its own WSImpact is also set. OpDomainMap and
        /// WeatherStationsMap must be filled first.
        /// </summary>
        public void BuildOpDomainWeatherStationMap()
        {
            // Cleared first so that the Add calls below do not throw on a repeated call.
            OpDomainWeatherStationMap.Clear();

            foreach (var opd in OpDomainMap.Values)
            {
                OpDomainWeatherStationMap.Add(opd.Id, null);

                if (opd.WSImpact)
                    for (var od = opd; od != null; od = od.Parent)  // itereate till parent be null
                    {
                        if (od.WS > 0 && od.WSImpact && od.WSType == 0 && WeatherStationsMap.ContainsKey(od.WS))
                        {
                            OpDomainWeatherStationMap[opd.Id] = WeatherStationsMap[od.WS];

                            break;
                        }
                    }
            }
        }

        /// <summary>
        /// Resolves each domain's factor along the same Parent chain: the first level with
        /// FactorImpact set and FactorType 0 supplies its Factor. Example: a child with
        /// FactorImpact but FactorType 1, under a parent with FactorImpact, FactorType 0 and Factor
        /// 80, gets 80. Domains without FactorImpact, or with no matching level, keep the neutral
        /// 100.
        /// </summary>
        public void BuildOpDomainFactorMap()
        {
            OpDomainFactorMap.Clear();

            foreach (var opd in OpDomainMap.Values)
            {
                OpDomainFactorMap.Add(opd.Id, 100);

                if (opd.FactorImpact)
                    for (var od = opd; od != null; od = od.Parent) // itereate till parent be null
                    {
                        if (od.FactorImpact && od.FactorType == 0)
                        {
                            OpDomainFactorMap[opd.Id] = od.Factor;

                            break;
                        }
                    }
            }
        }

        /// <summary>
        /// Turns raw ET records into one DaysRange array per station. For each station and calendar
        /// day the first record wins, and later duplicates are ignored. Records dated after
        /// BaseDate, or more than DaysRange-1 days before it, are dropped. Empty slots start as
        /// NaN.
        /// </summary>
        public void BuildEtsData(List<WeatherStationUsedET> usedETValues)
        {
            WeatherStationEtValues.Clear();

            Dictionary<int, Dictionary<DateTime, WeatherStationUsedET>> tempValues = new Dictionary<int, Dictionary<DateTime, WeatherStationUsedET>>();
            foreach (WeatherStationUsedET et in usedETValues)
            {
                if (!tempValues.ContainsKey(et.WeatherStationId)) tempValues.Add(et.WeatherStationId, new Dictionary<DateTime, WeatherStationUsedET>());
                if (!tempValues[et.WeatherStationId].ContainsKey(et.Date.Date)) tempValues[et.WeatherStationId].Add(et.Date.Date, et);
            }

            foreach (int wsId in tempValues.Keys)
            {
                double[] etValues = new double[DaysRange];
                for (int index = 0; index < DaysRange; index++) etValues[index] = double.NaN;

                foreach (DateTime d in tempValues[wsId].Keys)
                {
                    // Counts days back from BaseDate, so BaseDate is 0 and the day before is 1.
                    int dateIndex = (int)(BaseDate - d).TotalDays;
                    if (dateIndex >= 0 && dateIndex <= etValues.Length - 1)
                        etValues[dateIndex] = tempValues[wsId][d].Value;
                }

                WeatherStationEtValues.Add(wsId, etValues);
            }

            // Gap fill, done only for stations present in WeatherStationsMap. Walking from the
            // oldest slot toward slot 0, each empty slot (NaN or double.MinValue) takes the value
            // of the nearest older slot. Example: slots 3 to 0 holding 5, NaN, NaN, 6 become 5, 5,
            // 5, 6. Slots older than the first real value stay NaN, and so do all gaps of stations
            // not in the map, so Fill(List<WeatherStation>) must run before this method.
            foreach (int wsId in WeatherStationEtValues.Keys)
            {
                if (WeatherStationsMap.ContainsKey(wsId))
                {
                    WeatherStation ws = WeatherStationsMap[wsId];
                    if (WeatherStationEtValues.ContainsKey(wsId))
                    {
                        var et = WeatherStationEtValues[wsId];
                        if (et != null)
                        {
                            double lastSetValue = double.NaN;
                            for (int index = et.Length - 1; index >= 0; index--)
                            {
                                if (!double.IsNaN(et[index]) && et[index] != double.MinValue)
                                {
                                    lastSetValue = et[index];
                                }
                                else
                                {
                                    et[index] = lastSetValue;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the domain map; when an id repeats, the first domain in the list is kept. The
        /// other entity Fill overloads below follow the same rule.
        /// </summary>
        public void Fill(List<OperationalDomain> domains)
        {
            OpDomainMap.Clear();

            foreach (OperationalDomain domain in domains)
                if (!OpDomainMap.ContainsKey(domain.Id)) OpDomainMap.Add(domain.Id, domain);
        }

        public void Fill(List<WeatherStation> weatherStations)
        {
            WeatherStationsMap.Clear();
            foreach (WeatherStation weatherStation in weatherStations)
                if (!WeatherStationsMap.ContainsKey(weatherStation.Id)) WeatherStationsMap.Add(weatherStation.Id, weatherStation);
        }

        public void Fill(List<CropType> cropTypes)
        {
            CropTypeMap.Clear();
            foreach (CropType cropType in cropTypes)
                if (!CropTypeMap.ContainsKey(cropType.Id)) CropTypeMap.Add(cropType.Id, cropType);
        }

        public void Fill(List<DOValve> valves)
        {
            ValvesMap.Clear();
            foreach (DOValve valve in valves)
                if (!ValvesMap.ContainsKey(valve.Id)) ValvesMap.Add(valve.Id, valve);
        }

        public void Fill(List<DummyFlag> flags)
        {
            IntFlagsMap.Clear();
            foreach (DummyFlag flag in flags)
                if (!IntFlagsMap.ContainsKey(flag.Id)) IntFlagsMap.Add(flag.Id, flag);
        }

        public void Fill(List<MainLine> mainLines)
        {
            MainLinesMap.Clear();
            foreach (MainLine mainLine in mainLines)
                if (!MainLinesMap.ContainsKey(mainLine.Id)) MainLinesMap.Add(mainLine.Id, mainLine);
        }

        public void Fill(List<FieldUnit> fieldUnits)
        {
            FieldUnitsMap.Clear();
            foreach (FieldUnit fieldUnit in fieldUnits)
                if (!FieldUnitsMap.ContainsKey(fieldUnit.Id)) FieldUnitsMap.Add(fieldUnit.Id, fieldUnit);
        }

        /// <summary>
        /// Builds a daily Kc array per crop type, with double.MinValue marking a slot as unset. A
        /// record dated inside the window sets its slot, so a later record for the same day
        /// overwrites an earlier one. A record older than the window goes into the last slot only
        /// while that slot is unset, so the first such record in the list wins there, unless a
        /// record dated exactly on the last slot arrives. Future-dated records are dropped.
        /// </summary>
        public void Fill(List<CropTypeKc> cropTypeKcs)
        {
            CropTypeKcs.Clear();
            foreach (CropTypeKc kc in cropTypeKcs)
            {
                if (!CropTypeKcs.ContainsKey(kc.CropTypeId))
                {
                    CropTypeKcs.Add(kc.CropTypeId, new double[DaysRange]);
                    for (int index = 0; index < CropTypeKcs[kc.CropTypeId].Length; index++) CropTypeKcs[kc.CropTypeId][index] = double.MinValue;
                }
                double[] vals = CropTypeKcs[kc.CropTypeId];
                var dateIndex = (int)(BaseDate - kc.Date.Date).TotalDays;
                var last = vals.Length - 1;
                if (dateIndex > last)
                {
                    if (double.IsNaN(vals[last]) || vals[last] == double.MinValue) vals[last] = kc.Value;
                }
                else if (dateIndex >= 0)
                {
                    vals[dateIndex] = kc.Value;
                }
            }

            // Backfill: walking from the oldest slot toward slot 0, each unset slot copies the
            // nearest older Kc, and slots older than any known Kc become 0. Example: a Kc of 0.8
            // only at slot 10 gives 0 in slots 11 to 44 and 0.8 in slots 0 to 9.
            foreach (int ctId in CropTypeKcs.Keys)
            {
                var x = CropTypeKcs[ctId];
                var last = 0d;
                for (int i = x.Length - 1; i >= 0; i--)
                {
                    if (!double.IsNaN(x[i]) && x[i] != double.MinValue)
                    {
                        last = x[i];
                    }
                    else
                    {
                        x[i] = last;
                    }
                }
            }
        }

        /// <summary>
        /// Builds daily user-factor percentages per crop type in the same way as the Kc fill, with
        /// NaN as the unset marker. With updateForToday false the reference day moves to BaseDate +
        /// 1, so slot 0 is the day after BaseDate and a factor dated BaseDate lands in slot 1. This
        /// puts these arrays one slot away from the indices GetDateIndex returns.
        /// </summary>
        public void Fill(List<CropTypeUserFactor> cropTypeUserFactors, bool updateForToday)
        {
            CropTypeUserFactors.Clear();
            foreach (CropTypeUserFactor userFactor in cropTypeUserFactors)
            {
                if (!CropTypeUserFactors.ContainsKey(userFactor.CropTypeId))
                {
                    CropTypeUserFactors.Add(userFactor.CropTypeId, new double[DaysRange]);
                    for (int index = 0; index < DaysRange; index++) CropTypeUserFactors[userFactor.CropTypeId][index] = double.NaN;
                }
                double[] vals = CropTypeUserFactors[userFactor.CropTypeId];
                var d = BaseDate;
                if (!updateForToday) d = BaseDate.AddDays(1);
                var dateIndex = (int)(d - userFactor.Date.Date).TotalDays;
                var last = vals.Length - 1;
                if (dateIndex > last)
                {
                    if (double.IsNaN(vals[last]) || vals[last] == double.MinValue) vals[last] = userFactor.Value;
                }
                else if (dateIndex >= 0)
                {
                    vals[dateIndex] = userFactor.Value;
                }
            }

            // Backfill as for Kc, but days older than any known factor get 100, the neutral
            // percentage.
            foreach (int ctId in CropTypeUserFactors.Keys)
            {
                var x = CropTypeUserFactors[ctId];
                var last = 100d;
                for (int i = x.Length - 1; i >= 0; i--)
                {
                    if (!double.IsNaN(x[i]) && x[i] != double.MinValue)
                    {
                        last = x[i];
                    }
                    else
                    {
                        x[i] = last;
                    }
                }
            }
        }

        /// <summary>
        /// Builds daily irrigation depth per crop type. When the record has a CropType, the depth
        /// is scaled by its Factor percentage, so depth 5 with Factor 80 stores 4. New arrays are
        /// not pre-marked, so each slot starts at 0.
        /// </summary>
        public void Fill(List<CropTypeDailyDepth> cropTypeDailyDepths)
        {
            CropTypeDailyDepth.Clear();
            foreach (CropTypeDailyDepth dep in cropTypeDailyDepths)
            {
                if (!CropTypeDailyDepth.ContainsKey(dep.CropTypeId))
                {
                    CropTypeDailyDepth.Add(dep.CropTypeId, new double[DaysRange]);
                }
                double[] vals = CropTypeDailyDepth[dep.CropTypeId];
                var dateIndex = (int)(BaseDate - dep.Date).TotalDays;
                var last = vals.Length - 1;
                if (dateIndex > last)
                {
                    if (double.IsNaN(vals[last]) || vals[last] == double.MinValue)
                    {
                        if (dep.CropType != null)
                            vals[last] = dep.Depth * dep.CropType.Factor / 100;
                        else
                            vals[last] = dep.Depth;
                    }
                }
                else if (dateIndex >= 0)
                {
                    if (dep.CropType != null)
                        vals[dateIndex] = dep.Depth * dep.CropType.Factor / 100;
                    else
                        vals[dateIndex] = dep.Depth;
                }
            }

            // Unlike the Kc and user-factor fills, empty days are not copied from older days; any
            // NaN or MinValue slot is simply set to 0.
            foreach (int ctId in CropTypeDailyDepth.Keys)
            {
                var x = CropTypeDailyDepth[ctId];
                for (int i = x.Length - 1; i >= 0; i--)
                {
                    if (double.IsNaN(x[i]) || x[i] == double.MinValue)
                    {
                        x[i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each valve's domain in priority order. First comes the valve's own
        /// OperationalDomainId when it is positive and known. Next, for a valve owned by a main
        /// line, comes that main line's domain, then the field unit's domain. Otherwise the valve
        /// gets 0. ValvesMap, OpDomainMap, MainLinesMap and FieldUnitsMap must be filled first.
        /// </summary>
        public void BuildValveOpDomainMap()
        {
            ValveOpDomainMap.Clear();

            foreach (DOValve valve in ValvesMap.Values)
            {
                ValveOpDomainMap.Add(valve.Id, 0);

                if (valve.OperationalDomainId > 0 && OpDomainMap.ContainsKey(valve.OperationalDomainId))
                {
                    ValveOpDomainMap[valve.Id] = valve.OperationalDomainId;
                }
                else
                {
                    if (valve.OwnerType == (int)IccEntityType.MainLine && valve.OwnerID > 0 && MainLinesMap.ContainsKey(valve.OwnerID))
                    {
                        var mainline = MainLinesMap[valve.OwnerID];
                        if (mainline.OperationalDomainId > 0 && OpDomainMap.ContainsKey(mainline.OperationalDomainId))
                        {
                            ValveOpDomainMap[valve.Id] = mainline.OperationalDomainId;
                            // Skips the field-unit fallback once the main line has supplied a
                            // domain.
                            continue;
                        }
                    }
                    if (FieldUnitsMap.ContainsKey(valve.FieldUnitId))
                    {
                        var fu = FieldUnitsMap[valve.FieldUnitId];
                        if (fu.OperationalDomainId > 0 && OpDomainMap.ContainsKey(fu.OperationalDomainId))
                        {
                            ValveOpDomainMap[valve.Id] = fu.OperationalDomainId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flags get their domain only through their field unit; the result is 0 when the field
        /// unit or its domain is unknown.
        /// </summary>
        public void BuildIntFlagOpDomainMap()
        {
            IntFlagOpDomainMap.Clear();

            foreach (DummyFlag flag in IntFlagsMap.Values)
            {
                IntFlagOpDomainMap.Add(flag.Id, 0);

                if (FieldUnitsMap.ContainsKey(flag.FieldUnitId))
                {
                    FieldUnit fu = FieldUnitsMap[flag.FieldUnitId];
                    if (fu.OperationalDomainId > 0 && OpDomainMap.ContainsKey(fu.OperationalDomainId))
                    {
                        IntFlagOpDomainMap[flag.Id] = fu.OperationalDomainId;
                    }
                }
            }
        }
        #endregion

        #region Quantity calculation
        /// <summary>
        /// Gets the factor that can be used in semi automatic water volume calculation that involves ET factor
        /// </summary>
        /// <param name="index">date index</param>
        /// <param name="valveId">valve this calculation done for</param>
        /// <returns>Factor info</returns>
        public double GetSemiAutomaticFactorForValve(int index, int valveId)
        {
            // Returns a multiplier, or 1 when the valve is unknown. It multiplies the day's ET
            // over the station's BaseET by the domain factor over 100 and by the crop type's user
            // factor over 100. Example: ET 6, BaseET 5, domain factor 80 and user factor 110 give
            // 1.2 × 0.8 × 1.1 = 1.056. Each part stays 1 when its data or switch is missing. index
            // must be 0 or more, and an ET slot that is still NaN makes the result NaN.
            double factor = 1, etFactor = 1, opFactor = 1;
            DOValve valve = null;
            if (ValvesMap.ContainsKey(valveId)) valve = ValvesMap[valveId];
            if (valve == null) return 1;

            OperationalDomain opDomain = null;
            WeatherStation weatherStation = null;
            if (ValveOpDomainMap.ContainsKey(valveId))
            {
                int domainId = ValveOpDomainMap[valveId];
                if (OpDomainMap.ContainsKey(domainId)) opDomain = OpDomainMap[domainId];
                if (OpDomainWeatherStationMap.ContainsKey(domainId)) weatherStation = OpDomainWeatherStationMap[domainId];
            }
            if (opDomain != null && weatherStation != null && weatherStation.BaseET > 0 && WeatherStationEtValues.ContainsKey(weatherStation.Id))
            {
                double[] ets = WeatherStationEtValues[weatherStation.Id];
                if (ets != null && ets.Length > index) etFactor = ets[index] / weatherStation.BaseET;
            }
            if (UseOpDomainFactor && opDomain != null && opDomain.FactorImpact && OpDomainFactorMap.ContainsKey(opDomain.Id)) opFactor = OpDomainFactorMap[opDomain.Id] / 100;
            factor = etFactor * opFactor;

            //for semi automatic we dont use Kc factor of the valve
            //since Kc is already included in ET factor

            if (valve.CropTypeId > 0)
            {
                double[] factors = null;
                if (UseCropTypeUserFactor && CropTypeUserFactors.ContainsKey(valve.CropTypeId)) factors = CropTypeUserFactors[valve.CropTypeId];
                // The user factor is read from slot 0 whatever index is passed, and the crop type
                // does not need to be in CropTypeMap.
                if (factors != null && factors.Length > 0) factor *= factors[0] / 100;
            }

            return factor; 
        }

        /// <summary>
        /// Gets the factor that can be used in semi automatic water volume calculation that involves ET factor for the internal flag
        /// </summary>
        /// <param name="index">date index</param>
        /// <param name="flagId">flag this calculation done for</param>
        /// <returns>Factor info</returns>
        public double GetSemiAutomaticFactorForInternalFlag(int index, int flagId)
        {
            // Same multiplier as for valves, taken from the flag's domain in IntFlagOpDomainMap,
            // but without any crop-type user factor.
            double factor = 1, etFactor = 1, opFactor = 1;
            DummyFlag flag = null;
            if (IntFlagsMap.ContainsKey(flagId)) flag = IntFlagsMap[flagId];
            if (flag == null) return 1;

            OperationalDomain opDomain = null;
            WeatherStation weatherStation = null;
            if (IntFlagOpDomainMap.ContainsKey(flagId))
            {
                int domainId = IntFlagOpDomainMap[flagId];
                if (OpDomainMap.ContainsKey(domainId)) opDomain = OpDomainMap[domainId];
                if (OpDomainWeatherStationMap.ContainsKey(domainId)) weatherStation = OpDomainWeatherStationMap[domainId];
            }
            if (opDomain != null && weatherStation != null && weatherStation.BaseET > 0 && WeatherStationEtValues.ContainsKey(weatherStation.Id))
            {
                double[] ets = WeatherStationEtValues[weatherStation.Id];
                if (ets != null && ets.Length > index) etFactor = ets[index] / weatherStation.BaseET;
            }
            if (UseOpDomainFactor && opDomain != null && opDomain.FactorImpact && OpDomainFactorMap.ContainsKey(opDomain.Id)) opFactor = OpDomainFactorMap[opDomain.Id] / 100;
            factor = etFactor * opFactor;

            return factor;
        }

        /// <summary>
        /// Returns the ids of valves whose positive CropTypeId is in the list, in ValvesMap order.
        /// Duplicate ids in the list are collapsed by a dictionary used as a set.
        /// </summary>
        public List<int> GetValvesForCropTypes(List<int> cropTypeIds)
        {
            List<int> validValves = new List<int>();
            Dictionary<int, int> cropTypes = new Dictionary<int, int>();
            foreach (int cropTypeId in cropTypeIds)
                if (!cropTypes.ContainsKey(cropTypeId)) cropTypes.Add(cropTypeId, 0);
            foreach (DOValve valve in ValvesMap.Values)
            {
                if (valve.CropTypeId > 0 && cropTypes.ContainsKey(valve.CropTypeId))
                {
                    validValves.Add(valve.Id);
                }
            }
            return validValves;
        }

        /// <summary>
        /// Matches valves by their resolved domain, so BuildValveOpDomainMap must have run. Because
        /// unresolved valves map to 0, passing 0 in the list returns those valves.
        /// </summary>
        public List<int> GetValvesForDomains(List<int> opDomains)
        {
            List<int> validValves = new List<int>();
            Dictionary<int, int> domains = new Dictionary<int, int>();
            foreach (int opDomain in opDomains)
                if (!domains.ContainsKey(opDomain)) domains.Add(opDomain, 0);
            foreach (DOValve valve in ValvesMap.Values)
            {
                if (ValveOpDomainMap.ContainsKey(valve.Id))
                {
                    int domainId = ValveOpDomainMap[valve.Id];
                    if (domains.ContainsKey(domainId))
                    {
                        validValves.Add(valve.Id);
                    }
                }
            }
            return validValves;
        }

        public CropType GetCropType(int ctId)
        {
            if (CropTypeMap.ContainsKey(ctId)) return CropTypeMap[ctId];
            return null;
        }
        public OperationalDomain GetOperationalDomain(int odId)
        {
            if (OpDomainMap.ContainsKey(odId)) return OpDomainMap[odId];
            return null;
        }

        /// <summary>
        /// Gets the volumecalculated by automatic method 
        /// VolumeML = Valve.Area * [ET * Kc * dKpa * dOpFactor * dUF]  
        /// </summary>
        /// <param name="index">dailyIndex</param>
        /// <param name="valveId">valve id this calculation for</param>
        /// <returns>volume in ML</returns>
        public double GetAutomaticVolumeForValve(int index, int valveId)
        {
            // Multiplies the day's ET by the domain factor over 100, by the user factor in slot 0
            // over 100, and by Kc. It then multiplies by GroundArea and divides by Efficiency when
            // that is positive and the switch is on. Example: ET 6, factor 80, user factor 100, Kc
            // 0.5, GroundArea 10 and Efficiency 0.8 give 6 × 0.8 × 1 × 0.5 × 10 / 0.8 = 30.
            // Without a resolved station the volume stays 0, so the result is 0. BaseET plays no
            // part here.
            double volume = 0;
            double opFactor = 1;

            DOValve valve = null;
            if (ValvesMap.ContainsKey(valveId)) valve = ValvesMap[valveId];
            if (valve == null) return 0;

            OperationalDomain opDomain = null;
            WeatherStation weatherStation = null;
            if (ValveOpDomainMap.ContainsKey(valveId))
            {
                int domainId = ValveOpDomainMap[valveId];
                if (OpDomainMap.ContainsKey(domainId)) opDomain = OpDomainMap[domainId];
                if (OpDomainWeatherStationMap.ContainsKey(domainId)) weatherStation = OpDomainWeatherStationMap[domainId];
            }
            if (opDomain != null && weatherStation != null && WeatherStationEtValues.ContainsKey(weatherStation.Id))
            {
                double[] ets = WeatherStationEtValues[weatherStation.Id];
                if (ets != null && ets.Length > index) volume = ets[index];
            }
            if (UseOpDomainFactor && opDomain != null && opDomain.FactorImpact && OpDomainFactorMap.ContainsKey(opDomain.Id)) opFactor = OpDomainFactorMap[opDomain.Id] / 100;
            volume *= opFactor;

            // if valve has a crop type, include kcs and user factors
            if (valve.CropTypeId > 0 && CropTypeMap.ContainsKey(valve.CropTypeId))
            {
                CropType ct = CropTypeMap[valve.CropTypeId];

                double[] userFactors = null;
                if (UseCropTypeUserFactor && CropTypeUserFactors.ContainsKey(valve.CropTypeId)) userFactors = CropTypeUserFactors[valve.CropTypeId];
                if (userFactors != null && userFactors.Length > 0) volume *= userFactors[0] / 100;

                double kc = 1;
                // A fixed Kc on the crop type overrides the daily array; a missing array or an
                // out-of-range index leaves Kc at 1.
                if (ct.UseFixKc)
                {
                    kc = ct.Kc;
                }
                else
                {
                    double[] kcs = null;
                    if (CropTypeKcs.ContainsKey(valve.CropTypeId)) kcs = CropTypeKcs[valve.CropTypeId];
                    if (kcs != null && index >= 0 && index < kcs.Length) kc = kcs[index];
                }
                volume *= kc;
            }
            // area / value efficiency
            double m3 = valve.GroundArea * volume;
            if (UseValveEfficiency && valve.Efficiency > 0) m3 /= valve.Efficiency;
            return m3;
        }

        public double GetDailyDepthVolumeForValve(int index, int valveId)
        {
            // Computes the volume from the crop type's stored daily depth instead of ET:
            // depth[index] × GroundArea × domain factor/100 × slot-0 user factor/100, divided by
            // Efficiency as above. Example: depth 4, GroundArea 10, domain factor 100, user factor
            // 90 and Efficiency 1 give 36. A valve without a crop type, or without a depth array,
            // gives 0.
            double volume = 0;
            double factor = 1;

            DOValve valve = null;
            if (ValvesMap.ContainsKey(valveId)) valve = ValvesMap[valveId];
            if (valve == null) return 0;

            OperationalDomain opDomain = null;
            if (ValveOpDomainMap.ContainsKey(valveId))
            {
                int domainId = ValveOpDomainMap[valveId];
                if (OpDomainMap.ContainsKey(domainId)) opDomain = OpDomainMap[domainId];
            }
            if (UseOpDomainFactor && opDomain != null && opDomain.FactorImpact && OpDomainFactorMap.ContainsKey(opDomain.Id)) factor = OpDomainFactorMap[opDomain.Id] / 100;

            // if valve has a crop type, include user factors and daily depth
            if (valve.CropTypeId > 0)
            {
                double[] userFactors = null;
                if (UseCropTypeUserFactor && CropTypeUserFactors.ContainsKey(valve.CropTypeId)) userFactors = CropTypeUserFactors[valve.CropTypeId];
                if (userFactors != null && userFactors.Length > 0) factor *= userFactors[0] / 100;

                double[] depth = null;
                if (CropTypeDailyDepth.ContainsKey(valve.CropTypeId)) depth = CropTypeDailyDepth[valve.CropTypeId];
                if (depth != null && index >= 0 && index < depth.Length) volume = depth[index];
            }

            double m3 = valve.GroundArea * volume * factor;
            if (UseValveEfficiency && valve.Efficiency > 0) m3 /= valve.Efficiency;
            return m3;
        }

        public int GetDateIndex(DateTime date)
        {
            // Uses the same day count as the ET, Kc and depth fills, so the result addresses their
            // slots: the day before BaseDate is 1 and the day after is -1.
            return (int)(BaseDate - date.Date).TotalDays;
        }

        /// <summary>
        /// Gets the crop type of the valve
        /// </summary>
        /// <param name="v">valveid</param>
        /// <returns>crop type id</returns>
        public int GetValveCropType(int v)
        {
            if (!ValvesMap.ContainsKey(v)) return 0;
            return ValvesMap[v].CropTypeId;
        }
        /// <summary>
        /// Gets the operational domain of the valve
        /// </summary>
        /// <param name="v">valve id</param>
        /// <returns>operational domain id</returns>
        public int GetValveOpDomain(int v)
        {
            // Returns 0 both for unknown valves and for valves with no resolved domain.
            if (!ValveOpDomainMap.ContainsKey(v)) return 0;
            return ValveOpDomainMap[v];
        }
        /// <summary>
        /// Gets the operational domain of the internal flag
        /// </summary>
        /// <param name="v">flag id</param>
        /// <returns>operational domain id</returns>
        public int GetInternalFlagOpDomain(int v)
        {
            if (!IntFlagOpDomainMap.ContainsKey(v)) return 0;
            return IntFlagOpDomainMap[v];
        }
        /// <summary>
        /// Gets averaged User Factor for crop type for specific period
        /// </summary>
        /// <param name="cropTypeId">Crop Type Id</param>
        /// <param name="startIndex">index of date to start counting from</param>
        /// <param name="irrigationDays">number of days to average from</param>
        /// <returns></returns>
        public double GetCropTypeUserFactorAvg(int cropTypeId, int startIndex, int irrigationDays)
        {
            if (irrigationDays <= 0) irrigationDays = 1;

            // Returns the value in slot 0 of the crop type's user-factor array, or the neutral 100
            // when there is none.
            if (!CropTypeUserFactors.ContainsKey(cropTypeId)) return 100;
            var vals = CropTypeUserFactors[cropTypeId];
            if (vals == null || vals.Length == 0) return 100;
            return vals[0];
        }
        /// <summary>
        /// Gets average Kc for crop type for specific period
        /// </summary>
        /// <param name="cropTypeId">Crop Type Id</param>
        /// <param name="startIndex">index of date to start counting from</param>
        /// <param name="irrigationDays">number of days to average from</param>
        /// <returns></returns>
        public double GetCropTypeKcsAvg(int cropTypeId, int startIndex, int irrigationDays)
        {
            // A non-positive day count is treated as one day, which also keeps the later division
            // from being by zero.
            if (irrigationDays <= 0) irrigationDays = 1;

            if (!CropTypeMap.ContainsKey(cropTypeId)) return 1;
            var ct = CropTypeMap[cropTypeId];
            // A fixed Kc is returned unchanged, whatever the period.
            if (ct.UseFixKc) return ct.Kc;

            if (!CropTypeKcs.ContainsKey(cropTypeId)) return 1;
            var vals = CropTypeKcs[cropTypeId];
            if (vals == null) return 1;
            // Averages slots startIndex through startIndex + irrigationDays - 1 without a bounds
            // check. Callers must keep startIndex ≥ 0 and startIndex + irrigationDays ≤ DaysRange,
            // or an IndexOutOfRangeException is thrown. Example: Kcs 0.8, 0.8 and 0.6 from
            // startIndex 0 over 3 days average 0.733.
            double v = 0;
            for (int i = 0; i < irrigationDays; i++)
            {
                v += vals[startIndex + i];
            }
            v /= irrigationDays;
            return v;
        }
        /// <summary>
        /// Gets the total depth(mm) for crop type for specific period
        /// </summary>
        /// <param name="cropTypeId">Crop Type Id</param>
        /// <param name="startIndex">index of date to start counting from</param>
        /// <param name="irrigationDays">number of days to average from</param>
        /// <returns></returns>
        public double GetCropTypeTotalDepth(int cropTypeId, int startIndex, int irrigationDays)
        {
            if (irrigationDays <= 0) irrigationDays = 1;

            // Unknown crop types contribute no depth.
            if (!CropTypeDailyDepth.ContainsKey(cropTypeId)) return 0;
            var vals = CropTypeDailyDepth[cropTypeId];
            if (vals == null) return 0;
            // Sums the same unchecked slot range as GetCropTypeKcsAvg, so the same bounds rule
            // applies; the total is returned without dividing.
            double v = 0;
            for (int i = 0; i < irrigationDays; i++)
            {
                v += vals[startIndex + i];
            }
            return v;
        }
        /// <summary>
        /// Gets total ET value (mm) of weatherstation for specific period
        /// </summary>
        /// <param name="opDomainId">operational domain id</param>
        /// <param name="irrigationDays">number of days to average from</param>
        /// <param name="startIndex">index of date to start counting from</param>
        /// <returns>total ET (mm)</returns>
        public double GetTotalET(int opDomainId, int irrigationDays, int startIndex)
        {
            if (irrigationDays <= 0) irrigationDays = 1;

            // Note the argument order here is domain, days, start, unlike the crop-type methods. A
            // missing domain, station or ET array yields 0.
            if (opDomainId == 0) return 0;
            if (!OpDomainWeatherStationMap.ContainsKey(opDomainId)) return 0;
            var ws = OpDomainWeatherStationMap[opDomainId];
            if (ws == null) return 0;
            if (!WeatherStationEtValues.ContainsKey(ws.Id)) return 0;
            var ets = WeatherStationEtValues[ws.Id];
            if (ets == null) return 0;
            double v = 0;
            // Slots past the array end are skipped, and NaN or infinite slots add nothing, so ET
            // 4, NaN, 5 over three days totals 9. startIndex must not be negative.
            for (int i = startIndex; i < startIndex + irrigationDays; i++)
            {
                if (ets.Length > i)
                {
                    double d = ets[i];
                    if (!double.IsInfinity(d) && !double.IsNaN(d))
                        v += d;
                }
            }
            return v;
        }
        /// <summary>
        /// Gets Averaged ET Factor (ET/BaseET) for specific period
        /// </summary>
        /// <param name="opDomainId">operational domain id</param>
        /// <param name="irrigationDays">number of days to average from</param>
        /// <param name="startIndex">index of date to start counting from</param>
        /// <returns>Averaged ET Factor</returns>
        public double GetAverageETFactor(int opDomainId, int irrigationDays, int startIndex)
        {
            if (irrigationDays <= 0) irrigationDays = 1;

            if (opDomainId == 0) return 1;
            if (!OpDomainWeatherStationMap.ContainsKey(opDomainId)) return 1;
            var ws = OpDomainWeatherStationMap[opDomainId];
            if (ws == null) return 1;
            if (!WeatherStationEtValues.ContainsKey(ws.Id)) return 1;
            var ets = WeatherStationEtValues[ws.Id];
            if (ets == null) return 1;
            // A non-positive BaseET returns the neutral 1 instead of dividing by it.
            if (ws.BaseET <= 0) return 1;
            double v = 0;
            int c = 0;
            // Example: BaseET 5 and slots 6, NaN, 4 give (1.2 + 0.8) / 2 = 1.0. Slots past the
            // array end are skipped in the same way.
            for (int i = startIndex; i < startIndex + irrigationDays; i++)
            {
                if (ets.Length > i)
                {
                    double d = ets[i];
                    if (!double.IsNaN(d) && !double.IsInfinity(d))
                    {
                        c++;
                        d /= ws.BaseET;
                        v += d;
                    }
                }
            }
            // Only valid days are counted in the average. If no day is valid the method returns
            // the neutral 1.
            if (c > 0) return v / c;
            return 1;
        }
        /// <summary>
        /// Checks if specific operational domain can run or not
        /// </summary>
        /// <param name="opDomainId">operational domain id</param>
        /// <returns>if domain is stopped returns true otherwise false</returns>
        public bool IsDomainStop(int opDomainId)
        {
            // Domain id 0 and unknown domains count as running, and any non-zero Status counts as
            // stopped.
            if (opDomainId == 0) return false;
            OperationalDomain od = GetOperationalDomain(opDomainId);
            if (od == null) return false;
            return od.Status != 0;
        }
        #endregion
    }
}
