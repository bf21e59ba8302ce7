/*
 * Converts the water-distribution lookups and entities of the SAL into WD.Model records, and
 * posted records back into entities. The lookup-to-record methods depend on each other: main lines
 * are built first and passed in by id, so consumer points can link to them. Consumer points,
 * looked up by the main-line id that owns a valve, then let GetValveInfo attach each valve to its
 * point and to that point's Valves list, so points must exist before valves are built. GetRequest
 * and GetMessage write posted values into an entity the caller supplies and store times in UTC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using WD.Model;

namespace ElreLio.AppLogic
{
    /// <summary>
    /// Turns the water-distribution lookups and entities of the SAL into the WD.Model records the
    /// API answers with, and posted records back into entities. Times travel as WD.Model's compact
    /// text (Common.GetDateTime), in UTC when the caller asks for utc and in server time otherwise.
    /// </summary>
    public static class WDBuildInfo
    {
        /// <summary>
        /// InStop is true only when Status equals the Stop member of MainLine.MainLineStatuses;
        /// every other status value gives false.
        /// </summary>
        public static MainLineInfo GetMainLineInfo(MainLineLookupData ml, BaseApiController controller)
        {
            return new MainLineInfo
            {
                Id = ml.Id,
                Name = ml.Name,
                Description = ml.Description,
                WDOwnerId = ml.WDOwnerId,
                WDOwnerType = ml.WDOwnerType,
                InStop = ml.Status == (int)MainLine.MainLineStatuses.Stop
            };
        }

        public static ConsumerPointInfo GetConsumerPointInfo(bool utc, WDConsumerPointLookupData cp, Dictionary<int, MainLineInfo> mainLines, BaseApiController controller)
        {
            // TryGetValue leaves mainLine null when the id is not in the dictionary, so an unknown
            // main line gives a record with MainLine null rather than an exception; the dictionary
            // itself must not be null.
            mainLines.TryGetValue(cp.MainLineId, out var mainLine);
            // Valves starts empty and is filled later by GetValveInfo, which appends every valve
            // whose owning main line maps to this point; until valves are built the list stays
            // empty.
            return new ConsumerPointInfo
            {
                Id = cp.Id,
                Name = cp.Name,
                Description = cp.Description,
                Disable = Common.GetDateTime(cp.Disable, utc),
                UserId = cp.UserId,
                MemberId = cp.AssocMemberId,
                MainLine = mainLine,
                Valves = new List<ValveInfo>(),
                PlotNumber = cp.PlotNumber,
                MaxFlow = cp.MaxFlow,
                OwnerId = cp.OwnerId,
                CommFail = cp.CommFail,
                Color = cp.Color
            };
        }

        public static DistNodeInfo GetDistNodeInfo(bool utc, WDLookupData dn, BaseApiController controller)
        {
            // A straight copy; only Disable is converted, with the caller's utc flag choosing UTC
            // or server time.
            return new DistNodeInfo
            {
                Id = dn.Id,
                Name = dn.Name,
                Description = dn.Description,
                Disable = Common.GetDateTime(dn.Disable, utc),
                MaxFlow = dn.MaxFlow,
                OwnerId = dn.OwnerId
            };
        }

        /// <summary>
        /// The source's water type (its ItemType) gives the type's name, price and currency.
        /// </summary>
        public static WaterSourceInfo GetWaterSourceInfo(bool utc, WDLookupData ws, Dictionary<int, LookupData> waterTypes, Dictionary<int, LookupData> coins, BaseApiController controller)
        {
            var info = new WaterSourceInfo
            {
                Id = ws.Id,
                Name = ws.Name,
                Description = ws.Description,
                Disable = Common.GetDateTime(ws.Disable, utc),
                OwnerId = ws.OwnerId
            };
            // Two lookups in a chain: the source's ItemType is the key into waterTypes, and that
            // water type's own ItemType is the key into coins. For example, a source with ItemType
            // 3 finds waterTypes[3]; if that entry has ItemType 7, coins[7].Name becomes
            // WaterTypeCoin. With no water type both fields stay null; with no coin only
            // WaterTypeCoin stays null.
            if (waterTypes.TryGetValue(ws.ItemType, out var waterType))
            {
                info.WaterTypeName = waterType.Name;
                // The null-conditional also covers a key in coins that maps to a null entry.
                if (coins.TryGetValue(waterType.ItemType, out var coin))
                    info.WaterTypeCoin = coin?.Name;
            }
            return info;
        }

        public static WaterAssocInfo GetWaterAssocInfo(WDWaterAssocLookupData wa, BaseApiController controller)
        {
            // The unit and decimal-digit settings are copied across without conversion or checks.
            return new WaterAssocInfo
            {
                Id = wa.Id,
                Name = wa.Name,
                Description = wa.Description,
                FlowUnit = wa.FlowUnit,
                FlowDecimalDigitis = wa.FlowDecimalDigits,
                WaterVolumeUnit = wa.WaterVolumeUnit,
                WaterVolumeDecimalDigits = wa.WaterVolumeDecimalDigits,
                AreaUnit = wa.AreaUnit,
                AreaUnitDecimalDigits = wa.AreaDecimalDigits,
                OngoingWeekMax = wa.OngoingWeekMax,
                OngoingWeekDefault = wa.OngoingWeekDefault,
                UserId = wa.UserId
            };
        }

        /// <summary>
        /// A valve belongs to the consumer point whose main line owns it.
        /// </summary>
        public static ValveInfo GetValveInfo(DigitalOutputLookupData v, bool utc, Dictionary<int, ConsumerPointInfo> consumerPointsByMainLine, BaseApiController controller)
        {
            var info = new ValveInfo
            {
                Id = v.Id,
                Name = v.Name,
                Description = v.Description,
                Area = v.GroundArea,
                NominalFlow = v.NominalFlow,
                LastRequest = v.LastRequest,
                NextRequest = v.NextRequest,
                OwnerId = v.OwnerId,
                Color = v.Color
            };
            // Both conditions must hold: the owner must be a main line, and that main line must
            // have a consumer point. Then the valve takes the point's MaxFlow and is appended to
            // its Valves, so building the same valve twice adds it twice. Valves with any other
            // owner keep ConsumerPoint null and MaxFlow at its default.
            if (v.OwnerType == IccEntityType.MainLine && consumerPointsByMainLine.TryGetValue(v.OwnerId, out var cp))
            {
                info.ConsumerPoint = cp;
                info.MaxFlow = cp.MaxFlow;
                cp.Valves.Add(info);
            }
            return info;
        }

        public static RequestInfo GetRequestInfo(WDRequest r, bool utc, BaseApiController controller)
        {
            var info = new RequestInfo
            {
                Id = r.Id,
                ValveId = r.DOValveId,
                Status = r.Status,
                Depth = r.Depth,
                Quantity = r.Quantity,
                ActualQuantity = r.ActualQuantity,
                ActualFlow = r.ActualFlow,
                LastSample = Common.GetDateTime(r.LastSample, utc),
                PendingStatus = r.PendingRequest,
                RemainingQuantity = r.RemainingQuantity,
                Duration = r.Duration
            };
            // The three times go through Common.GetDateTime with the caller's utc flag, as
            // LastSample does.
            info.StartTime = Common.GetDateTime(r.Start, utc);
            info.ActualStartTime = Common.GetDateTime(r.ActualStartTime, utc);
            info.ActualEndTime = Common.GetDateTime(r.ActualEndTime, utc);
            return info;
        }

        /// <summary>
        /// Fills the request entity from the posted record; a time the record leaves empty keeps
        /// the entity's.
        /// </summary>
        public static WDRequest GetRequest(RequestInfo ri, bool utc, BaseApiController controller, WDRequest request)
        {
            // These four fields are overwritten on every call, even when the posted record carries
            // default values; only Start keeps the entity's value when the posted text is empty.
            request.DOValveId = ri.ValveId;
            request.Depth = ri.Depth;
            request.Quantity = ri.Quantity;
            request.Duration = ri.Duration;
            var start = Common.GetDateTime(ri.StartTime, utc);
            // In utc mode the parsed time is taken as already UTC; otherwise ToUniversalTime
            // converts it from this server's local time. Either way, Start is stored in UTC.
            if (start.HasValue)
                request.Start = utc ? start.Value : start.Value.ToUniversalTime();
            return request;
        }

        public static QuotaRequestInfo GetQuotaRequestInfo(SYTAREX.Service.Interfaces.ConsumptionDetails details)
        {
            // Allocated is quota minus what is still available; for example, AnnualQuota 1000 and
            // AnnualAvailable 250 give YearAllocated 750. The used values come separately from
            // consumption, so allocated and used can differ.
            return new QuotaRequestInfo
            {
                YearQuota = details.AnnualQuota,
                MonthQuota = details.MonthQuota,
                WeekQuota = details.WeekQuota,
                DayQuota = details.DayQuota,
                YearUsed = details.AnnualConsumption,
                MonthUsed = details.MonthConsumption,
                WeekUsed = details.WeekConsumption,
                DayUsed = details.DayConsumption,
                YearAllocated = details.AnnualQuota - details.AnnualAvailable,
                MonthAllocated = details.MonthQuota - details.MonthAvailable,
                WeekAllocated = details.WeekQuota - details.WeekAvailable,
                DayAllocated = details.DayQuota - details.DayAvailable
            };
        }

        public static List<LimitationsInfo> GetLimitationsInfo(List<RequestLimitations> values, bool utc)
        {
            // values must not be null; the result has one record per limitation, in the same
            // order, with only CheckDate converted by the utc flag.
            return values.Select(l => new LimitationsInfo
            {
                ValveId = l.ValveId,
                CheckDate = Common.GetDateTime(l.CheckDate, utc),
                MaxQuantity = l.MaxQuantity,
                MaxDuration = l.MaxDuration,
                MaxDepth = l.MaxDepth,
                MaxRequestsToAdd = l.MaxRequestsToAdd,
                BlocksTime = l.BlocksTime,
                BlockedReason = l.BlockRequestReason
            }).ToList();
        }

        public static MessageInfo GetMessageInfo(WDMessage msg, bool utc, BaseApiController controller)
        {
            // A null ElementType or Element becomes 0. MessageType is cast from its integer
            // without checking that the value names a MessageTypes member.
            var info = new MessageInfo
            {
                Id = msg.Id,
                ElementType = msg.ElementType ?? 0,
                UserId = msg.UserId,
                UserName = msg.UserName,
                SourceId = msg.SourceId,
                SourceName = msg.SourceName,
                ElementTypeStr = msg.ElementTypeName,
                ElementId = msg.Element ?? 0,
                ElementName = msg.ElementName,
                Message = msg.Data,
                MessageType = (MessageInfo.MessageTypes)msg.MessageType,
                MessageTypeName = msg.MessageTypeStr
            };
            info.StartTime = Common.GetDateTime(msg.StartTime, utc);
            info.AckTime = Common.GetDateTime(msg.AckTime, utc);
            return info;
        }

        public static WDMessage GetMessage(MessageInfo info, bool utc, BaseApiController controller, WDMessage message)
        {
            message.MessageType = (int)info.MessageType;
            message.Data = info.Message;
            message.Element = info.ElementId;
            message.ElementType = info.ElementType;
            // The signed-in user's id from the controller wins; the posted UserId is used only
            // when the controller has no current user.
            message.UserId = controller.CurrentUser?.User?.Id ?? info.UserId;
            var start = Common.GetDateTime(info.StartTime, utc);
            // A missing start time becomes the current UTC time; otherwise it is stored in UTC, as
            // in GetRequest. AckTime is not written from the posted record.
            message.StartTime = start.HasValue ? (utc ? start.Value : start.Value.ToUniversalTime()) : DateTime.UtcNow;
            return message;
        }
    }
}
