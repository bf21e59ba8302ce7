using sytaRex.Core;
using Xunit;

namespace sytaRex.Core.Tests;

public class RecordTests
{
    [Fact]
    public void ProfileTakesItsDocumentedDefaultsAndComparesByValue()
    {
        var profile = new Profile(1, "pk1", "alice", null, 0, null, "2026-01-01", "2026-01-01");

        Assert.Equal("unresolved", profile.ProfileStatus);
        Assert.False(profile.IdentityVerified);
        Assert.Equal(profile, profile with { });
        Assert.NotEqual(profile, profile with { UpdatedAt = "2026-01-02" });
        Assert.Equal(InstagramAccountStatus.NotConnected, default(InstagramAccountStatus));
    }
}
