/*
 * Represents one entry in a VirtualAI's add/subtract list: an IsAdd flag, an AI number, an
 * InternalNumber, and the VirtualAIId key with its VirtualAI navigation property. Assigning
 * VirtualAI refreshes a private one-item tracker collection and then sets VirtualAIId from the
 * parent's Id, so the key and the reference change together. The constructor registers both
 * parent-side property names in ParentProperties. Setters return early on equal values, and
 * IEquatable compares EntityIdentifier when one is set.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class VirtualAIAddSubtractAI : TrackableEntities.Client.ModelBase<VirtualAIAddSubtractAI>, IEquatable<VirtualAIAddSubtractAI>, TrackableEntities.ITrackable, SYTAREX.Domain.IValidatedModel
    {
        private int _Id;
        private int _VirtualAIId;
        private bool _IsAdd;
        private int _AI;
        private int _InternalNumber;
        private VirtualAI _VirtualAI;

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

       #region Constructor Logic

        public VirtualAIAddSubtractAI()
        {
            // These are plain strings that must match the VirtualAI and VirtualAIChangeTracker
            // property names exactly; renaming either property does not update them.
            ParentProperties.Add("VirtualAI");
            ParentProperties.Add("VirtualAIChangeTracker");
        }

        #endregion

        /// <summary>Get the Id field (Property for a complex key must be namded as Id).</summary>
        public int GetId() 
		{
			return this.Id;
		}

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public int VirtualAIId
        {
            get { return _VirtualAIId; }
            set
            {
                if (object.Equals(value, _VirtualAIId)) return;
                _VirtualAIId = value;
                NotifyPropertyChanged("VirtualAIId");
            }
        }

        [DataMember]
        public bool IsAdd
        {
            get { return _IsAdd; }
            set
            {
                // object.Equals on boxed bools compares values, so setting the same flag again
                // raises nothing.
                if (object.Equals(value, _IsAdd)) return;
                _IsAdd = value;
                NotifyPropertyChanged("IsAdd");
            }
        }

        [DataMember]
        public int AI
        {
            get { return _AI; }
            set
            {
                if (object.Equals(value, _AI)) return;
                _AI = value;
                NotifyPropertyChanged("AI");
            }
        }

        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (object.Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }

        [DataMember]
        public VirtualAI VirtualAI
        {
            get { return _VirtualAI; }
            set
            {
                if (object.Equals(value, _VirtualAI)) return;
                _VirtualAI = value;
                // The parent is wrapped in a one-item ChangeTrackingCollection, or the tracker is
                // cleared when the parent is null.
                VirtualAIChangeTracker = _VirtualAI == null
                    ? null
                    : new ChangeTrackingCollection<VirtualAI> { _VirtualAI };
                NotifyPropertyChanged("VirtualAI");
                // VirtualAIId is a non-nullable int, so clearing the parent writes 0. For example,
                // a parent with Id 12 sets VirtualAIId to 12, and a later null sets it to 0; each
                // change raises its own notification after the VirtualAI one. The Id is copied at
                // assignment, so this setter does not reflect a later change to the parent's Id.
                VirtualAIId = _VirtualAI != null ? _VirtualAI.Id : 0;
            }
        }

        /// <summary>
        /// This is private and has no serializer attributes, so it is not written out; it only
        /// holds what the VirtualAI setter builds.
        /// </summary>
        private ChangeTrackingCollection<VirtualAI> VirtualAIChangeTracker { get; set; }

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        bool IEquatable<VirtualAIAddSubtractAI>.Equals(VirtualAIAddSubtractAI other)
        {
            // Identity comparison is used only when EntityIdentifier was set; otherwise
            // Equals(object) decides.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals((object)other);
        }
   }
}
