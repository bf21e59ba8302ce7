/*
 * Builds the WD request report: it gathers requests and lookup data, shapes them into two related
 * tables and hands them to the report renderer. A report definition comes either from XML in a
 * stored ReportDefinition or as an already built WDRequestReportDef. RunReport reads the request
 * list and lookup lists from one WDRequestSAL and turns each valve into a Valve row by walking its
 * chain of owners up to a water association. Each request then becomes a Request row under its
 * valve's row, with quantities, flow and depth converted to display units. FillExtraParameters
 * adds depth formatting, grouping levels and the total label as report parameters.
 */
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
    public class ManageWDRequestReport : ManageReport
    {
        /// <summary>
        /// Definition that drives both the data query and the grouping parameters;
        /// FillExtraParameters adds nothing while it is null.
        /// </summary>
        private WDRequestReportDef reportDef;

        /// <summary>
        /// Takes the report name and description from the stored definition and builds the typed
        /// definition from its XML.
        /// </summary>
        public ManageWDRequestReport(ReportDefinition rd)
            : base(rd.Name, "WDRequestReport.WDRequestReport", rd.Description)
        {
            WDRequestReportDef wDRequestReportDef = this.GetReportDefinition(rd);
            this.reportDef = wDRequestReportDef;
        }

        /// <summary>
        /// Used when the caller already holds a typed definition, so name and description start
        /// empty.
        /// </summary>
        public ManageWDRequestReport(WDRequestReportDef rd)
            : base(string.Empty, "WDRequestReport.WDRequestReport", "")
        {
            this.reportDef = rd;
        }

        private Dictionary<int, EventType> eventTypes { get; set; }

        private WDRequestReportDef GetReportDefinition(ReportDefinition rd)
        {
            // Relies on rd.Definition holding XML that matches WDRequestReportDef.
            return XmlHelper.DeserializeFromXML<WDRequestReportDef>(rd.Definition);
        }

        public override async Task RunReport(CancellationToken cts)
        {
            base.StoreCurrentLang();
            this.ReportName = SytarexDictionary.Reports_WDRequestReport;
            await base.PrepareReport(this.reportDef);
            this.reportDef.TablesDef[0].DisplayedColumns.Contains(10);
            Reports.WDRequestReport.WDRequestData requestsDataset = new Reports.WDRequestReport.WDRequestData();
            WDRequestSAL wdRequestSAL = new WDRequestSAL();
            // Fetches requests for the user, consumer points and valve in the definition, limited
            // to the FirstTime to LastTime window; the same call also fills the SAL's lookup lists
            // that are used below.
            List<WDRequest> requests = await wdRequestSAL.GetRequest(reportDef.User, 0, reportDef.ConsumerPoints, reportDef.Valve, true, new DateTime?(this.FirstTime), new DateTime?(this.LastTime), null, null);
            base.RestoreCurrentLang();
            // Cancellation is checked only here, so a cancelled run returns without setting any
            // data source.
            if (cts.IsCancellationRequested)
                return;
            // ToDictionary throws on a duplicate Id, so each lookup list must have unique Ids.
            Dictionary<int, WDConsumerPointLookupData> consumerPointDic = wdRequestSAL.ConsumerPoints.ToDictionary<WDConsumerPointLookupData, int, WDConsumerPointLookupData>(cp => cp.Id, cp => cp);
            Dictionary<int, WDLookupData> distNodeDic = wdRequestSAL.DistributionNodes.ToDictionary<WDLookupData, int, WDLookupData>(dn => dn.Id, dn => dn);
            Dictionary<int, WDLookupData> waterSourceDic = wdRequestSAL.WaterSources.ToDictionary<WDLookupData, int, WDLookupData>(ws => ws.Id, ws => ws);
            Dictionary<int, WDWaterAssocLookupData> waterAssocDic = wdRequestSAL.WaterAssocs.ToDictionary<WDWaterAssocLookupData, int, WDWaterAssocLookupData>(wa => wa.Id, wa => wa);
            Dictionary<int, DigitalOutputLookupData> valveDic = wdRequestSAL.Valves.ToDictionary<DigitalOutputLookupData, int, DigitalOutputLookupData>(v => v.Id, v => v);
            List<int> mainLineIds = wdRequestSAL.Valves.Select<DigitalOutputLookupData, int>(v => v.OwnerId).Distinct<int>().ToList<int>();
            Dictionary<int, List<DigitalOutputLookupData>> mlValvesDic = mainLineIds.ToDictionary<int, int, List<DigitalOutputLookupData>>(ml => ml, ml => new List<DigitalOutputLookupData>());
            Dictionary<int, LookupData> cropTypeDic = (await new CropTypeSAL().GetLookup()).ToDictionary<LookupData, int, LookupData>(ct => ct.Id, ct => ct);
            // Key 0 maps to an empty crop type so that valves with CropType 0 still resolve; this
            // Add throws if the lookup already holds Id 0.
            cropTypeDic.Add(0, new LookupData());
            Project project = ProjectBL.GetProject();
            int depth_unit_id = project.DepthUnit;
            int depthDecimalPlaces = project.DepthDecimalPlaces;
            foreach (DigitalOutputLookupData valve in wdRequestSAL.Valves)
            {
                if (mlValvesDic.ContainsKey(valve.OwnerId))
                    mlValvesDic[valve.OwnerId].Add(valve);
            }
            // Keys on main line id, so two consumer points on the same main line would throw here.
            Dictionary<int, int> mainLineConsumerPointDic = wdRequestSAL.ConsumerPoints.ToDictionary<WDConsumerPointLookupData, int, int>(cp => cp.MainLineId, cp => cp.Id);
            Dictionary<int, int> valveWaterAssocDic = new Dictionary<int, int>();
            foreach (DigitalOutputLookupData valve in wdRequestSAL.Valves)
            {
                // Walks valve, main line, consumer point, distribution node, water source and
                // water association through OwnerId links; any missing link throws
                // KeyNotFoundException and stops the whole report.
                WDConsumerPointLookupData consumerPointLookupData = consumerPointDic[mainLineConsumerPointDic[valve.OwnerId]];
                WDLookupData distNode = distNodeDic[consumerPointLookupData.OwnerId];
                WDLookupData waterSource = waterSourceDic[distNode.OwnerId];
                WDWaterAssocLookupData waterAssocLookupData = waterAssocDic[waterSource.OwnerId];
                LookupData cropType = cropTypeDic[valve.CropType];
                // Stores each valve's association so the request loop can find its units without
                // walking the chain again; a repeated valve Id throws.
                valveWaterAssocDic.Add(valve.Id, waterAssocLookupData.Id);
                requestsDataset.Valve.AddValveRow(valve.Id, valve.Name, valve.Description, consumerPointLookupData.Name, distNode.Name, waterSource.Name, waterAssocLookupData.Name, valve.GroundArea, cropType.Name, CacheData.Cache.GetUnit(waterAssocLookupData.WaterVolumeUnit).Abbreviation, (short)waterAssocLookupData.WaterVolumeDecimalDigits, CacheData.Cache.GetUnit(waterAssocLookupData.FlowUnit).Abbreviation, waterAssocLookupData.FlowDecimalDigits);
            }
            // Indexes Valve rows by valve Id so each request row can be attached to its parent
            // row.
            Dictionary<int, Reports.WDRequestReport.WDRequestData.ValveRow> valveRowDic = requestsDataset.Valve.ToDictionary<Reports.WDRequestReport.WDRequestData.ValveRow, int, Reports.WDRequestReport.WDRequestData.ValveRow>(v => v.Id, v => v);
            foreach (WDRequest request in requests)
            {
                string statusForDisplay = WDRequestBL.GetRequestStatusText(request);
                // A request on a valve that is not in the Valves list throws here.
                WDWaterAssocLookupData waterAssocLookupData = waterAssocDic[valveWaterAssocDic[request.DOValveId]];
                // Quantities arrive in litres, flow in cubic metres per hour and depth in
                // millimetres; each is converted to the unit set on the valve's association or,
                // for depth, on the project.
                double quantity = UnitBL.Convert(Unit.Units.Liter, (Unit.Units)waterAssocLookupData.WaterVolumeUnit, request.Quantity);
                double remainingQuantity = UnitBL.Convert(Unit.Units.Liter, (Unit.Units)waterAssocLookupData.WaterVolumeUnit, request.RemainingQuantity);
                double actualQuantity = UnitBL.Convert(Unit.Units.Liter, (Unit.Units)waterAssocLookupData.WaterVolumeUnit, request.ActualQuantity);
                double flowLong = UnitBL.Convert(Unit.Units.CubicMeterPerHour, (Unit.Units)waterAssocLookupData.FlowUnit, request.ActualFlow);
                double longDepth = UnitBL.Convert(Unit.Units.Milimeter, (Unit.Units)depth_unit_id, request.Depth);
                // Times are shifted from UTC to local time, and the trailing empty strings and
                // zeros fill the remaining columns of the row with blanks.
                requestsDataset.Request.AddRequestRow(valveRowDic[request.DOValveId], Utilities.FromUTC(request.ActualStartTime), Utilities.FromUTC(request.ActualEndTime), longDepth, quantity, request.Duration, statusForDisplay, remainingQuantity, actualQuantity, flowLong, Utilities.FromUTC(request.Start), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0.0, string.Empty, 0, string.Empty, 0);
            }
            // These names must match the data source names the report layout expects.
            this.SetDataSource("Requests", requestsDataset.Request);
            this.SetDataSource("Valves", requestsDataset.Valve);
        }

        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (this.reportDef == null)
                return;
            Project project = ProjectBL.GetProject();
            parameters.Add("DepthDecimalPlaces", project.DepthDecimalPlaces);
            SYTAREX.Domain.Unit depthUnit = CacheData.Cache.GetUnit(project.DepthUnit);
            // An unknown depth unit yields an empty abbreviation instead of leaving the parameter
            // out.
            if (depthUnit != null)
                parameters.Add("DepthUnit", depthUnit.Abbreviation);
            else
                parameters.Add("DepthUnit", string.Empty);
            WDRequestReportDef wdRequestReportDef = this.reportDef;
            // Adds one to the grouping values, so a stored ReportGrouping of 0 is passed as 1.
            parameters.Add("ReportGroup1", wdRequestReportDef.ReportGrouping + 1);
            parameters.Add("SecondaryGroup", wdRequestReportDef.SecondaryGroup + 1);
            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }
}
