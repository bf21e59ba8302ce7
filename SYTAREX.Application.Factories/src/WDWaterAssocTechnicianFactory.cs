/*
 * Provides WDWaterAssocTechnician instances. Both CreateWDWaterAssocTechnician overloads construct
 * a new object and pass it to SetDefault, which assigns no fields, so the result carries only the
 * constructor's values. The async overload does not consult the validation list it receives, and
 * it returns synchronously.
 */
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDWaterAssocTechnicianFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDWaterAssocTechnician CreateWDWaterAssocTechnician()
        {
            WDWaterAssocTechnician wdWaterAssocTechnician = new WDWaterAssocTechnician();

            this.SetDefault(wdWaterAssocTechnician);

            return wdWaterAssocTechnician;
        }

        public void CopyFromOther(WDWaterAssocTechnician source, WDWaterAssocTechnician target)
        {
        }

        public void SetDefault(WDWaterAssocTechnician waterAssocTechnician)
        {
        }

        public async System.Threading.Tasks.Task<WDWaterAssocTechnician> CreateWDWaterAssocTechnician(ValidationWDWaterAssocTechnicians validationList)
        {
            WDWaterAssocTechnician wdwat = new WDWaterAssocTechnician();
            this.SetDefault(wdwat);
            return wdwat;
        }
    }
}
