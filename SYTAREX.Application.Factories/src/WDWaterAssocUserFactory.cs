/*
 * Creates WDWaterAssocUser instances through SetDefault, which dates the membership to today and
 * clears the membership number. Both Create overloads apply the same defaults, and the one taking
 * a validation list does not consult it.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDWaterAssocUserFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDWaterAssocUser CreateWDWaterAssocUser()
        {
            WDWaterAssocUser wdWaterAssocUser = new WDWaterAssocUser();

            this.SetDefault(wdWaterAssocUser);

            return wdWaterAssocUser;
        }

        public void CopyFromOther(WDWaterAssocUser source, WDWaterAssocUser target)
        {
        }

        public void SetDefault(WDWaterAssocUser waterAssocUser)
        {
            // DateTime.Now.Date is today's local date at midnight, so JoinDate carries no time of
            // day.
            waterAssocUser.JoinDate = DateTime.Now.Date;
            waterAssocUser.MembershipNum = String.Empty;
        }

        public async System.Threading.Tasks.Task<WDWaterAssocUser> CreateWDWaterAssocUser(ValidationWDWaterAssocUsers validationList)
        {
            WDWaterAssocUser wdwau = new WDWaterAssocUser();
            this.SetDefault(wdwau);
            return wdwau;
        }
    }
}
