/*
 * Creates UserBalanceFactor entities. CreateUserBalanceFactor builds a new instance and awaits
 * SetDefault, which takes the next unused Name from the validation list using a localized prefix,
 * clears the description and sets the factor.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{

        [Export]
        public class UserBalanceFactorFactory
        {
                #region Properties 

                public DefaultsId DefaultId
                {
                        get;
                        set;
                }

                #endregion Properties 

                #region Methods (2) 

                public async Task<UserBalanceFactor> CreateUserBalanceFactor(ValidationUserBalanceFactors validationList)
                {
                        var retVal = new UserBalanceFactor();

                        await this.SetDefault(retVal, validationList);

                        return retVal;
                }

                public async Task SetDefault(UserBalanceFactor ubf, ValidationUserBalanceFactors validationList)
                {
                        ubf.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.UserBalanceFactorAutoNameStart);
                        ubf.Description = string.Empty;
                        // Factor starts at 1, whereas OperationalDomainFactory starts its Factor
                        // at 100.
                        ubf.Factor = 1;
                }

                #endregion Methods 
        }
}
