/*
 * Tracks one player's weapons, ammunition and bombs, and turns the FireFirst and FireSecond flags
 * into attacks once per call to Update. Update gets a frame index into 24-entry offset tables and
 * either knifes the first enemy in list order that is inside a 90-degree cone, fires or reloads
 * the pistol or carbine, throws a grenade, plants a mine, or plants and later detonates a time
 * bomb. Two private counters make each press act once, except the carbine, which repeats every
 * Config.Bullet_Frame_Interval frames while held. A table offset is added to the player's position
 * minus its animation origin to place bullets and bombs, and GetFirePoint returns the same firing
 * offsets to callers.
 */
namespace DalneTix
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    internal class Weapon
    {
        /// <summary>
        /// Frames since primary fire began; a shot, reload or empty click happens only when it is
        /// 0. The pistol never wraps it, the carbine wraps it at Bullet_Frame_Interval, and Update
        /// resets it to 0 whenever the primary fire conditions fail, such as on release.
        /// </summary>
        private int counter;
        /// <summary>
        /// Secondary-action latch: every grenade, mine, plant or detonation needs it to be 0 and
        /// then increments it. It returns to 0 only when the secondary fire conditions fail, so one
        /// press gives one action.
        /// </summary>
        private int counter1;
        /// <summary>
        /// Owning player: read for position, mode, animation frame and aim point, and written
        /// through BodyMode and the ChangeMagStart, GrenadeStart and BombStart flags.
        /// </summary>
        private Player parent;
        /// <summary>
        /// Each table holds 24 offsets, one per value of the index passed to Update or
        /// GetFirePoint. An offset plus parent.Position minus parent.Animation.Origin gives the
        /// muzzle point. The Shoot tables serve Walk mode and the Prone tables serve Prone mode.
        /// </summary>
        private Vector2[] rotCarbShoot;
        private Vector2[] rotCarbProne;
        private Vector2[] rotGunShoot;
        private Vector2[] rotGunProne;
        /// <summary>
        /// Where a mine or time bomb is placed, standing and prone, indexed the same way as the
        /// firing tables.
        /// </summary>
        private Vector2[] rotBombPlant;
        private Vector2[] rotBombPrPlant;
        /// <summary>
        /// Primary attack input, only read by this class; while true and the other conditions hold,
        /// Update acts with CurrentWeapon.
        /// </summary>
        public bool FireFirst;
        public bool FireSecond;
        /// <summary>
        /// Set when a knife swing lands; while true, the knife case damages nothing, and this class
        /// never clears it.
        /// </summary>
        public bool KnifeAttack;
        /// <summary>
        /// Angle the knife cone is centred on, compared with atan2 of the enemy direction plus
        /// PiOver2, so 0 points toward negative Y.
        /// </summary>
        public float BaseRot;

        /// <summary>
        /// Reserve rounds per weapon slot, moved into MagCounter on reload; every slot starts at
        /// zero.
        /// </summary>
        public int[] BulletNum; //index 0 isn't used
        /// <summary>
        /// Loaded rounds per weapon slot; a shot needs a nonzero value here and an empty magazine
        /// triggers a reload from BulletNum.
        /// </summary>
        public int[] MagCounter;
        /// <summary>
        /// Counts of grenades, mines and time bombs, indexed by CurrentBomb values 0, 1 and 2.
        /// </summary>
        public int[] BombNum;
        /// <summary>
        /// The single planted time bomb; while it is non-null, secondary fire on slot 2 tries to
        /// detonate it instead of planting another.
        /// </summary>
        public TimeBomb TBomb;
        private TimeBomb prevTBomb;
        /// <summary>
        /// 0 is the knife, 1 the pistol and 2 the carbine; any other value does nothing on primary
        /// fire and makes GetFirePoint return zero.
        /// </summary>
        public int CurrentWeapon;
        public int LastCurrentWeapon;
        /// <summary>
        /// Selects the secondary action: 0 grenade, 1 mine, 2 time bomb; other values do nothing.
        /// </summary>
        public int CurrentBomb;
        public int PreKnifeWeapon;

        /// <summary>
        /// Builds the offset tables, fills both gun magazines to Config.Bullet_Mag_Max_Amount with
        /// an empty reserve, and takes starting bomb counts from Config.
        /// </summary>
        public Weapon(Player parent, int weapon)
        {
            rotCarbShoot = new Vector2[] {new Vector2(0f, 21f),
                                        new Vector2(1f,14f),
                                        new Vector2(6,10),
                                        new Vector2(13,6),
                                        new Vector2(20,3),
                                        new Vector2(29,1),
                                        new Vector2(37,2),
                                        new Vector2(47,4),
                                        new Vector2(54,8),
                                        new Vector2(60,12),
                                        new Vector2(63,18),
                                        new Vector2(63,24),
                                        new Vector2(63,30),
                                        new Vector2(63,37),
                                        new Vector2(59,42),
                                        new Vector2(52,47),
                                        new Vector2(44,49),
                                        new Vector2(35,51),
                                        new Vector2(25,51),
                                        new Vector2(15,48),
                                        new Vector2(8,44),
                                        new Vector2(2,39),
                                        new Vector2(0,34),
                                        new Vector2(0,27)    
                                         };
            rotCarbProne = new Vector2[] {new Vector2(0,27),
                                        new Vector2(1,21),
                                        new Vector2(5,16),
                                        new Vector2(11,11),
                                        new Vector2(19,9),
                                        new Vector2(27,7),
                                        new Vector2(36,7),
                                        new Vector2(44,9),
                                        new Vector2(52,13),
                                        new Vector2(58,16),
                                        new Vector2(63,22),
                                        new Vector2(63,29),
                                        new Vector2(63,35),
                                        new Vector2(62,41),
                                        new Vector2(58,46),
                                        new Vector2(52,51),
                                        new Vector2(44,54),
                                        new Vector2(36,57),
                                        new Vector2(26,56),
                                        new Vector2(17,54),
                                        new Vector2(10,50),
                                        new Vector2(3,45),
                                        new Vector2(0,40),
                                        new Vector2(0,33)    
                                         };
            rotGunShoot = new Vector2[] {new Vector2(0,25),
                                        new Vector2(2,19),
                                        new Vector2(5,14),
                                        new Vector2(9,10),
                                        new Vector2(16,6),
                                        new Vector2(23,4),
                                        new Vector2(31,3),
                                        new Vector2(39,4),
                                        new Vector2(46,6),
                                        new Vector2(53,9),
                                        new Vector2(58,13),
                                        new Vector2(61,19),
                                        new Vector2(63,24),
                                        new Vector2(62,30),
                                        new Vector2(59,36),
                                        new Vector2(54,40),
                                        new Vector2(48,44),
                                        new Vector2(41,46),
                                        new Vector2(32,48),
                                        new Vector2(23,46),
                                        new Vector2(16,44),
                                        new Vector2(9,40),
                                        new Vector2(5 ,36),
                                        new Vector2(1,30)    
                                         };
            rotGunProne = new Vector2[] {new Vector2(1,30),
                                        new Vector2(2,24),
                                        new Vector2(6,20),
                                        new Vector2(11,16),
                                        new Vector2(17,13),
                                        new Vector2(23,10),
                                        new Vector2(31,9),
                                        new Vector2(39,9),
                                        new Vector2(46,13),
                                        new Vector2(52,15),
                                        new Vector2(57,19),
                                        new Vector2(60,25),
                                        new Vector2(61,30),
                                        new Vector2(60,36),
                                        new Vector2(57,41),
                                        new Vector2(53,45),
                                        new Vector2(48,49),
                                        new Vector2(40,51),
                                        new Vector2(32,52),
                                        new Vector2(24,51),
                                        new Vector2(16,49),
                                        new Vector2(10,46),
                                        new Vector2(6,41),
                                        new Vector2(3,35)    
                                         };
            rotBombPlant = new Vector2[] {new Vector2(10,47),
                                        new Vector2(11,42),
                                        new Vector2(14,39),
                                        new Vector2(17,36),
                                        new Vector2(21,34),
                                        new Vector2(27,32),
                                        new Vector2(32,30),
                                        new Vector2(38,32),
                                        new Vector2(43,33),
                                        new Vector2(47,35),
                                        new Vector2(51,40),
                                        new Vector2(53,44),
                                        new Vector2(54,49),
                                        new Vector2(52,54),
                                        new Vector2(50,57),
                                        new Vector2(46,60),
                                        new Vector2(42,62),
                                        new Vector2(36,63),
                                        new Vector2(30,63),
                                        new Vector2(26,63),
                                        new Vector2(20,62),
                                        new Vector2(16,60),
                                        new Vector2(12,57),
                                        new Vector2(11,53)    
                                         };
            rotBombPrPlant = new Vector2[] {new Vector2(0,34),
                                        new Vector2(0,27),
                                        new Vector2(3,22),
                                        new Vector2(10,17),
                                        new Vector2(16,14),
                                        new Vector2(25,12),
                                        new Vector2(33,12),
                                        new Vector2(43,13),
                                        new Vector2(49,15),
                                        new Vector2(55,19),
                                        new Vector2(61,24),
                                        new Vector2(63,30),
                                        new Vector2(63,36),
                                        new Vector2(63,42),
                                        new Vector2(61,49),
                                        new Vector2(56,54),
                                        new Vector2(48,58),
                                        new Vector2(40,60),
                                        new Vector2(30,62),
                                        new Vector2(20,59),
                                        new Vector2(12,57),
                                        new Vector2(6,52),
                                        new Vector2(1,47),
                                        new Vector2(0,41)    
                                         };

            // Three slots each, indexed by weapon or bomb number; new int arrays start at zero, so
            // the reserve is empty until it is set from outside.
            BulletNum = new int[3];
            MagCounter = new int[] { 1, 0, 0 };
            BombNum = new int[3];
            TBomb = null;
            CurrentWeapon = 0;
            PreKnifeWeapon = 0;

            // Overrides the default of 0 set just above with the caller's starting weapon.
            CurrentWeapon = weapon;
            this.parent = parent;

            // Both magazines start full, so the first Bullet_Mag_Max_Amount shots need no reserve.
            MagCounter[1] = Config.Bullet_Mag_Max_Amount[1];
            MagCounter[2] = Config.Bullet_Mag_Max_Amount[2];

            BombNum[0] = Config.Grenade_Start_amount;
            BombNum[1] = Config.Mine_Start_amount;
            BombNum[2] = Config.Remote_Bomb_Start_amount;
        }

        /// <summary>
        /// Handles one frame of input, primary fire first and then secondary. index must be 0 to 23
        /// on any path that reads a table. Because the gun and knife cases set BodyMode to Shoot,
        /// and secondary fire needs BodyMode other than Shoot, both buttons held in one frame lets
        /// only the primary act.
        /// </summary>
        public void Update(GameTime gametime, int index)
        {
            // The carbine table stays the default for the knife and for any MainMode other than
            // Walk or Prone.
            Vector2[] rotPoints = rotCarbShoot;
            // Keeps the time bomb as it was before this frame's input could plant one.
            prevTBomb = TBomb;

            // Primary fire needs the input, fire and control permission, walking speed or no
            // movement, and no reload or grenade throw in progress. If any check fails, counter
            // drops to 0, so the next valid press acts at once.
            if (FireFirst && parent.IsFireAble && parent.IsControllPlayer && (parent.Speed == Config.Player_Speed_Walk || parent.Direction == Vector2.Zero) && parent.BodyMode != PlayerBodyMode.ChangeMag && parent.BodyMode != PlayerBodyMode.Grenade)
            {
                #region set rotation
                switch (parent.MainMode)
                {
                    case MainPlayerMode.Walk:
                        if (CurrentWeapon == 1)
                            rotPoints = rotGunShoot;
                        else if (CurrentWeapon == 2)
                            rotPoints = rotCarbShoot;

                        break;
                    case MainPlayerMode.Prone:
                        if (CurrentWeapon == 1)
                            rotPoints = rotGunProne;
                        else if (CurrentWeapon == 2)
                            rotPoints = rotCarbProne;

                        break;
                }
                #endregion

                switch (CurrentWeapon)
                {                        
                    case 0://Knife
                        parent.BodyMode = PlayerBodyMode.Shoot;

                        if (!KnifeAttack)
                        {
                            // Troopers are checked in list order, and the first one that qualifies
                            // takes the hit; dead ones are skipped.
                            for (int j = 0; j < TrooperEnemy.TrooperEnemies.Count; j++)
                            {
                                if (TrooperEnemy.TrooperEnemies[j].TrooperState == TrEnemyState.Die)
                                    continue;

                                Vector2 dir = TrooperEnemy.TrooperEnemies[j].Position - parent.Position;
                                // A strike counts only after animation frame 7 and within
                                // Config.Knife_Strike_Radius. Walk mode reads BodyAnim's frame,
                                // and Prone mode reads the player's own CurrentFrame.
                                if (((parent.MainMode == MainPlayerMode.Walk && parent.BodyAnim.CurrentFrame > 7) || (parent.MainMode == MainPlayerMode.Prone && parent.CurrentFrame > 7)) && dir.Length() < Config.Knife_Strike_Radius)
                                {
                                    // Example: an enemy straight along negative Y gives atan2 of
                                    // -PiOver2, so rot is 0; with BaseRot 0.5, angDiff is 0.5,
                                    // below PiOver4 (about 0.785), so it hits. An enemy along
                                    // positive X gives rot PiOver2 and misses.
                                    float rot = (float)Math.Atan2(dir.Y, dir.X) + MathHelper.PiOver2;
                                    float angDiff = MathHelper.WrapAngle(BaseRot - rot);

                                    // The cone is 90 degrees wide; an enemy exactly on its edge is
                                    // excluded.
                                    if (angDiff < MathHelper.PiOver4 && angDiff > -MathHelper.PiOver4)
                                    {
                                        dir.Normalize();
                                        // The trooper is pushed 5 units straight away from the
                                        // player before it takes damage.
                                        TrooperEnemy.TrooperEnemies[j].Position += dir * 5;

                                        TrooperEnemy.TrooperEnemies[j].TakeDamage(1000, 0);
                                        MakeBloods(TrooperEnemy.TrooperEnemies[j].Position, Config.Bullet_anim_layer);

                                        KnifeAttack = true;
                                        break;
                                    }
                                }
                            }

                            // The knifer loop also stops once KnifeAttack is set, so a swing that
                            // hit a trooper hits no knifer.
                            for (int j = 0; !KnifeAttack && j < KniferEnemy.KniferEnemies.Count; j++)
                            {
                                if (KniferEnemy.KniferEnemies[j].KniferState == TrEnemyState.Die)
                                    continue;

                                Vector2 dir = KniferEnemy.KniferEnemies[j].Position - parent.Position;
                                if (((parent.MainMode == MainPlayerMode.Walk && parent.BodyAnim.CurrentFrame > 7) || (parent.MainMode == MainPlayerMode.Prone && parent.CurrentFrame > 7)) && dir.Length() < Config.Knife_Strike_Radius)
                                {
                                    float rot = (float)Math.Atan2(dir.Y, dir.X) + MathHelper.PiOver2;
                                    float angDiff = MathHelper.WrapAngle(BaseRot - rot);

                                    if (angDiff < MathHelper.PiOver4 && angDiff > -MathHelper.PiOver4)
                                    {
                                        dir.Normalize();
                                        // The knifer gets its 5-unit push as an argument to
                                        // TakeDamage, not by a change to its Position.
                                        KniferEnemy.KniferEnemies[j].TakeDamage(1000, 0, dir * 5);
                                        MakeBloods(KniferEnemy.KniferEnemies[j].Position, Config.Bullet_anim_layer);

                                        KnifeAttack = true;
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case 1://FireArm                        
                        parent.BodyMode = PlayerBodyMode.Shoot;

                        //fire
                        if (counter == 0 && (MagCounter[1] != 0 || BulletNum[1] != 0))
                        {                            
                            // An empty magazine reloads instead of shooting. Example with a
                            // maximum of 12: a reserve of 30 becomes 18 and the magazine holds 12;
                            // a reserve of 5 becomes 0 and the magazine holds 5.
                            if (MagCounter[1] == 0 && BulletNum[1] != 0)
                            {

                                MagCounter[1] = Config.Bullet_Mag_Max_Amount[1];
                                
                                if (BulletNum[1] >= Config.Bullet_Mag_Max_Amount[1])
                                {
                                    BulletNum[1] -= Config.Bullet_Mag_Max_Amount[1];
                                    MagCounter[1] = Config.Bullet_Mag_Max_Amount[1];
                                }
                                else
                                {
                                    MagCounter[1] = BulletNum[1];
                                    BulletNum[1] = 0;
                                }

                                // ChangeMag blocks primary fire at the top of Update until
                                // BodyMode changes again.
                                parent.BodyMode = PlayerBodyMode.ChangeMag;  
                                parent.ChangeMagStart = true;                                                           
                            }

                            else
                            {
                                parent.BodyMode = PlayerBodyMode.Shoot;
                                // The aim direction is taken from the muzzle's screen position to
                                // TargetCross, while the bullet spawns at the same offset from the
                                // world position.
                                Vector2 dir = MakeDirection(parent.ScreenPos + rotPoints[index] - parent.Animation.Origin, 0);
                                // Bullet rotation uses the same convention as the knife cone,
                                // atan2 plus PiOver2, wrapped into -Pi to Pi.
                                float targetRot = MathHelper.WrapAngle((float)Math.Atan2(dir.Y, dir.X) + MathHelper.PiOver2);

                                new Bullet(Config.Bullet_anim, Config.Bullet_anim_layer,
                                parent.Position + rotPoints[index] - parent.Animation.Origin,
                                dir, targetRot, Config.Bullet_Speed, Config.Bullet_Pistol_Damage, parent,
                                Color.White, AnimPlayMode.OnceAndEnd,0);
                            
                                MagCounter[1]--;
                                GameSounds.Play_GunShoot();
                            }                            
                        }
                        // Checked after the shot, so the frame that fires the last round with an
                        // empty reserve also plays the empty sound. With nothing left, each press
                        // gives one click.
                        if (counter == 0 && (MagCounter[1] == 0) && (BulletNum[1] == 0))
                            GameSounds.Play_GunEmpty();
                        // The pistol counter only grows while held, so holding the button fires
                        // once; release resets it.
                        counter++;                        
                        break;
                    case 2://RifleArm
                        parent.BodyMode = PlayerBodyMode.Shoot;
                        
                        //fire
                        if (counter == 0 && (MagCounter[2] != 0 || BulletNum[2] != 0))
                        {                                                                                              
                            // Same reload rule as the pistol, using slot 2's magazine size.
                            if (MagCounter[2] == 0 && BulletNum[2] != 0)
                            {
                                MagCounter[2] = Config.Bullet_Mag_Max_Amount[2];

                                if (BulletNum[2] >= Config.Bullet_Mag_Max_Amount[2])
                                {
                                    BulletNum[2] -= Config.Bullet_Mag_Max_Amount[2];
                                    MagCounter[2] = Config.Bullet_Mag_Max_Amount[2];
                                }
                                else
                                {
                                    MagCounter[2] = BulletNum[2];
                                    BulletNum[2] = 0;
                                }

                                parent.BodyMode = PlayerBodyMode.ChangeMag;
                                parent.ChangeMagStart = true;                                
                            }

                            else
                            {
                                Vector2 dir = MakeDirection(parent.ScreenPos + rotPoints[index] - parent.Animation.Origin, 0);
                                float targetRot = MathHelper.WrapAngle((float)Math.Atan2(dir.Y, dir.X) + MathHelper.PiOver2);

                                new Bullet(Config.Bullet_anim, Config.Bullet_anim_layer,
                            parent.Position + rotPoints[index] - parent.Animation.Origin,
                            dir, targetRot, Config.Bullet_Speed, Config.Bullet_Carbine_Damage, parent,
                            Color.White, AnimPlayMode.OnceAndEnd, 0);
                                MagCounter[2]--;
                                GameSounds.Play_RifleShoot();
                            }                            
                        }                        
                        if (counter == 0 && (MagCounter[2] == 0) && (BulletNum[2] == 0))
                            GameSounds.Play_GunEmpty();
                        counter++;
                        // Auto fire: with an interval of 5, shots come on frames 0, 5, 10 and so
                        // on of a hold. With no ammo left, the empty click repeats at that rate.
                        counter %= Config.Bullet_Frame_Interval;                       
                        break;
                }
            }
            else
                counter = 0;

            #region FireSecondInput
            // Secondary fire needs control, walking speed or no movement, and no reload or shot
            // this frame. Unlike primary fire, it does not check IsFireAble.
            if (FireSecond && parent.IsControllPlayer && (parent.Speed == Config.Player_Speed_Walk || parent.Direction == Vector2.Zero) && parent.BodyMode != PlayerBodyMode.ChangeMag && parent.BodyMode != PlayerBodyMode.Shoot)
            {
                switch(CurrentBomb){
                    case 0://grenade

                        // One grenade per press, and none while a throw is still in progress. It
                        // flies toward TargetCross minus Sprite2D.Offset.
                        if (parent.BodyMode != PlayerBodyMode.Grenade && BombNum[0] > 0 && counter1 == 0)
                        {
                            
                            parent.BodyMode = PlayerBodyMode.Grenade;                            
                            parent.GrenadeStart = true;
                            new Grenade(Config.Grenade_anim, parent, Config.Grenade_anim_layer, parent.Position,
                                parent.TargetCross - Sprite2D.Offset,
                                parent.Rotation, Config.Grenade_Speed, 1, Color.White, AnimPlayMode.OnceAndEnd);
                            BombNum[0]--;
                            counter1++;
                        }
                        break;

                    case 1://mine
                        // The mine spot comes from the standing or prone plant table for the
                        // current index.
                        if (parent.BodyMode != PlayerBodyMode.Bomb && BombNum[1] > 0 && counter1 == 0)
                        {
                            Vector2 minePos = parent.Position + rotBombPlant[index] - parent.Animation.Origin;
                            if (parent.MainMode == MainPlayerMode.Prone)
                                minePos = parent.Position + rotBombPrPlant[index] - parent.Animation.Origin;
                            // No planting while Mine.DisArmingMine is set or another mine is too
                            // close. counter1 is not advanced on failure, so a held button retries
                            // every frame and plants as soon as the spot is clear.
                            if (Mine.DisArmingMine == null && checkMineDistance(minePos))
                            {                                
                                parent.BodyMode = PlayerBodyMode.Bomb;
                                parent.BombStart = true;
                                Mine mine = new Mine(Config.Mine_anim, Config.Physic_Back_anim_layer, minePos, Vector2.Zero, 0, 0, 1, Color.White, AnimPlayMode.OnceAndEnd);                               
                                // A mine planted prone gets DelayIndex 1.
                                if (parent.MainMode == MainPlayerMode.Prone)
                                    mine.DelayIndex=1;
                                BombNum[1]--;
                                counter1++;
                                GameSounds.Play_PlantBomb();
                            }
                        }
                        break;

                    case 2://time bomb
                        // Only one time bomb can exist; the first press plants it and a later
                        // press detonates it once it is armed.
                        if (TBomb == null)
                        {
                            if (parent.BodyMode != PlayerBodyMode.Bomb && BombNum[2] > 0 && counter1 == 0)
                            {
                                parent.BodyMode = PlayerBodyMode.Bomb;
                                parent.BombStart = true;
                                BombNum[2]--;
                                Vector2 minePos = parent.Position + rotBombPlant[index] - parent.Animation.Origin;
                                if (parent.MainMode == MainPlayerMode.Prone)
                                    minePos = parent.Position + rotBombPrPlant[index] - parent.Animation.Origin;
                                TBomb = new TimeBomb(Config.Time_Bomb_anim, parent,
                                    minePos, Color.White, AnimPlayMode.Loop);
                                if (parent.MainMode == MainPlayerMode.Prone)
                                    TBomb.DelayIndex = 1;
                                GameSounds.Play_PlantBomb();
                            }
                            // Advances even when no bomb was planted, such as with none left, so
                            // nothing more happens until the button is released.
                            counter1++;
                        }
                        else if (TBomb.Armed == true && counter1 == 0)
                        {
                            TBomb.StartDetonation = true;
                            counter1++;
                        }

                        break;
                }                
            }
            else
                counter1 = 0;
            #endregion
        }

        /// <summary>
        /// Returns the unit vector from fromPos toward parent.TargetCross.
        /// </summary>
        private Vector2 MakeDirection(Vector2 fromPos, float offset)
        {
            Vector2 dir = parent.TargetCross - fromPos;
            dir.Normalize();            
            return dir;
        }

        /// <summary>
        /// Spawns a muzzle-flash sprite at the table offset for index, turned with the player and
        /// attached to it through SetParent.
        /// </summary>
        private void MakeFireAnim(int index, Vector2[] rotPoints)
        {
            Sprite2D flash = new Sprite2D(Config.BulletFire_anim, Config.BulletFire_anim_layer,
                               parent.Position + rotPoints[index] - parent.Animation.Origin,
                                Vector2.Zero, parent.Rotation, 0, 1, Color.White, AnimPlayMode.OnceAndKill);
            flash.SetParent(parent);
        }

        /// <summary>
        /// Spawns a blood sprite at bPos with a random rotation between 0 and two Pi, and adds it
        /// to Sprite2D.DrawSpriteOver.
        /// </summary>
        private void MakeBloods(Vector2 bPos, int bLayer)
        {
            Random rand = new Random();
            Sprite2D blood = new Sprite2D(Config.Blood_Anim, bLayer, bPos, Vector2.Zero, (float)rand.NextDouble() * MathHelper.Pi * 2, 0, 1, Color.White, AnimPlayMode.OnceAndKill);
            blood.StartAnim(1, 8, 3, AnimPlayMode.OnceAndKill);
            Sprite2D.DrawSpriteOver.Add(blood);
        }

        /// <summary>
        /// Returns false if any existing mine is strictly closer than Config.Mine_noPlant_Distance
        /// to pos. Example: with a distance of 40, a mine 39.9 away blocks planting and one exactly
        /// 40 away does not. An empty list returns true.
        /// </summary>
        private bool checkMineDistance(Vector2 pos)
        {
            for (int i = 0; i < Mine.Mines.Count; i++)
            {
                if ((Mine.Mines[i].Position - pos).Length() < Config.Mine_noPlant_Distance)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the raw firing offset for idx, using the same choice of table as Update. The
        /// offset is not added to the player's position. The result is Vector2.Zero for the knife
        /// or for modes other than Walk and Prone, where Update would fall back to the carbine
        /// table.
        /// </summary>
        public Vector2 GetFirePoint(int idx)
        {
            Vector2 rotPoints = Vector2.Zero;
            #region set rotation
            switch (parent.MainMode)
            {
                case MainPlayerMode.Walk:
                    if (CurrentWeapon == 1)
                        rotPoints = rotGunShoot[idx];
                    else if (CurrentWeapon == 2)
                        rotPoints = rotCarbShoot[idx];

                    break;
                case MainPlayerMode.Prone:
                    if (CurrentWeapon == 1)
                        rotPoints = rotGunProne[idx];
                    else if (CurrentWeapon == 2)
                        rotPoints = rotCarbProne[idx];

                    break;
            }
            #endregion
            return rotPoints;
        }
    }
}
