using Pritatro.Brivenex.TboxCommon.Security;
using Xunit;

namespace Pritatro.Brivenex.TboxCommon.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void PermissionSetsCopyOnSetAndCompareBitByBit()
        {
            var none = new StsPermissionSet();
            var some = none.Set((StsPermissions)3).Set((StsPermissions)70);

            Assert.False(none[(StsPermissions)3]);
            Assert.True(some.AreAllSet((StsPermissions)3, (StsPermissions)70));
            Assert.True(some.AreAllSet(none));
            Assert.False(none.AreAllSet(some));
            Assert.True(none.AreAllClear(some));
            Assert.Equal(87, new StsPermissionSet(new byte[12] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 }).Length);
        }
    }
}
