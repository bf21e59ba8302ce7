/*
 * Holds one parameter profile as a change-notifying entity. Each public property in the second
 * partial declaration stores into a private backing field and calls NotifyPropertyChanged with a
 * lambda naming that property, but only when the new value differs from the stored one. IsEnabled
 * is not stored; it is derived from AutoInsert each time it is read. Equality through IEquatable
 * compares EntityIdentifier unless it is Guid.Empty, in which case it falls back to base.Equals.
 * Both partial declarations compile into one type, so members can move between them without other
 * changes.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public partial class FUParametersProfile : ModelBase<FUParametersProfile>, IEquatable<FUParametersProfile>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Computed as the inverse of AutoInsert: AutoInsert true gives false, and false gives
        /// true. NotMapped keeps Entity Framework from expecting a column for it, and it has no
        /// DataMember. With no setter it can't be assigned or filled in by deserialization. It is
        /// recomputed on every read and raises no change notification of its own.
        /// </summary>
        [NotMapped]
        public bool IsEnabled
        {
            get
            {
                if (AutoInsert)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Sets no property, so numbers start at 0, Name, Description and ShortPowerFail start at
        /// null, and AutoInsert starts at false, which makes a new profile report IsEnabled as
        /// true.
        /// </summary>
        public FUParametersProfile()
        {
        }

        /// <summary>
        /// Reads the Id property rather than the field, so it returns the latest value assigned
        /// through either path.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

    }

    partial class FUParametersProfile
    {
        /// <summary>
        /// Backing fields for the public properties below. Code that writes a field directly skips
        /// both the equality guard and the change notification of the matching setter.
        /// </summary>
        private int _Id;
        private int _UncontrolWaterStabilityTime;
        private int _UncontrolFertStabilityTime;
        private int _StillUncontrolledTime;
        private int _FlowCheckWait;
        private byte _LoggerAlmostFull;
        private byte _ProgramDebtOption;
        private string _Name;
        private string _Description;
        private int _MaxOutputsAtOnce;
        /// <summary>
        /// Nullable, unlike the other numeric settings. Null stands for no value, and replacing
        /// null with a number, or a number with null, counts as a change.
        /// </summary>
        private int? _ShortPowerFail;
        private bool _AutoInsert;
        private int _TimeStamp;
        /// <summary>
        /// Serialized by Json.NET and by the data contract serializer through its attributes. It is
        /// separate storage from EntityIdentifier, and the equality method below reads only
        /// EntityIdentifier.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Both ints are boxed and compared with the static object.Equals, so assigning the
                // current value returns before the write and raises no notification. Each setter
                // in this class repeats this guard.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged(m => m.Id);
            }
        }
        [DataMember]
        public int UncontrolWaterStabilityTime
        {
            get { return _UncontrolWaterStabilityTime; }
            set
            {
                if (Equals(value, _UncontrolWaterStabilityTime)) return;
                _UncontrolWaterStabilityTime = value;
                NotifyPropertyChanged(m => m.UncontrolWaterStabilityTime);
            }
        }
        [DataMember]
        public int UncontrolFertStabilityTime
        {
            get { return _UncontrolFertStabilityTime; }
            set
            {
                if (Equals(value, _UncontrolFertStabilityTime)) return;
                _UncontrolFertStabilityTime = value;
                NotifyPropertyChanged(m => m.UncontrolFertStabilityTime);
            }
        }
        /// <summary>
        /// Tempo (em segundos) que pode ficar sem fluxo, sem enviar um alarme.
        /// Apos este tempo, Envia um alarme para ser avaliado pelo usuario.
        /// </summary>
        [DataMember]
        public int StillUncontrolledTime
        {
            get { return _StillUncontrolledTime; }
            set
            {
                if (Equals(value, _StillUncontrolledTime)) return;
                _StillUncontrolledTime = value;
                NotifyPropertyChanged(m => m.StillUncontrolledTime);
            }
        }
        /// <summary>
        /// Tempo em segundos que a UC espera antes de checar o flow, quando entra em Fert
        /// </summary>
        [DataMember]
        public int FlowCheckWait
        {
            get { return _FlowCheckWait; }
            set
            {
                if (Equals(value, _FlowCheckWait)) return;
                _FlowCheckWait = value;
                NotifyPropertyChanged(m => m.FlowCheckWait);
            }
        }
        [DataMember]
        public byte LoggerAlmostFull
        {
            get { return _LoggerAlmostFull; }
            set
            {
                // A byte, so the range is 0 to 255; an int value must be cast explicitly before it
                // can be assigned here.
                if (Equals(value, _LoggerAlmostFull)) return;
                _LoggerAlmostFull = value;
                NotifyPropertyChanged(m => m.LoggerAlmostFull);
            }
        }
        /// <summary>
        /// Opcoes de atualizar, ou nao, o tempo de programa remanescente da programa (dFert com Debt) 
        /// </summary>
        [DataMember]
        public byte ProgramDebtOption
        {
            get { return _ProgramDebtOption; }
            set
            {
                if (Equals(value, _ProgramDebtOption)) return;
                _ProgramDebtOption = value;
                NotifyPropertyChanged(m => m.ProgramDebtOption);
            }
        }
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // object.Equals on strings compares ordinally and case-sensitively, so changing
                // only the letter case still counts as a change, while null compared with null
                // returns early.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged(m => m.Name);
            }
        }
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged(m => m.Description);
            }
        }
        /// <summary>
        /// Quantidade maxima de outputs ligados em uma mesma valvula
        /// </summary>
        [DataMember]
        public int MaxOutputsAtOnce
        {
            get { return _MaxOutputsAtOnce; }
            set
            {
                if (Equals(value, _MaxOutputsAtOnce)) return;
                _MaxOutputsAtOnce = value;
                NotifyPropertyChanged(m => m.MaxOutputsAtOnce);
            }
        }
        /// <summary>
        /// Tempo mínimo para desligar saídas na hora de resetar
        /// </summary>
        [DataMember]
        public int? ShortPowerFail
        {
            get { return _ShortPowerFail; }
            set
            {
                // A null int? boxes to null, so null against null returns early, while null
                // against any number, including 0, notifies.
                if (Equals(value, _ShortPowerFail)) return;
                _ShortPowerFail = value;
                NotifyPropertyChanged(m => m.ShortPowerFail);
            }
        }
        /// <summary>
        /// Se TRUE, informa que o registo foi inserido pelo SYTAREX
        /// e não deve ser deletado
        /// </summary>
        [DataMember]
        public bool AutoInsert
        {
            get { return _AutoInsert; }
            set
            {
                // Changing this also flips the value IsEnabled returns, but only AutoInsert is
                // named in the notification.
                if (Equals(value, _AutoInsert)) return;
                _AutoInsert = value;
                NotifyPropertyChanged(m => m.AutoInsert);
            }
        }
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged(m => m.TimeStamp);
            }
        }
        /// <summary>
        /// A private property that the two serializers still write and read because of its
        /// attributes; it is the key used by the equality method below.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// An explicit implementation, so it is reached only through an
        /// IEquatable&lt;FUParametersProfile&gt; reference, such as the one
        /// EqualityComparer&lt;FUParametersProfile&gt;.Default uses in generic collections. A plain
        /// Equals(object) call does not come here. When the identifiers are in use, two profiles
        /// with the same identifier are equal even if their Id and settings differ.
        /// </summary>
        bool IEquatable<FUParametersProfile>.Equals(FUParametersProfile other)
        {
            return EntityIdentifier != Guid.Empty ? EntityIdentifier == other.EntityIdentifier : base.Equals(other);
        }
    }
}
