using Xunit;

namespace DalneTix.Tests
{
    /// <summary>
    /// The level menu's jobs, each played in the real game with the virtual pad.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void DpadAndStickMoveOneRowPerPressWithinTheFiveRows()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.MenuNavigation)));
        }

        [Fact]
        public void OptionsBAndBackRestoreAllAcceptKeepsAll()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.MenuOptions)));
        }

        [Fact]
        public void CreditsShowAndCloseWithAOrStart()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.MenuCredits)));
        }

        [Fact]
        public void QuitNoOrBKeepsTheGameRunning()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.MenuQuitNo)));
        }

        [Fact]
        public void QuitYesEndsTheProcessByItself()
        {
            // Run fails unless the process ends by itself, with exit code 0, before its time-out.
            string output = GameScript.Run(nameof(Scenarios.MenuQuitYes), natural: true);
            Assert.Contains("SCENARIO OK", output);
        }

        [Fact]
        public void BuyAsksTheMarketplaceAndStaysInTrial()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.MenuBuy)));
        }
    }
}
