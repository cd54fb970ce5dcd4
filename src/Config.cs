/*
 * Holds the game's tunable numbers, screen positions, story text and sprite objects as public
 * static fields of one static class. Its static constructor fills them before the first access to
 * any static field or method of the class. Some values are computed from ones assigned earlier in
 * that constructor: the HUD position comes from the play-window size, and the trooper search radii
 * come from the play-window height. Assignment order inside the constructor therefore matters. No
 * field is readonly, so any code holding the class can overwrite a value at run time, and every
 * later reader sees the change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DalneTix
{
	/// <summary>
	/// Static class, so it has no instances and holds only shared state. Because it declares an
	/// explicit static constructor, C# runs that constructor exactly once, immediately before the
	/// first use of any static member. Touching a nested enum such as Config.Trigger_Type.Exit
	/// reads a constant of another type and does not trigger it.
	/// </summary>
	static class Config
	{
		/// <summary>
		/// The full screen is 1280 by 720 and the play window below it is 1280 by 680. The play
		/// window is 40 rows shorter, and HUD_BasePos starts its Y at row 680.
		/// </summary>
		public static int MainScreen_Width;
		public static int MainScreen_Height;
		/// <summary>
		/// The constructor reads these two values again for HUD_BasePos and Trooper_Search_Radius.
		/// Changing them moves the HUD and changes how far troopers search.
		/// </summary>
		public static int PlayWindow_Width;
		public static int PlayWindow_Height;
		/// <summary>
		/// Safe-area margins of 70 and 50 pixels on a 1280 by 720 screen. They leave an inner
		/// region of 1140 by 620 if applied on both sides.
		/// </summary>
		public static int SafeAreaX;
		public static int SafeAreaY;
		/// <summary>
		/// Set to an opaque color through XNA's three-argument Color constructor, which fixes alpha
		/// at 255.
		/// </summary>
		public static Color SafeAreaColor;

		/// <summary>
		/// The level is square, 1800 by 1800. Player_Start_Position at (50, 1750) sits 50 pixels
		/// inside its left and bottom edges.
		/// </summary>
		public static int Level_Width;
		public static int Level_Height;

		/// <summary>
		/// Tiles are 64 pixels square.
		/// </summary>
		public static int Tile_ResX;
		public static int Tile_ResY;
		/// <summary>
		/// A 30 by 30 grid of 64-pixel tiles spans 1920 pixels on each axis.
		/// </summary>
		public static int Tile_NumX;
		public static int Tile_NumY;

		/// <summary>
		/// Both directory strings end with a backslash, so a file name can be appended by plain
		/// concatenation with no separator.
		/// </summary>
		public static string BaseDir;
		public static string ProfilesDir;

		/// <summary>
		/// In XNA screen coordinates y grows downward, so an offset of (-3, 3) moves a shadow three
		/// pixels left and three down from what casts it.
		/// </summary>
		public static Vector2 Shadow_Offset;
		public static Color Shadow_Color;

		/// <summary>
		/// Built once in the constructor and shared. Every reader gets the same Animation2D
		/// instance, not a copy of it.
		/// </summary>
		public static Animation2D White_1x1;
		public static Animation2D White_2x2;
		public static Animation2D Transparent_1x1;

		public static Animation2D Press_Start;

		/// <summary>
		/// Three story lines held as plain strings.
		/// </summary>
		public static string PreLine1;
		public static string PreLine2;
		public static string PreLine3;

        public static Animation2D Win_Begn;
        public static Animation2D Win_Begn_Title;
        /// <summary>
        /// Win_Begn_Base and Win_Profile_Select_Base are integer Points, while the other window
        /// bases and offsets are float Vector2s. Mixing them needs a conversion.
        /// </summary>
        public static Point Win_Begn_Base;
        public static Vector2 Win_Begn_Pname_Base;
        public static Vector2 Win_Begn_Profiles_Base;

        public static Animation2D Win_Level_Sel_Bar;
        public static Animation2D Win_Level_Sel_Level;
        /// <summary>
        /// Win_Level_Text_Norm and Win_Level_Text_High each hold six entries at matching indices,
        /// as many as AllLevelDesc and LevelCols. One index 0 to 5 is valid for all of them.
        /// </summary>
        public static Animation2D[] Win_Level_Text_Norm;
        public static Animation2D[] Win_Level_Text_High;
        /// <summary>
        /// Three entries, the same count as Difficulty_Table and the per-difficulty health and
        /// search arrays.
        /// </summary>
        public static Animation2D[] Win_Minis_Diffs;
        public static Vector2 Win_Level_Text_Base;

        public static Vector2 Win_Level_MiniPic_Fbase;
        public static Vector2 Win_Level_Fbase;
        public static Vector2 Win_Level_MiniText_Offset;

        /// <summary>
        /// A 3 by 2 table. Its rows step by 10 (65, 75, 85), and each row's second value is 32
        /// above its first.
        /// </summary>
        public static int[,] Win_Type_Ctable_ChOffset;
        public static Vector2 Win_Type_Base;
        public static Vector2 Win_Type_Buttons_Offset;
        public static Vector2 Win_Type_Buttons_Gap;
        public static Vector2 Win_Type_Space_Offset;
        /// <summary>
        /// Two 40-pixel dimensions held as an integer Point.
        /// </summary>
        public static Point Win_Type_Ctable_Size;

        public static Point Win_Profile_Select_Base;
        public static Vector2 Win_Type_PlayerName_Offset;

        public static Animation2D Win_Sel_Profile_Bar;
        public static Vector2 Win_Sel_Prof_Bar_Base;
        public static Animation2D Win_Sel_Profile_Button;
        public static Vector2 Win_Sel_Prof_Button_Base;

        public static Animation2D Win_Level_Load;

        public static Animation2D Win_YesNo;
        public static Animation2D Win_YesNo_SelBar;
        public static Animation2D[] Win_YesNo_Text_Norm;
        public static Animation2D[] Win_YesNo_Text_High;
        public static Vector2 Win_YesNo_Text_Base;
        /// <summary>
        /// The constructor creates a two-entry array that C# zero-fills. It has one slot per entry
        /// in the YesNo text arrays.
        /// </summary>
        public static int[] Win_YesNo_Counter;

        public static Animation2D Win_Credits;

        public static Animation2D Win_Options;
        public static Vector2 Win_Options_Base;
        public static Vector2 Win_Options_Text_Offset;

        public static Animation2D[] Win_Options_Text_Norm;
        public static Animation2D[] Win_Options_Text_High;
		/// <summary>
		/// Three normal and three highlighted difficulty images. Their indices line up with the
		/// three entries of Win_Options_Diff_Gap.
		/// </summary>
		public static Animation2D[] Win_Options_Diff_Norm;
		public static Animation2D[] Win_Options_Diff_High;

        public static Animation2D Win_Options_StickR;
        public static Animation2D Win_Options_SelBar1;
        public static Animation2D Win_Options_SelBar2;
        public static Animation2D Win_Options_Button;
        public static Animation2D Win_Options_PotBase;

        /// <summary>
        /// Two button positions with the same X of 276, 50 pixels apart vertically.
        /// </summary>
        public static Vector2[] Win_Options_Button_Offset;
        public static Vector2 Win_Options_StickR_Offset;
        public static Vector2 Win_Options_SafeA_Offset1;
        public static Vector2 Win_Options_SafeA_Offset2;
        public static Vector2 Win_Options_Diff_Offset;
        /// <summary>
        /// Horizontal gaps 0, 88 and 200. Successive entries differ by 88 and then 112, so the
        /// spacing is not uniform.
        /// </summary>
        public static Vector2[] Win_Options_Diff_Gap;

        public static Animation2D Win_Options_Controll;
        public static Vector2 Win_Options_Controlls_Offset;
        public static Vector2 Win_Options_ContSel_Offset;

        public static Animation2D Win_Summary;
        public static Animation2D[] Win_Summary_Text_Norm;
        public static Animation2D[] Win_Summary_Text_High;
        public static Animation2D Win_Summary_Sel_Bar;

        public static Vector2 Win_Summary_Base;
        public static Vector2 Win_Summary_Text_Offset;
        public static Vector2 Win_Summary_MiniPic_Offset;

        public static Animation2D Win_Esc;
        public static Vector2 Win_Esc_Offset;

        public static Animation2D[] Win_Esc_Text_Norm;
        public static Animation2D[] Win_Esc_Text_High;

		/// <summary>
		/// A 19-entry table that rises from 0 to a peak of 22 at index 9 and mirrors back down to
		/// 0. It starts and ends at the same value.
		/// </summary>
		public static int[] Win_Anim_Offset;
		/// <summary>
		/// A 78-entry non-decreasing table from 0 to 789, so valid indices are 0 to 77. Reading
		/// index 78 throws IndexOutOfRangeException.
		/// </summary>
		public static int[] Win_BegToLev_Fade;
        /// <summary>
        /// A 55-entry non-decreasing table from 0 to 312. Its first 28 values match
        /// Win_BegToLev_Fade, and the two tables diverge at index 28 (169 against 170).
        /// </summary>
        public static int[] Win_PName_Fade;

		/// <summary>
		/// Five offsets, (0,0), (1,1), (2,2), (1,1), (0,0), that move diagonally out by up to two
		/// pixels and back to the start.
		/// </summary>
		public static Vector2[] Win_Click_Offset;
		/// <summary>
		/// The constructor creates these counter arrays and C# zero-fills them. Their lengths (6,
		/// 6, 4, 6, 2) match the text arrays they sit beside. The Begin counters match the six
		/// level texts rather than any Win_Begn array.
		/// </summary>
		public static int[] Win_Begin_Text_Counter;
		public static int[] Win_Begin_Text_Click_Counter;
		public static int[] Win_Esc_Text_Counter;
		public static int[] Win_Options_Text_Counter;
        public static int[] Win_Summary_Text_Counter;

		/// <summary>
		/// A 5 by 10 grid of zero-filled counters, 50 cells in all.
		/// </summary>
		public static int[,] Win_Type_Click_Counter;

		/// <summary>
		/// Three multipliers: 0.6, 1 and 1.2. Index 1 leaves a value unchanged when used as a
		/// factor.
		/// </summary>
		public static float[] Difficulty_Table;

        /// <summary>
        /// Six level descriptors, each given a name and four integers that fall by exactly 1500 per
        /// step, for example 7100, 5600, 4100 and 2600.
        /// </summary>
        public static LevelDesc[] AllLevelDesc;

        public static Vector2 Win_Level_MiniPic_Base;
        public static Vector2 Win_Level_Pname_Offset;

        public static int Win_Level_MiniPic_GapX;
        public static int Win_Level_MiniPic_GapY;
        
        /// <summary>
        /// Six, the same as the number of entries in AllLevelDesc.
        /// </summary>
        public static int LevelCols;

        public static Animation2D HUDbase;
		public static Animation2D HUD_bullets;
		public static Animation2D HUD_m4pic;
		public static Animation2D HUD_m4_bullet_pic;
		public static Animation2D HUD_pistolpic;
		public static Animation2D HUD_grenadepic;
		public static Animation2D HUD_minepic;
		public static Animation2D HUD_remotebomb1pic;
		public static Animation2D HUD_remotebomb2pic;
		public static Animation2D HUD_plate_I_pic;
		public static Animation2D HUD_knifepic;
		public static Animation2D HUD_keypic;
		public static Animation2D HUD_accu6;
		public static Animation2D HUD_host5;
		public static Animation2D HUD_chopter;
		public static Animation2D HUD_generator;

		/// <summary>
		/// Computed in the constructor from the play-window size. With 1280 by 680 it comes to
		/// ((1280 - 800) / 2, 680) = (240, 680), centering an 800-wide strip horizontally.
		/// </summary>
		public static Vector2 HUD_BasePos;
		/// <summary>
		/// Computed as HUD_BasePos plus (674, 8), which gives (914, 688). It must be assigned after
		/// HUD_BasePos, or it would add to a default zero vector.
		/// </summary>
		public static Vector2 HUD_Items_Base;
		/// <summary>
		/// A 22-pixel horizontal step.
		/// </summary>
		public static int HUD_Items_GapX;

		public static Animation2D PlayerBase_anim;
		public static Animation2D Player_Die_Title;
		/// <summary>
		/// PlayerBase_anim_layer is 41 and Player_anim_layer is 42. Layer values set in the
		/// constructor range from 3 (Physic_Back_anim_layer) to 61 (TargetCross_anim_layer).
		/// </summary>
		public static int PlayerBase_anim_layer;
		public static Vector2 Player_Start_Position;
		public static int Player_anim_layer;
		public static int Player_Main_Radius;
		/// <summary>
		/// Prone is slowest at 0.65, then walk at 2.0 and run at 2.5.
		/// </summary>
		public static float Player_Speed_Walk;
		public static float Player_Speed_Prone;
		public static float Player_Speed_Run;
		/// <summary>
		/// The player starts at 100 health, below the cap of 150.
		/// </summary>
		public static int Player_Health_Start;
		public static int Player_Health_Max;
		/// <summary>
		/// These Vector2 fields are filled through .X and .Y in the constructor. That works because
		/// a static field is a variable, and C# mutates the struct in place. Turning them into
		/// properties would make those lines fail to compile.
		/// </summary>
		public static Vector2 Player_center_offset;
		public static Vector2 Player_prone_center_offset;
		public static int Player_Base_Radius;
		public static int Player_Idle_Interval;
		/// <summary>
		/// Set to 6.
		/// </summary>
		public static int Player_Plates_Max;

		public static Animation2D TargetCross_anim;
		public static Animation2D TargetWeapon_anim;
		public static Animation2D TargetBomb_anim;
		public static int TargetCross_anim_layer;

		public static Animation2D Blood_Anim;

		public static Animation2D TrooperBase_anim;
		public static int Trooper_Anim_Layer;
		public static float Trooper_Normal_Speed;
		/// <summary>
		/// Three values per difficulty slot: 70, 120 and 145.
		/// </summary>
		public static int[] Trooper_Health;
		public static int Trooper_Born_Interval;
		public static int Trooper_Body_Radius;
		public static int Trooper_Head_Radius;
		public static Vector2 Trooper_Head_Offset;
		/// <summary>
		/// Computed from PlayWindow_Height with integer division before the conversion to float.
		/// 680 / 2 = 340 gives radii of 220, 300 and 330.
		/// </summary>
		public static float[] Trooper_Search_Radius;

		/// <summary>
		/// The before-find wait is 120, and the after-find wait of 600 is five times longer.
		/// </summary>
		public static int Trooper_Prone_BeforeFind_Counter;
		public static int Trooper_Prone_AfterFind_Counter;
		public static int Trooper_Wait_Before_Shoot;
		public static int Trooper_Wait_After_Die;
		/// <summary>
		/// Set to 20000, much larger than Trooper_Born_Interval at 300.
		/// </summary>
		public static int BornPoint_Idle;

		public static Animation2D KniferBase_anim;
		public static int Knifer_Anim_Layer;
		public static float Knifer_Normal_Speed;
		/// <summary>
		/// Knifer health per slot is 140, 180 and 200, higher in every slot than the trooper
		/// values.
		/// </summary>
		public static int[] Knifer_Health;
		public static int Knifer_Do_Damage;
		public static int Knifer_Strike_Delay;
		/// <summary>
		/// The search radius of 250 is float. Knifer_OrigP_Radius is an int of 280, 30 more.
		/// </summary>
		public static float Knifer_Search_Radius;
        public static int Knifer_OrigP_Radius;
		public static int Knifer_Body_Radius;
		public static Vector2 Knifer_center_offset;

		public static int Knifer_New_WalkPos_Delay;
		public static int Knifer_Aiming_Delay;
		/// <summary>
		/// Set to 1.5.
		/// </summary>
		public static float Knifer_RunToTarget_Multiplier;

		public static Animation2D BomberBase_anim;
        public static Animation2D BomberShield_anim;
        public static int Bomber_Anim_Layer;
        public static float Bomber_Normal_Speed;
        /// <summary>
        /// Bomber health per slot is 450, 600 and 750, rising by 150 each slot.
        /// </summary>
        public static int[] Bomber_Health;
        public static Vector2 Bomber_Center_Offset;
        public static float Bomber_Search_Radius;
		/// <summary>
		/// Set to 600. The shield sprite offset below is (0, 9).
		/// </summary>
		public static int Bomber_Shield_Delay;
        public static Vector2 Bomber_Shield_Offset;
        public static int Bomber_Body_Radius;

        public static Animation2D ChopterBase_anim;
        public static float Chopter_Normal_Speed;
        /// <summary>
        /// Declared float and set to 16.
        /// </summary>
        public static float Trigger_LifeBar_Width;
        public static float Knife_Strike_Radius;

        public static Animation2D Bullet_anim;
		public static int Bullet_anim_layer;
		public static Animation2D BulletFire_anim;
		public static int BulletFire_anim_layer;
		public static float Bullet_Speed;
		public static int Bullet_Frame_Interval;
		/// <summary>
		/// Three slots each, with slot 0 zero in all three arrays. Slot 1 starts with 36 of a 40
		/// cap and a 12 magazine, which is three full magazines. Slot 2 starts with 180 of 300 and
		/// a 30 magazine, which is six. MagChEndFrame and PrMagChEndFrame use the same three-slot
		/// layout with 0 in slot 0.
		/// </summary>
		public static int[] Bullet_Start_Amount;
		public static int[] Bullet_Max_Amount;
		public static int[] Bullet_Mag_Max_Amount;
		/// <summary>
		/// Pistol damage is 71 and carbine damage is 49.
		/// </summary>
		public static int Bullet_Pistol_Damage;
		public static int Bullet_Carbine_Damage;
		public static Animation2D Sparks_anim;

        public static Animation2D Grenade_anim;
        public static int Grenade_anim_layer;

        public static Animation2D Grenade_Explode_anim;
        public static int Grenade_Explode_anim_layer;

        /// <summary>
        /// The grenade's damage range is a float of 50, with 200 damage.
        /// </summary>
        public static float Grenade_Damage_Range;
        public static int Grenade_Damage_Amount;
        public static float Grenade_Speed;

        /// <summary>
        /// Grenades start at 4 with a cap of 10. Mines start at 2 of 5, and remote bombs at 1 of 3.
        /// In each case the start value is below its cap.
        /// </summary>
        public static int Grenade_Start_amount;
        public static int Grenade_Max_amount;
        public static int Grenade_Throw_Walk_Delay;

        public static Animation2D Mine_anim;
        public static Animation2D Mine_DisArmBar1_anim;
        /// <summary>
        /// Mine ranges nest as begin at 22, below disarm at 34, below damage at 75.
        /// </summary>
        public static int Mine_Damage_Range;
        public static int Mine_Begin_Range;
        public static int Mine_DisArm_Range;
        /// <summary>
        /// The second disarm interval, 120, is twice the first, 60.
        /// </summary>
        public static int Mine_DisArm_Interval1;
        public static int Mine_DisArm_Interval2;

        public static int Mine_Start_amount;
        public static int Mine_Max_amount;
        public static int Mine_Damage_Amount;
        public static float Mine_noPlant_Distance;

        /// <summary>
        /// Two values, 16 and 26.
        /// </summary>
        public static int[] Mine_Start_Delay;

        public static Animation2D Time_Bomb_anim;
        /// <summary>
        /// The remote bomb hits harder and wider than the mine, with range 100 and 450 damage
        /// against 75 and 300. Its activate range of 300 is three times its damage range.
        /// </summary>
        public static int Remote_Bomb_Damage_Range;
        public static int Remote_Bomb_Activate_Range;
        public static int Remote_Bomb_Damage_Amount;

        public static int Remote_Bomb_Start_amount;
        public static int Remote_Bomb_Max_amount;

        /// <summary>
        /// Set to 121. The four availability fields below are 21, 11, 41 and 21, which sum to 94.
        /// </summary>
        public static int PowerUp_Random;

        public static Animation2D PowerUp_Grenade_anim;
        public static int PowerUp_Grenade_anim_layer;
        public static int PowerUp_Grenade_Availability;
        public static int PowerUp_Grenade_Amount;

        public static Animation2D PowerUp_Bullet_Eagle_anim;
        public static int PowerUp_Bullet_Eagle_anim_layer;
        public static int PowerUp_Bullet_Eagle_amount;

        public static Animation2D PowerUp_Ammo_anim;
        public static int PowerUp_Ammo_anim_layer;
        public static int PowerUp_Ammo_Availability;
        public static int PowerUp_Ammo_Amount;

        public static Animation2D PowerUp_Health_anim;
        public static int PowerUp_Health_anim_layer;
        public static int PowerUp_Health_Availability;
        public static int PowerUp_Health_Amount;

        public static Animation2D PowerUp_Plate_anim;
        public static int PowerUp_Plate_anim_layer;
        public static int PowerUp_Plate_Availability;
        public static int PowerUp_Plate_Small_Amount;

        public static Animation2D PowerUp_TBomb_anim;
        public static int PowerUp_TBomb_anim_layer;
        public static int PowerUp_Tbomb_Amount;

        public static Animation2D Collect_Accu_anim;
        public static int Collect_Accu_anim_layer;
        public static int Collect_Accu_Amount;

        public static Animation2D GameKey_Purple_anim;
        public static Animation2D GameKey_Orange_anim;
        public static Animation2D GameKey_Red_anim;
        public static Animation2D GameKey_Yellow_anim;
        public static Animation2D GameKey_Cyan_anim;
        public static Animation2D GameKey_Blue_anim;
        /// <summary>
        /// Set to 11, between the physics layers (3 and 4) and the enemy layer of 21.
        /// </summary>
        public static int GameKey_anim_layer;

        public static int Physic_Back_anim_layer;
        public static int Physic_Front_anim_layer;

        /// <summary>
        /// Slot 0 is 0 in both arrays, matching the zero slot of the bullet arrays. The other slots
        /// are 24 and 35 here, and 23 and 27 in the prone array.
        /// </summary>
        public static int[] MagChEndFrame;
        public static int[] PrMagChEndFrame;

		// CHARACTERS
        public static Animation2D WalkAnims_6x4;
		public static Animation2D LeftWalkAnims_6x4;
		public static Animation2D ScrambleAnims_6x4;
		public static Animation2D DieAnims_6x4;
		public static Animation2D CarbShootAnims_6x4;
		public static Animation2D CarbGetHurtAnims_6x4;
		public static Animation2D CarbMagChAnims_6x4;
		public static Animation2D CarbPrChMagAnims_6x4;
		public static Animation2D CarbPrHurtAnims_6x4;
		public static Animation2D GunShootAnims_6x4;
		public static Animation2D GunGetHurtAnims_6x4;
		public static Animation2D GunMagChAnims_6x4;
		public static Animation2D GunPrChMagAnims_6x4;
		public static Animation2D GunPrHurtAnims_6x4;
		public static Animation2D KnifeStrikeAnims_6x4;
		public static Animation2D KnifeGethurtAnims_6x4;
		public static Animation2D KnifePrStrikeAnims_6x4;
		public static Animation2D KnifePrHurtAnims_6x4;
		public static Animation2D GrenadeWalkAnims_6x4;
		public static Animation2D GrenadeProneAnims_6x4;
        public static Animation2D BombPlantAnims_6x4;
		public static Animation2D BombPrPlantAnims_6x4;

		public static Animation2D TrooperWalkAnims_6x6;
		public static Animation2D TrooperRfToAimAnims_6x6;
		public static Animation2D TrooperRfGethurtAnims_6x6;
		public static Animation2D TrooperRfShootAnims_6x6;
		public static Animation2D TrooperRfDieAnims_6x6;

		public static Animation2D KniferWalkAnims_6x6;
        public static Animation2D KniferSearchAnims_6x6;
		public static Animation2D KniferGetHurtAnims_6x6;
		public static Animation2D KniferStrikeAnims_6x6;
		public static Animation2D KniferDieAnims_6x6;

		public static Animation2D BomberGenWalkAnims_6x4;
		public static Animation2D BomberGenStrikeAnims_6x4;
		public static Animation2D BomberGenGetHurtAnims_6x4;
		public static Animation2D BomberGenDieAnims_6x4;

		/// <summary>
		/// Sector widths for the trooper's facing: pi / 12 (15 degrees) and pi / 24.
		/// </summary>
		public static float Trooper_pi_Div_12;
		public static float Trooper_pi_Div_24;

		/// <summary>
		/// Trigger kinds as the level files number them. Bomber and WalkBomber stay last: triggers
		/// numbered below Bomber remove themselves once done.
		/// </summary>
		public enum Trigger_Type
		{
			/// <summary>
			/// Members are numbered implicitly from Exit = 0 up to WalkBomber = 6, with Bomber at
			/// 5. Inserting a member above any of them renumbers every member after it.
			/// </summary>
			Exit,
			BronzeAccu,
			InfundirectAttack,
			CollectableItem,
			HiddenBornPoint,
			Bomber,
			WalkBomber
		}

		public enum TriggerCtrl_type
		{
			/// <summary>
			/// Implicitly AnimCtrl = 0 and PhysicCtrl = 1.
			/// </summary>
			AnimCtrl,
			PhysicCtrl
		}

		/// <summary>
		/// HUD item codes a trigger asks for or gives: 110 is one accu, 120 the first bronze key of
		/// the stacked strip, 130 and 140 the two single items. AllEnemiesDead is no HUD item.
		/// </summary>
		public enum GameKey_Types
		{
			AllEnemiesDead = -1,
			BronzeAccu = 110,
			BronzeKey_1 = 120,
			SilverKey = 130,
			GoldenKey = 140
		}

		/// <summary>
		/// Slots of Weapon.BombNum.
		/// </summary>
		public enum BombType
		{
			Grenade = 0,
			AntiTank = 1,
			RemoteBomb = 2
		}

		public enum EnemyDamageType
		{
			/// <summary>
			/// The only named value is 3. A C# enum variable can still hold other integers through
			/// a cast.
			/// </summary>
			Expolsive = 3
		}

		/// <summary>
		/// Its body is empty. Calling it still counts as a first access, so it makes the runtime
		/// run the static constructor at that point rather than at some later first field read.
		/// </summary>
		public static void Initialize()
        {
        }

        /// <summary>
        /// Runs once per application domain. If any statement here throws, for example an
        /// Animation2D constructor, C# wraps it in a TypeInitializationException. Every later
        /// access to Config then throws again, because the constructor is not retried.
        /// </summary>
        static Config()
        {
        // INITIALIZING CONFIG!
            MainScreen_Width    = 1280;
            MainScreen_Height   = 720;

            // These two must be assigned before the HUD and trooper search lines further down,
            // which read them.
            PlayWindow_Width    = 1280;
            PlayWindow_Height   = 680;

            SafeAreaX           = 70;
            SafeAreaY           = 50;
            SafeAreaColor       = new Color(0, 16, 48);

            Level_Width         = 1800;
            Level_Height        = 1800;

            Tile_ResX           = 64;
            Tile_ResY           = 64;

            Tile_NumX           = 30;
            Tile_NumY           = 30;

            // Verbatim strings, so backslashes are literal. Elsewhere the constructor mixes
            // verbatim @"..." names with regular "...\\..." names, and both forms produce a single
            // backslash.
            BaseDir             = @"C:\_work\programming\c_sharp\Absolult_Firepower\AF_01\AF_01\pictures\";
            ProfilesDir         = @"C:\_work\programming\c_sharp\Absolult_Firepower\AF_01\AF_01\profiles\";

            Shadow_Offset       = new Vector2(-3, 3);
            // The alpha of 128 out of 255 gives about 50 percent opacity.
            Shadow_Color        = new Color(0, 0, 0, 128);
            
            // These Animation2D objects are built during type initialization. Whatever their
            // constructor does runs before any Config field can be read.
            White_1x1           = new Animation2D( "white_1x1",                1, 1, 1 );
            White_2x2           = new Animation2D( "white_2x2",                1, 1, 1 );
            Transparent_1x1     = new Animation2D( "transparent_1x1",          1, 1, 1 );

            Press_Start         = new Animation2D( "title_press_start",         1, 1, 1 );

            PreLine1            = "The Kaalamarii Islands was once a thriving state.";
            PreLine2            = "An evil army led by three generals occupied this small country.";
            PreLine3            = "You're the only one who can give freedom to Kaalamarii.";

            Win_Begn            = new Animation2D( @"windows\begn_window",           1, 1, 1 );
            Win_Begn_Title      = new Animation2D( @"windows\begn_title",            1, 1, 1 );
            Win_Begn_Base       = new Point( 120, 270 );
            Win_Begn_Pname_Base = new Vector2( 402, 277 );
            Win_Begn_Profiles_Base = new Vector2( 402, 352 );

            Win_Level_Sel_Bar   = new Animation2D( @"windows\level_sel_bar",         1, 1, 1 );
            Win_Level_Sel_Level = new Animation2D( @"windows\level_sel_level",       1, 1, 1 );

            // For an array created with both an explicit size and an initializer, C# requires the
            // element count to match the size. Adding a seventh level image means changing the 6
            // as well.
            Win_Level_Text_Norm = new Animation2D[6]{
                new Animation2D( @"windows\level_text1_norm",         1, 1, 1 ),
                new Animation2D( @"windows\level_text2_norm",         1, 1, 1 ),
                new Animation2D( @"windows\level_text3_norm",         1, 1, 1 ),
                new Animation2D( @"windows\level_text4_norm",         1, 1, 1 ),
                new Animation2D( @"windows\level_text5_norm",         1, 1, 1 ),
                new Animation2D( @"windows\level_text6_norm",         1, 1, 1 )
            };

            Win_Level_Text_High = new Animation2D[6]{
                new Animation2D( @"windows\level_text1_high",       1, 1, 1 ),
                new Animation2D( @"windows\level_text2_high",       1, 1, 1 ),
                new Animation2D( @"windows\level_text3_high",       1, 1, 1 ),
                new Animation2D( @"windows\level_text4_high",       1, 1, 1 ),
                new Animation2D( @"windows\level_text5_high",       1, 1, 1 ),
                new Animation2D( @"windows\level_text6_high",       1, 1, 1 )
            };

            Win_Minis_Diffs = new Animation2D[3]{
                new Animation2D( @"_LevelMinis\diffs_normal",         1, 5, 1 ),
                new Animation2D( @"_LevelMinis\diffs_advanced",       1, 5, 1 ),
                new Animation2D( @"_LevelMinis\diffs_hard",           1, 5, 1 )
            };

			Win_Level_Text_Base       = new Vector2( 170, 380 );
			Win_Level_MiniPic_Fbase   = new Vector2( 1134, 267 );
			Win_Level_Fbase           = new Vector2( 864, 350 );
            Win_Level_MiniText_Offset = new Vector2( 12, 77 );

            // The initializer must supply exactly three rows of two values to match new int[3, 2].
            Win_Type_Ctable_ChOffset = new int[3, 2] {
				{  65, 97 },
				{  75, 107 },
				{  85, 117 }
			};

			Win_Type_Base           = new Vector2( 270, 320 );
			Win_Type_Buttons_Offset = new Vector2( 16, 14 );
			Win_Type_Buttons_Gap    = new Vector2( 7, 7 );
			Win_Type_Space_Offset   = new Vector2( 158, 201 );
			Win_Type_Ctable_Size    = new Point( 40, 40 );

			Win_Profile_Select_Base = new Point( 408, 353 );
			Win_Type_PlayerName_Offset = new Vector2( 6, 4 );

            // PROFILE SELECT

            Win_Sel_Profile_Bar     = new Animation2D( "windows\\sel_prof_bar",         1, 1, 1 );
            Win_Sel_Prof_Bar_Base   = new Vector2( 646, 352 );
            Win_Sel_Profile_Button  = new Animation2D( "windows\\sel_prof_button",      1, 1, 1 );
            Win_Sel_Prof_Button_Base = new Vector2( 649, 355 );

            // LEVEL LOAD

            Win_Level_Load      = new Animation2D( @"windows\levelload_window",      1, 1, 1 );

            Win_YesNo           = new Animation2D( @"windows\yesno_window",         1, 1, 1 );
            Win_YesNo_SelBar    = new Animation2D( @"windows\yesno_sel_bar",        1, 1, 1 );

            Win_YesNo_Text_Norm = new Animation2D[2] {
                new Animation2D( @"windows\yesno_text1_norm",           1, 1, 1 ),
                new Animation2D( @"windows\yesno_text2_norm",           1, 1, 1 )
            };

            Win_YesNo_Text_High = new Animation2D[2] {
                new Animation2D( @"windows\yesno_text1_high",           1, 1, 1 ),
                new Animation2D( @"windows\yesno_text2_high",           1, 1, 1 )
            };

            Win_YesNo_Text_Base = new Vector2( 32, 75 );
            // Not given an initializer, so both entries start at 0.
            Win_YesNo_Counter = new int[2];

            Win_Credits = new Animation2D( @"windows\credits_window",        1, 1, 1 );

            Win_Options = new Animation2D( @"windows\options_window",      1, 1, 1 );
            Win_Options_Base = new Vector2( 120, 202 );
            Win_Options_Text_Offset = new Vector2( 31, 33 );

            Win_Options_Text_Norm = new Animation2D[8]
            {
                new Animation2D( @"windows\options_text1_norm",             1, 1, 1 ),
                new Animation2D( @"windows\options_text2_norm",             1, 1, 1 ),
                new Animation2D( @"windows\options_text3_norm",             1, 1, 1 ),
                new Animation2D( @"windows\options_text4_norm",             1, 1, 1 ),
                new Animation2D( @"windows\options_text5_norm",             1, 1, 1 ),
                new Animation2D( @"windows\options_text6_norm",             1, 1, 1 ),
                new Animation2D( @"windows\options_text7_norm",             1, 1, 1 ),
                new Animation2D( @"windows\options_text8_norm",             1, 1, 1 ),
            };

            Win_Options_Text_High = new Animation2D[6]
            {
                new Animation2D( @"windows\options_text1_high",             1, 1, 1 ),
                new Animation2D( @"windows\options_text2_high",             1, 1, 1 ),
                new Animation2D( @"windows\options_text3_high",             1, 1, 1 ),
                new Animation2D( @"windows\options_text4_high",             1, 1, 1 ),
                new Animation2D( @"windows\options_text5_high",             1, 1, 1 ),
                new Animation2D( @"windows\options_text6_high",             1, 1, 1 ),
            };

			Win_Options_Diff_Norm = new Animation2D[3]
			{
				new Animation2D( @"windows\options_diff1_norm",             1, 1, 1 ),
				new Animation2D( @"windows\options_diff2_norm",             1, 1, 1 ),
				new Animation2D( @"windows\options_diff3_norm",             1, 1, 1 ),
			};

			Win_Options_Diff_High = new Animation2D[3]
			{
				new Animation2D( @"windows\options_diff1_high",             1, 1, 1 ),
				new Animation2D( @"windows\options_diff2_high",             1, 1, 1 ),
				new Animation2D( @"windows\options_diff3_high",             1, 1, 1 ),
			};

            Win_Options_StickR = new Animation2D( @"windows\options_stickR",             1, 1, 1 );
            Win_Options_SelBar1 = new Animation2D( @"windows\options_sel_bar1",          1, 1, 1 );
            Win_Options_SelBar2 = new Animation2D( @"windows\options_sel_bar2",          1, 1, 1 );
            Win_Options_Button = new Animation2D( @"windows\options_button",             1, 1, 1 );
            Win_Options_PotBase = new Animation2D( @"windows\options_potbase",           1, 1, 1 );
            
            // Two entries 50 pixels apart on Y at the same X of 276.
            Win_Options_Button_Offset = new Vector2[2] {
                new Vector2( 276, 144 ), new Vector2( 276, 194 )
            };
            
            Win_Options_StickR_Offset = new Vector2( 271, 85 );
            Win_Options_SafeA_Offset1 = new Vector2( 325, 93 );
            Win_Options_SafeA_Offset2 = new Vector2( 430, 93 );

			Win_Options_Diff_Offset = new Vector2( 268, 33 );

			// X-only offsets, since every Y is 0.
			Win_Options_Diff_Gap = new Vector2[3] {
				new Vector2( 0,         0 ),
				new Vector2( 88,        0 ),
				new Vector2( 200,       0 )
			};

            Win_Options_Controll            = new Animation2D("windows\\options_gcontroller",  1, 1, 1);
            Win_Options_Controlls_Offset    = new Vector2( 189, 209 );
            Win_Options_ContSel_Offset      = new Vector2( 279, 173 );

            Win_Summary             = new Animation2D( @"windows\summary_window",        1, 1, 1 );
            Win_Summary_Text_Norm   = new Animation2D[2]
            {
                new Animation2D( @"windows\summary_text1_norm",             1, 1, 1 ),
                new Animation2D( @"windows\summary_text2_norm",             1, 1, 1 ),
            };
            Win_Summary_Text_High   = new Animation2D[2]
            {
                new Animation2D( @"windows\summary_text1_high",             1, 1, 1 ),
                new Animation2D( @"windows\summary_text2_high",             1, 1, 1 ),
            };

            Win_Summary_Sel_Bar     = new Animation2D("windows\\summary_sel_bar",        1, 1, 1);

            Win_Summary_Base        = new Vector2( 197, 140 );
            Win_Summary_Text_Offset = new Vector2( 32, 174 );
            Win_Summary_MiniPic_Offset   = new Vector2( 250, 26 );

            Win_Esc                 = new Animation2D( @"windows\esc_window",               1, 1, 1 );
            Win_Esc_Offset          = new Vector2( 6, 32 );

            Win_Esc_Text_Norm       = new Animation2D[4]
            {
                new Animation2D( @"windows\esc_text1_norm",                 1, 1, 1 ),
                new Animation2D( @"windows\esc_text2_norm",                 1, 1, 1 ),
                new Animation2D( @"windows\esc_text3_norm",                 1, 1, 1 ),
                new Animation2D( @"windows\esc_text4_norm",                 1, 1, 1 )
            };

            Win_Esc_Text_High       = new Animation2D[4]
            {
                new Animation2D( @"windows\esc_text1_high",                 1, 1, 1 ),
                new Animation2D( @"windows\esc_text2_high",                 1, 1, 1 ),
                new Animation2D( @"windows\esc_text3_high",                 1, 1, 1 ),
                new Animation2D( @"windows\esc_text4_high",                 1, 1, 1 ),
            };

            // Symmetric around index 9. Entry i equals entry 18 - i, for example index 3 and index
            // 15 are both 4.
            Win_Anim_Offset = new int[19] {
				0, 1, 2, 4, 6, 9, 12, 16, 20, 22, 20, 16, 12, 9, 6, 4, 2, 1, 0
			};

			// Rows are eight values wide for reading. The last row holds six, giving 9 times 8
			// plus 6 = 78, which must match the declared size.
			Win_BegToLev_Fade = new int[78] {
				0,   1,   2,   3,   4,   6,   8,  10,
				12,  15,  18,  21,  25,  29,  33,  38,
				43,  49,  55,  62,  70,  79,  89, 100,
				112, 125, 139, 154, 170, 187, 205, 224,
				244, 264, 284, 304, 324, 344, 364, 384,
				404, 424, 444, 464, 484, 504, 523, 542,
				560, 578, 596, 613, 629, 645, 660, 675,
				688, 700, 711, 721, 730, 738, 745, 751,
				756, 761, 765, 769, 772, 775, 778, 780,
				782, 784, 786, 787, 788, 789
			};

            // Six full rows of eight plus a final row of seven give 55, which must match the
            // declared size.
            Win_PName_Fade = new int[55] { 
                0,   1,   2,   3,   4,   6,   8,  10,
                12,  15,  18,  21,  25,  29,  33,  38, 
                43,  49,  55,  62,  70,  79,  89, 100, 
                112, 125, 139, 154, 169, 174, 188, 201, 
                213, 224, 234, 243, 251, 258, 264, 270, 
                275, 280, 284, 288, 292, 295, 298, 301, 
                303, 305, 307, 309, 310, 311, 312 
            };

			Win_Click_Offset = new Vector2[5] {
				new Vector2( 0, 0 ),
				new Vector2( 1, 1 ),
				new Vector2( 2, 2 ),
				new Vector2( 1, 1 ),
				new Vector2( 0, 0 )
			};

			// Plain sized arrays with no initializer, so every counter starts at 0.
			Win_Begin_Text_Counter = new int[6];
			Win_Begin_Text_Click_Counter = new int[6];
			Win_Esc_Text_Counter = new int[4];
			Win_Options_Text_Counter = new int[6];
            Win_Summary_Text_Counter = new int[2];

			// A two-dimensional array indexed [row, column], with rows 0 to 4 and columns 0 to 9.
			Win_Type_Click_Counter = new int[5, 10];

			// An int literal 1 sits among float literals. C# converts it implicitly to 1.0f in a
			// float array initializer.
			Difficulty_Table = new float[3] {
				0.6f, 1, 1.2f
			};

            // Each level's four numbers fall by 1500 per step. Level1 and Level3 share 7100
            // through 2600, Level2 and Level4 share 7700 through 3200, and Level5 and Level6 share
            // 7200 through 2700.
            AllLevelDesc = new LevelDesc[6]
            {
                new LevelDesc( "Level1", new int[4] {7100, 5600, 4100, 2600} ),
                new LevelDesc( "Level2", new int[4] {7700, 6200, 4700, 3200} ),
                new LevelDesc( "Level3", new int[4] {7100, 5600, 4100, 2600} ),
                new LevelDesc( "Level4", new int[4] {7700, 6200, 4700, 3200} ),
                new LevelDesc( "Level5", new int[4] {7200, 5700, 4200, 2700} ),
                new LevelDesc( "Level6", new int[4] {7200, 5700, 4200, 2700} ),
            };

            // LEVEL MINI PIC SELECT 

            Win_Level_MiniPic_Base      = new Vector2( 380, 370 );
            // A negative Y of -30 places something 30 pixels above its base point.
            Win_Level_Pname_Offset      = new Vector2( 0, -30 );
            Win_Level_MiniPic_GapX      = 127;
            Win_Level_MiniPic_GapY      = 105;

            LevelCols = 6;

            HUDbase = new Animation2D( @"HUD_items\HUD_base", 1, 1, 1 );
			HUD_bullets = new Animation2D( @"HUD_items\HUD_bullets", 1, 1, 1 );
            HUD_m4pic = new Animation2D( @"HUD_items\m4_HUD_pic", 1, 1, 1 );
            HUD_m4_bullet_pic = new Animation2D( @"HUD_items\m4_HUD_bullet", 1, 1, 1 );
            HUD_pistolpic = new Animation2D( @"HUD_items\pistol_HUD_pic", 1, 1, 1 );
            HUD_grenadepic = new Animation2D( @"HUD_items\grenade_HUD_pic", 1, 1, 1 );
            HUD_minepic = new Animation2D( @"HUD_items\mine_HUD_pic", 1, 1, 1 );
			HUD_remotebomb1pic = new Animation2D( @"HUD_items\remote_bomb1_HUD", 1, 1, 1 );
			HUD_remotebomb2pic = new Animation2D( @"HUD_items\remote_bomb2_HUD", 1, 1, 1 );
            HUD_plate_I_pic = new Animation2D( @"HUD_items\plate_I_HUD_pic", 1, 1, 1 );
            HUD_knifepic = new Animation2D( @"HUD_items\knife_HUD_pic", 1, 1, 1 );
            HUD_keypic = new Animation2D( @"HUD_items\key_HUD_1", 1, 1, 1 );
            HUD_accu6 = new Animation2D( @"HUD_items\HUD_accu6", 6, 1, 1 );
            HUD_host5 = new Animation2D( @"HUD_items\HUD_hostage5", 5, 1, 1 );
			HUD_chopter = new Animation2D( @"HUD_items\HUD_chopter", 1, 1, 1 );
			HUD_generator = new Animation2D( @"HUD_items\HUD_generator", 1, 1, 1 );

			// The integer subtraction and division happen before the Vector2 conversion. An odd
			// difference would lose its half pixel here.
			HUD_BasePos = new Vector2( (PlayWindow_Width - 800) / 2, PlayWindow_Height );
			HUD_Items_Base = HUD_BasePos + new Vector2( 674, 8 );
            HUD_Items_GapX = 22;

            PlayerBase_anim = new Animation2D( @"player_base_01", 4, 5, 1 );
            Player_Die_Title = new Animation2D( @"title_player_die",  1, 1, 1 );
            PlayerBase_anim_layer = 41;
            // Lies inside the 1800 by 1800 level.
            Player_Start_Position = new Vector2(50, 1750);
			Player_anim_layer = 42;
			Player_Main_Radius = 26;
			Player_Speed_Walk = 2.0f;
			Player_Speed_Prone = 0.65f;
			Player_Speed_Run = 2.5f;
			Player_Health_Start = 100;
			Player_Health_Max = 150;
			// Each component is set separately on the static field rather than through a new
			// Vector2.
			Player_center_offset.X = 0;
			Player_center_offset.Y = 16;
			Player_prone_center_offset.X = 0;
			Player_prone_center_offset.Y = 8;
			Player_Base_Radius = 14;
			Player_Idle_Interval = 150;
			Player_Plates_Max = 6;

			TargetCross_anim = new Animation2D( @"target_cross_03", 1, 1, 1 );
			TargetWeapon_anim = new Animation2D( @"target_weapons", 1, 3, 1 );
			TargetBomb_anim = new Animation2D( @"target_bombs", 1, 3, 1 );
			TargetCross_anim_layer = 61;

			Blood_Anim = new Animation2D( @"blood", 8, 1, 30 );

			TrooperBase_anim = new Animation2D( @"trooper_base_01", 4, 5, 1 );
			Trooper_Anim_Layer = 21;
			Trooper_Normal_Speed = 1.3f;
			// MathHelper.Pi is a float, so these hold about 0.2618 and 0.1309 radians, with the
			// second exactly half the first.
			Trooper_pi_Div_12 = MathHelper.Pi / 12;
			Trooper_pi_Div_24 = MathHelper.Pi / 24;
			Trooper_Health = new int[3] { 70, 120, 145 };
			Trooper_Born_Interval = 300;
			Trooper_Body_Radius = 18;
			Trooper_Head_Radius = 12;
			Trooper_Head_Offset = new Vector2( 0, 13 );
			// The three radii use integer arithmetic on PlayWindow_Height and then convert to
			// float. A play-window height of 500 would give 130, 210 and 240.
			Trooper_Search_Radius = new float[3] {
				PlayWindow_Height / 2 - 120,
				PlayWindow_Height / 2 - 40,
				PlayWindow_Height / 2 - 10
			};

			Trooper_Prone_BeforeFind_Counter = 120;
			Trooper_Prone_AfterFind_Counter  = 600;
			Trooper_Wait_Before_Shoot        = 60;
			Trooper_Wait_After_Die           = 180;
			// Set to 20000.
			BornPoint_Idle                   = 20000;

			KniferBase_anim = new Animation2D( @"knifer_base", 4, 5, 1 );
			Knifer_Anim_Layer = 21;
			Knifer_Normal_Speed = 1.3f;
			// Three entries, indexed in parallel with Trooper_Health and Bomber_Health.
			Knifer_Health = new int[3] { 140, 180, 200 };
			Knifer_Do_Damage = 5;
			Knifer_Strike_Delay = 40;
			Knifer_Search_Radius = 250;
            Knifer_OrigP_Radius = 280;
			Knifer_Body_Radius = 18;
			Knifer_center_offset.X = 0;
			Knifer_center_offset.Y = 16;

			Knifer_New_WalkPos_Delay = 600;
			Knifer_Aiming_Delay = 60;
			// Set to 1.5, a float like Knifer_Normal_Speed at 1.3.
			Knifer_RunToTarget_Multiplier = 1.5f;

			BomberBase_anim = new Animation2D( @"knifer_base", 4, 5, 1 );
            BomberShield_anim = new Animation2D(@"genr_shield", 5, 5, 40);
            Bomber_Anim_Layer = 21;
            Bomber_Normal_Speed = 1.3f;
            Bomber_Health = new int[3] { 450, 600, 750 };
            Bomber_Center_Offset.X = 0;
            Bomber_Center_Offset.Y = 16;
            Bomber_Search_Radius = 300;
			Bomber_Shield_Delay = 600;
            // Shifts the shield 9 pixels down in screen coordinates.
            Bomber_Shield_Offset = new Vector2(0, 9);
            Bomber_Body_Radius = 18;

            ChopterBase_anim = new Animation2D( @"\_LevelPic\chopter", 6, 6, 40 );
            Chopter_Normal_Speed = 2f;
            Trigger_LifeBar_Width = 16;
            Knife_Strike_Radius = 40;

			Bullet_anim = new Animation2D( @"bullet_07",     1, 1, 1 );
			Bullet_anim_layer = 31;

            BulletFire_anim = new Animation2D( @"bullet_fire_01", 4, 1, 30 );
			BulletFire_anim_layer = 51;

			// The bullet speed is 25, five times Grenade_Speed at 5.
			Bullet_Speed = 25;
			Bullet_Frame_Interval = 10;

			// Each array has three entries to match the slot layout. Start amounts never exceed
			// max amounts in any slot: 0 to 0, 36 to 40 and 180 to 300.
			Bullet_Start_Amount = new int[3] {  0,   36,  180 };
			Bullet_Max_Amount   = new int[3] {  0,   40,  300 };
			Bullet_Mag_Max_Amount = new int[3] { 0,  12,  30 };

			// Two separate damage values, not indexed by slot like the ammo arrays.
			Bullet_Pistol_Damage = 71;
			Bullet_Carbine_Damage = 49;

			Sparks_anim = new Animation2D( @"sparks",     6, 1, 30 );

			Grenade_anim = new Animation2D( @"grenade_8x8",  1, 1, 1 );
			Grenade_anim_layer = 31;

			Grenade_Explode_anim = new Animation2D( @"explosion_small",  3, 5, 30 );
			Grenade_Explode_anim_layer = 51;

			// Declared float, unlike the integer range fields of the mine and the remote bomb.
			Grenade_Damage_Range  = 50;
			Grenade_Damage_Amount = 200;
			Grenade_Speed = 5;

			Grenade_Start_amount  = 4;
			Grenade_Max_amount    = 10;
			Grenade_Throw_Walk_Delay = 10;

			Mine_anim = new Animation2D( @"mine_10x15",            1,  1, 1 );
			Mine_DisArmBar1_anim = new Animation2D( @"mine_disArmBar", 1, 15, 8 );

			Mine_Damage_Range  = 75;

			// The begin range of 22 sits inside the disarm range of 34, and both sit well inside
			// the damage range of 75.
			Mine_Begin_Range   = 22;
			Mine_DisArm_Range  = 34;

			Mine_DisArm_Interval1 = 60;
			Mine_DisArm_Interval2 = 120;

			Mine_Start_amount  = 2;
			Mine_Max_amount    = 5;
			Mine_Damage_Amount = 300;

            // A float of 5.
            Mine_noPlant_Distance = 5;
			// Two values, 16 and 26, ten apart.
			Mine_Start_Delay = new int[2] { 16, 26 };

			Time_Bomb_anim = new Animation2D( @"timebomb_01",10, 2, 30 );

			Remote_Bomb_Damage_Range   = 100;
			Remote_Bomb_Activate_Range = 300;
			Remote_Bomb_Damage_Amount  = 450;
			Remote_Bomb_Start_amount   = 1;
			Remote_Bomb_Max_amount     = 3;

			// The value 121 is one more than 120.
			PowerUp_Random = 121;

			PowerUp_Grenade_anim = new Animation2D( @"powerups\powerup_grenade", 8, 5, 30 );
			PowerUp_Grenade_anim_layer = 31;
			// Grenade and plate share availability 21, ammo is 11 and health is 41.
			PowerUp_Grenade_Availability = 21;
			PowerUp_Grenade_Amount = 1;

			PowerUp_Bullet_Eagle_anim = new Animation2D( @"powerups\powerup_bullet_eagle", 8, 5, 30 );
			PowerUp_Bullet_Eagle_anim_layer = 31;
			// Twelve, equal to the slot-1 magazine size in Bullet_Mag_Max_Amount.
			PowerUp_Bullet_Eagle_amount = 12;

			PowerUp_Ammo_anim = new Animation2D( @"powerups\powerup_ammo", 8, 5, 30 );
			PowerUp_Ammo_anim_layer = 31;
			PowerUp_Ammo_Availability = 11;
			PowerUp_Ammo_Amount = 30;

			PowerUp_Health_anim = new Animation2D( @"powerups\powerup_health", 8, 5, 30 );
			PowerUp_Health_anim_layer = 31;
			PowerUp_Health_Availability = 41;
			// Health pickups give 12, which is 8 percent of Player_Health_Max (150).
			PowerUp_Health_Amount = 12;

			PowerUp_Plate_anim = new Animation2D( @"powerups\powerup_plate", 8, 5, 30 );
			PowerUp_Plate_anim_layer = 31;
			PowerUp_Plate_Availability = 21;
			PowerUp_Plate_Small_Amount = 1;

			PowerUp_TBomb_anim = new Animation2D( @"powerups\powerup_tbomb", 8, 5, 30 );
			PowerUp_TBomb_anim_layer = 31;
			// Set to 2, while Remote_Bomb_Max_amount caps remote bombs at 3.
			PowerUp_Tbomb_Amount = 2;

            // Collect_Accu_anim uses the same 10, 4, 30 arguments as the six key animations that
            // follow.
            Collect_Accu_anim = new Animation2D( @"powerups\collect_accu", 10, 4, 30 );
            Collect_Accu_anim_layer = 31;
            Collect_Accu_Amount = 1;

            // KEYS

            GameKey_Purple_anim = new Animation2D( @"keys\key_purple", 10, 4, 30 );
            GameKey_Orange_anim = new Animation2D( @"keys\key_orange", 10, 4, 30 );
            GameKey_Red_anim = new Animation2D( @"keys\key_red", 10, 4, 30 );
            GameKey_Yellow_anim = new Animation2D( @"keys\key_yellow", 10, 4, 30 );
            GameKey_Cyan_anim = new Animation2D( @"keys\key_cyan", 10, 4, 30 );
            GameKey_Blue_anim = new Animation2D( @"keys\key_blue", 10, 4, 30 );
            // One layer value shared by all six key colors.
            GameKey_anim_layer = 11;

			// The two physics layers are adjacent, front at 4 directly above back at 3.
			Physic_Back_anim_layer = 3;
			Physic_Front_anim_layer= 4;

			// Slot 0 is 0 in both arrays. Slots 1 and 2 hold 24 and 35, and 23 and 27 for the
			// prone variant.
			MagChEndFrame = new int[3] { 0, 24, 35 };
			PrMagChEndFrame = new int[3] { 0, 23, 27 };

			// From here on the character animations use the six-argument Animation2D overload.
			// Each passes 40 and then 6 and 4 as its last three arguments.
			WalkAnims_6x4 = new Animation2D( "roy_anims\\roy_leg_walk6x4",
				6, 4, 40, 6, 4 );

			LeftWalkAnims_6x4 = new Animation2D( "roy_anims\\roy_leg_lwalk6x4",
				6, 4, 40, 6, 4 );

			ScrambleAnims_6x4 = new Animation2D( "roy_anims\\roy_scramble6x4",
				6, 6, 40, 6, 4 );

			DieAnims_6x4 = new Animation2D( "roy_anims\\roy_die6x4",
				6, 5, 40, 6, 4 );

			CarbShootAnims_6x4 = new Animation2D( "roy_anims\\roy_carb_shoot6x4",
				3, 2, 40, 6, 4 );

            CarbGetHurtAnims_6x4 = new Animation2D( "roy_anims\\roy_carb_gethurt6x4",
                7, 2, 40, 6, 4 );

			CarbMagChAnims_6x4 = new Animation2D( "roy_anims\\roy_carb_magch6x4",
				6, 6, 40, 6, 4 );

			CarbPrChMagAnims_6x4 = new Animation2D( "roy_anims\\roy_carb_prchmag6x4",
			   7, 4, 40, 6, 4 );

            CarbPrHurtAnims_6x4 = new Animation2D( "roy_anims\\roy_carb_prhurt6x4",
                7, 2, 40, 6, 4 );

			GunShootAnims_6x4 = new Animation2D( "roy_anims\\roy_gun_shoot6x4",
				3, 2, 40, 6, 4 );

            GunGetHurtAnims_6x4 = new Animation2D( "roy_anims\\roy_gun_gethurt6x4",
                7, 2, 40, 6, 4 );

			GunMagChAnims_6x4 = new Animation2D( "roy_anims\\roy_gun_magch6x4",
				5, 5, 40, 6, 4 );

			GunPrChMagAnims_6x4 = new Animation2D( "roy_anims\\roy_gun_prchmag6x4",
				6, 4, 40, 6, 4 );

            GunPrHurtAnims_6x4 = new Animation2D( "roy_anims\\roy_gun_prhurt6x4",
                7, 2, 40, 6, 4 );

			KnifeStrikeAnims_6x4 = new Animation2D( "roy_anims\\roy_knife_strike6x4",
				4, 3, 40, 6, 4 );

			KnifeGethurtAnims_6x4 = new Animation2D( "roy_anims\\roy_knife_gethurt6x4",
				7, 2, 40, 6, 4 );

			KnifePrStrikeAnims_6x4 = new Animation2D( "roy_anims\\roy_knife_prstrike6x4",
				4, 3, 40, 6, 4 );

			KnifePrHurtAnims_6x4 = new Animation2D( "roy_anims\\roy_knife_prhurt6x4",
				7, 2, 40, 6, 4 );

			GrenadeWalkAnims_6x4 = new Animation2D("roy_anims\\roy_grend_walk6x4",
				4, 3, 40, 6, 4);

			GrenadeProneAnims_6x4 = new Animation2D("roy_anims\\roy_grend_prone6x4",
				4, 3, 40, 6, 4);

			BombPlantAnims_6x4 = new Animation2D( "roy_anims\\roy_bomb_plant6x4",
				4, 3, 40, 6, 4);

			BombPrPlantAnims_6x4 = new Animation2D( "roy_anims\\roy_bomb_prplant6x4",
				4, 3, 40, 6, 4);

			// The trooper animations draw on the zack_anims group of files, using the same
			// six-argument overload and trailing 40, 6, 4 as the player animations above.
			TrooperWalkAnims_6x6 = new Animation2D( "zack_anims\\zack_rifle_walk6x4",
				6, 4, 40, 6, 4 );

			TrooperRfToAimAnims_6x6 = new Animation2D( "zack_anims\\zack_rifle_toaim6x4",
				4, 3, 40, 6, 4 );

			TrooperRfGethurtAnims_6x6 = new Animation2D( "zack_anims\\zack_rifle_gethurt6x4",
				4, 2, 40, 6, 4 );

			TrooperRfShootAnims_6x6 = new Animation2D( "zack_anims\\zack_rifle_shoot6x4",
				3, 2, 40, 6, 4 );

			TrooperRfDieAnims_6x6 = new Animation2D( "zack_anims\\zack_rifle_die6x4",
				6, 5, 40, 6, 4 );

			KniferWalkAnims_6x6 = new Animation2D( "zack_anims\\zack_knife_walk6x4",
				6, 4, 40, 6, 4 );

			KniferSearchAnims_6x6 = new Animation2D( "zack_anims\\zack_knife_search6x4",
				6, 4, 40, 6, 4 );

			KniferGetHurtAnims_6x6 = new Animation2D( "zack_anims\\zack_knife_gethurt6x4",
				4, 2, 40, 6, 4 );

			KniferStrikeAnims_6x6 = new Animation2D( "zack_anims\\zack_knife_strike6x4",
				3, 3, 40, 6, 4 );

			KniferDieAnims_6x6 = new Animation2D( "zack_anims\\zack_knife_die6x4",
				6, 5, 40, 6, 4 );

			// The four bomber animations come from the general_anims group. The walk and die
			// animations pass the same first two arguments (6, 4 and 6, 5) as the trooper and
			// knifer walk and die animations.
			BomberGenWalkAnims_6x4 = new Animation2D( "general_anims\\genr_bomb_walk6x4",
				6, 4, 40, 6, 4 );

			BomberGenStrikeAnims_6x4 = new Animation2D( "general_anims\\genr_bomb_strike6x4",
				7, 2, 40, 6, 4 );

			BomberGenGetHurtAnims_6x4 = new Animation2D( "general_anims\\genr_bomb_gethurt6x4",
				4, 2, 40, 6, 4 );

			BomberGenDieAnims_6x4 = new Animation2D( "general_anims\\genr_bomb_die6x4",
				6, 5, 40, 6, 4 );
        }
    }
}
