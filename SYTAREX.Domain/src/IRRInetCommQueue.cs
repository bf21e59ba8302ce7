/*
 * Holds one queued item for a field unit as a change-notifying entity: an integer key, a string
 * payload, a priority, a queue type and a related entity key. Each setter compares the new value
 * with the stored one and raises PropertyChanged only on a real change, so the base class sees
 * only actual edits. Equality prefers the serialized EntityIdentifier Guid when one is set and
 * otherwise defers to the general Equals(object).
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;

    /// <summary>
    /// IRRInetCommQueue Model
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class IRRInetCommQueue : TrackableEntities.Client.ModelBase<IRRInetCommQueue>, IEquatable<IRRInetCommQueue>, ITrackable, IValidatedModel
    {
        #region Primitive Properties
		
        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMemberAttribute()]
        private Guid _entityIdentity;
		
        private int _Id;
	    [System.Runtime.Serialization.DataMember]
	    public int Id
	    {
	        get { return _Id; }
	        set
	        {
	            // Equals(object, object) boxes both ints and compares their values, so assigning
	            // the current Id again returns before any notification.
	            if (Equals(value, _Id)) return;
	            _Id = value;
	            NotifyPropertyChanged("Id");
	        }
	    }
			
        private string _QueueItem;
	    [System.Runtime.Serialization.DataMember]
	    public string QueueItem
	    {
	        get { return _QueueItem; }
	        set
	        {
	            // Strings are compared by content and two nulls count as equal, so setting null
	            // over null, or an equal string that is another instance, raises nothing.
	            if (Equals(value, _QueueItem)) return;
	            _QueueItem = value;
	            NotifyPropertyChanged("QueueItem");
	        }
	    }
			
        private int _FieldUnitId;
	    [System.Runtime.Serialization.DataMember]
	    public int FieldUnitId
	    {
	        get { return _FieldUnitId; }
	        set
	        {
	            if (Equals(value, _FieldUnitId)) return;
	            _FieldUnitId = value;
	            NotifyPropertyChanged("FieldUnitId");
	        }
	    }
			
        private int _Priority;
	    [System.Runtime.Serialization.DataMember]
	    public int Priority
	    {
	        get { return _Priority; }
	        set
	        {
	            if (Equals(value, _Priority)) return;
	            _Priority = value;
	            NotifyPropertyChanged("Priority");
	        }
	    }
			
        private int _QueueType;
	    [System.Runtime.Serialization.DataMember]
	    public int QueueType
	    {
	        get { return _QueueType; }
	        set
	        {
	            if (Equals(value, _QueueType)) return;
	            _QueueType = value;
	            NotifyPropertyChanged("QueueType");
	        }
	    }
			
        private int _EntityId;
	    [System.Runtime.Serialization.DataMember]
	    public int EntityId
	    {
	        get { return _EntityId; }
	        set
	        {
	            if (Equals(value, _EntityId)) return;
	            _EntityId = value;
	            NotifyPropertyChanged("EntityId");
	        }
	    }
	
        #endregion
        #region ChangeTrackingCollections
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMemberAttribute()]
		private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// This is an explicit interface implementation. When EntityIdentifier is not Guid.Empty,
        /// two items are equal only if their identifiers match, even if every other field differs.
        /// Otherwise the call goes to Equals(object), not back into this member.
        /// </summary>
        bool IEquatable<IRRInetCommQueue>.Equals(IRRInetCommQueue other)
		{
		    if (EntityIdentifier != new Guid())
		        return this.EntityIdentifier == other.EntityIdentifier;

			return this.Equals(other);
		}	
		#endregion
		#region trackable
		/// <summary>
		/// Returns the integer Id, not the EntityIdentifier Guid that decides equality.
		/// </summary>
		public int GetId()
        {
            return Id;
        }
		#endregion
    }
}
