/*
 * Validates an I/O channel model with an empty CheckValidity, so this class sets no error.
 */
using SYTAREX.Domain;
using System.ComponentModel.Composition;
using SYTAREX.Resources;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationIOChannel : ValidationBase
    {
        public override async Task CheckValidity()
        {
        }
    }
}
