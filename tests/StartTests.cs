using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void LogosLoadStartScreen()
        {
            var run = new Run("Logos").Input("600");
            Assert.Equal("StartScreen", run.Scene);
        }
    }
}
