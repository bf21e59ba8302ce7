/*
 * Builds the data set behind the main line installation report. It expands each report section
 * into a set of main lines and works out which controllers drive each line's meter and valves. It
 * then writes one Data row per main line, listing those controllers. RunReport first fills
 * instance dictionaries with id placeholders, then batch-fetches the objects behind them and adds
 * FieldUnits and Controllers rows, and finally calls AddMainLine once per main line and
 * controller. AddMainLine depends on that order, because it reads the dictionaries and table rows
 * that RunReport has already filled. StoreCurrentLang runs once at the start, and
 * RestoreCurrentLang runs after each awaited lookup or fetch.
 */
namespace SYTAREX.Application.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using SYTAREX.Application.Reports.Reports;
    using SYTAREX.Application.Reports.Reports.MainLineInstallationReport;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.Resources;
    using SYTAREX.Service.Interfaces;
    using SYTAREX.Service.Interfaces.DataEntities;
    using SYTAREX.Service.Interfaces.ReportDef;
    using static SYTAREX.Service.Interfaces.ReportDef.MainLineInstallationReportDef;

    public class ManageMainLineInstallationReport : ManageReport
    {
        /// <summary>
        /// Holds the definition, deserialized or passed in by the constructors. RunReport and
        /// FillExtraParameters both read it, and FillExtraParameters adds nothing when it is null.
        /// </summary>
        private MainLineInstallationReportDef reportDef;
        /// <summary>
        /// Controller maps keyed by id. RunReport first adds each id with a null value so the keys
        /// can be passed to one GetByIds call per controller kind. It then replaces the values with
        /// the fetched objects, which AddMainLine reads for fallback coordinates. Because they are
        /// instance fields and are never cleared, ids from an earlier RunReport on the same object
        /// stay in them.
        /// </summary>
        private Dictionary<int, FieldUnit> fieldUnitsMap = new Dictionary<int, FieldUnit>();
        private Dictionary<int, Scorpio> scorpiosMap = new Dictionary<int, Scorpio>();
        private Dictionary<int, Piccolo> piccolosMap = new Dictionary<int, Piccolo>();
        private Dictionary<int, IRRInetMSlave> slavesMap = new Dictionary<int, IRRInetMSlave>();
        /// <summary>
        /// Digital output lookups merged from every MainLineSAL call, keyed by output id, with the
        /// first entry for an id kept. They route valves to controllers in RunReport and count
        /// valves per controller in AddMainLine.
        /// </summary>
        private Dictionary<int, DigitalOutputLookupData> mapValves = new Dictionary<int, DigitalOutputLookupData>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageMainLineInstallationReport" /> class.
        /// </summary>
        /// <param name="rd">The rd.</param>
        public ManageMainLineInstallationReport(ReportDefinition rd)
            : base(rd.Name, "MainLineInstallationReport.MainLineInstallationReport", rd.Description)
        {
            // Both constructors set this flag and pass the same report template path to the base
            // class; they differ only in where the definition comes from.
            this.NoTimeParameters = true;
            // The definition arrives as XML in rd.Definition and is deserialized before the
            // instance is used.
            var def = this.GetReportDefinition(rd);
            this.reportDef = def;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageMainLineInstallationReport" /> class.
        /// </summary>
        /// <param name="rd">The rd.</param>
        public ManageMainLineInstallationReport(MainLineInstallationReportDef rd)
            : base(string.Empty, "MainLineInstallationReport.MainLineInstallationReport", string.Empty)
        {
            // This overload takes a definition that is already built and leaves the base name and
            // description empty.
            this.NoTimeParameters = true;
            this.reportDef = rd;
        }

        /// <summary>
        /// Gets the report definition.
        /// </summary>
        /// <param name="rd">The rd.</param>
        /// <returns>A MainLineInstallationReportDef.</returns>
        private MainLineInstallationReportDef GetReportDefinition(ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<MainLineInstallationReportDef>(rd.Definition);
        }

        /// <summary>
        /// Runs the report
        /// </summary>
        /// <param name="cts">cancellation token</param>
        /// <returns>
        /// returns a task
        /// </returns>
        public override async Task RunReport(CancellationToken cts)
        {
            // The current language is saved before any service await, so RestoreCurrentLang can
            // reapply it after each one. ReportName is then read from the resource dictionary.
            this.StoreCurrentLang();
            this.ReportName = SytarexDictionary.Reports_MainLineInstallationReport;
            await this.PrepareReport(this.reportDef);
            // With no sections, nothing is gathered and no data source is set. SectionItems is
            // iterated only inside this branch.
            if (this.reportDef.Sections != null && this.reportDef.Sections.Count > 0)
            {
                // sectionItemsMap collects, per section id, the items that stand for main lines.
                // mapItemByContent records which ids each section already holds, so a main line is
                // not listed twice for one section. Its int values are always 0 and only the keys
                // matter.
                Dictionary<int, List<SectionItem>> sectionItemsMap = new Dictionary<int, List<SectionItem>>();
                Dictionary<int, Dictionary<int, int>> mapItemByContent = new Dictionary<int, Dictionary<int, int>>();
                // Merges meter lookups from every main line fetch, keyed by meter id; the first
                // entry for an id is kept.
                Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> mapMeters = new Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>();
                foreach (SectionItem si in this.reportDef.SectionItems)
                {
                    if (!sectionItemsMap.ContainsKey(si.SectionId))
                    {
                        sectionItemsMap.Add(si.SectionId, new List<SectionItem>());
                    }

                    sectionItemsMap[si.SectionId].Add(si);

                    if (!mapItemByContent.ContainsKey(si.SectionId))
                    {
                        mapItemByContent.Add(si.SectionId, new Dictionary<int, int>());
                    }

                    // Dictionary.Add throws ArgumentException when the same item id appears twice
                    // in one section, so such a definition stops the report at this point.
                    mapItemByContent[si.SectionId].Add(si.Id, 0);
                }

                // groupsMap holds domain ids from Domain sections with null values until the
                // domain lookup after the section loop fills them. mainLinesMap is the set of main
                // lines the report covers; a null value means the id is known only from a section
                // item and still needs fetching.
                Dictionary<int, LookupData> groupsMap = new Dictionary<int, LookupData>();
                Dictionary<int, SYTAREX.Domain.MainLine> mainLinesMap = new Dictionary<int, SYTAREX.Domain.MainLine>();
                MainLineSAL mainLineSAL = new MainLineSAL();
                // One MainLineSAL instance serves every section. Its DOsLookup and Meter_Lookup
                // are merged after each section's call and again after the GetByIds call.
                mainLineSAL.ForceServer = true;
                mainLineSAL.CT = cts;
                foreach (MainLineInstallationReportSection section in this.reportDef.Sections)
                {
                    // Sections without items still get empty entries here, so the indexing into
                    // both maps later in this iteration cannot throw KeyNotFoundException.
                    if (!sectionItemsMap.ContainsKey(section.Id))
                    {
                        sectionItemsMap.Add(section.Id, new List<SectionItem>());
                    }

                    if (!mapItemByContent.ContainsKey(section.Id))
                    {
                        mapItemByContent.Add(section.Id, new Dictionary<int, int>());
                    }

                    List<MainLine> res = new List<MainLine>();
                    // ContentType picks how the section's main lines are found. Any value other
                    // than the three handled leaves res empty, and the section adds nothing.
                    switch ((IccEntityType)section.ContentType)
                    {
                        // FieldUnit section: every main line returned for the field unit in
                        // ContentId joins the report.
                        case IccEntityType.FieldUnit:
                            res = await mainLineSAL.GetFromFieldUnit(section.ContentId, true, false);
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested)
                            {
                                // On cancellation the method returns before any data source is
                                // set, so the report gets no tables.
                                return;
                            }

                            break;
                        // MainLine section: nothing is fetched here. Each of the section's items
                        // typed MainLine is put in mainLinesMap as a null placeholder for the
                        // batch fetch after the loop, and ids already present are skipped.
                        case IccEntityType.MainLine:
                            for (int j = 0; j < this.reportDef.SectionItems.Count; j++)
                            {
                                if (section.Id == this.reportDef.SectionItems[j].SectionId)
                                {
                                    sectionItemsMap[section.Id].Add(this.reportDef.SectionItems[j]);
                                }
                            }

                            foreach (SectionItem item in sectionItemsMap[section.Id])
                            {
                                if (item.ItemType == (int)IccEntityType.MainLine
                                && !mainLinesMap.ContainsKey(item.Id))
                                {
                                    mainLinesMap.Add(item.Id, null);
                                }
                            }

                            break;
                        // Domain section: main lines come from the domain in ContentId, and the
                        // domain id is also recorded in groupsMap.
                        case IccEntityType.Domain:
                            res = await mainLineSAL.GetFromDomain(section.ContentId, true, false);
                            this.RestoreCurrentLang();
                            if (cts.IsCancellationRequested)
                            {
                                return;
                            }

                            if (!groupsMap.ContainsKey(section.ContentId))
                            {
                                groupsMap.Add(section.ContentId, null);
                            }

                            break;
                    }

                    // Each fetched main line is stored once across all sections, keyed by id. A
                    // line already present, even as a null placeholder, is not replaced. For the
                    // current section, a synthetic SectionItem is appended only when the id is not
                    // yet in that section's mapItemByContent.
                    if (res != null && res.Count > 0)
                    {
                        foreach (MainLine ml in res)
                        {
                            if (!mainLinesMap.ContainsKey(ml.Id))
                            {
                                mainLinesMap.Add(ml.Id, ml);
                            }

                            if (!mapItemByContent[section.Id].ContainsKey(ml.Id))
                            {
                                mapItemByContent[section.Id].Add(ml.Id, 0);
                                sectionItemsMap[section.Id].Add(new SectionItem()
                                {
                                    Id = ml.Id,
                                    ItemType = (int)IccEntityType.MainLine,
                                    SectionId = section.Id
                                });
                            }
                        }
                    }

                    // Valve and meter lookups from this call are merged by id; ids already present
                    // keep their earlier entry.
                    if (mainLineSAL.DOsLookup != null)
                    {
                        foreach (DigitalOutputLookupData dodata in mainLineSAL.DOsLookup)
                        {
                            if (!this.mapValves.ContainsKey(dodata.Id))
                            {
                                this.mapValves.Add(dodata.Id, dodata);
                            }
                        }
                    }

                    if (mainLineSAL.Meter_Lookup != null)
                    {
                        foreach (var m in mainLineSAL.Meter_Lookup)
                        {
                            if (!mapMeters.ContainsKey(m.Id))
                            {
                                mapMeters.Add(m.Id, m);
                            }
                        }
                    }
                }

                // The domain lookup runs only when at least one Domain section exists. Lookup
                // entries whose id was not recorded are ignored.
                if (groupsMap.Count > 0)
                {
                    DomainSAL groupSAL = new DomainSAL();
                    groupSAL.ForceServer = true;
                    groupSAL.CT = cts;
                    var glook = await groupSAL.GetLookup();
                    this.RestoreCurrentLang();
                    if (cts.IsCancellationRequested)
                    {
                        return;
                    }

                    foreach (var item in glook)
                    {
                        if (groupsMap.ContainsKey(item.Id))
                        {
                            groupsMap[item.Id] = item;
                        }
                    }
                }

                // Ids still mapped to null are main lines known only from MainLine section items.
                // They are fetched together in a single GetByIds call.
                List<int> mainLineIdsNotFound = new List<int>();
                foreach (int mlId in mainLinesMap.Keys)
                {
                    if (mainLinesMap[mlId] == null)
                    {
                        mainLineIdsNotFound.Add(mlId);
                    }
                }

                if (mainLineIdsNotFound.Count > 0)
                {
                    // Ids that GetByIds does not return keep a null value and are skipped by every
                    // later loop. The lookups are then merged again by the same first-entry-wins
                    // rule.
                    var mainLines = await mainLineSAL.GetByIds(mainLineIdsNotFound, true, false);
                    this.RestoreCurrentLang();
                    foreach (var item in mainLines)
                    {
                        mainLinesMap[item.Id] = item;
                    }

                    if (mainLineSAL.DOsLookup != null)
                    {
                        foreach (DigitalOutputLookupData dodata in mainLineSAL.DOsLookup)
                        {
                            if (!this.mapValves.ContainsKey(dodata.Id))
                            {
                                this.mapValves.Add(dodata.Id, dodata);
                            }
                        }
                    }

                    if (mainLineSAL.Meter_Lookup != null)
                    {
                        foreach (var m in mainLineSAL.Meter_Lookup)
                        {
                            if (!mapMeters.ContainsKey(m.Id))
                            {
                                mapMeters.Add(m.Id, m);
                            }
                        }
                    }
                }

                // Second pass: for each resolved main line, this records its field unit and the
                // module ids of the controllers behind its meter, main valve and extra valves,
                // each as a null placeholder.
                foreach (int mlId in mainLinesMap.Keys)
                {
                    var ml = mainLinesMap[mlId];
                    if (ml != null)
                    {
                        // Every main line's field unit is recorded whatever its meter or valves
                        // use. That is why IRIS, HADA and HornbillET connections need no map of
                        // their own below.
                        int fieldUnitId = ml.FieldUnitId;
                        if (!this.fieldUnitsMap.ContainsKey(fieldUnitId))
                        {
                            this.fieldUnitsMap.Add(fieldUnitId, null);
                        }

                        // Only a meter whose MeterType is MeterDI and whose lookup is known
                        // contributes a controller. For example, MeterID 7 with a Scorpio lookup
                        // on ModuleId 12 adds 12 to scorpiosMap.
                        if (ml.MeterID > 0 && ml.MeterType == (int)IccEntityType.MeterDI && mapMeters.ContainsKey(ml.MeterID))
                        {
                            var lkp = mapMeters[ml.MeterID];
                            // Each branch tests the connection type together with ContainsKey. A
                            // module already in its own map fails its branch, and the other
                            // branches fail on type, so nothing is added twice.
                            if (lkp.PhysicalConnectionType == IOPhysicalConnectionType.IRRInetM
                            && !this.slavesMap.ContainsKey(lkp.ModuleId))
                            {
                                this.slavesMap.Add(lkp.ModuleId, null);
                            }
                            else if (lkp.PhysicalConnectionType == IOPhysicalConnectionType.Scorpio
                            && !this.scorpiosMap.ContainsKey(lkp.ModuleId))
                            {
                                this.scorpiosMap.Add(lkp.ModuleId, null);
                            }
                            else if (lkp.PhysicalConnectionType == IOPhysicalConnectionType.Piccolo
                            && !this.piccolosMap.ContainsKey(lkp.ModuleId))
                            {
                                this.piccolosMap.Add(lkp.ModuleId, null);
                            }
                        }

                        // The main valve and each entry in MainLineValves are routed the same way,
                        // by the connection type of their digital output lookup.
                        if (ml.MainValve > 0 && this.mapValves.ContainsKey(ml.MainValve))
                        {
                            var lkpv = this.mapValves[ml.MainValve];
                            if (lkpv.PhysicalConnectionType == IOPhysicalConnectionType.IRRInetM
                            && !this.slavesMap.ContainsKey(lkpv.ModuleId))
                            {
                                this.slavesMap.Add(lkpv.ModuleId, null);
                            }
                            else if (lkpv.PhysicalConnectionType == IOPhysicalConnectionType.Scorpio
                            && !this.scorpiosMap.ContainsKey(lkpv.ModuleId))
                            {
                                this.scorpiosMap.Add(lkpv.ModuleId, null);
                            }
                            else if (lkpv.PhysicalConnectionType == IOPhysicalConnectionType.Piccolo
                            && !this.piccolosMap.ContainsKey(lkpv.ModuleId))
                            {
                                this.piccolosMap.Add(lkpv.ModuleId, null);
                            }
                        }

                        if (ml.MainLineValves != null)
                        {
                            foreach (MainLineValve valve in ml.MainLineValves)
                            {
                                if (valve.DOValveID > 0 && this.mapValves.ContainsKey(valve.DOValveID))
                                {
                                    var lkpv = this.mapValves[valve.DOValveID];
                                    if (lkpv.PhysicalConnectionType == IOPhysicalConnectionType.IRRInetM
                                    && !this.slavesMap.ContainsKey(lkpv.ModuleId))
                                    {
                                        this.slavesMap.Add(lkpv.ModuleId, null);
                                    }
                                    else if (lkpv.PhysicalConnectionType == IOPhysicalConnectionType.Scorpio
                                    && !this.scorpiosMap.ContainsKey(lkpv.ModuleId))
                                    {
                                        this.scorpiosMap.Add(lkpv.ModuleId, null);
                                    }
                                    else if (lkpv.PhysicalConnectionType == IOPhysicalConnectionType.Piccolo
                                    && !this.piccolosMap.ContainsKey(lkpv.ModuleId))
                                    {
                                        this.piccolosMap.Add(lkpv.ModuleId, null);
                                    }
                                }
                            }
                        }
                    }
                }

                // ds is filled in order: FieldUnits and Controllers rows first, then
                // EnergySources, then Data through AddMainLine, whose lookups need the earlier
                // tables.
                MainLineInstallationData ds = new MainLineInstallationData();
                if (this.fieldUnitsMap.Count > 0)
                {
                    // Field units are fetched in one call. Ids not returned stay null in
                    // fieldUnitsMap and get no rows.
                    var fieldUnits = await new FieldUnitSAL().GetByIds(this.fieldUnitsMap.Keys.ToList(), false, false);
                    this.RestoreCurrentLang();
                    if (fieldUnits != null)
                    {
                        foreach (var fu in fieldUnits)
                        {
                            this.fieldUnitsMap[fu.Id] = fu;
                            // A field unit gets both a FieldUnits row and a Controllers row typed
                            // IRIS, so in Controllers it is found by the pair (IRIS, field unit
                            // id).
                            ds.FieldUnits.AddFieldUnitsRow(fu.Id, fu.Name, fu.Description);
                            string installDate = string.Empty;
                            // An install date counts only when its year is strictly between 1990
                            // and 3000. A date in 2015 gives its short date string in the current
                            // culture, while a year of 1990 or a missing date gives an empty
                            // string. The same test applies to every controller kind below.
                            if (fu.InstallDate.HasValue)
                            {
                                if (fu.InstallDate.Value.Year > 1990 && fu.InstallDate.Value.Year < 3000)
                                {
                                    installDate = fu.InstallDate.Value.ToShortDateString();
                                }
                            }

                            ds.Controllers.AddControllersRow(
                                (int)IOPhysicalConnectionType.IRIS,
                                fu.Id,
                                fu.EnergySource,
                                installDate,
                                fu.InstallBy ?? string.Empty,
                                fu.Note ?? string.Empty,
                                fu.Name ?? string.Empty,
                                fu.Address,
                                IccDictionary.FieldUnit,
                                fu.CellNetwork ?? string.Empty,
                                fu.SimNumber ?? string.Empty);
                        }
                    }
                }

                // Scorpio, Piccolo and IRRInetM slave controllers are fetched and added the same
                // way, each keyed by its connection type. Scorpio and Piccolo rows get empty
                // strings for the last two columns, which field units and slaves fill from
                // CellNetwork and SimNumber.
                if (this.scorpiosMap.Count > 0)
                {
                    var scorpios = await new ScorpioSAL().GetByIds(this.scorpiosMap.Keys.ToList(), false, false, false);
                    this.RestoreCurrentLang();
                    if (scorpios != null)
                    {
                        foreach (var s in scorpios)
                        {
                            this.scorpiosMap[s.Id] = s;
                            string installDate = string.Empty;
                            if (s.InstallDate.HasValue)
                            {
                                if (s.InstallDate.Value.Year > 1990 && s.InstallDate.Value.Year < 3000)
                                {
                                    installDate = s.InstallDate.Value.ToShortDateString();
                                }
                            }

                            ds.Controllers.AddControllersRow(
                                (int)IOPhysicalConnectionType.Scorpio,
                                s.Id,
                                s.EnergySource,
                                installDate,
                                s.InstallBy ?? string.Empty,
                                s.Note ?? string.Empty,
                                s.Name ?? string.Empty,
                                s.Address,
                                IccDictionary.Scorpio,
                                string.Empty,
                                string.Empty);
                        }
                    }
                }

                if (this.piccolosMap.Count > 0)
                {
                    var picos = await new PiccoloSAL().GetByIds(this.piccolosMap.Keys.ToList(), false, false, false);
                    this.RestoreCurrentLang();
                    if (picos != null)
                    {
                        foreach (var p in picos)
                        {
                            this.piccolosMap[p.Id] = p;
                            string installDate = string.Empty;
                            if (p.InstallDate.HasValue)
                            {
                                if (p.InstallDate.Value.Year > 1990 && p.InstallDate.Value.Year < 3000)
                                {
                                    installDate = p.InstallDate.Value.ToShortDateString();
                                }
                            }

                            ds.Controllers.AddControllersRow(
                                (int)IOPhysicalConnectionType.Piccolo,
                                p.Id,
                                p.EnergySource,
                                installDate,
                                p.InstallBy ?? string.Empty,
                                p.Note ?? string.Empty,
                                p.Name ?? string.Empty,
                                p.Address,
                                IccDictionary.PiccoloXR,
                                string.Empty,
                                string.Empty);
                        }
                    }
                }

                if (this.slavesMap.Count > 0)
                {
                    var slaves = await new IRRInetMSlaveSAL().GetByIds(this.slavesMap.Keys.ToList(), false, false, false);
                    this.RestoreCurrentLang();
                    if (slaves != null)
                    {
                        foreach (var sl in slaves)
                        {
                            this.slavesMap[sl.Id] = sl;
                            string installDate = string.Empty;
                            if (sl.InstallDate.HasValue)
                            {
                                if (sl.InstallDate.Value.Year > 1990 && sl.InstallDate.Value.Year < 3000)
                                {
                                    installDate = sl.InstallDate.Value.ToShortDateString();
                                }
                            }

                            ds.Controllers.AddControllersRow(
                                (int)IOPhysicalConnectionType.IRRInetM,
                                sl.Id,
                                sl.EnergySource,
                                installDate,
                                sl.InstallBy ?? string.Empty,
                                sl.Note ?? string.Empty,
                                sl.Name ?? string.Empty,
                                sl.Address,
                                IccDictionary.IODef_IRRInetMSlave,
                                sl.CellNetwork ?? string.Empty,
                                sl.SimNumber ?? string.Empty);
                        }
                    }
                }

                // Energy source ids 0 to 5 are the only ones defined. AddMainLine looks up each
                // controller's EnergySourceId here and skips the controller when the id has no
                // row.
                ds.EnergySources.AddEnergySourcesRow(0, IccDictionary.EnergySource_Unknown);
                ds.EnergySources.AddEnergySourcesRow(1, IccDictionary.EnergySource_MainOutlet);
                ds.EnergySources.AddEnergySourcesRow(2, IccDictionary.EnergySource_SolarPanel);
                ds.EnergySources.AddEnergySourcesRow(3, IccDictionary.EnergySource_Lamppost);
                ds.EnergySources.AddEnergySourcesRow(4, IccDictionary.EnergySource_Battery);
                ds.EnergySources.AddEnergySourcesRow(5, IccDictionary.EnergySource_Other);
                // Third pass: each main line is attached to every distinct controller that drives
                // its meter or its valves.
                foreach (var mainLine in mainLinesMap.Values)
                {
                    if (mainLine != null)
                    {
                        // mapControllers is created anew for each main line and keyed by
                        // controller kind. As a result, AddMainLine runs at most once per main
                        // line and controller, even when the meter and several valves share it.
                        Dictionary<IccEntityType, Dictionary<int, bool>> mapControllers = new Dictionary<IccEntityType, Dictionary<int, bool>>();
                        mapControllers.Add(IccEntityType.FieldUnit, new Dictionary<int, bool>());
                        mapControllers.Add(IccEntityType.Scorpio, new Dictionary<int, bool>());
                        mapControllers.Add(IccEntityType.PiccoloXR, new Dictionary<int, bool>());
                        mapControllers.Add(IccEntityType.IRRInetMSlave, new Dictionary<int, bool>());

                        if (mainLine.MeterType == (int)IccEntityType.MeterDI
                        && mainLine.MeterID > 0 && mapMeters.ContainsKey(mainLine.MeterID)
                        && mapMeters[mainLine.MeterID] != null)
                        {
                            var lkp = mapMeters[mainLine.MeterID];
                            // IRIS, HADA and HornbillET connections all resolve to the main line's
                            // field unit rather than to the module id, and are looked up as an
                            // IRIS controller row.
                            if (lkp.PhysicalConnectionType == IOPhysicalConnectionType.IRIS
                            || lkp.PhysicalConnectionType == IOPhysicalConnectionType.HADA
                            || lkp.PhysicalConnectionType == IOPhysicalConnectionType.HornbillET)
                            {
                                if (!mapControllers[IccEntityType.FieldUnit].ContainsKey(mainLine.FieldUnitId))
                                {
                                    mapControllers[IccEntityType.FieldUnit].Add(mainLine.FieldUnitId, true);
                                    // FindByControllerTypeControllerId returns null when that
                                    // controller was never fetched, and AddMainLine then writes
                                    // nothing.
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.IRIS, mainLine.FieldUnitId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                            else if (lkp.PhysicalConnectionType == IOPhysicalConnectionType.Scorpio)
                            {
                                if (!mapControllers[IccEntityType.Scorpio].ContainsKey(lkp.ModuleId))
                                {
                                    mapControllers[IccEntityType.Scorpio].Add(lkp.ModuleId, true);
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.Scorpio, lkp.ModuleId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                            else if (lkp.PhysicalConnectionType == IOPhysicalConnectionType.Piccolo)
                            {
                                if (!mapControllers[IccEntityType.PiccoloXR].ContainsKey(lkp.ModuleId))
                                {
                                    mapControllers[IccEntityType.PiccoloXR].Add(lkp.ModuleId, true);
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.Piccolo, lkp.ModuleId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                            else if (lkp.PhysicalConnectionType == IOPhysicalConnectionType.IRRInetM)
                            {
                                if (!mapControllers[IccEntityType.IRRInetMSlave].ContainsKey(lkp.ModuleId))
                                {
                                    mapControllers[IccEntityType.IRRInetMSlave].Add(lkp.ModuleId, true);
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.IRRInetM, lkp.ModuleId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                        }

                        // lstValves holds the main valve first and then the extra valves, each
                        // only when it has a lookup entry. A valve on a controller already handled
                        // for the meter is skipped through mapControllers.
                        List<DigitalOutputLookupData> lstValves = new List<DigitalOutputLookupData>();
                        if (mainLine.MainValve > 0 && this.mapValves.ContainsKey(mainLine.MainValve)
                        && this.mapValves[mainLine.MainValve] != null)
                        {
                            lstValves.Add(this.mapValves[mainLine.MainValve]);
                        }

                        if (mainLine.MainLineValves != null)
                        {
                            foreach (MainLineValve valve in mainLine.MainLineValves)
                            {
                                if (valve.DOValveID > 0 && this.mapValves.ContainsKey(valve.DOValveID)
                                && this.mapValves[valve.DOValveID] != null)
                                {
                                    lstValves.Add(this.mapValves[valve.DOValveID]);
                                }
                            }
                        }

                        foreach (var valve in lstValves)
                        {
                            // Same routing as for the meter; IRIS, HADA and HornbillET valves map
                            // to the main line's field unit.
                            if (valve.PhysicalConnectionType == IOPhysicalConnectionType.IRIS
                            || valve.PhysicalConnectionType == IOPhysicalConnectionType.HADA
                            || valve.PhysicalConnectionType == IOPhysicalConnectionType.HornbillET)
                            {
                                if (!mapControllers[IccEntityType.FieldUnit].ContainsKey(mainLine.FieldUnitId))
                                {
                                    mapControllers[IccEntityType.FieldUnit].Add(mainLine.FieldUnitId, true);
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.IRIS, mainLine.FieldUnitId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                            else if (valve.PhysicalConnectionType == IOPhysicalConnectionType.Scorpio)
                            {
                                if (!mapControllers[IccEntityType.Scorpio].ContainsKey(valve.ModuleId))
                                {
                                    mapControllers[IccEntityType.Scorpio].Add(valve.ModuleId, true);
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.Scorpio, valve.ModuleId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                            else if (valve.PhysicalConnectionType == IOPhysicalConnectionType.Piccolo)
                            {
                                if (!mapControllers[IccEntityType.PiccoloXR].ContainsKey(valve.ModuleId))
                                {
                                    mapControllers[IccEntityType.PiccoloXR].Add(valve.ModuleId, true);
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.Piccolo, valve.ModuleId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                            else if (valve.PhysicalConnectionType == IOPhysicalConnectionType.IRRInetM)
                            {
                                if (!mapControllers[IccEntityType.IRRInetMSlave].ContainsKey(valve.ModuleId))
                                {
                                    mapControllers[IccEntityType.IRRInetMSlave].Add(valve.ModuleId, true);
                                    var cot = ds.Controllers.FindByControllerTypeControllerId((int)IOPhysicalConnectionType.IRRInetM, valve.ModuleId);
                                    this.AddMainLine(mainLine, ds, cot);
                                }
                            }
                        }
                    }
                }

                // AcceptChanges marks every added row as unchanged before the tables are handed to
                // the report.
                ds.AcceptChanges();
                // Only Data, FieldUnits and Controllers are bound to the report. EnergySources
                // serves only as a lookup while the rows are built.
                this.SetDataSource("Data", ds.Data);
                this.SetDataSource("FieldUnits", ds.FieldUnits);
                this.SetDataSource("Controllers", ds.Controllers);
            }
        }

        /// <summary>
        /// Adds or extends the Data row of one main line for one controller row. It needs the
        /// controller, the main line's FieldUnits row and the controller's energy source row, and
        /// it writes nothing if any of them is missing. The first call for a main line creates its
        /// row; later calls for other controllers append their details on new lines and add their
        /// valve count.
        /// </summary>
        private void AddMainLine(SYTAREX.Domain.MainLine ml, MainLineInstallationData ds, MainLineInstallationData.ControllersRow controller)
        {
            if (controller == null)
            {
                return;
            }

            // The field unit row is required even for Scorpio, Piccolo or slave controllers,
            // because it is passed into the new Data row.
            var fu = ds.FieldUnits.FindById(ml.FieldUnitId);
            if (fu == null)
            {
                return;
            }

            var source = ds.EnergySources.FindById(controller.EnergySourceId);
            if (source == null)
            {
                return;
            }

            double lat = 0;
            double lon = 0;
            int numValves = 0;
            int controllerId = controller.ControllerId;
            IOPhysicalConnectionType controllerPhType = (IOPhysicalConnectionType)controller.ControllerType;

            List<DigitalOutputLookupData> lstValves = new List<DigitalOutputLookupData>();
            // Extra valves count when DOValveID is nonzero and the main valve only when it is
            // positive; both need a lookup entry.
            foreach (var valve in ml.MainLineValves ?? Enumerable.Empty<MainLineValve>())
            {
                if (valve.DOValveID != 0 && this.mapValves.ContainsKey(valve.DOValveID)
                                        && this.mapValves[valve.DOValveID] != null)
                {
                    lstValves.Add(this.mapValves[valve.DOValveID]);
                }
            }

            if (ml.MainValve > 0 && this.mapValves.ContainsKey(ml.MainValve) && this.mapValves[ml.MainValve] != null)
            {
                lstValves.Add(this.mapValves[ml.MainValve]);
            }

            foreach (var item in lstValves)
            {
                // HADA and HornbillET valves count as IRIS, matching how field unit controllers
                // are stored. A valve counts when its mapped type equals the controller's type.
                // For IRIS, the main line's field unit must also be the controller; for other
                // types, the valve's module must be. Example: with a main valve on HADA, two extra
                // valves on Scorpio 12 and field unit 5, IRIS controller 5 gets 1 and Scorpio 12
                // gets 2.
                IOPhysicalConnectionType localPhType = item.PhysicalConnectionType;

                if (localPhType == IOPhysicalConnectionType.HADA)
                {
                    localPhType = IOPhysicalConnectionType.IRIS;
                }

                if (localPhType == IOPhysicalConnectionType.HornbillET)
                {
                    localPhType = IOPhysicalConnectionType.IRIS;
                }

                if (localPhType != controllerPhType)
                {
                    continue;
                }

                if (controllerPhType == IOPhysicalConnectionType.IRIS && ml.FieldUnitId == controllerId)
                {
                    numValves++;
                }
                else
                {
                    if (controllerPhType != IOPhysicalConnectionType.IRIS && item.ModuleId == controllerId)
                    {
                        numValves++;
                    }
                }
            }

            // The main line's own coordinates win when either one is nonzero. Only when both are 0
            // or null are the controller's coordinates used, read from the map of its kind. That
            // entry exists and is set, because Controllers rows were added only for fetched
            // objects.
            if ((ml.Latitude ?? 0) != 0 || (ml.Longitude ?? 0) != 0)
            {
                lat = ml.Latitude ?? 0;
                lon = ml.Longitude ?? 0;
            }
            else if (controller.ControllerType == (int)IOPhysicalConnectionType.IRIS)
            {
                // Field unit
                FieldUnit fieldUnit = this.fieldUnitsMap[controller.ControllerId];
                lat = fieldUnit.Latitude ?? 0;
                lon = fieldUnit.Longitude ?? 0;
            }
            else if (controller.ControllerType == (int)IOPhysicalConnectionType.Scorpio)
            {
                Scorpio scorpio = this.scorpiosMap[controller.ControllerId];
                lat = scorpio.Latitude ?? 0;
                lon = scorpio.Longitude ?? 0;
            }
            else if (controller.ControllerType == (int)IOPhysicalConnectionType.Piccolo)
            {
                Piccolo pic = this.piccolosMap[controller.ControllerId];
                lat = pic.Latitude ?? 0;
                lon = pic.Longitude ?? 0;
            }
            else if (controller.ControllerType == (int)IOPhysicalConnectionType.IRRInetM)
            {
                IRRInetMSlave slave = this.slavesMap[controller.ControllerId];
                lat = slave.Latitude ?? 0;
                lon = slave.Longitude ?? 0;
            }

            // Coordinates are rounded to six decimals; for example, 32.1234567 becomes 32.123457.
            lat = Math.Round(lat, 6);
            lon = Math.Round(lon, 6);

            // Data is keyed by main line id. The first controller for a line creates the row, and
            // later controllers for the same line land in the else branch.
            var row = ds.Data.FindByMainLineId(ml.Id);
            if (row == null)
            {
                // The new row takes its name and description from the main line and its install,
                // energy source, name, type and address values from the controller, plus the
                // FieldUnits and EnergySources rows.
                ds.Data.AddDataRow(
                    ml.Id,
                    controller.InstallDate,
                    controller.InstallBy,
                    source.Name,
                    ml.Name,
                    ml.Description,
                    controller.ControllerType,
                    controller.ControllerId,
                    lat,
                    lon,
                    numValves,
                    fu,
                    controller.Note,
                    source,
                    controller.Name,
                    controller.TypeName,
                    controller.Address.ToString());
            }
            else
            {
                // Later controllers are appended after a newline. A line with an IRIS and a
                // Scorpio controller therefore shows both install dates on two lines, and its
                // NumberOfValves is the sum of both counts. Controller type, controller id,
                // coordinates, name and description keep the first controller's values.
                row.InstallationDate += string.Format("\n{0}", controller.InstallDate);
                row.InstalledBy += string.Format("\n{0}", controller.InstallBy);
                row.NumberOfValves += numValves;
                row.ControllerNote += string.Format("\n{0}", controller.Note);
                row.EnergySource += string.Format("\n{0}", source.Name);
                row.ControllerName += string.Format("\n{0}", controller.Name);
                row.ControllerTypeName += string.Format("\n{0}", controller.TypeName);
                row.ControllerAddress += string.Format("\n{0}", controller.Address.ToString());
            }
        }

        /// <summary>
        /// Fills the parameters that are specific for this report.
        /// </summary>
        /// <param name="parameters">parameter list to be filled.</param>
        /// <returns>
        /// Returns a task
        /// </returns>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            // Without a definition, no parameters are added.
            if (this.reportDef == null)
            {
                return;
            }

            // Dictionary.Add throws on an existing key, so the dictionary passed in must not
            // already hold NoData, ReportGroup1 or ReportGroup2. NoData gets the localized
            // no-data-in-range text.
            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);

            int intGroup1 = 0;
            int intGroup2 = 0;
            // ReportGroup1 and ReportGroup2 are set to 0 both for -1 and for every other
            // ReportGrouping value.
            if (this.reportDef.ReportGrouping == -1)
            {
                intGroup1 = 0;
                intGroup2 = 0;
            }
            else
            {
                intGroup1 = 0;
                intGroup2 = 0;
            }

            parameters.Add("ReportGroup1", intGroup1);
            parameters.Add("ReportGroup2", intGroup2);
        }
    }
}
