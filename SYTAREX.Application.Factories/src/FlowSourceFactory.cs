/*
 * Produces FlowSource instances with reset fields. Both CreateFlowSource overloads build a new
 * object and pass it through SetDefault, and the overload taking a ValidationFlowSources list
 * delegates to the plain SetDefault, so both give the same defaults with an empty Name. SetDefault
 * can also be called on an existing entity to reset it in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SqlTypes;
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FlowSourceFactory
    {
        private List<FlowSource> setFlowAreas;

        public FlowSource CreateFlowSource()
        {
            FlowSource retVal = new FlowSource();

            this.SetDefault(retVal);

            return retVal;
        }

        public void CopyFromOther(FlowSource sourceEntity, FlowSource entity)
        {
        }

        public void SetDefault(FlowSource eg)
        {
            eg.Name = String.Empty;
            eg.Description = String.Empty;
            eg.Id = 0;
            eg.LastUpdateDetails = null;
            // SqlDateTime.MinValue is the earliest value a SQL Server datetime column accepts, so
            // this default can be persisted, unlike DateTime.MinValue.
            eg.MaxFlowDateTime = SqlDateTime.MinValue.Value;
            eg.MaxFlowDetected = (double)0.0;
            // Fresh empty collections replace any existing Children and Parents, so a reset entity
            // drops all its links.
            eg.Children = new TrackableEntities.Client.ChangeTrackingCollection<FlowSource>();
            eg.Parents = new TrackableEntities.Client.ChangeTrackingCollection<FlowSource>();
        }

        public FlowSource CreateFlowSource(ValidationFlowSources validationList)
        {
            FlowSource retVal = new FlowSource();

            this.SetDefault(retVal, validationList);
            return retVal;
        }

        public void SetDefault(FlowSource entity, ValidationFlowSources validationList)
        {
            this.SetDefault(entity);
        }

        public void CreateFlowSources(List<FlowSource> expFlowAreas)
        {
            this.setFlowAreas = expFlowAreas;
        }
    }
}
