/*
 * Checks that clearing an alarm needs a role with ClearAlarm and an element inside the domain that
 * role is paired with. The user's UserRoleDomain pairs role 1 with domain 1, both resolved through
 * the given dictionaries, and domain 1 lists only DigitalOutput 5.
 */
using System.Collections.Generic;
using SYTAREX.Application;
using SYTAREX.Domain;
using Xunit;

namespace SYTAREX.Application.BL.Tests
{
    public class UserAccessTests
    {
        [Fact]
        public void AlarmsAreClearedOnlyOnTheValvesOfTheUsersDomain()
        {
            var domain = new Domain.Domain();
            domain.DomainItems.Add(new DomainItem { EntityType = (byte)IccEntityType.DigitalOutput, EntityId = 5 });
            var user = new User();
            user.UserRoleDomains.Add(new UserRoleDomain { Role = 1, Domain = 1 });
            var roles = new Dictionary<int, Role> { { 1, new Role { ClearAlarm = true } } };
            var domains = new Dictionary<int, Domain.Domain> { { 1, domain } };

            Assert.True(UserBL.IsUserAuthorizeClearAlarm(user, roles, domains, 0, 0, IccEntityType.IrrigationProgram, IccEntityType.DigitalOutput, 5));
            // The same user and role are refused for DigitalOutput 9, which the domain does not
            // list.
            Assert.False(UserBL.IsUserAuthorizeClearAlarm(user, roles, domains, 0, 0, IccEntityType.IrrigationProgram, IccEntityType.DigitalOutput, 9));
        }
    }
}
