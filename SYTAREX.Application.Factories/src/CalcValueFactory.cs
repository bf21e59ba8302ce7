/*
 * Builds new CalcValue entities with default settings and copies sample settings from one
 * CalcValue to another. CreateCalcValue makes a bare CalcValue and hands it to SetDefault, which
 * awaits the validation list for an unused name before filling the remaining fields. CopyFromOther
 * works on two existing entities independently of the creation path. The only state is DefaultId,
 * which these methods never read.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{
        /// <summary>
        /// MEF export for creating calculated values.
        /// </summary>
        [Export]
        public class CalcValueFactory
        {
                #region Properties (1) 

                public DefaultsId DefaultId
                {
                        get;
                        set;
                }

                #endregion Properties 

                #region Methods (3) 

                /// <summary>
                /// The returned entity is complete only once the awaited SetDefault finishes, so
                /// callers must await this task before relying on its name or ranges.
                /// </summary>
                public async Task<CalcValue> CreateCalcValue(ValidationCalcValues validationList)
                {
                        var retVal = new CalcValue();

                        // An exception from GetNextEmptyValue surfaces through this await, and
                        // then no CalcValue is returned.
                        await this.SetDefault(retVal, validationList);

                        return retVal;
                }

                /// <summary>
                /// Assumes both entities already have an IOSample; only sample ranges, precision,
                /// history and unit are copied.
                /// </summary>
                public void CopyFromOther(CalcValue sourceEntity, CalcValue entity)
                {
                        // Name, description and the active flag are not copied, so the target
                        // keeps its own identity while taking over the source's sample settings.
                        entity.IOSample.DecimalPlaces = sourceEntity.IOSample.DecimalPlaces;
                        entity.IOSample.Hysteresis = sourceEntity.IOSample.Hysteresis;
                        entity.IOSample.NormalMaximumRange = sourceEntity.IOSample.NormalMaximumRange;
                        entity.IOSample.NormalMinimumRange = sourceEntity.IOSample.NormalMinimumRange;
                        entity.IOSample.RecordHistory = sourceEntity.IOSample.RecordHistory;
                        entity.IOSample.ScaledMaximumRange = sourceEntity.IOSample.ScaledMaximumRange;
                        entity.IOSample.ScaledMinimumRange = sourceEntity.IOSample.ScaledMinimumRange;
                        entity.IOSample.ValidMaximumRange = sourceEntity.IOSample.ValidMaximumRange;
                        entity.IOSample.ValidMinimumRange = sourceEntity.IOSample.ValidMinimumRange;
                        entity.Unit = sourceEntity.Unit;
                }

                /// <summary>
                /// Expects cv.IOSample to exist, since the new CalcValue is used as created.
                /// </summary>
                public async Task SetDefault(CalcValue cv, ValidationCalcValues validationList)
                {
                        // The name is the only awaited step; the validation list looks for an
                        // unused "Name" value beginning with the localized prefix.
                        cv.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.CalcValueAutoNameStart);
                        cv.Description = string.Empty;
                        cv.Active = true;
                        cv.IOSample.Hysteresis = 0;
                        cv.IOSample.RecordHistory = false;
                        // Scaled, normal and valid ranges all default to 0 to 100, matching the
                        // percentage unit.
                        cv.IOSample.ScaledMinimumRange = 0;
                        cv.IOSample.ScaledMaximumRange = 100;
                        cv.IOSample.NormalMinimumRange = 0;
                        cv.IOSample.NormalMaximumRange = 100;
                        cv.IOSample.ValidMinimumRange = 0;
                        cv.IOSample.ValidMaximumRange = 100;
                        // Unit holds the enum's numeric value, not the enum itself.
                        cv.Unit = (int)Unit.Units.Percent;
                }

                #endregion Methods 
        }
}
