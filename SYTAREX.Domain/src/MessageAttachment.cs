/*
 * Stores one string payload attached to a message to send, keyed by Id and MessageToSendId. Scalar
 * setters skip equal values, and otherwise store the value and raise PropertyChanged. Assigning
 * MessageToSend wraps it in a one-item ChangeTrackingCollection and raises the notification. It
 * then sets MessageToSendId from the message's Id, or to 0 for null. The constructor registers the
 * reference and the tracker by name as parent properties.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;

    /// <summary>
    /// MessageAttachment Model
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class MessageAttachment : TrackableEntities.Client.ModelBase<MessageAttachment>, IEquatable<MessageAttachment>, ITrackable, IValidatedModel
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
	            if (Equals(value, _Id)) return;
	            _Id = value;
	            NotifyPropertyChanged("Id");
	        }
	    }
			
        private string _Data;
	    [System.Runtime.Serialization.DataMember]
	    public string Data
	    {
	        get { return _Data; }
	        set
	        {
	            // Strings are compared by content, so assigning an equal string that is a
	            // different instance raises no notification.
	            if (Equals(value, _Data)) return;
	            _Data = value;
	            NotifyPropertyChanged("Data");
	        }
	    }
			
        private int _MessageToSendId;
	    [System.Runtime.Serialization.DataMember]
	    public int MessageToSendId
	    {
	        get { return _MessageToSendId; }
	        set
	        {
	            if (Equals(value, _MessageToSendId)) return;
	            _MessageToSendId = value;
	            NotifyPropertyChanged("MessageToSendId");
	        }
	    }
	
        #endregion
        #region Navigation Properties
    
        private MessageToSend _MessageToSend;
        /// <summary>
        /// For reference navigation properties only
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public MessageToSend MessageToSend
        {
            get { return _MessageToSend; }
            set
            {
                // An equal message returns early in any tracking state, leaving both the tracker
                // and the key untouched.
                if (Equals(value, _MessageToSend)) return;
                _MessageToSend = value;
                MessagesToSendChangeTracker = _MessageToSend != null ? 
                new ChangeTrackingCollection<MessageToSend> { _MessageToSend } : null;
                // The notification comes before the key update, so handlers still see the old
                // MessageToSendId. Assigning null then sets the key to 0.
                NotifyPropertyChanged("MessageToSend");
                if (_MessageToSend != null)
                    MessageToSendId = _MessageToSend.Id;
                else
                    MessageToSendId = 0;
                
            }
        }

        /// <summary>
        /// The tracker property's name differs from the navigation property's name, and the
        /// constructor registers this exact name.
        /// </summary>
        private ChangeTrackingCollection<MessageToSend> MessagesToSendChangeTracker { get; set; }
    
        #endregion
        #region ChangeTrackingCollections
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMemberAttribute()]
		private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// A non-empty EntityIdentifier settles equality by Guid alone. Otherwise Equals(object) is
        /// used.
        /// </summary>
        bool IEquatable<MessageAttachment>.Equals(MessageAttachment other)
		{
		    if (EntityIdentifier != new Guid())
		        return this.EntityIdentifier == other.EntityIdentifier;

			return this.Equals(other);
		}	
		#endregion
    	public MessageAttachment()
        {
            // Both strings must match their property names exactly.
            ParentProperties.Add("MessageToSend");
            ParentProperties.Add("MessagesToSendChangeTracker");
        }
		#region trackable
		public int GetId()
        {
            return Id;
        }
		#endregion
    }
}
