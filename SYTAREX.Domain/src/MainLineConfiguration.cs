/*
 * Records a configuration entry for a main line: its key, the main line key, an OpDomain value and
 * a DateTime. Each setter returns early when the new value equals the stored one, and otherwise
 * stores it and raises PropertyChanged with the property name. There is no navigation property
 * here, so MainLineId changes only when it is set directly.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;

    /// <summary>
    /// MainLineConfiguration Model
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class MainLineConfiguration : TrackableEntities.Client.ModelBase<MainLineConfiguration>, IEquatable<MainLineConfiguration>, ITrackable, IValidatedModel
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
	            // Reassigning the same Id returns before any notification is raised.
	            if (Equals(value, _Id)) return;
	            _Id = value;
	            NotifyPropertyChanged("Id");
	        }
	    }
			
        private int _MainLineId;
	    [System.Runtime.Serialization.DataMember]
	    public int MainLineId
	    {
	        get { return _MainLineId; }
	        set
	        {
	            if (Equals(value, _MainLineId)) return;
	            _MainLineId = value;
	            NotifyPropertyChanged("MainLineId");
	        }
	    }
			
        private int _OpDomain;
	    [System.Runtime.Serialization.DataMember]
	    public int OpDomain
	    {
	        get { return _OpDomain; }
	        set
	        {
	            if (Equals(value, _OpDomain)) return;
	            _OpDomain = value;
	            NotifyPropertyChanged("OpDomain");
	        }
	    }
			
        private DateTime _Date;
	    [System.Runtime.Serialization.DataMember]
	    public DateTime Date
	    {
	        get { return _Date; }
	        set
	        {
	            // DateTime equality compares ticks and ignores Kind. So a UTC value and a local
	            // value with the same ticks count as unchanged and raise nothing.
	            if (Equals(value, _Date)) return;
	            _Date = value;
	            NotifyPropertyChanged("Date");
	        }
	    }
	
        #endregion
        #region ChangeTrackingCollections
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMemberAttribute()]
		private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// Uses EntityIdentifier when it is not Guid.Empty. Otherwise it falls back to
        /// Equals(object).
        /// </summary>
        bool IEquatable<MainLineConfiguration>.Equals(MainLineConfiguration other)
		{
		    if (EntityIdentifier != new Guid())
		        return this.EntityIdentifier == other.EntityIdentifier;

			return this.Equals(other);
		}	
		#endregion
		#region trackable
		/// <summary>
		/// Returns the integer Id, not the Guid used for equality.
		/// </summary>
		public int GetId()
        {
            return Id;
        }
		#endregion
    }
}
