/*
 * Creates OperationalDomain entities. CreateOperationalDomain builds a new instance and awaits
 * SetDefault, which takes the next unused Name from the validation list, built on a localized
 * prefix, and sets an empty description, access id 0 and a factor range.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{

        [Export]
        public class OperationalDomainFactory
        {
                #region Properties (1) 

                public DefaultsId DefaultId
                {
                        get;
                        set;
                }

                #endregion Properties 

                #region Methods (2) 

                public async Task<OperationalDomain> CreateOperationalDomain(ValidationOperationalDomains validationList)
                {
                        var cropType = new OperationalDomain();

                        await this.SetDefault(cropType, validationList);

                        return cropType;
                }

                public async Task SetDefault(OperationalDomain cropType, ValidationOperationalDomains validationList)
                {
                        cropType.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.OperationalDomainAutoNameStart);
                        cropType.Description = string.Empty;
                        cropType.AccessId = 0;
                        // The factor range runs from 0 to 100, and Factor starts at the top of
                        // that range, 100.
                        cropType.FactorMin = 0;
                        cropType.FactorMax = 100;
                        cropType.Factor = 100;
                }

        #endregion Methods
        }
}
