/*
 * Ties one valve, given by DOValveID, a byte Index and a short InternalNumber, to a filter
 * program. It holds both the FilterProgramId key and an optional FilterProgram reference.
 * Primitive setters store and notify only on a change. The FilterProgram setter also rebuilds a
 * single-item change tracker and then copies the program's Id into the key. The constructor
 * registers the navigation property and tracker names in ParentProperties.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Resources;
namespace SYTAREX.Domain {
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    public partial class FilterProgramValve : ModelBase<FilterProgramValve>, IEquatable<FilterProgramValve>, ITrackable, IValidatedModel {
        /// <summary>
        /// These two strings must match the names of the FilterProgram property and
        /// FilterProgramChangeTracker declared below, since nothing ties them together at compile
        /// time.
        /// </summary>
        public FilterProgramValve()
        {
            ParentProperties.Add("FilterProgram");
            ParentProperties.Add("FilterProgramChangeTracker");
        }

    
        #region Primitive Properties
    
        [JsonProperty]
        [DataMember]
	    private Guid _entityIdentity = default(Guid);

	    private int _Id;
	    public int GetId() {
            return this.Id;
        }
        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Object.Equals(value, _Id))
                    return;                
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
    
	    /// <summary>
	    /// The FilterProgram setter below also writes this key, so a value assigned directly here
	    /// is overwritten when a program is assigned later.
	    /// </summary>
	    private int _FilterProgramId;
	    /// <summary>
        /// Gets or sets the FilterProgramId value.
        /// </summary>
        [DataMember]
        public int FilterProgramId
        {
            get { return _FilterProgramId; }
            set
            {
                if (Object.Equals(value, _FilterProgramId))
                    return;                
                _FilterProgramId = value;
                NotifyPropertyChanged("FilterProgramId");
            }
        }
    
	    private int _DOValveID;
	    /// <summary>
        /// Gets or sets the DOValveID value.
        /// </summary>
        [DataMember]
        public int DOValveID
        {
            get { return _DOValveID; }
            set
            {
                if (Object.Equals(value, _DOValveID))
                    return;                
                _DOValveID = value;
                NotifyPropertyChanged("DOValveID");
            }
        }
    
	    /// <summary>
	    /// A byte index, so 0 to 255; InternalNumber below is a short, from -32768 to 32767.
	    /// </summary>
	    private byte _Index;
	    /// <summary>
        /// Gets or sets the Index value.
        /// </summary>
        [DataMember]
        public byte Index
        {
            get { return _Index; }
            set
            {
                if (Object.Equals(value, _Index))
                    return;                
                _Index = value;
                NotifyPropertyChanged("Index");
            }
        }
    
	    private short _InternalNumber;
	    /// <summary>
        /// Gets or sets the InternalNumber value.
        /// </summary>
        [DataMember]
        public short InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (Object.Equals(value, _InternalNumber))
                    return;                
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }
    
        #endregion
        
        #region Navigation Properties
    
        private FilterProgram _FilterProgram;
	    /// <summary>
	    /// Gets or sets the FilterProgram.
	    /// </summary>
        [DataMember]
        public FilterProgram FilterProgram
        {
            get
            {
                return _FilterProgram;
            }
            set
            {
                if (Object.Equals(value, _FilterProgram))
                    return;
                
                _FilterProgram = value;              
                // Replaced before notifying, so handlers of the FilterProgram change see a tracker
                // that holds exactly the new program, or null when it was cleared.
                FilterProgramChangeTracker = _FilterProgram != null ? new ChangeTrackingCollection<FilterProgram> { _FilterProgram } : null;
                NotifyPropertyChanged("FilterProgram");
                // The key is synced after the notification. A program with Id 12 writes 12
                // straight into the field, so no "FilterProgramId" event fires. Assigning null
                // goes through the property instead, setting 0 and notifying only if the key was
                // not already 0.
                if (_FilterProgram != null)
            	    _FilterProgramId = _FilterProgram.Id;
                else
            	    FilterProgramId = default(int);
            }
        }

        private ChangeTrackingCollection<FilterProgram> FilterProgramChangeTracker { get; set; }
        #endregion

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Used only through IEquatable&lt;FilterProgramValve&gt;. A set EntityIdentifier decides
        /// equality by GUID alone, and Guid.Empty falls back to Equals(object).
        /// </summary>
        bool IEquatable<FilterProgramValve>.Equals(FilterProgramValve other) {
            if(EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }
    }
}
