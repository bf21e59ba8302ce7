/*
 * Stores per-view details, a ViewId with two string fields UsedElements and ViewItems, as a
 * change-tracked entity serialized by Json.NET and DataContract. Each setter returns early when
 * the new value equals the stored one, so NotifyPropertyChanged fires only on a change. Equality
 * through IEquatable uses EntityIdentifier when it is set and falls back to Equals(object)
 * otherwise.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class ViewDetails : TrackableEntities.Client.ModelBase<ViewDetails>, IEquatable<ViewDetails>, TrackableEntities.ITrackable, SYTAREX.Domain.IValidatedModel
    {
        private int _Id;
        /// <summary>
        /// This is a plain int key with no navigation property in this class, so nothing here
        /// updates it from a view object; it stays 0 until set.
        /// </summary>
        private int _ViewId;
        private string _UsedElements;
        private string _ViewItems;

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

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
        public int ViewId
        {
            get { return _ViewId; }
            set
            {
                if (object.Equals(value, _ViewId)) return;
                _ViewId = value;
                NotifyPropertyChanged("ViewId");
            }
        }

        [DataMember]
        public string UsedElements
        {
            get { return _UsedElements; }
            set
            {
                // object.Equals compares the strings by content, so assigning an equal but
                // separate string instance raises no notification.
                if (object.Equals(value, _UsedElements)) return;
                _UsedElements = value;
                NotifyPropertyChanged("UsedElements");
            }
        }

        [DataMember]
        public string ViewItems
        {
            get { return _ViewItems; }
            set
            {
                if (object.Equals(value, _ViewItems)) return;
                _ViewItems = value;
                NotifyPropertyChanged("ViewItems");
            }
        }

        /// <summary>
        /// JsonProperty and DataMember make both serializers include this property even though it
        /// is private.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// This is an explicit implementation, reached only through an
        /// IEquatable&lt;ViewDetails&gt; reference.
        /// </summary>
        bool IEquatable<ViewDetails>.Equals(ViewDetails other)
        {
            // A default Guid means no identifier was set, so comparison falls through to
            // Equals(object).
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals((object)other);
        }
    }
}
