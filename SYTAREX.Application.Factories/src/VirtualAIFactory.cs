/*
 * Creates virtual analog inputs with default sampling settings and copies settings from one to
 * another. Both create overloads build a new VirtualAI and run the synchronous SetDefault, which
 * assigns the field unit id, a samples delay of 15, the range defaults and the Percent unit. The
 * async overload then names the record through ProjectBL.GetNewNameStart and the validation list.
 * CopyFromOther gives the target a fresh data logger filled from the source's, then transfers the
 * IOSample ranges, SamplesDelay and unit.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class VirtualAIFactory
    {
        #region Properties
        public DefaultsId DefaultId { get; set; }
        #endregion

        /// <summary>
        /// Returns an unnamed record; callers that need a name use the async overload.
        /// </summary>
        public VirtualAI CreateVirtualAI(int fuId)
        {
            var virtualAI = new VirtualAI();

            SetDefault(virtualAI, fuId);
            return virtualAI;
        }

        /// <summary>
        /// Name and FieldUnitId stay as they are on the target. With no source logger, the target's
        /// DataLogger is left unchanged.
        /// </summary>
        public void CopyFromOther(VirtualAI source, VirtualAI target)
        {
            if (source.DataLogger != null)
            {
                // A new VirtualAIDataLogger marked Added is linked back to the target, so target
                // and source never share a logger object and the copy is stored as a new row.
                DataLoggerFactory factory = new DataLoggerFactory();
                VirtualAIDataLogger dl = new VirtualAIDataLogger();
                dl.TrackingState = TrackableEntities.TrackingState.Added;
                dl.VirtualAI = target;
                // The logger takes the target's FieldUnitId as it stands now, so the target's
                // field unit must be set before the copy.
                dl.FieldUnitId = target.FieldUnitId;
                factory.CopyFromOther(source.DataLogger, dl);
                target.DataLogger = dl;
            }

            // Both IOSample objects must already exist. DecimalPlaces is copied even though
            // SetDefault leaves it alone.
            target.IOSample.DecimalPlaces = source.IOSample.DecimalPlaces;
            target.IOSample.FieldUnitMaximumRange = source.IOSample.FieldUnitMaximumRange;
            target.IOSample.FieldUnitMinimumRange = source.IOSample.FieldUnitMinimumRange;
            target.IOSample.FieldUnitRangeType = source.IOSample.FieldUnitRangeType;
            target.IOSample.Hysteresis = source.IOSample.Hysteresis;
            target.IOSample.NormalMaximumRange = source.IOSample.NormalMaximumRange;
            target.IOSample.NormalMinimumRange = source.IOSample.NormalMinimumRange;
            target.IOSample.RecordHistory = source.IOSample.RecordHistory;
            target.IOSample.ScaledMaximumRange = source.IOSample.ScaledMaximumRange;
            target.IOSample.ScaledMinimumRange = source.IOSample.ScaledMinimumRange;
            target.IOSample.ValidMaximumRange = source.IOSample.ValidMaximumRange;
            target.IOSample.ValidMinimumRange = source.IOSample.ValidMinimumRange;

            // SamplesDelay is the one value this copy carries beyond what the SensorDI copy does.
            target.SamplesDelay = source.SamplesDelay;
            target.Unit = source.Unit;
        }

        #region Set Default

        public void SetDefault(VirtualAI virtualAI, int fuId)
        {
            virtualAI.FieldUnitId = fuId;

            virtualAI.SamplesDelay = 15;

            // These are the same range defaults SensorDIFactory uses: a field-unit span of 0 to
            // 32000 and scaled, normal and valid spans of 0 to 100, with no hysteresis and no
            // history recording.
            virtualAI.IOSample.FieldUnitRangeType = 0;
            virtualAI.IOSample.FieldUnitMinimumRange = 00.00;
            virtualAI.IOSample.FieldUnitMaximumRange = 32000;
            virtualAI.IOSample.Hysteresis = 0.00;
            virtualAI.IOSample.RecordHistory = false;
            virtualAI.IOSample.ScaledMinimumRange = 0.00;
            virtualAI.IOSample.ScaledMaximumRange = 100.00;
            virtualAI.IOSample.NormalMinimumRange = 0.00;
            virtualAI.IOSample.NormalMaximumRange = 100.00;
            virtualAI.IOSample.ValidMinimumRange = 0.00;
            virtualAI.IOSample.ValidMaximumRange = 100.00;
            // Unit is a nullable int, so the enum value is cast to int? on assignment.
            virtualAI.Unit = (int?)Unit.Units.Percent;
        }

        public async Task<VirtualAI> CreateVirtualAI(int fuId, ValidationVirtualAIs validationList, int? fieldUnitAccessId)
        {
            var ai = new VirtualAI();
            await SetDefault(ai, fuId, validationList, fieldUnitAccessId);
            return ai;
        }

        /// <summary>
        /// The name prefix starts from the virtual AI resource text and passes through
        /// GetNewNameStart with the access id, which may be null. The name lookup is the only
        /// awaited step, after the synchronous defaults.
        /// </summary>
        public async Task SetDefault(VirtualAI virtualAI, int fuId, ValidationVirtualAIs validationList, int? fieldUnitAccessId)
        {
            SetDefault(virtualAI, fuId);
            var newNameStart = SytarexDictionary.IOConnectionDef_VirtualAIAutoNameStart;
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            virtualAI.Name = await validationList.GetNextEmptyValue("Name", newNameStart);
        }
        #endregion
    }
}
