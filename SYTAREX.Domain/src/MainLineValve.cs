/*
 * Ties a valve, identified by DOValveID, to a main line. Scalar setters skip equal values, and
 * otherwise store the value and raise PropertyChanged. When MainLine changes, the setter wraps the
 * new line in a one-item ChangeTrackingCollection, raises the notification, and then copies the
 * line's Id into MainLineId. The constructor registers both the reference and its tracker as
 * parent properties.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;

    /// <summary>
    /// MainLineValve Model
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class MainLineValve : TrackableEntities.Client.ModelBase<MainLineValve>, IEquatable<MainLineValve>, ITrackable, IValidatedModel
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
			
        private int _DOValveID;
	    [System.Runtime.Serialization.DataMember]
	    public int DOValveID
	    {
	        get { return _DOValveID; }
	        set
	        {
	            if (Equals(value, _DOValveID)) return;
	            _DOValveID = value;
	            NotifyPropertyChanged("DOValveID");
	        }
	    }
	
        #endregion
        #region Navigation Properties
    
        private MainLine _MainLine;
        /// <summary>
        /// For reference navigation properties only
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public MainLine MainLine
        {
            get { return _MainLine; }
            set
            {
                // Equal assignments return early whether or not the entity is in tracking.
                if (Equals(value, _MainLine)) return;
                _MainLine = value;
                MainLineChangeTracker = _MainLine != null ? 
                new ChangeTrackingCollection<MainLine> { _MainLine } : null;
                // The MainLine notification is raised before MainLineId is updated, so a handler
                // for it still reads the previous key. Example: replacing a line with Id 3 by one
                // with Id 5 notifies MainLine while MainLineId is still 3, then the key becomes 5
                // and raises its own notification.
                NotifyPropertyChanged("MainLine");
                if (_MainLine != null)
                    MainLineId = _MainLine.Id;
                else
                    MainLineId = 0;
                
            }
        }

        /// <summary>
        /// This tracker is rebuilt on every accepted MainLine assignment, and it is null whenever
        /// MainLine is null.
        /// </summary>
        private ChangeTrackingCollection<MainLine> MainLineChangeTracker { get; set; }
    
        #endregion
        #region ChangeTrackingCollections
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMemberAttribute()]
		private Guid EntityIdentifier { get; set; }
        bool IEquatable<MainLineValve>.Equals(MainLineValve other)
		{
		    if (EntityIdentifier != new Guid())
		        return this.EntityIdentifier == other.EntityIdentifier;

			return this.Equals(other);
		}	
		#endregion
    	/// <summary>
    	/// Registers both names as parent properties. Renaming either property requires updating
    	/// these strings.
    	/// </summary>
    	public MainLineValve()
        {
            ParentProperties.Add("MainLine");
            ParentProperties.Add("MainLineChangeTracker");
        }
		#region trackable
		public int GetId()
        {
            return Id;
        }
		#endregion
    }
}
