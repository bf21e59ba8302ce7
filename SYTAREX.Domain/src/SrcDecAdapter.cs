using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SYTAREX.Common;
using System.ComponentModel;
using TrackableEntities.Client;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    [Serializable, DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
    public class SrcDecAdapter : TrackableEntities.Client.ModelBase<SrcDecAdapter>, IEquatable<SrcDecAdapter>, TrackableEntities.ITrackable, IValidatedModel, IElement
#if (!SILVERLIGHT)
        , IGISElement
#endif
    {
        #region order
        private int _Id;
        private int _IOModuleTypeID;
        private string _Name;
        private int _Address;
        private int _Port;
        private byte _LinkType;
        private int _FieldUnitId;
        private int _InternalNumber;
        private DateTime? _LastUpdate;
        private DateTime? _LastSample;
        private int? _Status;
        private string _Description;
        private int _TimeStamp;
        private ChangeTrackingCollection<SrcDec> _SrcDecs;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        private string _DiagInfo;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;


        #endregion
        #region impl


        public enum StatusBits : uint
        {
            CommFailure = 0x1,TWFailure = 0x40,HasElementHardwareFailure = 0x10000000,
            HasElementCommFailure = 0x20000000,HasDOOpen = 0x40000000,
        }

        public enum SrcDecAdapterEvents : int
        {
            AdapterCommStatusEvent = 2,
            AdapterDiagEvent = 4,
            DiscoverCompleted = 7,
            FinishDiscoverDecoders = 8,
        }

        #endregion

        [NotMapped]
        public DataClass.SrcDecAdapterStatusData ModuleStatus
        {
            get
            {
                SrcDecAdapterStatusData ret = new SrcDecAdapterStatusData();
                int status = this.Status.GetValueOrDefault();
                string tooltip = string.Empty;
                if ((status & 0x00000001) != 0)
                {
                    ret.ShowCommFailure = true;
                    tooltip += !string.IsNullOrWhiteSpace(tooltip) ? "\n" : string.Empty;
                    tooltip += SytarexDictionary.PiuDef_Failure_CommFailure;
                }
                if ((status & 0x00000040) != 0)
                {
                    ret.ShowTwoWireFailure = true;
                    tooltip += !string.IsNullOrWhiteSpace(tooltip) ? "\n" : string.Empty;
                    tooltip += SytarexDictionary.TwoWire_Failure;
                }
                ret.ToolTip = tooltip;
                return ret;
            }
        }
        public void StatusChanged(string property)
        {
            if (property == Utilities.GetPropertyName(() => Status))
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => ModuleStatus));
        }

        public static string GetAlarmStatusText(int status)
        {
            string retStatus = SytarexDictionary.StatusOK;
            if ((status & (int)StatusBits.CommFailure) != 0)
            {
                retStatus = Common.Utilities.SetStatusText(status, (int)StatusBits.CommFailure, retStatus, SytarexDictionary.CommFail, SytarexDictionary.CommFail);
            }
            else if ((status & (int)StatusBits.TWFailure) != 0)
                retStatus = SytarexDictionary.TwoWire_Failure;

            return retStatus;
        }

        public static string GetAlarmStatusTooltip(int status)
        {
            string retTooltip = string.Empty;
            return retTooltip;
        }
        public static Utilities.StatusType GetStatusType(int status)
        {

            Utilities.StatusType retVal = Utilities.StatusType.OK;
            retVal = Utilities.SetStatusType(status, (int)StatusBits.CommFailure, retVal, Utilities.StatusType.Error);
            return retVal;
        }


        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// default constructor
        /// </summary>
        public SrcDecAdapter()
        {
            this.SrcDecs = new ChangeTrackingCollection<SrcDec>();
            this.ExcludedProperties.Add("SrcDecs");
        }


        #region Properties

        /// <summary>
        /// gets/sets property Id
        /// </summary>
        [DataMember]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (object.Equals(value, this._Id)) return;
                this._Id = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Id));
            }
        }
        public int IOModuleTypeId
        {
            get
            {
                return this._IOModuleTypeID;
            }
            set
            {
                this._IOModuleTypeID = value;
            }
        }
        /// <summary>
        /// gets/sets property Name
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if (object.Equals(value, this._Name)) return;
                this._Name = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Name));
            }
        }

        /// <summary>
        /// gets/sets property Address
        /// </summary>
        [DataMember]
        public int Address
        {
            get
            {
                return this._Address;
            }
            set
            {
                if (object.Equals(value, this._Address)) return;
                this._Address = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Address));
            }
        }

        /// <summary>
        /// gets/sets property Port
        /// </summary>
        [DataMember]
        public int Port
        {
            get
            {
                return this._Port;
            }
            set
            {
                if (object.Equals(value, this._Port)) return;
                this._Port = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Port));
            }
        }

        /// <summary>
        /// gets/sets property LinkType
        /// </summary>
        [DataMember]
        public byte LinkType
        {
            get
            {
                return this._LinkType;
            }
            set
            {
                if (object.Equals(value, this._LinkType)) return;
                this._LinkType = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => LinkType));
            }
        }

        /// <summary>
        /// gets/sets property FieldUnitId
        /// </summary>
        [DataMember]
        public int FieldUnitId
        {
            get
            {
                return this._FieldUnitId;
            }
            set
            {
                if (object.Equals(value, this._FieldUnitId)) return;
                this._FieldUnitId = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => FieldUnitId));
            }
        }

        /// <summary>
        /// gets/sets property InternalNumber
        /// </summary>
        [DataMember]
        public int InternalNumber
        {
            get
            {
                return this._InternalNumber;
            }
            set
            {
                if (object.Equals(value, this._InternalNumber)) return;
                this._InternalNumber = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => InternalNumber));
            }
        }

        /// <summary>
        /// gets/sets property LastUpdate
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get
            {
                return this._LastUpdate;
            }
            set
            {
                if (object.Equals(value, this._LastUpdate)) return;
                this._LastUpdate = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => LastUpdate));
            }
        }

        /// <summary>
        /// gets/sets property LastSample
        /// </summary>
        [DataMember]
        public DateTime? LastSample
        {
            get
            {
                return this._LastSample;
            }
            set
            {
                if (object.Equals(value, this._LastSample)) return;
                this._LastSample = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => LastSample));
            }
        }

        /// <summary>
        /// gets/sets property Status
        /// </summary>
        [DataMember]
        public int? Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if (object.Equals(value, this._Status)) return;
                this._Status = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Status));
            }
        }

        /// <summary>
        /// gets/sets property Description
        /// </summary>
        [DataMember]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if (object.Equals(value, this._Description)) return;
                this._Description = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Description));
            }
        }

        /// <summary>
        /// gets/sets property TimeStamp
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                if (object.Equals(value, this._TimeStamp)) return;
                this._TimeStamp = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => TimeStamp));
            }
        }


        /// <summary>
        /// gets/sets navigation property SrcDecs
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<SrcDec> SrcDecs
        {
            get
            {
                return this._SrcDecs;
            }
            set
            {
                if (Object.Equals(value, this._SrcDecs)) return;
                this._SrcDecs = value;
                NotifyPropertyChanged(Utilities.GetPropertyName(() => SrcDecs));
                if (this._SrcDecs != null)
                    this._SrcDecs.SetOwner(this, Utilities.GetPropertyName(() => SrcDecs));
            }
        }


        /// <summary>
        /// gets/sets property Latitude
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get
            {
                return this._latitude;
            }
            set
            {
                if (object.Equals(value, this._latitude)) return;
                this._latitude = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Latitude));
            }
        }

        /// <summary>
        /// gets/sets property Longitude
        /// </summary>
        [DataMember]
        public double? Longitude
        {
            get
            {
                return this._longitude;
            }
            set
            {
                if (object.Equals(value, this._longitude)) return;
                this._longitude = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Longitude));
            }
        }

        /// <summary>
        /// gets/sets property Zoom
        /// </summary>
        [DataMember]
        public double? Zoom
        {
            get
            {
                return this._zoom;
            }
            set
            {
                if (object.Equals(value, this._zoom)) return;
                this._zoom = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Zoom));
            }
        }


        /// <summary>
        /// gets/sets property DiagInfo
        /// </summary>
        [DataMember]
        public string DiagInfo
        {
            get
            {
                return this._DiagInfo;
            }
            set
            {
                if (object.Equals(value, this._DiagInfo)) return;
                this._DiagInfo = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => DiagInfo));
            }
        }

        #endregion

        #region IEquatable
        /// <summary>
        /// Unique guid ID to identify entities.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Equals implementation used within TrackableEntities framework.
        /// </summary>
        bool IEquatable<SrcDecAdapter>.Equals(SrcDecAdapter other)
        {
            if (this.EntityIdentifier != default(Guid))
                return this.EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }
        #endregion
    }
}
