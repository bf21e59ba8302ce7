/*
 * Describes a field unit's contract: its address and identity, a comm-failure flag, communication
 * suspension, and lookups between entity type/id pairs and short internal numbers.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Application;

namespace IRRInet.Common
{
    public interface IFieldUnitManager
    {
        int         Address { get; set; }
        bool        CommFail { get; set; }
        string      Description { get; set; }
        SlotType    FieldUnitType { get; set; }
        bool        FullDownloadOrUploadRequire { get; set; }
        short       GetInternalNumber(int type, int id);
        int         Id { get; set; }
        int         LinkId { get; set; }
        string      Name { get; set; }
        int         SiteIndex { get; set; }
        /// <summary>
        /// Read-only here, so through this interface suspension changes only via
        /// SuspendCommunication, whose returned Task callers can await.
        /// </summary>
        bool IsSuspendCommunication { get; }
        Task SuspendCommunication(bool suspend);
        bool GetEntityId(int module, short internalNumber, out IccEntityType type, out int id);
        DateTime ReportMeterLastDate { get; set; }
        bool HasPendingQueue(int commQueueType, int entityId);

    }
}
