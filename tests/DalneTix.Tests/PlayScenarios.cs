/*
 * Scenarios of play in the real game, driven through the virtual pad. Each public one first
 * iterates ToLevel, then sets sticks, triggers and buttons, yields frame counts so the game can
 * react, and checks the player, the weapon's counters, the HUD and the enemies through the static
 * Me, TheGame and sprite lists. Put and ShotFromAbove set up a target or a hit directly rather
 * than by play, and some steps also write fields such as Me.Position, Health or the weapon's
 * counters to reach a case quickly. Every step in a scenario depends on the state left by the one
 * before it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using static DalneTix.Tests.GameScript;

namespace DalneTix.Tests
{
    static partial class Scenarios
    {
        /// <summary>
        /// Moves an enemy of the level to a place, off its path, for a test of what reaches it.
        /// </summary>
        static void Put(Sprite2D enemy, Vector2 at)
        {
            // Position and LastPosition get the same value, so the enemy's current and last place
            // agree at the new spot. GetField returns null for a type without the named private
            // instance field, and the null-conditional call then leaves that enemy as it is.
            enemy.Position = at;
            enemy.LastPosition = at;
            // Knifers and bombers walk between these two points; both are set to the new place.
            foreach (string field in new[] { "posOrig", "posNext" })
                enemy.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.SetValue(enemy, at);
        }

        /// <summary>
        /// Walks with the stick and the D-pad, checks the dead zone and a wall, then aims with the
        /// right stick, including at the right edge of the level.
        /// </summary>
        public static IEnumerable<int> MoveAndAim()
        {
            foreach (int w in ToLevel()) yield return w;
            Vector2 p0 = Me.Position;
            // The stick is held fully right for 40 frames, then released for 4. A dx between 40
            // and 96 means about 1 to 2.4 pixels a frame.
            foreach (int w in Push(LeftX, 32767, 40)) yield return w;
            float dx = Me.Position.X - p0.X;
            Check(dx > 40 && dx < 2 * 48 && Me.Position.Y == p0.Y, "the stick walks the player right at walk speed, dx " + dx);
            p0 = Me.Position;
            // 16000 / 32767 is about 0.49, just under the 0.5 dead zone, so the player must not
            // move at all.
            foreach (int w in Push(LeftX, 16000, 40)) yield return w;
            Check(Me.Position == p0, "a stick inside the 0.5 dead zone does not move the player");
            // Tap holds D-pad up for 40 frames. Y must fall by more than 40 while X stays the
            // same.
            foreach (int w in Tap(Up, 40)) yield return w;
            Check(Me.Position.Y < p0.Y - 40 && Me.Position.X == p0.X, "the D-pad walks the player up");
            // The wall at 640..768 x 1280..1408 stops a player walking right into it.
            Me.Position = new Vector2(560, 1330);
            // Starting from x 560 and pushing right for 80 frames, the player must stop between
            // 600 and the wall's left edge at 640.
            foreach (int w in Push(LeftX, 32767, 80)) yield return w;
            Check(Me.Position.X < 640 && Me.Position.X > 600, "the wall stops the player, x " + Me.Position.X);
            // The player's screen place must lie inside the play window, with the safe area kept
            // clear on each side.
            Check(Me.ScreenPos.X >= Config.SafeAreaX && Me.ScreenPos.X <= Config.PlayWindow_Width - Config.SafeAreaX
                && Me.ScreenPos.Y >= Config.SafeAreaY && Me.ScreenPos.Y <= Config.PlayWindow_Height - Config.SafeAreaY, "the camera keeps the player in view");
            // The right stick puts the cross to the right and the player turns to it.
            Axis(RightX, 32767);
            // Ten frames let the cross and the player's turn follow the stick.
            yield return 10;
            Vector2 cross = TheGame.targetCross.Position;
            Check(cross.X > Me.ScreenPos.X + 100 && Math.Abs(cross.Y - Me.ScreenPos.Y) < 2, "the right stick places the cross right of the player");
            // Facing right must give a BaseRot of PiOver2, within 0.05 radians.
            Check(Math.Abs(Me.PlayerWeapon.BaseRot - MathHelper.PiOver2) < 0.05f, "the player turns to the cross, rotation " + Me.PlayerWeapon.BaseRot);
            Axis(RightX, 0);
            // At the right edge the cross stays inside the play window less the safe area.
            Me.Position = new Vector2(1900, 1000);
            // At x 1900, a full push right would take the cross to the window's edge. The check
            // needs it held at PlayWindow_Width less SafeAreaX or less.
            Axis(RightX, 32767);
            yield return 10;
            Check(TheGame.targetCross.Position.X <= Config.PlayWindow_Width - Config.SafeAreaX, "the cross stays inside the window, x " + TheGame.targetCross.Position.X);
            Axis(RightX, 0);
        }

        public static IEnumerable<int> Prone()
        {
            foreach (int w in ToLevel()) yield return w;
            // LB is held rather than tapped, because the player stays prone only while it is down,
            // as the last check shows.
            Button(LB, true);
            yield return 10;
            Check(Me.MainMode == MainPlayerMode.Prone && Me.Speed == Config.Player_Speed_Prone, "LB held goes prone at prone speed");
            Vector2 p0 = Me.Position;
            Axis(LeftX, 32767);
            yield return 40;
            Check(Me.Animation == Config.ScrambleAnims_6x4, "moving prone scrambles");
            Axis(LeftX, 0);
            yield return 4;
            float dx = Me.Position.X - p0.X;
            // The stick was held for 40 frames and released 4 frames before this measure. A dx
            // between 10 and 40 is slower than the walk in MoveAndAim.
            Check(dx > 10 && dx < 40, "prone moves slower than walking, dx " + dx);
            Button(LB, false);
            yield return 10;
            Check(Me.MainMode == MainPlayerMode.Walk && Me.Speed == Config.Player_Speed_Walk, "releasing LB stands up");
        }

        public static IEnumerable<int> Weapons()
        {
            foreach (int w in ToLevel()) yield return w;
            Weapon gun = Me.PlayerWeapon;
            // Weapon 1 is the pistol and 2 the carbine. Index 0 is the knife, which Y skips.
            Check(gun.CurrentWeapon == 1, "the pistol is the first weapon");
            foreach (int w in Tap(Y)) yield return w;
            Check(gun.CurrentWeapon == 2, "Y switches to the carbine");
            foreach (int w in Tap(Y)) yield return w;
            Check(gun.CurrentWeapon == 1, "Y switches back to the pistol, skipping the knife");

            // A trooper in the line of fire, to the right of the player.
            TrooperEnemy trooper = TrooperEnemy.TrooperEnemies[0];
            trooper.AbleTargeting = false;
            // The trooper is placed 150 px right of the player, in line with the cross that the
            // right stick then sets to the right.
            Put(trooper, Me.Position + new Vector2(150, 0));
            int health = trooper.Health;
            Axis(RightX, 32767);
            yield return 5;
            // The trigger is held for 30 frames and released for 30. The pistol fires once per
            // pull, so its magazine must read 11.
            Axis(RT, 32767);
            yield return 30;
            Axis(RT, short.MinValue);
            yield return 30;
            Check(gun.MagCounter[1] == 11, "the pistol fires once per pull, magazine " + gun.MagCounter[1]);
            Check(trooper.Health < health, "the bullet hurts the trooper");

            foreach (int w in Tap(Y)) yield return w;
            Axis(RT, 32767);
            yield return 30;
            Axis(RT, short.MinValue);
            yield return 30;
            // The carbine's magazine holds 30, as the reload check shows. Below 28 after a
            // 30-frame hold means at least three shots.
            Check(gun.MagCounter[2] < 28, "the carbine fires while held, magazine " + gun.MagCounter[2]);

            // An empty magazine reloads on the next pull.
            gun.MagCounter[2] = 0;
            int reserve = gun.BulletNum[2];
            foreach (int w in Push(RT, 32767)) yield return w;
            // Filling an empty magazine to 30 must take exactly 30 from the reserve.
            Check(gun.MagCounter[2] == 30 && gun.BulletNum[2] == reserve - 30, "an empty magazine reloads by itself");
            yield return 60;
            // B reloads: the rest of the magazine goes back to the reserve.
            gun.MagCounter[2] = 10;
            // With 10 in the magazine and 25 in reserve, B moves 20 to reach 30, which leaves 5.
            gun.BulletNum[2] = 25;
            foreach (int w in Tap(B)) yield return w;
            Check(gun.MagCounter[2] == 30 && gun.BulletNum[2] == 5, "B fills the magazine from the reserve: " + gun.MagCounter[2] + "/" + gun.BulletNum[2]);
            yield return 60;
            gun.MagCounter[2] = 5;
            // With 5 and 10, B needs 25 but only 10 are left, so the result is 15 and 0.
            gun.BulletNum[2] = 10;
            foreach (int w in Tap(B)) yield return w;
            Check(gun.MagCounter[2] == 15 && gun.BulletNum[2] == 0, "B with a short reserve takes what is left: " + gun.MagCounter[2] + "/" + gun.BulletNum[2]);
            yield return 60;
            // Nothing left: the trigger only clicks.
            gun.MagCounter[2] = 0;
            // With both counters at zero, a pull must leave them at zero and must not start the
            // ChangeMag body mode.
            gun.BulletNum[2] = 0;
            foreach (int w in Push(RT, 32767)) yield return w;
            Check(gun.MagCounter[2] == 0 && gun.BulletNum[2] == 0 && Me.BodyMode != PlayerBodyMode.ChangeMag, "with nothing left nothing reloads");

            // RB: the knife strikes a knifer in reach, then the carbine comes back.
            KniferEnemy knifer = KniferEnemy.KniferEnemies[0];
            knifer.AbleTargeting = false;
            // At 30 px the knifer is within the knife's reach.
            Put(knifer, Me.Position + new Vector2(30, 0));
            health = knifer.Health;
            foreach (int w in Tap(RB)) yield return w;
            // The knife may still be out (weapon 0), or already finished with the carbine
            // remembered as the weapon to return to. Either case passes.
            Check(gun.CurrentWeapon == 0 || gun.PreKnifeWeapon == 2, "RB takes the knife");
            // Waits up to 120 frames for the carbine to come back.
            foreach (int w in Until(() => gun.CurrentWeapon == 2, 120, "the carbine to come back after the strike")) yield return w;
            Check(knifer.Health < health, "the knife hurts the knifer");
            Axis(RightX, 0);
        }

        /// <summary>
        /// Straight left is heading 0 as well as 24: the pistol, the carbine and a mine use it.
        /// </summary>
        public static IEnumerable<int> AimStraightLeft()
        {
            foreach (int w in ToLevel()) yield return w;
            Weapon gun = Me.PlayerWeapon;
            Axis(RightX, short.MinValue);
            yield return 5;
            // A full left push must give heading index 0 and not 24.
            Check(Me.index == 0, "straight left takes heading 0, not " + Me.index);
            foreach (int w in Push(RT, 32767, 30)) yield return w;
            Check(gun.MagCounter[1] == 11, "the pistol fires to the left");
            foreach (int w in Tap(Y)) yield return w;
            foreach (int w in Push(RT, 32767, 30)) yield return w;
            Check(gun.MagCounter[2] < 28, "the carbine fires to the left");
            // One X moves the explosive from the grenade to the mine, so the LT pull plants a
            // mine.
            foreach (int w in Tap(X)) yield return w;
            foreach (int w in Push(LT, 32767)) yield return w;
            // Two mines means the level's own mine at (200, 1450) plus the new one.
            Check(Mine.Mines.Count == 2, "a mine is planted facing left");
            yield return 30;
            Axis(RightX, 0);
            Check(State == GameState.PlayScreen, "the game goes on");
        }

        public static IEnumerable<int> Explosives()
        {
            foreach (int w in ToLevel()) yield return w;
            Weapon gun = Me.PlayerWeapon;
            // Three taps of X give CurrentBomb 1, 2, then 0 (i % 3), ending back on the grenade.
            for (int i = 1; i <= 3; i++)
            {
                foreach (int w in Tap(X)) yield return w;
                Check(gun.CurrentBomb == i % 3, "X cycles the explosives, now " + gun.CurrentBomb);
            }
            // A grenade thrown at the cross, with the knifer standing there.
            KniferEnemy knifer = KniferEnemy.KniferEnemies[0];
            knifer.AbleTargeting = false;
            Axis(RightX, 32767);
            yield return 5;
            // The cross's screen place less Sprite2D.Offset gives the level place where the knifer
            // is stood.
            Put(knifer, TheGame.targetCross.Position - Sprite2D.Offset);
            int health = knifer.Health;
            foreach (int w in Push(LT, 32767)) yield return w;
            // One grenade thrown leaves 3.
            Check(gun.BombNum[0] == 3, "a grenade is thrown, " + gun.BombNum[0] + " left");
            foreach (int w in Until(() => knifer.Health < health, 200, "the grenade to hurt the knifer")) yield return w;
            Axis(RightX, 0);
            yield return 40;

            // A mine, then none on the same spot.
            foreach (int w in Tap(X)) yield return w;
            // One X from the grenade selects the mine. Two mines are then counted and 1 is left in
            // stock.
            foreach (int w in Push(LT, 32767)) yield return w;
            Check(Mine.Mines.Count == 2 && gun.BombNum[1] == 1, "a mine is planted: " + Mine.Mines.Count + " " + gun.BombNum[1] + " " + Me.BodyMode);
            yield return 60;
            // A second pull on the same spot must change neither the mine count nor the stock.
            foreach (int w in Push(LT, 32767)) yield return w;
            Check(Mine.Mines.Count == 2 && gun.BombNum[1] == 1, "no mine is planted beside another");
            yield return 60;

            // The remote bomb: planted on the first pull, set off once armed.
            Me.Position += new Vector2(-200, 0);
            // X moves from the mine to the remote bomb, index 2. The first pull plants it and its
            // stock drops to 0.
            foreach (int w in Tap(X)) yield return w;
            foreach (int w in Push(LT, 32767)) yield return w;
            Check(gun.TBomb != null && gun.BombNum[2] == 0, "the remote bomb is planted: " + gun.BombNum[2] + " " + Me.BodyMode);
            TimeBomb bomb = gun.TBomb;
            foreach (int w in Until(() => bomb.Armed, 400, "the bomb to arm")) yield return w;
            // Once the bomb is armed, the player moves another 200 px left before the next pull
            // sets the bomb off.
            Me.Position += new Vector2(-200, 0);
            yield return 10;
            foreach (int w in Push(LT, 32767)) yield return w;
            foreach (int w in Until(() => gun.TBomb == null, 400, "the bomb to go off")) yield return w;
            // With no bomb planted and none in stock, a further pull must plant nothing.
            foreach (int w in Push(LT, 32767)) yield return w;
            Check(gun.TBomb == null && gun.BombNum[2] == 0, "with no bomb left nothing is planted");

            // With no grenades nothing is thrown.
            foreach (int w in Tap(X)) yield return w;
            // X wraps from the bomb back to the grenade. The grenade stock is then emptied, and
            // the grenade sprites are counted before the pull.
            gun.BombNum[0] = 0;
            int grenades = Sprite2D.SpriteAll.FindAll(s => s is Grenade).Count;
            foreach (int w in Push(LT, 32767)) yield return w;
            Check(Sprite2D.SpriteAll.FindAll(s => s is Grenade).Count == grenades, "with no grenade left none is thrown");
        }

        public static IEnumerable<int> Hud()
        {
            foreach (int w in ToLevel()) yield return w;
            // Walking over the purple and orange keys puts them in the inventory.
            Me.Position = new Vector2(500, 1820);
            // Twenty frames on each key spot let the pickup happen.
            yield return 20;
            Me.Position = new Vector2(600, 1820);
            yield return 20;
            // The check expects the inventory to read 1, 0. A must then swap the order.
            Check(HUD.HUDitems.Count == 2 && HUD.HUDitems[0] == 1 && HUD.HUDitems[1] == 0, "the keys show in the inventory");
            foreach (int w in Tap(A)) yield return w;
            Check(HUD.HUDitems[0] == 0 && HUD.HUDitems[1] == 1, "A cycles the inventory");
            // GTimer is an array, so it is cloned. Keeping the reference instead would compare the
            // array with itself and never show a change.
            int[] t = (int[])TheGame.GTimer.Clone();
            yield return 70;
            Check(TheGame.GTimer[1] > t[1], "the level timer counts on");
        }

        public static IEnumerable<int> HurtDieRespawn()
        {
            foreach (int w in ToLevel()) yield return w;
            // The mine at (200, 1450) blows up under a standing player.
            Me.Position = new Vector2(200, 1440);
            // Waits up to 400 frames for the mine 10 px below the player to arm and explode.
            foreach (int w in Until(() => Me.BodyMode == PlayerBodyMode.Die, 400, "the mine to arm and kill the player")) yield return w;
            // Health 0 and Lives 1 mean this death was counted once.
            Check(Me.Health == 0 && Me.Lives == 1, "the player dies and the death is counted");
            // A bullet that hits the dying player counts no second death.
            foreach (int w in ShotFromAbove()) yield return w;
            Check(Me.Lives == 1 && Me.BodyMode == PlayerBodyMode.Die, "a hit while dying counts no second death, lives " + Me.Lives);
            foreach (int w in Until(() => Me.PlayMode == AnimPlayMode.StopAt, 200, "the death animation to stop")) yield return w;
            yield return 10;
            // A is pressed only after the death animation has stopped and 10 more frames have
            // passed.
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Until(() => Me.BodyMode == PlayerBodyMode.Stand, 300, "the player to glide back")) yield return w;
            // The respawn must put the player exactly at (400, 1700) with Health 100.
            Check(Me.Position == new Vector2(400, 1700) && Me.Health == 100, "the player is back at the respawn point with full health, " + Me.Position);
            Vector2 p0 = Me.Position;
            foreach (int w in Push(LeftX, 32767, 20)) yield return w;
            Check(Me.Position.X > p0.X, "control is back");
        }
    
        /// <summary>
        /// True while any sprite in DrawSpriteOver shows the mine's disarm bar animation. It serves
        /// as the condition for Until.
        /// </summary>
        static bool DisarmBarShown()
        {
            return Sprite2D.DrawSpriteOver.Exists(s => s.Animation == Config.Mine_DisArmBar1_anim);
        }

        /// <summary>
        /// A blast ends a disarm under way and takes its bar away: Level1's mine set off by a
        /// knifer while the prone player disarms it.
        /// </summary>
        public static IEnumerable<int> BlastEndsTheDisarm()
        {
            foreach (int w in ToLevel()) yield return w;
            // With Health at 1000, the blast does not kill the player, so the check below sees
            // only the disarm's end.
            Me.Health = 1000;
            yield return 200;
            // Prone with LB, 20 px below the mine at (200, 1450), with the right stick held. The
            // test then waits for the disarm bar to appear.
            Button(LB, true);
            Me.Position = new Vector2(200, 1470);
            Axis(RightY, -32000);
            foreach (int w in Until(DisarmBarShown, 200, "the mine's disarm bar")) yield return w;
            // A knifer with no born point is moved onto the mine to set it off.
            Put(KniferEnemy.KniferEnemies.Find(k => k.BornPoint == null), new Vector2(200, 1450));
            foreach (int w in Until(() => Mine.Mines.Count == 0, 30, "the knifer to set the mine off")) yield return w;
            // Two more frames let the blast's effects reach the disarm bar.
            yield return 2;
            Check(!DisarmBarShown() && Mine.DisArmingMine == null, "the mine's blast ends its disarm and takes the bar");
            Button(LB, false);
            Axis(RightY, 0);
        }

        /// <summary>
        /// Fires an enemy carbine bullet (49 damage) at the player from just above.
        /// </summary>
        static IEnumerable<int> ShotFromAbove()
        {
            // The bullet starts 60 px above the player and moves along +Y toward them. Thirty
            // frames give it time to arrive.
            new Bullet(Config.Bullet_anim, Config.Bullet_anim_layer, Me.Position + new Vector2(0, -60), new Vector2(0, 1), MathHelper.Pi,
                Config.Bullet_Speed - 8, Config.Bullet_Carbine_Damage, null, Color.White, AnimPlayMode.OnceAndEnd, 10);
            yield return 30;
        }

        /// <summary>
        /// Damage rules of an enemy bullet (a plate halves it and is used up, prone halves it
        /// again, the difficulty scales it) and the pistol's reload from a short reserve.
        /// </summary>
        public static IEnumerable<int> PlayRules()
        {
            foreach (int w in ToLevel()) yield return w;
            // With no plates, the full 49 damage is scaled by 0.6: 29.4 is cut to 29, which leaves
            // 71.
            Me.Plates = 0;
            foreach (int w in ShotFromAbove()) yield return w;
            Check(Me.Health == 100 - (int)(49 * 0.6f), "a bullet takes 49 x 0.6 on easy, health " + Me.Health);
            yield return 60;
            Me.Plates = 2;
            Me.Health = 100;
            foreach (int w in ShotFromAbove()) yield return w;
            // The plate halves 49 to 24, and 24 × 0.6 = 14.4 is cut to 14. Health goes to 86 and
            // the plates go from 2 to 1.
            Check(Me.Plates == 1 && Me.Health == 100 - (int)(24 * 0.6f), "a plate halves the bullet and is used up, health " + Me.Health);
            yield return 60;
            Me.Health = 100;
            Button(LB, true);
            yield return 10;
            foreach (int w in ShotFromAbove()) yield return w;
            // Prone halves the 24 again to 12, and 12 × 0.6 = 7.2 is cut to 7. Health goes to 93,
            // and the last plate is used.
            Check(Me.Plates == 0 && Me.Health == 100 - (int)(12 * 0.6f), "prone halves it again, health " + Me.Health);
            Button(LB, false);
            yield return 60;

            // The pistol's empty magazine takes what is left of a short reserve.
            Weapon gun = Me.PlayerWeapon;
            // An empty pistol magazine with 7 in reserve must take all 7 on the next pull, leaving
            // 7 and 0.
            gun.MagCounter[1] = 0;
            gun.BulletNum[1] = 7;
            foreach (int w in Push(RT, 32767)) yield return w;
            Check(gun.MagCounter[1] == 7 && gun.BulletNum[1] == 0, "the magazine gets the 7 left, " + gun.MagCounter[1] + "/" + gun.BulletNum[1]);
        }
    }
}
