namespace SYTAREX.External.WeatherStation
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes one weather station driver. DataContract lets DataContractSerializer write each
    /// DataMember, and Serializable also allows binary and XML serialization of the private fields.
    /// </summary>
    [DataContract, Serializable]
    public class DriverInfo
    {
        /// <summary>
        /// Fields start as Guid.Empty, empty strings and zero, so a freshly created instance never
        /// returns null until a setter stores null.
        /// </summary>
        private Guid _guid = System.Guid.Empty;
        private string _name = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// Major and minor version are plain integers with no range check, so negative values are
        /// accepted as they are.
        /// </summary>
        private int _majorVersion = 0;
        private int _minorVersion = 0;
        private string _displayInfo = string.Empty;
        /// <summary>
        /// Setters store any value unchecked, including null, so readers should not assume a
        /// non-null string after deserialization or assignment.
        /// </summary>
        private string _driverAssembly = string.Empty;

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [DataMember]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        /// <value>
        /// The major version.
        /// </value>
        [DataMember]
        public int MajorVersion
        {
            get { return _majorVersion; }
            set { _majorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        /// <value>
        /// The minor version.
        /// </value>
        [DataMember]
        public int MinorVersion
        {
            get { return _minorVersion; }
            set { _minorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the display information.
        /// </summary>
        /// <value>
        /// The display information.
        /// </value>
        [DataMember]
        public string DisplayInfo
        {
            get { return _displayInfo; }
            set { _displayInfo = value; }
        }

        /// <summary>
        /// Gets or sets the driver assembly.
        /// </summary>
        /// <value>
        /// The driver assembly.
        /// </value>
        [DataMember]
        public string DriverAssembly
        {
            get { return _driverAssembly; }
            set { _driverAssembly = value; }
        }

        /// <summary>
        /// Gets or sets the samples interval.
        /// </summary>
        /// <value>
        /// The samples interval.
        /// </value>
        [DataMember]
        public int SamplesInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has special samples.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has special samples; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool HasSpecialSamples { get; set; }
    }
}
