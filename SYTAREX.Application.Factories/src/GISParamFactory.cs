/*
 * Fills in missing per-user GIS settings. The caller's list is scanned for params of the given
 * user and indexed by entity type. Each of the 22 entity types in the fixed list that has no entry
 * gets a new GISParam appended to that same list, marked Added so change tracking will insert it.
 * Params belonging to other users stay in the list untouched and never count as present.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using TrackableEntities;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class GISParamFactory
    {
        /// <summary>
        /// Create default parameters for an user
        /// </summary>
        /// <param name="gisParams"></param>
        /// <param name="userId"></param>
        public void CreateDefaultParams(List<GISParam> gisParams, int userId)
        {
            var dic = new Dictionary<SytarexEntityType, GISParam>();
            
            // Do a GIS param dictionary from the desired params
            foreach (var gisParam in gisParams)
            {
                // When the user has several params of the same type, the first in list order wins;
                // the ContainsKey test keeps Add from throwing on the duplicates.
                if (gisParam.UserId == userId && !dic.ContainsKey((SytarexEntityType) gisParam.EntityType))
                    dic.Add((SytarexEntityType) gisParam.EntityType, gisParam);
            }

            // Create defaults for non existing
            foreach (var type in new List<SytarexEntityType>  {SytarexEntityType.WaterSource,
                SytarexEntityType.WaterTower,
                SytarexEntityType.WaterWell,
                SytarexEntityType.WaterTank,
                SytarexEntityType.FlowArea,
                SytarexEntityType.WaterPipe,
                SytarexEntityType.StructureProject,
                SytarexEntityType.Consumer,
                SytarexEntityType.Valve,
                SytarexEntityType.Flowmeter,
                SytarexEntityType.Sensor,
                SytarexEntityType.IO,
                SytarexEntityType.Control,
                SytarexEntityType.DO,
                SytarexEntityType.Area,
                SytarexEntityType.Exploitation,
                SytarexEntityType.WaterUseTitleProject,
                SytarexEntityType.IrrigationProject,
                SytarexEntityType.Pumping,
                SytarexEntityType.PlantSection,
                SytarexEntityType.Camera,
                SytarexEntityType.CameraAction})
            {
                if (!dic.ContainsKey(type))
                {
                    var gisParam = new GISParam {EntityType = (int) type};
                    // Only a user id of zero or below gets the default zoom from GIS_BL for the
                    // type, and any positive id gets a null Zoom. For example, userId 0 with
                    // WaterPipe stores GetDefaultZoom(WaterPipe), while userId 7 stores null.
                    gisParam.Zoom = userId <= 0 ? GIS_BL.GetDefaultZoom(type) : (double?) null;
                    gisParam.UserId = userId;
                    gisParam.TrackingState = TrackingState.Added;
                    gisParams.Add(gisParam);
                }
            }
        }
    }
}
