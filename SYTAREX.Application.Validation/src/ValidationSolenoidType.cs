/*
 * Holds two single-item validators. For solenoid types, the name is checked only when a validation
 * list is attached, and inrush voltage, hold voltage and inrush time must lie in fixed inclusive
 * ranges. Flow sources get only the conditional name check. Both override SetPropertiesToMonitor
 * with an empty body.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Threading.Tasks;
namespace SYTAREX.Application.Validation
{
    public class ValidationSolenoidType : ValidationBase
    {
        public enum ValidationProperty
        {
            Id
        }
        public override async Task CheckValidity()
        {
            var model = Model as SolenoidType;
            // The name check needs the attached list; the range checks below run regardless.
            if (ValidationList != null)
            {
                await CheckName(model.Name);
            }
            // Bounds are inclusive: 0 and 50 pass, while -1 or 51 record an error whose message is
            // formatted with the same bounds.
            if (model.InrushVoltage < 0 || model.InrushVoltage > 50)
            {
                SetErrorValidation("InrushVoltage"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 50));
            }
            if (model.HoldVoltage < 0 || model.HoldVoltage > 50)
            {
                SetErrorValidation("HoldVoltage"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 50));
            }
            // Inrush time uses a wider 0 to 200 range.
            if (model.InrushTime < 0 || model.InrushTime > 200)
            {
                SetErrorValidation("InrushTime"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 200));
            }
        }
        public override void SetPropertiesToMonitor()
        {
        }
    }
    public class ValidationFlowSource : ValidationBase
    {
        public enum ValidationProperty
        {
            Id
        }
        public override async Task CheckValidity()
        {
            var model = Model as FlowSource;
            if (ValidationList != null)
            {
                await CheckName(model.Name);
            }
        }
        public override void SetPropertiesToMonitor()
        {
        }
    }
}
