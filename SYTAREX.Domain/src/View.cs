/*
 * Models a named view, owned by a user and ordered by Index, that can nest: ParentView links
 * upward, ViewId holds the parent's key, and ChildViews holds change-tracked children. Assigning
 * ParentView keeps ViewId and a private one-item tracker collection in step with it. Assigning
 * ChildViews hands the collection this instance as its owner. The constructor creates an empty
 * ChildViews through its setter and lists that property in ExcludedProperties. Each setter returns
 * early on an equal value, so NotifyPropertyChanged runs only on a change, and IEquatable compares
 * by EntityIdentifier when one is set.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference on both serializers matters here because ParentView and ChildViews form cycles.
    /// With references, a parent and its children can be written without endless recursion.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class View : TrackableEntities.Client.ModelBase<View>, IEquatable<View>, TrackableEntities.ITrackable, SYTAREX.Domain.IValidatedModel, SYTAREX.Domain.IElement
    {
        private int _Id;
        private string _Name;
        private string _Description;
        private int _OwnerUser;
        /// <summary>
        /// This is nullable: null is the top-level case, a view with no parent.
        /// </summary>
        private int? _ViewId;
        private int _Index;
        private int _TimeStamp;
        private ChangeTrackingCollection<View> _ChildViews;
        private View _ParentView;

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

		#region Constructor Logic

    	public View()
   		{
		    // This goes through the ChildViews setter rather than the field, so the new collection
		    // gets SetOwner(this, "ChildViews") and a change notification.
		    ChildViews = new TrackableEntities.Client.ChangeTrackingCollection<View>();
            ExcludedProperties.Add("ChildViews");
        }

        #endregion

        /// <summary> Get the Id field (Property for a complex key must be namded as Id).</summary>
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
        public string Name
        {
            get { return _Name; }
            set
            {
                // object.Equals compares strings by content and treats two nulls as equal, so
                // reassigning the same text, or null over null, raises nothing.
                if (object.Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (object.Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [DataMember]
        public int OwnerUser
        {
            get { return _OwnerUser; }
            set
            {
                if (object.Equals(value, _OwnerUser)) return;
                _OwnerUser = value;
                NotifyPropertyChanged("OwnerUser");
            }
        }

        [DataMember]
        public int? ViewId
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
        public int Index
        {
            get { return _Index; }
            set
            {
                if (object.Equals(value, _Index)) return;
                _Index = value;
                NotifyPropertyChanged("Index");
            }
        }

        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        [DataMember]
        public ChangeTrackingCollection<View> ChildViews
        {
            get { return _ChildViews; }
            set
            {
                if (object.Equals(value, _ChildViews)) return;
                _ChildViews = value;
                NotifyPropertyChanged("ChildViews");
                // SetOwner runs only for a non-null collection and only after the notification;
                // assigning null just clears the field.
                if (_ChildViews != null)
                    _ChildViews.SetOwner(this, "ChildViews");
            }
        }

        [DataMember]
        public View ParentView
        {
            get { return _ParentView; }
            set
            {
                if (object.Equals(value, _ParentView)) return;
                _ParentView = value;
                // The parent is wrapped in a one-item ChangeTrackingCollection, or the tracker is
                // cleared when the parent is null.
                ViewChangeTracker = _ParentView == null
                    ? null
                    : new ChangeTrackingCollection<View> { _ParentView };
                NotifyPropertyChanged("ParentView");
                // This runs after the ParentView notification and raises its own through the
                // ViewId setter. For example, a parent with Id 7 sets ViewId to 7, and null sets
                // it to null. The Id is copied at assignment, so this setter does not carry over a
                // later change to the parent's Id.
                ViewId = value == null ? (int?)null : value.Id;
            }
        }

        /// <summary>
        /// This is private and has no DataMember or JsonProperty, so neither serializer writes it;
        /// it only holds the wrapper built by the ParentView setter.
        /// </summary>
        private ChangeTrackingCollection<View> ViewChangeTracker { get; set; }

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        bool IEquatable<View>.Equals(View other)
        {
            // A default Guid means no identifier was set, so the Equals(object) overload decides
            // instead.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals((object)other);
        }
    }
}
