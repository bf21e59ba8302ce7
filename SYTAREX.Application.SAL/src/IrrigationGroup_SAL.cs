/*
 * Wraps the irrigation-group service for the UI. Each method gets a service client, fills a new
 * IrrigationGroupRequest, and runs GetData or Update on it through the inherited ExecuteAsync. The
 * fields set on the request decide what GetData sends back, and each method reads a different list
 * from the response. Nothing is kept between calls, since every method builds its own client and
 * request. When the response or the list a method reads is null, most methods return null, not an
 * empty list.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace SYTAREX.Application
{
    /// <summary>
    /// Class that encapsulates the methods executed by the UI for IrrigationGroup
    /// </summary>
    public class IrrigationGroup_SAL : CommonSAL<IIrrigationGroupService>
    {
        /// <summary>
        /// With no filter fields set on the request, this asks GetData for the unfiltered set of
        /// irrigation groups. A null response or a null IrrigationGroups list comes back to the
        /// caller as null.
        /// </summary>
        public async Task<List<IrrigationGroup>> Get()
        {
            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.GetData(request);
                }
            );

            if (response == null || response.IrrigationGroups == null)
            {
                return null;
            }
            else
            {
                return response.IrrigationGroups;
            }
        }

        public async Task<List<IrrigationGroup>> GetByFieldUnit(int fieldUnitID)
        {
            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            // Setting only SelectFieldUnitId narrows GetData to that field unit. The response is
            // unpacked the same way as in the unfiltered Get.
            request.SelectFieldUnitId = fieldUnitID;
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.GetData(request);
                }
            );

            if (response == null || response.IrrigationGroups == null)
            {
                return null;
            }
            else
            {
                return response.IrrigationGroups;
            }
        }

        public async Task<IrrigationGroup> Get(int id)
        {
            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            request.Id = id;
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.GetData(request);
                }
            );

            // Only an exact single match is returned. Zero matches or several matches both give
            // null; for example, a response holding 2 groups for one id yields null, not the first
            // of them.
            if (response == null || response.IrrigationGroups == null || response.IrrigationGroups.Count != 1)
            {
                return null;
            }
            else
            {
                return response.IrrigationGroups[0];
            }
        }

        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            // This flag changes what GetData fills. The result is read from ValidationList instead
            // of IrrigationGroups, so that list decides between null and data.
            request.JustValidationList = true;
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.GetData(request);
                }
            );

            if (response == null || response.ValidationList == null)
            {
                return null;
            }
            else
            {
                return response.ValidationList;
            }
        }

        public async Task<List<LookupData>> GetUsedBy(IccEntityType entityType)
        {
            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            // The entity type is passed as JustUsingByEntityType, and the answer is read from
            // LookupDataList, not from the group list.
            request.JustUsingByEntityType = entityType;
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.GetData(request);
                }
            );

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            else
            {
                return response.LookupDataList;
            }
        }

        public async Task<IrrigationGroup> Save(IrrigationGroup irrigationGroup)
        {
            // The argument is checked before a client or request is made, so a null group throws
            // here and nothing is sent to the service.
            if (irrigationGroup == null)
            {
                throw new ArgumentNullException("irrigationGroup");
            }

            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            // The single group is wrapped in a one-element list so it goes through the same Update
            // call as the batch Save.
            request.DataList = new List<IrrigationGroup> { irrigationGroup };
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.Update(request);
                }
            );

            // Only the first returned group is handed back, and any further groups in the response
            // are dropped. An empty or missing list gives null.
            if (response == null || response.IrrigationGroups == null || response.IrrigationGroups.Count == 0)
            {
                return null;
            }
            else
            {
                return response.IrrigationGroups[0];
            }
        }

        public async Task<List<IrrigationGroup>> Save(List<IrrigationGroup> irrigationGroups)
        {
            if (irrigationGroups == null)
            {
                // A null list throws, but an empty list is not rejected and is passed to Update
                // unchanged.
                throw new ArgumentNullException("irrigationGroups");
            }

            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            request.DataList = irrigationGroups;
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.Update(request);
                }
            );

            // Unlike the single Save, only the response itself is checked here. If the response
            // exists, its IrrigationGroups list is returned as it stands, even when that list is
            // null.
            if (response == null)
            {
                return null;
            }
            else
            {
                return response.IrrigationGroups;
            }
        }

        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IIrrigationGroupService cli = ServiceHelper.GetService<IIrrigationGroupService>(false);

            var request = new IrrigationGroupRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // The field-unit filter is combined with JustInternalNumber, and the result comes from
            // FieldList as IntValidationList entries, not as irrigation groups.
            request.JustInternalNumber = true;
            IrrigationGroupResponse response = null;
            response = await ExecuteAsync<IrrigationGroupResponse>(
                cli,
                (s) =>
                {
                    return s.GetData(request);
                }
            );

            if (response == null || response.FieldList == null)
            {
                return null;
            }
            else
            {
                return response.FieldList;
            }
        }


    }//end of class IrrigationGroup_SAL

}//end of namespace 
