/*
 * Builds the data for a meter accumulation report from stored accumulation history. Each section
 * of the definition is resolved to a set of meters and virtual meters: the items listed for it, or
 * those a lookup returns for its operational domain or field unit. FetchAccData then reads the
 * history for all of them in one query and fills an Entity table and an AccData table with one row
 * per entity (or collapsed section) and period. RunReport and GetMeterAccumulationsFullData both
 * set reportDef and the FirstTime/LastTime range before calling FetchAccData, and
 * FillExtraParameters reads the same definition. Pruning removes sections and items from reportDef
 * itself, so the definition is changed by a run.
 */
using SYTAREX.Application.Reports.Reports;
using SYTAREX.Application.Reports.Reports.MeterAccReport;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Report manager whose reportDef field drives every step, from section resolution to the extra
    /// parameters handed to the report.
    /// </summary>
    public class ManageMeterAccReport : ManageReport
    {
        /// <summary>
        /// Read by every method below. GetMeterAccumulationsFullData replaces it, and FetchAccData
        /// removes pruned sections and section items from it, so after a run it no longer matches
        /// what was loaded.
        /// </summary>
        private MeterAccReportDef reportDef;
        private Dictionary<Int32, EventType> eventTypes { get; set; }

        /// <summary>
        /// Takes name and description from the stored definition record and parses its Definition
        /// XML into the typed MeterAccReportDef used by the fetch.
        /// </summary>
        public ManageMeterAccReport(ReportDefinition rd) : base(rd.Name, "MeterAccReport.MeterAccReport", rd.Description)
        {
            MeterAccReportDef def = GetReportDefinition(rd);
            this.reportDef = def;
        }

        /// <summary>
        /// Uses a definition object directly, with an empty name and description.
        /// </summary>
        public ManageMeterAccReport(MeterAccReportDef rd) : base(string.Empty, "MeterAccReport.MeterAccReport", "")
        {
            this.reportDef = rd;
        }

        /// <summary>
        /// For the report's data without a report (GetMeterAccumulationsFullData).
        /// </summary>
        public ManageMeterAccReport() : this(new MeterAccReportDef())
        {
        }

        /// <summary>
        /// The report's data for the meters and virtual meters over fromTime..toTime (local times)
        /// in periods of the resolution (one period for None), in litres: one AccData row per meter
        /// (or virtual meter, EntityType) and period, with the records it was summed from in its
        /// Statistics. Null when the history could not be read.
        /// </summary>
        public Task<MeterAccData> GetMeterAccumulationsFullData(DateTime fromTime, DateTime toTime, List<int> meters, ReportTimeReolution resolution = ReportTimeReolution.None, List<int> virtualMeters = null)
        {
            // Must come before any await. FetchAccData calls RestoreCurrentLang after each awaited
            // service call and relies on the language stored here.
            StoreCurrentLang();
            // A single section with Id 1 holds all requested ids as items. ShowElements true gives
            // each meter its own rows rather than one section row. ShowItemWithoutData true skips
            // pruning, so meters without records still get zero rows. An id must not appear twice
            // in meters, or twice in virtualMeters, because FetchAccData adds each id to a
            // dictionary with Add. A meter and a virtual meter may share an id, since they are
            // kept apart by type.
            this.reportDef = new MeterAccReportDef
            {
                TimeResolution = (int)resolution,
                QuantityUnit = (int)Unit.Units.Liter,
                Sections = new List<MeterAccReportDef.MeterReportSection> { new MeterAccReportDef.MeterReportSection { Id = 1, ContentType = (int)IccEntityType.MeterDI, ShowElements = true, ShowItemWithoutData = true } },
                SectionItems = meters.Select(m => new MeterAccReportDef.SectionItem { SectionId = 1, Id = m, ItemType = (int)IccEntityType.MeterDI })
                    .Concat((virtualMeters ?? new List<int>()).Select(m => new MeterAccReportDef.SectionItem { SectionId = 1, Id = m, ItemType = (int)IccEntityType.VirtualMeter })).ToList(),
            };
            // FetchAccData reads these properties for the history query, the range checks and the
            // period bounds. They must be set before the call, because this definition has no
            // TimeScope of its own.
            FirstTime = fromTime;
            LastTime = toTime;
            // With CancellationToken.None none of the cancellation branches in FetchAccData can
            // fire, so null comes back only when the history query returns null.
            return FetchAccData(CancellationToken.None);
        }

        /// <summary>
        /// Gives back to each meter row, from its Statistics, the quantity that a signal loss
        /// between fromTime and toTime kept out of its records (see AccStatistic.FixSignalLoss).
        /// </summary>
        public void FixMeterSignalLossInAcc(IEnumerable<MeterAccData.AccDataRow> rows, DateTime fromTime, DateTime toTime)
        {
            // Rows are changed in place and nothing is returned. Calling this twice on the same
            // rows adds the recovered amount twice.
            foreach (MeterAccData.AccDataRow row in rows)
            {
                // The out value of FixSignalLoss is discarded; only the returned quantity is
                // added. Rows whose Statistics are empty, such as section rows, get whatever
                // FixSignalLoss returns for an empty list.
                row.Quantity += AccStatistic.FixSignalLoss(row.Statistics, fromTime, toTime, out _);
            }
        }

        /// <summary>
        /// Parses the Definition string of the record as MeterAccReportDef XML.
        /// </summary>
        private MeterAccReportDef GetReportDefinition(ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<MeterAccReportDef>(rd.Definition);
        }

        /// <summary>
        /// Sorts the list in place. Records are compared by Id first and by Time only when the Ids
        /// are equal. For example, (Id 2, 10:00), (Id 1, 12:00) and (Id 1, 08:00) end up as (1,
        /// 08:00), (1, 12:00), (2, 10:00).
        /// </summary>
        static void SortHistory(List<HistoryMeterAccumulation> acc)
        {
            acc.Sort(new Comparison<HistoryMeterAccumulation>(
                delegate(HistoryMeterAccumulation a1, HistoryMeterAccumulation a2)
                {
                    if (a1.Id == a2.Id)
                        return a1.Time.CompareTo(a2.Time);
                    else
                        return a1.Id.CompareTo(a2.Id);
                })
                );
        }
        /// <summary>
        /// Runs the full report: it prepares it from reportDef, fetches the data, and binds the two
        /// tables by name. When the fetch returns null, no data source is set at all.
        /// </summary>
        public async override Task RunReport(CancellationToken cts)
        {
            StoreCurrentLang();
            // The report title comes from the localized dictionary and replaces any name given to
            // the constructor.
            ReportName = SYTAREX.Resources.SytarexDictionary.Reports_MeterAccumulation;
            

            // PrepareReport runs before the fetch and receives the definition before FetchAccData
            // prunes it.
            await PrepareReport(this.reportDef);

            MeterAccData ds = await FetchAccData(cts);
            // A null result (no sections, unreadable history or cancellation) leaves the report
            // without its data sources.
            if (ds != null)
            {
                SetDataSource("MeterAcc", ds.AccData);
                SetDataSource("Entity", ds.Entity);
            }
        }

        /// <summary>
        /// The report's data for the definition's sections over FirstTime..LastTime, in its
        /// quantity unit: the Entity rows and one AccData row per entity (or section) and period.
        /// Null without sections, when the history could not be read or when the token was
        /// cancelled.
        /// </summary>
        private async Task<MeterAccData> FetchAccData(CancellationToken cts)
        {
            // Without sections nothing is resolved, and the method falls through to return null.
            if (this.reportDef.Sections != null && this.reportDef.Sections.Count > 0)
            {

                // Section id to item list. This list starts in definition order, grows with the
                // meters found by lookups, and is pruned and rebuilt later. It is the list that
                // finally decides which entities get rows.
                Dictionary<int, List<MeterAccReportDef.SectionItem>> dicMaterSectionItems = new Dictionary<int, List<MeterAccReportDef.SectionItem>>();//SectionId, list section item(meter...)

                // Section id to entity type to a set of ids, kept in step with
                // dicMaterSectionItems so that no item is added to a section twice. Only the keys
                // matter; the values are always 0.
                Dictionary<int, Dictionary<IccEntityType, Dictionary<int, int>>> dicItemsBySection = new Dictionary<int, Dictionary<IccEntityType, Dictionary<int, int>>>();//section -> entity type -> id
                foreach (var item in this.reportDef.SectionItems)
                {
                    if (!dicMaterSectionItems.ContainsKey(item.SectionId))
                    {
                        dicMaterSectionItems.Add(item.SectionId, new List<MeterAccReportDef.SectionItem>());
                    }
                    dicMaterSectionItems[item.SectionId].Add(item);

                    if(!dicItemsBySection.ContainsKey(item.SectionId))
                    {
                        dicItemsBySection.Add(item.SectionId, new Dictionary<IccEntityType, Dictionary<int, int>>());
                    }
                    if(!dicItemsBySection[item.SectionId].ContainsKey((IccEntityType)item.ItemType))
                    {
                        dicItemsBySection[item.SectionId].Add((IccEntityType)item.ItemType, new Dictionary<int, int>());
                    }
                    // Dictionary.Add throws if the definition lists the same id twice for one
                    // section and item type.
                    dicItemsBySection[item.SectionId][(IccEntityType)item.ItemType].Add(item.Id, 0);
                }

                // Sets of every meter and virtual meter id needed across all sections. Their keys
                // become the id lists of the single history query, so an id listed in several
                // sections is queried once.
                Dictionary<int, int> dicMeters = new Dictionary<int, int>();//all meters is selected (meter, virtual meter)
                Dictionary<int, int> dicVirtualMeters = new Dictionary<int, int>();
                // Filled with ids here and with lookup data after the name queries. dicOpDomain
                // holds domain ids of domain sections, and dicMainLine holds field unit ids of
                // field unit sections. Both are used only to name the section entity rows.
                Dictionary<int, LookupData> dicOpDomain = new Dictionary<int, LookupData>();
                Dictionary<int, LookupData> dicMainLine = new Dictionary<int, LookupData>();

                // Each service object gets the caller's token and ForceServer, and each is reused
                // for every section of its kind.
                MeterDI_SAL meterSAL = new MeterDI_SAL();
                meterSAL.ForceServer = true;
                meterSAL.CT = cts;
                VirtualMeterSAL vmSal = new VirtualMeterSAL();
                vmSal.ForceServer = true;
                vmSal.CT = cts;

                foreach (var sec in this.reportDef.Sections)
                {
                    // Every section, even one without items in the definition, gets entries in
                    // both maps. Later passes index both maps by sec.Id without checking first.
                    if(!dicMaterSectionItems.ContainsKey(sec.Id))
                    {
                        dicMaterSectionItems.Add(sec.Id, new List<MeterAccReportDef.SectionItem>());
                    }

                    if (!dicItemsBySection.ContainsKey(sec.Id))
                    {
                        dicItemsBySection.Add(sec.Id, new Dictionary<IccEntityType, Dictionary<int, int>>());
                    }
                    //select all the views of current section. "5" for meter and "7" for virtual meter
                    if (!dicItemsBySection[sec.Id].ContainsKey(IccEntityType.MeterDI))
                    {
                        dicItemsBySection[sec.Id].Add(IccEntityType.MeterDI, new Dictionary<int, int>());
                    }
                    if (!dicItemsBySection[sec.Id].ContainsKey(IccEntityType.VirtualMeter))
                    {
                        dicItemsBySection[sec.Id].Add(IccEntityType.VirtualMeter, new Dictionary<int, int>());
                    }

                    List<MeterLookupData> lmd = new List<MeterLookupData>();
                    List<MeterLookupData> lvmd = new List<MeterLookupData>();

                    // Only three content types are handled. Any other type leaves lmd and lvmd
                    // empty, so such a section keeps only its listed items, and those items are
                    // not added to the history query.
                    switch ((IccEntityType)sec.ContentType)
                    {
                        // A meter section queries nothing and contributes only its explicitly
                        // listed items. The SectionId check always holds here, because the list
                        // was grouped by section.
                        case IccEntityType.MeterDI://all meters in the section is selected  (meter section)
                            foreach (var item in dicMaterSectionItems[sec.Id])
                            {
                                if(item.SectionId == sec.Id)
                                {
                                    if(item.ItemType == (int)IccEntityType.MeterDI)
                                    {
                                        if (!dicMeters.ContainsKey(item.Id))
                                        {
                                            dicMeters.Add(item.Id, 0);
                                        }
                                    }
                                    else if(item.ItemType == (int)IccEntityType.VirtualMeter)
                                    {
                                        if(!dicVirtualMeters.ContainsKey(item.Id))
                                        {
                                            dicVirtualMeters.Add(item.Id, 0);
                                        }
                                    }
                                }
                            }
                            break;
                        case IccEntityType.OperationalDomain:
                            //Meters and virtual meters in operational domain and its descendant is selected  (domain section)
                            lmd = await meterSAL.GetLookupInDomain(sec.ContentId); 
                            // The language is restored after every await in this method, and the
                            // token is checked before the result is used. A cancelled call ends
                            // the whole fetch with null rather than a partial result.
                            RestoreCurrentLang();
                            if (cts.IsCancellationRequested)
                            {
                                return null;
                            }
                            lvmd = await vmSal.GetLookupInDomain(sec.ContentId); 
                            RestoreCurrentLang();
                            if (cts.IsCancellationRequested)
                            {
                                return null;
                            }
                            // The entry starts as null. Its name is filled in by the domain lookup
                            // further down.
                            if (!dicOpDomain.ContainsKey(sec.ContentId))
                            {
                                dicOpDomain.Add(sec.ContentId, null);
                            }
                            break;
                        case IccEntityType.FieldUnit:
                            //Meters and virtual meters in field unit is selected (field unit section)
                            lmd = await meterSAL.GetLookup(sec.ContentId, 0); 
                            RestoreCurrentLang();
                            if (cts.IsCancellationRequested)
                            {
                                return null;
                            }
                            lvmd = await vmSal.GetLookup(sec.ContentId); 
                            RestoreCurrentLang();
                            if (cts.IsCancellationRequested)
                            {
                                return null;
                            }
                            // Keyed by field unit id. The entry gets its field unit lookup data
                            // below.
                            if (!dicMainLine.ContainsKey(sec.ContentId))
                            {
                                dicMainLine.Add(sec.ContentId, null);
                            }
                            break;
                    }

                    // This block sits inside the section loop. Once a domain section has been
                    // seen, every later section repeats the full domain lookup and fills all known
                    // entries again. Ids that are not in the result keep a null value.
                    if (dicOpDomain.Count > 0)
                    {
                        DomainSAL domainSAL = new DomainSAL();
                        domainSAL.ForceServer = true;
                        domainSAL.CT = cts;
                        List<LookupData> domains = await domainSAL.GetLookup();
                        RestoreCurrentLang();
                        if (cts.IsCancellationRequested)
                        {
                            return null;
                        }
                        foreach (var item in domains)
                        {
                            if (dicOpDomain.ContainsKey(item.Id))
                            {
                                dicOpDomain[item.Id] = item;
                            }
                        }
                    }

                    // Works the same way for field unit sections, using the field unit lookup.
                    if (dicMainLine.Count > 0)
                    {
                        FieldUnitSAL fieldUnitSAL = new FieldUnitSAL();
                        fieldUnitSAL.ForceServer = true;
                        fieldUnitSAL.CT = cts;
                        List<LookupData> fieldUnits = await fieldUnitSAL.GetLookup();
                        RestoreCurrentLang();
                        if (cts.IsCancellationRequested)
                        {
                            return null;
                        }
                        foreach (var item in fieldUnits)
                        {
                            if (dicMainLine.ContainsKey(item.Id))
                            {
                                dicMainLine[item.Id] = item;
                            }
                        }
                    }


                    // Merges the looked-up meters into this section. Listed items found by the
                    // lookup are added first, and then every looked-up meter not yet in the
                    // section is added as a new item. Each looked-up meter also joins the global
                    // query set.
                    if (lmd != null && lmd.Count > 0)
                    {
                        Dictionary<int, MeterLookupData> dicMeter = Utilities.List2Dic(lmd);
                        foreach (var item in this.reportDef.SectionItems)//this meter is added to the specific section
                        {
                            // Only items of this section and of meter type count, and only if the
                            // lookup returned them. A listed item is already in the set from the
                            // grouping pass, so the inner check keeps it from being added twice.
                            if (item.SectionId == sec.Id && item.ItemType == (int)IccEntityType.MeterDI && dicMeter.ContainsKey(item.Id))
                            {
                                if(!dicItemsBySection[sec.Id][IccEntityType.MeterDI].ContainsKey(item.Id))
                                {
                                    dicItemsBySection[sec.Id][IccEntityType.MeterDI].Add(item.Id, 0);

                                    dicMaterSectionItems[sec.Id].Add(new MeterAccReportDef.SectionItem() { Id = item.Id, ItemType = (int)IccEntityType.MeterDI, SectionId = sec.Id });
                                }
                            }
                        }

                        // The new items carry this section's id. Because they are not in
                        // reportDef.SectionItems, the pruning pass cannot remove them from the
                        // definition, only from dicMaterSectionItems.
                        foreach (var item in lmd)
                        {
                            if (!dicMeters.ContainsKey(item.Id))
                            {
                                dicMeters.Add(item.Id, 0);
                            }

                            if(!dicItemsBySection[sec.Id][IccEntityType.MeterDI].ContainsKey(item.Id))
                            { 
                                dicItemsBySection[sec.Id][IccEntityType.MeterDI].Add(item.Id, 0);

                                dicMaterSectionItems[sec.Id].Add(new MeterAccReportDef.SectionItem() { Id = item.Id, ItemType = (int)IccEntityType.MeterDI, SectionId = sec.Id });
                            }
                        }
                    }

                    // Does the same merge for virtual meters, using the virtual meter set and
                    // type.
                    if (lvmd != null && lvmd.Count > 0)
                    {
                        Dictionary<int, MeterLookupData> dicMeter = Utilities.List2Dic(lvmd);
                        foreach (var item in this.reportDef.SectionItems)//this meter is added to the specific section
                        {
                            if (item.SectionId == sec.Id && item.ItemType == (int)IccEntityType.VirtualMeter && dicMeter.ContainsKey(item.Id))
                            {
                                if(!dicItemsBySection[sec.Id][IccEntityType.VirtualMeter].ContainsKey(item.Id))
                                { 
                                    dicItemsBySection[sec.Id][IccEntityType.VirtualMeter].Add(item.Id, 0);

                                    dicMaterSectionItems[sec.Id].Add(new MeterAccReportDef.SectionItem() { Id = item.Id, ItemType = (int)IccEntityType.VirtualMeter, SectionId = sec.Id });
                                }
                            }
                        }

                        foreach (var item in lvmd)
                        {
                            if (!dicVirtualMeters.ContainsKey(item.Id))
                            {
                                dicVirtualMeters.Add(item.Id, 0);
                            }
                            if(!dicItemsBySection[sec.Id][IccEntityType.VirtualMeter].ContainsKey(item.Id))
                            { 
                                dicItemsBySection[sec.Id][IccEntityType.VirtualMeter].Add(item.Id, 0);

                               dicMaterSectionItems[sec.Id].Add(new MeterAccReportDef.SectionItem() { Id = item.Id, ItemType = (int)IccEntityType.VirtualMeter, SectionId = sec.Id });
                            }
                        }
                    }
                }

                // A single query covers every meter and virtual meter of every section. The
                // five-minute timeout applies to this call only. Times go out in UTC and come back
                // converted below.
                HistoryAccumulationSAL halSAL = new HistoryAccumulationSAL();
                halSAL.ForceServer = true;
                halSAL.CT = cts;
                halSAL.Timeout = TimeSpan.FromMinutes(5);
                var lst = await halSAL.GetMeterAccumulations(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), dicMeters.Keys.ToList(), dicVirtualMeters.Keys.ToList(), new List<int>(), true); 
                RestoreCurrentLang();
                // A null list is treated like cancellation: the report gets no data.
                if (cts.IsCancellationRequested || lst == null)
                {
                    return null;
                }
                // From here on all record times are local, so they compare directly with FirstTime
                // and LastTime, which are local.
                foreach (var item in lst)
                {
                    item.Time = Utilities.FromUTC(item.Time);
                }

                // Sorting runs before the records are grouped per entity, and each group keeps the
                // sorted order. The accumulator of a row ends up as that of its last record in
                // this order.
                SortHistory(lst);

                // Id to lookup maps for the meters and virtual meters the history service
                // returned. Add throws if the service returns one id twice.
                Dictionary<int, MeterLookupData> dicMetersInfo = new Dictionary<int, MeterLookupData>();
                Dictionary<int, MeterLookupData> dicVirtualMetersInfo = new Dictionary<int, MeterLookupData>();
                if (halSAL.Meters != null)
                {
                    foreach (var item in halSAL.Meters)
                    {
                        dicMetersInfo.Add(item.Id, item);
                    }
                }
                if (halSAL.VirtualMeters != null)
                {
                    foreach (var item in halSAL.VirtualMeters)
                    {
                        dicVirtualMetersInfo.Add(item.Id, item);
                    }
                }
                
                MeterAccData ds = new MeterAccData();
                // One entity row is added per domain or field unit section whose name was found.
                // It uses the section id as entity id and the section content type as entity type.
                // Meter sections never get a name here, so they have no entity row of their own.
                foreach (var sec in this.reportDef.Sections)
                {
                    var et = (IccEntityType)sec.ContentType;
                    string name = string.Empty;
                    string description = string.Empty;
                    if (et == IccEntityType.OperationalDomain)
                    {
                        if (dicOpDomain.ContainsKey(sec.ContentId) && dicOpDomain[sec.ContentId] != null)
                        {
                            // The entry stays null if the domain lookup did not return this id, and
                            // such a section is then left without a name.
                            name = dicOpDomain[sec.ContentId].Name;
                            description = dicOpDomain[sec.ContentId].Description;
                        }
                    }
                    else if (et == IccEntityType.FieldUnit)
                    {
                        if (dicMainLine.ContainsKey(sec.ContentId) && dicMainLine[sec.ContentId] != null)
                        {
                            name = dicMainLine[sec.ContentId].Name;
                            description = dicMainLine[sec.ContentId].Description;
                        }
                    }
                    if (!string.IsNullOrEmpty(name))
                    {
                        // The collapsed-section pass later finds this row by (content type,
                        // section id). A section left without a name therefore gets no rows at
                        // all.
                        ds.Entity.AddEntityRow(sec.Id, name, description, (int)et, 0, string.Empty, 0, string.Empty, 0, string.Empty, 0);
                    }
                }

                // Id maps over the lookup data returned with the history, used to name each
                // entity's field unit, main line and operational domain. A repeated id makes Add
                // throw.
                Dictionary<int, FldUnitViewLookupData> dicFieldUnit = new Dictionary<int, FldUnitViewLookupData>();
                Dictionary<int, MainLineLookupData> dicMainLines = new Dictionary<int, MainLineLookupData>();
                Dictionary<int, LookupData> dicOpDomains = new Dictionary<int, LookupData>();
                //fieldUnit lookupdata
                if (halSAL.FieldUnits != null)
                {
                    foreach (var item in halSAL.FieldUnits)
                    {
                        dicFieldUnit.Add(item.Id, item);
                    }
                }
                if (halSAL.MainLinesLookupData != null)
                {
                    foreach (var item in halSAL.MainLinesLookupData)
                    {
                        dicMainLines.Add(item.Id, item);
                    }
                }
                if (halSAL.OpDomains != null)
                {
                    foreach (var item in halSAL.OpDomains)
                    {
                        dicOpDomains.Add(item.Id, item);
                    }
                }


                //meter lookupdata
                if (halSAL.Meters != null)
                {
                    foreach (var item in halSAL.Meters)
                    {
                        //fieldUnit
                        int fid = item.FieldUnitId;
                        string fname = string.Empty;
                        //MainLine
                        int mlid = item.OwnerType == IccEntityType.MainLine ? item.OwnerId : 0;
                        string mlname = string.Empty;
                        //opdomain
                        int opid = 0;
                        string opname = string.Empty;

                        // The operational domain of the main line wins. The field unit's domain is
                        // used only when the main line gives none. For example, a main line with
                        // domain 4 and a field unit with domain 9 give opid 4, while a main line
                        // with domain 0 gives 9.
                        if(mlid > 0 && dicMainLines.ContainsKey(mlid))
                        {
                            mlname = dicMainLines[mlid].Name;
                            if(dicMainLines[mlid].OperationalDomain > 0)
                            {
                                opid = dicMainLines[mlid].OperationalDomain;
                            }
                        }
                        if (dicFieldUnit.ContainsKey(item.FieldUnitId))
                        {
                            fname = dicFieldUnit[fid].Name;
                            if(opid == 0)
                            {
                                opid = dicFieldUnit[fid].OpDomain;
                            }
                        }
                        // The domain name is left empty when the id is 0 or missing from the
                        // lookup, while the id itself is still stored.
                        if(opid > 0 && dicOpDomains.ContainsKey(opid))
                        {
                            opname = dicOpDomains[opid].Name;
                        }

                        ds.Entity.AddEntityRow(item.Id, item.Name, item.Description, (int)IccEntityType.MeterDI, mlid, mlname, fid, fname, opid, opname, 0);
                    }
                }
                //virtual meter lookupdata
                if (halSAL.VirtualMeters != null)
                {
                    foreach (var item in halSAL.VirtualMeters)
                    {
                        //fieldUnit
                        int fid = item.FieldUnitId;
                        string fname = string.Empty;
                        //MainLine
                        int mlid = item.OwnerType == IccEntityType.MainLine ? item.OwnerId : 0;
                        string mlname = string.Empty;
                        //opdomain
                        int opid = 0;
                        string opname = string.Empty;

                        if (mlid > 0 && dicMainLines.ContainsKey(mlid))
                        {
                            mlname = dicMainLines[mlid].Name;
                            if (dicMainLines[mlid].OperationalDomain > 0)
                            {
                                opid = dicMainLines[mlid].OperationalDomain;
                            }
                        }
                        if (dicFieldUnit.ContainsKey(item.FieldUnitId))
                        {
                            fname = dicFieldUnit[fid].Name;
                            if (opid == 0)
                            {
                                opid = dicFieldUnit[fid].OpDomain;
                            }
                        }
                        if (opid > 0 && dicOpDomains.ContainsKey(opid))
                        {
                            opname = dicOpDomains[opid].Name;
                        }

                        ds.Entity.AddEntityRow(item.Id, item.Name, item.Description, (int)IccEntityType.VirtualMeter, mlid, mlname, fid, fname, opid, opname, 0);
                    }
                }
                //Sensors
                if (halSAL.Sensors != null)
                {
                    foreach(var item in halSAL.Sensors)
                    {
                        //fieldUnit
                        int fid = item.FieldUnitId;
                        string fname = string.Empty;
                        //opdomain
                        int opid = 0;
                        string opname = string.Empty;

                        if (dicFieldUnit.ContainsKey(item.FieldUnitId))
                        {
                            fname = dicFieldUnit[fid].Name;
                            if (opid == 0)
                            {
                                opid = dicFieldUnit[fid].OpDomain;
                            }
                        }
                        if (opid > 0 && dicOpDomains.ContainsKey(opid))
                        {
                            opname = dicOpDomains[opid].Name;
                        }

                        ds.Entity.AddEntityRow(item.Id, item.Name, item.Description, (int)IccEntityType.SensorDI, 0, string.Empty, fid, fname, opid, opname, 0);
                    }
                }

                //history values
                var dicMeterAccumulationHistory = new Dictionary<int, List<HistoryMeterAccumulation>>();//meter id -> history accumulation
                var dicVirtualMeterAccumulationHistory = new Dictionary<int, List<HistoryMeterAccumulation>>();//virtual meter id -> history accumulation
                foreach (var item in lst)
                {
                    if (item.EntityType == (int)IccEntityType.MeterDI)
                    {
                        if(!dicMeterAccumulationHistory.ContainsKey(item.EntityId))
                        {
                            dicMeterAccumulationHistory.Add(item.EntityId, new List<HistoryMeterAccumulation>());
                        }
                        dicMeterAccumulationHistory[item.EntityId].Add(item);
                    }
                    else if(item.EntityType == (int)IccEntityType.VirtualMeter)
                    {
                        if (!dicVirtualMeterAccumulationHistory.ContainsKey(item.EntityId))
                        {
                            dicVirtualMeterAccumulationHistory.Add(item.EntityId, new List<HistoryMeterAccumulation>());
                        }
                        dicVirtualMeterAccumulationHistory[item.EntityId].Add(item);
                    }
                }


                // This alias is the same object as reportDef, so every removal through rep changes
                // the stored definition.
                var rep = this.reportDef;
                // Points back to the definition's own SectionItem instances, keeping the first one
                // for each section, type and id. The prune step uses it so that List.Remove hits
                // the instance actually stored in rep.SectionItems.
                Dictionary<int, Dictionary<int, Dictionary<int, MeterAccReportDef.SectionItem>>> dicAllSectionItems = new Dictionary<int, Dictionary<int, Dictionary<int, MeterAccReportDef.SectionItem>>>();//Sectionid -> itemType -> id -> Item
                if (rep.SectionItems != null)
                {
                    foreach (var item in rep.SectionItems)
                    {
                        if (!dicAllSectionItems.ContainsKey(item.SectionId))
                        {
                            dicAllSectionItems.Add(item.SectionId, new Dictionary<int, Dictionary<int, MeterAccReportDef.SectionItem>>());
                        }

                        if (!dicAllSectionItems[item.SectionId].ContainsKey(item.ItemType))
                        {
                            dicAllSectionItems[item.SectionId].Add(item.ItemType, new Dictionary<int, MeterAccReportDef.SectionItem>());
                        }

                        if (!dicAllSectionItems[item.SectionId][item.ItemType].ContainsKey(item.Id))
                        {
                            dicAllSectionItems[item.SectionId][item.ItemType].Add(item.Id, item);
                        }
                    }
                }

                // These starting values are overwritten, because the out arguments of
                // GetReportPeriodTime always assign them.
                DateTime firstTime = rep.TimeScope.FirstTime;
                DateTime lastTime = rep.TimeScope.LastTime;
                TimeDeltaType deltaType = TimeDeltaType.Seconds;
                // The lowercase firstTime and lastTime are the bounds of the period rows that
                // GetReportPeriodTime computes from the requested FirstTime and LastTime.
                // deltaNumber and deltaType give the step between periods. Both pairs are used
                // below and do different jobs, so they are not interchangeable.
                GetReportPeriodTime(FirstTime, LastTime, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution, out firstTime, out lastTime, out int deltaNumber, out deltaType);

                //delete unrelated sections and section items
                List<MeterAccReportDef.MeterReportSection> lstDelete = new List<MeterAccReportDef.MeterReportSection>();
                // Type to ids that were pruned. This map is shared by all sections, so an id
                // dropped in one section is also left out of every section when the item lists are
                // rebuilt below.
                Dictionary<int, Dictionary<int, bool>> dicExist = new Dictionary<int, Dictionary<int, bool>>();//如果此时间范围entity 存在，entitytype -> id
                dicExist.Add(((int)IccEntityType.MeterDI), new Dictionary<int, bool>());
                dicExist.Add(((int)IccEntityType.VirtualMeter), new Dictionary<int, bool>());
                foreach (var sec in rep.Sections)
                {
                    // Pruning applies only to sections that hide items without data. The
                    // ContainsKey check always finds the section, because every section was given
                    // an entry in the resolution loop.
                    if (!sec.ShowItemWithoutData)
                    {
                        if (!dicMaterSectionItems.ContainsKey(sec.Id))
                        {
                            lstDelete.Add(sec);
                        }
                        else
                        {
                            List<MeterAccReportDef.SectionItem> lstDeleteItem = new List<MeterAccReportDef.SectionItem>();

                            foreach (var item in dicMaterSectionItems[sec.Id])
                            {
                                // A meter is dropped in three cases. It has no records. It has one
                                // record only, and that record is earlier than FirstTime. Or none
                                // of its records inside FirstTime..LastTime has a Delta above 0.
                                // For example, records at 09:00 (Delta 0) and 11:00 (Delta 0)
                                // within a 08:00–12:00 range drop the meter.
                                if (item.ItemType == (int)IccEntityType.MeterDI)
                                {
                                    if (!dicMeterAccumulationHistory.ContainsKey(item.Id))//meter与围内没有记录
                                    {
                                        lstDeleteItem.Add(item);
                                        if (!dicExist[(int)IccEntityType.MeterDI].ContainsKey(item.Id))
                                        {
                                            dicExist[(int)IccEntityType.MeterDI].Add(item.Id, false);
                                        }
                                    }
                                    else if (dicMeterAccumulationHistory[item.Id].Count == 1 && dicMeterAccumulationHistory[item.Id][0].Time < FirstTime)
                                    {//有记录，而且只有一条[l,r] out of range
                                        lstDeleteItem.Add(item);
                                        if (!dicExist[(int)IccEntityType.MeterDI].ContainsKey(item.Id))
                                        {
                                            dicExist[(int)IccEntityType.MeterDI].Add(item.Id, false);
                                        }
                                    }
                                    else
                                    {
                                        // Records outside the requested range are ignored here,
                                        // even when their Delta is positive.
                                        bool all0 = true;
                                        foreach (var hisitem in dicMeterAccumulationHistory[item.Id])
                                        {
                                            if (hisitem.Time >= FirstTime && hisitem.Time <= LastTime && hisitem.Delta > 0)
                                            {
                                                all0 = false;
                                                break;
                                            }
                                        }
                                        if (all0)
                                        {
                                            lstDeleteItem.Add(item);
                                            if (!dicExist[(int)IccEntityType.MeterDI].ContainsKey(item.Id))
                                            {
                                                dicExist[(int)IccEntityType.MeterDI].Add(item.Id, false);
                                            }
                                        }
                                    }
                                }
                                else if (item.ItemType == (int)IccEntityType.VirtualMeter)
                                {
                                    // Virtual meters are dropped by the same three rules, using
                                    // their own history map.
                                    if (!dicVirtualMeterAccumulationHistory.ContainsKey(item.Id))//meter与围内没有记录
                                    {
                                        lstDeleteItem.Add(item);
                                        if (!dicExist[(int)IccEntityType.VirtualMeter].ContainsKey(item.Id))
                                        {
                                            dicExist[(int)IccEntityType.VirtualMeter].Add(item.Id, false);
                                        }
                                    }
                                    else if (dicVirtualMeterAccumulationHistory[item.Id].Count == 1 && dicVirtualMeterAccumulationHistory[item.Id][0].Time < FirstTime)
                                    {//有记录，而且只有一条[l,r] out of range
                                        lstDeleteItem.Add(item);
                                        if (!dicExist[(int)IccEntityType.VirtualMeter].ContainsKey(item.Id))
                                        {
                                            dicExist[(int)IccEntityType.VirtualMeter].Add(item.Id, false);
                                        }
                                    }
                                    else
                                    {
                                        bool all0 = true;
                                        foreach (var hisitem in dicVirtualMeterAccumulationHistory[item.Id])
                                        {
                                            if (hisitem.Time >= FirstTime && hisitem.Time <= LastTime && hisitem.Delta > 0)
                                            {
                                                all0 = false;
                                                break;
                                            }
                                        }
                                        if (all0)
                                        {
                                            lstDeleteItem.Add(item);
                                            if (!dicExist[(int)IccEntityType.VirtualMeter].ContainsKey(item.Id))
                                            {
                                                dicExist[(int)IccEntityType.VirtualMeter].Add(item.Id, false);
                                            }
                                        }
                                    }
                                }
                            }

                            // Items are collected first and removed afterwards, since the list
                            // being looped over cannot change during the loop. Items added by a
                            // lookup have no definition instance and are removed only from the
                            // working list.
                            foreach (var item in lstDeleteItem)
                            {
                                dicMaterSectionItems[sec.Id].Remove(item);
                                if (dicAllSectionItems.ContainsKey(item.SectionId) && dicAllSectionItems[item.SectionId].ContainsKey(item.ItemType) && dicAllSectionItems[item.SectionId][item.ItemType].ContainsKey(item.Id))
                                {
                                    rep.SectionItems.Remove(dicAllSectionItems[item.SectionId][item.ItemType][item.Id]);
                                }
                            }

                            // A section left with no items is removed from the definition as well.
                            if (dicMaterSectionItems[sec.Id].Count == 0)
                            {
                                lstDelete.Add(sec);
                            }
                        }
                    }
                }
                // Sections are removed after the loop for the same reason.
                foreach (var item in lstDelete)
                {
                    rep.Sections.Remove(item);
                }

                //再将此报表需要的时间内没有存储记录并且展开的接入点main line等加入section item集合
                foreach (var sec in rep.Sections)
                {
                    // Rebuilds each section's item list without pruned ids. The section's
                    // definition items come first, kept when the section is of meter or virtual
                    // meter type or when the item is still in the working list. Working-list items
                    // not yet present follow.
                    var lstNew = new List<MeterAccReportDef.SectionItem>();
                    foreach (var item in rep.SectionItems)
                    {
                        if (item.SectionId == sec.Id)
                        {
                            if (!dicExist.ContainsKey(item.ItemType) || !dicExist[item.ItemType].ContainsKey(item.Id))
                            {
                                var oriexist = dicMaterSectionItems[sec.Id].Where(i => i.Id == item.Id && i.ItemType == item.ItemType).FirstOrDefault();
                                if (sec.ContentType == (int)IccEntityType.MeterDI || sec.ContentType == (int)IccEntityType.VirtualMeter || oriexist != null)
                                {
                                    lstNew.Add(item);
                                }
                            }
                        }
                    }
                    // Items that came from lookups are appended here, in their existing order,
                    // unless an item with the same id, type and section is already in the new
                    // list.
                    foreach (var item in dicMaterSectionItems[sec.Id])
                    {
                        if (!dicExist.ContainsKey(item.ItemType) || !dicExist[item.ItemType].ContainsKey(item.Id))
                        {
                            bool exist = false;
                            foreach (var i in lstNew)
                            {
                                if (item.Id == i.Id && item.ItemType == i.ItemType && item.SectionId == i.SectionId)
                                {
                                    exist = true;
                                    break;
                                }
                            }
                            if (!exist)
                            {
                                lstNew.Add(item);
                            }
                        }
                    }
                    // Every remaining section has an entry here, so the later passes can index by
                    // sec.Id directly.
                    dicMaterSectionItems[sec.Id] = lstNew;
                }


                foreach (var sec in rep.Sections)
                {
                    // A domain or field unit section that does not show its elements gets one row
                    // per period under its own id and type. All other sections get rows per item.
                    // A meter section always gets rows per item, whatever ShowElements says.
                    if (!sec.ShowElements && sec.ContentType != (int)IccEntityType.MeterDI)
                    { //如果该section展开，则section item相同的item不用展开了，如果在同一个section中出现多次，以第一次为准
                        DateTime fir = firstTime;
                        IccEntityType tp = (IccEntityType)sec.ContentType;
                        var sitem = ds.Entity.FindByEntityTypeId((int)tp, sec.Id);
                        if (sitem != null)
                        {
                            // Index orders entities by section and then by position. Section 3
                            // gets 30000, and its items get 30001, 30002 and so on.
                            sitem.Index = sec.Id * 10000;
                            // One row is made per period from firstTime while the time is before
                            // lastTime. For example, 1 Jan to 1 Apr in steps of one month gives
                            // rows for Jan, Feb and Mar. A deltaType outside the four cases would
                            // never advance the time.
                            while (fir < lastTime)
                            {
                                string time = GetDisplayTime(fir, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                                // An entity already given rows by an earlier section keeps them,
                                // so all rows of one entity are added together and in time order.
                                // The gap-filling pass further down depends on this.
                                if (ds.AccData.FindByEntityIdTimeEntityType(sec.Id, fir, (int)tp) == null)
                                {
                                    // New rows start with quantity 0 and a negative accumulator,
                                    // which the passes below read as not yet set.
                                    ds.AccData.AddAccDataRow(sec.Id, fir, -1, 0, time, (int)tp);
                                }

                                switch (deltaType)
                                {
                                    case TimeDeltaType.Seconds:
                                        fir = fir.AddSeconds(deltaNumber);
                                        break;
                                    case TimeDeltaType.Day:
                                        fir = fir.AddDays(deltaNumber);
                                        break;
                                    case TimeDeltaType.Month:
                                        fir = fir.AddMonths(deltaNumber);
                                        break;
                                    case TimeDeltaType.Year:
                                        fir = fir.AddYears(deltaNumber);
                                        break;
                                }
                            }
                        }
                    }
                    else if (dicMaterSectionItems.ContainsKey(sec.Id))
                    {
                        // The counter is 1-based and counts every item of the section, including
                        // those that have no entity row.
                        int itemIndex = 0;
                        foreach (var item in dicMaterSectionItems[sec.Id])
                        {
                            itemIndex++;
                            DateTime fir = firstTime;
                            var sitem = ds.Entity.FindByEntityTypeId(item.ItemType, item.Id);
                            // Items without an entity row, for example ids the history service did
                            // not describe, get no period rows and so take no part in the data.
                            if (sitem != null)
                            {
                                sitem.Index = sec.Id * 10000 + itemIndex;
                                while (fir < lastTime)
                                {
                                    string time = GetDisplayTime(fir, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                                    if (ds.AccData.FindByEntityIdTimeEntityType(item.Id, fir, item.ItemType) == null)
                                    {
                                        ds.AccData.AddAccDataRow(item.Id, fir, -1, 0, time, item.ItemType);
                                    }

                                    switch (deltaType)
                                    {
                                        case TimeDeltaType.Seconds:
                                            fir = fir.AddSeconds(deltaNumber);
                                            break;
                                        case TimeDeltaType.Day:
                                            fir = fir.AddDays(deltaNumber);
                                            break;
                                        case TimeDeltaType.Month:
                                            fir = fir.AddMonths(deltaNumber);
                                            break;
                                        case TimeDeltaType.Year:
                                            fir = fir.AddYears(deltaNumber);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Adds each record's Delta to the row of its period. Records go to the item's own
                // row, or to the section row when the section is collapsed. Items without records
                // are skipped.
                foreach (var sec in rep.Sections)
                {
                    foreach (var item in dicMaterSectionItems[sec.Id])
                    {
                        //根据类型获取相应的历史记录，进行插入
                        int etype = sec.ContentType;
                        List<HistoryMeterAccumulation> lhma = null;
                        if(item.ItemType == (int)IccEntityType.MeterDI)
                        {
                            if (!dicMeterAccumulationHistory.ContainsKey(item.Id))
                            {
                                continue;
                            }
                            lhma = dicMeterAccumulationHistory[item.Id];
                        }
                        else if(item.ItemType == (int)IccEntityType.VirtualMeter)
                        {
                            if (!dicVirtualMeterAccumulationHistory.ContainsKey(item.Id))
                            {
                                continue;
                            }
                            lhma = dicVirtualMeterAccumulationHistory[item.Id];
                        }
                        if(lhma == null || lhma.Count == 0)
                        {
                            continue;
                        }
                        foreach (var hisitem in lhma)
                        {
                            // GetHistoryRecord returns null when no row exists for that entity and
                            // period, and such a record is then ignored.
                            MeterAccData.AccDataRow row = null;
                            //只有当section showItemWithoutData不为空时 entity有可能重复，其他情况一个entity只有一条记录，不会重复
                            if (sec.ShowElements || sec.ContentType == (int)IccEntityType.MeterDI)
                            {
                                row = GetHistoryRecord(ds, item.Id, item.ItemType, hisitem.Time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                            }
                            else
                            {
                                row = GetHistoryRecord(ds, sec.Id, etype, hisitem.Time, (ReportTimeReolution)rep.TimeResolution, rep.CustomTimeResolution);
                            }
                            if (row != null)
                            {
                                if (row.EntityType == (int)IccEntityType.MeterDI || row.EntityType == (int)IccEntityType.VirtualMeter)
                                {
                                    // Every record is kept in the row's Statistics, including the
                                    // ones before FirstTime (flagged false). FixSignalLoss works
                                    // from this list. Collapsed section rows get no statistics.
                                    row.Statistics.Add(new AccStatistic(hisitem.Time, hisitem.Time >= FirstTime, hisitem.Delta, 0, hisitem.Accumulator, 0));
                                }
                                // Once a row has an accumulator, a further record from before the
                                // period-aligned firstTime is skipped completely, so it cannot
                                // overwrite that accumulator.
                                if (row.QuantityAccumulator >= 0 && hisitem.Time < firstTime)
                                {
                                    continue;
                                }
                                if (hisitem.Time >= FirstTime)//do not add the delta that is not in requested time range
                                {
                                    // Records before FirstTime still reach the first period's row
                                    // through the clamping in GetHistoryRecord. There they set the
                                    // accumulator but add nothing to the quantity. For example,
                                    // 23:00 (acc 100, delta 5) before a 00:00 start and 01:00 (acc
                                    // 110, delta 10) give quantity 10 and accumulator 110.
                                    row.Quantity += hisitem.Delta;
                                }
                                if (row.EntityType == (int)IccEntityType.MeterDI || row.EntityType == (int)IccEntityType.VirtualMeter)
                                {
                                    // Later records overwrite earlier ones, so the row keeps the
                                    // accumulator of its last record in sorted order.
                                    row.QuantityAccumulator = hisitem.Accumulator;
                                }
                            }
                        }

                    }
                }

                //给qa填入具体的值
                int last_id = -1;
                // State of the current run of rows for one entity, reset whenever the entity id or
                // type changes.
                int last_type = -1;
                MeterAccData.AccDataRow last_row = null;
                // Fills the accumulators still unset, walking the table in insertion order. Rows
                // of one entity are contiguous and time-ordered, so each gap takes the value of
                // the previous row of the same entity. For a meter, -1, 120, -1, -1 becomes 0,
                // 120, 120, 120.
                foreach (var item in ds.AccData)
                {
                    if (item.EntityId != last_id || item.EntityType != last_type)
                    {
                        last_id = item.EntityId;
                        last_type = item.EntityType;
                        last_row = null;
                    }
                    if(item.QuantityAccumulator >= 0)
                    {
                        last_row = item;
                    }
                    else
                    {
                        // A first row with no earlier value gets 0, as does every gap in a
                        // collapsed section row.
                        if(last_row == null || (item.EntityType != (int)IccEntityType.VirtualMeter && item.EntityType != (int)IccEntityType.MeterDI))
                        {
                            item.QuantityAccumulator = 0;
                        }
                        else
                        {
                            item.QuantityAccumulator = last_row.QuantityAccumulator; 
                        }
                        last_row = item;
                    }
                }

                // The selected unit is looked up from the definition and falls back to the same
                // unit when it is unknown, which leaves the values unconverted.
                Unit kwh = CacheData.Cache.GetUnit(41);//kwh and qa always saved in kwh unit
                Unit selectedUnit = CacheData.Cache.GetUnit(rep.QuantityUnit);
                if (selectedUnit == null)
                {
                    selectedUnit = kwh;
                }
                // Only Quantity and QuantityAccumulator are converted. The values inside
                // Statistics stay as the history returned them.
                foreach (var item in ds.AccData)
                {
                    item.Quantity = UnitBL.Convert(kwh, selectedUnit, item.Quantity);
                    item.QuantityAccumulator = UnitBL.Convert(kwh, selectedUnit, item.QuantityAccumulator);
                }

                // Marks all added rows as unchanged, so the report sees the tables without pending
                // changes.
                ds.AcceptChanges();
                return ds;
            }
            // Reached only when the definition has no sections.
            return null;
        }

        /// <summary>
        /// Finds the period row that a record at dateTime belongs to, for the given entity id and
        /// type. It returns null when that entity has no row for the period.
        /// </summary>
        private MeterAccData.AccDataRow GetHistoryRecord(MeterAccData ds, int meterId, int entityType, DateTime dateTime, 
            ReportTimeReolution timeResolution, int customResolution)
        {
            // Records earlier than the requested start are moved to FirstTime, so they land in the
            // first period instead of a period that has no rows.
            if (dateTime < FirstTime)
            {
                dateTime = FirstTime;
            }
            // For example, with daily periods a record at 14:30 on a day is looked up at the start
            // of that day's period, as GetPeriodStartTime computes it.
            DateTime dt = GetPeriodStartTime(dateTime, timeResolution, customResolution);
            return ds.AccData.FindByEntityIdTimeEntityType(meterId, dt, entityType);
        }

        /// <summary>
        /// Adds the unit, grouping, localized labels and column layout flags the report layout
        /// reads. Each key is added with Add, so the dictionary must not already hold any of them.
        /// </summary>
        public async override Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (this.reportDef == null)
                return;

            // Numbers from the definition are passed through unchanged, and the quantity unit is
            // passed as its abbreviation, or an empty string when the unit is unknown.
            parameters.Add("QuantityDecimalPlaces", this.reportDef.QuantityDecimalPlaces);

            Unit u = CacheData.Cache.GetUnit(this.reportDef.QuantityUnit);
            if(u != null)
            {
                parameters.Add("QuantityUnit", u.Abbreviation);
            }
            else
            {
                parameters.Add("QuantityUnit", string.Empty);
            }

            // Both grouping values are passed on plus one.
            parameters.Add("ReportGroup1", this.reportDef.ReportGrouping + 1);
            parameters.Add("SecondaryGroup", this.reportDef.SecondaryGroup + 1);
            parameters.Add("TotalText", SYTAREX.Resources.SytarexDictionary.Reports_Total);
            // Reads the QuantityUnit entry added above, so this line must stay after it. The
            // column titles then carry the unit, for example "label [abbreviation]".
            parameters.Add("Quantity", string.Format("{0} [{1}]", SYTAREX.Resources.SytarexDictionary.Reports_MeterAcc_Quantity, parameters["QuantityUnit"]));
            parameters.Add("Acc", string.Format("{0} [{1}]", SYTAREX.Resources.SytarexDictionary.Reports_MeterAcc_QuantityAccumulator, parameters["QuantityUnit"]));
            parameters.Add("LocOpDomain", SYTAREX.Resources.SytarexDictionary.OperationalDomainDef_Header);
            parameters.Add("LocFieldUnit", SYTAREX.Resources.SytarexDictionary.FieldUnit);
            parameters.Add("LocMainLine", SYTAREX.Resources.SytarexDictionary.MainLine);
            parameters.Add("LocNoFieldUnit", SYTAREX.Resources.SytarexDictionary.NoFieldUnitAssignment);
            parameters.Add("LocNoOpDomain", SYTAREX.Resources.SytarexDictionary.NoDomainAssignment);
            parameters.Add("LocNoMainLine", SYTAREX.Resources.SytarexDictionary.NoMainLineAssignment);

            // The flag is true only when column 1 is displayed and column 2 is either not
            // displayed or comes after it. With columns 2, 1 it is false; with 1, 5, 2 it is true;
            // with column 1 missing it is false.
            bool showTotalOnItem = true;
            //arrange the two columns name and totals
            var index1 = this.reportDef.TablesDef[0].DisplayedColumns.IndexOf(1);
            var index2 = this.reportDef.TablesDef[0].DisplayedColumns.IndexOf(2);
            if(index1 < 0)
            {
                showTotalOnItem = false;
            }
            else
            {
                if (index2 >= 0 && index1 > index2)
                {
                    showTotalOnItem = false;
                }
            }
            parameters.Add("ShowTotalOnItemColumn", showTotalOnItem);
        }
    }
}
