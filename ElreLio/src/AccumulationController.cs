/*
 * Serves authenticated HTTP GET endpoints that report accumulated water and fertilizer amounts per
 * valve and per meter over a day range or a time range. Each action runs the same checks in the
 * same order: system license, then user login, then the accumulation permission. It then parses
 * the range, loads the elements from lookup services and asks history or report services for
 * accumulation rows. GetDaily sums raw history deltas per calendar day. Meters and Valves index
 * report rows by element and period start and emit one entry per hour or day, with zeros where no
 * row exists. Valves also adjusts fertilizer and water amounts for valves fed from a tank, using
 * the static helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using SYTAREX.Application;
using SYTAREX.Application.Reports;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using ElreLio.AppLogic;

namespace ElreLio
{
    /// <summary>
    /// All routes sit under api/accumulation and need an authorized caller. The license, login and
    /// permission checks inside each action run on top of this attribute.
    /// </summary>
    [RoutePrefix("api/accumulation")]
    [Authorize]
    public class AccumulationController : BaseApiController
    {
        #region Public API Methods

        /// <summary>
        /// Identity of one valve in GetDaily's Valves list, copied from the valve lookup entry.
        /// </summary>
        public class valve
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// One valve's totals for one calendar day in GetDaily. The constructor zeroes every
        /// amount, so a valve with no history that day is still reported, with zeros.
        /// </summary>
        public class AccData
        {
            public AccData(int valveId)
            {
                ValveId = valveId;
                WaterQuantity = 0;
                WaterTime = 0;
                Fert1Quantity = 0;
                Fert1Time = 0;
                Fert1Type = 0;
                Fert2Quantity = 0;
                Fert2Time = 0;
                Fert2Type = 0;
                Fert3Quantity = 0;
                Fert3Time = 0;
                Fert3Type = 0;
                Fert4Quantity = 0;
                Fert4Time = 0;
                Fert4Type = 0;
            }

            public int ValveId { get; set; }
            /// <summary>
            /// Quantities are sums of the history records' delta quantities and times are sums of
            /// their delta times, so units follow the history records.
            /// </summary>
            public double WaterQuantity { get; set; }
            public int WaterTime { get; set; }
            public double Fert1Quantity { get; set; }
            public int Fert1Time { get; set; }
            /// <summary>
            /// Each FertNType holds the AccessId of the fertilizer type of the last history record
            /// folded into this day, or 0 when that record's type is not positive or not known.
            /// </summary>
            public int Fert1Type { get; set; }
            public double Fert2Quantity { get; set; }
            public int Fert2Time { get; set; }
            public int Fert2Type { get; set; }
            public double Fert3Quantity { get; set; }
            public int Fert3Time { get; set; }
            public int Fert3Type { get; set; }
            public double Fert4Quantity { get; set; }
            public int Fert4Time { get; set; }
            public int Fert4Type { get; set; }
        }

        /// <summary>
        /// One meter's figures for one period in Meters. Volume takes the report row's Quantity and
        /// AccVolume its QuantityAccumulator; both stay 0 when the report has no row for that meter
        /// and period.
        /// </summary>
        public class MeterAccumulationData
        {
            public MeterAccumulationData(int meterId)
            {
                Id = meterId;
                Volume = 0;
                AccVolume = 0;
            }

            public int Id { get; set; }
            public double Volume { get; set; }
            public double AccVolume { get; set; }
        }

        /// <summary>
        /// One valve's figures for one period in Valves, built from the report row whose key is the
        /// valve and the period start, or left at zeros when no such row exists.
        /// </summary>
        public class ValveAccumulationData
        {
            public ValveAccumulationData(int valveId)
            {
                Id = valveId;
            }

            public int Id { get; set; }

            /// <summary>
            /// WaterVolume is the sum of the row's Statistics quantities. For a valve with a water
            /// tank sensor, it also includes the water the tank gave out around the period.
            /// </summary>
            public double WaterVolume { get; set; }
            public double AccWaterVolume { get; set; }
            public int WaterTime { get; set; }
            public int AccWaterTime { get; set; }

            /// <summary>
            /// Fert1 to Fert4 volume and time are sums over the row's Fert1Statistics to
            /// Fert4Statistics, computed the same way as water.
            /// </summary>
            public double Fert1Volume { get; set; }
            public double AccFert1Volume { get; set; }
            public int Fert1Time { get; set; }
            public int AccFert1Time { get; set; }

            public double Fert2Volume { get; set; }
            public double AccFert2Volume { get; set; }
            public int Fert2Time { get; set; }
            public int AccFert2Time { get; set; }

            public double Fert3Volume { get; set; }
            public double AccFert3Volume { get; set; }
            public int Fert3Time { get; set; }
            public int AccFert3Time { get; set; }

            public double Fert4Volume { get; set; }
            public double AccFert4Volume { get; set; }
            public int Fert4Time { get; set; }
            public int AccFert4Time { get; set; }

            /// <summary>
            /// FertNType is the AccessId of the row's fertilizer type, or 0. FertNTypeVolume and
            /// FertNTypeDepth add up the row's type quantity after customFertQuantity has scaled
            /// it. Valves fills types 1 to 4 only; the rest keep their default 0.
            /// </summary>
            public int Fert1Type { get; set; }
            public double Fert1TypeVolume { get; set; }
            public double Fert1TypeDepth { get; set; }
            public int Fert2Type { get; set; }
            public double Fert2TypeVolume { get; set; }
            public double Fert2TypeDepth { get; set; }
            public int Fert3Type { get; set; }
            public double Fert3TypeVolume { get; set; }
            public double Fert3TypeDepth { get; set; }
            public int Fert4Type { get; set; }
            public double Fert4TypeVolume { get; set; }
            public double Fert4TypeDepth { get; set; }
            public int Fert5Type { get; set; }
            public double Fert5TypeVolume { get; set; }
            public double Fert5TypeDepth { get; set; }
            public int Fert6Type { get; set; }
            public double Fert6TypeVolume { get; set; }
            public double Fert6TypeDepth { get; set; }
            public int Fert7Type { get; set; }
            public double Fert7TypeVolume { get; set; }
            public double Fert7TypeDepth { get; set; }
            public int Fert8Type { get; set; }
            public double Fert8TypeVolume { get; set; }
            public double Fert8TypeDepth { get; set; }
            public int Fert9Type { get; set; }
            public double Fert9TypeVolume { get; set; }
            public double Fert9TypeDepth { get; set; }
            public int Fert10ype { get; set; }
            public double Fert10TypeVolume { get; set; }
            public double Fert10TypeDepth { get; set; }
        }

        /// <summary>
        /// Response of GetDaily: the full valve list plus one DayData per day in the range, each
        /// day holding one AccData per listed valve.
        /// </summary>
        public class AccResult
        {
            public List<valve> Valves { get; set; }

            public List<DayData> Data { get; set; }
        }

        /// <summary>
        /// Date is written as yyyy-MM-dd, with no time part.
        /// </summary>
        public class DayData
        {
            public string Date { get; set; }
            public List<AccData> Data { get; set; }
        }

        /// <summary>
        /// Response of Valves: one ValvePeriodData per hour or day walked.
        /// </summary>
        public class ValveAccResult
        {

            /// <summary>
            /// The list is created here so Valves can append periods without a null check.
            /// </summary>
            public ValveAccResult()
            {
                Data = new List<AccumulationController.ValvePeriodData>();
            }
            public List<ValvePeriodData> Data { get; set; }
        }



        /// <summary>
        /// Response of Meters: one MeterPeriodData per hour or day walked. The constructor creates
        /// the list for the same reason as in ValveAccResult.
        /// </summary>
        public class MeterAccResult
        {
            public MeterAccResult()
            {
                Data = new List<MeterPeriodData>();
            }
            public List<MeterPeriodData> Data { get; set; }
        }

        /// <summary>
        /// Time is a yyyy-MM-dd date for daily resolution, or the period start in the "u" pattern
        /// for hourly. MetersData has one entry per filtered meter and VirtualMetersData one per
        /// virtual meter, in the order those lists were built.
        /// </summary>
        public class MeterPeriodData
        {
            public MeterPeriodData()
            {
                MetersData = new List<MeterAccumulationData>();
                VirtualMetersData = new List<MeterAccumulationData>();
            }

            public string Time { get; set; }
            public List<MeterAccumulationData> MetersData { get; set; }
            public List<MeterAccumulationData> VirtualMetersData { get; set; }
        }

        /// <summary>
        /// One period of Valves output. Data has one entry per filtered valve, in filter order.
        /// </summary>
        public class ValvePeriodData
        {
            public ValvePeriodData()
            {
                Data = new List<AccumulationController.ValveAccumulationData>();
            }

            public string Time { get; set; }
            public List<ValveAccumulationData> Data { get; set; }
        }

        /// <summary>
        /// Bound from the query string by FromUri. Resolution is cast to ReportTimeReolution and
        /// must be Hourly or Daily. FromDateTime and ToDateTime are parsed with the invariant
        /// culture by ParseRequestPeriod.
        /// </summary>
        public class RequestMetersAccumulations
        {
            public int Resolution { get; set; }
            public string FromDateTime { get; set; }
            public string ToDateTime { get; set; }
            public int CustomResolutionDuration { get; set; }
            /// <summary>
            /// In Meters, mid keeps only meters with those Ids. When mid is absent, vid keeps only
            /// meters whose OwnerId is listed in it.
            /// </summary>
            public List<int> mid { get; set; }
            public List<int> vid { get; set; }
        }

        /// <summary>
        /// Bound from the query string like the meter request. When id is given, only valves whose
        /// Id is in it are reported; when it is absent, all valves are reported.
        /// </summary>
        public class RequestValvesAccumulations
        {
            public int Resolution { get; set; }
            public string FromDateTime { get; set; }
            public string ToDateTime { get; set; }
            public int CustomResolutionDuration { get; set; }
            public List<int> id { get; set; }
        }

        /// <summary>
        /// Returns per-day valve totals, either for the last days up to today (days=N) or for an
        /// explicit from/to pair. When both forms are present, days wins. Any other query shape
        /// gets a 400 response.
        /// </summary>
        [Route("getdaily/")]
        [HttpGet]
        public async Task<IHttpActionResult> GetDaily()
        {
            // A non-empty message from the license check ends the request with 403 and that
            // message, before login is even tried.
            string errMess = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(errMess))
                return Content(HttpStatusCode.Forbidden, errMess);

            if (!await LoginUser())
                return Unauthorized();

            if (!await IsClientAuthorized(ApiPermissions.GetAcc))
                return Unauthorized();

            var queryParams = Request.GetQueryNameValuePairs();
            if (queryParams == null)
                return returnBadParametersResult($"Query parameters not specified");

            // Keys are lowered and compared ignoring case, so Days and DAYS both match. A query
            // that repeats a key, in any letter case, makes ToDictionary throw an
            // ArgumentException.
            var dictVars = queryParams.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);

            DateTime fromDate = DateTime.MinValue;
            DateTime toDate = DateTime.MinValue;
            if (dictVars.ContainsKey("days"))
            {                
                // For example, days=7 gives toDate = today at midnight and fromDate seven days
                // earlier, so the loop below produces 8 days. A negative value puts fromDate after
                // toDate, and Data comes back empty.
                int days = -1;
                if (!int.TryParse(dictVars["days"], out days))
                    return returnBadParametersResult($"days parameter is invalid");
                toDate = DateTime.Today;
                fromDate = toDate.AddDays(-1 * days);
            }
            else if (dictVars.ContainsKey("from") && dictVars.ContainsKey("to"))
            {
                // Both dates must match yyyy-M-d exactly, so one-digit months and days are
                // accepted. The parsed values are midnight, and the to day is included. A from
                // date after the to date yields no days.
                string sfromDate = dictVars["from"];
                string sToDate = dictVars["to"];
                var ci = CultureInfo.InvariantCulture;
                if (
                    !DateTime.TryParseExact(sfromDate, "yyyy-M-d", ci, DateTimeStyles.None, out fromDate) ||
                    !DateTime.TryParseExact(sToDate, "yyyy-M-d", ci, DateTimeStyles.None, out toDate)
                    )
                        return returnBadParametersResult($"the from and/or to parameters are invalid");
            }
            else
                return returnBadParametersResult($"Query parameters not in required format");
            
            // Loads every valve (field unit 0). A non-NoError code on the lookup object turns into
            // a 500 response carrying its error message.
            DOValveSAL valvesSal = new DOValveSAL();
            var dos = await valvesSal.GetLookupByFieldUnit(0, false);
            if (valvesSal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return InternalServerError(new ApplicationException(valvesSal.ErrorMessage));


            Dictionary<int,DigitalOutputLookupData> mapdos = new Dictionary<int, DigitalOutputLookupData>(dos.Count);
            List<int> valvesInReport = new List<int>();
            var valvesInfo = new List<valve>();
            Dictionary<int, FertType> mapFertTypes = new Dictionary<int, FertType>();
            // Every lookup entry goes into the report, in lookup order. Dictionary.Add throws if
            // the lookup returns the same Id twice.
            foreach (var o in dos)
            {
                mapdos.Add(o.Id, o);
                valvesInReport.Add(o.Id);
                valvesInfo.Add(new valve() { Id = o.Id, Name = o.Name, Description = o.Description });
            }
            // Maps fertilizer type Id to type, so that history type ids can be turned into
            // AccessId values below.
            foreach (var ft in await (new FertType_SAL()).Get())
            {
                mapFertTypes.Add(ft.Id, ft);
            }
            // The history query is pinned to the server and given a five-minute timeout before it
            // is issued.
            var haccsal = new HistoryAccumulationSAL();
            haccsal.ForceServer = true;
            haccsal.Timeout = TimeSpan.FromMinutes(5);

            var accs = await haccsal.GetValveAccumulations(fromDate, toDate, valvesInReport, false);
            // The records are sorted by Id, then Time. Sums do not depend on this order, but the
            // fertilizer type fields do: the last record processed for a day sets them.
            SortHistory(accs);

            var resData = new AccResult();
            resData.Valves = valvesInfo;
            // Maps day to valve to totals. It is prefilled for every day from fromDate through
            // toDate and for every valve, so gaps report zeros. For example, a 3-day range with 2
            // valves gives 6 zero entries before any history is read.
            var tmpRes = new Dictionary<DateTime, Dictionary<int, AccData>>();
            for (DateTime date = fromDate; date <= toDate; date = date.AddDays(1))
            {
                if (!tmpRes.ContainsKey(date))
                    tmpRes.Add(date, new Dictionary<int, AccData>());

                foreach (var valve in valvesInfo)
                {
                    tmpRes[date].Add(valve.Id, new AccData(valve.Id));
                }
            }
            // Each record is added to the entry of its calendar day. Records dated outside the
            // range, or for a valve missing from the lookup, are dropped.
            foreach (HistoryValveAccumulation acc in accs)
            {
                var day = acc.Time.Date;
                if (tmpRes.ContainsKey(day) && tmpRes[day].ContainsKey(acc.ValveId))
                {
                    tmpRes[day][acc.ValveId].WaterQuantity += acc.DeltaQuantity;
                    tmpRes[day][acc.ValveId].WaterTime += acc.DeltaTime;
                    tmpRes[day][acc.ValveId].Fert1Quantity += acc.DeltaFert1Quantity;
                    tmpRes[day][acc.ValveId].Fert1Time += acc.DeltaFert1Time;
                    // A type id that is not positive, or not in the map, resets the field to 0.
                    // Because every record overwrites the field, the day keeps the type of the
                    // last record.
                    if (acc.Fert1Type > 0 && mapFertTypes.ContainsKey(acc.Fert1Type))
                        tmpRes[day][acc.ValveId].Fert1Type = mapFertTypes[acc.Fert1Type].AccessId;
                    else
                        tmpRes[day][acc.ValveId].Fert1Type = 0;
                    tmpRes[day][acc.ValveId].Fert2Quantity += acc.DeltaFert2Quantity;
                    tmpRes[day][acc.ValveId].Fert2Time += acc.DeltaFert2Time;
                    if (acc.Fert2Type > 0 && mapFertTypes.ContainsKey(acc.Fert2Type))
                        tmpRes[day][acc.ValveId].Fert2Type = mapFertTypes[acc.Fert2Type].AccessId;
                    else
                        tmpRes[day][acc.ValveId].Fert2Type = 0;
                    tmpRes[day][acc.ValveId].Fert3Quantity += acc.DeltaFert3Quantity;
                    tmpRes[day][acc.ValveId].Fert3Time += acc.DeltaFert3Time;
                    if (acc.Fert3Type > 0 && mapFertTypes.ContainsKey(acc.Fert3Type))
                        tmpRes[day][acc.ValveId].Fert3Type = mapFertTypes[acc.Fert3Type].AccessId;
                    else
                        tmpRes[day][acc.ValveId].Fert3Type = 0;
                    tmpRes[day][acc.ValveId].Fert4Quantity += acc.DeltaFert4Quantity;
                    tmpRes[day][acc.ValveId].Fert4Time += acc.DeltaFert4Time;
                    if (acc.Fert4Type > 0 && mapFertTypes.ContainsKey(acc.Fert4Type))
                        tmpRes[day][acc.ValveId].Fert4Type = mapFertTypes[acc.Fert4Type].AccessId;
                    else
                        tmpRes[day][acc.ValveId].Fert4Type = 0;
                }
            }

            // Turns the nested map into the response list: one DayData per map entry, holding all
            // of that day's AccData values.
            resData.Data = new List<DayData>();
            foreach (var day in tmpRes.Keys)
            {
                var d = new DayData() { Date = day.ToString("yyyy-MM-dd"), Data = new List<AccData>() };
                foreach (var a in tmpRes[day].Values)
                {
                    d.Data.Add(a);
                }
                resData.Data.Add(d);
            }

            return Ok(resData);
        }

        /// <summary>
        /// Returns per-period accumulations for meters and virtual meters. When utc=true, hourly
        /// period starts are converted to UTC before they are formatted.
        /// </summary>
        [Route("Meters/")]
        [HttpGet]
        public async Task<IHttpActionResult> Meters([FromUri(Name = "utc")] string requestUTC,
            [FromUri] RequestMetersAccumulations request)
        {
            // check license
            string strRes = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(strRes))
                return Content(HttpStatusCode.Forbidden, strRes);

            if (!await LoginUser())
                return Unauthorized();

            if (!await IsClientAuthorized(ApiPermissions.GetAcc))
                return Unauthorized();

            DateTime? fromDate = null;
            DateTime? toDate = null;
            ReportTimeReolution resolution = ReportTimeReolution.None;
            List<int> fieldUnitIds;
            List<int> meters;
            List<int> virtualMeters;

            // Any parse failure, whether a missing or unreadable time, an empty range or an
            // unsupported resolution, gets the same 400 "Invalid request".
            if (!ParseRequestMetersAccumulations(request, out fromDate, out toDate, out resolution, out fieldUnitIds, out meters, out virtualMeters))
                return BadRequest("Invalid request");

            // Any exception from the services or from the mapping below becomes a 500 response
            // carrying that exception.
            try
            {
                var meterSal = new MeterDI_SAL();
                var virtualMeterSal = new VirtualMeterSAL();
                var metersData = (await meterSal.GetLookup(0));
                var filteredMeters = new List<int>();
                // Filter precedence: a mid list alone decides, and vid is then ignored for meters.
                // Without mid, vid selects by OwnerId. With neither, every meter is kept. For
                // example, mid absent and vid=[4] keeps only meters owned by 4.
                foreach (var m in metersData)
                {
                    if (meters != null)
                    {
                        if (meters.Contains(m.Id))
                            filteredMeters.Add(m.Id);
                    }
                    else if (request.vid != null)
                    {
                        if (request.vid.Contains(m.OwnerId))
                            filteredMeters.Add(m.Id);
                    }
                    else
                    {
                        filteredMeters.Add(m.Id);
                    }
                }

                var vMetersData = new List<MeterLookupData>();
                // fieldUnitIds is always [0] from ParseRequestPeriod, so this is a single lookup
                // for field unit 0. A null result is skipped. Virtual meters are not filtered by
                // mid or vid.
                foreach (var fid in fieldUnitIds)
                {
                    var l = await virtualMeterSal.GetLookup(fid);
                    if (l != null)
                        vMetersData.AddRange(l);
                }

                await ElreLioUtils.PrepareCacheData();
                ManageMeterAccReport manageReport = new ManageMeterAccReport();
                // The report gets the filtered meter ids and every virtual meter id, together with
                // the range and the resolution.
                var data = await manageReport.GetMeterAccumulationsFullData(fromDate.Value, toDate.Value, filteredMeters, resolution, vMetersData.Select(m => m.Id).ToList());

                // fix if needed.
                manageReport.FixMeterSignalLossInAcc(data.AccData, fromDate.Value, toDate.Value);

                var results = new MeterAccResult();

                // Rows are indexed by entity type, entity id and time. Two rows with the same key
                // make Add throw, which the catch turns into a 500.
                var dataRows = data.AccData.OrderBy(d => d.Time).ToList();

                // currentTime starts at fromDate and steps one hour or one day while it stays
                // below toDate, so toDate itself is never a period start.
                DateTime currentTime = fromDate.Value;

                // The report's rows by entity type, meter and period start.
                var mapRows = new Dictionary<Tuple<int, int, DateTime>, SYTAREX.Application.Reports.Reports.MeterAccReport.MeterAccData.AccDataRow>();

                foreach (var row in dataRows)
                {
                    mapRows.Add(Tuple.Create(row.EntityType, row.EntityId, row.Time), row);
                }

                // Hourly example: from 08:30 to 11:00, currentTime takes 08:30, 09:30 and 10:30,
                // giving period starts 08:00, 09:00 and 10:00, which is three entries. Daily
                // example: from 08:30 on day 1 to midnight of day 3 gives two entries, day 1 and
                // day 2.
                while (currentTime < toDate)
                {
                    var timeData = new MeterPeriodData();
                    results.Data.Add(timeData);

                    // The start of the report's period (whole hour or day) that the time falls in.
                    DateTime periodTime = resolution == ReportTimeReolution.Daily ? currentTime.Date : currentTime.Date.AddHours(currentTime.Hour);
                    // The "u" pattern appends Z without converting the value. So only utc=true
                    // turns the local period start into UTC first; otherwise the local time is
                    // printed with a Z suffix.
                    if (resolution == ReportTimeReolution.Daily)
                        timeData.Time = currentTime.Date.ToString("yyyy-MM-dd");
                    else
                        timeData.Time = requestUTC == "true" ? periodTime.ToUniversalTime().ToString("u") : periodTime.ToString("u");

                    // Each filtered meter gets an entry in every period: the report row's figures
                    // when the key matches, zeros otherwise.
                    foreach (var meterId in filteredMeters)
                    {
                        SYTAREX.Application.Reports.Reports.MeterAccReport.MeterAccData.AccDataRow rec;
                        // The key carries the MeterDI entity type, so virtual-meter rows with the
                        // same id and time are not picked up here.
                        if (mapRows.TryGetValue(Tuple.Create((int)IccEntityType.MeterDI, meterId, periodTime), out rec))
                        {
                            timeData.MetersData.Add(new MeterAccumulationData(meterId) { AccVolume = rec.QuantityAccumulator, Volume = rec.Quantity });
                        }
                        else
                        {
                            timeData.MetersData.Add(new MeterAccumulationData(meterId));
                        }
                    }

                    bool isTimeCovered = true;

                    // Same lookup as for meters, keyed by the VirtualMeter entity type, over every
                    // virtual meter found earlier.
                    foreach (var meterId in vMetersData.Select(m => m.Id).ToList())
                    {
                        SYTAREX.Application.Reports.Reports.MeterAccReport.MeterAccData.AccDataRow rec;
                        if (mapRows.TryGetValue(Tuple.Create((int)IccEntityType.VirtualMeter, meterId, periodTime), out rec))
                        {
                            timeData.VirtualMetersData.Add(new MeterAccumulationData(meterId) { AccVolume = rec.QuantityAccumulator, Volume = rec.Quantity });
                        }
                        else
                        {
                            timeData.VirtualMetersData.Add(new MeterAccumulationData(meterId));
                        }
                    }

                    if (!isTimeCovered)
                    {
                        // setTimout
                        await Task.Delay(1000);
                    }

                    // The step size matches the resolution. Only Hourly and Daily reach this
                    // point, because ParseRequestPeriod rejects everything else.
                    if (resolution == ReportTimeReolution.Daily)
                        currentTime = currentTime.AddDays(1);
                    else
                        currentTime = currentTime.AddHours(1);
                }

                return Ok(results);
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Returns per-period valve water and fertilizer figures. Tank-fed valves are adjusted
        /// using the water tank readings around currentTime. utc works as in Meters.
        /// </summary>
        [Route("Valves/")]
        [HttpGet]
        public async Task<IHttpActionResult> Valves([FromUri(Name = "utc")] string requestUTC,
            [FromUri]RequestValvesAccumulations request)
        {
            // check license
            string strRes = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(strRes))
                return Content(HttpStatusCode.Forbidden, strRes);

            if (!await LoginUser())
                return Unauthorized();

            if (!await IsClientAuthorized(ApiPermissions.GetAcc))
                return Unauthorized();

            DateTime? fromDate = null;
            DateTime? toDate = null;
            ReportTimeReolution resolution = ReportTimeReolution.None;
            List<int> valves;
            List<int> fieldUnitIds;

            if (!ParseRequestValveAccumulations(request, out fromDate, out toDate, out resolution, out fieldUnitIds, out valves))
                return BadRequest("Invalid request");

            try
            {
                var doSal = new DOValveSAL();
                // Loads every valve. The id list keeps only listed valves; ids not found in the
                // lookup are dropped silently.
                var doData = (await doSal.GetLookupByFieldUnit(0, false));
                var filteredValves = new List<int>();
                foreach (var d in doData)
                {
                    if (valves != null)
                    {
                        if (valves.Contains(d.Id))
                            filteredValves.Add(d.Id);
                    }
                    else
                    {
                        filteredValves.Add(d.Id);
                    }
                }

                // Maps fertilizer type Id to type. A duplicate Id makes Add throw inside the try,
                // which gives a 500.
                Dictionary<int, FertType> mapFertTypes = new Dictionary<int, FertType>();
                foreach (var ft in await (new FertType_SAL()).Get())
                {
                    mapFertTypes.Add(ft.Id, ft);
                }

                await ElreLioUtils.PrepareCacheData();
                ManageValveAccReport manageReport = new ManageValveAccReport();
                var data = await manageReport.GetValveAccumulationsFullData(fromDate.Value, toDate.Value, filteredValves, resolution);

                // fix if needed.
                manageReport.FixValveSignalLossInAcc(data.AccData, fromDate.Value, toDate.Value);

                var results = new ValveAccResult();

                // Rows are indexed by valve and period start. A duplicate key throws, and the
                // catch reports it as a 500.
                var dataRows = data.AccData.OrderBy(d => d.Time).ToList();

                DateTime currentTime = fromDate.Value;

                // The report's rows by valve and period start.
                var mapRows = new Dictionary<Tuple<int, DateTime>, SYTAREX.Application.Reports.Reports.ValveAccReport.ValveAccData.AccDataRow>();

                foreach (var row in dataRows)
                {
                    mapRows.Add(Tuple.Create(row.ValveId, row.Time), row);
                }

                // Walks the periods the same way as Meters, from fromDate while below toDate, one
                // hour or one day at a time.
                while (currentTime < toDate)
                {
                    var timeData = new ValvePeriodData();
                    results.Data.Add(timeData);

                    // The start of the report's period (whole hour or day) that the time falls in.
                    DateTime periodTime = resolution == ReportTimeReolution.Daily ? currentTime.Date : currentTime.Date.AddHours(currentTime.Hour);
                    if (resolution == ReportTimeReolution.Daily)
                        timeData.Time = currentTime.Date.ToString("yyyy-MM-dd");
                    else
                        timeData.Time = requestUTC == "true" ? periodTime.ToUniversalTime().ToString("u") : periodTime.ToString("u");

                    // Starts true for each period. It turns false when a tank-fed valve has no
                    // tank reading on one side of currentTime.
                    bool isTimeCovered = true;

                    foreach (var valveId in filteredValves)
                    {

                        // A valve with no row for this period start is reported with all zeros, in
                        // the else branch below.
                        if (mapRows.ContainsKey(Tuple.Create(valveId, periodTime)))
                        {
                            var row = mapRows[Tuple.Create(valveId, periodTime)];

                            var valveData = new ValveAccumulationData(row.ValveId);

                            // Water volume and time are totals over all statistics entries of the
                            // row. The four fertilizer channels below are summed the same way.
                            foreach (var stat in row.Statistics)
                            {
                                valveData.WaterVolume += stat.Quantity;
                                valveData.WaterTime += stat.Time;
                            }

                            foreach (var stat in row.Fert1Statistics)
                            {
                                valveData.Fert1Volume += stat.Quantity;
                                valveData.Fert1Time += stat.Time;
                            }

                            foreach (var stat in row.Fert2Statistics)
                            {
                                valveData.Fert2Volume += stat.Quantity;
                                valveData.Fert2Time += stat.Time;
                            }

                            foreach (var stat in row.Fert3Statistics)
                            {
                                valveData.Fert3Volume += stat.Quantity;
                                valveData.Fert3Time += stat.Time;
                            }

                            foreach (var stat in row.Fert4Statistics)
                            {
                                valveData.Fert4Volume += stat.Quantity;
                                valveData.Fert4Time += stat.Time;
                            }

                            // A type id of -1, or one that is not in the map, becomes 0; otherwise
                            // the type's AccessId is reported.
                            if (row.Fert1TypeId != -1 && mapFertTypes.ContainsKey(row.Fert1TypeId))
                                valveData.Fert1Type = mapFertTypes[row.Fert1TypeId].AccessId;
                            else
                                valveData.Fert1Type = 0;

                            if (row.Fert2TypeId != -1 && mapFertTypes.ContainsKey(row.Fert2TypeId))
                                valveData.Fert2Type = mapFertTypes[row.Fert2TypeId].AccessId;
                            else
                                valveData.Fert2Type = 0;

                            if (row.Fert3TypeId != -1 && mapFertTypes.ContainsKey(row.Fert3TypeId))
                                valveData.Fert3Type = mapFertTypes[row.Fert3TypeId].AccessId;
                            else
                                valveData.Fert3Type = 0;

                            if (row.Fert4TypeId != -1 && mapFertTypes.ContainsKey(row.Fert4TypeId))
                                valveData.Fert4Type = mapFertTypes[row.Fert4TypeId].AccessId;
                            else
                                valveData.Fert4Type = 0;

                            // For each known type, customFertQuantity may first scale the row's
                            // type quantity in place by the tank share. For example, tank readings
                            // of 200 then 150 give a share of 0.25, so a Total of 40 is added as
                            // 10.
                            if (row.Fert1TypeId != -1 && mapFertTypes.ContainsKey(row.Fert1TypeId))
                            {
                                customFertQuantity(data.ValveWaterInTank, row.ValveId, row.Fert1TypeQuantity, currentTime, valveData);
                                valveData.Fert1TypeVolume += row.Fert1TypeQuantity.Total;
                                valveData.Fert1TypeDepth += row.Fert1TypeQuantity.Depth;
                            }

                            if (row.Fert2TypeId != -1 && mapFertTypes.ContainsKey(row.Fert2TypeId))
                            {
                                customFertQuantity(data.ValveWaterInTank, row.ValveId, row.Fert2TypeQuantity, currentTime, valveData);
                                valveData.Fert2TypeVolume += row.Fert2TypeQuantity.Total;
                                valveData.Fert2TypeDepth += row.Fert2TypeQuantity.Depth;

                            }

                            if (row.Fert3TypeId != -1 && mapFertTypes.ContainsKey(row.Fert3TypeId))
                            {
                                customFertQuantity(data.ValveWaterInTank, row.ValveId, row.Fert3TypeQuantity, currentTime, valveData);
                                valveData.Fert3TypeVolume += row.Fert3TypeQuantity.Total;
                                valveData.Fert3TypeDepth += row.Fert3TypeQuantity.Depth;

                            }

                            if (row.Fert4TypeId != -1 && mapFertTypes.ContainsKey(row.Fert4TypeId))
                            {
                                customFertQuantity(data.ValveWaterInTank, row.ValveId, row.Fert4TypeQuantity, currentTime, valveData);
                                valveData.Fert4TypeVolume += row.Fert4TypeQuantity.Total;
                                valveData.Fert4TypeDepth += row.Fert4TypeQuantity.Depth;
                            }

                            // With a water tank sensor, the tank's outflow is added to
                            // WaterVolume. For example, readings of 500 then 420 with
                            // WTTotalAccumulation 100 add 500 + 100 - 420 = 180.
                            if (row.WaterTankSensor != -1)
                            {
                                double initialValueWater, finalValueWater;
                                if (FindClosesTanksValue(data.ValveWaterInTank, row.ValveId, currentTime, out initialValueWater, out finalValueWater))
                                {
                                    // There is no await between setting and reading the
                                    // thread-static result, so the value read is the one this call
                                    // just set.
                                    FertilizerTankProcessor.ProcessValues(row.WTTotalAccumulation, initialValueWater, finalValueWater, currentTime);

                                    valveData.WaterVolume += FertilizerTankProcessor.AccumulationValue;
                                    
                                }
                                else
                                    isTimeCovered = false;
                            }

                            // Last() is the timeData appended at the top of this iteration, the
                            // same object as timeData.
                            results.Data.Last().Data.Add(valveData);
                        }
                        else
                        {
                            results.Data.Last().Data.Add(new ValveAccumulationData(valveId));
                        }
                    }

                    // When the period was not fully covered by tank readings, the loop waits one
                    // second before the next period. The period is still returned as built.
                    if (!isTimeCovered)
                    {
                        // setTimout
                        await Task.Delay(1000);
                    }

                    if (resolution == ReportTimeReolution.Daily)
                        currentTime = currentTime.AddDays(1);
                    else
                        currentTime = currentTime.AddHours(1);
                }

                return Ok(results);
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }


        #endregion

        #region Helper methods
        /// <summary>
        /// Sorts in place by the record's Id, then by Time for equal Ids. List.Sort is not stable,
        /// but these two keys decide the order of distinct records.
        /// </summary>
        static void SortHistory(List<HistoryValveAccumulation> acc)
        {
            acc.Sort(delegate (HistoryValveAccumulation a1, HistoryValveAccumulation a2)
            {
                if (a1.Id == a2.Id)
                    return a1.Time.CompareTo(a2.Time);
                else
                    return a1.Id.CompareTo(a2.Id);
            });
        }
        /// <summary>
        /// Wraps the message in a 400 response for GetDaily's parameter errors.
        /// </summary>
        IHttpActionResult returnBadParametersResult(string errorMessage)
        {
            return BadRequest(errorMessage);
        }

        /// <summary>
        /// The meters asked for (mid; all when absent), the virtual meters (vid) and the request's
        /// range and resolution (see ParseRequestPeriod).
        /// </summary>
        static bool ParseRequestMetersAccumulations(RequestMetersAccumulations request, out DateTime? fromDate, out DateTime? toDate,
            out ReportTimeReolution resolution, out List<int> fieldUnitIds, out List<int> meters, out List<int> virtualMeters)
        {
            // With a null request, both lists are null and both times are null. DateTime.TryParse
            // fails on null, so the result is false.
            meters = request?.mid;
            virtualMeters = request?.vid;
            return ParseRequestPeriod(request?.FromDateTime, request?.ToDateTime, request?.Resolution ?? 0, out fromDate, out toDate, out resolution, out fieldUnitIds);
        }

        /// <summary>
        /// The valves asked for (id; all when absent) and the request's range and resolution (see
        /// ParseRequestPeriod).
        /// </summary>
        static bool ParseRequestValveAccumulations(RequestValvesAccumulations request, out DateTime? fromDate, out DateTime? toDate,
            out ReportTimeReolution resolution, out List<int> fieldUnitIds, out List<int> valves)
        {
            // Same null handling as the meter request: a null request yields a null valve list and
            // false.
            valves = request?.id;
            return ParseRequestPeriod(request?.FromDateTime, request?.ToDateTime, request?.Resolution ?? 0, out fromDate, out toDate, out resolution, out fieldUnitIds);
        }

        /// <summary>
        /// The range (local times; a time that names its zone is turned into local time) and the
        /// resolution of the periods answered, hourly or daily. The elements are looked up in all
        /// field units (0). False when a time is missing or unreadable, the range is empty or the
        /// resolution is another.
        /// </summary>
        static bool ParseRequestPeriod(string from, string to, int resolutionValue, out DateTime? fromDate, out DateTime? toDate,
            out ReportTimeReolution resolution, out List<int> fieldUnitIds)
        {
            // The outputs are reset first, so every early false leaves fromDate and toDate null.
            // The resolution cast accepts any int; only the final comparison rejects unsupported
            // values.
            fromDate = null;
            toDate = null;
            resolution = (ReportTimeReolution)resolutionValue;
            fieldUnitIds = new List<int> { 0 };
            var ci = CultureInfo.InvariantCulture;
            // Equal or reversed times fail here. For example, from and to at the same instant give
            // first >= last, which returns false.
            if (!DateTime.TryParse(from, ci, DateTimeStyles.AssumeLocal, out DateTime first) ||
                !DateTime.TryParse(to, ci, DateTimeStyles.AssumeLocal, out DateTime last) || first >= last)
                return false;
            fromDate = first;
            toDate = last;
            // This check runs after the times are assigned, so a bad resolution returns false with
            // fromDate and toDate set. Callers act only on true.
            return resolution == ReportTimeReolution.Hourly || resolution == ReportTimeReolution.Daily;
        }

        /// <summary>
        /// The readings of the valve's water tank around the time: the last one at or before it and
        /// the first one after it. False when the valve has no reading on either side.
        /// </summary>
        static bool FindClosesTanksValue(Dictionary<int, List<SYTAREX.Service.Interfaces.ReportDef.ChartReport.ChartPointData>> tanks, int valveId,
            DateTime time, out double initialValue, out double finalValue)
        {
            // The outputs are zeroed first, so both read 0 whenever the method returns false.
            initialValue = finalValue = 0;
            if (!tanks.TryGetValue(valveId, out var readings))
                return false;
            // A reading exactly at the time counts as before. For example, readings 09:00 (300),
            // 10:00 (280) and 11:00 (250) with time 10:00 give initial 280 and final 250.
            var before = readings.Where(r => r.Time <= time).OrderBy(r => r.Time).ToList();
            var after = readings.Where(r => r.Time > time).OrderBy(r => r.Time).ToList();
            if (before.Count == 0 || after.Count == 0)
                return false;
            initialValue = before.Last().Value;
            finalValue = after.First().Value;
            return true;
        }

        /// <summary>
        /// A valve fed from a tank gets the fertilizer dosed into the tank with the share of the
        /// tank's water that it drew between the readings around the time; without such readings
        /// the recorded amount stands.
        /// </summary>
        static void customFertQuantity(Dictionary<int, List<SYTAREX.Service.Interfaces.ReportDef.ChartReport.ChartPointData>> tanks, int valveId,
            SYTAREX.Application.Reports.Reports.ValveAccReport.ValveAccData.FertTypeQuantity quantity, DateTime time, ValveAccumulationData valveData)
        {
            // A zero or negative first reading leaves the quantity unchanged, which also avoids
            // dividing by zero below.
            if (!FindClosesTanksValue(tanks, valveId, time, out double initialValue, out double finalValue) || initialValue <= 0)
                return;
            // The share is clamped to the range 0 to 1. A tank that rose between readings gives 0;
            // a final reading below zero gives at most 1. For example, 200 then 150 gives 0.25.
            double share = Math.Max(0, Math.Min(1, (initialValue - finalValue) / initialValue));
            // The quantity object is changed in place; the caller adds its Total and Depth after
            // this call.
            quantity.Total *= share;
            quantity.Depth *= share;
        }

        /// <summary>
        /// The water a tank gave out between two of its readings: what it held at the first, plus
        /// what was let into it meanwhile, less what it held at the second.
        /// </summary>
        static class FertilizerTankProcessor
        {
            /// <summary>
            /// Each thread keeps its own result, so calls running on other threads do not overwrite
            /// the value read right after ProcessValues.
            /// </summary>
            [ThreadStatic]
            private static double accumulationValue;

            public static double AccumulationValue => accumulationValue;

            public static void ProcessValues(double inflow, double initialValue, double finalValue, DateTime time)
            {
                // A negative outflow is clamped to 0. For example, 300 + 0 - 320 gives 0 rather
                // than -20.
                accumulationValue = Math.Max(0, initialValue + inflow - finalValue);
            }
        }

        #endregion

        /// <summary>
        /// Asks for the user's IODefAccess authority on this digital output, keeps the highest
        /// value obtained, and maps it onto the access levels by threshold.
        /// </summary>
        private AccessType GetAccessType(DigitalOutputLookupData v)
        {
            var permissions = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic, SYTAREX.Domain.Role.Authorities.IODefAccess, v.FieldUnitId, v.OwnerId, v.OwnerType, IccEntityType.DigitalOutput, v.Id);

            var permissions1 = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic, SYTAREX.Domain.Role.Authorities.IODefAccess, v.FieldUnitId, v.OwnerId, v.OwnerType, IccEntityType.DigitalOutput, v.Id);
            var permissions2 = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic, SYTAREX.Domain.Role.Authorities.IODefAccess, v.FieldUnitId, v.OwnerId, v.OwnerType, IccEntityType.DigitalOutput, v.Id);
            if (permissions < permissions1)
                permissions = permissions1;
            if (permissions < permissions2)
                permissions = permissions2;


            // Thresholds are checked from the highest down, so a value between Operate and EditAll
            // maps to Operate, and one below ViewOnly maps to None.
            if (permissions >= (int)AccessType.EditAll)
                return AccessType.EditAll;
            if (permissions >= (int)AccessType.Operate)
                return AccessType.Operate;
            if (permissions >= (int)AccessType.ViewOnly)
                return AccessType.ViewOnly;

            return AccessType.None;
        }

        /// <summary>
        /// The same threshold mapping as for valves, using a single authority request for the meter
        /// as a MeterDI entity.
        /// </summary>
        private AccessType GetAccessType(MeterLookupData m)
        {
            var permissions = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic, SYTAREX.Domain.Role.Authorities.IODefAccess, m.FieldUnitId, m.OwnerId, m.OwnerType, IccEntityType.MeterDI, m.Id);

            if (permissions >= (int)AccessType.EditAll)
                return AccessType.EditAll;
            if (permissions >= (int)AccessType.Operate)
                return AccessType.Operate;
            if (permissions >= (int)AccessType.ViewOnly)
                return AccessType.ViewOnly;


            return AccessType.None;
        }
    }
}
