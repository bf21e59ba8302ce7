using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using TrackableEntities.Common;

namespace TrackableEntities.Client
{
    /// <summary>
    /// Base class for model entities that support change-tracking
    /// and property-changed notification for data binding or UI updates.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class ModelBase<TModel> : ModelBase
    {
        #region Constructors

        /// <summary>
        /// Model entity base constructor.
        /// </summary>
        public ModelBase()
        {
            // Initialize collections
            ModifiedProperties = new List<string>();
            // DataContractSerializer does not run constructors, so these lists may be null after
            // deserialization unless the payload carries them.
            ExcludedProperties = new List<string>();
            ParentProperties = new List<string>();
        }

        #endregion

        /// <summary>
        /// Invokes PropertyChangedEventHandler once for the calling property.
        /// </summary>
        /// <typeparam name="TResult">Property value type.</typeparam>
        /// <param name="property">Property lambda expression used to lookup property name.</param>
        protected virtual void NotifyPropertyChanged<TResult>(
            Expression<Func<TModel, TResult>> property)
        {
            // Invoke base with property name
            var name = ((MemberExpression)property.Body).Member.Name;
            // The cast above needs the lambda body to be a plain member access such as m =>
            // m.Name; any other body throws InvalidCastException.
            this.NotifyPropertyChanged(name);
        }

        /// <summary>
        /// If IsTrackingEntity property is true, capture any reference properties that
        /// may have pointed to other entities before the reference was changed.
        /// </summary>
        /// <typeparam name="TResult">Property type.</typeparam>
        /// <param name="data">Entity to capture the deleted references for.</param>
        /// <param name="property">Property to capture the deleted reference for.</param>
        protected virtual void RegisterReferenceChanged<TResult>(ITrackable data,
            Expression<Func<TModel, TResult>> property)
        {
            // Get the property to register
            var propName = ((MemberExpression)property.Body).Member.Name;
            // Register reference changed for property
            this.RegisterReferenceChanged(data, propName);
        }

        #region Properties

        /// <summary>
        /// Collection of excluded property names to skip when applying changes.
        /// </summary>
        [DataMember]
        public List<string> ExcludedProperties { get; set; }

        /// <summary>
        /// Collection of names of properties that are parents of navigation properties.
        /// </summary>
        [DataMember]
        public List<string> ParentProperties { get; set; }

        /// <summary>
        /// Indicates that entity is being tracked.
        /// </summary>
        [NotMapped]
        public bool InTracking { get; set; }

        #endregion

        /// <summary>
        /// Writes the backing field and raises change notification only while InTracking. When not
        /// tracking, the equality check is skipped, so the field is always overwritten and no event
        /// fires. While tracking, an equal value by object.Equals, including null against null,
        /// changes nothing. Example: tracking on, field 5; setting 5 does nothing, setting 6 stores
        /// 6 and notifies property.
        /// </summary>
        protected void SetValue<T>(T value, ref T lastValue, string property)
        {
            // If value has not changed, skip.  
            if (this.InTracking && object.Equals(value, lastValue))
                return;
            // Otherwise capture last value
            lastValue = value;
            // Notify if needed
            if (this.InTracking)
                this.NotifyPropertyChanged(property);
        }
    }
}
