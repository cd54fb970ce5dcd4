/*
 * Each fact plays one pause scenario by name through GameScript.Run and passes only when the
 * output contains SCENARIO OK. The scenario's own Check calls carry all the rules. nameof ties
 * each name to its method at compile time.
 */
using Xunit;

namespace DalneTix.Tests
{
    /// <summary>
    /// The pause screen and the play thread's hand-over, played in the real game.
    /// </summary>
    public class PauseTests
    {
        [Fact]
        public void ResumeLeavesOnePlayThreadAndAControllablePlayer()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PauseResume)));
        }

        [Fact]
        public void RestartPutsTheLevelBackAsAtTheStart()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PauseRestart)));
        }

        [Fact]
        public void QuitToMenuAsksYesOrNo()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PauseQuit)));
        }

        [Fact]
        public void OptionsFromPauseLockTheDifficulty()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PauseOptions)));
        }

        [Fact]
        public void APulledPadPausesTheGame()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PadPulled)));
        }

        [Fact]
        public void QuittingAfterAPausedLevelEndsTheProcess()
        {
            // natural: true makes the run also require the process to end by itself, so quitting
            // after a paused level must not leave anything keeping it alive.
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PauseQuitExit), natural: true));
        }
    }
}
