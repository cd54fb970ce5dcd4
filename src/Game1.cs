/*
 * Runs the game as a state machine on MainGameState: Update handles loading, start and sign-in,
 * profile loading, the menus and the level-end scoring, and Draw picks which screens to render for
 * the same state. During play, Update only starts one background thread running UpdateProcess.
 * That thread reads the latest GameTime, updates the player, enemies, level, sprites and triggers,
 * and builds render lists. It then waits until ScreenPlay.RenderQueue1 is null before publishing
 * the new layers, offsets and queue. StartLevel, RestartLevel and EndGame reset the shared static
 * state that both the thread and the menus rely on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace DalneTix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    internal class Game1 : Game
    {
        // Related handlers

        GraphicsDeviceManager graphics;
        /// <summary>
        /// Created in LoadContent. Every state is drawn between one Begin and one End per frame.
        /// </summary>
        SpriteBatch spriteBatch;

        /// <summary>
        /// Both fonts are passed to HUD.DrawHud each play frame.
        /// </summary>
        public SpriteFont Font;
        public SpriteFont HUDFont;
      
        /// <summary>
        /// Its position is copied into GPlayer.TargetCross on every play pass. The weapon and bomb
        /// icons are placed relative to it.
        /// </summary>
        public Sprite2D targetCross;
        public Sprite2D targetWeapon;
        public Sprite2D targetBomb;
        public Player GPlayer;

        /// <summary>
        /// GetInputs moves this into lastGamePad before reading the pad again, so the previous
        /// frame's state stays available for comparison.
        /// </summary>
        public GamePadState currentGamePad;
        public GamePadState lastGamePad;

        /// <summary>
        /// Reset to 0 when a level ends, restarts or the game returns to the level screen.
        /// </summary>
        public int AnimRect = 0;
        public GameState LastGameState;

        /// <summary>
        /// A new thread is created each time play begins, because the Escape and Summary states
        /// clear startUpdate.
        /// </summary>
        private Thread updateThread; 
        private Thread slaveThread; 
        /// <summary>
        /// False means no update thread is running for the current play session; the PlayScreen
        /// case sets it when it starts one.
        /// </summary>
        private bool startUpdate = false;
        /// <summary>
        /// The GameTime of the last Update call. The update thread reads it instead of getting its
        /// own.
        /// </summary>
        private GameTime mainGameTime;
        /// <summary>
        /// Set true by the thread at start. It is cleared on escape or level end so the loop
        /// finishes after the current pass.
        /// </summary>
        private bool runThread = false;

        // signIn, options, saveData
        public static int controllIndex = 1;

        /// <summary>
        /// Overwritten with Load_Screen in BeginRun before the first Update.
        /// </summary>
        public GameState MainGameState = GameState.PlayScreen;
        /// <summary>
        /// The controller whose Start press began the game. Sign-in lookup and input reading both
        /// use it.
        /// </summary>
        public static PlayerIndex ControllingPlayer;
        public static SignedInGamer PlayGamer;
        public static bool StartFlag = false;
        public static bool StartSignIn = false;
        public string PlayerName = "";
        public bool OkLevel = false;
        /// <summary>
        /// Three counters, with index 2 the fastest. TimerUpdate rolls each one over at 60 into the
        /// next lower index.
        /// </summary>
        public int[] GTimer = new int[3];

        // performance
        private bool startSlave1 = true;
        private bool startSlave2 = true;
        
        /*===================================================================
        * 
        *                        CONSTRUCTOR
        * 
        *==================================================================*/
        public Game1()
        {
            // The graphics manager is created here so the device exists by the time Initialize
            // runs.
            graphics = new GraphicsDeviceManager(this);

            Content.RootDirectory = "Content";

        // Signin component
            Components.Add(new GamerServicesComponent(this));
        }


        /*===================================================================
        * 
        *                        INITIALIZE SERVICES
        * 
        *==================================================================*/
        protected override void Initialize()
        {
            // Starts and loads configurations and files
            Config.Initialize();         

            // Sprite and background helpers get the content manager and device as statics so they
            // can load and draw textures themselves.
            Animation2D.Content = base.Content;
            Animation2D.Device = base.GraphicsDevice;
            BackgroundProcess.Device = base.GraphicsDevice;

            // Xbox360
            graphics.PreferredBackBufferWidth = Config.MainScreen_Width;
            // The back buffer takes Config's screen size. ApplyChanges commits the size before
            // base.Initialize goes on to LoadContent.
            graphics.PreferredBackBufferHeight = Config.MainScreen_Height;
            graphics.ApplyChanges();

            base.Initialize();
        }


        /*===================================================================
        * 
        *                   LOAD CONTENT  
        * 
        *==================================================================*/
        protected override void LoadContent()
        {
            // Config textures and fonts are loaded before the targets and player are built,
            // because those sprites take Config animations.
            spriteBatch = new SpriteBatch(base.GraphicsDevice);        

            // Load config images
            Config.White_1x1.LoadTexture2D("", true);
            // Only this and White_1x1 are loaded here. Other content comes from the load screen's
            // thread.
            Config.Win_Begn_Title.LoadTexture2D("", true); 
            //load sounds
            GameSounds.LoadSounds(this);

            Font = Content.Load<SpriteFont>("Kootenay");
            HUDFont = Content.Load<SpriteFont>("Verdana");

            // Load files and create targets           
            targetCross = new Sprite2D(Config.TargetCross_anim, Config.Player_anim_layer, Config.Player_Start_Position + new Vector2(10, 10), Vector2.Zero, 0, 0, 100, Color.White);
            targetWeapon = new Sprite2D(Config.TargetWeapon_anim, Config.Player_anim_layer, Config.Player_Start_Position + new Vector2(10, 10), Vector2.Zero, 0, 0, 100, Color.White);
            targetBomb = new Sprite2D(Config.TargetBomb_anim, Config.Player_anim_layer, Config.Player_Start_Position + new Vector2(10, 10), Vector2.Zero, 0, 0, 100, Color.White);

            // remove from draw
            targetCross.NoOffscreen = true;
            targetCross.IsOffsetting = false;
            // Removing the cross from the front sprite list means its only drawing is the explicit
            // one in Draw, so it is never drawn twice.
            Sprite2D.DrawFrontSprites.Remove(targetCross);


            // create player 
            GPlayer = new Player(Config.White_1x1, 0, Config.Player_Start_Position, Vector2.Zero, 0,Config.Player_Speed_Walk, Config.Player_Health_Start, Color.White);
            GPlayer.NoOffscreen = true;
            GPlayer.IsOffsetting = false;
        }

        protected override void UnloadContent()
        {
        }

        /*===================================================================
        * 
        *             MAIN GAME METHODS
        * 
        *==================================================================*/
        protected override void BeginRun()
        {
            // Sets the first state just before the loop runs, so the initial value of
            // MainGameState is never updated or drawn.
            MainGameState = GameState.Load_Screen;
            base.BeginRun();
        }

        protected override void Update(GameTime gameTime)
        {
            // Each case runs once per frame. States change only by assigning MainGameState, which
            // takes effect on the next frame.
            switch (MainGameState)
            {
                case GameState.Load_Screen:
                    ScreenLoad.Update();
                    // Joining the loader thread before leaving guarantees it has finished before
                    // Press_Start reads what it loaded.
                    if (ScreenLoad.IsEndLoading2) 
                    {
                        ScreenLoad.LoadThread.Join();
                        MainGameState = GameState.Press_Start;                         
                    }
                    break;

                // Wait Press Start button
                case GameState.Press_Start:
                    ScreenLevel.IsTrialMode = Guide.IsTrialMode;

                    // Checks controllers One to Four in order. The first one with Start pressed
                    // becomes ControllingPlayer.
                    for (int i = (int )PlayerIndex.One; i <= (int)PlayerIndex.Four; i++)
                    {
                        if (GamePad.GetState((PlayerIndex )i).Buttons.Start == ButtonState.Pressed)
                        {
                            ControllingPlayer = (PlayerIndex)i;
                            StartFlag = true;
                            break;
                        }
                    }

                    // Get sign information
                    if (StartFlag) 
                    {
                        // PlayGamer ends up as the signed-in gamer on the controlling pad, or
                        // null, which sends the game to SignIn.
                        PlayGamer = null;
                        for (int i = 0; i < Gamer.SignedInGamers.Count; i++ )
                            if (Gamer.SignedInGamers[i].PlayerIndex == ControllingPlayer)
                                PlayGamer = Gamer.SignedInGamers[i];

                        if (PlayGamer == null) MainGameState = GameState.SignIn;
                        else
                        {
                            if (!ScreenLevel.IsTrialMode)
                            {
                                MainGameState = GameState.IOPorcess;
                                // LoadFile is raised before loading starts. The IOPorcess state
                                // polls it and moves on only when it turns false again.
                                ManageXMLdata.LoadFile = true; // for Pc
                                ManageXMLdata.LoadProfileData(this);
                            }
                            else 
                            {                             
                                MainGameState = GameState.LevelScreen;
                                // VolSound is treated as a percentage: 80 gives a media volume of
                                // 0.8.
                                MediaPlayer.Volume = GameSounds.VolSound / 100f;
                                GameSounds.Play_MainSound(this, "_Sounds\\main_01");
                            }
                        }
                    }

                    break;

                // Wait Load data file
                case GameState.IOPorcess:
                    if (!ManageXMLdata.LoadFile) 
                    {
                        MainGameState = GameState.LevelScreen;
                        MediaPlayer.Volume = GameSounds.VolSound / 100f;
                        GameSounds.Play_MainSound(this, "_Sounds\\main_01");
                    }
                    break;


                case GameState.SignIn:
                    // On the first pass the guide is opened once. When it has closed again, the
                    // state returns to Press_Start with both flags cleared so the controller scan
                    // runs again.
                    if (!StartSignIn && !Guide.IsVisible)
                    {
                        // Signin to select gamer
                        Guide.ShowSignIn(1, false);
                        StartSignIn = true;
                    }
                    else if (!Guide.IsVisible)
                        {
                            MainGameState = GameState.Press_Start;
                            StartFlag = false;
                            StartSignIn = false;
                        }         
                        
                    break;

                // Level selection screen
                case GameState.LevelScreen:
                    ScreenLevel.IsTrialMode = Guide.IsTrialMode;
                    // Menu input is ignored while a level loads, so a second load cannot be
                    // started.
                    if (!Level.IsLevelLoading)
                        ScreenLevel.Input(this);

                    // Animations
                    for (int i = 0; i < Config.Win_Begin_Text_Counter.Length; i++)
                    {
                        if (Config.Win_Begin_Text_Counter[i] > 0)
                        {
                            Config.Win_Begin_Text_Counter[i]++;
                            if (Config.Win_Begin_Text_Counter[i] > Config.Win_Anim_Offset.Length - 1)
                                Config.Win_Begin_Text_Counter[i] = 0;
                        }
                    }

                    for (int i = 0; i < Config.Win_Begin_Text_Click_Counter.Length; i++)
                    {
                        if (Config.Win_Begin_Text_Click_Counter[i] > 0)
                        {
                            Config.Win_Begin_Text_Click_Counter[i]++;
                            if (Config.Win_Begin_Text_Click_Counter[i] > Config.Win_Click_Offset.Length - 1)
                                Config.Win_Begin_Text_Click_Counter[i] = 0;
                        }
                    }

                    // Yes/No and options counters advance only while those windows are open.
                    if (ScreenYesNo.IsYesNo)
                    {
                        for (int i = 0; i < Config.Win_YesNo_Counter.Length; i++)
                        {
                            if (Config.Win_YesNo_Counter[i] > 0)
                            {
                                Config.Win_YesNo_Counter[i]++;
                                if (Config.Win_YesNo_Counter[i] > Config.Win_Anim_Offset.Length - 1)
                                    Config.Win_YesNo_Counter[i] = 0;
                            }
                        }
                    }

                    if (ScreenOptions.IsOptions)
                    {
                        for (int i = 0; i < Config.Win_Options_Text_Counter.Length; i++)
                        {
                            if (Config.Win_Options_Text_Counter[i] > 0)
                            {
                                Config.Win_Options_Text_Counter[i]++;
                                if (Config.Win_Options_Text_Counter[i] > Config.Win_Anim_Offset.Length - 1)
                                    Config.Win_Options_Text_Counter[i] = 0;
                            }
                        }
                    }

                    // Starts level when loading has finished
                    if (Level.LevelLoaded) 
                    {
                        Level.LoadThread.Join();
                        StartLevel();

                        GameSounds.Play_MainSound(this, "_Sounds\\main_02");
                    }
                    break;

                case GameState.LevelSelect:
                    ScreenLevel.LevelSelect(this);

                    // The click animation keeps running on the level select screen, using the same
                    // rule as the level screen.
                    for (int i = 0; i < Config.Win_Begin_Text_Click_Counter.Length; i++)
                    {
                        if (Config.Win_Begin_Text_Click_Counter[i] > 0)
                        {
                            Config.Win_Begin_Text_Click_Counter[i]++;
                            if (Config.Win_Begin_Text_Click_Counter[i] > Config.Win_Click_Offset.Length - 1)
                                Config.Win_Begin_Text_Click_Counter[i] = 0;
                        }
                    }
                    break;

                case GameState.Credits:
                    ScreenCredits.Input(this);
                    break;

                // Starts and controlls play
                case GameState.PlayScreen:
                    // Refreshed every frame so the running thread always updates with the newest
                    // GameTime.
                    mainGameTime = gameTime;

                    // Only one update thread is started per play session. Later frames in
                    // PlayScreen only refresh mainGameTime.
                    if (!startUpdate) // Controlls Update Thread
                    {
                        updateThread = new Thread(new ThreadStart(UpdateProcess));
                        // As a background thread it does not keep the process alive when the game
                        // exits.
                        updateThread.IsBackground = true;
                        startUpdate = true;

                        updateThread.Start();
                    }
                    
                    break;

                case GameState.EscapeScreen:
                    // Clearing startUpdate makes a return to PlayScreen start a fresh thread.
                    // Controller One's vibration is stopped while the menu is shown.
                    startUpdate = false;
                    ScreenPlay.Counter = 4;
                    GamePad.SetVibration(PlayerIndex.One, 0, 0);
                    ScreenEscape.Input(this);

                    for (int i = 0; i < Config.Win_Esc_Text_Counter.Length; i++)
                    {
                        if (Config.Win_Esc_Text_Counter[i] > 0)
                        {
                            Config.Win_Esc_Text_Counter[i]++;
                            if (Config.Win_Esc_Text_Counter[i] > Config.Win_Anim_Offset.Length - 1)
                                Config.Win_Esc_Text_Counter[i] = 0;
                        }
                    }

                    if (ScreenYesNo.IsYesNo)
                    {
                        for (int i = 0; i < Config.Win_YesNo_Counter.Length; i++)
                        {
                            if (Config.Win_YesNo_Counter[i] > 0)
                            {
                                Config.Win_YesNo_Counter[i]++;
                                if (Config.Win_YesNo_Counter[i] > Config.Win_Anim_Offset.Length - 1)
                                    Config.Win_YesNo_Counter[i] = 0;
                            }
                        }
                    }

                    if (ScreenOptions.IsOptions)
                    {
                        for (int i = 0; i < Config.Win_Options_Text_Counter.Length; i++)
                        {
                            if (Config.Win_Options_Text_Counter[i] > 0)
                            {
                                Config.Win_Options_Text_Counter[i]++;
                                if (Config.Win_Options_Text_Counter[i] > Config.Win_Anim_Offset.Length - 1)
                                    Config.Win_Options_Text_Counter[i] = 0;
                            }
                        }
                    }
                    break;

                case GameState.Summary:
                    // Same reset as the escape menu: no update thread is restarted, and rumble is
                    // switched off while the summary is shown.
                    startUpdate = false;
                    ScreenPlay.Counter = 4;
                    GamePad.SetVibration(PlayerIndex.One, 0, 0);

                    for (int i = 0; i < Config.Win_Summary_Text_Counter.Length; i++)
                    {
                        if (Config.Win_Summary_Text_Counter[i] > 0)
                        {
                            Config.Win_Summary_Text_Counter[i]++;
                            if (Config.Win_Summary_Text_Counter[i] > Config.Win_Anim_Offset.Length - 1)
                                Config.Win_Summary_Text_Counter[i] = 0;
                        }
                    }
                    ScreenSummary.Input(this);
                    break;
            }

        // Level completed
            if (Level.EndLevel) 
            {
            // Arranques of level completed  
                Level.EndLevel = false;
                MainGameState = GameState.Summary;
                OkLevel = true;
                AnimRect = 0;

                // calculates level points
                Profile.AddPoints(CompLevelPoints());
                Profile.CheckLevelPoint(ScreenLevel.LevelIndex);
                
                // save User data
                if (!ScreenLevel.IsTrialMode) ManageXMLdata.SaveProfileData(this);
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared to black every frame before any state draws.
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            switch (MainGameState)
            {
                // Initial load screen
                case GameState.Load_Screen:
                case GameState.Press_Start:
                case GameState.SignIn:
                case GameState.IOPorcess:
                    ScreenTitle.Draw(spriteBatch);
                    ScreenLoad.Draw(spriteBatch, this);

                    if (MainGameState == GameState.Press_Start) 
                    spriteBatch.Draw(Config.Press_Start.Texture, new Vector2(Config.MainScreen_Width/2 - Config.Press_Start.Texture.Width/2, 550), 
                            Color.White);
                    break;

                // level selection screen
                case GameState.LevelScreen:
                case GameState.LevelSelect:
                case GameState.Credits:
                    // clears queue render
                    ScreenPlay.RenderQueue1 = null;
                    ScreenPlay.RenderQueue2 = null;

                    ScreenTitle.Draw(spriteBatch);
                    ScreenLevel.Draw(spriteBatch, this);
 
        // Windows messages
                    if (ScreenYesNo.IsYesNo)
                        ScreenYesNo.Draw(spriteBatch);
                    else
                    {
                        if (ScreenOptions.IsOptions)
                            ScreenOptions.Draw(spriteBatch, this);
                        else
                        {
                            if (ScreenCredits.IsCredits)
                                ScreenCredits.Draw(spriteBatch);
                        }

                    }

                    break;

                // playing
                case GameState.PlayScreen: 
                case GameState.EscapeScreen: 
                case GameState.Summary:
                    // Controls water animations and other tiles
                    BackgroundProcess.UpdateFlowTiles();

                    // draw render queue
                    ScreenPlay.DrawRenderQueue(spriteBatch, MainGameState);

                    // Windows messages
                    if (MainGameState == GameState.EscapeScreen)
                    // Check if window options is actived                        
                    {
                        ScreenEscape.Draw(spriteBatch, this);
                        if (ScreenYesNo.IsYesNo)
                            ScreenYesNo.Draw(spriteBatch);
                        else
                            if (ScreenOptions.IsOptions)
                                ScreenOptions.Draw(spriteBatch, this);
                    }
                    else
                        if (MainGameState == GameState.Summary)
                            ScreenSummary.Draw(spriteBatch, this, GPlayer);
                       
                //  Draw HUD
                    HUD.DrawHud(spriteBatch, Font, HUDFont, GPlayer, GTimer);

                // Draws targets only while the level is being played
                    if ((GPlayer.BodyMode != PlayerBodyMode.Die) && (GPlayer.IsControllPlayer))
                    if (MainGameState != GameState.EscapeScreen && MainGameState != GameState.Summary)
                    {
                         // draw target player                   
                         spriteBatch.Draw(
                                targetCross.Animation.Texture,
                                targetCross.Position,
                                targetCross.FrameBounds(0),
                                targetCross.Color,
                                0,
                               targetCross.Animation.Origin,
                               targetCross.Scale, SpriteEffects.None, 0);

                         // The weapon icon sits at the cross's top-left corner. Its source row is
                         // CurrentWeapon times the tile height, so weapon 2 with 16-pixel tiles
                         // reads from y = 32.
                         spriteBatch.Draw(
                               targetWeapon.Animation.Texture,
                               targetCross.Position + new Vector2(-targetCross.Animation.TileWidth / 2, -targetCross.Animation.TileHeight / 2),
                               new Rectangle(0, GPlayer.PlayerWeapon.CurrentWeapon * targetWeapon.Animation.TileHeight, targetWeapon.Animation.TileWidth, targetWeapon.Animation.TileHeight),
                               Color.White);

                         // The bomb icon's right edge lines up with the cross's right edge: x is
                         // half the cross width minus the bomb width. Its row is chosen by
                         // CurrentBomb.
                         spriteBatch.Draw(
                              targetBomb.Animation.Texture,
                              targetCross.Position + new Vector2(targetCross.Animation.TileWidth / 2 - targetBomb.Animation.TileWidth, -targetCross.Animation.TileHeight / 2),
                              new Rectangle(0, GPlayer.PlayerWeapon.CurrentBomb * targetBomb.Animation.TileHeight, targetBomb.Animation.TileWidth, targetBomb.Animation.TileHeight),
                              Color.White);
                     
                    }
                    break;
            }

            spriteBatch.End();
            base.Draw(gameTime);      
        }

        // INPUTS CONTROLLS
        public void GetInputs(bool isModPos)
        {
            // The old state is kept before reading the new one, so both hold consecutive frames.
            lastGamePad = currentGamePad;
            currentGamePad = GamePad.GetState(ControllingPlayer);
            
            // A pad that disconnects during play sends the game to the escape menu, which also
            // ends the update loop.
            if (!currentGamePad.IsConnected && MainGameState == GameState.PlayScreen) 
            {
                MainGameState = GameState.EscapeScreen;
                GameSounds.Play_MenuOK();
            }
        }

        /*===================================================================
        * 
        *               THREAD UPDATE CONTROLS 
        *               Level play 
        *==================================================================*/
        public void UpdateProcess()
        {
            // Pins the update thread to hardware thread 3, so it runs apart from the main thread's
            // Update and Draw.
            Thread th = Thread.CurrentThread;
            th.SetProcessorAffinity(new int[] { 3 });
          
            runThread = true;
            do
            {
/*------------------------- 
                Update all
---------------------------*/
                GPlayer.LastMainMode = GPlayer.MainMode;
                GPlayer.PlayerWeapon.LastCurrentWeapon = GPlayer.PlayerWeapon.CurrentWeapon;
                
                // The escape check right after this call sees any state change made during input.
                ScreenPlay.Input(this, GPlayer);

                // Escape ends the loop after this pass; the pass no longer waits for Draw to take
                // its frame, since only the play screen's Draw takes it.
                if (MainGameState == GameState.EscapeScreen) runThread = false;            

        // Targetting
                GPlayer.TargetCross = targetCross.Position;

        // Update entities
                GPlayer.Update(mainGameTime);

                // Walking from the last index keeps the loop valid if an update removes entries at
                // or after the current one.
                for (int i = TrooperEnemy.TrooperEnemies.Count - 1; i >= 0; i--)
                    TrooperEnemy.TrooperEnemies[i].Update(mainGameTime);

                for (int i = KniferEnemy.KniferEnemies.Count - 1; i >= 0; i--)
                    KniferEnemy.KniferEnemies[i].Update(mainGameTime);

                Level.Update(mainGameTime);
                Sprite2D.UpdateAll(mainGameTime);
                Trigger.UpdateAll(mainGameTime);

                // The level-end flag stops the loop after this pass finishes building its frame.
                // Update's own check moves the state to Summary.
                if (Level.EndLevel) runThread = false;

                // verify route and screen position
                GPlayer.SetScreenPosition();
                GPlayer.PlayerState();

/*------------------------- 
                UPDATE TIMER
---------------------------*/
                if (!(GPlayer.BodyMode == PlayerBodyMode.Die)) TimerUpdate();

/*------------------------- 
               RENDER QUEUE
---------------------------*/
                // Background sprites
                List<RenderUnit> tmpRenderLayer01 = RenderUnit.CreateRenderList(Sprite2D.DrawBackSprites);
               
                // Mines
                List<RenderUnit> tmpRenderLayer02 = new List<RenderUnit>();            
                for (int i = 0; i < Mine.Mines.Count; i++)
                    tmpRenderLayer02.Add(new RenderUnit(
                           Mine.Mines[i].Animation.Texture,
                           Mine.Mines[i].Position,
                           Mine.Mines[i].FrameBounds(0),
                           Mine.Mines[i].Animation.Origin,
                           Mine.Mines[i].Rotation,
                           Mine.Mines[i].Scale,
                           Mine.Mines[i].Color,
                           Mine.Mines[i].Visible));      

                List<RenderUnit> tmpQueue1 =  ScreenPlay.ComputeRender();               

                // Updates sprites in front
                List<RenderUnit> tmpRenderLayer04 = RenderUnit.CreateRenderList(Sprite2D.DrawSpriteFront);
                
                // Waits for Draw to take the last frame, only while the play screen is drawn
                int time = 0;
                while (ScreenPlay.RenderQueue1 != null && MainGameState == GameState.PlayScreen) time++;
                Sprite2D.Counter = time;

                // Layers and camera offsets are written before the queue. The non-null queue is
                // what the wait above treats as a frame that has not yet been taken.
                if (ScreenPlay.RenderQueue1 == null)
                {
                    // Updates layers
                    ScreenPlay.RenderLayer01 = tmpRenderLayer01;
                    ScreenPlay.RenderLayer02 = tmpRenderLayer02;
                    ScreenPlay.RenderLayer04 = tmpRenderLayer04;

                    // Updates camera for play
                    RenderUnit.CameraOffset = Player.CameraOffset;
                    RenderUnit.DrawOffset = Sprite2D.Offset;
                    BackgroundProcess.DrawOffset = Sprite2D.Offset;

                    ScreenPlay.CameraOffset1 = Player.CameraOffset;
                    ScreenPlay.DrawOffset1 = Sprite2D.Offset;              

                    // finish render
                    ScreenPlay.RenderQueue1 = tmpQueue1;

                }

            } while (runThread && MainGameState == GameState.PlayScreen);
        }

/*===================================================================
 * 
 *                      FINISHING VARIATIONS
 * 
 *==================================================================*/
        public void RestartLevel()
        {
            // Clearing the queue first discards any frame from the failed attempt before the level
            // is rebuilt.
            ScreenPlay.RenderQueue1 = null;

         // Clear objecs, restor triggers and initialize
            Level.ClearLevel();
            Trigger.RestoreTriggers();
            Level.InitLevel();

            HUD.HUDitems.Clear();
            HUD.HUDPointer = 0;

         // Return to play
            MainGameState = GameState.PlayScreen;
            AnimRect = 0;
            // Timer, kill counts and level points start at zero, as they do in StartLevel.
            for (int i = 0; i < GTimer.Length; i++) GTimer[i] = 0;
            TrooperEnemy.KilledTrooper = 0;
            KniferEnemy.KilledKnifer = 0;
            BomberEnemy.KilledBomber = 0;
            Profile.LevelPoints = 0;

         // Reinit player object
            GPlayer.Lives = 0;
            GPlayer.SetScreenPosition();
            GPlayer.InitPlayer();
        }

        public void StartLevel()
        {        
            // The player is reinitialised and all per-level counters reset before InitLevel builds
            // the objects.
            GPlayer.InitPlayer();
            for (int i = 0; i < GTimer.Length; i++) GTimer[i] = 0;
            TrooperEnemy.KilledTrooper = 0;
            KniferEnemy.KilledKnifer = 0;
            BomberEnemy.KilledBomber = 0;
            Profile.LevelPoints = 0;
            GPlayer.Lives = 0;
            OkLevel = false;
            HUD.HUDitems.Clear();
            HUD.HUDPointer = 0;
            // Clearing LevelLoaded stops the LevelScreen case from starting the level again on the
            // next frame.
            Level.LevelLoaded = false;
            Level.IsLevelLoading = false;

         // Reinit loading
            Level.PicsAll = 0;
            Level.PicsLoaded = 0;
         // Start Level objects initialization       
            Level.InitLevel();
            GPlayer.SetScreenPosition();

        // Inicia juego
            MainGameState = GameState.PlayScreen;
        }


        public void EndGame()
        {
            // Unlike RestartLevel, the level is removed and both trigger lists are emptied, so
            // nothing carries over to another level.
            Level.RemoveLevel();
            GPlayer.InitPlayer();

            Trigger.Triggers.Clear();
            Trigger.OrigTriggers.Clear();

            HUD.HUDitems.Clear();
            HUD.HUDPointer = 0;
            BackgroundProcess.ClearBackGround();

            AnimRect = 0;

            MainGameState = GameState.LevelScreen;
            GameSounds.Play_MainSound(this, "_Sounds\\main_01");

            // Both sets of render layers and queues are nulled, so neither play frame outlives the
            // game.
            ScreenPlay.RenderLayer01 = null;
            ScreenPlay.RenderLayer02 = null;
            ScreenPlay.RenderLayer04 = null;
            ScreenPlay.RenderQueue1 = null;

            ScreenPlay.RenderLayer11 = null;
            ScreenPlay.RenderLayer12 = null;
            ScreenPlay.RenderLayer14 = null;
            ScreenPlay.RenderQueue2 = null;
        }


        public void ExitProgram()
        {         
            Exit();
        }

 /*===================================================================
 * 
 *                   PRIVATE METHODS LIKE UTILITIES
 * 
 *==================================================================*/
        private int CompLevelPoints()
        {
            // The multiplier is 5 minus Lives, at least 1. The time term is 2000 minus 60 times
            // GTimer[0] minus GTimer[1], at least 100. Example: Lives 2 and GTimer 1,30 give 3 ×
            // 1910 = 5730. GTimer[2] does not count.
            int lives = 5 - GPlayer.Lives;
            if (lives < 1) lives = 1;
            int time = (2000 - ((GTimer[0] * 60) + GTimer[1]));
            if (time < 100) time = 100;
            return time * lives;
        }

        private void TimerUpdate()
        {
            // Called once per update pass. Example: 0,59,59 becomes 1,0,0 after one call.
            GTimer[2]++;
            if (GTimer[2] == 60)
            {
                GTimer[2] = 0;
                GTimer[1]++;
                if (GTimer[1] == 60)
                {
                    GTimer[1] = 0;
                    GTimer[0]++;
                }
            }
        }
    }
}
