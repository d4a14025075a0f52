/*
 * Checks that the free tier disables every Feature value and allows eight connections, the cap the
 * example program passes to the splitter.
 */
using VelsaNex.Core.Models;
using VelsaNex.Core.Services;

namespace VelsaNex.Tests;

public sealed class FreeTierFeatureServiceTests
{
    [Fact]
    public void FreeTier_TurnsEveryFeatureOff_AndAllowsEightConnections()
    {
        var service = new FreeTierFeatureService();

        Assert.All(Enum.GetValues<Feature>(), feature => Assert.False(service.IsEnabled(feature)));
        Assert.Equal(8, service.GetMaxConnections());
    }
}
