using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TrackableEntities.Client
{
    /// <summary>
    /// Defines entity tracking functionality for client applications
    /// as well as ASP.NET MVC apps.
    /// </summary>
    /// <typeparam name="TEntity">Type of underlying collection.</typeparam>
    public interface ITrackingCollection<TEntity> : ICollection<TEntity>
       where TEntity : class, ITrackable, INotifyPropertyChanged
    {
        /// <summary>
        /// Get collection of added, modified and deleted entities.
        /// </summary>
        ChangeTrackingCollection<TEntity> GetChanges();
    }
}
