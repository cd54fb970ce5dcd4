/*
 * Holds a fixed set of sound effects as static fields, loads them once through the game's
 * ContentManager, and offers one play method per effect plus a looping background-song player.
 * LoadSounds has to run before any Play_ effect method, because those call Play on the fields
 * directly and the fields are null until then. Volumes are kept as percentages in VolSound and
 * VolSfx, which the options screen rewrites, and each play divides them by 100 to reach the 0-to-1
 * range XNA expects. Effects read VolSfx at every call, while music takes VolSound when a song
 * starts or when the options screen sets MediaPlayer.Volume.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace DalneTix
{
    static class GameSounds
    {
        #region fields start
        /// <summary>
        /// One SoundEffect per cue; each stays null until LoadSounds assigns it, so calling its
        /// Play_ method earlier throws a NullReferenceException.
        /// </summary>
        static SoundEffect snd_ExplodeGrenade;
        static SoundEffect snd_ExplodeBomb;
        static SoundEffect snd_GunShoot;
        static SoundEffect snd_ChMag;
        static SoundEffect snd_RifleShoot;
        static SoundEffect snd_GunEmpty;
        static SoundEffect snd_GetHurt;
        static SoundEffect snd_Die;
        static SoundEffect snd_TrooperGetHurt;
        static SoundEffect snd_TrooperDie;
        static SoundEffect snd_TrooperGun;
        static SoundEffect snd_ChWeapon;
        static SoundEffect snd_ChBomb;
        static SoundEffect snd_KnifeWhip;
        static SoundEffect snd_ThrowGrenade;
        static SoundEffect snd_PlantBomb;
        static SoundEffect snd_MenuBeep;
        static SoundEffect snd_MenuOK;
        static SoundEffect snd_PowerUp;

        /// <summary>
        /// Music volume in percent, 0 to 100 when set from the options knobs; 50 becomes
        /// MediaPlayer.Volume 0.5.
        /// </summary>
        public static  float VolSound = 50.0f;
        /// <summary>
        /// Effect volume in percent, read again on every effect play, so a change applies to the
        /// next sound without reloading anything.
        /// </summary>
        public static float VolSfx = 50.0f;
        #endregion fields end

        /// <summary>
        /// Loads all 19 effects by asset path; ContentManager caches assets by name, so a second
        /// call hands back the already loaded instances instead of reading them again.
        /// </summary>
        public static void LoadSounds(Game1 currGame)
        {
            snd_ExplodeGrenade = currGame.Content.Load<SoundEffect>("_Sounds\\Expl_01");
            snd_ExplodeBomb = currGame.Content.Load<SoundEffect>("_Sounds\\Expl_02");
            snd_GunShoot = currGame.Content.Load<SoundEffect>("_Sounds\\Gun_Silencer");
            snd_RifleShoot = currGame.Content.Load<SoundEffect>("_Sounds\\M4A1_Single");
            snd_ChMag = currGame.Content.Load<SoundEffect>("_Sounds\\Gun_Reload");
            snd_GunEmpty = currGame.Content.Load<SoundEffect>("_Sounds\\Gun_Empty");
            snd_GetHurt = currGame.Content.Load<SoundEffect>("_Sounds\\Hurt1");
            snd_Die = currGame.Content.Load<SoundEffect>("_Sounds\\Die1");
            snd_TrooperGetHurt = currGame.Content.Load<SoundEffect>("_Sounds\\Hurt2");
            snd_TrooperDie = currGame.Content.Load<SoundEffect>("_Sounds\\Die2");
            snd_TrooperGun = currGame.Content.Load<SoundEffect>("_Sounds\\Gun_Trooper");
            snd_ChWeapon = currGame.Content.Load<SoundEffect>("_Sounds\\ChWeapon");
            snd_ChBomb = currGame.Content.Load<SoundEffect>("_Sounds\\ChBomb");
            snd_KnifeWhip = currGame.Content.Load<SoundEffect>("_Sounds\\Knife_Whip");
            snd_ThrowGrenade = currGame.Content.Load<SoundEffect>("_Sounds\\ThrowGr");
            snd_PlantBomb = currGame.Content.Load<SoundEffect>("_Sounds\\Plant_Bomb");
            snd_MenuBeep = currGame.Content.Load<SoundEffect>("_Sounds\\MenuBeep2");
            snd_MenuOK = currGame.Content.Load<SoundEffect>("_Sounds\\MenuBeep1");
            snd_PowerUp = currGame.Content.Load<SoundEffect>("_Sounds\\PowerUp1");

        }

        /// <summary>
        /// Switches the background music: stops the current song, loads the named Song asset,
        /// starts it and sets it to loop. Volume is applied from VolSound after Play, so the new
        /// song uses the current percentage, e.g. VolSound 30 gives 0.3.
        /// </summary>
        public static void Play_MainSound(Game1 currGame, string songName)
        {
            MediaPlayer.Stop();
            Song newSong = currGame.Content.Load<Song>(songName);
            MediaPlayer.Play(newSong);
            MediaPlayer.Volume = VolSound/100f;
            // IsRepeating is a MediaPlayer-wide setting, so it stays on for any later song until
            // something changes it.
            MediaPlayer.IsRepeating = true;           
        }

        /// <summary>
        /// Each effect method starts a new fire-and-forget instance at VolSfx/100 with pitch 0
        /// (unchanged) and pan 0 (centred); overlapping calls play on top of each other rather than
        /// restarting one sound.
        /// </summary>
        public static void Play_ExplodeGrenade()
        {
            snd_ExplodeGrenade.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_ExplodeBomb()
        {
            snd_ExplodeBomb.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_GunShoot()
        {
            snd_GunShoot.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_RifleShoot()
        {
            snd_RifleShoot.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_ChMag()
        {
            snd_ChMag.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_GunEmpty()
        {
            snd_GunEmpty.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_GetHurt()
        {
            snd_GetHurt.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_Die()
        {
            snd_Die.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_TrooperGetHurt()
        {
            snd_TrooperGetHurt.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_TrooperGun()
        {
            snd_TrooperGun.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_ChWeapon()
        {
            snd_ChWeapon.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_ChBomb()
        {
           snd_ChBomb.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_KnifeWhip()
        {
            snd_KnifeWhip.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_ThrowGrenade()
        {
            snd_ThrowGrenade.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_PlantBomb()
        {
            snd_PlantBomb.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_TrooperDie()
        {
            snd_TrooperDie.Play(VolSfx / 100f, 0, 0); 
        }

        public static void Play_MenuBeep()
        {
            snd_MenuBeep.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_MenuOK()
        {
            snd_MenuOK.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_PowerUp()
        {
            snd_PowerUp.Play(VolSfx / 100f, 0, 0);
        }

        public static void Play_Trigger_Sound(int sIndex)
        {
            switch (sIndex) // 1 = explode, 2 = opendoor, 3 = closedoor
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
        }
    }
}
