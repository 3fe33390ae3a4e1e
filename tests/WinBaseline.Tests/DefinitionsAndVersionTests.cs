using Win11Debloater.Services;
using Xunit;

namespace Win11Debloater.Tests;

public class DefinitionsAndVersionTests
{
    [Fact]
    public void Get_MatchesIdsIgnoringCase_AndFallsBackToDefault()
    {
        Assert.Equal("Tier 2 · Balanced", Definitions.Get("TIER-2").Title);
        Assert.Contains(Branding.PrimaryDomain, Definitions.Get("check-updates").Body);
        Assert.Equal(Definitions.Default, Definitions.Get(null));
        Assert.Equal(Definitions.Default, Definitions.Get(" tier-1"));
    }

    [Fact]
    public void IsNewer_PadsShortVersions_DropsPreReleaseAndRejectsGarbage()
    {
        Assert.True(AppVersion.IsNewer("1.3", "1.2.9"));
        Assert.False(AppVersion.IsNewer("1.2.0", "1.2"));
        Assert.False(AppVersion.IsNewer("2.0.1-beta", "2.0.1"));
        Assert.False(AppVersion.IsNewer("banana", "1.0.0"));
        Assert.True(AppVersion.IsNewer("1.0.0", "banana"));
    }

    [Fact]
    public void FormatPcLabel_JoinsNonBlankParts()
    {
        Assert.Equal("Contoso Book 3", SystemInfoService.FormatPcLabel(" Contoso ", "Book 3"));
        Assert.Equal("Book 3", SystemInfoService.FormatPcLabel("", "Book 3"));
        Assert.Equal("Unknown", SystemInfoService.FormatPcLabel(null, " "));
    }
}
