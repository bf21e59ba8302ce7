/*
 * Links an output to an irrigation program, along with its output type, internal number, two
 * accumulation flags, open and close delays and a timestamp. Primitive values go through SetValue
 * with their field and name. The IrrigationProgram reference sets IrrigationProgramId from the
 * assigned program and wraps that program in a one-item ChangeTrackingCollection. The constructor
 * registers both the reference and its tracker by name as parent properties. Equality uses the
 * EntityIdentifier Guid when it is set.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;
    
    /// <summary>
    /// IrrigationProgramValve Model
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class IrrigationProgramValve : TrackableEntities.Client.ModelBase<IrrigationProgramValve>, IEquatable<IrrigationProgramValve>, ITrackable, IValidatedModel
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
	        set { this.SetValue(value, ref _Id, "Id"); }
	    }
			
        private int _IrrigationProgramId;
	    [System.Runtime.Serialization.DataMember]
	    public int IrrigationProgramId
	    {
	        get { return _IrrigationProgramId; }
	        // The IrrigationProgram setter overwrites this key whenever a program is assigned, so
	        // a value set here directly lasts only until the next assignment.
	        set { this.SetValue(value, ref _IrrigationProgramId, "IrrigationProgramId"); }
	    }
			
        private int _OutputId;
	    [System.Runtime.Serialization.DataMember]
	    public int OutputId
	    {
	        get { return _OutputId; }
	        set { this.SetValue(value, ref _OutputId, "OutputId"); }
	    }
			
        private byte _OutputType;
	    [System.Runtime.Serialization.DataMember]
	    public byte OutputType
	    {
	        get { return _OutputType; }
	        set { this.SetValue(value, ref _OutputType, "OutputType"); }
	    }
			
        private int _InternalNumber;
	    [System.Runtime.Serialization.DataMember]
	    public int InternalNumber
	    {
	        get { return _InternalNumber; }
	        set { this.SetValue(value, ref _InternalNumber, "InternalNumber"); }
	    }
			
        private bool _AccumulateWater;
	    [System.Runtime.Serialization.DataMember]
	    public bool AccumulateWater
	    {
	        get { return _AccumulateWater; }
	        set { this.SetValue(value, ref _AccumulateWater, "AccumulateWater"); }
	    }
			
        private bool _AccumuateFert;
	    [System.Runtime.Serialization.DataMember]
	    public bool AccumuateFert
	    {
	        get { return _AccumuateFert; }
	        set { this.SetValue(value, ref _AccumuateFert, "AccumuateFert"); }
	    }
			
        private int _OpenDelay;
	    [System.Runtime.Serialization.DataMember]
	    public int OpenDelay
	    {
	        get { return _OpenDelay; }
	        set { this.SetValue(value, ref _OpenDelay, "OpenDelay"); }
	    }
			
        private int _CloseDelay;
	    [System.Runtime.Serialization.DataMember]
	    public int CloseDelay
	    {
	        get { return _CloseDelay; }
	        set { this.SetValue(value, ref _CloseDelay, "CloseDelay"); }
	    }
			
        private int _TimeStamp;
	    [System.Runtime.Serialization.DataMember]
	    public int TimeStamp
	    {
	        get { return _TimeStamp; }
	        set { this.SetValue(value, ref _TimeStamp, "TimeStamp"); }
	    }
	
        #endregion
        #region Navigation Properties
    
        private IrrigationProgram _IrrigationProgram;
        /// <summary>
        /// For reference navigation properties only
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public IrrigationProgram IrrigationProgram
        {
            get { return _IrrigationProgram; }
            set
            {
                // Equal assignments are skipped only when InTracking. Otherwise the tracker is
                // rebuilt and the key rewritten anyway.
                if (InTracking && Equals(value, _IrrigationProgram)) return;
                _IrrigationProgram = value;
                // A fresh single-item ChangeTrackingCollection replaces any earlier one, and a
                // null program clears it.
                IrrigationProgramChangeTracker = _IrrigationProgram != null ? 
                new ChangeTrackingCollection<IrrigationProgram> { _IrrigationProgram } : null;
                // For example, a program with Id 12 sets IrrigationProgramId to 12, and null
                // resets it to 0. This happens before any notification for IrrigationProgram is
                // raised.
                if (_IrrigationProgram != null)
                    IrrigationProgramId = _IrrigationProgram.Id;
                else
                    IrrigationProgramId = 0;
                // No PropertyChanged is raised for IrrigationProgram outside tracking, even when
                // the value really changed.
                if (InTracking) NotifyPropertyChanged("IrrigationProgram");
            }
        }
        private ChangeTrackingCollection<IrrigationProgram> IrrigationProgramChangeTracker { get; set; }
    
        #endregion

        #region ChangeTrackingCollections
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMemberAttribute()]
		private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// A non-empty EntityIdentifier decides equality on its own: matching Guids mean equal
        /// regardless of the other fields. With Guid.Empty, the call goes to Equals(object).
        /// </summary>
        bool IEquatable<IrrigationProgramValve>.Equals(IrrigationProgramValve other)
		{
		    if (EntityIdentifier != new Guid())
		        return this.EntityIdentifier == other.EntityIdentifier;

			return this.Equals(other);
		}	
		#endregion
    	/// <summary>
    	/// The names registered here must stay identical to the navigation property and its tracker
    	/// property.
    	/// </summary>
    	public IrrigationProgramValve()
        {
            ParentProperties.Add("IrrigationProgram");
            ParentProperties.Add("IrrigationProgramChangeTracker");
        }
		#region trackable
		/// <summary>
		/// Exposes the key as a method. The value is the same as the Id property.
		/// </summary>
		public int GetId()
        {
            return Id;
        }
		#endregion
    }
}
