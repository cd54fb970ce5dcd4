/*
 * Level1 world scenarios, each begun with ToLevel, that place Me by setting its Position and steer
 * aim and fire through the pad's axes. AimAt turns a place into a right-stick direction. ShootDown
 * and GrenadesAt repeat aiming and firing until a condition holds or their step limit runs out,
 * and TriggerOf finds a level trigger by its type. The scenarios check pickups and their caps,
 * trooper, knifer and bomber behaviour, born points, trigger rewards and the chopper exit, mostly
 * through the static lists those classes keep.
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
        /// Points the right stick from the player toward a place in the level.
        /// </summary>
        static void AimAt(Vector2 at)
        {
            // The direction from Me.Position to the target is scaled to length 1, then each part
            // is multiplied by 32000, which stays within the short range. Example: a target
            // straight to the right gives (1, 0), so RightX is 32000 and RightY is 0.
            Vector2 d = at - Me.Position;
            d.Normalize();
            Axis(RightX, (short)(d.X * 32000));
            Axis(RightY, (short)(d.Y * 32000));
        }

        /// <summary>
        /// Fires the carbine at an enemy, following it, until it dies.
        /// </summary>
        static IEnumerable<int> ShootDown(Sprite2D enemy, Func<bool> dead)
        {
            // Weapon index 2 is used as the carbine. Full RT keeps it firing for the whole loop.
            Me.PlayerWeapon.CurrentWeapon = 2;
            Axis(RT, 32767);
            // The loop runs for at most 600 steps and stops as soon as dead() is true. The check
            // after the loop turns a time-out into a failure message.
            for (int i = 0; i < 600 && !dead(); i++)
            {
                // Me is put 120 to the left of the enemy on every step, so it follows the enemy as
                // it moves.
                Me.Position = enemy.Position + new Vector2(-120, 0);
                AimAt(enemy.Position);
                // Health is reset to 100 on every step, so return fire cannot end the scenario
                // before the enemy dies.
                Me.Health = 100;
                yield return 0;
            }
            // short.MinValue is the axis's lowest value and releases the trigger. The stick is
            // then centred so later steps start with no aim.
            Axis(RT, short.MinValue);
            Axis(RightX, 0);
            Axis(RightY, 0);
            Check(dead(), "the enemy dies under fire");
        }

        public static IEnumerable<int> Pickups()
        {
            foreach (int w in ToLevel()) yield return w;
            Weapon gun = Me.PlayerWeapon;
            // A full stock leaves the health pickup lying.
            Me.Health = Config.Player_Health_Max;
            // The health pickup stays because Me is already at full health.
            Me.Position = new Vector2(500, 1700);
            yield return 20;
            Check(Sprite2D.DrawPowerUps.Count == 13, "a full player leaves the health pickup");
            // Lowering Health to 100 while Me still stands on the pickup lets it apply: 100 + 12 =
            // 112, and the pickup count falls from 13 to 12.
            Me.Health = 100;
            yield return 10;
            Check(Me.Health == 112 && Sprite2D.DrawPowerUps.Count == 12, "health adds 12 and the pickup goes");
            Me.Position = new Vector2(600, 1700);
            yield return 20;
            // 210 is the carbine's stock after the pickup's 30 are added.
            Check(gun.BulletNum[2] == 210, "ammo adds 30 to the carbine");
            Me.Position = new Vector2(700, 1700);
            yield return 20;
            // The pistol's stock must stop at 40, its maximum.
            Check(gun.BulletNum[1] == 40, "eagle bullets fill the pistol up to its maximum 40, not " + gun.BulletNum[1]);
            Me.Position = new Vector2(800, 1700);
            yield return 20;
            Check(gun.BombNum[0] == 5, "a grenade is added");
            Me.Position = new Vector2(900, 1700);
            yield return 20;
            Check(gun.BombNum[2] == 3, "remote bombs are added up to the maximum 3");
            Me.Position = new Vector2(1000, 1700);
            yield return 20;
            Check(Me.Plates == 4, "a plate is added");
            Me.Position = new Vector2(800, 1820);
            yield return 20;
            Check(HUD.HUDitems.Count == 1 && HUD.HUDitems[0] == 3, "the yellow key shows in the HUD");
            Me.Position = new Vector2(300, 1820);
            yield return 20;
            Check(HUD.HUDitems[0] == 110, "the accumulator shows in the HUD");
            // Eight pickups were taken: health, ammo, eagle bullets, grenade, remote bombs, plate,
            // yellow key and accumulator. 13 - 8 = 5 remain.
            Check(Sprite2D.DrawPowerUps.Count == 5, "each taken pickup is gone, " + Sprite2D.DrawPowerUps.Count + " left");

            // The mine at (200, 1450): a prone, still player facing it from its ring disarms it.
            yield return 200;
            // LB is held for the whole disarm. Me stands 20 below the mine, and a RightY of -32000
            // points the aim at it.
            Button(LB, true);
            Me.Position = new Vector2(200, 1470);
            Axis(RightY, -32000);
            foreach (int w in Until(() => Mine.Mines.Count == 0, 400, "the mine to be disarmed")) yield return w;
            // Disarming must raise the mine stock to 3 and leave Health at the 112 set earlier.
            Check(gun.BombNum[1] == 3 && Me.Health == 112, "disarming gives one more mine and hurts nobody");
            Button(LB, false);
            Axis(RightY, 0);
        }

        public static IEnumerable<int> Troopers()
        {
            foreach (int w in ToLevel()) yield return w;
            TrooperEnemy trooper = TrooperEnemy.TrooperEnemies[0];
            Vector2 start = trooper.Position;
            // The trooper must leave its starting place within 400, which shows it walks its path
            // before Me comes near.
            foreach (int w in Until(() => trooper.Position != start, 400, "the trooper to walk its path")) yield return w;
            // A player in sight within the search radius is fired at.
            Me.Position = trooper.Position + new Vector2(0, 150);
            // Me is placed 150 below the trooper. The scenario waits up to 600 for Health to drop
            // under 100.
            foreach (int w in Until(() => Me.Health < 100, 600, "the trooper to find and hit the player")) yield return w;
            int points = Profile.LevelPoints;
            foreach (int w in ShootDown(trooper, () => trooper.TrooperState == TrEnemyState.Die)) yield return w;
            // KilledTrooper must be exactly 1 and the level points must have risen above the value
            // recorded before the kill.
            Check(TrooperEnemy.KilledTrooper == 1 && Profile.LevelPoints > points, "the dead trooper is counted and scores");
        }

        public static IEnumerable<int> Knifers()
        {
            foreach (int w in ToLevel()) yield return w;
            KniferEnemy knifer = KniferEnemy.KniferEnemies[0];
            Vector2 origin = knifer.OrigPoint;
            // After 100, the knifer must have left its origin but stay within 285 of it.
            yield return 100;
            Check(knifer.Position != origin && (knifer.Position - origin).Length() <= 285, "the knifer wanders round its origin");
            // Put returns the knifer to its origin, and Me is placed 150 to its right so that it
            // starts running at Me.
            Put(knifer, origin);
            Me.Position = origin + new Vector2(150, 0);
            foreach (int w in Until(() => knifer.KniferState == TrEnemyState.RunToTarget, 300, "the knifer to run at the player")) yield return w;
            foreach (int w in Until(() => Me.Health < 100, 600, "the knifer to strike")) yield return w;
            Check(Me.Health == 100 - (int)(Config.Knifer_Do_Damage * 0.6f) || Me.Health < 100, "a strike hurts the player");
            // The player leaves: the knifer goes back toward its origin.
            Me.Position = new Vector2(400, 1700);
            yield return 300;
            // After 300 with Me away, the knifer must be within 290 of its origin.
            Check((knifer.Position - origin).Length() <= 290, "the knifer returns toward its origin");
            foreach (int w in ShootDown(knifer, () => knifer.KniferState == TrEnemyState.Die)) yield return w;
            Check(KniferEnemy.KilledKnifer == 1, "the dead knifer is counted");
        }

        public static IEnumerable<int> Bomber()
        {
            foreach (int w in ToLevel()) yield return w;
            BomberEnemy bomber = BomberEnemy.BomberEnemies[0];
            Vector2 start = bomber.Position;
            yield return 60;
            // After 60 the bomber must have moved from its start.
            Check(bomber.Position != start, "the bomber walks its path");
            // In the WalkBomber exit the level does not end while the bomber lives.
            Me.Position = new Vector2(500, 200);
            // Me is placed at (500, 200) in the WalkBomber exit. The scenario waits for the
            // bomber's Shoot state and then for a Grenade to appear in SpriteAll, while play must
            // continue.
            foreach (int w in Until(() => bomber.BomberState == TrEnemyState.Shoot, 300, "the bomber to turn and throw")) yield return w;
            foreach (int w in Until(() => Sprite2D.SpriteAll.Exists(s => s is Grenade), 200, "a grenade from the bomber")) yield return w;
            Check(State == GameState.PlayScreen, "the WalkBomber exit waits for the bomber");
            // A hit raises the shield, which stops bullets.
            bomber.AbleTargeting = false;
            // AbleTargeting is turned off and the bomber is put at (300, 500), so it does not
            // attack while the shield is tested.
            Put(bomber, new Vector2(300, 500));
            Me.PlayerWeapon.CurrentWeapon = 2;
            Axis(RT, 32767);
            // The carbine fires from 200 below for up to 200 steps, until the shield rises.
            for (int i = 0; i < 200 && !bomber.IsShieldOn; i++)
            {
                Me.Position = bomber.Position + new Vector2(0, 200);
                AimAt(bomber.Position);
                yield return 0;
            }
            Check(bomber.IsShieldOn, "a hit raises the shield");
            // Health is recorded once the shield is up. 60 more steps of fire must leave it
            // unchanged.
            int health = bomber.Health;
            for (int i = 0; i < 60; i++)
            {
                Me.Position = bomber.Position + new Vector2(0, 200);
                AimAt(bomber.Position);
                yield return 0;
            }
            Axis(RT, short.MinValue);
            Check(bomber.IsShieldOn && bomber.Health == health, "bullets do not pass the raised shield");
            Axis(RightX, 0);
            Axis(RightY, 0);
            // Health 1 means the first bullet after the shield drops kills the bomber. The wait
            // covers Config.Bomber_Shield_Delay plus 100.
            bomber.Health = 1;
            foreach (int w in Until(() => !bomber.IsShieldOn, Config.Bomber_Shield_Delay + 100, "the shield to drop")) yield return w;
            foreach (int w in ShootDown(bomber, () => bomber.BomberState == TrEnemyState.Die)) yield return w;
            Check(BomberEnemy.KilledBomber == 1, "the dead bomber is counted");
            // Me returns to the WalkBomber exit. With the bomber dead, the level must reach
            // Summary within 100.
            Me.Position = new Vector2(500, 200);
            foreach (int w in Until(() => State == GameState.Summary, 100, "the WalkBomber exit to end the level")) yield return w;
        }
    
        public static IEnumerable<int> BomberThrowsLeft()
        {
            foreach (int w in ToLevel()) yield return w;
            BomberEnemy bomber = BomberEnemy.BomberEnemies[0];
            // The bomber is put at (900, 500). Each step then places Me 200 to its left on the
            // same row and resets Health, for up to 300 steps, until a Grenade appears.
            Put(bomber, new Vector2(900, 500));
            for (int i = 0; i < 300 && !Sprite2D.SpriteAll.Exists(s => s is Grenade); i++)
            {
                // Level with him on his left: his heading is exactly pi.
                Me.Position = bomber.Position - new Vector2(200, 0);
                Me.Health = 100;
                yield return 0;
            }
            Check(Sprite2D.SpriteAll.Exists(s => s is Grenade), "the bomber throws to his left");
            // 30 steps after the throw, the game must still be on the play screen.
            yield return 30;
            Check(State == GameState.PlayScreen, "the game goes on");
        }
    
        static Trigger TriggerOf(Config.Trigger_Type type)
        {
            // Returns the first trigger whose TrigType equals the type's int value, or null when
            // none is left. The BronzeAccu check relies on that null.
            return Trigger.Triggers.Find(t => t.TrigType == (int)type);
        }

        /// <summary>
        /// Throws grenades at a place until the condition holds.
        /// </summary>
        static IEnumerable<int> GrenadesAt(Vector2 at, Func<bool> done)
        {
            // Makes up to 6 throws and stops as soon as done() holds. Each throw places Me 150
            // left of the target, selects bomb 0 and refills its stock to 5 so the stock never
            // runs out. It aims right with RightX 18750, waits 5, pushes LT, then waits 100 for
            // the blast.
            for (int i = 0; i < 6 && !done(); i++)
            {
                Me.Position = at + new Vector2(-150, 0);
                Me.PlayerWeapon.CurrentBomb = 0;
                Me.PlayerWeapon.BombNum[0] = 5;
                Axis(RightX, 18750);
                yield return 5;
                foreach (int w in Push(LT, 32767)) yield return w;
                yield return 100;
            }
            // The stick is centred even when done() held before any throw.
            Axis(RightX, 0);
        }

        public static IEnumerable<int> BornPoints()
        {
            foreach (int w in ToLevel()) yield return w;
            // The BoomChopter born point sends troopers and the Kniferchopper one sends knifers.
            // Find returns null if a type is missing, and the checks below would then throw.
            BornPoint troopers = BornPoint.BornPoints.Find(b => b.Type == (int)BornPointNames.BoomChopter);
            BornPoint knifers = BornPoint.BornPoints.Find(b => b.Type == (int)BornPointNames.Kniferchopper);
            Check(!troopers.UpdateAble && TrooperEnemy.TrooperEnemies.Count == 1, "the hidden trooper born point waits");
            // The knifer point sends one knifer at a time.
            foreach (int w in Until(() => KniferEnemy.KniferEnemies.Count == 2, 400, "the knifer born point to send a knifer")) yield return w;
            yield return 300;
            Check(KniferEnemy.KniferEnemies.Count == 2, "no more than one of its knifers alive at once");
            // Entering the HiddenBornPoint trigger starts the trooper point.
            Me.Position = new Vector2(1600, 950);
            // Me at (1600, 950) stands in the HiddenBornPoint trigger. Me is then moved back to
            // (400, 1700) while the trooper point works.
            foreach (int w in Until(() => troopers.UpdateAble, 30, "the trigger to start the trooper born point")) yield return w;
            Me.Position = new Vector2(400, 1700);
            foreach (int w in Until(() => TrooperEnemy.TrooperEnemies.Count == 2, 400, "a trooper from the born point")) yield return w;
            yield return 300;
            Check(TrooperEnemy.TrooperEnemies.Count == 2, "no more than one of its troopers alive at once");
            // Destroying the generator removes the knifer born point.
            foreach (int w in GrenadesAt(new Vector2(1264, 1530), () => !BornPoint.BornPoints.Contains(knifers))) yield return w;
            // Grenades at the generator at (1264, 1530) must remove the knifer born point from
            // both BornPoints and KniferBPoints.
            Check(!BornPoint.BornPoints.Contains(knifers) && !KniferBornPoint.KniferBPoints.Contains((KniferBornPoint)knifers), "the destroyed generator removes its born point");
        }

        public static IEnumerable<int> Triggers()
        {
            foreach (int w in ToLevel()) yield return w;
            // Without the purple key the door stays shut.
            Trigger door = TriggerOf(Config.Trigger_Type.CollectableItem);
            // StartPhysics[0] is the door's blocking object and [1] its picture. The door is open
            // once the block leaves PhysicObject.Physics.
            Sprite2D block = door.StartPhysics[0];
            Sprite2D picture = door.StartPhysics[1];
            Me.Position = new Vector2(960, 1660);
            yield return 30;
            Check(PhysicObject.Physics.Contains((PhysicObject)block), "the door stays shut without the key");
            // (500, 1820) is where the purple key is taken. Me then returns to the door at (960,
            // 1660).
            Me.Position = new Vector2(500, 1820);
            yield return 20;
            Me.Position = new Vector2(960, 1660);
            foreach (int w in Until(() => !PhysicObject.Physics.Contains((PhysicObject)block), 30, "the key to open the door")) yield return w;
            foreach (int w in Until(() => picture.CurrentFrame == 1, 30, "the door's animation to run")) yield return w;

            // The exit trigger starts its animation once the accumulator is taken, then gives its
            // bronze key.
            Trigger exit = TriggerOf(Config.Trigger_Type.Exit);
            // The exit at (1740, 1400) must stay in the list with its gate on frame 0 until the
            // accumulator at (300, 1820) has been taken.
            Sprite2D gate = exit.StartPhysics[0];
            Me.Position = new Vector2(1740, 1400);
            yield return 30;
            Check(Trigger.Triggers.Contains(exit) && gate.CurrentFrame == 0, "the exit waits for its condition");
            Me.Position = new Vector2(300, 1820);
            yield return 20;
            Me.Position = new Vector2(1740, 1400);
            foreach (int w in Until(() => !Trigger.Triggers.Contains(exit), 60, "the exit to fire")) yield return w;
            // The exit's reward must appear in the HUD as BronzeKey_1.
            Check(HUD.HUDitems.Contains((int)Config.GameKey_Types.BronzeKey_1), "the exit's reward is the bronze key");
            foreach (int w in Until(() => gate.CurrentFrame == 1, 30, "the exit's animation to run")) yield return w;

            // The BronzeAccu trigger moves the respawn point to its centre and gives an accu.
            Me.Position = new Vector2(404, 1344);
            // (404, 1344) is the BronzeAccu trigger's centre. Standing there must move
            // OrigPosition to that spot.
            yield return 30;
            Check(Me.OrigPosition == new Vector2(404, 1344), "the respawn point moves to the trigger's centre, " + Me.OrigPosition);
            // Its reward, an accumulator at its centre, is taken at once by the player standing there.
            Check(TriggerOf(Config.Trigger_Type.BronzeAccu) == null && HUD.HUDitems.Contains(111), "its reward is a second accumulator");

            // Bullets do not hurt the generator; grenades do, and its end gives 30 points and the
            // silver key.
            Trigger generator = TriggerOf(Config.Trigger_Type.InfundirectAttack);
            // The carbine fires to the right from (1100, 1530) for 40, then the trigger and stick
            // are released.
            Me.PlayerWeapon.CurrentWeapon = 2;
            Me.Position = new Vector2(1100, 1530);
            Axis(RightX, 32000);
            Axis(RT, 32767);
            yield return 40;
            Axis(RT, short.MinValue);
            Axis(RightX, 0);
            // The generator's State must still be 300 after the bullets.
            Check(generator.State == 300, "bullets leave the generator whole");
            int points = Profile.LevelPoints;
            foreach (int w in GrenadesAt(new Vector2(1264, 1530), () => !Trigger.Triggers.Contains(generator))) yield return w;
            Check(!Trigger.Triggers.Contains(generator) && HUD.HUDitems.Contains((int)Config.GameKey_Types.SilverKey), "the destroyed generator gives the silver key");
            // At least 30 points must be added, since other hits during the blasts can add more.
            Check(Profile.LevelPoints >= points + 30, "and its 30 points");

            // The hidden born point's trigger gives the golden key.
            Me.Position = new Vector2(1600, 950);
            // Standing in the hidden born point's trigger must give the golden key within 30.
            yield return 30;
            Check(HUD.HUDitems.Contains((int)Config.GameKey_Types.GoldenKey), "the hidden born point's trigger gives the golden key");
        }
    
        /// <summary>
        /// Pickup caps, the knifer born point's total, and the Bomber exit staying in the
        /// trigger list while the types below it remove themselves.
        /// </summary>
        public static IEnumerable<int> WorldRules()
        {
            foreach (int w in ToLevel()) yield return w;
            Weapon gun = Me.PlayerWeapon;
            // 290 + 30 = 320, which must be capped at 300.
            gun.BulletNum[2] = 290;
            Me.Position = new Vector2(600, 1700);
            yield return 20;
            Check(gun.BulletNum[2] == 300, "ammo is capped at 300, not " + gun.BulletNum[2]);
            // The grenade stock is set to Config.Grenade_Max_amount, expected to be 10. A full
            // stock must leave the grenade pickup in DrawPowerUps.
            gun.BombNum[0] = Config.Grenade_Max_amount;
            Me.Position = new Vector2(800, 1700);
            yield return 20;
            Check(gun.BombNum[0] == 10 && Sprite2D.DrawPowerUps.Exists(p => p is PowerUp_Grenade), "a full grenade stock leaves the pickup");
            // Plates are set to Config.Player_Plates_Max, expected to be 6. The plate pickup must
            // stay.
            Me.Plates = Config.Player_Plates_Max;
            Me.Position = new Vector2(1000, 1700);
            yield return 20;
            Check(Me.Plates == 6 && Sprite2D.DrawPowerUps.Exists(p => p is PowerUp_Plate), "full plates leave the pickup");

            // The knifer born point sends two knifers in all, one alive at a time.
            Me.Position = new Vector2(400, 1700);
            // The first knifer born point is used. Each of two rounds waits for one live knifer,
            // shoots it down and waits until KniferEnemies no longer holds it.
            KniferBornPoint knifers = KniferBornPoint.KniferBPoints[0];
            for (int n = 0; n < 2; n++)
            {
                foreach (int w in Until(() => knifers.Knifers.Count == 1, 600, "knifer " + (n + 1) + " from the born point")) yield return w;
                KniferEnemy k = knifers.Knifers[0];
                foreach (int w in ShootDown(k, () => k.KniferState == TrEnemyState.Die)) yield return w;
                // Me is moved back after each ShootDown, because ShootDown leaves it next to the
                // dead knifer.
                Me.Position = new Vector2(400, 1700);
                foreach (int w in Until(() => !KniferEnemy.KniferEnemies.Contains(k), 600, "the dead knifer to go")) yield return w;
            }
            // After the second knifer, 400 more steps must bring no new one.
            yield return 400;
            Check(knifers.Knifers.Count == 0, "the born point stops after its two knifers");

            // The chopper exit stays in the list after it fires, until the level ends, and gives
            // its reward, here a bronze key, once it has fired and only once.
            Trigger exit = TriggerOf(Config.Trigger_Type.Bomber);
            // OutKeyMoment is set to BronzeKey_1 so that the reward is a known key. The checks
            // expect it as HUD id 120, within the 120 to 124 range they search.
            exit.OutKeyMoment = (int)Config.GameKey_Types.BronzeKey_1;
            yield return 10;
            Check(!HUD.HUDitems.Exists(h => h >= 120 && h <= 124), "no reward before the exit fires");
            Me.Position = new Vector2(1750, 300);
            // Me is placed at (1750, 300), in the Bomber exit. The exit fires when
            // IsControllPlayer turns false.
            foreach (int w in Until(() => !Me.IsControllPlayer, 60, "the chopper exit to fire")) yield return w;
            yield return 60;
            Check(Trigger.Triggers.Contains(exit) && State == GameState.PlayScreen, "the fired Bomber exit stays while the chopper flies");
            // Exactly one item in the 120 to 124 range, and it must be 120, so the reward is given
            // once.
            Check(HUD.HUDitems.FindAll(h => h >= 120 && h <= 124).Count == 1 && HUD.HUDitems.Contains(120), "the fired exit gives one bronze key");
        }

        /// <summary>
        /// The chopper on paths of a single point, its first and its next: it stops at the point,
        /// goes on to the next path, and the exit still ends the level.
        /// </summary>
        public static IEnumerable<int> ChopperOnOnePoint()
        {
            foreach (int w in ToLevel()) yield return w;
            // The first ChopterBornPoint is fetched, and the first entry of its private pathIndex
            // list is read by reflection.
            ChopterBornPoint chopper = (ChopterBornPoint)BornPoint.BornPoints.Find(b => b is ChopterBornPoint);
            int path = ((List<int>)typeof(ChopterBornPoint).GetField("pathIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(chopper))[0];
            // Keeps only point 0 of that path; a path of 5 points loses 4. The path needs at least
            // one point, because RemoveRange(1, -1) would throw on an empty one.
            Level.Paths[path].PathPoints.RemoveRange(1, Level.Paths[path].PathPoints.Count - 1);
            // The shortened path is passed to AddPath with 0.
            chopper.AddPath(path, 0);
            foreach (int w in FinishLevel1()) yield return w;
            // FinishLevel1 must still bring the level to Summary.
            Check(State == GameState.Summary, "the level ends after the chopper's paths");
        }
    }
}
