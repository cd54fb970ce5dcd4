/*
 * Each fact plays one Level1 play scenario by name through GameScript.Run and passes only when the
 * output contains SCENARIO OK. The facts hold no assertions of their own beyond that. The rules
 * for movement, weapons, explosives, the HUD, death and the other play rules live in the Check
 * calls of the named scenarios. nameof ties each string to a Scenarios method at compile time, so
 * renaming a scenario without updating its fact does not build.
 */
using Xunit;

namespace DalneTix.Tests
{
    /// <summary>
    /// The player's controls, weapons, explosives, HUD, death and respawn in Level1.
    /// </summary>
    public class PlayTests
    {
        [Fact]
        public void StickAndDpadMoveWallsStopTheCrossAims()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.MoveAndAim)));
        }

        [Fact]
        public void LeftShoulderGoesProne()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Prone)));
        }

        [Fact]
        public void WeaponsSwitchFireReloadAndStrike()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Weapons)));
        }

        [Fact]
        public void StraightLeftFiresAndPlants()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.AimStraightLeft)));
        }

        [Fact]
        public void GrenadeMineAndRemoteBomb()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Explosives)));
        }

        [Fact]
        public void ABlastEndsTheDisarmAndItsBar()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.BlastEndsTheDisarm)));
        }

        [Fact]
        public void HudItemsAndTimerFollowThePlay()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Hud)));
        }

        /// <summary>
        /// The scenario passes only if every Check for hurting, dying and respawning holds, because
        /// Run's output reports SCENARIO OK only in that case.
        /// </summary>
        [Fact]
        public void AMineKillsAndAGlidesBackToTheRespawnPoint()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.HurtDieRespawn)));
        }

        [Fact]
        public void BulletDamageAndShortReserveRules()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PlayRules)));
        }
    }
}
