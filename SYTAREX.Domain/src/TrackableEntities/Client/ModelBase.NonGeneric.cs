using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using Newtonsoft.Json;

namespace TrackableEntities.Client
{
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType("GetKnownTypes")]
    public abstract class ModelBase : INotifyPropertyChanged
    {
        private string complexOwnerProperty = string.Empty;
        private string referenceOwnerProperty = string.Empty;


        #region valdation
        /// <summary>
        /// Implementing classes can register a validate object
        /// which supports error and property validation that is exposed
        /// as nested properties. Typically used for ValidationBase instances
        /// </summary>
        [JsonIgnore]
        public IValidation Validation
        {
            get { return this.validation; }
            set
            {
                // Assigning the same instance does nothing, so its handler is never attached
                // twice.
                if (this.validation != value)
                {
                    INotifyPropertyChanged notify =
                        this.validation as INotifyPropertyChanged;

                    // Detaches from the old object first, so it stops forwarding changes once
                    // replaced.
                    if (notify != null) notify.PropertyChanged -= Validation_PropertyChanged;
                    this.validation = value;

                    notify = this.validation as INotifyPropertyChanged;
                    if (notify != null) notify.PropertyChanged += Validation_PropertyChanged;

                    // Raised after the new object is wired up, so subscribers see the new value.
                    this.NotifyPropertyChanged("Validation");
                }
            }
        }

        private IValidation validation;

        /// <summary>
        /// Any change on the validation object is reported as "Validation", whatever property it
        /// named.
        /// </summary>
        private void Validation_PropertyChanged(object sender,
                    PropertyChangedEventArgs e)
        {
            // Forward PropertyChanged event for Validation object
            this.NotifyPropertyChanged("Validation");
        }
        #endregion

        #region TrackingState
        /// <summary>
        /// This property MUST be set by services whenever objects
        /// are fetched or new data is created.
        /// </summary>
        [DataMember]
        public TrackingState TrackingState
        {
            get { return this.trackingState; }
            set { this.trackingState = value; }
        }
        private TrackingState trackingState;
        #endregion

        #region ModifiedProperties
        [DataMember]
        /// <summary>
        /// List of properties modified on this object.
        /// </summary>
        public List<string> ModifiedProperties
        {
            get
            {
                // Created on demand, so callers never get null, even after a null assignment or
                // deserialization.
                if (this.modifiedProperties == null)
                    this.modifiedProperties = new List<string>();
                return modifiedProperties;
            }
            set { modifiedProperties = value; }
        }
        private List<string> modifiedProperties;
        #endregion

        #region GetKnownTypes
        //Get a reference to all TrackableBase derived types
        private static IEnumerable<Type> _modelTypes;

        /// <summary>
        /// Used by serializer to discover all derived types
        /// of the base TrackableType. We implement a static
        /// function named GetKnownTypes. The serializer will look
        /// for this type to retrieve in order to discover
        /// derived types
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Type> GetKnownTypes()
        {
            //Cache the types without iterating the assemblies
            //each time (reflection is SLOW!)

            if (ModelBase._modelTypes == null)
            {

                // Scans only the executing assembly and keeps ModelBase-derived types whose full
                // name contains "SYTAREX.Domain.", so ModelBase itself is excluded. The list is
                // built once and reused on every later call.
                ModelBase._modelTypes = Assembly.GetExecutingAssembly().GetTypes().Where(t =>
                    (
                     typeof(ModelBase).IsAssignableFrom(t) &&
                     t.FullName.Contains("SYTAREX.Domain.")
                    )).ToList();

            }
            return ModelBase._modelTypes;
        }
        #endregion

        #region LoadDeletedReference

        /// <summary>
        /// Return a reference to the specified property so its fks can be deleted
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public object RestoreDeletedReference(string propertyName)
        {
            // Returns null when nothing was registered for this property.
            if (this.DeletedReferences == null
                            || !this.DeletedReferences.ContainsKey(propertyName)) return null;

            //Return property value
            var entity = this.DeletedReferences[propertyName];

            //If DeletedResources is not null, remove the deleted resource id
            if (this.DeletedReferencesKey != null
                            && this.DeletedReferencesKey.ContainsKey(propertyName))
            {
                // Only the key entry is dropped here. The entity stays in DeletedReferences.
                this.DeletedReferencesKey.Remove(propertyName);
                // When the last key goes, the map is reset to null, the same state as before any
                // reference was registered.
                if (this.DeletedReferencesKey.Count == 0)
                    this.DeletedReferencesKey = null;
            }

            return entity;
        }
        #endregion

        #region Interface

        /// <summary>
        /// Set the Id property. An infrastructure entity would need to override this
        /// if the id field is used by the infrastructure
        /// </summary>
        /// <param name="id"></param>
        public virtual void SetId(Object id)
        {
            // The base version always throws; derived entities must override it.
            throw new ApplicationException("Not Implemeneted. You must implement the SetId method on a derived class");
        }

        internal void SetReferenceOwner(ITrackable owner, string ownerProperty)
        {
            this.referenceOwner = owner;
            this.referenceOwnerProperty = ownerProperty;

        }

        public Dictionary<string, object> DeletedReferences { get; set; }

        /// <summary>
        /// Only the keys carry a DataMember attribute, so DeletedReferences is not part of the data
        /// contract.
        /// </summary>
        [DataMember]
        /// <summary>
        ///  Reference property id values
        /// </summary>
        public Dictionary<string, object> DeletedReferencesKey { get; set; }

        internal void SetComplexOwner(ITrackable owner, string ownerProperty)
        {
            this.complexOwner = owner;
            this.complexOwnerProperty = ownerProperty;
        }


        /// <summary>
        /// Notify interested subscribers that the property
        /// has been changed. This is effectively a change
        /// notification that can be consumed by XAML and
        /// other UI composites.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Raise property changed on the given property
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            //If present, Notify owner that complex property changed
            var owner = this.complexOwner as ModelBase;
            // Complex owners get a dotted path that builds up through nesting. A complex property
            // "Address" reporting "City" arrives as "Address.City", and that owner's own owner
            // sees "Order.Address.City".
            if (owner != null)
                owner.NotifyPropertyChanged(this.complexOwnerProperty + "." + propertyName);

            //If present, Notify owner about property change tp update children property
            var referenceOwnerModel = this.referenceOwner as ModelBase;
            // Reference owners always get "ReferenceChanged", whatever property changed here.
            // Owners that are not ModelBase get no notification.
            if (referenceOwnerModel != null)
                referenceOwnerModel.NotifyPropertyChanged("ReferenceChanged");

        }
        #endregion

        #region helpers
        private ITrackable complexOwner;
        private ITrackable referenceOwner;

        /// <summary>
        /// Used to determine if fk value will be stored to the database
        /// </summary>
        /// <param name="data"></param>
        protected virtual void RegisterReferenceChanged(ITrackable data, string propertyName)
        {
            // Nothing is recorded for a null reference or one in the Added state, since no stored
            // foreign key can exist for it yet.
            if (data == null || data.TrackingState == TrackableEntities.TrackingState.Added) return;

            if (this.DeletedReferences == null)
                this.DeletedReferences = new Dictionary<string, object>();

            // The first registered reference wins, so reassigning the property again keeps the
            // originally replaced entity.
            if (!this.DeletedReferences.ContainsKey(propertyName)) this.DeletedReferences.Add(propertyName, data);

            if (this.DeletedReferencesKey == null)
                this.DeletedReferencesKey = new Dictionary<string, object>();

            // A key is recorded only when the reference implements IValidatedModel. Otherwise the
            // key map can exist and stay empty.
            if (!this.DeletedReferencesKey.ContainsKey(propertyName))
            {
                var validted = data as IValidatedModel;
                if (validted != null)
                    this.DeletedReferencesKey.Add(propertyName, validted.GetId()); //new fk
            }
        }

        #endregion
    }
}
