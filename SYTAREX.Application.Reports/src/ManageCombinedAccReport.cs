/*
 * Builds a combined accumulation report for valves, meters and virtual meters, grouped by the
 * sections of a CombinedAccReportDef. RunReport widens each section's chosen items with devices
 * looked up by field unit or operational domain, fetches accumulation history for the period, and
 * prunes items that show no data. It then fills an Item table of device and section rows and an
 * ItemAcc table with one row per item or section per time step, carries accumulators forward and
 * converts from litres before publishing both tables. FillExtraParameters adds units, decimal
 * places, captions and grouping flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SYTAREX.Application.Reports.Reports.CombinedAccReport;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;

namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Holds only the report definition between calls. RunReport removes pruned sections and
    /// section items from that same reportDef object, so a second run on one instance starts from
    /// the already pruned definition.
    /// </summary>
    public class ManageCombinedAccReport : ManageReport
    {
        /// <summary>
        /// Definition that drives both RunReport and FillExtraParameters; RunReport edits its
        /// Sections and SectionItems lists in place while pruning.
        /// </summary>
        private CombinedAccReportDef reportDef;
        
        private Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Builds the definition by deserializing rd.Definition as XML. The name and description
        /// come from rd, and the second base argument is the same fixed string the other
        /// constructor passes.
        /// </summary>
        public ManageCombinedAccReport(ReportDefinition rd): base(rd.Name, "CombinedAccReport.CombinedAccReport", rd.Description)
        {          
            var def = GetReportDefinition(rd);
            this.reportDef = def;
        }

        /// <summary>
        /// Takes a definition that is already built and passes an empty name and description;
        /// RunReport assigns ReportName from the localized resources no matter which constructor
        /// ran.
        /// </summary>
        public ManageCombinedAccReport(CombinedAccReportDef rd) : base(string.Empty, "CombinedAccReport.CombinedAccReport", "")
        {
            this.reportDef = rd;
        }

        /// <summary>
        /// Used only by the first constructor. Whatever DeserializeFromXML returns becomes
        /// reportDef, and FillExtraParameters checks that value for null before it uses it.
        /// </summary>
        private CombinedAccReportDef GetReportDefinition(ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<CombinedAccReportDef>(rd.Definition);
        }

        /// <summary>
        /// Sorts in place by record Id, with Time breaking ties. The per-device lists built later
        /// in RunReport keep this relative order, and the fill step depends on it because a later
        /// record can overwrite the accumulator values an earlier one set on the same period row.
        /// </summary>
        private static void SortHistory(List<HistoryValveAccumulation> acc)
        {
            acc.Sort(delegate (HistoryValveAccumulation a1, HistoryValveAccumulation a2)
                {
                    if (a1.Id == a2.Id)
                    {
                        return a1.Time.CompareTo(a2.Time);
                    }

                    return a1.Id.CompareTo(a2.Id);
                }
            );
        }

        /// <summary>
        /// Same ordering as the valve overload, applied to the combined list of meter and virtual
        /// meter records before that list is split by EntityType.
        /// </summary>
        private static void SortHistory(List<HistoryMeterAccumulation> acc)
        {
            acc.Sort(delegate (HistoryMeterAccumulation a1, HistoryMeterAccumulation a2)
                {
                    if (a1.Id == a2.Id)
                    {
                        return a1.Time.CompareTo(a2.Time);
                    }

                    return a1.Id.CompareTo(a2.Id);
                }
            );
        }

        /// <summary>
        /// Runs the whole report in one pass. When Sections is non-empty, SectionItems must be set,
        /// because the first loop iterates it directly. No data source is set when there are no
        /// sections, when a history call returns null, or when a check sees cancellation.
        /// </summary>
        public override async Task RunReport(CancellationToken cts)
        {
            // Stores the current language before any await; each later RestoreCurrentLang call
            // pairs with this.
            this.StoreCurrentLang();
            this.ReportName = SytarexDictionary.Reports_CombinedAccumulation;
                        
            // PrepareReport runs once with the definition, before any lookup or history call.
            await this.PrepareReport(this.reportDef);

            // With no sections the method ends here without calling SetDataSource.
            if (this.reportDef.Sections != null && this.reportDef.Sections.Count > 0)
            {
                // Maps a section id to its working item list. The list starts with the
                // definition's items, grows with looked-up devices, and is then pruned and rebuilt
                // before placeholder rows are created.
                var sectionsDictionary = new Dictionary<int, List<CombinedAccReportDef.SectionItem>>();
                // Maps a section id to an entity type and then to a set of item ids (the int value
                // is always 0). It keeps sectionsDictionary free of duplicate entries while lookup
                // results are merged.
                var selectedItems = new Dictionary<int, Dictionary<IccEntityType, Dictionary<int, int>>>();
                
                foreach (var sectionItem in this.reportDef.SectionItems)
                {
                    if (!sectionsDictionary.ContainsKey(sectionItem.SectionId))
                    {
                        sectionsDictionary.Add(sectionItem.SectionId, new List<CombinedAccReportDef.SectionItem>());
                    }

                    sectionsDictionary[sectionItem.SectionId].Add(sectionItem);
                    // The three type buckets are created together the first time a section is
                    // seen, so later indexing by DigitalOutput, MeterDI or VirtualMeter always
                    // finds a bucket.
                    if (!selectedItems.ContainsKey(sectionItem.SectionId))
                    {
                        selectedItems.Add(sectionItem.SectionId, new Dictionary<IccEntityType, Dictionary<int, int>>());
                        selectedItems[sectionItem.SectionId].Add(IccEntityType.DigitalOutput, new Dictionary<int, int>());
                        selectedItems[sectionItem.SectionId].Add(IccEntityType.MeterDI, new Dictionary<int, int>());
                        selectedItems[sectionItem.SectionId].Add(IccEntityType.VirtualMeter, new Dictionary<int, int>());
                    }
                    // Dictionary.Add throws ArgumentException if a section lists the same item id
                    // twice under one type. Items whose ItemType matches none of the three
                    // constants stay in sectionsDictionary but get no bucket entry.
                    if (sectionItem.ItemType == CombinedAccReportDef.ITEMTYPE_VALVE)
                    {
                        selectedItems[sectionItem.SectionId][IccEntityType.DigitalOutput].Add(sectionItem.Id, 0);
                    }
                    else if (sectionItem.ItemType == CombinedAccReportDef.ITEMTYPE_METER)
                    {
                        selectedItems[sectionItem.SectionId][IccEntityType.MeterDI].Add(sectionItem.Id, 0);
                    }
                    else if (sectionItem.ItemType == CombinedAccReportDef.ITEMTYPE_VIRTUALMETER)
                    {
                        selectedItems[sectionItem.SectionId][IccEntityType.VirtualMeter].Add(sectionItem.Id, 0);
                    }

                }

                // Report-wide id sets across all sections. Their keys are what the history service
                // is asked for, so a device's history is fetched only if some section put its id
                // here.
                var selectedValves = new Dictionary<int, int>();
                var selectedMeters = new Dictionary<int, int>();
                var selectedVirtualMeters = new Dictionary<int, int>();
                // Operational domain ids referenced by sections, each holding null until the
                // domain lookup after the loop fills it. hasSectionLookupData does the same for
                // field unit ids.
                var sectionLookupData = new Dictionary<int, LookupData>();
                var hasSectionLookupData = new Dictionary<int, LookupData>();
                // Each service object forces a server round trip and carries the caller's token.
                // The same instances are reused for every section.
                var secDOValSAL = new DOValveSAL { ForceServer = true, CT = cts };
                var secMeterSAL = new MeterDI_SAL { ForceServer = true, CT = cts };
                var secVirtMeterSAL = new VirtualMeterSAL { ForceServer = true, CT = cts };

                foreach (var section in this.reportDef.Sections)
                {
                    // Sections that had no definition items still get an empty list and the three
                    // type buckets, so every later access by section.Id finds an entry.
                    if (!sectionsDictionary.ContainsKey(section.Id))
                    {
                        sectionsDictionary.Add(section.Id, new List<CombinedAccReportDef.SectionItem>());
                    }

                    if (!selectedItems.ContainsKey(section.Id))
                    {
                        selectedItems.Add(section.Id, new Dictionary<IccEntityType, Dictionary<int, int>>());
                        selectedItems[section.Id].Add(IccEntityType.DigitalOutput, new Dictionary<int, int>());
                        selectedItems[section.Id].Add(IccEntityType.MeterDI, new Dictionary<int, int>());
                        selectedItems[section.Id].Add(IccEntityType.VirtualMeter, new Dictionary<int, int>());
                    }

                    // Per-section lookup results. They stay empty unless the content type is
                    // FieldUnit or OperationalDomain; in those cases the merge blocks after the
                    // switch copy them into the section.
                    var sectionValves = new List<DigitalOutputLookupData>();
                    var sectionMeters = new List<MeterLookupData>();
                    var sectionVirtualMeters = new List<MeterLookupData>();
                    List<DigitalOutputLookupData> sectionDigitalOutputData = null;

                    // ContentType is an int cast to IccEntityType. Content types other than the
                    // three cases leave all three lists empty and add nothing to the report-wide
                    // sets here.
                    switch ((IccEntityType)section.ContentType)
                    {
                        case IccEntityType.FieldUnit:
                            // Fetches the field unit's valves and keeps only those with MainValve
                            // false. The meters and virtual meters of the same field unit follow,
                            // with a cancellation check after each call.
                            var fieldUnitValves = await secDOValSAL.GetLookupByFieldUnit(section.ContentId, false);
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested) { return; }

                            sectionValves = new List<DigitalOutputLookupData>();
                            foreach (var val in fieldUnitValves)
                            {
                                if (!val.MainValve)
                                {
                                    sectionValves.Add(val);
                                }
                            }

                            var sectionmetersData = await secMeterSAL.GetLookup(section.ContentId, 0);
                            sectionMeters = sectionmetersData;
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested) { return; }
                            var sectionvirtmetersData = await secVirtMeterSAL.GetLookup(section.ContentId);

                            sectionVirtualMeters = sectionvirtmetersData;
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested) { return; }
                            // Registers the field unit id with a null placeholder. The
                            // FieldUnitSAL lookup after the loop replaces it with the named entry
                            // used for the section header row.
                            if (!hasSectionLookupData.ContainsKey(section.ContentId))
                            {
                                hasSectionLookupData.Add(section.ContentId, null);
                            }
                            break;
                        // A section whose content is a single output only pushes its explicit
                        // items into the report-wide sets. No lookup runs, so the merge blocks
                        // below find empty lists.
                        case IccEntityType.DigitalOutput:
                            foreach (var sectionItem in sectionsDictionary[section.Id])
                            {
                                if (sectionItem.ItemType == CombinedAccReportDef.ITEMTYPE_VALVE)
                                {
                                    if (!selectedValves.ContainsKey(sectionItem.Id))
                                    {
                                        selectedValves.Add(sectionItem.Id, 0);
                                    }
                                }
                                else if (sectionItem.ItemType == CombinedAccReportDef.ITEMTYPE_METER)
                                {
                                    if (!selectedMeters.ContainsKey(sectionItem.Id))
                                    {
                                        selectedMeters.Add(sectionItem.Id, 0);
                                    }
                                }
                                else if (sectionItem.ItemType == CombinedAccReportDef.ITEMTYPE_VIRTUALMETER && !selectedVirtualMeters.ContainsKey(sectionItem.Id))
                                {
                                    selectedVirtualMeters.Add(sectionItem.Id, 0);
                                }
                            }
                            break;
                        case IccEntityType.OperationalDomain:
                            // All valves of the domain are fetched first. The domain itself is
                            // then loaded to learn which outputs it lists directly as domain
                            // items.
                            sectionDigitalOutputData = await secDOValSAL.GetLookupByDomain(section.ContentId);
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested) { return; }

                            var sectionDomainSal = new DomainSAL { ForceServer = true, CT = cts };
                            var domain = await sectionDomainSal.Get(section.ContentId);
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested) { return; }
                            // Ids of DigitalOutput entities listed in the domain. A null domain or
                            // a null item list leaves this list empty.
                            var domainValves = new List<int>();
                            if (domain != null && domain.DomainItems != null)
                            {
                                foreach (var item in domain.DomainItems)
                                {
                                    if (item.EntityType == (int)IccEntityType.DigitalOutput)
                                    {
                                        domainValves.Add(item.EntityId);
                                    }
                                }
                            }

                            var domainValveIds = new List<DigitalOutputLookupData>();
                            foreach (var val in sectionDigitalOutputData)
                            {
                                // A main valve is kept only when the domain lists it directly;
                                // every other valve is kept. Example: valves 5 (main, listed), 6
                                // (main, not listed) and 7 (not main) keep 5 and 7.
                                if (!val.MainValve || domainValves.Contains(val.Id))
                                {
                                    domainValveIds.Add(val);

                                }
                            }
                            sectionValves = domainValveIds;


                            // Meters and virtual meters come from the domain-scoped lookups.
                            var sectionmetersData1 = await secMeterSAL.GetLookupInDomain(section.ContentId);
                            sectionMeters = sectionmetersData1;
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested) { return; }
                            var sectionvirtmetersData1 = await secVirtMeterSAL.GetLookupInDomain(section.ContentId);
                            sectionVirtualMeters = sectionvirtmetersData1;
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested) { return; }
                            // Same null-placeholder scheme as for field units, filled by the
                            // DomainSAL lookup after the loop.
                            if (!sectionLookupData.ContainsKey(section.ContentId))
                            {
                                sectionLookupData.Add(section.ContentId, null);
                            }
                            break;
                    }

                    sectionDigitalOutputData = null;

                    // Merges the valve lookup into the section in two steps. First it adds the
                    // section's definition items that the lookup also returned, then every
                    // looked-up valve; selectedItems keeps any id from being added twice.
                    if (sectionValves != null && sectionValves.Count > 0)
                    {
                        // Used here only to test whether an item id is among the looked-up valves.
                        var dict = Utilities.List2Dic(sectionValves);
                        foreach (var sectionItem in this.reportDef.SectionItems)
                        {
                            // Only items of this section that the lookup also returned qualify,
                            // and an id already recorded for the section is skipped.
                            if (sectionItem.SectionId == section.Id && sectionItem.ItemType == (int)IccEntityType.DigitalOutput && dict.ContainsKey(sectionItem.Id))
                            {
                                if (!selectedItems[section.Id].ContainsKey(IccEntityType.DigitalOutput))
                                {
                                    selectedItems[section.Id].Add(IccEntityType.DigitalOutput, new Dictionary<int, int>());
                                }
                                if (!selectedItems[section.Id][IccEntityType.DigitalOutput].ContainsKey(sectionItem.Id))
                                {
                                    selectedItems[section.Id][IccEntityType.DigitalOutput].Add(sectionItem.Id, 0);
                                    sectionsDictionary[section.Id].Add(new CombinedAccReportDef.SectionItem
                                    {
                                        Id = sectionItem.Id,
                                        ItemType = CombinedAccReportDef.ITEMTYPE_VALVE,
                                        SectionId = section.Id
                                    });
                                }
                            }
                        }

                        // Every looked-up valve goes into the report-wide set, so its history is
                        // fetched even if the definition never named it. It is appended to the
                        // section's list at most once.
                        foreach (var val in sectionValves)
                        {
                            if (!selectedValves.ContainsKey(val.Id))
                            {
                                selectedValves.Add(val.Id, 0);
                            }

                            if (!selectedItems[section.Id].ContainsKey(IccEntityType.DigitalOutput))
                            {
                                selectedItems[section.Id].Add(IccEntityType.DigitalOutput, new Dictionary<int, int>());
                            }

                            if (!selectedItems[section.Id][IccEntityType.DigitalOutput].ContainsKey(val.Id))
                            {
                                selectedItems[section.Id][IccEntityType.DigitalOutput].Add(val.Id, 0);
                                sectionsDictionary[section.Id].Add(new CombinedAccReportDef.SectionItem
                                {
                                    Id = val.Id,
                                    ItemType = CombinedAccReportDef.ITEMTYPE_VALVE,
                                    SectionId = section.Id
                                });
                            }
                        }
                    }

                    // Same two-step merge for meters, using MeterDI buckets and ITEMTYPE_METER
                    // entries.
                    if (sectionMeters != null && sectionMeters.Count > 0)
                    {
                        var dict = Utilities.List2Dic(sectionMeters);
                        foreach (var sectionItem in this.reportDef.SectionItems)
                        {
                            if (sectionItem.SectionId == section.Id && sectionItem.ItemType == (int)IccEntityType.MeterDI && dict.ContainsKey(sectionItem.Id))
                            {
                                if (!selectedItems[section.Id].ContainsKey(IccEntityType.MeterDI))
                                {
                                    selectedItems[section.Id].Add(IccEntityType.MeterDI, new Dictionary<int, int>());
                                }
                                if (!selectedItems[section.Id][IccEntityType.MeterDI].ContainsKey(sectionItem.Id))
                                {
                                    selectedItems[section.Id][IccEntityType.MeterDI].Add(sectionItem.Id, 0);
                                    sectionsDictionary[section.Id].Add(new CombinedAccReportDef.SectionItem
                                    {
                                        Id = sectionItem.Id,
                                        ItemType = CombinedAccReportDef.ITEMTYPE_METER,
                                        SectionId = section.Id
                                    });
                                }
                            }
                        }

                        foreach (var met in sectionMeters)
                        {
                            if (!selectedMeters.ContainsKey(met.Id))
                            {
                                selectedMeters.Add(met.Id, 0);
                            }

                            if (!selectedItems[section.Id].ContainsKey(IccEntityType.MeterDI))
                            {
                                selectedItems[section.Id].Add(IccEntityType.MeterDI, new Dictionary<int, int>());
                            }

                            if (!selectedItems[section.Id][IccEntityType.MeterDI].ContainsKey(met.Id))
                            {
                                selectedItems[section.Id][IccEntityType.MeterDI].Add(met.Id, 0);
                                sectionsDictionary[section.Id].Add(new CombinedAccReportDef.SectionItem
                                {
                                    Id = met.Id,
                                    ItemType = CombinedAccReportDef.ITEMTYPE_METER,
                                    SectionId = section.Id
                                });
                            }
                        }
                    }

                    // Same two-step merge for virtual meters, using VirtualMeter buckets and
                    // ITEMTYPE_VIRTUALMETER entries.
                    if (sectionVirtualMeters != null && sectionVirtualMeters.Count > 0)
                    {
                        var dict = Utilities.List2Dic(sectionVirtualMeters);
                        foreach (var sectionItem in this.reportDef.SectionItems)
                        {
                            if (sectionItem.SectionId == section.Id && sectionItem.ItemType == (int)IccEntityType.VirtualMeter && dict.ContainsKey(sectionItem.Id))
                            {

                                if (!selectedItems[section.Id].ContainsKey(IccEntityType.VirtualMeter))
                                {
                                    selectedItems[section.Id].Add(IccEntityType.VirtualMeter, new Dictionary<int, int>());
                                }
                                if (!selectedItems[section.Id][IccEntityType.VirtualMeter].ContainsKey(sectionItem.Id))
                                {
                                    selectedItems[section.Id][IccEntityType.VirtualMeter].Add(sectionItem.Id, 0);
                                    sectionsDictionary[section.Id].Add(new CombinedAccReportDef.SectionItem
                                    {
                                        Id = sectionItem.Id,
                                        ItemType = CombinedAccReportDef.ITEMTYPE_VIRTUALMETER,
                                        SectionId = section.Id
                                    });
                                }
                            }
                        }

                        foreach (var metv in sectionVirtualMeters)
                        {
                            if (!selectedVirtualMeters.ContainsKey(metv.Id))
                            {
                                selectedVirtualMeters.Add(metv.Id, 0);
                            }

                            if (!selectedItems[section.Id].ContainsKey(IccEntityType.VirtualMeter))
                            {
                                selectedItems[section.Id].Add(IccEntityType.VirtualMeter, new Dictionary<int, int>());
                            }

                            if (!selectedItems[section.Id][IccEntityType.VirtualMeter].ContainsKey(metv.Id))
                            {
                                selectedItems[section.Id][IccEntityType.VirtualMeter].Add(metv.Id, 0);
                                sectionsDictionary[section.Id].Add(new CombinedAccReportDef.SectionItem
                                {
                                    Id = metv.Id,
                                    ItemType = CombinedAccReportDef.ITEMTYPE_VIRTUALMETER,
                                    SectionId = section.Id
                                });
                            }
                        }
                    }
                    sectionValves = null;
                    sectionMeters = null;
                }

                // Runs one domain lookup for the whole report rather than one per section. Only
                // ids registered by sections are filled; ids missing from the lookup stay null and
                // later produce no section header row.
                if (sectionLookupData.Count > 0)
                {
                    var ds = new DomainSAL { ForceServer = true, CT = cts };
                    var lookupdata = await ds.GetLookup();
                    this.RestoreCurrentLang();
                    if (cts.IsCancellationRequested) { return; }
                    foreach (var data in lookupdata)
                    {
                        if (sectionLookupData.ContainsKey(data.Id))
                        {
                            sectionLookupData[data.Id] = data;
                        }
                    }
                }

                // Runs the same single lookup for the field units referenced by FieldUnit
                // sections.
                if (hasSectionLookupData.Count > 0)
                {
                    var fieldunitLookupData = new FieldUnitSAL { ForceServer = true, CT = cts };
                    var lookupdata = await fieldunitLookupData.GetLookup();
                    this.RestoreCurrentLang();
                    if (cts.IsCancellationRequested) { return; }
                    foreach (var data in lookupdata)
                    {
                        if (hasSectionLookupData.ContainsKey(data.Id))
                        {
                            hasSectionLookupData[data.Id] = data;
                        }
                    }
                }

                // Collects crop type names by id; when an id repeats, the first name is kept.
                var cropType = new CropTypeSAL { ForceServer = true, CT = cts };
                var domList = await cropType.GetLookup();
                this.RestoreCurrentLang();
                if (cts.IsCancellationRequested) { return; }
                var domains = new Dictionary<int, string>();
                foreach (var list in domList)
                {
                    if (!domains.ContainsKey(list.Id))
                    {
                        domains.Add(list.Id, list.Name);
                    }
                }

                // One history service instance serves both history calls, with a five-minute
                // timeout. The device and lookup lists used below are read from this instance
                // after the calls.
                var has = new HistoryAccumulationSAL { ForceServer = true, CT = cts, Timeout = TimeSpan.FromMinutes(5) };

                var valves = new Dictionary<int, DigitalOutputLookupData>();
                var meters = new Dictionary<int, MeterLookupData>();
                var virtmeters = new Dictionary<int, MeterLookupData>();
                //first we get valves

                var valvesData = await has.GetValveAccumulations(Utilities.GetUTC(this.FirstTime), Utilities.GetUTC(this.LastTime), selectedValves.Keys.ToList(), true);

                // The valve history covers every id in selectedValves between FirstTime and
                // LastTime, both passed through Utilities.GetUTC.
                var valveAccumulations = valvesData;
                this.RestoreCurrentLang();
                // A null history list ends the run the same way cancellation does, with no data
                // sources set.
                if (cts.IsCancellationRequested || valveAccumulations == null) { return; }

                var fldunits = new Dictionary<int, FldUnitViewLookupData>();
                var domEx = new Dictionary<int, LookupData>();
                var mlines = new Dictionary<int, MainLineLookupData>();
                var crtEx = new Dictionary<int, LookupData>();

                // Lookup tables read from the service after the valve call (field units, main
                // lines, operational domains and crop types), keyed by Id. Dictionary.Add throws
                // if the service repeats an id.
                if (has.FieldUnits != null)
                {
                    foreach (var fu in has.FieldUnits)
                    {
                        fldunits.Add(fu.Id, fu);
                    }
                }

                if (has.MainLinesLookupData != null)
                {
                    foreach (var ml in has.MainLinesLookupData)
                    {
                        mlines.Add(ml.Id, ml);
                    }
                }

                if (has.OpDomains != null)
                {
                    foreach (var dom in has.OpDomains)
                    {
                        domEx.Add(dom.Id, dom);
                    }
                }

                if (has.CropTypes != null)
                {
                    foreach (var ct in has.CropTypes)
                    {
                        crtEx.Add(ct.Id, ct);
                    }
                }


                // Times are converted with FromUTC before sorting, so every later comparison with
                // FirstTime, LastTime and period starts uses the converted values.
                foreach (var acc in valveAccumulations)
                {
                    acc.Time = acc.Time.FromUTC();
                }
                SortHistory(valveAccumulations);

                // Valve details keyed by id; the same has.Valves entries also become the valve
                // rows of the Item table.
                if (has.Valves != null)
                {
                    foreach (var m in has.Valves)
                    {
                        valves.Add(m.Id, m);
                    }
                }

                // Meters and virtual meters are fetched in one call; their records are told apart
                // later by EntityType.
                var meterAccumulations = await has.GetMeterAccumulations(Utilities.GetUTC(this.FirstTime), Utilities.GetUTC(this.LastTime), selectedMeters.Keys.ToList(), selectedVirtualMeters.Keys.ToList(), null, true);
                this.RestoreCurrentLang();

                // Same early exit as for valves; the valve data already gathered is discarded.
                if (cts.IsCancellationRequested || meterAccumulations == null) { return; }
                foreach (var acc in meterAccumulations)
                {
                    acc.Time = acc.Time.FromUTC();
                }
                SortHistory(meterAccumulations);
                if (has.Meters != null)
                {
                    foreach (var m in has.Meters)
                    {
                        meters.Add(m.Id, m);
                    }
                }

                if (has.VirtualMeters != null)
                {
                    foreach (var m in has.VirtualMeters)
                    {
                        virtmeters.Add(m.Id, m);
                    }
                }
                // Data set that holds the Item table (device and section header rows) and the
                // AccData table, which is published as ItemAcc.
                var combinedData = new CombinedAccData();

                if (has.Valves != null)
                {
                    foreach (var val in has.Valves)
                    {

                        // Each valve row resolves names through the lookups above. An id missing
                        // from a lookup leaves its name empty instead of failing.
                        var fieldUnitId = val.FieldUnitId;
                        var fieldUnitName = string.Empty;
                        // A main line id is taken only when the valve's owner is a main line;
                        // otherwise it is 0.
                        var MainLineId = val.OwnerType == IccEntityType.MainLine ? val.OwnerId : 0;
                        var MainLineName = string.Empty;
                        var valveOpDomain = val.OperationalDomain;
                        var valveOpDomainName = string.Empty;
                        var valveCropType = val.CropType;
                        var valueCropTypeName = string.Empty;

                        if (valveCropType > 0)
                        {
                            if (crtEx.ContainsKey(valveCropType))
                            {
                                valueCropTypeName = crtEx[valveCropType].Name;
                            }
                        }

                        // Resolves the operational domain in this order: the valve's own domain,
                        // then its main line's domain if positive, then its field unit's domain.
                        // Example: valve domain 0, main line domain 4 and field unit domain 9 give
                        // 4.
                        if (MainLineId > 0)
                        {
                            if (mlines.ContainsKey(MainLineId))
                            {
                                MainLineName = mlines[MainLineId].Name;

                                if (valveOpDomain == 0 && mlines[MainLineId].OperationalDomain > 0)
                                {
                                    valveOpDomain = mlines[MainLineId].OperationalDomain;
                                }
                            }
                        }

                        if (fldunits.ContainsKey(val.FieldUnitId))
                        {
                            fieldUnitName = fldunits[fieldUnitId].Name;
                            if (valveOpDomain == 0)
                            {
                                valveOpDomain = fldunits[fieldUnitId].OpDomain;
                            }
                        }

                        if (valveOpDomain > 0)
                        {
                            if (domEx.ContainsKey(valveOpDomain))
                            {
                                valveOpDomainName = domEx[valveOpDomain].Name;
                            }
                        }

                        // The owner id is passed only for owners of type FertFarm and is 0
                        // otherwise.
                        var ownOwnerId = 0;
                        if (val.OwnerType == IccEntityType.FertFarm)
                        {
                            ownOwnerId = val.OwnerId;
                        }

                        // Valve rows are the only device rows that carry a crop type name and
                        // GroundArea; meter and virtual meter rows pass an empty name and 0.
                        // Device rows pass 0 as the last argument.
                        combinedData.Item.AddItemRow(val.Id, CombinedAccReportDef.ITEMTYPE_VALVE, val.Name, val.Description, MainLineName,
                                              ownOwnerId, true, true, true, true, true, true, true, true, true, valueCropTypeName, val.GroundArea,
                                              MainLineId, fieldUnitId, fieldUnitName, valveCropType, valveOpDomain, valveOpDomainName, 0);
                    }
                }

                if (has.Meters != null)
                {
                    foreach (var val in has.Meters)
                    {

                        var ownOwnerId = 0;
                        var fieldUnitId = val.FieldUnitId;
                        var fieldUnitName = string.Empty;


                        var MainLineId = val.OwnerType == IccEntityType.MainLine ? val.OwnerId : 0;
                        var MainLineName = string.Empty;
                        // Meters start from domain 0, so their domain comes from the main line or,
                        // failing that, the field unit.
                        var opDomain = 0;
                        var opDomainName = string.Empty;

                        if (MainLineId > 0)
                        {
                            if (mlines.ContainsKey(MainLineId))
                            {
                                MainLineName = mlines[MainLineId].Name;
                                if (opDomain == 0 && mlines[MainLineId].OperationalDomain > 0)
                                {
                                    opDomain = mlines[MainLineId].OperationalDomain;
                                }
                            }
                        }

                        if (fldunits.ContainsKey(val.FieldUnitId))
                        {
                            fieldUnitName = fldunits[fieldUnitId].Name;
                            if (opDomain == 0)
                            {
                                opDomain = fldunits[fieldUnitId].OpDomain;
                            }
                        }

                        if (opDomain > 0)
                        {
                            if (domEx.ContainsKey(opDomain))
                            {
                                opDomainName = domEx[opDomain].Name;
                            }
                        }

                        if (val.OwnerType == IccEntityType.FertFarm)
                        {
                            ownOwnerId = val.OwnerId;
                        }


                        combinedData.Item.AddItemRow(val.Id, CombinedAccReportDef.ITEMTYPE_METER, val.Name, val.Description, MainLineName,
                                              ownOwnerId, true, true, true, true, true, true, true, true, true, string.Empty, 0,
                                              MainLineId, fieldUnitId, fieldUnitName, 0, opDomain, opDomainName, 0);
                    }
                }

                if (has.VirtualMeters != null)
                {
                    foreach (var val in has.VirtualMeters)
                    {

                        var ownOwnerId = 0;
                        // Virtual meters use the same main line, field unit and domain resolution
                        // as meters.
                        var fieldUnitId = val.FieldUnitId;
                        var fieldUnitName = string.Empty;

                        var MainLineId = val.OwnerType == IccEntityType.MainLine ? val.OwnerId : 0;
                        var MainLineName = string.Empty;
                        var opDomain = 0;
                        var opDomainName = string.Empty;

                        if (MainLineId > 0)
                        {
                            if (mlines.ContainsKey(MainLineId))
                            {
                                MainLineName = mlines[MainLineId].Name;
                                if (opDomain == 0 && mlines[MainLineId].OperationalDomain > 0)
                                {
                                    opDomain = mlines[MainLineId].OperationalDomain;
                                }
                            }
                        }

                        if (fldunits.ContainsKey(val.FieldUnitId))
                        {
                            fieldUnitName = fldunits[fieldUnitId].Name;
                            if (opDomain == 0)
                            {
                                opDomain = fldunits[fieldUnitId].OpDomain;
                            }
                        }

                        if (opDomain > 0)
                        {
                            if (domEx.ContainsKey(opDomain))
                            {
                                opDomainName = domEx[opDomain].Name;
                            }
                        }

                        if (val.OwnerType == IccEntityType.FertFarm)
                        {
                            ownOwnerId = val.OwnerId;
                        }

                        combinedData.Item.AddItemRow(val.Id, CombinedAccReportDef.ITEMTYPE_VIRTUALMETER, val.Name, val.Description, MainLineName,
                                              ownOwnerId, true, true, true, true, true, true, true, true, true, string.Empty, 0,
                                              MainLineId, fieldUnitId, fieldUnitName, 0, opDomain, opDomainName, 0);
                    }
                }

                //add section names to ItemAccData, thus items and sections would be in the same group
                foreach (var section in this.reportDef.Sections)
                {
                    // Only FieldUnit and OperationalDomain sections can get a display name, taken
                    // from the lookups filled earlier. Other content types leave contentName empty
                    // and get no header row.
                    var contentType = (IccEntityType)section.ContentType;

                    var contentName = string.Empty;
                    var contentDescription = string.Empty;
                    switch (contentType)
                    {
                        case IccEntityType.FieldUnit:
                            if (hasSectionLookupData.ContainsKey(section.ContentId) && hasSectionLookupData[section.ContentId] != null)
                            {
                                contentName = hasSectionLookupData[section.ContentId].Name;
                                contentDescription = hasSectionLookupData[section.ContentId].Description;
                            }
                            break;
                        case IccEntityType.OperationalDomain:
                            if (sectionLookupData.ContainsKey(section.ContentId) && sectionLookupData[section.ContentId] != null)
                            {
                                contentName = sectionLookupData[section.ContentId].Name;
                                contentDescription = sectionLookupData[section.ContentId].Description;
                            }
                            break;
                    }

                    // Numbers the section's item rows 0, 1, 2 in list order. Item rows are found
                    // by type and id, so a device listed in several sections keeps the index from
                    // the last section processed.
                    var itemIndex = 0;
                    foreach (var sectionItem in sectionsDictionary[section.Id])
                    {
                        switch (sectionItem.ItemType)
                        {
                            case CombinedAccReportDef.ITEMTYPE_VALVE:
                            case CombinedAccReportDef.ITEMTYPE_METER:
                            case CombinedAccReportDef.ITEMTYPE_VIRTUALMETER:
                                var item = combinedData.Item.FindByItemTypeId(sectionItem.ItemType, sectionItem.Id);
                                if (item != null)
                                {
                                    item.Index = itemIndex++;
                                }
                                break;
                        }
                    }

                    // A header row is added only when a name was found. Its GroundArea is the sum
                    // over the section's valve rows that have an area. Example: valves with 1.5
                    // and 2.0 and one with a null area give 3.5.
                    if (!string.IsNullOrEmpty(contentName))
                    {
                        var grArea = 0.0d;
                        foreach (var sectionItem in sectionsDictionary[section.Id])
                        {
                            switch (sectionItem.ItemType)
                            {
                                case CombinedAccReportDef.ITEMTYPE_VALVE:
                                    var item = combinedData.Item.FindByItemTypeId(sectionItem.ItemType, sectionItem.Id);
                                    if (item != null && !item.IsGroundAreaNull())
                                    {
                                        grArea += item.GroundArea;
                                    }

                                    break;
                            }
                        }

                        // The header row uses section.Id as its Id and the section's content type
                        // as its ItemType, so FindByItemTypeId(section.ContentType, section.Id)
                        // finds it later. Its last argument is section.Id * 10000, for example
                        // 30000 for section 3.
                        combinedData.Item.AddItemRow(section.Id, (int)contentType, contentName, contentDescription, string.Empty,
                                              0, true, true, true, true, true, true, true, true, true, string.Empty, grArea,
                                              0, 0, string.Empty, 0, 0, string.Empty, section.Id * 10000);

                    }
                }


                // Groups history by device. Valve records are keyed by ValveId; meter records are
                // keyed by EntityId into separate MeterDI and VirtualMeter maps, and records with
                // any other EntityType are dropped. Each list keeps the sorted order.
                var valAccums = new Dictionary<int, List<HistoryValveAccumulation>>();
                var metAccums = new Dictionary<int, List<HistoryMeterAccumulation>>();
                var virtmetAccums = new Dictionary<int, List<HistoryMeterAccumulation>>();

                foreach (var acc in valveAccumulations)
                {
                    if (!valAccums.ContainsKey(acc.ValveId))
                    {
                        valAccums.Add(acc.ValveId, new List<HistoryValveAccumulation>());
                    }

                    valAccums[acc.ValveId].Add(acc);
                }

                foreach (var acc in meterAccumulations)
                {
                    if (acc.EntityType == (int)IccEntityType.MeterDI)
                    {
                        if (!metAccums.ContainsKey(acc.EntityId))
                        {
                            metAccums.Add(acc.EntityId, new List<HistoryMeterAccumulation>());
                        }

                        metAccums[acc.EntityId].Add(acc);
                    }
                    else if (acc.EntityType == (int)IccEntityType.VirtualMeter)
                    {
                        if (!virtmetAccums.ContainsKey(acc.EntityId))
                        {
                            virtmetAccums.Add(acc.EntityId, new List<HistoryMeterAccumulation>());
                        }

                        virtmetAccums[acc.EntityId].Add(acc);
                    }
                }

                var rep = this.reportDef;

                // Nested lookup from section id to item type to item id to the definition's
                // SectionItem. Pruning uses it to find the definition entry to remove; an item not
                // found here stays in rep.SectionItems.
                var sectionItemDictionary = new Dictionary<int, Dictionary<int, Dictionary<int, CombinedAccReportDef.SectionItem>>>();

                if (rep.SectionItems != null)
                {
                    foreach (var it in rep.SectionItems)
                    {
                        if (!sectionItemDictionary.ContainsKey(it.SectionId))
                        {
                            sectionItemDictionary.Add(it.SectionId, new Dictionary<int, Dictionary<int, CombinedAccReportDef.SectionItem>>());
                            if (!sectionItemDictionary[it.SectionId].ContainsKey(it.ItemType))
                            {
                                sectionItemDictionary[it.SectionId].Add(it.ItemType, new Dictionary<int, CombinedAccReportDef.SectionItem>());
                            }

                            if (!sectionItemDictionary[it.SectionId][it.ItemType].ContainsKey(it.Id))
                            {
                                sectionItemDictionary[it.SectionId][it.ItemType].Add(it.Id, it);
                            }
                        }
                    }
                }

                var firstTime = this.FirstTime;
                var lastTime = this.LastTime;
                var elems = 0;
                var delta = TimeDeltaType.Seconds;
                // Returns the aligned period bounds used to create placeholder rows, plus the step
                // size (elems units of delta per row). Later code uses firstTime and lastTime to
                // create rows, and this.FirstTime and this.LastTime to decide which history
                // counts.
                this.GetReportPeriodTime(this.FirstTime, this.LastTime, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution, out firstTime, out lastTime, out elems, out delta);
                // Sections emptied by pruning are collected here and removed from rep.Sections
                // after the loop, so the list is not changed while it is being iterated.
                var sectionToRemove = new List<CombinedAccReportDef.CombinedReportSection>();

                // Per item type, the ids that pruning found without usable data; every entry is
                // added with false. The rebuild step checks only membership, not the value, and
                // the check applies across all sections.
                var itemsWithData = new Dictionary<int, Dictionary<int, bool>>
                {
                    { CombinedAccReportDef.ITEMTYPE_METER, new Dictionary<int, bool>() },
                    { CombinedAccReportDef.ITEMTYPE_VIRTUALMETER, new Dictionary<int, bool>() },
                    { CombinedAccReportDef.ITEMTYPE_VALVE, new Dictionary<int, bool>() }
                };
                foreach (var section in rep.Sections)
                {
                    // Sections that show items without data are not pruned here, but the rebuild
                    // step still drops items that other sections flagged.
                    if (section.ShowItemWithoutData)
                    {
                        continue;
                    }
                    if (!sectionsDictionary.ContainsKey(section.Id))
                    {
                        sectionToRemove.Add(section);
                        continue;
                    }

                    var itemsToRemove = new List<CombinedAccReportDef.SectionItem>();

                    foreach (var item in sectionsDictionary[section.Id])
                    {
                        // A valve is pruned when it has no history at all, or when its only record
                        // is older than FirstTime.
                        if (item.ItemType == CombinedAccReportDef.ITEMTYPE_VALVE)
                        {
                            if (!valAccums.ContainsKey(item.Id))
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_VALVE].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_VALVE].Add(item.Id, false);
                                }
                                continue;
                            }

                            if (valAccums[item.Id].Count == 1 && valAccums[item.Id][0].Time < this.FirstTime)
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_VALVE].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_VALVE].Add(item.Id, false);
                                }
                                continue;
                            }

                            // Stays true while no record inside FirstTime..LastTime shows a
                            // positive DeltaTime, DeltaQuantity, DeltaFert1Quantity or
                            // DeltaFert1Time; Fert2 to Fert4 deltas are not checked. Example:
                            // DeltaQuantity 12 before FirstTime and 0 inside the range leave it
                            // true, so the valve is pruned.
                            var hasDataInTheseDates = true;
                            foreach (var valAccum in valAccums[item.Id])
                            {
                                if (valAccum.Time < this.FirstTime || valAccum.Time > this.LastTime)
                                {
                                    continue;
                                }

                                if (valAccum.DeltaTime > 0 || valAccum.DeltaQuantity > 0 || valAccum.DeltaFert1Quantity > 0 || valAccum.DeltaFert1Time > 0)
                                {
                                    hasDataInTheseDates = false;
                                    break;
                                }
                            }

                            if (hasDataInTheseDates)
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_VALVE].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_VALVE].Add(item.Id, false);
                                }
                            }
                        }

                        // Meters go through the same three tests, with Delta > 0 inside the range
                        // counting as data.
                        if (item.ItemType == CombinedAccReportDef.ITEMTYPE_METER)
                        {
                            if (!metAccums.ContainsKey(item.Id))
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_METER].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_METER].Add(item.Id, false);
                                }
                                continue;
                            }

                            if (metAccums[item.Id].Count == 1 && metAccums[item.Id][0].Time < this.FirstTime)
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_METER].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_METER].Add(item.Id, false);
                                }
                                continue;
                            }

                            var hasDataInTheseDates = true;
                            foreach (var metAccum in metAccums[item.Id])
                            {
                                if (metAccum.Time < this.FirstTime || metAccum.Time > this.LastTime)
                                {
                                    continue;
                                }

                                if (metAccum.Delta > 0)
                                {
                                    hasDataInTheseDates = false;
                                    break;
                                }
                            }

                            if (hasDataInTheseDates)
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_METER].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_METER].Add(item.Id, false);
                                }
                            }
                        }

                        // Virtual meters go through the same tests against their own history map.
                        if (item.ItemType == CombinedAccReportDef.ITEMTYPE_VIRTUALMETER)
                        {
                            if (!virtmetAccums.ContainsKey(item.Id))
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_VIRTUALMETER].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_VIRTUALMETER].Add(item.Id, false);
                                }
                                continue;
                            }

                            if (virtmetAccums[item.Id].Count == 1 && virtmetAccums[item.Id][0].Time < this.FirstTime)
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_VIRTUALMETER].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_VIRTUALMETER].Add(item.Id, false);
                                }
                                continue;
                            }

                            var hasDataInTheseDates = true;
                            foreach (var metAccum in virtmetAccums[item.Id])
                            {
                                if (metAccum.Time < this.FirstTime || metAccum.Time > this.LastTime)
                                {
                                    continue;
                                }

                                if (metAccum.Delta > 0)
                                {
                                    hasDataInTheseDates = false;
                                    break;
                                }
                            }

                            if (hasDataInTheseDates)
                            {
                                itemsToRemove.Add(item);
                                if (!itemsWithData[CombinedAccReportDef.ITEMTYPE_VIRTUALMETER].ContainsKey(item.Id))
                                {
                                    itemsWithData[CombinedAccReportDef.ITEMTYPE_VIRTUALMETER].Add(item.Id, false);
                                }
                            }
                        }
                    }

                    // A removed item leaves the working list and, when it is found in the nested
                    // lookup, rep.SectionItems as well.
                    foreach (var it in itemsToRemove)
                    {
                        sectionsDictionary[section.Id].Remove(it);
                        if (sectionItemDictionary.ContainsKey(it.SectionId) && sectionItemDictionary[it.SectionId].ContainsKey(it.ItemType) && sectionItemDictionary[it.SectionId][it.ItemType].ContainsKey(it.Id))
                        {
                            rep.SectionItems.Remove(sectionItemDictionary[it.SectionId][it.ItemType][it.Id]);
                        }
                    }

                    // A section left with no items is dropped from the definition entirely, so it
                    // gets no rows.
                    if (sectionsDictionary[section.Id].Count == 0)
                    {
                        sectionToRemove.Add(section);
                    }
                }

                foreach (var rem in sectionToRemove)
                {
                    rep.Sections.Remove(rem);
                }

                // Rebuilds each remaining section's working list: the section's definition items
                // first, in definition order, then working-list items not already taken. The list
                // collected in sectionItemsToRemove replaces sectionsDictionary[section.Id] at the
                // end.
                foreach (var section in rep.Sections)
                {
                    var sectionItemsToRemove = new List<CombinedAccReportDef.SectionItem>();

                    foreach (var item in rep.SectionItems)
                    {
                        if (item.SectionId != section.Id)
                        {
                            continue;
                        }

                        // An item flagged in any section is skipped here, including in sections
                        // with ShowItemWithoutData set.
                        if (itemsWithData.ContainsKey(item.ItemType) && itemsWithData[item.ItemType].ContainsKey(item.Id)) continue;
                        
                        var existingItem = sectionsDictionary[section.Id].Where(i => i.Id == item.Id && i.ItemType == item.ItemType).FirstOrDefault();
                        
                        // For sections whose content is a meter, virtual meter or output, every
                        // definition item of the section is taken; for other sections only items
                        // still in the working list are taken.
                        if (section.ContentType == (int)IccEntityType.VirtualMeter ||
                            section.ContentType == (int)IccEntityType.MeterDI ||
                            section.ContentType == (int)IccEntityType.DigitalOutput ||
                            existingItem != null)
                        {
                            sectionItemsToRemove.Add(item);
                        }
                    }

                    // Looked-up items not already taken are appended after the definition items,
                    // matched on Id, ItemType and SectionId.
                    foreach (var item in sectionsDictionary[section.Id])
                    {
                        if (itemsWithData.ContainsKey(item.ItemType) && itemsWithData[item.ItemType].ContainsKey(item.Id)) continue;
                        var removed = false;
                        foreach (var toRemove in sectionItemsToRemove)
                        {
                            if (item.Id != toRemove.Id || item.ItemType != toRemove.ItemType ||
                                item.SectionId != toRemove.SectionId) continue;
                            removed = true;
                            break;
                        }

                        if (!removed)
                        {
                            sectionItemsToRemove.Add(item);
                        }
                    }

                    sectionsDictionary[section.Id] = sectionItemsToRemove;
                }
                //now we have actual data to work with. sectionDictionary holds data for particular section, reportDef holds all sectionItems and sections

                foreach (var section in this.reportDef.Sections)
                {
                    // Collapsed sections (ShowElements off and content not a valve) get one series
                    // of placeholder rows for the section header instead of rows per item; the
                    // fill step sends their items' history into these rows.
                    if (!section.ShowElements && section.ContentType != CombinedAccReportDef.ITEMTYPE_VALVE)
                    {
                        var time = firstTime;

                        // No header row means no name was found for the section. It then gets no
                        // placeholders, and history for its items finds no target row later.
                        if (combinedData.Item.FindByItemTypeId(section.ContentType, section.Id) == null)
                        {
                            continue;
                        }

                        // Steps from the aligned firstTime up to, but not including, lastTime.
                        // Example: daily resolution with elems 1 and delta Day over a three-day
                        // span creates three rows, one per day start.
                        while (time < lastTime)
                        {
                            var timeString = this.GetDisplayTime(time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                            var periodDays = this.GetPeriodDays(time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);


                            // A row keyed by type, time and id is created only once, so a device
                            // shared by several sections has a single series. New rows start with
                            // -1.0 and zeros; later steps treat a negative QuantityAccumulator as
                            // not yet set.
                            if (combinedData.AccData.FindByItemTypeTimeItemId(section.ContentType, time, section.Id) == null)
                            {
                                combinedData.AccData.AddAccDataRow(section.Id, time, section.ContentType, -1.0, 0d, 0, 0, 0d, 0d, 0, 0d, 0, 0, 0, 0d, 0, 0d, 0, 0, 0, 0d, 0, 0d, 0, timeString, periodDays, 0);
                            }

                            // The step unit comes from GetReportPeriodTime. Month and Year steps
                            // use calendar arithmetic, so monthly rows follow real month lengths.
                            switch (delta)
                            {
                                case TimeDeltaType.Seconds:
                                    time = time.AddSeconds(elems);
                                    break;
                                case TimeDeltaType.Day:
                                    time = time.AddDays(elems);
                                    break;
                                case TimeDeltaType.Month:
                                    time = time.AddMonths(elems);
                                    break;
                                case TimeDeltaType.Year:
                                    time = time.AddYears(elems);
                                    break;
                            }
                        }



                        continue;
                    }

                    // Expanded sections get one placeholder series per item in the rebuilt list,
                    // skipping items without an Item row, that is, devices absent from the
                    // service's device lists.
                    if (!sectionsDictionary.ContainsKey(section.Id)) continue;

                    foreach (var sectionItem in sectionsDictionary[section.Id])
                    {
                        var time = firstTime;

                        if (combinedData.Item.FindByItemTypeId(sectionItem.ItemType, sectionItem.Id) == null)
                        {
                            continue;
                        }

                        while (time < lastTime)
                        {
                            var timeString = this.GetDisplayTime(time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                            var periodDays = this.GetPeriodDays(time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);


                            if (combinedData.AccData.FindByItemTypeTimeItemId(sectionItem.ItemType, time, sectionItem.Id) == null)
                            {
                                combinedData.AccData.AddAccDataRow(sectionItem.Id, time, sectionItem.ItemType, -1.0, 0d, 0, 0, 0d, 0d, 0, 0d, 0, 0, 0, 0d, 0, 0d, 0, 0, 0, 0d, 0, 0d, 0, timeString, periodDays, 0);
                            }

                            switch (delta)
                            {
                                case TimeDeltaType.Seconds:
                                    time = time.AddSeconds(elems);
                                    break;
                                case TimeDeltaType.Day:
                                    time = time.AddDays(elems);
                                    break;
                                case TimeDeltaType.Month:
                                    time = time.AddMonths(elems);
                                    break;
                                case TimeDeltaType.Year:
                                    time = time.AddYears(elems);
                                    break;
                            }
                        }
                    }
                }

                // The project's DepthUnit sets the unit for the depth values computed below; a
                // value of 0 or less keeps millimetres.
                var project = await GetProject();
                this.RestoreCurrentLang();
                int unit = project.DepthUnit;

                //after we have all items and all empty records we can fill out current data

                foreach (var section in this.reportDef.Sections)
                {
                    //as we have used only grouped items sorted together, we can use data here
                    foreach (var secItem in sectionsDictionary[section.Id])
                    {
                        // Each item's history goes either to the item's own rows or to the section
                        // header rows, depending on ShowElements and the content type. The history
                        // list is chosen by item type, and items without history are skipped.
                        var conType = section.ContentType;

                        List<HistoryValveAccumulation> valAccs = null;
                        List<HistoryMeterAccumulation> metAccs = null;

                        switch (secItem.ItemType)
                        {
                            case CombinedAccReportDef.ITEMTYPE_VALVE:
                                if (!valAccums.ContainsKey(secItem.Id)) continue;
                                valAccs = valAccums[secItem.Id];
                                break;
                            case CombinedAccReportDef.ITEMTYPE_METER:
                                if (!metAccums.ContainsKey(secItem.Id)) continue;
                                metAccs = metAccums[secItem.Id];
                                break;
                            case CombinedAccReportDef.ITEMTYPE_VIRTUALMETER:
                                if (!virtmetAccums.ContainsKey(secItem.Id)) continue;
                                metAccs = virtmetAccums[secItem.Id];
                                break;

                        }

                        switch (secItem.ItemType)
                        {
                            case CombinedAccReportDef.ITEMTYPE_VALVE:
                                if (valAccs == null) continue;
                                if (valAccs.Count <= 0) continue;

                                foreach (var valAcc in valAccs)
                                {
                                    CombinedAccData.AccDataRow item = null;
                                    // The target row is the period row that contains the record
                                    // time, found by GetHistoryRecord; a record with no matching
                                    // row is ignored.
                                    if (section.ShowElements || section.ContentType == CombinedAccReportDef.ITEMTYPE_VALVE)
                                    {
                                        item = this.GetHistoryRecord(combinedData, secItem.Id, CombinedAccReportDef.ITEMTYPE_VALVE, valAcc.Time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                                    }
                                    else
                                    {
                                        item = this.GetHistoryRecord(combinedData, section.Id, conType, valAcc.Time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                                    }
                                    if (item == null) continue;
                                    // Records from firstTime on always update the row. Earlier
                                    // records change it only while its QuantityAccumulator is
                                    // still negative, so once the row holds a reading they no
                                    // longer touch it.
                                    if (item.QuantityAccumulator < 0 || valAcc.Time >= firstTime)
                                    {
                                        // Deltas count only from the unaligned FirstTime on, so
                                        // records before it supply accumulator readings but no
                                        // quantity or duration.
                                        if (valAcc.Time >= this.FirstTime)
                                        {
                                            item.Quantity += valAcc.DeltaQuantity;
                                            item.Duration += valAcc.DeltaTime;
                                            item.Fert1Duration += valAcc.DeltaFert1Time;
                                            item.Fert1Quantity += valAcc.DeltaFert1Quantity;
                                            item.Fert2Duration += valAcc.DeltaFert2Time;
                                            item.Fert2Quantity += valAcc.DeltaFert2Quantity;
                                            item.Fert3Duration += valAcc.DeltaFert3Time;
                                            item.Fert3Quantity += valAcc.DeltaFert3Quantity;
                                            item.Fert4Duration += valAcc.DeltaFert4Time;
                                            item.Fert4Quantity += valAcc.DeltaFert4Quantity;
                                            // Depth is the row's running Quantity divided by its
                                            // GroundArea, treated as millimetres and converted to
                                            // the project unit when one is set. Example: Quantity
                                            // 4000 over GroundArea 1000 gives 4 mm. Rows without
                                            // an area keep depth 0.
                                            var avgDepth = 0.0;
                                            if (item.GroundArea > 0)
                                            {
                                                avgDepth = item.Quantity / item.GroundArea;
                                                if (unit > 0)
                                                {
                                                    avgDepth = UnitBL.Convert(Unit.Units.Milimeter, (Unit.Units)unit, avgDepth);
                                                }
                                            }

                                            item.Depth = avgDepth;
                                        }

                                        // Only valve rows take accumulator readings; header rows
                                        // keep their negative mark and are zeroed in the
                                        // carry-forward pass. The reading from the last record
                                        // processed for a period is the one that remains.
                                        if (item.ItemType != CombinedAccReportDef.ITEMTYPE_VALVE) continue;
                                        item.DurationAccumulator = valAcc.AccTime;
                                        item.QuantityAccumulator = valAcc.AccQuantity;
                                        item.Fert1DurationAccumulator = valAcc.AccFert1Time;
                                        item.Fert1QuantityAccumulator = valAcc.AccFert1Quantity;
                                        item.Fert2DurationAccumulator = valAcc.AccFert2Time;
                                        item.Fert2QuantityAccumulator = valAcc.AccFert2Quantity;
                                        item.Fert3DurationAccumulator = valAcc.AccFert3Time;
                                        item.Fert3QuantityAccumulator = valAcc.AccFert3Quantity;
                                        item.Fert4DurationAccumulator = valAcc.AccFert4Time;
                                        item.Fert4QuantityAccumulator = valAcc.AccFert4Quantity;


                                    }
                                }
                                break;
                            default:
                                // Meter and virtual meter history uses the same row selection and
                                // time rules as valve history.
                                if (metAccs == null) continue;
                                if (metAccs.Count <= 0) continue;
                                foreach (var metAcc in metAccs)
                                {
                                    CombinedAccData.AccDataRow item = null;
                                    if (section.ShowElements || section.ContentType == CombinedAccReportDef.ITEMTYPE_VALVE)
                                    {
                                        item = this.GetHistoryRecord(combinedData, secItem.Id, secItem.ItemType, metAcc.Time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                                    }
                                    else
                                    {
                                        item = this.GetHistoryRecord(combinedData, section.Id, conType, metAcc.Time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                                    }
                                    if (item == null) continue;
                                    if (item.QuantityAccumulator < 0 || metAcc.Time >= firstTime)
                                    {
                                        if (metAcc.Time >= this.FirstTime)
                                        {
                                            // Meter records add only Delta to Quantity; the row's
                                            // duration and fertilizer fields are set to zero.
                                            item.Quantity += metAcc.Delta;
                                            item.Duration = 0;
                                            item.Fert1Duration = 0;
                                            item.Fert1Quantity = 0;
                                            item.Fert2Duration = 0;
                                            item.Fert2Quantity = 0;
                                            item.Fert3Duration = 0;
                                            item.Fert3Quantity = 0;
                                            item.Fert4Duration = 0;
                                            item.Fert4Quantity = 0;
                                        }

                                        // Only meter and virtual meter rows store the meter's
                                        // Accumulator, and their duration and fertilizer
                                        // accumulators are set to zero.
                                        if (item.ItemType != CombinedAccReportDef.ITEMTYPE_METER && item.ItemType != CombinedAccReportDef.ITEMTYPE_VIRTUALMETER) continue;

                                        item.QuantityAccumulator = metAcc.Accumulator;
                                        item.DurationAccumulator = 0;
                                        item.Fert1DurationAccumulator = 0;
                                        item.Fert1QuantityAccumulator = 0;
                                        item.Fert2DurationAccumulator = 0;
                                        item.Fert2QuantityAccumulator = 0;
                                        item.Fert3DurationAccumulator = 0;
                                        item.Fert3QuantityAccumulator = 0;
                                        item.Fert4DurationAccumulator = 0;
                                        item.Fert4QuantityAccumulator = 0;
                                    }
                                }
                                break;
                        }
                    }
                }

                //if have no any data - just put 0 everywhere

                var itemID = -1;

                var itemType = -1;

                // Carry-forward pass over AccData in table order. It relies on each item's rows
                // being contiguous and in ascending time, as placeholder creation produces them; a
                // change of ItemId or ItemType starts a new run.
                CombinedAccData.AccDataRow previousrow = null;
                foreach (var acc in combinedData.AccData)
                {
                    if (acc.ItemId != itemID || acc.ItemType != itemType)
                    {
                        itemID = acc.ItemId;
                        itemType = acc.ItemType;
                        previousrow = null;
                    }

                    // A row that has a reading becomes the value to carry forward.
                    if (acc.QuantityAccumulator >= 0)
                    {
                        previousrow = acc;
                        continue;
                    }

                    // A row without a reading is zeroed when it is the first of its run or a
                    // section header row; otherwise it copies every accumulator from the previous
                    // row. Example: readings 100, none, none become 100, 100, 100, and none, 50
                    // becomes 0, 50.
                    if (previousrow == null || (acc.ItemType != CombinedAccReportDef.ITEMTYPE_VALVE && acc.ItemType != CombinedAccReportDef.ITEMTYPE_METER && acc.ItemType != CombinedAccReportDef.ITEMTYPE_VIRTUALMETER))
                    {
                        acc.QuantityAccumulator = 0;
                        acc.DurationAccumulator = 0;
                        acc.Fert1DurationAccumulator = 0;
                        acc.Fert1QuantityAccumulator = 0;
                        acc.Fert2DurationAccumulator = 0;
                        acc.Fert2QuantityAccumulator = 0;
                        acc.Fert3DurationAccumulator = 0;
                        acc.Fert3QuantityAccumulator = 0;
                        acc.Fert4DurationAccumulator = 0;
                        acc.Fert4QuantityAccumulator = 0;
                    }
                    else
                    {
                        acc.QuantityAccumulator = previousrow.QuantityAccumulator;
                        acc.DurationAccumulator = previousrow.DurationAccumulator;
                        acc.Fert1DurationAccumulator = previousrow.Fert1DurationAccumulator;
                        acc.Fert1QuantityAccumulator = previousrow.Fert1QuantityAccumulator;
                        acc.Fert2DurationAccumulator = previousrow.Fert2DurationAccumulator;
                        acc.Fert2QuantityAccumulator = previousrow.Fert2QuantityAccumulator;
                        acc.Fert3DurationAccumulator = previousrow.Fert3DurationAccumulator;
                        acc.Fert3QuantityAccumulator = previousrow.Fert3QuantityAccumulator;
                        acc.Fert4DurationAccumulator = previousrow.Fert4DurationAccumulator;
                        acc.Fert4QuantityAccumulator = previousrow.Fert4QuantityAccumulator;
                    }
                    previousrow = acc;
                }

                // Quantities are held in litres up to here. The report's water and fertilizer
                // units fall back to litres when the cache has no unit for the configured id.
                var litr = CacheData.Cache.GetUnit((int)Unit.Units.Liter);
                var waterUnit = CacheData.Cache.GetUnit(this.reportDef.QuantityUnit);
                var fertUnit = CacheData.Cache.GetUnit(this.reportDef.FertUnit);
                if (waterUnit == null) waterUnit = litr;
                if (fertUnit == null) fertUnit = litr;

                foreach (var dt in combinedData.AccData)
                {
                    var unitR = waterUnit;
                    // Meters owned by a FertFarm are shown in the fertilizer unit; all other rows,
                    // including virtual meters and section headers, use the water unit for
                    // Quantity.
                    if (dt.ItemType == CombinedAccReportDef.ITEMTYPE_METER && meters.ContainsKey(dt.ItemId) && meters[dt.ItemId].OwnerType == IccEntityType.FertFarm)
                    {
                        unitR = fertUnit;
                    }

                    // Every AccData row is converted once, after all accumulation and
                    // carry-forward, so the sums above stay in litres. Fertilizer quantities
                    // always use fertUnit.
                    dt.Quantity = UnitBL.Convert(litr, unitR, dt.Quantity);
                    dt.QuantityAccumulator = UnitBL.Convert(litr, unitR, dt.QuantityAccumulator);
                    dt.Fert1Quantity = UnitBL.Convert(litr, fertUnit, dt.Fert1Quantity);
                    dt.Fert1QuantityAccumulator = UnitBL.Convert(litr, fertUnit, dt.Fert1QuantityAccumulator);
                    dt.Fert2Quantity = UnitBL.Convert(litr, fertUnit, dt.Fert2Quantity);
                    dt.Fert2QuantityAccumulator = UnitBL.Convert(litr, fertUnit, dt.Fert2QuantityAccumulator);
                    dt.Fert3Quantity = UnitBL.Convert(litr, fertUnit, dt.Fert3Quantity);
                    dt.Fert3QuantityAccumulator = UnitBL.Convert(litr, fertUnit, dt.Fert3QuantityAccumulator);
                    dt.Fert4Quantity = UnitBL.Convert(litr, fertUnit, dt.Fert4Quantity);
                    dt.Fert4QuantityAccumulator = UnitBL.Convert(litr, fertUnit, dt.Fert4QuantityAccumulator);
                }

                // Changes are accepted before the tables are handed over. AccData is published as
                // ItemAcc, and Item under its own name.
                combinedData.AcceptChanges();
                this.SetDataSource("ItemAcc", combinedData.AccData);
                this.SetDataSource("Item", combinedData.Item);

            }
        }

        /// <summary>
        /// Maps a record time to its period row. Times before FirstTime are clamped to FirstTime,
        /// so earlier records land in the first period, and GetPeriodStartTime gives the row key.
        /// Returns null when no placeholder row exists for that id, type and period.
        /// </summary>
        private CombinedAccData.AccDataRow GetHistoryRecord(CombinedAccData ds, int id, int entityType, DateTime dateTime, ReportTimeReolution timeResolution, int customResolution)
        {
            if (dateTime < this.FirstTime)
            {
                dateTime = this.FirstTime;
            }

            var periodStart = this.GetPeriodStartTime(dateTime, timeResolution, customResolution);
            return ds.AccData.FindByItemTypeTimeItemId(entityType, periodStart, id);
        }

        /// <summary>
        /// Adds the report parameters; nothing is added when there is no definition. Keys go in
        /// through Dictionary.Add, so the dictionary passed in must not already hold any of them,
        /// or ArgumentException is thrown.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (this.reportDef == null)
            {
                return;
            }
            // Depth formatting comes from the project, not the definition; an unknown depth unit
            // gives an empty abbreviation.
            var project = await this.GetProject();
            this.RestoreCurrentLang();
            parameters.Add("DepthDecimalPlaces", project.DepthDecimalPlaces);
            int depthUnit = project.DepthUnit;
            var unitData = CacheData.Cache.GetUnit(depthUnit);
            if (unitData != null)
            {
                parameters.Add("DepthUnit", unitData.Abbreviation);
            }
            else
                parameters.Add("DepthUnit", string.Empty);

            // Quantity and fertilizer decimal places and units come from the definition, with an
            // empty abbreviation when the cache has no such unit.
            parameters.Add("QuantityDecimalPlaces", this.reportDef.QuantityDecimalPlaces);
            var quantityUnitData = CacheData.Cache.GetUnit(this.reportDef.QuantityUnit);
            if (quantityUnitData != null)
            {
                parameters.Add("QuantityUnit", quantityUnitData.Abbreviation);
            }
            else
                parameters.Add("QuantityUnit", string.Empty);

            parameters.Add("FertDecimalPlaces", this.reportDef.FertDecimalPlaces);
            var fertUnitData = CacheData.Cache.GetUnit(this.reportDef.FertUnit);
            if (fertUnitData != null)
            {
                parameters.Add("FertUnit", fertUnitData.Abbreviation);
            }
            else
                parameters.Add("FertUnit", string.Empty);

            // Each caption combines a localized text with the unit in brackets, so QuantityUnit,
            // FertUnit and DepthUnit must be added before these lines read them back. Example: the
            // abbreviation L gives the water quantity text followed by [L].
            parameters.Add("WaterQuantity", $"{ IccDictionary.Reports_ValveAcc_Quantity} [{parameters["QuantityUnit"]}]");
            parameters.Add("WaterAcc", $"{ IccDictionary.Reports_ValveAcc_QuantityAccumulator} [{parameters["QuantityUnit"]}]");

            parameters.Add("Fert1Quantity", $"{ IccDictionary.Reports_ValveAcc_Fert1Quantity} [{parameters["FertUnit"]}]");
            parameters.Add("Fert1Acc", $"{ IccDictionary.Reports_ValveAcc_Fert1QuantityAccumulator} [{parameters["FertUnit"]}]");

            parameters.Add("Fert2Quantity", $"{ IccDictionary.Reports_ValveAcc_Fert2Quantity} [{parameters["FertUnit"]}]");
            parameters.Add("Fert2Acc", $"{ IccDictionary.Reports_ValveAcc_Fert2QuantityAccumulator} [{parameters["FertUnit"]}]");

            parameters.Add("Fert3Quantity", $"{ IccDictionary.Reports_ValveAcc_Fert3Quantity} [{parameters["FertUnit"]}]");
            parameters.Add("Fert3Acc", $"{ IccDictionary.Reports_ValveAcc_Fert3QuantityAccumulator} [{parameters["FertUnit"]}]");

            parameters.Add("Fert4Quantity", $"{ IccDictionary.Reports_ValveAcc_Fert4Quantity} [{parameters["FertUnit"]}]");
            parameters.Add("Fert4Acc", $"{ IccDictionary.Reports_ValveAcc_Fert4QuantityAccumulator} [{parameters["FertUnit"]}]");

            parameters.Add("AvgDepth", $"{IccDictionary.DailyAvgDepth} [{parameters["DepthUnit"]}]");


            // HasFertData is true when TablesDef[0] displays any of the sixteen quantity,
            // accumulator, duration or duration-accumulator columns for fertilizers 1 to 4;
            // TablesDef must have at least one entry.
            var hasFert = false;
            foreach (var col in this.reportDef.TablesDef[0].DisplayedColumns)
            {
                if (col == (int)ReportColumns.Fert_1_Quantity)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_1_Acc)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_1_Duration)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_1_Duration_Acc)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_2_Quantity)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_2_Acc)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_2_Duration)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_2_Duration_Acc)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_3_Quantity)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_3_Acc)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_3_Duration)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_3_Duration_Acc)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_4_Quantity)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_4_Acc)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_4_Duration)
                {
                    hasFert = true;
                    break;
                }

                if (col == (int)ReportColumns.Fert_4_Duration_Acc)
                {
                    hasFert = true;
                    break;
                }
            }

            parameters.Add("HasFertData", hasFert);
            // Both grouping values are passed shifted by one; a ReportGrouping of 0 becomes 1.
            parameters.Add("ReportGroup1", this.reportDef.ReportGrouping + 1);
            parameters.Add("SecondaryGroup", this.reportDef.SecondaryGroup + 1);
            // Localized labels for totals, grouping headers and the texts shown for missing
            // assignments.
            parameters.Add("TotalText", IccDictionary.Reports_Total);
            parameters.Add("LocOpDomain", IccDictionary.OperationalDomainDef_Header);
            parameters.Add("LocFieldUnit", IccDictionary.FieldUnit);
            parameters.Add("LocMainLine", IccDictionary.MainLine);
            parameters.Add("LocCropType", IccDictionary.MainMenu_CropType);
            parameters.Add("LocNoFieldUnit", IccDictionary.NoFieldUnitAssignment);
            parameters.Add("LocNoOpDomain", IccDictionary.NoDomainAssignment);
            parameters.Add("LocNoMainLine", IccDictionary.NoMainLineAssignment);
            parameters.Add("LocNoCropType", IccDictionary.NoCropTypeAssignment);
            // ShowTotalOnItemColumn is true only when the Company column is displayed and, if
            // FieldUnit is displayed too, Company comes first. Example: Company at index 1 and
            // FieldUnit at 3 give true; indexes 4 and 2 give false.
            var togroup1OnCompanyLevel = true;
            var indexGroup = this.reportDef.TablesDef[0].DisplayedColumns.IndexOf((int)ReportColumns.Company);
            var indexGroup2 = this.reportDef.TablesDef[0].DisplayedColumns.IndexOf((int)ReportColumns.FieldUnit);
            if (indexGroup < 0)
            {
                togroup1OnCompanyLevel = false;
            }

            if (indexGroup2 >= 0)
            {
                if (indexGroup > indexGroup2)
                {
                    togroup1OnCompanyLevel = false;
                }
            }
            parameters.Add("ShowTotalOnItemColumn", togroup1OnCompanyLevel);

        }
    }
}
