/*
 * Models one editable flag or sensor row for EditFlags as a data-contract type whose settable
 * properties raise PropertyChanged only when the value really changes. Each boolean set-to value
 * also has Off and On views, and changing the stored bool raises all three names. AvailableAIs and
 * AvailableFlags carry no DataMember and are filled by EditFlags. The four timestamps are
 * serialized but can only be set within the assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;

namespace SYTAREX.External.WS.uManage
{
    [Serializable]
    [DataContract]
    public class uManageItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event for the given name; the names passed must match the property names
        /// exactly for bindings to refresh.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            #region Code
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }

        /// <summary>
        /// Backing fields for the notifying properties below; each is written only through its
        /// property setter, so every change raises notification.
        /// </summary>
        private string name;
        private int id;
        private bool isSetValueAt;
        private int setValueAtTime;
        private double setValueAtDoubleValue;
        private bool setValueAtBoolValue;
        private bool isMaxDaysWithNoValue;
        private int maxDaysWithNoValue;
        private int maxDaysWithNoValueCheckAt;
        private bool maxDaysWithNoValueSetBoolValue;
        private double maxDaysWithNoValueSetDoubleValue;

        private IccEntityType sensorType;


        [DataMember]
        public string Name
        {
            get { return name; }
            set
            {
                // The equality check keeps a binding's write-back of an unchanged value from
                // raising another notification.
                if (name != value)
                {
                    name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        [DataMember]
        public int Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    // EditFlags binds sytarexElement's selected value to Id two-way, so picking an
                    // entry lands here.
                    RaisePropertyChanged("Id");
                }
            }
        }
        [DataMember]
        public bool IsSetValueAt
        {
            get { return isSetValueAt; }
            set
            {
                if (isSetValueAt != value)
                {
                    isSetValueAt = value;
                    RaisePropertyChanged("IsSetValueAt");
                }
            }
        }
        [DataMember]
        public int SetValueAtTime
        {
            get { return setValueAtTime; }
            set
            {
                if (setValueAtTime != value)
                {
                    setValueAtTime = value;
                    RaisePropertyChanged("SetValueAtTime");
                }
            }
        }
        [DataMember]
        public double SetValueAtDoubleValue
        {
            get { return setValueAtDoubleValue; }
            set
            {
                // Doubles are compared exactly; NaN never equals itself, so assigning NaN raises
                // the event every time.
                if (setValueAtDoubleValue != value)
                {
                    setValueAtDoubleValue = value;
                    RaisePropertyChanged("SetValueAtDoubleValue");
                    
                }
            }
        }
        [DataMember]
        public bool SetValueAtBoolValue
        {
            get { return setValueAtBoolValue; }
            set
            {
                if (setValueAtBoolValue != value)
                {
                    setValueAtBoolValue = value;
                    // Off and On are derived from this field, so their names are raised too;
                    // otherwise anything bound to either would keep its old state.
                    RaisePropertyChanged("SetValueAtBoolValue");
                    RaisePropertyChanged("SetValueAtBoolValueOff");
                    RaisePropertyChanged("SetValueAtBoolValueOn");
                }
            }
        }

        /// <summary>
        /// Not serialized; it is the stored bool inverted, so setting Off to true stores false and
        /// setting it to false stores true.
        /// </summary>
        public bool SetValueAtBoolValueOff
        {
            get { return !this.setValueAtBoolValue; }
            set { SetValueAtBoolValue = !value; }
        }

        /// <summary>
        /// Same value as SetValueAtBoolValue, exposed under its own name next to the inverted Off
        /// view.
        /// </summary>
        public bool SetValueAtBoolValueOn
        {
            get { return this.setValueAtBoolValue; }
            set { SetValueAtBoolValue = value; }
        }

        [DataMember]
        public bool IsMaxDaysWithNoValue
        {
            get { return isMaxDaysWithNoValue; }
            set
            {
                if (isMaxDaysWithNoValue != value)
                {
                    isMaxDaysWithNoValue = value;
                    RaisePropertyChanged("IsMaxDaysWithNoValue");
                }
            }
        }

        [DataMember]
        public int MaxDaysWithNoValue
        {
            get { return maxDaysWithNoValue; }
            set
            {
                if (maxDaysWithNoValue != value)
                {
                    maxDaysWithNoValue = value;
                    RaisePropertyChanged("MaxDaysWithNoValue");
                }
            }
        }

        [DataMember]
        public int MaxDaysWithNoValueCheckAt
        {
            get { return maxDaysWithNoValueCheckAt; }
            set
            {
                if (maxDaysWithNoValueCheckAt != value)
                {
                    maxDaysWithNoValueCheckAt = value;
                    RaisePropertyChanged("MaxDaysWithNoValueCheckAt");
                }
            }
        }

        [DataMember]
        public bool MaxDaysWithNoValueSetBoolValue
        {
            get { return maxDaysWithNoValueSetBoolValue; }
            set
            {
                if (maxDaysWithNoValueSetBoolValue != value)
                {
                    maxDaysWithNoValueSetBoolValue = value;
                    RaisePropertyChanged("MaxDaysWithNoValueSetBoolValue");
                    // Raises the Off and On view names for the same reason as SetValueAtBoolValue.
                    RaisePropertyChanged("MaxDaysWithNoValueSetBoolValueOff");
                    RaisePropertyChanged("MaxDaysWithNoValueSetBoolValueOn");
                }
            }
        }

        /// <summary>
        /// Reads through the property rather than the field, giving the same inverted view as
        /// SetValueAtBoolValueOff.
        /// </summary>
        public bool MaxDaysWithNoValueSetBoolValueOff
        {
            get { return !this.MaxDaysWithNoValueSetBoolValue; }
            set { MaxDaysWithNoValueSetBoolValue = !value; }
        }

        public bool MaxDaysWithNoValueSetBoolValueOn
        {
            get { return this.MaxDaysWithNoValueSetBoolValue; }
            set { MaxDaysWithNoValueSetBoolValue = value; }
        }

        [DataMember]
        public double MaxDaysWithNoValueSetDoubleValue
        {
            get { return maxDaysWithNoValueSetDoubleValue; }
            set
            {
                if (maxDaysWithNoValueSetDoubleValue != value)
                {
                    maxDaysWithNoValueSetDoubleValue = value;
                    RaisePropertyChanged("MaxDaysWithNoValueSetDoubleValue");
                    
                }
            }
        }

        /// <summary>
        /// EditFlags sets ExternalFlag for new flags and AnalogInput for new sensors.
        /// </summary>
        [DataMember]
        public IccEntityType SensorType
        {
            get { return this.sensorType; }
            set 
            {
                if (this.sensorType != value)
                {
                    this.sensorType = value;
                    RaisePropertyChanged("SensorType");
                }
            }
        }


        /// <summary>
        /// Lookup list shared by reference with EditFlags, which assigns the window's list to each
        /// row; having no DataMember, it is left out of data-contract serialization.
        /// </summary>
        public List<SensorLookupData> AvailableAIs { get; internal set; }

        /// <summary>
        /// Set from EditFlags.AvailableFlags and likewise excluded from the data contract.
        /// </summary>
        public List<LookupData> AvailableFlags { get; internal set; }

        /// <summary>
        /// Serialized as part of the contract; the internal setter limits assignment to this
        /// assembly.
        /// </summary>
        [DataMember]
        public DateTime LastCheckNoChangeValueTime { get; internal set; }
        [DataMember]
        public DateTime LastChangeValueTime { get; internal set; }
        [DataMember]
        public DateTime LastSetNoChangeValueTime { get; internal set; }
        [DataMember]
        public DateTime LastSetValueTime { get; internal set; }
    }
}
