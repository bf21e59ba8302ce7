/*
 * Builds NetProtect entities with preset monitoring values. CreateNetProtect makes a new instance
 * and awaits SetDefault. SetDefault asks the validation list for the next unused Name built from a
 * localized prefix, then fills the remaining fields with fixed values. It can also be awaited
 * directly on an existing instance.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class NetProtectFactory
    {
        #region Properties 

        public DefaultsId DefaultId
        {
            get;
            set;
        }

        #endregion Properties 

        #region Methods (2) 

        /// <summary>
        /// The returned entity is complete only after the awaited SetDefault finishes, because the
        /// name lookup is asynchronous.
        /// </summary>
        public async Task<NetProtect> CreateNetProtect(ValidationNetProtects validationList)
        {
            var NetProtect = new NetProtect();

            await this.SetDefault(NetProtect, validationList);

            return NetProtect;
        }

        public async Task SetDefault(NetProtect netProtect, ValidationNetProtects validationList)
        {
            netProtect.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.NetProtectAutoNameStart);
            netProtect.Description = string.Empty;
            netProtect.AccessId = 0;
            netProtect.Active = true;
            netProtect.WaitForSampleTime = 300;
            netProtect.CheckEvery = 1800;
            netProtect.NumberOfChecks = 1;
            netProtect.WaitForSampleTime = 300;
            netProtect.PositiveQuantityCheck = false;
            netProtect.PositiveQuantityDeviation = 0;
            netProtect.PositiveQuantityDeviationPercent = 0;
            // Of the four checks, only the positive flow check starts enabled, with a 25 percent
            // deviation; the negative flow check starts off but already carries the same 25
            // percent.
            netProtect.PositiveFlowCheck = true;
            netProtect.PositiveFlowDeviation = 0;
            netProtect.PositiveFlowDeviationPercent = 25;
            netProtect.NegativeQuantityCheck = false;
            netProtect.NegativeQuantityDeviation = 0;
            netProtect.NegativeQuantityDeviationPercent = 0;
            netProtect.NegativeFlowCheck = false;
            netProtect.NegativeFlowDeviation = 0;
            netProtect.NegativeFlowDeviationPercent = 25;
        }

        #endregion Methods 
    }
}
