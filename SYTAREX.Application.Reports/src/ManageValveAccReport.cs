/*
 * Builds the valve accumulation report. It turns the definition's sections into valve lists, reads
 * the accumulation history of those valves for FirstTime..LastTime, and produces a ValveAccData
 * set with one Valve row per valve or named section and one AccData row per entity and period.
 * RunReport and GetValveAccumulationsFullData each prepare reportDef and the time range and then
 * call FetchAccData. FetchAccData works in a fixed order: resolve sections, fetch and sort
 * history, look up names and water prices, build Valve rows, drop items without data, create
 * default period rows, add history, carry accumulators forward, and convert units.
 * FillExtraParameters reads the same reportDef, and the fertTypesMap cache, to label the columns.
 * After each awaited server read, a cancelled token or a null answer makes FetchAccData return
 * null.
 */
using SYTAREX.Application.Reports.Reports.ValveAccReport;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application.Reports
{
    public class ManageValveAccReport : ManageReport
    {
        #region Properies

        Dictionary<int, EventType> eventTypes { get; set; }
        /// <summary>
        /// The definition that every step reads. GetValveAccumulationsFullData replaces it.
        /// FetchAccData changes it in place by removing sections and section items that have no
        /// data, so a second run on the same instance starts from the reduced definition.
        /// </summary>
        private ValveAccReportDef reportDef = null;
        /// <summary>
        /// Label for the water price column, such as a localized price caption followed by a unit
        /// name in brackets. FetchAccData resets it to empty on each run and fills it only when
        /// water types exist. FillExtraParameters adds it as a parameter only when it is not empty.
        /// </summary>
        public string priceParameter;
        /// <summary>
        /// All fertilizer definitions by id. They are loaded from the server the first time
        /// FetchAccData or FillExtraParameters finds the map empty, and kept for the life of the
        /// instance. The history pass reads codes and types from it, and SetFertTypeQuantity reads
        /// N, P, K, specific gravity and liters per unit from it.
        /// </summary>
        private Dictionary<int, FertType> fertTypesMap = new Dictionary<int, FertType>();
        #endregion

        #region Constructors

        /// <summary>
        /// The stored definition is read from XML. The base class receives the report name, the
        /// report resource and the description.
        /// </summary>
        public ManageValveAccReport(SYTAREX.Domain.ReportDefinition rd)
            : base(rd.Name, "ValveAccReport.ValveAccReport", rd.Description)
        {
            // The definition is deserialized once, when the object is built. FetchAccData later
            // removes sections and items from this object, not from the stored XML text, so a new
            // instance built from the same ReportDefinition starts again from the full definition.
            ValveAccReportDef tmp = this.GetReportDefinition(rd);
            reportDef = tmp;
        }

        /// <summary>
        /// Takes a ready definition with no report name or description. RunReport sets ReportName
        /// itself before preparing the report.
        /// </summary>
        public ManageValveAccReport(ValveAccReportDef rd)
            : base(string.Empty, "ValveAccReport.ValveAccReport", "")
        {
            // The caller's object is stored, not copied, so the removals that FetchAccData makes
            // to sections and items also show up in the caller's definition.
            reportDef = rd;
        }

        /// <summary>
        /// For the report's data without a report (GetValveAccumulationsFullData).
        /// </summary>
        public ManageValveAccReport()
            : this(new ValveAccReportDef())
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The constructor's only helper. It hands the stored XML text to XmlHelper, which returns
        /// the typed definition.
        /// </summary>
        private ValveAccReportDef GetReportDefinition(SYTAREX.Domain.ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<ValveAccReportDef>(rd.Definition);
        }

        /// <summary>
        /// The report's data for the valves over fromTime..toTime (local times) in periods of the
        /// resolution (one period for None), in litres, millimetres and seconds: one AccData row per
        /// valve and period, with the accumulation records it was summed from in its Statistics.
        /// Null when the server could not be read.
        /// </summary>
        public async Task<ValveAccData> GetValveAccumulationsFullData(DateTime fromTime, DateTime toTime, List<int> valves, ReportTimeReolution resolution = ReportTimeReolution.None)
        {
            // The callers pair StoreCurrentLang with the RestoreCurrentLang calls that
            // FetchAccData makes after each awaited server read.
            StoreCurrentLang();
            // Any earlier definition is replaced. The new one has a single hand-picked valve
            // section with Id 1 and every requested valve as an item in it, in the order given. It
            // shows elements and keeps items without data, so the cleanup pass removes nothing.
            // The fertilizer type slots keep their default values.
            reportDef = new ValveAccReportDef
            {
                TimeResolution = (int)resolution,
                QuantityUnit = (int)Unit.Units.Liter,
                FertUnit = (int)Unit.Units.Liter,
                DepthUnit = (int)Unit.Units.Milimeter,
                FertDepthUnit = (int)Unit.Units.Milimeter,
                Sections = new List<ValveAccReportDef.ValveReportSection> { new ValveAccReportDef.ValveReportSection { Id = 1, ContentType = (int)IccEntityType.DigitalOutput, ShowElements = true, ShowItemWithoutData = true } },
                SectionItems = valves.Select(v => new ValveAccReportDef.SectionItem { SectionId = 1, Id = v, ItemType = (int)IccEntityType.DigitalOutput }).ToList(),
            };
            // FetchAccData takes its range from FirstTime and LastTime, not from
            // reportDef.TimeScope, so the caller's local times are stored here before the fetch.
            FirstTime = fromTime;
            LastTime = toTime;
            // With CancellationToken.None the cancellation checks inside FetchAccData never fire.
            // Null can still come back when a server read gives null.
            return await FetchAccData(CancellationToken.None);
        }

        /// <summary>
        /// Gives back to each valve row, from its Statistics, the water and fertilizer that a
        /// signal loss between fromTime and toTime kept out of its records (see
        /// AccStatistic.FixSignalLoss).
        /// </summary>
        public void FixValveSignalLossInAcc(IEnumerable<ValveAccData.AccDataRow> rows, DateTime fromTime, DateTime toTime)
        {
            // Each row corrects itself from its own Statistics. FetchAccData fills those
            // statistics only on rows of type DigitalOutput, through AddStatistics during the
            // history pass.
            foreach (ValveAccData.AccDataRow row in rows)
            {
                // fromTime and toTime go to every row unchanged, so each row checks its losses
                // against the same window.
                row.FixSignalLoss(fromTime, toTime);
            }
        }

        /// <summary>
        /// Sorts in place. FetchAccData calls it right after converting the times to local time and
        /// before grouping the rows per valve, so each valve's list comes out in time order.
        /// </summary>
        private static void SortHistory(List<HistoryValveAccumulation> acc)
        {
            // Sort by id then by time.
            acc.Sort((a1, a2) =>
            {
                // Rows are ordered by Id first and then by Time. The time order within one valve
                // is what lets the history pass add deltas and leave the latest accumulators in
                // place.
                if (a1.Id == a2.Id)
                    return a1.Time.CompareTo(a2.Time);
                else
                    return a1.Id.CompareTo(a2.Id);
            });
        }

        /// <summary>
        /// Prepares the report, fetches the data and registers the two tables. When FetchAccData
        /// returns null, no data source is set.
        /// </summary>
        public async override Task RunReport(CancellationToken cts)
        {
            // The language is stored before PrepareReport and the server calls, so the
            // RestoreCurrentLang calls inside FetchAccData return to it.
            StoreCurrentLang();
            ReportName = SytarexDictionary.Reports_ValveAccumulation;
            // On this path this class does not set FirstTime and LastTime before FetchAccData
            // reads them. They come from the base class side.
            await PrepareReport(reportDef);

            ValveAccData ds = await FetchAccData(cts);
            // Null means there are no sections, the token was cancelled, or a server read gave
            // null.
            if (ds == null)
            {
                return;
            }
            // AccData holds the period rows and Valve holds the valve and section header rows. The
            // two data source names are the strings the report resource is bound through.
            SetDataSource("ValveAcc", ds.AccData);
            SetDataSource("Valve", ds.Valve);
        }

        /// <summary>
        /// The report's data for the definition's sections over FirstTime..LastTime, in its units:
        /// the Valve rows and one AccData row per valve (or section) and period. Null without
        /// sections, when the server could not be read or when the token was cancelled.
        /// </summary>
        private async Task<ValveAccData> FetchAccData(CancellationToken cts)
        {
            List<int> valveIds = reportDef.Valves;
            if (reportDef.Sections == null || reportDef.Sections.Count == 0)
            {
                // Cancel if user didn't assign any section.
                return null;
            }
            // Prepare section valve related structures
            Dictionary<int, List<ValveAccReportDef.SectionItem>> sectionValves = new Dictionary<int, List<ValveAccReportDef.SectionItem>>();
            // sectionItemsMap is used as a per-section set of the valve ids already added from a
            // group lookup, so a valve can enter each section's list only once. Its values are
            // always 0.
            Dictionary<int, Dictionary<int, int>> sectionItemsMap = new Dictionary<int, Dictionary<int, int>>();
            // The crop type lookup is read first, with the caller's token. Either a cancelled
            // token or a null list ends the fetch before any section is resolved.
            CropTypeSAL service = new CropTypeSAL() { ForceServer = true, CT = cts };
            List<LookupData> cropTypes = await service.GetLookup();
            // After every awaited server read in this method, RestoreCurrentLang runs before any
            // localized text is used.
            RestoreCurrentLang();
            if (cts.IsCancellationRequested || cropTypes == null)
            {
                return null;
            }
            // Maps crop type id to name. A repeated id keeps its first name.
            Dictionary<int, string> cropTypeNames = new Dictionary<int, string>();
            foreach (LookupData lp in cropTypes)
            {
                if (!cropTypeNames.ContainsKey(lp.Id))
                {
                    cropTypeNames.Add(lp.Id, lp.Name);
                }
            }
            // valves is used as a set of the ids whose history is requested. It receives
            // hand-picked DigitalOutput items and every valve found in a group section. Its values
            // are always 0.
            Dictionary<int, int> valves = new Dictionary<int, int>();
            // domains, fieldUnits and mainLines are keyed by content id and start with null
            // values. Lookups further down fill in the entries, and the section header rows take
            // their names and descriptions from them.
            Dictionary<int, LookupData> domains = new Dictionary<int, LookupData>();
            Dictionary<int, LookupData> fieldUnits = new Dictionary<int, LookupData>();
            Dictionary<int, MainLineLookupData> mainLines = new Dictionary<int, MainLineLookupData>();
            // fertPumps collects pump ids from valve owners and from the four fertilizer slots of
            // each main line. Its lookup entries decide the meter flags on each Valve row.
            Dictionary<int, FertPumpLookupData> fertPumps = new Dictionary<int, FertPumpLookupData>();
            // cropTypes2 is the crop type map for crop type sections only. It is filled from a
            // second crop type read when such a section exists.
            Dictionary<int, LookupData> cropTypes2 = new Dictionary<int, LookupData>();
            // Read in the history pass to choose which of the ten FertTypeN columns a fertilizer
            // delta is added to. A type that is not in the map still adds to N, P and K.
            Dictionary<int, int> fertTypeMapToIndex = new Dictionary<int, int>();
            // This maps each chosen fertilizer type id to its report column, 1 to 10. Ids of 0 or
            // less are skipped, and a duplicate id keeps its first column.
            if (reportDef.FertType1 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType1))
            {
                fertTypeMapToIndex.Add(reportDef.FertType1, 1);
            }
            if (reportDef.FertType2 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType2))
            {
                fertTypeMapToIndex.Add(reportDef.FertType2, 2);
            }
            if (reportDef.FertType3 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType3))
            {
                fertTypeMapToIndex.Add(reportDef.FertType3, 3);
            }
            if (reportDef.FertType4 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType4))
            {
                fertTypeMapToIndex.Add(reportDef.FertType4, 4);
            }
            if (reportDef.FertType5 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType5))
            {
                fertTypeMapToIndex.Add(reportDef.FertType5, 5);
            }
            if (reportDef.FertType6 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType6))
            {
                fertTypeMapToIndex.Add(reportDef.FertType6, 6);
            }
            if (reportDef.FertType7 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType7))
            {
                fertTypeMapToIndex.Add(reportDef.FertType7, 7);
            }
            if (reportDef.FertType8 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType8))
            {
                fertTypeMapToIndex.Add(reportDef.FertType8, 8);
            }
            if (reportDef.FertType9 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType9))
            {
                fertTypeMapToIndex.Add(reportDef.FertType9, 9);
            }
            if (reportDef.FertType10 > 0 && !fertTypeMapToIndex.ContainsKey(reportDef.FertType10))
            {
                fertTypeMapToIndex.Add(reportDef.FertType10, 10);
            }

            // Get all fertilizers definition.
            if (fertTypesMap.Count == 0)
            {
                // The list is loaded only while the map is empty, so later runs on the same
                // instance reuse it. If the server returns the same id twice, Add throws.
                foreach (var fert in await new FertType_SAL().Get())
                {
                    fertTypesMap.Add(fert.Id, fert);
                }
            }

            // These two services serve every section in the loop. serviceMainLine is used again
            // later to look up main line names by id.
            DOValveSAL serviceValves = new DOValveSAL() { ForceServer = true, CT = cts };
            MainLineSAL serviceMainLine = new MainLineSAL() { ForceServer = true, CT = cts };
            // Each section is resolved into a list of SectionItem entries in sectionValves.
            // Hand-picked valve sections use the definition's items directly. Group sections ask
            // the server for the group's valves and put them in tmpSectionValves, which the block
            // after the switch merges into the list.
            foreach (var section in reportDef.Sections)
            {
                // A section id that appears twice reuses the same list and set, so the items of
                // both are merged under one id.
                if (!sectionValves.ContainsKey(section.Id))
                {
                    sectionValves.Add(section.Id, new List<ValveAccReportDef.SectionItem>());
                }
                if (!sectionItemsMap.ContainsKey(section.Id))
                {
                    sectionItemsMap.Add(section.Id, new Dictionary<int, int>());
                }
                // Stays empty for DigitalOutput sections and for unknown content types, so the
                // merge block after the switch adds nothing for them.
                List<DigitalOutputLookupData> tmpSectionValves = new List<DigitalOutputLookupData>();
                switch (section.ContentType)
                {
                    // Hand-picked section: items of any ItemType that belong to this section id
                    // are copied in definition order. That order becomes the display order later
                    // through Index.
                    case (int)IccEntityType.DigitalOutput:
                        // Add all section valves
                        for (int ix = 0; ix < reportDef.SectionItems.Count; ix++)
                        {
                            if (section.Id == reportDef.SectionItems[ix].SectionId)
                            {
                                sectionValves[section.Id].Add(reportDef.SectionItems[ix]);
                            }
                        }
                        // Gather ids for main valves (even if they are inserted by domain selection.
                        foreach (var sectionItem in sectionValves[section.Id])
                        {
                            // In channel sections, only hand-picked channel items get their
                            // history fetched.
                            if (sectionItem.ItemType == (int)IccEntityType.DigitalOutput && !valves.ContainsKey(sectionItem.Id))
                            {
                                // Only DigitalOutput items are requested from the history. Items
                                // of other types stay in the list but never find history rows.
                                valves.Add(sectionItem.Id, 0);
                            }
                        }
                        break;
                    // Field unit section: the server lists the unit's valves, and main valves are
                    // dropped below. The second argument is passed as it stands.
                    case (int)IccEntityType.FieldUnit:
                        // Get valves that belong to a fieldunit
                        List<DigitalOutputLookupData> fieldUnitValves = await serviceValves.GetLookupByFieldUnit(section.ContentId, false);
                        RestoreCurrentLang();
                        if (cts.IsCancellationRequested)
                        {
                            return null;
                        }
                        //filter Main valves
                        tmpSectionValves = new List<DigitalOutputLookupData>();
                        foreach (var val in fieldUnitValves)
                        {
                            if (!val.MainValve)
                            {
                                tmpSectionValves.Add(val);
                            }
                        }
                        // Gather ids for fieldunit .
                        if (!fieldUnits.ContainsKey(section.ContentId))
                        {
                            // The null entry is replaced by the field unit's lookup row further
                            // down. That row supplies the section header's name and description.
                            fieldUnits.Add(section.ContentId, null);
                        }
                        break;
                    // Main line section: Get loads the line into serviceMainLine, and its
                    // DOsLookup then holds the line's valves.
                    case (int)IccEntityType.MainLine:
                        // Get MainLine valves
                        await serviceMainLine.Get(section.ContentId);
                        RestoreCurrentLang();
                        if (cts.IsCancellationRequested)
                        {
                            return null;
                        }
                        var tmpML = serviceMainLine.DOsLookup;
                        tmpSectionValves = new List<DigitalOutputLookupData>();
                        foreach (var val in tmpML)
                        {
                            // Main valves and valves owned by a fertilizer pump are left out of
                            // main line sections.
                            if (!val.MainValve && val.OwnerType != IccEntityType.FertPump)
                            {
                                tmpSectionValves.Add(val);
                            }
                        }
                        // Gather ids for mainLines.
                        if (!mainLines.ContainsKey(section.ContentId))
                        {
                            // Registers the main line so that its name is looked up later. The
                            // lookup also adds the line's fertilizer pumps to fertPumps.
                            mainLines.Add(section.ContentId, null);
                        }
                        break;
                    // Domain section: valves come from the domain lookup. The domain record is
                    // then read to learn which channels it lists directly.
                    case (int)IccEntityType.OperationalDomain:
                        // Get valves that belong to a domain (domain assigned directly to channel or to
                        // the channel fieldunit
                        List<DigitalOutputLookupData> domainValves = await serviceValves.GetLookupByDomain(section.ContentId);
                        RestoreCurrentLang();
                        if (cts.IsCancellationRequested)
                        {
                            return null;
                        }
                        // A second server read, for the domain record. Only its DomainItems are
                        // used, to decide which main valves stay in the section.
                        DomainSAL domainService = new DomainSAL() { ForceServer = true, CT = cts };
                        Domain.Domain domain = await domainService.Get(section.ContentId);
                        RestoreCurrentLang();
                        if (cts.IsCancellationRequested)
                        {
                            return null;
                        }
                        // Holds the ids of DigitalOutput items listed directly in the domain. It
                        // stays empty when the domain or its item list is null, and then every
                        // main valve is dropped.
                        List<int> channelIds = new List<int>();
                        if (domain != null && domain.DomainItems != null)
                        {
                            foreach (DomainItem di in domain.DomainItems)
                            {
                                if (di.EntityType == (int)IccEntityType.DigitalOutput)
                                {
                                    channelIds.Add(di.EntityId);
                                }
                            }
                        }
                        //filter Main valves
                        tmpSectionValves = new List<DigitalOutputLookupData>();
                        foreach (var val in domainValves)
                        {
                            // Main valves are normally left out. A main valve is kept when the
                            // domain lists it directly as a channel item.
                            if (!val.MainValve || channelIds.Contains(val.Id))
                            {
                                tmpSectionValves.Add(val);
                            }
                        }
                        // Gather ids for domain.
                        if (!domains.ContainsKey(section.ContentId))
                        {
                            domains.Add(section.ContentId, null);
                        }
                        break;
                    // Crop type section: every valve the server returns is kept, main valves
                    // included. The list may be null, and the merge block checks for that.
                    case (int)IccEntityType.CropType:
                        // Get valves that belong to a cropType
                        tmpSectionValves = await serviceValves.GetLookupByCropType(section.ContentId);
                        RestoreCurrentLang();
                        if (cts.IsCancellationRequested)
                        {
                            return null;
                        }
                        // Gather ids for cropTypes.
                        if (!cropTypes2.ContainsKey(section.ContentId))
                        {
                            cropTypes2.Add(section.ContentId, null);
                        }
                        break;
                    // Other content types add no valves, so the section's item list stays empty.
                    // The cleanup pass later removes such a section unless it shows items without
                    // data.
                    default:
                        break;
                }

                if (tmpSectionValves != null && tmpSectionValves.Count > 0)
                {
                    //Before we add new valves, first add existing ones and then delete them from available channels
                    //because we want to keep index of valves in list sorted first by items added by user
                    var lookup = Utilities.List2Dic(tmpSectionValves);
                    foreach (var sectionItem in reportDef.SectionItems)
                    {
                        // Only hand-picked DigitalOutput items of this section that also appear in
                        // the group lookup are added here. A hand-picked valve that the group does
                        // not contain never enters a group section's list.
                        if (sectionItem.SectionId == section.Id && sectionItem.ItemType == (int)IccEntityType.DigitalOutput)
                        {
                            // sectionItemsMap keeps a valve from being listed twice in a section
                            // when it is both picked by hand and part of the group lookup.
                            if (lookup.ContainsKey(sectionItem.Id) && !sectionItemsMap[section.Id].ContainsKey(sectionItem.Id))
                            {
                                sectionItemsMap[section.Id].Add(sectionItem.Id, 0);
                                sectionValves[section.Id].Add(new ValveAccReportDef.SectionItem() { Id = sectionItem.Id, ItemType = (int)IccEntityType.DigitalOutput, SectionId = section.Id });
                            }
                        }
                    }
                    // Second pass: the remaining group valves are added in server order after the
                    // hand-picked ones. Every group valve, hand-picked or not, goes into valves so
                    // that its history is requested.
                    foreach (var val in tmpSectionValves)
                    {
                        // Gather valve ids.
                        if (!valves.ContainsKey(val.Id))
                        {
                            valves.Add(val.Id, 0);
                        }
                        // Hand-picked valves that were added in the first pass are already in the
                        // set, so they are not listed a second time.
                        if (!sectionItemsMap[section.Id].ContainsKey(val.Id))
                        {
                            sectionItemsMap[section.Id].Add(val.Id, 0);
                            sectionValves[section.Id].Add(new ValveAccReportDef.SectionItem() { Id = val.Id, ItemType = (int)IccEntityType.DigitalOutput, SectionId = section.Id });
                        }
                    }
                }
            }
            HistoryAccumulationSAL service2 = new HistoryAccumulationSAL() { ForceServer = true, CT = cts, Timeout = TimeSpan.FromMinutes(5) };
            // History is fetched for the collected valve ids, with UTC bounds. Its Valves,
            // FieldUnits and other lists are read later as lookups.
            List<HistoryValveAccumulation> acc = await service2.GetValveAccumulations(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), valves.Keys.ToList(), true);
            RestoreCurrentLang();
            // A null list ends the fetch. An empty list does not: the report is still built, with
            // default rows and zero totals.
            if (cts.IsCancellationRequested || acc == null)
            {
                return null;
            }
            // Make all times retrieved from db to be displayed in local times.
            foreach (HistoryValveAccumulation hva in acc)
            {
                // Times are converted to local time before any comparison with FirstTime, LastTime
                // and the report periods.
                hva.Time = Utilities.FromUTC(hva.Time);
            }
            // Sort all history rows by valve and then time            
            SortHistory(acc);

            // Indexes the valves returned with the history by id. The water price step uses it to
            // find the main line that owns a record's valve.
            Dictionary<int, DigitalOutputLookupData> valvesMap = new Dictionary<int, DigitalOutputLookupData>();
            if (service2.Valves != null)
            {
                foreach (var valve in service2.Valves)
                {
                    valvesMap.Add(valve.Id, valve);
                }
            }
            //get Mainline Ids and Fert Ids
            Dictionary<int, int> tmpMainLines = new Dictionary<int, int>();
            // tmpMainLines and tmpFertPumps collect owners of the returned valves that the
            // sections did not already register. Once they are merged below, their names, meters
            // and pumps are looked up with the others.
            Dictionary<int, int> tmpFertPumps = new Dictionary<int, int>();
            foreach (DigitalOutputLookupData val in valvesMap.Values)
            {
                if (val.OwnerType == IccEntityType.MainLine && val.OwnerId > 0
                    && !mainLines.ContainsKey(val.OwnerId) && !tmpMainLines.ContainsKey(val.OwnerId))
                {
                    tmpMainLines.Add(val.OwnerId, 0);
                }
                if (val.OwnerType == IccEntityType.FertPump && val.OwnerId > 0
                    && !fertPumps.ContainsKey(val.OwnerId) && !tmpFertPumps.ContainsKey(val.OwnerId))
                {
                    tmpFertPumps.Add(val.OwnerId, 0);
                }
            }
            // The ContainsKey checks repeat the filter applied while collecting, so each id is
            // added once.
            foreach (int mId in tmpMainLines.Keys)
            {
                if (!mainLines.ContainsKey(mId))
                {
                    mainLines.Add(mId, null);
                }
            }
            foreach (int fId in tmpFertPumps.Keys)
            {
                if (!fertPumps.ContainsKey(fId))
                {
                    fertPumps.Add(fId, null);
                }
            }

            //get Domain names
            if (domains.Count > 0)
            {
                // The full domain lookup is read, and only the entries that sections use are kept.
                // Ids that the server does not return keep a null entry, which gives an empty
                // section name later.
                DomainSAL domainSAL = new DomainSAL() { ForceServer = true, CT = cts };
                List<LookupData> tmpo = await domainSAL.GetLookup();
                RestoreCurrentLang();
                if (cts.IsCancellationRequested || tmpo == null)
                {
                    return null;
                }
                foreach (LookupData d in tmpo)
                {
                    if (domains.ContainsKey(d.Id))
                    {
                        domains[d.Id] = d;
                    }
                }
            }

            //get FieldUnit names
            if (fieldUnits.Count > 0)
            {
                // Same pattern as for domains: the full field unit lookup is read, and only
                // section field units are kept.
                FieldUnitSAL fieldUnitSAL = new FieldUnitSAL() { ForceServer = true, CT = cts };
                List<LookupData> tmpf = await fieldUnitSAL.GetLookup();
                RestoreCurrentLang();
                if (cts.IsCancellationRequested || tmpf == null)
                {
                    return null;
                }
                foreach (LookupData f in tmpf)
                {
                    if (fieldUnits.ContainsKey(f.Id))
                    {
                        fieldUnits[f.Id] = f;
                    }
                }
            }

            //get MainLines names
            if (mainLines.Count > 0)
            {
                // Main lines are looked up by the collected ids. This must run before the
                // fertilizer pump lookup, because each returned line adds its four pumps to
                // fertPumps.
                List<MainLineLookupData> tmpm = await serviceMainLine.GetLookup(mainLines.Keys.ToList());
                RestoreCurrentLang();
                if (cts.IsCancellationRequested || tmpm == null)
                {
                    return null;
                }
                foreach (MainLineLookupData m in tmpm)
                {
                    if (mainLines.ContainsKey(m.Id))
                    {
                        mainLines[m.Id] = m;
                        // A pump slot with an id of 0 or less means no pump, so it is skipped.
                        if (m.Fert1 > 0 && !fertPumps.ContainsKey(m.Fert1))
                        {
                            fertPumps.Add(m.Fert1, null);
                        }
                        if (m.Fert2 > 0 && !fertPumps.ContainsKey(m.Fert2))
                        {
                            fertPumps.Add(m.Fert2, null);
                        }
                        if (m.Fert3 > 0 && !fertPumps.ContainsKey(m.Fert3))
                        {
                            fertPumps.Add(m.Fert3, null);
                        }
                        if (m.Fert4 > 0 && !fertPumps.ContainsKey(m.Fert4))
                        {
                            fertPumps.Add(m.Fert4, null);
                        }
                    }
                }
            }

            //get Fert names
            if (fertPumps.Count > 0)
            {
                FertPumpSAL fSAL = new FertPumpSAL() { ForceServer = true, CT = cts };
                // Runs after the main line lookup, so it includes pumps that own valves directly
                // and pumps that are fertilizer slots of main lines. Ids the server does not
                // return keep a null entry, and for such pumps TryGetValue gives null.
                List<FertPumpLookupData> tmpm = await fSAL.GetLookup(fertPumps.Keys.ToList());
                RestoreCurrentLang();
                if (cts.IsCancellationRequested || tmpm == null)
                {
                    return null;
                }
                foreach (FertPumpLookupData m in tmpm)
                {
                    if (fertPumps.ContainsKey(m.Id))
                    {
                        fertPumps[m.Id] = m;
                    }
                }
            }
            //get cropType names
            if (cropTypes2.Count > 0)
            {
                // The crop type lookup is read a second time, only when a crop type section
                // exists. It fills the names of those sections' header rows.
                CropTypeSAL cSAL = new CropTypeSAL() { ForceServer = true, CT = cts };
                List<LookupData> tmpm = await cSAL.GetLookup();
                RestoreCurrentLang();
                if (cts.IsCancellationRequested || tmpm == null)
                {
                    return null;
                }
                foreach (LookupData m in tmpm)
                {
                    if (cropTypes2.ContainsKey(m.Id))
                    {
                        cropTypes2[m.Id] = m;
                    }
                }
            }

            #region Water distribution data
            // hasWaterDistributionData turns true as soon as any water type exists. From then on,
            // each in-period water delta of a valve on a priced main line adds to the row's
            // QuantityPrice.
            bool hasWaterDistributionData = false;
            // Reset on every run, so a label from an earlier run does not remain when the water
            // types are gone.
            priceParameter = string.Empty;
            Dictionary<int, Dictionary<DateTime, WDWaterTypePrice>> mapWaterPrices = null;
            Dictionary<int, int> mainLineToWaterType = new Dictionary<int, int>();
            // A null or empty list skips the whole price block. mapWaterPrices then stays null and
            // priceParameter stays empty. The history pass checks hasWaterDistributionData before
            // it touches mapWaterPrices.
            List<WDWaterType> allWaterTypes = await new WDWaterTypeSAL().GetByWaterAssoc(0);
            if (allWaterTypes != null && allWaterTypes.Count > 0)
            {
                // Indexes the list from GetCoinsList by id. It only serves to name the unit in the
                // price column label.
                List<LookupData> unitList = WDWaterTypeBL.GetCoinsList();
                Dictionary<int, LookupData> unitsMap = new Dictionary<int, LookupData>();
                foreach (LookupData l in unitList)
                {
                    unitsMap.Add(l.Id, l);
                }
                hasWaterDistributionData = true;
                Dictionary<int, List<WDWaterTypePrice>> waterPrices = new Dictionary<int, List<WDWaterTypePrice>>();
                mapWaterPrices = new Dictionary<int, Dictionary<DateTime, WDWaterTypePrice>>();

                foreach (WDWaterType wt in allWaterTypes)
                {
                    // Price parameter label
                    if (string.IsNullOrEmpty(priceParameter) && unitsMap.ContainsKey(wt.UnitId))
                    {
                        // Only the first water type whose unit is in the list sets the label.
                        // Water types after it are not checked.
                        LookupData uld = unitsMap[wt.UnitId];
                        priceParameter = string.Format("{0} [{1}]", SytarexDictionary.WDWaterTypePriceDef_Price, uld.Name);
                    }

                    // Each type's prices are kept in start-time order, so index 0 is the earliest
                    // row. The daily map below starts from that row.
                    waterPrices.Add(wt.Id, new List<WDWaterTypePrice>());
                    //add order rows
                    foreach (var wp in wt.WDWaterTypePrices.OrderBy(wp => wp.StartDateTime))
                    {
                        waterPrices[wt.Id].Add(wp);
                    }
                }
                AddParameter("Price", priceParameter);

                // Gather ground main line IDs
                Dictionary<int, int> mainLineIds = new Dictionary<int, int>();
                // Main line ids are taken from every valve returned with the history, so consumer
                // points are read for every main line that carries history in the range.
                foreach (var val in service2.Valves)
                {
                    if (val.OwnerType == IccEntityType.MainLine && val.OwnerId > 0
                        && !mainLineIds.ContainsKey(val.OwnerId))
                    {
                        mainLineIds.Add(val.OwnerId, 0);
                    }
                }

                // Get consumer points for mainlines
                WDConsumerPointSAL cpService = new WDConsumerPointSAL();
                // The consumer points come back together with the distribution node, water source
                // and water association lookups, which the service object keeps after the call.
                List<WDConsumerPoint> allWDConsumerPoints = await cpService.GetByMainLineIds(mainLineIds.Keys.ToList(), true);
                Dictionary<int, int> valveToMainLine = new Dictionary<int, int>();
                // Prices are converted with this unit. It stays liters when no water association
                // gives a unit, so prices are then left as stored.
                Unit.Units waterVolume = Unit.Units.Liter;
                // An error code or a null list leaves mainLineToWaterType empty. The daily price
                // maps are still built, but no valve finds a water type, so no QuantityPrice is
                // added.
                if (cpService.ErrorCode == Service.Interfaces.SytarexServerErrorCodes.NoError && allWDConsumerPoints != null)
                {
                    Dictionary<int, WDConsumerPoint> consPointsMap = new Dictionary<int, WDConsumerPoint>();
                    Dictionary<int, WDLookupData> distNodeMap = new Dictionary<int, WDLookupData>();
                    Dictionary<int, WDLookupData> waterSourceMap = new Dictionary<int, WDLookupData>();
                    Dictionary<int, WDWaterAssocLookupData> waterAssocMap = new Dictionary<int, WDWaterAssocLookupData>();

                    //build lookup tables
                    foreach (var cp in allWDConsumerPoints)
                    {
                        consPointsMap.Add(cp.Id, cp);
                    }
                    foreach (var lp in cpService.DistNode_Lookup)
                    {
                        distNodeMap.Add(lp.Id, lp);
                    }
                    foreach (WDLookupData ws in cpService.WaterSource_Lookup)
                    {
                        waterSourceMap.Add(ws.Id, ws);
                    }
                    foreach (WDWaterAssocLookupData wa in cpService.WaterAssoc_Lookup)
                    {
                        waterAssocMap.Add(wa.Id, wa);
                    }
                    // Add id of waterType and mainLine in maps
                    foreach (WDConsumerPoint cp in allWDConsumerPoints)
                    {
                        //(If there are many consumer points for same mainline we ignore duplicates
                        if (cp.MainLineId > 0 && !mainLineToWaterType.ContainsKey(cp.MainLineId)
                            && distNodeMap.ContainsKey(cp.WDDistNodeId))
                        {
                            // A main line gets a water type only when its distribution node and
                            // that node's owning water source are both found. The water
                            // association only changes waterVolume.
                            WDLookupData distNode = distNodeMap[cp.WDDistNodeId];
                            if (waterSourceMap.ContainsKey(distNode.OwnerId))
                            {
                                WDLookupData waterSource = waterSourceMap[distNode.OwnerId];
                                // Only the first consumer point of each main line counts. The
                                // value stored is the water source's water type (its ItemType),
                                // which is then used as the key into the water type price map.
                                mainLineToWaterType.Add(cp.MainLineId, waterSource.ItemType);
                                // waterVolume is shared by all water types. Each association found
                                // here overwrites it, as the conversion note below explains.
                                if (waterAssocMap.ContainsKey(waterSource.OwnerId))
                                {
                                    waterVolume = (Unit.Units)waterAssocMap[waterSource.OwnerId].WaterVolumeUnit;
                                }
                            }
                        }
                    }
                }
                //Add empty map for all water types
                foreach (var k in waterPrices.Keys)
                {
                    // Every water type gets a daily map, even one with no prices. A type without
                    // prices keeps an empty map, and its LastOrDefault lookup then gives null, so
                    // no price is added.
                    mapWaterPrices.Add(k, new Dictionary<DateTime, WDWaterTypePrice>());
                }

                // We need to convert all prices to price per liter for future use.
                foreach (List<WDWaterTypePrice> wpl in waterPrices.Values)
                {
                    foreach (WDWaterTypePrice wp in wpl)
                    {
                        // The price is stored per waterVolume unit and is converted to a price per
                        // liter. If several water associations have different volume units,
                        // waterVolume holds whichever one was set last in the consumer point loop.
                        wp.Price = UnitBL.Convert(Unit.Units.Liter, waterVolume, wp.Price);
                        wp.PriceHigh = UnitBL.Convert(Unit.Units.Liter, waterVolume, wp.PriceHigh);
                        wp.PriceLow = UnitBL.Convert(Unit.Units.Liter, waterVolume, wp.PriceLow);
                        wp.PriceNormal = UnitBL.Convert(Unit.Units.Liter, waterVolume, wp.PriceNormal);
                    }
                }

                //Make maps for each day
                for (DateTime day = FirstTime.Date; day <= LastTime; day = day.AddDays(1))
                {
                    // Days run from midnight of FirstTime up to LastTime. For example, a range
                    // from day 1 10:00 to day 3 08:00 gives map keys for days 1, 2 and 3 at
                    // midnight.
                    foreach (int wk in waterPrices.Keys)
                    {
                        if (waterPrices[wk].Count == 0)
                        {
                            continue;
                        }
                        // A water type with no prices was skipped above, so index 0 exists here.
                        WDWaterTypePrice pr = waterPrices[wk][0];
                        foreach (WDWaterTypePrice wp in waterPrices[wk])
                        {
                            // For each day, this picks the price row with the latest StartDateTime
                            // that is not after the day. If every price starts after the day, the
                            // earliest price row is used, because pr starts at index 0.
                            if (day >= wp.StartDateTime && pr.StartDateTime < wp.StartDateTime)
                            {
                                // Example: with rows starting on days 1 and 5, day 3 keeps the
                                // day-1 row, because the day-5 row is not yet in force, and day 6
                                // moves to the day-5 row.
                                pr = wp;
                            }
                        }
                        // Each day is added once per water type, because the loop steps by whole
                        // days.
                        mapWaterPrices[wk].Add(day, pr);
                    }
                }
            }
            #endregion

            //create data set
            ValveAccData ds = new ValveAccData();
            // These maps index the lookups returned with the history. They supply the names, the
            // domain fallbacks and the crop type name on each Valve row.
            Dictionary<int, FldUnitViewLookupData> valveFldUnitMap = new Dictionary<int, FldUnitViewLookupData>();
            Dictionary<int, LookupData> valveDomainMap = new Dictionary<int, LookupData>();
            Dictionary<int, MainLineLookupData> valveMainLineMap = new Dictionary<int, MainLineLookupData>();
            Dictionary<int, LookupData> valveCropTypeMap = new Dictionary<int, LookupData>();
            if (service2.FieldUnits != null)
            {
                foreach (var fieldUnit in service2.FieldUnits)
                {
                    valveFldUnitMap.Add(fieldUnit.Id, fieldUnit);
                }
            }
            if (service2.MainLinesLookupData != null)
            {
                foreach (var mainLine in service2.MainLinesLookupData)
                {
                    valveMainLineMap.Add(mainLine.Id, mainLine);
                }
            }
            if (service2.OpDomains != null)
            {
                foreach (var domain in service2.OpDomains)
                {
                    valveDomainMap.Add(domain.Id, domain);
                }
            }
            if (service2.CropTypes != null)
            {
                foreach (var cropType in service2.CropTypes)
                {
                    valveCropTypeMap.Add(cropType.Id, cropType);
                }
            }
            // Fill Valve table
            foreach (DigitalOutputLookupData valve in service2.Valves)
            {
                // ml and fp are the valve's main line and fertilizer pump when they are found.
                // They decide the meter flags passed to the Valve row.
                MainLineLookupData ml = null;
                FertPumpLookupData fp = null;
                int valveFlId = valve.FieldUnitId;
                string flUnitName = string.Empty;
                // Only valves owned by a main line get a main line id. All others show 0 and an
                // empty main line name.
                int mainLineId = valve.OwnerType == IccEntityType.MainLine ? valve.OwnerId : 0;
                string mainLineName = string.Empty;
                int opdId = valve.OperationalDomain;
                string opdName = string.Empty;
                int cropType = valve.CropType;
                string cropTypeName = string.Empty;
                if (cropType > 0 && valveCropTypeMap.ContainsKey(cropType))
                {
                    cropTypeName = valveCropTypeMap[cropType].Name;
                }
                if (mainLineId > 0 && valveMainLineMap.ContainsKey(mainLineId))
                {
                    ml = valveMainLineMap[mainLineId];
                    mainLineName = valveMainLineMap[mainLineId].Name;
                    // A valve without a domain takes the domain of its main line, and then that of
                    // its field unit.
                    if (opdId == 0 && valveMainLineMap[mainLineId].OperationalDomain > 0)
                    {
                        opdId = valveMainLineMap[mainLineId].OperationalDomain;
                    }
                }
                // Example of the domain fallback: a valve with domain 0 on a main line with domain
                // 4 shows 4, even when its field unit has domain 7. The field unit's domain is
                // used only when both the valve and the main line give 0.
                if (valveFldUnitMap.ContainsKey(valve.FieldUnitId))
                {
                    flUnitName = valveFldUnitMap[valveFlId].Name;
                    if (opdId == 0)
                    {
                        opdId = valveFldUnitMap[valveFlId].OpDomain;
                    }
                }
                if (opdId > 0 && valveDomainMap.ContainsKey(opdId))
                {
                    opdName = valveDomainMap[opdId].Name;
                }
                // Check meters in mainline.
                bool hasFertMeter = false;
                // Each flag stays false unless the main line or pump checked below has a meter id
                // above 0.
                bool hasMeter = false;
                bool hasFert1 = false;
                bool hasFert2 = false;
                bool hasFert3 = false;
                bool hasFert4 = false;
                bool hasFert1Meters = false;
                bool hasFert2Meters = false;
                bool hasFert3Meters = false;
                bool hasFert4Meters = false;
                int fId = 0;
                if (valve.OwnerType == IccEntityType.FertPump)
                {
                    // For a fertilizer-pump valve this keeps the pump only when the valve has no
                    // main line. When ml is set, each main line fertilizer branch resets fp to
                    // null.
                    fertPumps.TryGetValue(valve.OwnerId, out fp);
                }
                // For a main line valve, hasMeter follows the line's own meter, and each
                // hasFertNMeters follows the meter of the line's pump N. A pump missing from the
                // lookup leaves its meter flag false while hasFertN is still true.
                if (ml != null)
                {
                    if (ml.MeterID > 0)
                    {
                        hasMeter = true;
                    }
                    if (ml.Fert1 > 0)
                    {
                        hasFert1 = true;
                        fertPumps.TryGetValue(ml.Fert1, out fp);
                        if (fp != null)
                        {
                            if (fp.MeterID > 0)
                            {
                                hasFert1Meters = true;
                            }
                        }
                        fp = null;
                    }
                    if (ml.Fert2 > 0)
                    {
                        hasFert2 = true;
                        fertPumps.TryGetValue(ml.Fert2, out fp);
                        if (fp != null)
                        {
                            if (fp.MeterID > 0)
                            {
                                hasFert2Meters = true;
                            }
                        }
                        fp = null;
                    }
                    if (ml.Fert3 > 0)
                    {
                        hasFert3 = true;
                        fertPumps.TryGetValue(ml.Fert3, out fp);
                        if (fp != null)
                        {
                            if (fp.MeterID > 0)
                            {
                                hasFert3Meters = true;
                            }
                        }
                        fp = null;
                    }
                    if (ml.Fert4 > 0)
                    {
                        hasFert4 = true;
                        fertPumps.TryGetValue(ml.Fert4, out fp);
                        if (fp != null)
                        {
                            if (fp.MeterID > 0)
                            {
                                hasFert4Meters = true;
                            }
                        }
                        fp = null;
                    }
                }
                else if (fp != null)
                {
                    // A pump-owned valve without a main line records its pump id as fId, and
                    // hasMeter follows the pump's meter.
                    fId = fp.Id;
                    if (fp.MeterID > 0)
                    {
                        hasMeter = true;
                    }
                }
                //check if valve has ground area and main line has meter.
                if (hasMeter && valve.GroundArea > 0)
                {
                    hasFertMeter = true;
                }
                // The arguments must follow AddValveRow's column order. For each of the four pumps
                // three flags are passed: has pump, pump meter with ground area, and pump meter.
                // Ground area and nominal flow are still in source units here. The final 0 is the
                // Index, which the section pass sets.
                ds.Valve.AddValveRow(valve.Id, valve.Name, valve.Description, mainLineId, fId, hasFertMeter,
                    hasMeter, hasFert1, (hasFert1Meters && valve.GroundArea > 0), hasFert1Meters, hasFert2,
                    (hasFert2Meters && valve.GroundArea > 0), hasFert2Meters, hasFert3,
                    (hasFert3Meters && valve.GroundArea > 0), hasFert3Meters, hasFert4,
                    (hasFert4Meters && valve.GroundArea > 0), hasFert4Meters, (int)IccEntityType.DigitalOutput,
                    cropTypeName, valve.GroundArea, valve.NominalFlow, mainLineName, valve.FieldUnitId,
                    flUnitName, valve.CropType, opdId, opdName, 0);
            }
            //Now add new sections to valve table
            foreach (ValveAccReportDef.ValveReportSection section in reportDef.Sections)
            {
                // The section header name and description come from the lookups filled earlier. An
                // unknown type, or a lookup entry that stayed null, leaves the name empty.
                IccEntityType contentType = (IccEntityType)section.ContentType;
                string contentName = string.Empty;
                string contentDescription = string.Empty;
                switch (contentType)
                {
                    case IccEntityType.OperationalDomain:
                        if (domains.ContainsKey(section.ContentId))
                        {
                            contentName = domains[section.ContentId]?.Name ?? string.Empty;
                            contentDescription = domains[section.ContentId]?.Description ?? string.Empty;
                        }
                        break;
                    case IccEntityType.FieldUnit:
                        if (fieldUnits.ContainsKey(section.ContentId))
                        {
                            contentName = fieldUnits[section.ContentId]?.Name ?? string.Empty;
                            contentDescription = fieldUnits[section.ContentId]?.Description ?? string.Empty;
                        }
                        break;
                    case IccEntityType.MainLine:
                        if (mainLines.ContainsKey(section.ContentId))
                        {
                            contentName = mainLines[section.ContentId]?.Name ?? string.Empty;
                            contentDescription = mainLines[section.ContentId]?.Description ?? string.Empty;
                        }
                        break;
                    case IccEntityType.CropType:
                        if (cropTypes2.ContainsKey(section.ContentId))
                        {
                            contentName = cropTypes2[section.ContentId]?.Name ?? string.Empty;
                            contentDescription = cropTypes2[section.ContentId]?.Description ?? string.Empty;
                        }
                        break;
                    default:
                        break;
                }
                // index counts every item in the section, not just DigitalOutput ones, so an item
                // of another type still uses up a position number.
                int index = 0;
                foreach (var item in sectionValves[section.Id])
                {
                    index++;
                    if (item.ItemType == (int)IccEntityType.DigitalOutput)
                    {
                        //This assures that all valves will  have index set and can be filtered properly.
                        ValveAccData.ValveRow vr = ds.Valve.FindByEntityTypeId(item.ItemType, item.Id);
                        if (vr != null && vr.Index == 0)
                        {
                            // The Index gives the display order inside the section. Each section
                            // gets its own block of 10000, for example section 3, item 7 gives
                            // 30007. An index of 0 means not yet set, so a valve shared by several
                            // sections keeps the index from the first section that reaches it.
                            // Sections with 10000 or more items would run into the next section's
                            // block.
                            vr.Index = section.Id * 10000 + index;
                        }
                    }
                }
                // A header row is added only when the name is known. DigitalOutput sections have
                // no case in the switch above, so they never get a header row and are shown only
                // through their valves.
                if (!string.IsNullOrEmpty(contentName))
                {
                    //add section
                    double ga = 0;
                    double nf = 0;
                    foreach (var item in sectionValves[section.Id])
                    {
                        IccEntityType type = (IccEntityType)section.ContentType;
                        if (item.ItemType == (int)IccEntityType.DigitalOutput)
                        {
                            ValveAccData.ValveRow vr = ds.Valve.FindByEntityTypeId(item.ItemType, item.Id);
                            // Area and flow are summed from the valve rows in source units, before
                            // the conversion at the end, so the header total is converted once
                            // with the rest.
                            if (vr != null && !vr.IsGroundAreaNull())
                            {
                                ga += vr.GroundArea;
                            }
                            if (vr != null && !vr.IsNominalFlowNull())
                            {
                                nf += vr.NominalFlow;
                            }
                        }
                    }
                    // This adds a row for the section itself, keyed by the section id and its
                    // content type, with the summed area and flow of its valves. Its Index is
                    // section.Id * 10000, so it sorts before all of its items.
                    ds.Valve.AddValveRow(section.Id, contentName, contentDescription, 0, 0, true, true,
                        true, true, true, true, true, true, true, true, true, true, true, true, (int)contentType,
                        string.Empty, ga, nf, string.Empty, 0, string.Empty, 0, 0, string.Empty, section.Id * 10000);
                }
            }

            // Find valve map
            Dictionary<int, List<HistoryValveAccumulation>> valveAccData = new Dictionary<int, List<HistoryValveAccumulation>>();
            // Groups history by ValveId. Because acc was sorted first, each valve's list is in
            // time order, which the checks on the first record below rely on.
            foreach (HistoryValveAccumulation hva in acc)
            {
                if (!valveAccData.ContainsKey(hva.ValveId))
                {
                    valveAccData.Add(hva.ValveId, new List<HistoryValveAccumulation>());
                }
                valveAccData[hva.ValveId].Add(hva);
            }

            #region Clear sections with no data

            // Make section map for further usage.
            Dictionary<int, Dictionary<int, Dictionary<int, ValveAccReportDef.SectionItem>>> sectionMap = new Dictionary<int, Dictionary<int, Dictionary<int, ValveAccReportDef.SectionItem>>>();
            // Lets a removal find the definition's own SectionItem object by section id, item type
            // and id, so that the same object can be removed from reportDef.SectionItems.
            if (reportDef.SectionItems != null)
                foreach (var sectionItem in reportDef.SectionItems)
                {
                    if (!sectionMap.ContainsKey(sectionItem.SectionId))
                    {
                        sectionMap.Add(sectionItem.SectionId, new Dictionary<int, Dictionary<int, ValveAccReportDef.SectionItem>>());
                        if (!sectionMap[sectionItem.SectionId].ContainsKey(sectionItem.ItemType))
                        {
                            sectionMap[sectionItem.SectionId].Add(sectionItem.ItemType, new Dictionary<int, ValveAccReportDef.SectionItem>());
                        }
                        if (!sectionMap[sectionItem.SectionId][sectionItem.ItemType].ContainsKey(sectionItem.Id))
                        {
                            sectionMap[sectionItem.SectionId][sectionItem.ItemType].Add(sectionItem.Id, sectionItem);
                        }

                    }
                }

            //First calculate all timings    
            DateTime firstReportTime = reportDef.TimeScope.FirstTime;
            DateTime lastReportTime = reportDef.TimeScope.LastTime;
            TimeDeltaType timeDeltaType = TimeDeltaType.Seconds;
            int timeDelta = 0;
            // Turns FirstTime..LastTime and the resolution into the first period start, the end
            // bound and a step size with its kind. The TimeScope values read above are only
            // starting values, and these out parameters overwrite them.
            GetReportPeriodTime(FirstTime, LastTime, (ReportTimeReolution)reportDef.TimeResolution,
                reportDef.CustomTimeResolution, out firstReportTime, out lastReportTime, out timeDelta,
                out timeDeltaType);

            //find sections and items without data
            List<ValveAccReportDef.ValveReportSection> markToDeleteSections = new List<ValveAccReportDef.ValveReportSection>();
            // Collects the ids of items dropped for lack of data in any section. The rebuild below
            // leaves these ids out of every section it rebuilds, including a section that shows
            // items without data when the same valve was dropped from another section.
            Dictionary<int, bool> usedItems = new Dictionary<int, bool>();
            foreach (var section in reportDef.Sections)
            {
                // Sections that show items without data keep all their items and are never removed
                // in this pass.
                if (section.ShowItemWithoutData)
                {
                    continue;
                }
                if (!sectionValves.ContainsKey(section.Id))
                {
                    markToDeleteSections.Add(section);
                    continue;
                }
                List<ValveAccReportDef.SectionItem> markToDeleteItems = new List<ValveAccReportDef.SectionItem>();
                foreach (var item in sectionValves[section.Id])
                {
                    // An item whose valve has no history record at all is dropped first.
                    if (!valveAccData.ContainsKey(item.Id))
                    {
                        markToDeleteItems.Add(item);
                        if (!usedItems.ContainsKey(item.Id))
                        {
                            usedItems.Add(item.Id, false);
                        }
                        continue;
                    }
                    // A valve whose only history row comes before the period has no activity
                    // inside the period. It is dropped unless the section shows items without
                    // data.
                    if (valveAccData[item.Id].Count == 1 && valveAccData[item.Id][0].Time < FirstTime)
                    {
                        //also this is single row before report period start and it is not needed
                        markToDeleteItems.Add(item);
                        if (!usedItems.ContainsKey(item.Id))
                        {
                            usedItems.Add(item.Id, false);
                        }
                        continue;
                    }
                    //ret false if we need to show valve without data
                    bool fret = true;
                    // Only records inside FirstTime..LastTime are checked. A record counts as data
                    // when its duration, its water quantity, or its first fertilizer quantity or
                    // time is above zero. Deltas of fertilizers 2 to 4 alone do not keep an item.
                    foreach (var ha in valveAccData[item.Id])
                    {
                        //skip records outside the report period
                        if (ha.Time < FirstTime || ha.Time > LastTime)
                        {
                            continue;
                        }
                        //if there are any other data besides this record then we cannot mark to delete item
                        if (ha.DeltaTime > 0 || ha.DeltaQuantity > 0 || ha.DeltaFert1Quantity > 0 || ha.DeltaFert1Time > 0)
                        {
                            fret = false;
                            break;
                        }
                    }
                    //check flag 
                    if (fret)
                    {
                        markToDeleteItems.Add(item);
                        if (!usedItems.ContainsKey(item.Id))
                        {
                            usedItems.Add(item.Id, false);
                        }
                    }

                }
                // remove items mark to delete (iterator cannot change collection during loop
                foreach (ValveAccReportDef.SectionItem item in markToDeleteItems)
                {
                    // The item leaves both the section's working list and, through sectionMap, the
                    // definition itself.
                    sectionValves[section.Id].Remove(item);
                    // Also remove item from report SectionItems list.
                    if (sectionMap.ContainsKey(item.SectionId) && sectionMap[item.SectionId].ContainsKey(item.ItemType)
                        && sectionMap[item.SectionId][item.ItemType].ContainsKey(item.Id))
                    {
                        // The matching SectionItem is removed from reportDef itself, so the report
                        // definition is changed by running the report.
                        reportDef.SectionItems.Remove(sectionMap[item.SectionId][item.ItemType][item.Id]);
                    }
                }
                // if there is no more items in section mark also to delete
                if (sectionValves[section.Id].Count == 0)
                {
                    // A section that has lost all its items is removed together with the others
                    // after the loop, so the Sections list is not changed while it is being
                    // enumerated.
                    markToDeleteSections.Add(section);
                }
            }

            //remove all sections marked to delete
            foreach (ValveAccReportDef.ValveReportSection s in markToDeleteSections)
            {
                // Removing from reportDef.Sections hides the section from every later pass:
                // default rows, history fill and the header rows already built are not matched to
                // it again.
                reportDef.Sections.Remove(s);
            }

            //Now clean up all items that will not appear anyway
            foreach (var section in reportDef.Sections)
            {
                // Builds the section's new item list. First come the definition items of this
                // section that were not dropped; in group sections only those still among the
                // resolved valves are kept. At the end the list replaces the section's entry in
                // sectionValves.
                List<ValveAccReportDef.SectionItem> itemsToRemove = new List<ValveAccReportDef.SectionItem>();
                foreach (var item in reportDef.SectionItems)
                {
                    if (item.SectionId == section.Id && !usedItems.ContainsKey(item.Id))
                    {
                        var selectedItem = sectionValves[section.Id].Where(i => i.Id == item.Id && i.ItemType == item.ItemType).FirstOrDefault();
                        // For group sections, a definition item is kept only if it is still among
                        // the section's resolved valves.
                        if (section.ContentType != (int)IccEntityType.DigitalOutput && selectedItem == null)
                        {
                            continue;
                        }
                        itemsToRemove.Add(item);
                    }
                }
                // Next, the resolved items that are not already taken from the definition and were
                // not dropped are appended. They are matched on id, type and section.
                foreach (ValveAccReportDef.SectionItem si in sectionValves[section.Id])
                {
                    if (!usedItems.ContainsKey(si.Id))
                    {
                        bool found = false;
                        //find section item in itemToRemove
                        foreach (var tr in itemsToRemove)
                        {
                            if (si.Id == tr.Id && si.ItemType == tr.ItemType && si.SectionId == tr.SectionId)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            itemsToRemove.Add(si);
                        }
                    }
                }
                //And add everything left to back into section
                sectionValves[section.Id] = itemsToRemove;
            }
            #endregion

            #region Build default rows

            // There are two cases. A group section with hidden elements gets a single row series
            // keyed by section id and content type. Every other section gets one series per item,
            // keyed by valve id and item type.
            foreach (var section in reportDef.Sections) //sections
            {
                // When elements are hidden, data is gathered into one row per section period,
                // keyed by section id and content type, instead of per valve.
                if ((!section.ShowElements) && (section.ContentType != (int)IccEntityType.DigitalOutput))
                {
                    // Elements are not shown, so default rows are built for the section itself.
                    DateTime firstReportTimeBySection = firstReportTime;
                    int sectionType = section.ContentType;
                    // The series needs the header Valve row added earlier. Without a known name
                    // there is no header row, so no rows are made here, and the history for the
                    // section then finds no row and is skipped.
                    if (ds.Valve.FindByEntityTypeId(sectionType, section.Id) != null)
                    {
                        // Default rows are made for every period from firstReportTime up to
                        // lastReportTime, lastReportTime itself excluded. This makes sure that
                        // each period has a row for history to add into.
                        while (firstReportTimeBySection < lastReportTime)
                        {
                            //Build default rows
                            string displayTime = GetDisplayTime(firstReportTimeBySection, (ReportTimeReolution)reportDef.TimeResolution,
                                reportDef.CustomTimeResolution);
                            double days = GetPeriodDays(firstReportTimeBySection, (ReportTimeReolution)reportDef.TimeResolution,
                                reportDef.CustomTimeResolution);
                            // Rows are keyed by entity type, time and id. When a key already
                            // exists, for example from a repeated section id, it is skipped rather
                            // than added a second time.
                            if (ds.AccData.FindByEntityTypeTimeValveId(sectionType, firstReportTimeBySection, section.Id) == null)
                            {
                                ValveAccData.AccDataRow dr = ds.AccData.NewAccDataRow();
                                // Defaults are set before the key fields. EntityType is written
                                // after them because SetAccDataRowToDefault resets it to 0.
                                SetAccDataRowToDefault(dr);
                                dr.ValveId = section.Id;
                                dr.Time = firstReportTimeBySection;
                                // The -1 marks this row as not yet filled by history. The
                                // accumulator pass later replaces it with carried-forward totals
                                // or with zero.
                                dr.QuantityAccumulator = -1;
                                dr.DisplayedTime = displayTime;
                                dr.EntityType = sectionType;
                                dr.Days = days;
                                ds.AccData.AddAccDataRow(dr);
                            }
                            // The step follows the kind chosen by GetReportPeriodTime. Months and
                            // years use AddMonths and AddYears, so their lengths follow the
                            // calendar. For example, a one-day step from day 1 00:00 to an end
                            // bound of day 4 00:00 gives rows for days 1, 2 and 3.
                            switch (timeDeltaType)
                            {
                                case TimeDeltaType.Seconds:
                                    firstReportTimeBySection = firstReportTimeBySection.AddSeconds(timeDelta);
                                    break;
                                case TimeDeltaType.Day:
                                    firstReportTimeBySection = firstReportTimeBySection.AddDays(timeDelta);
                                    break;
                                case TimeDeltaType.Month:
                                    firstReportTimeBySection = firstReportTimeBySection.AddMonths(timeDelta);
                                    break;
                                case TimeDeltaType.Year:
                                    firstReportTimeBySection = firstReportTimeBySection.AddYears(timeDelta);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Per-item rows are keyed without a section, so a valve listed in two sections
                    // shares one series of rows.
                    if (sectionValves.ContainsKey(section.Id))
                    {
                        foreach (var item in sectionValves[section.Id]) //items
                        {
                            DateTime firstReportTimeBySection = firstReportTime;
                            // Items with no Valve row, such as valves whose lookup did not come
                            // back with the history, get no default rows, and so their history
                            // finds no row.
                            if (ds.Valve.FindByEntityTypeId(item.ItemType, item.Id) != null)
                            {
                                while (firstReportTimeBySection < lastReportTime)   //build default rows for the report time range
                                {
                                    //Build default rows
                                    string displayTime = GetDisplayTime(firstReportTimeBySection, (ReportTimeReolution)reportDef.TimeResolution,
                                    reportDef.CustomTimeResolution);
                                    double days = GetPeriodDays(firstReportTimeBySection, (ReportTimeReolution)reportDef.TimeResolution,
                                        reportDef.CustomTimeResolution);
                                    if (ds.AccData.FindByEntityTypeTimeValveId(item.ItemType,
                                        firstReportTimeBySection, item.Id) == null)
                                    {
                                        ValveAccData.AccDataRow dr = ds.AccData.NewAccDataRow();
                                        SetAccDataRowToDefault(dr);
                                        dr.ValveId = item.Id;
                                        dr.Time = firstReportTimeBySection;
                                        // The -1 marks this row as not yet filled by history, as
                                        // for section rows. The accumulator pass later replaces
                                        // it.
                                        dr.QuantityAccumulator = -1;
                                        dr.DisplayedTime = displayTime;
                                        dr.EntityType = item.ItemType;
                                        dr.Days = days;
                                        ds.AccData.AddAccDataRow(dr);
                                    }
                                    switch (timeDeltaType)
                                    {
                                        case TimeDeltaType.Seconds:
                                            firstReportTimeBySection = firstReportTimeBySection.AddSeconds(timeDelta);
                                            break;
                                        case TimeDeltaType.Day:
                                            firstReportTimeBySection = firstReportTimeBySection.AddDays(timeDelta);
                                            break;
                                        case TimeDeltaType.Month:
                                            firstReportTimeBySection = firstReportTimeBySection.AddMonths(timeDelta);
                                            break;
                                        case TimeDeltaType.Year:
                                            firstReportTimeBySection = firstReportTimeBySection.AddYears(timeDelta);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region Fill valve data with history data

            // Get project depth unit.
            Project proj = await GetProject();
            // The project read just above is kept in proj until the unit conversion step, where it
            // gives the ground area and flow units.
            RestoreCurrentLang();
            // projGround is read but not used in this method.
            int projGround = proj.DepthUnit;

            // Sections are walked again in their final form, after cleanup, so only the items kept
            // in sectionValves receive history.
            foreach (var section in reportDef.Sections)
            {
                // By now every section left in reportDef has an entry in sectionValves, because
                // the cleanup pass only removes sections or replaces their lists.
                foreach (var item in sectionValves[section.Id])
                {
                    //and add history
                    int eId = section.ContentType;
                    // eId is the section's content type. It serves as the entity type of section
                    // rows when elements are hidden.
                    List<HistoryValveAccumulation> accRows = null;
                    // Items with no history keep their default rows, which the carry pass later
                    // fills with zeros.
                    if (valveAccData.ContainsKey(item.Id))
                    {
                        accRows = valveAccData[item.Id];

                        if (accRows != null && accRows.Count > 0)
                        {
                            //add history data to do datasets part 
                            foreach (var acc1 in accRows)
                            {
                                ValveAccData.AccDataRow row = null;
                                DateTime accTime = acc1.Time;
                                // A history row before the first period is clamped to the first
                                // period start, so GetHistoryRecord finds an existing default row
                                // and does not return null.
                                if (accTime < firstReportTime)
                                    accTime = firstReportTime;

                                // The section or section item may not be there if there is data history, but the channel or
                                // the section item valve doesn't exists anymore. 
                                if (section.ShowElements || section.ContentType == (int)IccEntityType.DigitalOutput)
                                    row = GetHistoryRecord(ds, item.Id, (int)IccEntityType.DigitalOutput, accTime, (ReportTimeReolution)reportDef.TimeResolution,
                                        reportDef.CustomTimeResolution);
                                else
                                    row = GetHistoryRecord(ds, section.Id, eId, accTime, (ReportTimeReolution)reportDef.TimeResolution,
                                        reportDef.CustomTimeResolution);

                                if (row != null)
                                {
                                    // Set on any row that a history record reached, including a
                                    // record from before the period that only seeds accumulators.
                                    row.HasRealData = true;
                                    // Statistics are kept only on valve rows. The flag tells
                                    // AddStatistics whether the record lies inside the report
                                    // period; FixValveSignalLossInAcc later works from these
                                    // statistics.
                                    if (row.EntityType == (int)IccEntityType.DigitalOutput)
                                        row.AddStatistics(acc1, acc1.Time >= FirstTime);
                                    // Skips the history row that falls before the period only when
                                    // the target row already holds accumulators. Such a row is
                                    // clamped to firstReportTime, and the check stops it from
                                    // overwriting accumulators the first in-period row has already
                                    // set. Since acc is sorted by time, the pre-period row arrives
                                    // first and seeds the accumulators, and later in-period rows
                                    // overwrite them.
                                    if (!(row.QuantityAccumulator >= 0 && acc1.Time < firstReportTime))
                                    {
                                        // This row is not the row just before report period or marked as delete period, so we need to calculate firther
                                        if (acc1.Time >= FirstTime)    //time was defined before when generate the report based on to day, yesterday, this week ...
                                        {
                                            // Deltas are summed in liters. A record before
                                            // FirstTime adds nothing here and only seeds the
                                            // accumulators. Example: deltas of 40 and 60 in one
                                            // period give Quantity 100.
                                            row.Quantity += acc1.DeltaQuantity;
                                            // Add water distribution data
                                            if (hasWaterDistributionData && valvesMap.ContainsKey(acc1.ValveId))
                                            {
                                                // The price depends on the valve's own main line,
                                                // even when the row is a section row that sums many
                                                // valves.
                                                DigitalOutputLookupData dav = valvesMap[acc1.ValveId];
                                                if (dav.OwnerType == IccEntityType.MainLine && mainLineToWaterType.ContainsKey(dav.OwnerId))
                                                {
                                                    int waterTypeId = mainLineToWaterType[dav.OwnerId];
                                                    WDWaterTypePrice wdp = null;
                                                    if (mapWaterPrices.ContainsKey(waterTypeId))
                                                    {
                                                        // NOW ! Price is in date. Number of active consumer points is ignored. 
                                                        Dictionary<DateTime, WDWaterTypePrice> wprices = mapWaterPrices[waterTypeId];
                                                        if (wprices.ContainsKey(acc1.Time.Date))
                                                        {
                                                            // The lookup uses the record's local date, because
                                                            // the history times were converted from UTC before
                                                            // this point.
                                                            wdp = wprices[acc1.Time.Date];
                                                        }
                                                        else
                                                        {
                                                            // A date missing from the daily map, outside
                                                            // FirstTime.Date..LastTime, falls back to the last
                                                            // price added, which is the latest day in the map.
                                                            wdp = mapWaterPrices[waterTypeId].Values.LastOrDefault();
                                                        }
                                                    }
                                                    // No price is added when the water type has no map
                                                    // or its map is empty.
                                                    if (wdp != null)
                                                    {
                                                        // The price was converted earlier to a price per
                                                        // liter and DeltaQuantity is still in liters, so the
                                                        // cost is liters times price per liter. Both values
                                                        // are used before the unit conversion step.
                                                        row.QuantityPrice += acc1.DeltaQuantity * wdp.Price;
                                                    }
                                                }
                                            }
                                            // Example for the depth below: once the deltas reach
                                            // 5000 with GroundArea 1000, Depth is 5.
                                            row.Duration += acc1.DeltaTime;
                                            // The depth is recomputed from the running quantity
                                            // after each delta. It uses the row's GroundArea,
                                            // which is still in the raw source units.
                                            if (row.GroundArea > 0)
                                                row.Depth = row.Quantity / row.GroundArea;
                                            row.Fert1Duration += acc1.DeltaFert1Time;
                                            // The same steps repeat for fertilizers 1 to 4: add
                                            // the time and quantity deltas; when the type is
                                            // known, set its code and id and route the amount
                                            // through SetFertTypeQuantity; then recompute the
                                            // depth from the running quantity.
                                            row.Fert1Quantity = row.Fert1Quantity + acc1.DeltaFert1Quantity;
                                            FertType fert = null;
                                            // A type of 0, or one missing from fertTypesMap, adds
                                            // to Fert1Quantity but to no type column and to no N,
                                            // P or K.
                                            if (acc1.Fert1Type > 0 && fertTypesMap.ContainsKey(acc1.Fert1Type))
                                            {
                                                row.Fert1TypeCode = fertTypesMap[acc1.Fert1Type].AccessId;
                                                row.Fert1TypeId = acc1.Fert1Type;
                                                int fertTypeIdx = 0;
                                                if (fertTypeMapToIndex.ContainsKey(acc1.Fert1Type))
                                                {
                                                    fertTypeIdx = fertTypeMapToIndex[acc1.Fert1Type];
                                                }
                                                fertTypesMap.TryGetValue(acc1.Fert1Type, out fert);
                                                // SetFertTypeQuantity updates the row's N, P, K and
                                                // its type column, and returns the amount in display
                                                // units. That amount goes to Fert1TypeQuantity.Add
                                                // together with the ground area.
                                                row.Fert1TypeQuantity.Add(SetFertTypeQuantity(row, fert, fertTypeIdx, acc1.DeltaFert1Quantity), row.GroundArea);
                                            }
                                            // With no ground area, the fertilizer depth keeps its
                                            // earlier value, which is 0 on a default row.
                                            if (row.GroundArea > 0)
                                                row.Fert1Depth = ((row.GroundArea > 0) ? (row.Fert1Quantity / row.GroundArea) : 0);
                                            // Fertilizer 2 follows the same steps as fertilizer 1,
                                            // with its own type, column index and depth.
                                            row.Fert2Duration += acc1.DeltaFert2Time;
                                            row.Fert2Quantity = row.Fert2Quantity + acc1.DeltaFert2Quantity;
                                            if (acc1.Fert2Type > 0 && fertTypesMap.ContainsKey(acc1.Fert2Type))
                                            {
                                                row.Fert2TypeCode = fertTypesMap[acc1.Fert2Type].AccessId;
                                                row.Fert2TypeId = acc1.Fert2Type;
                                                int fertTypeIdx = 0;
                                                if (fertTypeMapToIndex.ContainsKey(acc1.Fert2Type))
                                                {
                                                    fertTypeIdx = fertTypeMapToIndex[acc1.Fert2Type];
                                                }
                                                fertTypesMap.TryGetValue(acc1.Fert2Type, out fert);
                                                row.Fert2TypeQuantity.Add(SetFertTypeQuantity(row, fert, fertTypeIdx, acc1.DeltaFert2Quantity), row.GroundArea);
                                            }
                                            if (row.GroundArea > 0)
                                                row.Fert2Depth = ((row.GroundArea > 0) ? (row.Fert2Quantity / row.GroundArea) : 0);
                                            row.Fert3Duration += acc1.DeltaFert3Time;
                                            row.Fert3Quantity = row.Fert3Quantity + acc1.DeltaFert3Quantity;
                                            if (acc1.Fert3Type > 0 && fertTypesMap.ContainsKey(acc1.Fert3Type))
                                            {
                                                row.Fert3TypeCode = fertTypesMap[acc1.Fert3Type].AccessId;
                                                row.Fert3TypeId = acc1.Fert3Type;
                                                int fertTypeIdx = 0;
                                                if (fertTypeMapToIndex.ContainsKey(acc1.Fert3Type))
                                                {
                                                    fertTypeIdx = fertTypeMapToIndex[acc1.Fert3Type];
                                                }
                                                fertTypesMap.TryGetValue(acc1.Fert3Type, out fert);
                                                row.Fert3TypeQuantity.Add(SetFertTypeQuantity(row, fert, fertTypeIdx, acc1.DeltaFert3Quantity), row.GroundArea);
                                            }
                                            if (row.GroundArea > 0)
                                                row.Fert3Depth = ((row.GroundArea > 0) ? (row.Fert3Quantity / row.GroundArea) : 0);
                                            row.Fert4Duration += acc1.DeltaFert4Time;
                                            row.Fert4Quantity = row.Fert4Quantity + acc1.DeltaFert4Quantity;
                                            if (acc1.Fert4Type > 0 && fertTypesMap.ContainsKey(acc1.Fert4Type))
                                            {
                                                row.Fert4TypeCode = fertTypesMap[acc1.Fert4Type].AccessId;
                                                row.Fert4TypeId = acc1.Fert4Type;
                                                int fertTypeIdx = 0;
                                                if (fertTypeMapToIndex.ContainsKey(acc1.Fert4Type))
                                                {
                                                    fertTypeIdx = fertTypeMapToIndex[acc1.Fert4Type];
                                                }
                                                fertTypesMap.TryGetValue(acc1.Fert4Type, out fert);
                                                row.Fert4TypeQuantity.Add(SetFertTypeQuantity(row, fert, fertTypeIdx, acc1.DeltaFert4Quantity), row.GroundArea);
                                            }
                                            if (row.GroundArea > 0)
                                                row.Fert4Depth = ((row.GroundArea > 0) ? (row.Fert4Quantity / row.GroundArea) : 0);
                                        }
                                        //Check is this channel valve because there is no need to add acc data for main areas
                                        if (row.EntityType == (int)IccEntityType.DigitalOutput)
                                        {
                                            // Running totals are copied only for channel rows.
                                            // Section rows keep their accumulators until the carry
                                            // pass fills them.
                                            row.QuantityAccumulator = acc1.AccQuantity;
                                            row.DurationAccumulator = acc1.AccTime;
                                            row.Fert1DurationAccumulator = acc1.AccFert1Time;
                                            row.Fert1QuantityAccumulator = acc1.AccFert1Quantity;
                                            row.Fert2DurationAccumulator = acc1.AccFert2Time;
                                            row.Fert2QuantityAccumulator = acc1.AccFert2Quantity;
                                            row.Fert3DurationAccumulator = acc1.AccFert3Time;
                                            row.Fert3QuantityAccumulator = acc1.AccFert3Quantity;
                                            row.Fert4DurationAccumulator = acc1.AccFert4Time;
                                            row.Fert4QuantityAccumulator = acc1.AccFert4Quantity;
                                            // The accumulated depths come from the raw
                                            // accumulators and area, like the period depths, so
                                            // one liter-to-millimeter relation holds before
                                            // conversion.
                                            if (row.GroundArea > 0)
                                            {
                                                row.DepthAccumulator = row.QuantityAccumulator / row.GroundArea;
                                                row.Fert1DepthAccumulator = row.Fert1QuantityAccumulator / row.GroundArea;
                                                row.Fert2DepthAccumulator = row.Fert2QuantityAccumulator / row.GroundArea;
                                                row.Fert3DepthAccumulator = row.Fert3QuantityAccumulator / row.GroundArea;
                                                row.Fert4DepthAccumulator = row.Fert4QuantityAccumulator / row.GroundArea;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion


            #region Adjust accumulators in row where actual data exists

            // Prepare accumulator
            int pvId = -1, pType = -1;
            // pAccRow is the last row of the current valve or section that holds accumulators. It
            // is the source copied into the next empty period.
            ValveAccData.AccDataRow pAccRow = null;
            // Rows are walked in table order, and pvId/pType track the current valve and entity
            // type. Each time the pair changes, pAccRow is reset, so a running total never carries
            // over from one valve or section into the next. This works only if the DataTable keeps
            // the rows of one entity together and in time order, as the default-row pass builds
            // them.
            foreach (ValveAccData.AccDataRow dr in ds.AccData)
            {
                if (dr.ValveId != pvId || dr.EntityType != pType)
                {
                    pvId = dr.ValveId;
                    pType = dr.EntityType;
                    pAccRow = null;
                }
                // A QuantityAccumulator of -1 marks a default row that no history filled in. A
                // value of 0 or more means a history row has already written real accumulators
                // into it.
                if (dr.QuantityAccumulator >= 0)
                {
                    // Current result row can't be updated.
                    pAccRow = dr;
                }
                else
                {
                    // Current result row must be updated
                    if (pAccRow != null && dr.EntityType == (int)IccEntityType.DigitalOutput)
                    {
                        // Example: a valve with periods 1 to 4 where only period 2 received
                        // history with QuantityAccumulator 800. Period 1 is set to 0, and periods
                        // 3 and 4 copy 800.
                        dr.QuantityAccumulator = pAccRow.QuantityAccumulator;
                        dr.DepthAccumulator = pAccRow.DepthAccumulator;
                        dr.DurationAccumulator = pAccRow.DurationAccumulator;
                        dr.Fert1DurationAccumulator = pAccRow.Fert1DurationAccumulator;
                        dr.Fert1QuantityAccumulator = pAccRow.Fert1QuantityAccumulator;
                        dr.Fert1DepthAccumulator = pAccRow.Fert1DepthAccumulator;
                        dr.Fert2DurationAccumulator = pAccRow.Fert2DurationAccumulator;
                        dr.Fert2QuantityAccumulator = pAccRow.Fert2QuantityAccumulator;
                        dr.Fert2DepthAccumulator = pAccRow.Fert2DepthAccumulator;
                        dr.Fert3DurationAccumulator = pAccRow.Fert3DurationAccumulator;
                        dr.Fert3QuantityAccumulator = pAccRow.Fert3QuantityAccumulator;
                        dr.Fert3DepthAccumulator = pAccRow.Fert3DepthAccumulator;
                        dr.Fert4DurationAccumulator = pAccRow.Fert4DurationAccumulator;
                        dr.Fert4QuantityAccumulator = pAccRow.Fert4QuantityAccumulator;
                        dr.Fert4DepthAccumulator = pAccRow.Fert4DepthAccumulator;
                    }
                    else
                    {
                        // Section rows always end up here, because history never writes their
                        // accumulators and they are not DigitalOutput rows. Their accumulators are
                        // therefore always 0.
                        dr.QuantityAccumulator = 0;
                        dr.DepthAccumulator = 0;
                        dr.DurationAccumulator = 0;
                        dr.Fert1DurationAccumulator = 0;
                        dr.Fert1QuantityAccumulator = 0;
                        dr.Fert1DepthAccumulator = 0;
                        dr.Fert2DurationAccumulator = 0;
                        dr.Fert2QuantityAccumulator = 0;
                        dr.Fert2DepthAccumulator = 0;
                        dr.Fert3DurationAccumulator = 0;
                        dr.Fert3QuantityAccumulator = 0;
                        dr.Fert3DepthAccumulator = 0;
                        dr.Fert4DurationAccumulator = 0;
                        dr.Fert4QuantityAccumulator = 0;
                        dr.Fert4DepthAccumulator = 0;
                    }
                    // The filled row becomes the new carry source, so a run of empty periods keeps
                    // copying the same last known totals forward.
                    pAccRow = dr;
                }
            }

            #endregion

            #region Convert units

            // Quantity .
            Unit literUnit = CacheData.Cache.GetUnit((int)SYTAREX.Domain.Unit.Units.Liter);
            // GetUnit gives null for an id that is not in the cache. Quantity and fertilizer
            // quantity then fall back to liters below.
            Unit quantityUnit = CacheData.Cache.GetUnit(reportDef.QuantityUnit);
            Unit fertQu = CacheData.Cache.GetUnit(reportDef.FertUnit);
            // Depth.
            Unit millimeterUnit = CacheData.Cache.GetUnit((int)SYTAREX.Domain.Unit.Units.Milimeter);
            Unit depthUnit = CacheData.Cache.GetUnit(reportDef.DepthUnit);
            Unit fertDepthUnit = CacheData.Cache.GetUnit(reportDef.FertDepthUnit);
            // Valve ground area and nominal flow
            Unit valveGaSourceUnit = CacheData.Cache.GetUnit((int)SYTAREX.Domain.Unit.Units.SquareMeter);
            // With no project, or a project unit that is not in the cache, area and flow fall back
            // to their source units below and are then left as they are.
            Unit valveGaDestUnit = CacheData.Cache.GetUnit(proj?.GroundAreaUnit ?? 0);
            Unit valveNfSourceUnit = CacheData.Cache.GetUnit((int)SYTAREX.Domain.Unit.Units.LiterPerHour);
            Unit valveNfDestUnit = CacheData.Cache.GetUnit(proj?.WaterFlowUnit ?? 0);

            // N, P and K are computed in kilograms per dunam, so that unit is also the fallback
            // for the display unit.
            Unit fertAreaDensity = CacheData.Cache.GetUnit(reportDef.FertAreaDensityUnit);
            if (fertAreaDensity == null)
            {
                fertAreaDensity = CacheData.Cache.GetUnit((int)SYTAREX.Domain.Unit.Units.KiloGramPerDunam);
            }
            // With matching source and destination units, the area and flow conversions at the end
            // are meant to leave the values as they are.
            if (valveGaDestUnit == null)
            {
                valveGaDestUnit = valveGaSourceUnit;
            }
            if (valveNfDestUnit == null)
            {
                valveNfDestUnit = valveNfSourceUnit;
            }
            if (quantityUnit == null)
            {
                quantityUnit = literUnit;
            }
            if (fertQu == null)
            {
                fertQu = literUnit;
            }
            // Stored values are in liters and millimeters, as taken from history. Every value in
            // every row is converted once, here, to the units the user picked.
            foreach (var dr in ds.AccData)
            {
                // QuantityPrice is not converted here. It was computed from liters and a price per
                // liter, so it is already a money amount.
                dr.Quantity = UnitBL.Convert(literUnit, quantityUnit, dr.Quantity);
                dr.QuantityAccumulator = UnitBL.Convert(literUnit, quantityUnit, dr.QuantityAccumulator);
                dr.Depth = UnitBL.Convert(millimeterUnit, depthUnit, dr.Depth);
                dr.DepthAccumulator = UnitBL.Convert(millimeterUnit, depthUnit, dr.DepthAccumulator);
                // DepthUnitFactor is the factor that turns a converted quantity divided by a
                // converted area into the chosen depth unit. It is worked out from unit
                // conversions of 1.
                dr.DepthUnitFactor = UnitBL.Convert(quantityUnit, literUnit, 1) * UnitBL.Convert(valveGaSourceUnit, valveGaDestUnit, 1);
                dr.DepthUnitFactor /= UnitBL.Convert(millimeterUnit, depthUnit, 1);

                // Fertilizer quantities and their accumulators use the fertilizer unit, not the
                // water quantity unit. Their depths use the fertilizer depth unit.
                dr.Fert1Quantity = UnitBL.Convert(literUnit, fertQu, dr.Fert1Quantity);
                dr.Fert1QuantityAccumulator = UnitBL.Convert(literUnit, fertQu, dr.Fert1QuantityAccumulator);
                dr.Fert1Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert1Depth);
                dr.Fert1DepthAccumulator = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert1DepthAccumulator);

                dr.Fert2Quantity = UnitBL.Convert(literUnit, fertQu, dr.Fert2Quantity);
                dr.Fert2QuantityAccumulator = UnitBL.Convert(literUnit, fertQu, dr.Fert2QuantityAccumulator);
                dr.Fert2Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert2Depth);
                dr.Fert2DepthAccumulator = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert2DepthAccumulator);

                dr.Fert3Quantity = UnitBL.Convert(literUnit, fertQu, dr.Fert3Quantity);
                dr.Fert3QuantityAccumulator = UnitBL.Convert(literUnit, fertQu, dr.Fert3QuantityAccumulator);
                dr.Fert3Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert3Depth);
                dr.Fert3DepthAccumulator = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert3DepthAccumulator);

                dr.Fert4Quantity = UnitBL.Convert(literUnit, fertQu, dr.Fert4Quantity);
                dr.Fert4QuantityAccumulator = UnitBL.Convert(literUnit, fertQu, dr.Fert4QuantityAccumulator);
                dr.Fert4Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert4Depth);
                dr.Fert4DepthAccumulator = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.Fert4DepthAccumulator);
                // In Volume display, fertilizer type amounts are in liters and take the fertilizer
                // quantity unit. In Liquid display they are in kg, and in Dry display they are in
                // fertilizer units.
                if (reportDef.FertTypeDisplay == FertTypeDisplayOptions.Volume)
                {
                    dr.FertType1 = UnitBL.Convert(literUnit, fertQu, dr.FertType1);
                    dr.FertType1Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType1Acc);

                    dr.FertType2 = UnitBL.Convert(literUnit, fertQu, dr.FertType2);
                    dr.FertType2Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType2Acc);

                    dr.FertType3 = UnitBL.Convert(literUnit, fertQu, dr.FertType3);
                    dr.FertType3Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType3Acc);

                    dr.FertType4 = UnitBL.Convert(literUnit, fertQu, dr.FertType4);
                    dr.FertType4Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType4Acc);

                    dr.FertType5 = UnitBL.Convert(literUnit, fertQu, dr.FertType5);
                    dr.FertType5Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType5Acc);

                    dr.FertType6 = UnitBL.Convert(literUnit, fertQu, dr.FertType6);
                    dr.FertType6Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType6Acc);

                    dr.FertType7 = UnitBL.Convert(literUnit, fertQu, dr.FertType7);
                    dr.FertType7Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType7Acc);

                    dr.FertType8 = UnitBL.Convert(literUnit, fertQu, dr.FertType8);
                    dr.FertType8Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType8Acc);

                    dr.FertType9 = UnitBL.Convert(literUnit, fertQu, dr.FertType9);
                    dr.FertType9Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType9Acc);

                    dr.FertType10 = UnitBL.Convert(literUnit, fertQu, dr.FertType10);
                    dr.FertType10Acc = UnitBL.Convert(literUnit, fertQu, dr.FertType10Acc);
                }
                // Type depths are converted in every display mode, and before the Dry copy below,
                // so that copy takes the converted values.
                dr.FertType1Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType1Depth);
                dr.FertType1DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType1DepthAcc);
                dr.FertType2Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType2Depth);
                dr.FertType2DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType2DepthAcc);
                dr.FertType3Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType3Depth);
                dr.FertType3DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType3DepthAcc);
                dr.FertType4Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType4Depth);
                dr.FertType4DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType4DepthAcc);
                dr.FertType5Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType5Depth);
                dr.FertType5DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType5DepthAcc);
                dr.FertType6Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType6Depth);
                dr.FertType6DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType6DepthAcc);
                dr.FertType7Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType7Depth);
                dr.FertType7DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType7DepthAcc);
                dr.FertType8Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType8Depth);
                dr.FertType8DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType8DepthAcc);
                dr.FertType9Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType9Depth);
                dr.FertType9DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType9DepthAcc);
                dr.FertType10Depth = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType10Depth);
                dr.FertType10DepthAcc = UnitBL.Convert(millimeterUnit, fertDepthUnit, dr.FertType10DepthAcc);
                // In Dry display, the shown amount is replaced by the per-area figure after depth
                // conversion.
                if (reportDef.FertTypeDisplay == FertTypeDisplayOptions.FertUnit)
                {
                    dr.FertType1 = dr.FertType1Depth;
                    dr.FertType1Acc = dr.FertType1DepthAcc;

                    dr.FertType2 = dr.FertType2Depth;
                    dr.FertType2Acc = dr.FertType2DepthAcc;

                    dr.FertType3 = dr.FertType3Depth;
                    dr.FertType3Acc = dr.FertType3DepthAcc;

                    dr.FertType4 = dr.FertType4Depth;
                    dr.FertType4Acc = dr.FertType4DepthAcc;

                    dr.FertType5 = dr.FertType5Depth;
                    dr.FertType5Acc = dr.FertType5DepthAcc;

                    dr.FertType6 = dr.FertType6Depth;
                    dr.FertType6Acc = dr.FertType6DepthAcc;

                    dr.FertType7 = dr.FertType7Depth;
                    dr.FertType7Acc = dr.FertType7DepthAcc;

                    dr.FertType8 = dr.FertType8Depth;
                    dr.FertType8Acc = dr.FertType8DepthAcc;

                    dr.FertType9 = dr.FertType9Depth;
                    dr.FertType9Acc = dr.FertType9DepthAcc;

                    dr.FertType10 = dr.FertType10Depth;
                    dr.FertType10Acc = dr.FertType10DepthAcc;
                }
                // N, P and K are worked out in kg per dunam and converted here to the chosen
                // area-density unit.
                dr.N = UnitBL.Convert(Unit.Units.KiloGramPerDunam, fertAreaDensity, dr.N);
                dr.NAcc = UnitBL.Convert(Unit.Units.KiloGramPerDunam, fertAreaDensity, dr.NAcc);
                dr.P = UnitBL.Convert(Unit.Units.KiloGramPerDunam, fertAreaDensity, dr.P);
                dr.PAcc = UnitBL.Convert(Unit.Units.KiloGramPerDunam, fertAreaDensity, dr.PAcc);
                dr.K = UnitBL.Convert(Unit.Units.KiloGramPerDunam, fertAreaDensity, dr.K);
                dr.KAcc = UnitBL.Convert(Unit.Units.KiloGramPerDunam, fertAreaDensity, dr.KAcc);
            }
            // Fix valve rows ground area and nominal flow
            foreach (var valveRow in ds.Valve)
            {
                // Valve rows are converted after the AccData loop, so nothing computed above sees
                // converted areas or flows.
                valveRow.GroundArea = UnitBL.Convert(valveGaSourceUnit, valveGaDestUnit, valveRow.GroundArea);
                valveRow.NominalFlow = UnitBL.Convert(valveNfSourceUnit, valveNfDestUnit, valveRow.NominalFlow);
            }
            #endregion

            // Marks every added or edited row as unchanged before the set is returned.
            ds.AcceptChanges();
            return ds;
        }
        /// <summary>
        /// Adds the fertilizer delta to the row's N, P and K and to its fertilizer type column, and
        /// returns it in the definition's display (litres, kilograms or fertilizer units).
        /// </summary>
        private double SetFertTypeQuantity(ValveAccData.AccDataRow row, FertType ft, int fertTypeIndex, double deltaQuantity)
        {
            // Calculate fert mass
            if (ft != null)
            {
                if (row.GroundArea > 0)
                {
                    // The element mass per area is the element share times the volume times the
                    // specific gravity, divided by the area. For example, with N = 20 %, 100 L, SG
                    // 1.2 and 10 m²: 0.2 × 100 × 1.2 / 10 × 1000 = 2400 in the target unit.
                    // Nothing is added when the row has no ground area.
                    row.N = row.N + (ft.N / 100.0D) * deltaQuantity * ft.SpecificGravity / row.GroundArea * 1000.0D;
                    row.P = row.P + (ft.P / 100.0D) * deltaQuantity * ft.SpecificGravity / row.GroundArea * 1000.0D;
                    row.K = row.K + (ft.K / 100.0D) * deltaQuantity * ft.SpecificGravity / row.GroundArea * 1000.0D;
                }
            }
            // Actual value to set
            double fv = deltaQuantity; // [L]
            // Display conversion: Weight multiplies by specific gravity, FertUnit divides by
            // LiterInUnit when that is positive, and any other display keeps liters. Example: 50 L
            // with SG 1.3 gives 65 in Weight display; with LiterInUnit 20 it gives 2.5 in FertUnit
            // display.
            if (ft != null)
            {
                // A FertUnit type with LiterInUnit of 0 or less keeps the liter value.
                switch (reportDef.FertTypeDisplay)
                {
                    case FertTypeDisplayOptions.Weight:
                        fv = deltaQuantity * ft.SpecificGravity; // [Kg=L*Kg/L]
                        break;
                    case FertTypeDisplayOptions.FertUnit:
                        if (ft.LiterInUnit > 0)
                        {
                            fv = deltaQuantity / ft.LiterInUnit;
                        }
                        break;
                }
            }
            // An index of 0 means the fertilizer type is not one of the ten chosen columns. Its N,
            // P and K are still added, but no type column changes.
            switch (fertTypeIndex)
            {
                case 1:
                    // Each case adds to the running type total and recomputes the per-area value
                    // from that total, in the same way as the quantity depths.
                    row.FertType1 = row.FertType1 + fv;
                    if (row.GroundArea > 0)
                        row.FertType1Depth = row.FertType1 / row.GroundArea;
                    break;
                case 2:
                    row.FertType2 = row.FertType2 + fv;
                    if (row.GroundArea > 0)
                        row.FertType2Depth = row.FertType2 / row.GroundArea;
                    break;
                case 3:
                    row.FertType3 = row.FertType3 + fv;
                    if (row.GroundArea > 0)
                        row.FertType3Depth = row.FertType3 / row.GroundArea;
                    break;
                case 4:
                    row.FertType4 = row.FertType4 + fv;
                    if (row.GroundArea > 0)
                        row.FertType4Depth = row.FertType4 / row.GroundArea;
                    break;
                case 5:
                    row.FertType5 = row.FertType5 + fv;
                    if (row.GroundArea > 0)
                        row.FertType5Depth = row.FertType5 / row.GroundArea;
                    break;
                case 6:
                    row.FertType6 = row.FertType6 + fv;
                    if (row.GroundArea > 0)
                        row.FertType6Depth = row.FertType6 / row.GroundArea;
                    break;
                case 7:
                    row.FertType7 = row.FertType7 + fv;
                    if (row.GroundArea > 0)
                        row.FertType7Depth = row.FertType7 / row.GroundArea;
                    break;
                case 8:
                    row.FertType8 = row.FertType8 + fv;
                    if (row.GroundArea > 0)
                        row.FertType8Depth = row.FertType8 / row.GroundArea;
                    break;
                case 9:
                    row.FertType9 = row.FertType9 + fv;
                    if (row.GroundArea > 0)
                        row.FertType9Depth = row.FertType9 / row.GroundArea;
                    break;
                case 10:
                    row.FertType10 = row.FertType10 + fv;
                    if (row.GroundArea > 0)
                        row.FertType10Depth = row.FertType10 / row.GroundArea;
                    break;
                // Index 0 or any value outside 1 to 10 changes no type column.
                default:
                    break;
            }
            // Returns this record's delta in display units, not the running total.
            return fv;
        }
        /// <summary>
        /// Every numeric column is cleared so that the totals added later start from 0. EntityType
        /// is set again afterwards by the caller.
        /// </summary>
        private void SetAccDataRowToDefault(ValveAccData.AccDataRow r)
        {

            // Days is cleared here as well and set again by the caller for the period.
            r.Days = 0;
            r.Depth = 0;
            r.DepthAccumulator = 0;
            r.Duration = 0;
            r.DurationAccumulator = 0;
            r.EntityType = 0;
            r.Fert1Depth = 0;
            r.Fert1DepthAccumulator = 0;
            r.Fert1Duration = 0;
            r.Fert1DurationAccumulator = 0;
            r.Fert1Quantity = 0;
            r.Fert1QuantityAccumulator = 0;
            r.Fert2Depth = 0;
            r.Fert2DepthAccumulator = 0;
            r.Fert2Duration = 0;
            r.Fert2DurationAccumulator = 0;
            r.Fert2Quantity = 0;
            r.Fert2QuantityAccumulator = 0;
            r.Fert3Depth = 0;
            r.Fert3DepthAccumulator = 0;
            r.Fert3Duration = 0;
            r.Fert3DurationAccumulator = 0;
            r.Fert3Quantity = 0;
            r.Fert3QuantityAccumulator = 0;
            r.Fert4Depth = 0;
            r.Fert4DepthAccumulator = 0;
            r.Fert4Duration = 0;
            r.Fert4DurationAccumulator = 0;
            r.Fert4Quantity = 0;
            r.Fert4QuantityAccumulator = 0;
            r.FertType1 = 0;
            r.FertType1Acc = 0;
            r.FertType1Depth = 0;
            r.FertType1DepthAcc = 0;
            r.FertType2 = 0;
            r.FertType2Acc = 0;
            r.FertType2Depth = 0;
            r.FertType2DepthAcc = 0;
            r.FertType3 = 0;
            r.FertType3Acc = 0;
            r.FertType3Depth = 0;
            r.FertType3DepthAcc = 0;
            r.FertType4 = 0;
            r.FertType4Acc = 0;
            r.FertType4Depth = 0;
            r.FertType4DepthAcc = 0;
            r.FertType5 = 0;
            r.FertType5Acc = 0;
            r.FertType5Depth = 0;
            r.FertType5DepthAcc = 0;
            r.FertType6 = 0;
            r.FertType6Acc = 0;
            r.FertType6Depth = 0;
            r.FertType6DepthAcc = 0;
            r.FertType7 = 0;
            r.FertType7Acc = 0;
            r.FertType7Depth = 0;
            r.FertType7DepthAcc = 0;
            r.FertType8 = 0;
            r.FertType8Acc = 0;
            r.FertType8Depth = 0;
            r.FertType8DepthAcc = 0;
            r.FertType9 = 0;
            r.FertType9Acc = 0;
            r.FertType9Depth = 0;
            r.FertType9DepthAcc = 0;
            r.FertType10 = 0;
            r.FertType10Acc = 0;
            r.FertType10Depth = 0;
            r.FertType10DepthAcc = 0;
            r.N = 0;
            r.P = 0;
            r.K = 0;
            r.NAcc = 0;
            r.PAcc = 0;
            r.KAcc = 0;
            r.Quantity = 0;
            r.QuantityPrice = 0;
            // QuantityAccumulator ends at 0. Both default-row builders overwrite it with -1 right
            // after this call, to mark rows that history has not filled.
            r.QuantityAccumulator = 0;
        }

        /// <summary>
        /// Get history record for the period that contains the given time.
        /// </summary>
        private ValveAccData.AccDataRow GetHistoryRecord(ValveAccData ds, int valveId, int entityType, DateTime dateTime,
            ReportTimeReolution timeResolution, int customResolution)
        {
            // The time is snapped to the start of its period, which is the Time key of the default
            // row.
            DateTime adjustTime = GetPeriodStartTime(dateTime, timeResolution, customResolution);
            // Gives null when no row has that key, for example for an item without default rows.
            // The history pass then skips the record.
            return ds.AccData.FindByEntityTypeTimeValveId(entityType, adjustTime, valveId);
        }

        /// <summary>
        /// Fills the report parameters: unit labels, decimal places, column headers built from unit
        /// labels, fertilizer type headers, grouping and localized texts. It reads reportDef, the
        /// project and fertTypesMap.
        /// </summary>
        public async override Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            // Added before the null check, so the no-data message is there even without a
            // definition.
            parameters.Add("NoDataMessage", SytarexDictionary.Reports_NoDataInRange);

            ValveAccReportDef rd = reportDef;
            // Without a definition no other parameter is added.
            if (rd == null)
            {
                return;
            }

            // Loads the fertilizer list only when FetchAccData has not already filled it on this
            // instance, so the type headers can be built whether or not the report data was
            // fetched.
            if (fertTypesMap.Count == 0)
            {
                foreach (var fert in await new FertType_SAL().Get())
                {
                    fertTypesMap.Add(fert.Id, fert);
                }
            }

            // Get project.
            Project project = await GetProject();
            // Follows the awaited project read, as in FetchAccData, before localized strings are
            // used for the labels.
            RestoreCurrentLang();

            //depth
            parameters.Add("DepthDecimalPlaces", rd.DepthDecimalPlaces);
            // Each unit parameter holds the cached unit's abbreviation, with a fixed label when
            // the id is not in the cache.
            int depUnit = rd.DepthUnit;
            Unit depu = CacheData.Cache.GetUnit(depUnit);
            if (depu != null)
            {
                parameters.Add("DepthUnit", depu.Abbreviation);
            }
            else
            {
                // "mm" is the label used when the depth unit is not found in the cache.
                parameters.Add("DepthUnit", "mm");
            }
            //fert depth
            parameters.Add("FertDepthDecimalPlaces", rd.FertDepthDecimalPlaces);
            int fdu = rd.FertDepthUnit;
            Unit fdepu = CacheData.Cache.GetUnit(fdu);
            if (fdepu != null)
            {
                parameters.Add("FertDepthUnit", fdepu.Abbreviation);
            }
            else
            {
                parameters.Add("FertDepthUnit", "mm");
            }
            //groud earea 
            parameters.Add("GroundAreaDecimalPlaces", project.GroundAreaDecimalPlaces);
            // Ground area and flow labels follow the project's units, the same units FetchAccData
            // converts the Valve rows to.
            int gaUnit = project.GroundAreaUnit;
            Unit gau = CacheData.Cache.GetUnit(gaUnit);
            if (gau != null)
            {
                parameters.Add("GroundAreaUnit", gau.Abbreviation);
            }
            else
            {
                parameters.Add("GroundAreaUnit", "m");
            }

            //nominal flow
            parameters.Add("NominalFlowDecimalPlaces", project.WaterFlowDecimalPlaces);
            int nfUnit = project.WaterFlowUnit;
            Unit nfu = CacheData.Cache.GetUnit(nfUnit);
            if (nfu != null)
            {
                parameters.Add("NominalFlowUnit", nfu.Abbreviation);
            }
            else
            {
                parameters.Add("NominalFlowUnit", "l/h");
            }

            //other
            parameters.Add("QuantityDecimalPlaces", rd.QuantityDecimalPlaces);
            // Quantity labels fall back to "l", matching FetchAccData's fallback to liters when
            // the unit is not found.
            Unit qu = CacheData.Cache.GetUnit(rd.QuantityUnit);
            parameters.Add("QuantityUnit", qu != null ? qu.Abbreviation : "l");

            parameters.Add("FertAreaDensityDecimalPlaces", rd.FertAreaDensityDecimalPlaces);
            parameters.Add("FertDecimalPlaces", rd.FertDecimalPlaces);
            Unit fl = CacheData.Cache.GetUnit(this.reportDef.FertUnit);
            parameters.Add("FertUnit", fl != null ? fl.Abbreviation : "l");

            // Parameter fert area density unit.
            Unit fa = CacheData.Cache.GetUnit(this.reportDef.FertAreaDensityUnit);
            parameters.Add("FertAreaDensityUnit", fa != null ? fa.Abbreviation : "Kg/Dunam");

            // Quantity
            parameters.Add("WaterQuantity", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Quantity,
                parameters["QuantityUnit"]));
            // Each header joins a localized caption with a unit label already stored in
            // parameters, so the unit entries above must be added before these headers.
            parameters.Add("WaterAcc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_QuantityAccumulator,
                parameters["QuantityUnit"]));
            parameters.Add("Fert1Quantity", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert1Quantity,
                parameters["FertUnit"]));
            parameters.Add("Fert1Acc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert1QuantityAccumulator,
                parameters["FertUnit"]));
            parameters.Add("Fert2Quantity", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert2Quantity,
                parameters["FertUnit"]));
            parameters.Add("Fert2Acc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert2QuantityAccumulator,
                parameters["FertUnit"]));
            parameters.Add("Fert3Quantity", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert3Quantity,
                parameters["FertUnit"]));
            parameters.Add("Fert3Acc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert3QuantityAccumulator,
                parameters["FertUnit"]));
            parameters.Add("Fert4Quantity", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert4Quantity,
                parameters["FertUnit"]));
            parameters.Add("Fert4Acc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert4QuantityAccumulator,
                parameters["FertUnit"]));

            // Depth
            parameters.Add("AvgDepth", string.Format("{0} [{1}]", SytarexDictionary.DailyAvgDepth,
                parameters["DepthUnit"]));
            // Ground area and depth headers take the project and depth unit labels added above.
            parameters.Add("GroundArea", string.Format("{0} [{1}]", SytarexDictionary.Reports_WaterBalanceReport_CoveringArea,
                parameters["GroundAreaUnit"]));
            parameters.Add("Depth", string.Format("{0} [{1}]", SytarexDictionary.Reports_WaterBalanceReport_Depth,
                parameters["DepthUnit"]));
            parameters.Add("DepthAcc", string.Format("{0} [{1}]", SytarexDictionary.Reports_WaterBalanceReport_DepthAcc,
                parameters["DepthUnit"]));
            parameters.Add("Fert1Depth", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert1Depth,
                parameters["FertDepthUnit"]));
            parameters.Add("Fert1DepthAcc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert1DepthAcc,
                parameters["FertDepthUnit"]));
            parameters.Add("Fert2Depth", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert2Depth,
                parameters["FertDepthUnit"]));
            parameters.Add("Fert2DepthAcc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert2DepthAcc,
                parameters["FertDepthUnit"]));
            parameters.Add("Fert3Depth", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert3Depth,
                parameters["FertDepthUnit"]));
            parameters.Add("Fert3DepthAcc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert3DepthAcc,
                parameters["FertDepthUnit"]));
            parameters.Add("Fert4Depth", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert4Depth,
                parameters["FertDepthUnit"]));
            parameters.Add("Fert4DepthAcc", string.Format("{0} [{1}]", SytarexDictionary.Reports_ValveAcc_Fert4DepthAcc,
                parameters["FertDepthUnit"]));
            // Nominal flow
            parameters.Add("NominalFlow", string.Format("{0} [{1}]", SytarexDictionary.IODef_DO_NominalFlow,
                parameters["NominalFlowUnit"]));

            // Check if fert columns are to be displayed
            bool hasFert = false;
            // Fertilizer columns are shown when any of the fertilizer quantity, depth or duration
            // columns, per-period or running total, is displayed in the first table.
            foreach (var c in reportDef.TablesDef[0].DisplayedColumns)
            {
                if (c == (int)ValveAccReportDef.Columns.Fert1Quantity)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert1QuantityAccumulator)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert1Depth)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert1DepthAcc)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert2Quantity)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert2QuantityAccumulator)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert2Depth)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert2DepthAcc)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert3Quantity)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert3QuantityAccumulator)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert3Depth)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert3DepthAcc)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert4Quantity)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert4QuantityAccumulator)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert4Depth)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert4DepthAcc)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert1TimeDuration)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert1TimeAccumulator)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert2TimeDuration)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert2TimeAccumulator)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert3TimeDuration)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert3TimeAccumulator)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert4TimeDuration)
                {
                    hasFert = true; break;
                }
                if (c == (int)ValveAccReportDef.Columns.Fert4TimeAccumulator)
                {
                    hasFert = true; break;
                }
            }
            // Tells the layout whether to show the fertilizer block. It is false when none of the
            // listed fertilizer columns is displayed.
            parameters.Add("HasFertData", hasFert);
            // Both grouping values are passed one higher than the definition stores.
            parameters.Add("ReportGroup1", reportDef.ReportGrouping + 1);
            parameters.Add("SecondaryGroup", reportDef.SecondaryGroup + 1);
            parameters.Add("TotalText", SytarexDictionary.Reports_Total);

            // Localization
            parameters.Add("LocOpDomain", SytarexDictionary.OperationalDomainDef_Header);
            parameters.Add("LocFieldUnit", SytarexDictionary.FieldUnit);
            parameters.Add("LocMainLine", SytarexDictionary.MainLine);
            parameters.Add("LocCropType", SytarexDictionary.MainMenu_CropType);
            parameters.Add("LocNoFieldUnit", SytarexDictionary.NoFieldUnitAssignment);
            parameters.Add("LocNoOpDomain", SytarexDictionary.NoDomainAssignment);
            parameters.Add("LocNoMainLine", SytarexDictionary.NoMainLineAssignment);
            parameters.Add("LocNoCropType", SytarexDictionary.NoCropTypeAssignment);

            // These two labels are fixed English text, not dictionary entries.
            parameters.Add("LocAccDepth", "Acc. depth");
            parameters.Add("LocAcc", "Acc");
            parameters.Add("LocDepth", SytarexDictionary.Reports_WaterBalanceReport_Depth);

            // Add fert type heders 
            string ftu = (string)parameters["FertUnit"];
            // Both start as the abbreviations chosen above and are replaced in FertUnit and Weight
            // display, so the headers match what SetFertTypeQuantity returns.
            string fdu1 = (string)parameters["FertDepthUnit"];
            // In Dry and Liquid display, the standard fertilizer unit labels are replaced so that
            // the headers match the values SetFertTypeQuantity produces.
            switch (reportDef.FertTypeDisplay)
            {
                case FertTypeDisplayOptions.FertUnit:
                    ftu = SytarexDictionary.IrrigationProgramDef_Fert_FertUnit;
                    fdu1 = "U/Dm";
                    break;
                case FertTypeDisplayOptions.Weight:
                    ftu = "Kg";
                    fdu1 = "Kg/Dm";
                    break;
                default:
                    break;
            }
            // A slot gets headers only when its id is above 0 and known. For example, in Weight
            // display the headers read as the type name with [Kg], and the depth header as the
            // name, a line break, the depth caption and [Kg/Dm].
            if (reportDef.FertType1 > 0 && fertTypesMap.ContainsKey(reportDef.FertType1))
            {
                parameters.Add("FertType1", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType1].Name, ftu));
                // The depth header has a line break between the type name and the depth caption.
                parameters.Add("FertType1Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType1].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType2 > 0 && fertTypesMap.ContainsKey(reportDef.FertType2))
            {
                parameters.Add("FertType2", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType2].Name, ftu));
                parameters.Add("FertType2Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType2].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType3 > 0 && fertTypesMap.ContainsKey(reportDef.FertType3))
            {
                parameters.Add("FertType3", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType3].Name, ftu));
                parameters.Add("FertType3Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType3].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType4 > 0 && fertTypesMap.ContainsKey(reportDef.FertType4))
            {
                parameters.Add("FertType4", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType4].Name, ftu));
                parameters.Add("FertType4Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType4].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType5 > 0 && fertTypesMap.ContainsKey(reportDef.FertType5))
            {
                parameters.Add("FertType5", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType5].Name, ftu));
                parameters.Add("FertType5Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType5].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType6 > 0 && fertTypesMap.ContainsKey(reportDef.FertType6))
            {
                parameters.Add("FertType6", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType6].Name, ftu));
                parameters.Add("FertType6Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType6].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType7 > 0 && fertTypesMap.ContainsKey(reportDef.FertType7))
            {
                parameters.Add("FertType7", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType7].Name, ftu));
                parameters.Add("FertType7Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType7].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType8 > 0 && fertTypesMap.ContainsKey(reportDef.FertType8))
            {
                parameters.Add("FertType8", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType8].Name, ftu));
                parameters.Add("FertType8Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType8].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType9 > 0 && fertTypesMap.ContainsKey(reportDef.FertType9))
            {
                parameters.Add("FertType9", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType9].Name, ftu));
                parameters.Add("FertType9Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType9].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            if (reportDef.FertType10 > 0 && fertTypesMap.ContainsKey(reportDef.FertType10))
            {
                parameters.Add("FertType10", string.Format("{0} [{1}]", fertTypesMap[reportDef.FertType10].Name, ftu));
                parameters.Add("FertType10Depth", string.Format("{0}\n{1} [{2}]", fertTypesMap[reportDef.FertType10].Name,
                    SytarexDictionary.Reports_WaterBalanceReport_Depth, fdu1));
            }
            // Add fert mass to report
            parameters.Add("N", string.Format("N [{0}]", parameters["FertAreaDensityUnit"]));
            // N, P and K headers use the area-density label. FetchAccData converts these values to
            // the same unit, or to kilograms per dunam when the unit is not found.
            parameters.Add("P", string.Format("P [{0}]", parameters["FertAreaDensityUnit"]));
            parameters.Add("K", string.Format("K [{0}]", parameters["FertAreaDensityUnit"]));

            // Show total on Section or Valve column (if section with all columns).
            bool showTotalOnSection = true;
            int firstSectionColumn = reportDef.TablesDef[0].DisplayedColumns.IndexOf((int)ValveAccReportDef.Columns.SectionName);
            // IndexOf gives -1 for a column that is not displayed. Examples: section at 2 and
            // valve at 0 gives false; section at 0 and valve at 3 gives true; section at 1 with no
            // valve column gives true.
            int firstValveColumn = reportDef.TablesDef[0].DisplayedColumns.IndexOf((int)ValveAccReportDef.Columns.ValveName);
            // Totals go in the section column when it is displayed and comes before the valve
            // column, or when there is no valve column.
            if (firstSectionColumn < 0 || firstValveColumn >= 0 && firstSectionColumn > firstValveColumn)
            {
                showTotalOnSection = false;
            }
            // The value is true only when the section column is displayed and is not placed after
            // a displayed valve column.
            parameters.Add("ShowTotalOnItemColumn", showTotalOnSection);

            // Water price parameter
            if (!string.IsNullOrEmpty(priceParameter))
            {
                // Present only after FetchAccData found water types on this instance, since
                // priceParameter is set there.
                parameters.Add("Price", priceParameter);
            }
        }

        #endregion

    }
}
