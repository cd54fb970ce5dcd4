/*
 * Loads a level in stages and tears it down again. GetLevelData reads the level description
 * through ManageXMLdata, backs up the triggers and starts LoadLevelData on a background thread.
 * That thread loads tile, flow and physics textures, counts them in PicsLoaded and sets
 * LevelLoaded when it ends. InitLevel then turns the shared lists Physics, DrawImageOrder,
 * GameElements and BornPHelpers into sprites, physics objects, enemies, pickups and born points,
 * and links each one to the triggers whose helper lists name its index. ClearLevel empties the
 * game-object lists and draw lists, and RemoveLevel does the same, then also drops the trigger
 * backup and the level's textures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using System.Threading;

namespace DalneTix
{
    static class Level
    {
        /// <summary>
        /// Fixed seed, so the random start frames picked for pickups and looping animations follow
        /// the same sequence on every run of the program.
        /// </summary>
        private static Random rand = new Random(55789423);
        /// <summary>
        /// Walk paths used by index: a GameElement's IndexPath selects a path, and its IndexInst
        /// selects one of that path's Instances.
        /// </summary>
        public static List<WalkPath> Paths = new List<WalkPath>();
        /// <summary>
        /// Element descriptions read by CreateElements; an element's position in this list is the
        /// number that triggers store in CondHelper, so the order of entries matters.
        /// </summary>
        public static List<GElement> GameElements = new List<GElement>();
        /// <summary>
        /// Born point descriptions; an entry's index is what each trigger's BornPHelper list is
        /// compared against in CreateBornPoints.
        /// </summary>
        public static List<BornPHelper> BornPHelpers = new List<BornPHelper>();
        /// <summary>
        /// Image groups, each with a texture name, a frame grid of CountX by CountY, collision
        /// Points and placed Instances; LoadLevelData fills Anim, and InitLevel builds objects from
        /// the instances.
        /// </summary>
        public static List<Physic> Physics = new List<Physic>();
        //Physic Helper
        public static List<Point> DrawImageOrder = new List<Point>();

        //Variable for Level Loading
        private static Player targetPlayer;
        /// <summary>
        /// GetLevelData resets BeginLevel to false; neither flag is read anywhere in this class.
        /// </summary>
        public static bool BeginLevel = false, EndLevel = false;

        /// <summary>
        /// Each holds the born point most recently built by CreateBornPoints; every case overwrites
        /// its field and uses the new value at once for the trigger links.
        /// </summary>
        private static TrooperBornPoint tBornPoint;
        private static KniferBornPoint kBornPoint;
        private static ChopterBornPoint cBornPoint;

        //wait for thread here, because we could not save texture in background other way
        public static bool LevelLoaded; 
        /// <summary>
        /// Set to true by GetLevelData just before the loader thread starts.
        /// </summary>
        public static bool IsLevelLoading;
        public static string LevelName; //Level Name, not path
        /// <summary>
        /// GetLevelData resets both counters to zero; PicsLoaded grows by one for each non-null
        /// tile and each .png physics texture, while flow textures are not counted.
        /// </summary>
        public static int PicsAll;
        public static int PicsLoaded;

        /// <summary>
        /// The background thread that runs LoadLevelData; a new one replaces it on each
        /// GetLevelData call.
        /// </summary>
        public static Thread LoadThread;

        //Get level Data and call Thread to loadPicture
        public static void GetLevelData(string name, Player target)
        {
            //Set Global Variables
            LevelName = name;
            // The counters and the done flag are reset before the thread starts, so nothing reads
            // values left over from the previous level while loading runs.
            PicsAll = 0;
            PicsLoaded = 0;
            LevelLoaded = false;

            //Load Level Data out of XML File
            ManageXMLdata.LoadLevelData(LevelName + ".xml");
            Trigger.BackUpTriggers(); //Make a backup of old Trigger

            // Stored for InitLevel, which takes no player argument and hands this player on to
            // CreateElements and CreateBornPoints.
            targetPlayer = target;
            BeginLevel = false;

            // Loading runs on its own thread, so this method returns at once; LevelLoaded is the
            // signal that the work has finished.
            LoadThread = new Thread(new ThreadStart(LoadLevelData));
            IsLevelLoading = true;
            LoadThread.Start();
        }

        //updates everything which do not update in level Classes
        public static void Update(GameTime gameTime)
        {
            // Born points made by CreateBornPoints are advanced here through the static
            // BornPoint.UpdateAll, with the elapsed game time.
            BornPoint.UpdateAll(gameTime);
        }

        /// <summary>
        /// Runs on LoadThread. It reads the Tiles, AllFlow and Physics lists and writes textures
        /// into them, then sets LevelLoaded as its last step. InitLevel reads the Anim fields set
        /// here and compares them with Config.Transparent_1x1, so it belongs after this flag turns
        /// true.
        /// </summary>
        public static void LoadLevelData()
        {
            // XNA's SetProcessorAffinity binds this thread to hardware thread 4.
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            //Load PictureFiles
            for (int i = 0; i < BackgroundProcess.Tiles.Count; i++)
                if (BackgroundProcess.Tiles[i] != null)
                {
                    // Null tile slots are skipped and are not counted in PicsLoaded.
                    BackgroundProcess.Tiles[i].LoadTexture2D("_LevelPic\\", false);
                    PicsLoaded++;
                }

            //Load Flowing Images
            for (int i = 0; i < BackgroundProcess.AllFlow.Count; i++)
                if (BackgroundProcess.AllFlow[i].Name != "")
                {
                    // Flows with an empty Name get no texture; the others get a one-frame
                    // animation loaded from _LevelPic, with a leading backslash in the path here.
                    BackgroundProcess.AllFlow[i].FTexture = new Animation2D(BackgroundProcess.AllFlow[i].Name, 1, 1, 1);
                    BackgroundProcess.AllFlow[i].FTexture.LoadTexture2D("\\_LevelPic\\", false);
                }

            if (Physics.Count > 0)
            {
                for (int i = 0; i < Physics.Count; i++)
                    if (Physics[i].Instances.Count > 0)
                    {
                        // Only groups that have instances are handled, and a group counts as an
                        // image only if its Name ends in .png; the check needs Name to be at least
                        // four characters long. Any other name gets Config.Transparent_1x1, which
                        // InitLevel later uses to pick out collision-only groups.
                        if (Physics[i].Name.Substring(Physics[i].Name.Length - 4, 4) == ".png")
                        {
                            // The extension is stripped before loading: for example, a name of
                            // "rock.png" with CountX 4 and CountY 2 becomes an animation of "rock"
                            // cut into a 4 by 2 frame grid, with 30 passed as the last argument.
                            Physics[i].Anim = new Animation2D(
                                Physics[i].Name.Substring(0, Physics[i].Name.Length - 4),
                                Physics[i].CountX,
                                Physics[i].CountY,
                                30);
                            Physics[i].Anim.LoadTexture2D("_LevelPic\\", false);
                            PicsLoaded++;
                        }
                        else
                            Physics[i].Anim = Config.Transparent_1x1;
                    }
            }

            // Set last, after all the texture work in this method.
            LevelLoaded = true;
        }

        /// <summary>
        /// Builds one game object for each GameElements entry according to its Type; types without
        /// a case are skipped. The list index i also serves as the element's identity for triggers,
        /// so reordering GameElements would break the links made through AddToTrigger and the
        /// MovePoint search.
        /// </summary>
        private static void CreateElements(Player target)
        {
            for (int i = 0; i < GameElements.Count; i++)
            {
                // Check Elements and modify
                switch (GameElements[i].Type)
                {
                    // Troopers follow Paths[IndexPath], starting from one of its Instances at
                    // StartInPath; their health is picked from Config.Trooper_Health by the
                    // current difficulty.
                    case (int)GameElementNames.EnemyTrooper:
                        new TrooperEnemy(Config.TrooperWalkAnims_6x6, 0,
                            target, 0, Paths[GameElements[i].IndexPath].PathPoints,
                            Paths[GameElements[i].IndexPath].Instances[GameElements[i].IndexInst], GameElements[i].StartInPath,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY), null, null, 
                            Config.Trooper_Normal_Speed, Config.Trooper_Health[ScreenOptions.Difficulty], 8, Color.White);
                        break;
                    // Knifers take WalkState as their starting state and get no path; the second
                    // vector is passed as (-1, -1).
                    case (int)GameElementNames.EnemyKinfe:
                        new KniferEnemy(0, new Vector2(GameElements[i].PosX,
                            GameElements[i].PosY), new Vector2(-1, -1),
                            GameElements[i].WalkState, target, null, 8);
                        break;
                    // Bombers get the element position twice, plus a path and a path instance as
                    // troopers do.
                    case (int)GameElementNames.EnemyBomber:
                        new BomberEnemy(0,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            GameElements[i].WalkState, target,
                            Paths[GameElements[i].IndexPath].PathPoints, Paths[GameElements[i].IndexPath].Instances[GameElements[i].IndexInst],
                            Color.White);
                        break;
                    // Mines are built here but never passed to AddToTrigger, so no trigger can use
                    // one as a condition.
                    case (int)GameElementNames.EnemyMine:
                        new Mine(Config.Mine_anim, Config.Physic_Back_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, AnimPlayMode.OnceAndEnd);
                        break;
                    // Each pickup starts on a random frame, so identical pickups placed together
                    // show different frames. rand.Next(EndFrame) gives 0 to EndFrame - 1, for
                    // example 0..7 when EndFrame is 8. The pickup is then added to the power-up
                    // draw list and linked to every trigger that names index i.
                    case (int)GameElementNames.PowerUp_Health:
                        PowerUp_Health pUHealth = new PowerUp_Health(Config.PowerUp_Health_anim, Config.PowerUp_Health_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, Config.PowerUp_Health_Amount);
                        pUHealth.CurrentFrame = rand.Next(pUHealth.EndFrame);
                        Sprite2D.DrawPowerUps.Add(pUHealth);
                        AddToTrigger(i, pUHealth);
                        break;
                    case (int)GameElementNames.PowerUp_BulletE:
                        PowerUp_Bullet_Eagle pU_BE = new PowerUp_Bullet_Eagle(Config.PowerUp_Bullet_Eagle_anim, Config.PowerUp_Bullet_Eagle_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, Config.PowerUp_Bullet_Eagle_amount);
                        pU_BE.CurrentFrame = rand.Next(pU_BE.EndFrame);
                        Sprite2D.DrawPowerUps.Add(pU_BE);
                        AddToTrigger(i, pU_BE);
                        break;
                    case (int)GameElementNames.PowerUp_Ammo:
                        PowerUp_Ammo pUAmmo = new PowerUp_Ammo(Config.PowerUp_Ammo_anim, Config.PowerUp_Ammo_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY), Vector2.Zero,
                            0.0f, 0.0f, 1, Color.White, Config.PowerUp_Ammo_Amount);
                        pUAmmo.CurrentFrame = rand.Next(pUAmmo.EndFrame);
                        Sprite2D.DrawPowerUps.Add(pUAmmo);
                        AddToTrigger(i, pUAmmo);
                        break;
                    case (int)GameElementNames.PowerUp_Grenade:
                        PowerUp_Grenade pUGrenade = new PowerUp_Grenade(Config.PowerUp_Grenade_anim, Config.PowerUp_Grenade_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY), Vector2.Zero,
                            0.0f, 0.0f, 1, Color.White, Config.PowerUp_Grenade_Amount);
                        pUGrenade.CurrentFrame = rand.Next(pUGrenade.EndFrame);
                        Sprite2D.DrawPowerUps.Add(pUGrenade);
                        AddToTrigger(i, pUGrenade);
                        break;
                    case (int)GameElementNames.PowerUp_TBomb:
                        PowerUp_TBomb pUTBomb = new PowerUp_TBomb(Config.PowerUp_TBomb_anim, Config.PowerUp_TBomb_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY), Vector2.Zero,
                            0.0f, 0.0f, 1, Color.White, Config.PowerUp_Tbomb_Amount);
                        pUTBomb.CurrentFrame = rand.Next(pUTBomb.EndFrame);
                        Sprite2D.DrawPowerUps.Add(pUTBomb);
                        AddToTrigger(i, pUTBomb);
                        break;
                    case (int)GameElementNames.PowerUp_Plate:
                        PowerUp_Plate pUPlate = new PowerUp_Plate(Config.PowerUp_Plate_anim, Config.PowerUp_Plate_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, Config.PowerUp_Plate_Small_Amount);
                        pUPlate.CurrentFrame = rand.Next(pUPlate.EndFrame);
                        Sprite2D.DrawPowerUps.Add(pUPlate);
                        AddToTrigger(i, pUPlate);
                        break;
                    // All six key colours share one class and differ only in animation and in the
                    // last argument, which runs from 0 for purple to 5 for blue.
                    case (int)GameElementNames.GameKeyPurple:
                        GameKey gkPurple = new GameKey(Config.GameKey_Purple_anim, Config.GameKey_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, 0);
                        gkPurple.CurrentFrame = rand.Next(gkPurple.EndFrame);
                        Sprite2D.DrawPowerUps.Add(gkPurple);
                        AddToTrigger(i, gkPurple);
                        break;
                    case (int)GameElementNames.GameKeyOrange:
                        GameKey gkOrange = new GameKey(Config.GameKey_Orange_anim, Config.GameKey_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, 1);
                        gkOrange.CurrentFrame = rand.Next(gkOrange.EndFrame);
                        Sprite2D.DrawPowerUps.Add(gkOrange);
                        AddToTrigger(i, gkOrange);
                        break;
                    case (int)GameElementNames.GameKeyRed:
                        GameKey gkRed = new GameKey(Config.GameKey_Red_anim, Config.GameKey_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, 2);
                        gkRed.CurrentFrame = rand.Next(gkRed.EndFrame);
                        Sprite2D.DrawPowerUps.Add(gkRed);
                        AddToTrigger(i, gkRed);
                        break;
                    case (int)GameElementNames.GameKeyYellow:
                        GameKey gkYellow = new GameKey(Config.GameKey_Yellow_anim, Config.GameKey_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, 3);
                        gkYellow.CurrentFrame = rand.Next(gkYellow.EndFrame);
                        Sprite2D.DrawPowerUps.Add(gkYellow);
                        AddToTrigger(i, gkYellow);
                        break;
                    case (int)GameElementNames.GameKeyCyan:
                        GameKey gkCyan = new GameKey(Config.GameKey_Cyan_anim, Config.GameKey_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, 4);
                        gkCyan.CurrentFrame = rand.Next(gkCyan.EndFrame);
                        Sprite2D.DrawPowerUps.Add(gkCyan);
                        AddToTrigger(i, gkCyan);
                        break;
                    case (int)GameElementNames.GameKeyBlue:
                        GameKey gkBlue = new GameKey(Config.GameKey_Blue_anim, Config.GameKey_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, 5);
                        gkBlue.CurrentFrame = rand.Next(gkBlue.EndFrame);
                        Sprite2D.DrawPowerUps.Add(gkBlue);
                        AddToTrigger(i, gkBlue);
                        break;
                    // The element's WalkState is passed into the accumulator's constructor, where
                    // the other pickups take a fixed amount from Config.
                    case (int)GameElementNames.Collect_Accumulator:
                        Collect_Accu cA = new Collect_Accu(Config.Collect_Accu_anim, Config.Collect_Accu_anim_layer,
                            new Vector2(GameElements[i].PosX, GameElements[i].PosY),
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White, GameElements[i].WalkState);
                        cA.CurrentFrame = rand.Next(cA.EndFrame);
                        Sprite2D.DrawPowerUps.Add(cA);
                        AddToTrigger(i, cA);
                        break;
                    // Sets the Config start position and both the current and original positions
                    // of the stored player; the static targetPlayer is used here, not the target
                    // argument. If there are several PlayerStart elements, the last one in the
                    // list wins.
                    case (int)GameElementNames.PlayerStart:
                        Config.Player_Start_Position = new Vector2(GameElements[i].PosX,
                            GameElements[i].PosY);
                        targetPlayer.Position = Config.Player_Start_Position;
                        targetPlayer.OrigPosition = Config.Player_Start_Position;
                        break;
                    // Creates no object: every trigger whose CondHelper lists index i gets this
                    // position as MovePoint and the element's WalkState as WaitAfterMove. A
                    // trigger that lists i twice just receives the same values again.
                    case (int)GameElementNames.MovePoint:
                        //Find Trigger
                        for (int j = 0; j < Trigger.Triggers.Count; j++)
                            for (int k = 0; k < Trigger.Triggers[j].CondHelper.Count; k++)
                                if (Trigger.Triggers[j].CondHelper[k] == i)
                                {
                                    Trigger.Triggers[j].MovePoint = new Vector2(
                                        GameElements[i].PosX, GameElements[i].PosY);
                                    Trigger.Triggers[j].WaitAfterMove = GameElements[i].WalkState;
                                }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the born points from BornPHelpers by Type and adds each one to the TrigBPoints of
        /// every trigger whose BornPHelper list holds the helper's index. LocalPaths and LocalIndex
        /// are parallel lists: entry j of each is passed together to AddPath, so LocalIndex needs
        /// at least as many entries as LocalPaths.
        /// </summary>
        private static void CreateBornPoints(Player target)
        {
            //create AllBornPoints
            for (int i = 0; i < BornPHelpers.Count; ++i)
            {
                switch (BornPHelpers[i].Type)
                {
                    // A BoomChopter helper yields a TrooperBornPoint, and only when it has at
                    // least one local path; with none, nothing is created and no trigger is
                    // linked.
                    case (int)BornPointNames.BoomChopter:
                        if (BornPHelpers[i].LocalPaths.Count > 0)
                        {
                            tBornPoint = new TrooperBornPoint(BornPHelpers[i].Type,
                                new Vector2(BornPHelpers[i].PosX, BornPHelpers[i].PosY),
                                new Vector2(BornPHelpers[i].FirstX,
                                    BornPHelpers[i].FirstY), BornPHelpers[i].MaxTrooper, BornPHelpers[i].AliveTrooper,
                                    BornPHelpers[i].OutInterval, target);
                            for (int j = 0; j < BornPHelpers[i].LocalPaths.Count; j++)
                                tBornPoint.AddPath(BornPHelpers[i].LocalPaths[j], BornPHelpers[i].LocalIndex[j]);
                            //Update Trigger
                            for (int j = 0; j < Trigger.Triggers.Count; j++)
                                for (int k = 0; k < Trigger.Triggers[j].BornPHelper.Count; k++)
                                    if (Trigger.Triggers[j].BornPHelper[k] == i)
                                    {
                                        Trigger.Triggers[j].TrigBPoints.Add(tBornPoint);
                                        // A trigger of type HiddenBornPoint holds its born point paused
                                        // until it fires.
                                        if (Trigger.Triggers[j].TrigType == (int)Config.Trigger_Type.HiddenBornPoint)
                                            tBornPoint.SetUpdateAble(false);
                                    }
                        }
                        break;
                    // Knifer born points take a KeyMoment and get no paths.
                    case (int)BornPointNames.Kniferchopper:
                        kBornPoint = new KniferBornPoint(BornPHelpers[i].Type,
                            new Vector2(BornPHelpers[i].PosX, BornPHelpers[i].PosY),
                            new Vector2(BornPHelpers[i].FirstX,
                                BornPHelpers[i].FirstY), BornPHelpers[i].KeyMoment, BornPHelpers[i].MaxTrooper, BornPHelpers[i].AliveTrooper,
                                BornPHelpers[i].OutInterval, target);
                        //Update Trigger
                        for (int j = 0; j < Trigger.Triggers.Count; j++)
                            for (int k = 0; k < Trigger.Triggers[j].BornPHelper.Count; k++)
                                if (Trigger.Triggers[j].BornPHelper[k] == i)
                                {
                                    Trigger.Triggers[j].TrigBPoints.Add(kBornPoint);
                                    if (Trigger.Triggers[j].TrigType == (int)Config.Trigger_Type.HiddenBornPoint)
                                        kBornPoint.SetUpdateAble(false);
                                }
                        break;
                    // Chopper born points get paths as in the trooper case, but they are created
                    // even when there are no local paths.
                    case (int)BornPointNames.Chopper:
                        cBornPoint = new ChopterBornPoint(BornPHelpers[i].Type,
                            new Vector2(BornPHelpers[i].PosX, BornPHelpers[i].PosY),
                            new Vector2(BornPHelpers[i].FirstX,
                                BornPHelpers[i].FirstY), BornPHelpers[i].KeyMoment, BornPHelpers[i].MaxTrooper, BornPHelpers[i].AliveTrooper,
                                BornPHelpers[i].OutInterval, target);
                        for (int j = 0; j < BornPHelpers[i].LocalPaths.Count; j++)
                            cBornPoint.AddPath(BornPHelpers[i].LocalPaths[j], BornPHelpers[i].LocalIndex[j]);
                        //Update Trigger
                        for (int j = 0; j < Trigger.Triggers.Count; j++)
                            for (int k = 0; k < Trigger.Triggers[j].BornPHelper.Count; k++)
                                if (Trigger.Triggers[j].BornPHelper[k] == i)
                                {
                                    Trigger.Triggers[j].TrigBPoints.Add(cBornPoint);
                                    // Chopper points also start paused when their trigger is of
                                    // type Bomber.
                                    if (Trigger.Triggers[j].TrigType == (int)Config.Trigger_Type.HiddenBornPoint ||
                                        Trigger.Triggers[j].TrigType == (int)Config.Trigger_Type.Bomber)
                                        cBornPoint.SetUpdateAble(false);
                                }
                        break;
                }
            }
        }

        /// <summary>
        /// Makes a two-way link between a sprite and each trigger whose CondHelper holds the
        /// element index: the trigger gains the sprite as a condition, and the sprite records the
        /// trigger in CondTrigger. If a trigger lists the index twice, both lists get the entry
        /// twice.
        /// </summary>
        private static void AddToTrigger(int index, Sprite2D sprite)
        {
            for (int i = 0; i < Trigger.Triggers.Count; i++)
            {
                for (int j = 0; j < Trigger.Triggers[i].CondHelper.Count; j++)
                    if (Trigger.Triggers[i].CondHelper[j] == index)
                    {
                        Trigger.Triggers[i].Conditions.Add(sprite);
                        sprite.CondTrigger.Add(Trigger.Triggers[i]);
                    }
            }
        }

        /// <summary>
        /// Turns the loaded level data into live objects in three passes: placed images from
        /// DrawImageOrder, then collision-only groups, then CreateElements and CreateBornPoints. It
        /// reads the Anim values set by LoadLevelData and the current Trigger.Triggers. Nothing is
        /// cleared first, so calling it twice without ClearLevel in between creates every object a
        /// second time.
        /// </summary>
        public static void InitLevel()
        {
            //Set Background & Sprites behind, 
            //and another respective because of Animations
            if (DrawImageOrder.Count > 0)
            {
                for (int i = 0; i < DrawImageOrder.Count; i++)//Point(.X=Physics, .Y=Instances)
                {
                    // Instances start on the back physics layer, and DrawFront moves them to the
                    // front layer.
                    int layer = Config.Physic_Back_anim_layer;
                    if (Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].DrawFront)
                        layer = Config.Physic_Front_anim_layer;
                    // Groups that have collision points become PhysicObjects, and groups without
                    // them become plain Sprite2D images.
                    if (Physics[DrawImageOrder[i].X].Points.Count > 0)
                    {
                        //Create PhysicObject
                        PhysicObject po = new PhysicObject(Physics[DrawImageOrder[i].X].Anim,
                            layer, Physics[DrawImageOrder[i].X].Points,
                            Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].Position,
                            Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].OverShoot,
                            Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].AbleHide,
                            Color.White);
                        // The frame range and play mode come from the instance, not the group, so
                        // two instances of the same image can play different frames.
                        po.StartFrame = Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].StartFrame;
                        po.CurrentFrame = Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].StartFrame;
                        po.EndFrame = Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].EndFrame;
                        po.PlayMode = (AnimPlayMode)Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].PlayMode;
                        po.SetFrameRate(30);

                        // Looping instances start on a random frame inside their range.
                        // Random.Next excludes its upper bound, so a start of 2 and an end of 10
                        // give 2..9. The bounds are swapped when the end is below the start, and
                        // equal bounds give that single frame.
                        if (po.PlayMode == AnimPlayMode.Loop)
                        {
                            if (po.EndFrame > po.StartFrame)
                                po.CurrentFrame = rand.Next(po.StartFrame, po.EndFrame);
                            else
                                po.CurrentFrame = rand.Next(po.EndFrame, po.StartFrame);
                        }
                        // Single-frame images are not updated, but any instance named by a trigger
                        // is made updatable again below, whatever its frame count.
                        if (Physics[DrawImageOrder[i].X].CountFrame == 1)
                            po.UpdateAble = false;
                        //Update Trigger
                        for (int j = 0; j < Trigger.Triggers.Count; j++)
                            for (int k = 0; k < Trigger.Triggers[j].InstHelper.Count; k++)
                                if (Trigger.Triggers[j].InstHelper[k].X == DrawImageOrder[i].X &&
                                    Trigger.Triggers[j].InstHelper[k].Y == DrawImageOrder[i].Y)
                                {
                                    // StartPhysics is indexed in step with InstHelper, so slot k
                                    // holds the object for InstHelper[k], where X is the Physics
                                    // index and Y the instance index.
                                    Trigger.Triggers[j].StartPhysics[k] = po;
                                    po.UpdateAble = true;
                                }

                    }
                    else
                    {
                        //Create Sprite
                        Sprite2D s = new Sprite2D(Physics[DrawImageOrder[i].X].Anim,
                            layer, Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].Position,
                            Vector2.Zero, 0.0f, 0.0f, 1, Color.White);
                        // The same frame, play mode and trigger setup as in the PhysicObject
                        // branch above.
                        s.StartFrame = Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].StartFrame;
                        s.CurrentFrame = Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].StartFrame;
                        s.EndFrame = Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].EndFrame;
                        s.PlayMode = (AnimPlayMode)Physics[DrawImageOrder[i].X].Instances[DrawImageOrder[i].Y].PlayMode;
                        s.SetFrameRate(30);
                        if (s.PlayMode == AnimPlayMode.Loop)
                        {
                            if (s.EndFrame > s.StartFrame)
                                s.CurrentFrame = rand.Next(s.StartFrame, s.EndFrame);
                            else
                                s.CurrentFrame = rand.Next(s.EndFrame, s.StartFrame);
                        }
                        if (Physics[DrawImageOrder[i].X].CountFrame == 1)
                            s.UpdateAble = false;
                        //Update Trigger
                        for (int j = 0; j < Trigger.Triggers.Count; j++)
                            for (int k = 0; k < Trigger.Triggers[j].InstHelper.Count; k++)
                                if (Trigger.Triggers[j].InstHelper[k].X == DrawImageOrder[i].X &&
                                    Trigger.Triggers[j].InstHelper[k].Y == DrawImageOrder[i].Y)
                                {
                                    Trigger.Triggers[j].StartPhysics[k] = s;
                                    s.UpdateAble = true;
                                }
                    }
                }
            }

            // Groups that received Config.Transparent_1x1 in LoadLevelData get one PhysicObject
            // per instance on the back layer; each carries the group's collision Points but shows
            // no visible image.
            if (Physics.Count > 0)
            {
                //Set Physic Sprites over the Tiles
                for (int i = 0; i < Physics.Count; i++)
                    if (Physics[i].Anim == Config.Transparent_1x1 && Physics[i].Instances.Count > 0)
                    {
                        for (int j = 0; j < Physics[i].Instances.Count; j++)
                        {
                            PhysicObject po = new PhysicObject(Physics[i].Anim, Config.Physic_Back_anim_layer,
                                Physics[i].Points, Physics[i].Instances[j].Position,
                                Physics[i].Instances[j].OverShoot, Physics[i].Instances[j].AbleHide, Color.White);
                            // TilesX is copied from CountX and NoOffscreen is set. Unlike the
                            // first pass, this pass leaves UpdateAble as the constructor set it,
                            // even for objects that a trigger names.
                            po.Animation.TilesX = Physics[i].CountX;
                            po.NoOffscreen = true;
                            po.StartFrame = Physics[i].Instances[j].StartFrame;
                            po.CurrentFrame = Physics[i].Instances[j].StartFrame;
                            po.EndFrame = Physics[i].Instances[j].EndFrame;
                            po.SetFrameRate(30);
                            po.PlayMode = (AnimPlayMode)Physics[i].Instances[j].PlayMode;

                            //Update Trigger
                            for (int k = 0; k < Trigger.Triggers.Count; k++)
                                for (int l = 0; l < Trigger.Triggers[k].InstHelper.Count; l++)
                                    if (Trigger.Triggers[k].InstHelper[l].X == i &&
                                        Trigger.Triggers[k].InstHelper[l].Y == j)
                                        Trigger.Triggers[k].StartPhysics[l] = po;

                        }
                    }
            }

            // Elements and born points come last, once all physics objects exist; both work
            // against the same Trigger.Triggers and use the player stored by GetLevelData.
            CreateElements(targetPlayer);
            CreateBornPoints(targetPlayer);
        }

        /// <summary>
        /// Removes the current level's game objects while its loaded data stays: Physics,
        /// GameElements, the tiles and Trigger.OrigTriggers are left in place. Each object is taken
        /// out of Sprite2D.SpriteAll before its own list is replaced with a new empty one, because
        /// replacing the list first would lose the references needed for the removal.
        /// </summary>
        public static void ClearLevel()
        {
            // A physics object may sit in either the back or the front draw list, so Remove is
            // called on both.
            for (int i = 0; i < PhysicObject.Physics.Count; i++)
            {
                //remove PhysicObject from DrawList
                Sprite2D.DrawBackSprites.Remove(PhysicObject.Physics[i]);
                Sprite2D.DrawFrontSprites.Remove(PhysicObject.Physics[i]);
                //remove from All Sprite list
                Sprite2D.SpriteAll.Remove(PhysicObject.Physics[i]);
            }
            PhysicObject.PhysicsAbleH = new List<PhysicObject>();
            PhysicObject.PhysicsOverS = new List<PhysicObject>();
            PhysicObject.Physics = new List<PhysicObject>();

            TrooperEnemy.TrooperEnemies = new List<TrooperEnemy>();
            TrooperBornPoint.AllBornPoint = new List<TrooperBornPoint>();
            KniferEnemy.KniferEnemies = new List<KniferEnemy>();
            KniferBornPoint.KniferBPoints = new List<KniferBornPoint>();

            // Bombers get RemoveBomber before their list is replaced; the trooper and knifer lists
            // above are only replaced.
            for (int i = 0; i < BomberEnemy.BomberEnemies.Count; i++)
                BomberEnemy.BomberEnemies[i].RemoveBomber();
            BomberEnemy.BomberEnemies = new List<BomberEnemy>();

            BornPoint.BornPoints = new List<BornPoint>();

            for (int i = 0; i < Sprite2D.DrawPowerUps.Count; i++)
                Sprite2D.SpriteAll.Remove(Sprite2D.DrawPowerUps[i]);
            Sprite2D.DrawPowerUps = new List<Sprite2D>();

            for (int i = 0; i < Sprite2D.DrawSpriteOver.Count; i++)
                Sprite2D.SpriteAll.Remove(Sprite2D.DrawSpriteOver[i]);
            Sprite2D.DrawSpriteOver = new List<Sprite2D>();

            for (int i = 0; i < Sprite2D.DrawSpriteFront.Count; i++)
                Sprite2D.SpriteAll.Remove(Sprite2D.DrawSpriteFront[i]);
            Sprite2D.DrawSpriteFront = new List<Sprite2D>();

            for (int i = 0; i < Sprite2D.DrawFrontSprites.Count; i++)
                Sprite2D.SpriteAll.Remove(Sprite2D.DrawFrontSprites[i]);
            Sprite2D.DrawFrontSprites = new List<Sprite2D>();

            for (int i = 0; i < Sprite2D.DrawBackSprites.Count; i++)
                Sprite2D.SpriteAll.Remove(Sprite2D.DrawBackSprites[i]);
            Sprite2D.DrawBackSprites = new List<Sprite2D>();

            //Mines are not in trigger
            for (int i = 0; i < Mine.Mines.Count; i++)
                Sprite2D.SpriteAll.Remove(Mine.Mines[i]);
            Mine.Mines = new List<Mine>();

            // Trigger.Triggers is emptied, while the OrigTriggers backup is left for RemoveLevel
            // to clear.
            Trigger.Triggers = new List<Trigger>();
        }

        /// <summary>
        /// Full teardown: runs ClearLevel, drops the trigger backup, and takes each tile, flow,
        /// default flow and physics animation out of Animation2D.Animations before replacing its
        /// list. Physics is replaced last because the loop before it reads each group's Anim.
        /// </summary>
        public static void RemoveLevel()
        {
            ClearLevel();
            Trigger.OrigTriggers.Clear();

            //Remove Animation2D from All in Animations2D
            for (int i = 0; i < BackgroundProcess.Tiles.Count; i++)
                if (BackgroundProcess.Tiles[i] != null)
                    Animation2D.Animations.Remove(BackgroundProcess.Tiles[i]);
            BackgroundProcess.Tiles = new List<Animation2D>();

            for (int i = 0; i < BackgroundProcess.AllFlow.Count; i++)
                Animation2D.Animations.Remove(BackgroundProcess.AllFlow[i].FTexture);
            BackgroundProcess.AllFlow = new List<FlowTile>();
            // The shared FlowTile.TextNormal animation is removed from the registry and the field
            // is set to null.
            Animation2D.Animations.Remove(FlowTile.TextNormal);
            FlowTile.TextNormal = null;

            // Physic removeFromList
            for (int i = 0; i < Physics.Count; i++)
                Animation2D.Animations.Remove(Physics[i].Anim);
            Physics = new List<Physic>();
        }
    }
}
