/*
 * Checks one fertilizer type held in Model. The shared name and access id rules run first, then
 * each numeric property goes through two independent comparisons. A value below zero records the
 * negative-value message, and a value above that property's ceiling records the range message
 * built from 0 and the ceiling. No check returns early, so one call can record errors on several
 * properties at once.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Threading.Tasks;
namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validates a fertilizer type. Each numeric field is checked against a fixed inclusive range,
    /// and every failed check adds its own error.
    /// </summary>
    public class ValidationFertType : ValidationBase
    {
        public override async Task CheckValidity()
        {
            // Model must hold a FertType; otherwise the as cast gives null and reading Name on the
            // next line throws.
            var model = Model as FertType;
            // The name and access id checks are awaited one after the other, before any numeric
            // check runs.
            await CheckName(model.Name);
            await CheckAccessID(model.AccessId);
            // A negative value gets the negative-value message. Only values above the ceiling get
            // the range message.
            if (model.LiterInUnit < 0)
            {
                SetErrorValidation("LiterInUnit", IccDictionary.Messages_NegativeValueError);
            }
            // LiterInUnit must be within 0..10000. 10000 passes and 10000.5 fails.
            if (model.LiterInUnit > 10000)
            {
                // The negative and ceiling conditions cannot both hold for one value, so each
                // property gets at most one error here. For example, 12000 gives the range text
                // formatted with 0 and 10000.
                SetErrorValidation("LiterInUnit"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 10000));
            }
            // For example, a specific gravity of -1 records only the negative-value message, and
            // 100 records nothing.
            if (model.SpecificGravity < 0)
            {
                SetErrorValidation("SpecificGravity", IccDictionary.Messages_NegativeValueError);
            }
            // SpecificGravity, N, P and K share the range 0..100.
            if (model.SpecificGravity > 100)
            {
                SetErrorValidation("SpecificGravity"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 100));
            }
            if (model.N < 0)
            {
                SetErrorValidation("N", IccDictionary.Messages_NegativeValueError);
            }
            if (model.N > 100)
            {
                SetErrorValidation("N"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 100));
            }
            if (model.P < 0)
            {
                SetErrorValidation("P", IccDictionary.Messages_NegativeValueError);
            }
            if (model.P > 100)
            {
                SetErrorValidation("P"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 100));
            }
            if (model.K < 0)
            {
                SetErrorValidation("K", IccDictionary.Messages_NegativeValueError);
            }
            if (model.K > 100)
            {
                SetErrorValidation("K"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 100));
            }
            if (model.MicroElement1 < 0)
            {
                SetErrorValidation("MicroElement1", IccDictionary.Messages_NegativeValueError);
            }
            // The two micro elements allow up to 1000, ten times the N/P/K ceiling.
            if (model.MicroElement1 > 1000)
            {
                // A value of 1001 fails here, while 1000 passes because the comparison is strict.
                SetErrorValidation("MicroElement1"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 1000));
            }
            if (model.MicroElement2 < 0)
            {
                SetErrorValidation("MicroElement2", IccDictionary.Messages_NegativeValueError);
            }
            if (model.MicroElement2 > 1000)
            {
                // MicroElement2 repeats the MicroElement1 rule under its own property name, so
                // errors on the two are recorded separately.
                SetErrorValidation("MicroElement2"
                    , string.Format(IccDictionary.Messages_ErrorRange
                        , 0
                        , 1000));
            }
        }
    }
}
