/*
 * Builds a display model of a source-decoder adapter from either a full SrcDecAdapter or an I/O
 * module lookup record. It turns the adapter's status bit field into an image name, a short status
 * text and a detailed status. The full-adapter constructor also describes the link from the
 * address and link type, and reads two-wire current, voltage and sample time from JSON diagnostic
 * data. PrepareAllData, called with User set, fills CanOperate and CanEdit from field-unit access,
 * caching the level after the first check. BuildDecoders collects links for decoders owned by this
 * adapter.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Text;
using Ca = SYTAREX.Application.CacheData;

namespace ElreLio.Models
{
    public class SrcDecAdapterModel : IEntity
    {
        /// <summary>
        /// Bit masks tested against the adapter's status value by the image, text and
        /// detailed-status methods.
        /// </summary>
        private const int StatusCommLinkFailed = 0x1;
        private const int StatusDiagFailed = 0x40;
        private const int StatusHasHardwareFailElement = 0x10000000;
        private const int StatusHasCommFailElement = 0x20000000;
        private const int StatusOpened = 0x40000000;
        private const int LinkTypeEthernet = 2;
        /// <summary>
        /// Subtracted from the address to number RS links; for example, address 52 gives
        /// "RSLink-2".
        /// </summary>
        private const int FirstRslinkAddress = 50;

        private int utcOffset = 0;
        /// <summary>
        /// Parsed diagnostic data; when parsing returns null, the two-wire and sample fields stay
        /// null.
        /// </summary>
        private SYTAREX.Service.Interfaces.DataEntities.SrcDecAdapterDiag diagInfo;

        /// <summary>
        /// Filled by BuildDecoders; each call appends, so calling it twice duplicates entries.
        /// </summary>
        public List<ElementLinkModel> Decoders = new List<ElementLinkModel>();

        /// <summary>
        /// A null adapter yields only Id 0 and an empty Name; FieldUnit and the status fields keep
        /// their defaults.
        /// </summary>
        public SrcDecAdapterModel(SrcDecAdapter adapter, FieldUnit fu, int utcOffset)
        {
            if (adapter == null)
            {
                Id = 0;
                Name = string.Empty;
                return;
            }
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            Name = adapter.Name;
            Desc = adapter.Description;
            Id = adapter.Id;
            Address = adapter.Address;
            LastUpdate = ElreLioUtils.GetSortedDatetime(adapter.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(adapter.LastUpdate, this.utcOffset);
            StatusText = GetStatusText(adapter);
            // GetImage reads FieldUnit through HasMajorIssue, so FieldUnit has to be assigned
            // first, as it is above.
            StatusImage = GetImage(adapter);
            DetailedStatus = GetDetailedStatus(adapter);
            Longitude = adapter.Longitude;
            Latitude = adapter.Latitude;
            if (adapter.LinkType == LinkTypeEthernet)
            {
                // The address is reinterpreted as an unsigned value and formatted as an IP address
                // by SrcDecAdapterBL.
                LinkInfo = "IP " + SrcDecAdapterBL.GetIpAddress((uint)adapter.Address);
            }
            else
            {
                // Any link type other than the Ethernet value is shown as RS-232.
                LinkInfo = "RS-232  RSLink-" + (adapter.Address - FirstRslinkAddress).ToString();
            }
            diagInfo = XmlHelper.DeserializeFromJson<SYTAREX.Service.Interfaces.DataEntities.SrcDecAdapterDiag>(adapter.DiagInfo);
            if (diagInfo != null)
            {
                // The current is inserted as given, while the voltage is rounded to two decimals,
                // so 24.5 becomes "24.50 volts".
                TW_Current = string.Format("{0} ma", diagInfo.TwoWireCurrent);
                TW_Voltage = string.Format("{0:0.00} volts", diagInfo.TwoWireVoltage);
                // LastSample and LastSampleStr are filled only when the diagnostics carry a
                // timestamp.
                if (diagInfo.LastUpdate != null)
                {
                    LastSample = ElreLioUtils.GetSortedDatetime(diagInfo.LastUpdate, this.utcOffset);
                    LastSampleStr = Utilities.GetFormattedDateTime(diagInfo.LastUpdate, this.utcOffset);
                }
            }
            
        }

        /// <summary>
        /// The lookup record supplies SlotIndex as the address and has no link or diagnostic data,
        /// so LinkInfo, the two-wire fields and LastSample stay null.
        /// </summary>
        public SrcDecAdapterModel(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData adapter, FieldUnit fu, int utcOffset)
        {
            if (adapter == null)
            {
                Id = 0;
                Name = string.Empty;
                return;
            }
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            Name = adapter.Name;
            Desc = adapter.Description;
            Id = adapter.Id;
            Address = (int)adapter.SlotIndex;
            LastUpdate = ElreLioUtils.GetSortedDatetime(adapter.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(adapter.LastUpdate, this.utcOffset);
            StatusText = GetStatusText(adapter);
            StatusImage = GetImage(adapter);
            DetailedStatus = GetDetailedStatus(adapter);
            Longitude = adapter.Longitude;
            Latitude = adapter.Latitude;
        }

        /// <summary>
        /// A missing status is treated as 0, so the image becomes "deca_c", plus "_p" if the field
        /// unit has a major issue.
        /// </summary>
        private string GetImage(SrcDecAdapter adapter)
        {
            return GetImage(adapter.Status.GetValueOrDefault());
        }
        private string GetImage(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData adapter)
        {
            return GetImage(adapter.Status);
        }
        /// <summary>
        /// The name is assembled as "deca_", then "o" or "c" from the opened bit, then "_a" if any
        /// of the four fault bits is set, then "_p" for a major field-unit issue. For example,
        /// status 0x40000001 with no major issue gives "deca_o_a".
        /// </summary>
        private string GetImage(int status)
        {
            const int cmLinkBit = StatusCommLinkFailed;
            const int cmDfailBit = StatusDiagFailed;

            StringBuilder sb = new StringBuilder();
            sb.Append("deca_");

            if ((status & StatusOpened) != 0)
            {
                sb.Append("o");
            }
            else
            {
                sb.Append("c");
            }

            if ((status & cmLinkBit) != 0 ||
                (status & cmDfailBit) != 0 ||
                (status & StatusHasCommFailElement) != 0 ||
                (status & StatusHasHardwareFailElement) != 0)
            {
                sb.Append("_a");
            }
            bool hasIssues = FieldUnitBL.HasMajorIssue(FieldUnit);
            if (hasIssues)
            {
                sb.Append("_p");
            }

            return sb.ToString();
        }

        private string GetStatusText(SrcDecAdapter adapter)
        {
            var status = adapter.Status.GetValueOrDefault();
            return GetStatusText(status);
        }

        private string GetStatusText(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData adapter)
        {
            var status = adapter.Status;
            return GetStatusText(status);
        }

        /// <summary>
        /// The bits are checked in priority order and the first match wins. For status 0x41, the
        /// comm-link text is returned and the diagnostic failure is not reported.
        /// </summary>
        private string GetStatusText(int status)
        {
            if ((status & StatusCommLinkFailed) != 0)
            {
                return IccDictionary.CommFail;
            }
            else if ((status & StatusDiagFailed) != 0)
            {
                return SytarexDictionary.TwoWire_Failure;
            }
            else if ((status & StatusHasHardwareFailElement) != 0)
            {
                return IccDictionary.FieldUnitStatus_HasHardwareFailElement;
            }
            else if ((status & StatusHasCommFailElement) != 0)
            {
                return IccDictionary.FieldUnitStatus_HasCommFailElement;
            }

            return string.Empty;
        }

        /// <summary>
        /// Operate is evaluated first, and IsCanOperate caches whatever level it gets, even one
        /// below Operate. IsCanEdit therefore answers from the cache without a second query.
        /// </summary>
        internal void PrepareAllData(SrcDecAdapter adapter)
        {
            CanOperate = IsCanOperate(adapter);
            CanEdit = IsCanEdit(adapter);
        }



        private bool IsCanOperate(SrcDecAdapter adapter)
        {
            if (authority.HasValue)
                return authority >= (int)Role.AccessType.Operate;

            if (adapter == null)
                return false;

            // Both id arguments are the adapter's field-unit id, so the rights come from the
            // owning field unit.
            var at = User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, adapter.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, adapter.FieldUnitId);
            // Stored before the threshold comparison, so a failed operate check also fixes the
            // result of the later edit check.
            authority = (int)at;
            if (at >= Role.AccessType.Operate)
            {
                return true;
            }

            return false;
        }

        private bool IsCanEdit(SrcDecAdapter adapter)
        {
            if (authority.HasValue)
                return authority >= (int)Role.AccessType.EditAll;

            if (adapter == null)
                return false;

            var at = User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, adapter.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, adapter.FieldUnitId);
            authority = (int)at;
            if (at >= Role.AccessType.EditAll)
            {
                return true;
            }

            return false;
        }


        #region IEntity
        public int Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string StatusImage { get; set; }
        public bool IsAlarm { get; set; }
        public string FailureStr
        {
            get
            {
                return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
            }
        }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }
        public int AccessId { get; set; }

        public int Address { get; set; }
        public string LinkInfo { get; set; }
        public string TW_Current { get; set; }
        public string TW_Voltage { get; set; }

        private int? authority { get; set; }

        public bool CanOperate { get; set; }
        public bool CanEdit { get; set; }

        public string DownloadStage { get; set; }
        public string UploadStage { get; set; }

        public UserModel User { get; set; }

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.SrcDecAdapter, Latitude, Longitude);
        }

        public string BaseClass
        {
            get
            {
                return "deca";
            }
        }

        public bool CanSample
        {
            get
            {
                return CanOperate;
            }
        }

        public int EntityType
        {
            get
            {
                return 17;
            }
        }

        public string ModuleType { get; set; }

        public string DetailedStatus { get; set; }

        private string GetDetailedStatus(SrcDecAdapter adapter)
        {
            // The cast to UInt32 keeps the bit pattern, so the masks test the same bits as in the
            // int-based methods.
            UInt32 status = (UInt32)adapter.Status.GetValueOrDefault();
            return GetDetailedStatus(status);
        }
        private string GetDetailedStatus(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData adapter)
        {
            UInt32 status = (UInt32)adapter.Status;
            return GetDetailedStatus(status);
        }
        /// <summary>
        /// Only the comm-link and diagnostic bits count, in that order, and anything else reports
        /// StatusOK. Status 0x10000000, for example, gives StatusOK here while GetStatusText
        /// reports the hardware-fail element.
        /// </summary>
        private string GetDetailedStatus(UInt32 status)
        {
            string state = string.Empty;

            if((status & StatusCommLinkFailed) > 0)
            {
                state = IccDictionary.PiuDef_Failure_CommFailure;
            }
            else if((status & StatusDiagFailed) != 0)
            {
                state = SytarexDictionary.TwoWire_Failure;
            }

            if (string.IsNullOrEmpty(state))
                return SytarexDictionary.StatusOK;

            return state;
        }

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// The adapter must be non-null, since its Id is read for every decoder. A null list leaves
        /// Decoders unchanged. Each decoder whose OwnerId matches is wrapped in a SrcDecModel that
        /// shares this FieldUnit and UTC offset, and only its link is kept.
        /// </summary>
        internal void BuildDecoders(SrcDecAdapter adapter, List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> decoders)
        {
            if(decoders != null)
            {
                foreach( var d in decoders)
                {
                    if(d.OwnerId == adapter.Id)
                    {
                        var model = new SrcDecModel(d, FieldUnit, this.utcOffset);
                        Decoders.Add(model.GetEntityLink());
                    }
                }
            }
        }

        /// <summary>
        /// Setting the location follows the edit permission.
        /// </summary>
        public bool CanSetLocation { get { return CanEdit; } }
        #endregion IEntity
    }
}
