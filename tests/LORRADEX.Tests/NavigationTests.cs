using Xunit;

namespace LORRADEX.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void DrawerOpensMetroStatusAndBackReturnsHome() => TestApp.Run(shell =>
        {
            Assert.Contains("fragments: HomeFragment", shell.Screen());
            var metro = shell.Run("menu nav_metro");
            Assert.Contains("MetroStatusFragment", metro);
            Assert.Contains("Parco Ovest", metro);
            Assert.Contains("fragments: HomeFragment", shell.Run("back"));
        });
    }
}
