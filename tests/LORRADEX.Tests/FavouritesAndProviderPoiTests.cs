using LORRADEX.CoreShared;
using Xunit;

namespace LORRADEX.Tests
{
    public class FavouritesAndProviderPoiTests
    {
        [Fact]
        public void AroundMeShowsTheProviderPointsOfTheArea() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_around");
            shell.Run("tap imageButton6");
            shell.Run("tap " + LocalizedString.Poi + " 40");
            Assert.Contains("Bike station Piazza Centrale", shell.Run("back"));
        }, language: "en");
    }
}
