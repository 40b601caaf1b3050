using LORRADEX.Localization;
using Xunit;

namespace LORRADEX.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void KeyResolvesInItalianAndEnglish()
        {
            Assert.Equal("Annulla", Localize.GetString(Localize.Annulla, "it"));
            Assert.Equal("Cancel", Localize.GetString(Localize.Annulla, "en"));
        }

        [Fact]
        public void MissingKeyReturnsNull()
        {
            Assert.Null(Localize.GetString("NoSuchKey", "it"));
        }
    }
}
