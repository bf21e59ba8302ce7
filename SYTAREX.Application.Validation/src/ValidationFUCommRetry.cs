/*
 * Declares a validator for a CommRetry model that hands the model to the base class and whose
 * CheckValidity records no errors.
 */
namespace SYTAREX.Application.Validation
{
    using System.Threading.Tasks;
    using SYTAREX.Domain;
    using Resources = SYTAREX.Resources;

    /// <summary>
    /// Validation class of FU
    /// </summary>
    public class ValidationFUCommRetry : ValidationBase
    {
        public ValidationFUCommRetry(CommRetry model)
            : base(model)
        {
        }

        public override async Task CheckValidity()
        {
        }
    }
}
