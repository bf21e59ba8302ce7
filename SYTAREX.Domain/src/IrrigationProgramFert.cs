/*
 * Describes one fertilizer entry of an irrigation program: the program and fert pump it belongs
 * to, water before and after fertilizing, quantities, flow, remaining amounts and a timestamp,
 * plus three further serialized values. Primitive setters go through SetValue, each with its own
 * backing field by reference and its property name. The IrrigationProgram reference keeps
 * IrrigationProgramId in step with the assigned program and wraps that program in a one-item
 * ChangeTrackingCollection. The constructor registers both by name as parent properties. Both
 * serializers preserve object references, so shared or cyclic references in the graph are written
 * once and then referred to.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;
    
    /// <summary>
    /// IrrigationProgramFert Model
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class IrrigationProgramFert : TrackableEntities.Client.ModelBase<IrrigationProgramFert>, IEquatable<IrrigationProgramFert>, ITrackable, IValidatedModel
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
	        // Each primitive setter passes its own field and its exact property name. Keep the two
	        // in step when adding or renaming a property.
	        set { this.SetValue(value, ref _Id, "Id"); }
	    }
			
        private int _IrrigationProgramId;
	    [System.Runtime.Serialization.DataMember]
	    public int IrrigationProgramId
	    {
	        get { return _IrrigationProgramId; }
	        // The IrrigationProgram setter also writes this key, so it follows whatever program
	        // object is assigned.
	        set { this.SetValue(value, ref _IrrigationProgramId, "IrrigationProgramId"); }
	    }
			
        private int _FertPumpId;
	    [System.Runtime.Serialization.DataMember]
	    public int FertPumpId
	    {
	        get { return _FertPumpId; }
	        set { this.SetValue(value, ref _FertPumpId, "FertPumpId"); }
	    }
			
        private int _InternalNumber;
	    [System.Runtime.Serialization.DataMember]
	    public int InternalNumber
	    {
	        get { return _InternalNumber; }
	        set { this.SetValue(value, ref _InternalNumber, "InternalNumber"); }
	    }
			
        private double _PreFertWater;
	    [System.Runtime.Serialization.DataMember]
	    public double PreFertWater
	    {
	        get { return _PreFertWater; }
	        set { this.SetValue(value, ref _PreFertWater, "PreFertWater"); }
	    }
			
        private double _PostFertWater;
	    [System.Runtime.Serialization.DataMember]
	    public double PostFertWater
	    {
	        get { return _PostFertWater; }
	        set { this.SetValue(value, ref _PostFertWater, "PostFertWater"); }
	    }
			
        private double _OrgPreFertWater;
	    [System.Runtime.Serialization.DataMember]
	    public double OrgPreFertWater
	    {
	        get { return _OrgPreFertWater; }
	        set { this.SetValue(value, ref _OrgPreFertWater, "OrgPreFertWater"); }
	    }
			
        private byte _FertBasis;
	    [System.Runtime.Serialization.DataMember]
	    public byte FertBasis
	    {
	        get { return _FertBasis; }
	        set { this.SetValue(value, ref _FertBasis, "FertBasis"); }
	    }
			
        private byte _FieldIrrigationBasis;
	    [System.Runtime.Serialization.DataMember]
	    public byte FieldIrrigationBasis
	    {
	        get { return _FieldIrrigationBasis; }
	        set { this.SetValue(value, ref _FieldIrrigationBasis, "FieldIrrigationBasis"); }
	    }
			
        private byte _FertType;
	    [System.Runtime.Serialization.DataMember]
	    public byte FertType
	    {
	        get { return _FertType; }
	        set { this.SetValue(value, ref _FertType, "FertType"); }
	    }
			
        private double _FertQuantity;
	    [System.Runtime.Serialization.DataMember]
	    public double FertQuantity
	    {
	        get { return _FertQuantity; }
	        set { this.SetValue(value, ref _FertQuantity, "FertQuantity"); }
	    }
			
        private double _OrgFertQuantity;
	    [System.Runtime.Serialization.DataMember]
	    public double OrgFertQuantity
	    {
	        get { return _OrgFertQuantity; }
	        set { this.SetValue(value, ref _OrgFertQuantity, "OrgFertQuantity"); }
	    }
			
        private double _RemainingFert;
	    [System.Runtime.Serialization.DataMember]
	    public double RemainingFert
	    {
	        get { return _RemainingFert; }
	        set { this.SetValue(value, ref _RemainingFert, "RemainingFert"); }
	    }
			
        private double _RemainingPreFert;
	    [System.Runtime.Serialization.DataMember]
	    public double RemainingPreFert
	    {
	        get { return _RemainingPreFert; }
	        set { this.SetValue(value, ref _RemainingPreFert, "RemainingPreFert"); }
	    }
			
        private double _FertFlow;
	    [System.Runtime.Serialization.DataMember]
	    public double FertFlow
	    {
	        get { return _FertFlow; }
	        set { this.SetValue(value, ref _FertFlow, "FertFlow"); }
	    }
			
        /// <summary>
        /// This is nullable, so null is a third state besides true and false, and readers must
        /// handle it.
        /// </summary>
        private bool? _ForceSendQuantities;
	    [System.Runtime.Serialization.DataMember]
	    public bool? ForceSendQuantities
	    {
	        get { return _ForceSendQuantities; }
	        set { this.SetValue(value, ref _ForceSendQuantities, "ForceSendQuantities"); }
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
                // An equal assignment returns early only while InTracking. Outside tracking,
                // assigning the same program still rebuilds the tracker and rewrites the key.
                if (InTracking && Equals(value, _IrrigationProgram)) return;
                _IrrigationProgram = value;
                // The setter wraps the program in a fresh one-item ChangeTrackingCollection, which
                // replaces any previous tracker. A null program leaves no tracker.
                IrrigationProgramChangeTracker = _IrrigationProgram != null ? 
                new ChangeTrackingCollection<IrrigationProgram> { _IrrigationProgram } : null;
                // This keeps the foreign key in step with the program. For example, assigning a
                // program whose Id is 7 sets IrrigationProgramId to 7, and assigning null sets it
                // to 0. This write happens before the IrrigationProgram notification below, so
                // handlers for that notification already see the new key.
                if (_IrrigationProgram != null)
                    IrrigationProgramId = _IrrigationProgram.Id;
                else
                    IrrigationProgramId = 0;
                // The notification is raised only while InTracking, so assignments outside
                // tracking stay silent for this property.
                if (InTracking) NotifyPropertyChanged("IrrigationProgram");
            }
        }
        /// <summary>
        /// Holds the one-item collection built by the setter. Its name is registered in the
        /// constructor alongside IrrigationProgram.
        /// </summary>
        private ChangeTrackingCollection<IrrigationProgram> IrrigationProgramChangeTracker { get; set; }
    
        #endregion
        #region Non Persisted
    
        /// <summary>
        /// The value is whatever was last assigned. This class does not derive it from the
        /// quantities or water amounts above.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double WaterFertRatio
        {
            get { return _WaterFertRatio; }
            set { this.SetValue(value, ref _WaterFertRatio, "WaterFertRatio"); }
        }
		
        private double _WaterFertRatio;

        [System.Runtime.Serialization.DataMember]
        public double LiterPerDunam
        {
            get { return _LiterPerDunam; }
            set { this.SetValue(value, ref _LiterPerDunam, "LiterPerDunam"); }
        }
		
        private double _LiterPerDunam;

        [System.Runtime.Serialization.DataMember]
        public double FertDebt
        {
            get { return _FertDebt; }
            set { this.SetValue(value, ref _FertDebt, "FertDebt"); }
        }
		
        private double _FertDebt;
	
        #endregion

        #region ChangeTrackingCollections
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMemberAttribute()]
		private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// When EntityIdentifier is a non-empty Guid, two entries are equal only if their
        /// identifiers match. When it is Guid.Empty, the comparison falls back to Equals(object).
        /// </summary>
        bool IEquatable<IrrigationProgramFert>.Equals(IrrigationProgramFert other)
		{
		    if (EntityIdentifier != new Guid())
		        return this.EntityIdentifier == other.EntityIdentifier;

			return this.Equals(other);
		}	
		#endregion
    	/// <summary>
    	/// Registers the navigation property and its private tracker by name in ParentProperties.
    	/// The strings must match the property names exactly.
    	/// </summary>
    	public IrrigationProgramFert()
        {
            ParentProperties.Add("IrrigationProgram");
            ParentProperties.Add("IrrigationProgramChangeTracker");
        }
		#region trackable
		/// <summary>
		/// Returns the same integer key as the Id property.
		/// </summary>
		public int GetId()
        {
            return Id;
        }
		#endregion
    }
}
