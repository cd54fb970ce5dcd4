/*
 * Rectangular level triggers that watch the players, HUD items, enemies and a damage value. When
 * one fires, it starts timed animations on attached sprites, hands out rewards and can end the
 * level. Triggers holds the live set, and UpdateAll calls Update on each. Update does one-time
 * setup, finds the living players inside the rectangle, then runs the branch for TrigType. Firing
 * sets startTrig; from then on trigdelayCounter1 counts frames, and CheckAnims starts each
 * attached animation when its Delay equals that count, then calls CreatePowerUp once no attached
 * sprite is left. BackUpTriggers and RestoreTriggers copy the trigger definitions to OrigTriggers
 * and back as fresh, unfired triggers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace DalneTix
{
    class Trigger
    {

        /// <summary>
        /// Top-left corner of the trigger rectangle; Width and Height extend it right and down, and
        /// every containment test includes the edges.
        /// </summary>
        public Vector2 Position;
        /// <summary>
        /// InitTrigger puts Position back to this value.
        /// </summary>
        public Vector2 OrigPos;
        public float Height, Width;
        /// <summary>
        /// A Config.Trigger_Type value that picks Update's branch. Values below Trigger_Type.Bomber
        /// make the trigger take itself out of Triggers once it has finished.
        /// </summary>
        public int TrigType;
        /// <summary>
        /// Passed to GameSounds.Play_Trigger_Sound when the trigger takes itself out of Triggers.
        /// </summary>
        public int TrigSound;
        /// <summary>
        /// A Config.GameKey_Types value that picks the reward CreatePowerUp gives; a value with no
        /// matching case gives nothing.
        /// </summary>
        public int OutKeyMoment;

        /// <summary>
        /// For Bomber types, a non-zero MovePoint takes control from every player on firing and
        /// sends them here. Vector2.Zero means no move.
        /// </summary>
        public Vector2 MovePoint;
        /// <summary>
        /// Copied to every player's WaitAfterMove along with the move.
        /// </summary>
        public int WaitAfterMove;

        /// <summary>
        /// InstHelper, CondHelper and BornPHelper hold the definition data that BackUpTriggers and
        /// RestoreTriggers copy. Each InstHelper entry gets a null StartPhysics slot and each
        /// CondHelper entry a null Conditions slot.
        /// </summary>
        public List<Point> InstHelper = new List<Point>();
        public List<int> CondHelper = new List<int>(); //condition of triggers
        public List<int> BornPHelper = new List<int>();

        /// <summary>
        /// Born points tied to this trigger. HiddenBornPoint and Bomber types switch them on when
        /// firing, InfundirectAttack removes them, and Bomber types end the level only once every
        /// entry is null.
        /// </summary>
        public List<BornPoint> TrigBPoints = new List<BornPoint>();

        /// <summary>
        /// StartPhysics and StartControlls are parallel lists: entry i of StartControlls holds the
        /// type, frames, play mode and Delay for sprite i. CheckAnims removes both entries of a
        /// pair together, which keeps the indexes lined up.
        /// </summary>
        public List<Sprite2D> StartPhysics = new List<Sprite2D>();
        public List<AnimPlayCtrl> StartControlls = new List<AnimPlayCtrl>();

        /// <summary>
        /// CheckCondition treats each non-null entry as an unmet condition, so an Exit trigger
        /// opens only once all entries are null.
        /// </summary>
        public List<Sprite2D> Conditions = new List<Sprite2D>();

        

        /// <summary>
        /// Snapshot of the attached sprites' frames and play modes, taken on the first Update. It
        /// is used to reset physics sprites while no player stands in a CollectableItem or Bomber
        /// trigger.
        /// </summary>
        public List<AnimPlayCtrl> OrigControlls = new List<AnimPlayCtrl>();

        /// <summary>
        /// Its meaning depends on TrigType. For BronzeAccu, 0 moves the first player's OrigPosition
        /// here. For InfundirectAttack it is health that MakeDamage lowers. For CollectableItem and
        /// Bomber types it is the required HUD item value, and Bomber types may use
        /// GameKey_Types.AllEnemiesDead instead.
        /// </summary>
        public int State;

        //------
        public static List<Trigger> Triggers = new List<Trigger>();
        /// <summary>
        /// Definitions saved by BackUpTriggers and read back by RestoreTriggers.
        /// </summary>
        public static List<Trigger> OrigTriggers = new List<Trigger>();
        /// <summary>
        /// Living players whose centre lies in the rectangle, rebuilt on every Update.
        /// </summary>
        private List<Player> contPlayers;

        /// <summary>
        /// inTrigger holds only on frames with a player inside. firstInTrigger latches once any
        /// player has entered. startTrig marks that the trigger has fired. startAnim blocks a
        /// second firing and, for Bomber types, marks that the reward was given. Only InitTrigger
        /// clears them.
        /// </summary>
        private bool inTrigger = false, firstInTrigger = false, startTrig = false, startAnim = false;
        /// <summary>
        /// Stays set until the first Update has run its one-time setup.
        /// </summary>
        private bool firstStart = true;
        /// <summary>
        /// Frames since firing, compared with each control's Delay.
        /// </summary>
        private int trigdelayCounter1 = 0;

        public string OutText;

        //-
        private int oldState;
        /// <summary>
        /// Health bar used only by InfundirectAttack triggers; it is built on the first Update and
        /// dropped when the trigger fires.
        /// </summary>
        private Sprite2D lifeBar, lifeBarBack;

        /// <summary>
        /// oldState keeps the starting State as the full value for the life bar; InitTrigger then
        /// sets Position from OrigPos and clears the run state.
        /// </summary>
        public Trigger(Vector2 pos, int typ, float wd, float ht, int tSound, int okey, int st)
        {
            OrigPos = pos; 
            Position = pos;
            TrigType = typ;
            Width = wd;
            Height = ht;
            TrigSound = tSound;
            OutKeyMoment = okey;            
            State = st;
            OutText = "";

            oldState = State;

            InitTrigger();
        }

        public void Update(GameTime gameTime)
        {
            // The one-time setup reads StartPhysics as it stands on the first Update.
            // OrigControlls takes type and delay from StartControlls at the same index, so
            // StartControlls needs at least as many entries as StartPhysics.
            if (firstStart)
            {
                for (int i = 0; i < StartPhysics.Count; i++)
                    OrigControlls.Add(new AnimPlayCtrl(StartControlls[i].Type, StartPhysics[i].StartFrame, StartPhysics[i].EndFrame, StartPhysics[i].PlayMode, StartControlls[i].Delay));

                if (TrigType == (int)Config.Trigger_Type.InfundirectAttack)
                {
                    // Both bars sit near the rectangle's horizontal centre, Height / 8 above its
                    // vertical centre. The red bar's origin is set to (2, 1), and MakeDamage
                    // shrinks it through scale and position.
                    lifeBarBack= new Sprite2D(Config.White_2x2, 0, Position + new Vector2((int)(Width / 2) + 1, (int)(Height / 2) - (int)(Height / 8)), Vector2.Zero, 0, 0, 1, Color.White);
                    lifeBarBack.Scale = new Vector2(Config.Trigger_LifeBar_Width + 1, 3);
                    Sprite2D.DrawSpriteFront.Add(lifeBarBack);

                    lifeBar = new Sprite2D(Config.White_2x2, 0, Position + new Vector2((int)(Width / 2), (int)(Height / 2) - (int)(Height / 8)), Vector2.Zero, 0, 0, 1, Color.Red);
                    lifeBar.Scale = new Vector2(Config.Trigger_LifeBar_Width, 2);
                    lifeBar.Animation.Origin = new Vector2(2, 1);
                    Sprite2D.DrawSpriteFront.Add(lifeBar);
                }

                firstStart = false;                
            }

            contPlayers = isContainPlayer();
            if(contPlayers.Count > 0) //any player is in trigger
            {
                inTrigger = true;
                firstInTrigger = true;
            }
            else
                inTrigger = false;
            
            switch (TrigType)
            {
                case (int)Config.Trigger_Type.Exit:
                    // An Exit trigger fires once, when a player is inside and all Conditions are
                    // null. Only AnimCtrl entries are started, and CheckAnims runs on every frame,
                    // before firing as well.
                    if (inTrigger && CheckCondition() && !startAnim)
                    {
                        //start physics & controlls
                        for (int i = 0; i < StartControlls.Count; i++)
                            if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.AnimCtrl)
                                StartControlls[i].IsStarted = true;

                        startAnim = true;
                        startTrig = true;
                    }
                    CheckAnims();
                    break;

                case (int)Config.Trigger_Type.BronzeAccu:        
                    // There is no startTrig guard: once any player has entered, this block repeats
                    // on every frame. trigdelayCounter1 starts counting from the first entry.
                    if (firstInTrigger)
                    {
                        // With State 0, the first player's OrigPosition becomes the rectangle's
                        // centre; other State values skip this.
                        if (State == 0)
                            Player.Players[0].OrigPosition = new Vector2(Position.X + (Width / 2), Position.Y + (Height / 2));

                        for (int i = 0; i < StartControlls.Count; i++)                        
                            if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.AnimCtrl)
                                StartControlls[i].IsStarted = true;

                        startTrig = true;
                    }
                    CheckAnims();
                    break;

                case (int)Config.Trigger_Type.InfundirectAttack:
                    // Fires with no player needed once MakeDamage has taken State to zero or
                    // below. For example, mine blasts of 161 against a State of 400 leave 239, 78,
                    // then -83, and the third blast fires it.
                    if (!startAnim && State <= 0)
                    {
                        //start physics & controlls
                        for (int i = 0; i < StartControlls.Count; i++)
                            if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.AnimCtrl)
                                StartControlls[i].IsStarted = true;
                        //kill all blacknium born points
                        RemoveBornPoints();

                        // The life bars come off the draw list and are dropped; MakeDamage skips
                        // its bar work once lifeBar is null.
                        Sprite2D.DrawSpriteFront.Remove(lifeBar);
                        lifeBar = null;
                        Sprite2D.DrawSpriteFront.Remove(lifeBarBack);
                        lifeBarBack = null;

                        startTrig = true;
                        startAnim = true;

                        // Firing this type is worth 30 points.
                        Profile.AddPoints(30);
                    }
                    CheckAnims();
                    break;

                case (int)Config.Trigger_Type.CollectableItem:
                    if (inTrigger && !startAnim)
                    {
                        // CheckCollect tests whether any HUD item equals State, such as a GameKey
                        // whose Amount matches. On success, anim controls start and physics
                        // sprites are marked Dead. Otherwise each physics sprite replays its
                        // control frames, on every frame the player stays inside without the item.
                        if (CheckCollect(State))
                        {
                            //start physics & controls
                            for (int i = 0; i < StartControlls.Count; i++)
                                if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.AnimCtrl)
                                    StartControlls[i].IsStarted = true;
                                else if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.PhysicCtrl)
                                   StartPhysics[i].Dead = true;

                            startAnim = true;
                            startTrig = true;
                        }
                        else
                        {
                            //reset physics
                            for (int i = 0; i < StartControlls.Count; i++)
                                if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.PhysicCtrl)
                                {
                                    StartPhysics[i].StartAnim(StartControlls[i].StartFrame, StartControlls[i].EndFrame, StartControlls[i].StartFrame, StartControlls[i].PlayMode);
                                }

                        }
                    }
                    else if(!startTrig)
                    {
                        // With no player inside and the trigger not yet fired, physics sprites go
                        // back to the frames and mode saved in OrigControlls. Before firing
                        // nothing has been removed, so the indexes of StartPhysics, StartControlls
                        // and OrigControlls still match.
                        if (OrigControlls.Count > 0)
                        {
                            for (int i = 0; i < StartPhysics.Count; i++)
                                if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.PhysicCtrl)
                                {
                                    StartPhysics[i].StartFrame = OrigControlls[i].StartFrame;
                                    StartPhysics[i].EndFrame = OrigControlls[i].EndFrame;
                                    StartPhysics[i].CurrentFrame = OrigControlls[i].StartFrame;
                                    StartPhysics[i].PlayMode = OrigControlls[i].PlayMode;
                                }
                        }
                    }
                    CheckAnims();
                    break;

                case (int)Config.Trigger_Type.HiddenBornPoint:
                    // HiddenBornPoint fires once, on the first entry, switches its born points on,
                    // and only after that starts calling CheckAnims.
                    if (firstInTrigger && !startTrig)
                    {
                        //update bornpoints
                        for (int i = 0; i < TrigBPoints.Count; i++)
                            TrigBPoints[i].UpdateAble = true;
 
                        //start physics & controlls
                        for (int i = 0; i < StartControlls.Count; i++)
                            if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.AnimCtrl)
                                StartControlls[i].IsStarted = true;
             
                        startTrig = true;
                    }

                    if(startTrig)
                        CheckAnims();
                    break;


                case (int)Config.Trigger_Type.Bomber:
                case (int)Config.Trigger_Type.WalkBomber:
                    // WalkBomber also needs CheckBombers to find no bomber or every bomber dead,
                    // while a Bomber trigger passes that check at once. Both also need State to be
                    // AllEnemiesDead or a value held in the HUD.
                    if (inTrigger && !startTrig)
                    {
                        //if kill all enemy
                        if (CheckBombers() && (State == (int)Config.GameKey_Types.AllEnemiesDead || CheckCollect(State)))
                        {
                            //start physics & controlls
                            for (int i = 0; i < StartControlls.Count; i++)
                                if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.AnimCtrl)
                                    StartControlls[i].IsStarted = true;
                                else if(StartControlls[i].Type == (int)Config.TriggerCtrl_type.PhysicCtrl)
                                    StartPhysics[i].Dead = true;

                            //update born point
                            for (int i = 0; i < TrigBPoints.Count; i++)
                                TrigBPoints[i].UpdateAble = true;

                            //update move point
                            if (MovePoint != Vector2.Zero)
                            {
                                // A non-zero MovePoint hands every player to MoveToEndPosition and
                                // takes their control away, until the level end below gives it
                                // back.
                                for (int i = 0; i < Player.Players.Count; i++)
                                {
                                    Player.Players[i].IsControllPlayer = false;
                                    Player.Players[i].MoveToEndPosition(MovePoint);
                                    Player.Players[i].WaitAfterMove = WaitAfterMove;
                                }
                            }

                            // Firing a Bomber type is worth 50 points.
                            Profile.AddPoints(50);
                            startTrig = true;
                        }
                        else
                        {
                            //reset physics
                            for (int i = 0; i < StartControlls.Count; i++)
                                if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.PhysicCtrl)
                                {
                                    StartPhysics[i].StartAnim(StartControlls[i].StartFrame, StartControlls[i].EndFrame, StartControlls[i].StartFrame, StartControlls[i].PlayMode);
                                }
                        }
                    }
                    else if (!startTrig)
                    {
                        if (OrigControlls.Count > 0)
                        {
                            for (int i = 0; i < StartPhysics.Count; i++)
                                if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.PhysicCtrl)
                                {
                                    StartPhysics[i].StartFrame = OrigControlls[i].StartFrame;
                                    StartPhysics[i].EndFrame = OrigControlls[i].EndFrame;
                                    StartPhysics[i].CurrentFrame = OrigControlls[i].StartFrame;
                                    StartPhysics[i].PlayMode = OrigControlls[i].PlayMode;
                                }
                        }
                    }

                    // After firing, the level ends on the first frame on which every TrigBPoints
                    // entry is null; with no born points attached, that is the firing frame
                    // itself. This block keeps running on later frames and sets EndLevel again.
                    if(startTrig && CheckBornPoints())
                    {
                        //move player
                        if (MovePoint != Vector2.Zero)
                        {
                            for (int i = 0; i < Player.Players.Count; i++)
                            {
                                Player.Players[i].IsControllPlayer = true;
                                Player.Players[i].Visible = true;
                            }
                        }
                       
                        Level.EndLevel = true;
                    }


                    CheckAnims();
                    break;
            } // end of case
            // The count goes up only after the switch, so on the firing frame CheckAnims sees 0. A
            // Delay of 0 starts on the firing frame, and a Delay of d starts d frames later.
            if (startTrig)
                trigdelayCounter1++;

           
               
        }
        //----------------------------
        private void CheckAnims()
        {            
            // Walks backwards so that RemoveAt does not skip the next entry. Delay is matched
            // exactly, so an entry whose delay has already passed when it is started never plays.
            // Only AnimCtrl pairs are removed here, so while any PhysicCtrl pair remains the list
            // cannot empty.
            for(int i = StartPhysics.Count - 1; i >= 0; i--)
            {
                if (StartControlls[i].Type == (int)Config.TriggerCtrl_type.AnimCtrl && StartControlls[i].IsStarted && StartControlls[i].Delay == trigdelayCounter1)
                {
                    // A sprite held in StopAt restarts on the control's frames. Any other sprite
                    // takes the new play mode and is restarted only when the control names a
                    // single frame, start equal to end; otherwise its frame range is kept.
                    if (StartPhysics[i].PlayMode == AnimPlayMode.StopAt)
                        StartPhysics[i].StartAnim(StartControlls[i].StartFrame, StartControlls[i].EndFrame, StartControlls[i].StartFrame, StartControlls[i].PlayMode);
                    else
                    {
                        StartPhysics[i].PlayMode = StartControlls[i].PlayMode;

                        if (StartControlls[i].StartFrame == StartControlls[i].EndFrame)
                        {
                            StartPhysics[i].StartAnim(StartControlls[i].StartFrame, StartControlls[i].EndFrame, StartControlls[i].StartFrame, StartControlls[i].PlayMode);
                        }
                    }

                    // The pair leaves both lists together, so each attached animation is started
                    // at most once per trigger.
                    StartPhysics.RemoveAt(i);
                    StartControlls.RemoveAt(i);

                }

            }

            // Can be true on several frames, for example with an empty StartPhysics. Removed types
            // stop after one call. Bomber types stay in Triggers, so they reward once, after they
            // have fired, and startAnim marks that.
            if (StartPhysics.Count == 0 && (TrigType < (int)Config.Trigger_Type.Bomber || (startTrig && !startAnim)))
            {
                // For types below Bomber this does not wait for startTrig, so such a trigger whose
                // StartPhysics is already empty gives its reward and leaves Triggers on its first
                // Update.
                CreatePowerUp();

                if (TrigType < (int)Config.Trigger_Type.Bomber)
                {
                    // UpdateAll walks backwards, so removing this one skips no other trigger.
                    Triggers.Remove(this);
                    GameSounds.Play_Trigger_Sound(TrigSound);
                }
                else startAnim = true;
            }
        }
        //----------------------------        
        private bool CheckCondition()
        {
            // An empty Conditions list counts as met.
            for (int i = 0; i < Conditions.Count; i++)
                if (Conditions[i] != null)
                    return false;
            return true;
        }
        //----------------------------
        private bool CheckCollect(int collNum)
        {
            // True when any HUD item equals collNum; the item stays in the HUD after a match.
            for (int i = 0; i < HUD.HUDitems.Count; i++)
                if (HUD.HUDitems[i] == collNum)
                    return true;
            return false;

        }
        //----------------------------
        private bool CheckBornPoints()
        {
            // An empty list counts as every born point being gone.
            for (int i = 0; i < TrigBPoints.Count; i++)
                if (TrigBPoints[i] != null)
                    return false;
            return true;
        }

        //----------------------------
        private List<Player> isContainPlayer()
        {
            List<Player> tmp = new List<Player>();
            for (int i = 0; i < Player.Players.Count; i++)
            {
                // Uses the player's centre, Position plus CenterOffset, with inclusive edges; dead
                // players never count.
                if (Player.Players[i].BodyMode != PlayerBodyMode.Die &&
                    (Player.Players[i].Position.X + Player.Players[i].CenterOffset.X) >= Position.X && (Player.Players[i].Position.X + Player.Players[i].CenterOffset.X) <= (Position.X + Width) &&
                    (Player.Players[i].Position.Y + Player.Players[i].CenterOffset.Y) >= Position.Y && (Player.Players[i].Position.Y + Player.Players[i].CenterOffset.Y) <= (Position.Y + Height))
                    tmp.Add(Player.Players[i]);
            }

            return tmp;
        }
        //----------------------------
        public bool IsContainPoint(Vector2 aPoint)
        {
            // The same inclusive bounds as isContainPlayer, applied to any point, such as a mine's
            // position in BlowUpMine.
            if (aPoint.X >= Position.X && aPoint.X <= (Position.X + Width) &&
                aPoint.Y >= Position.Y && aPoint.Y <= (Position.Y + Height))
                return true;
            return false;
        }
        //----------------------------
        private void CreatePowerUp()
        {
            // Called from CheckAnims when the trigger has finished; the case is chosen by
            // OutKeyMoment.
            switch (OutKeyMoment)
            {
                case (int)Config.GameKey_Types.BronzeAccu:
                    // The accumulator pickup spawns at the rectangle centre, with Width / 2 and
                    // Height / 2 truncated to whole units.
                    Sprite2D newAccu = new Collect_Accu(Config.Collect_Accu_anim, Config.Collect_Accu_anim_layer, new Vector2(Position.X + (int)(Width / 2), Position.Y + (int)(Height / 2)), Vector2.Zero,
                        0, 0, 1, Color.White, Config.Collect_Accu_Amount);
                    Sprite2D.DrawPowerUps.Add(newAccu);
                    break;

                case (int)Config.GameKey_Types.BronzeKey_1:
                    bool finded = false;
                    int findIndex = 0;

                    // Looks for the first HUD item from 120 to 124 inclusive. A found item is
                    // raised by one up to 124, so 121 becomes 122 and 124 stays 124. If none is
                    // found, BronzeKey_1 is inserted at the front. HUDPointer and the 40 points
                    // follow either way.
                    for (int i = 0; i < HUD.HUDitems.Count; i++)
                    {
                        if (HUD.HUDitems[i] > 119 && HUD.HUDitems[i] < 125)
                        {
                            finded = true;
                            findIndex = i;
                            break;
                        }
                    }

                    if (finded)
                    {
                        if (HUD.HUDitems[findIndex] < 124)
                            HUD.HUDitems[findIndex]++;
                    }
                    else
                        HUD.HUDitems.Insert(0, (int)Config.GameKey_Types.BronzeKey_1);

                    HUD.HUDPointer = 0;

                    Profile.AddPoints(40);
                    break;

                case (int)Config.GameKey_Types.SilverKey:
                    // finded2 stays true only when no SilverKey is held, so a second silver key is
                    // neither added nor scored. GoldenKey below works the same way with find.
                    bool finded2 = true;
                    for (int i = 0; i < HUD.HUDitems.Count; i++)
                    {
                        if (HUD.HUDitems[i] == (int)Config.GameKey_Types.SilverKey)
                        {
                            finded2 = false;
                            break;
                        }
                    }

                    if (finded2)
                    {
                        HUD.HUDitems.Insert(0, (int)Config.GameKey_Types.SilverKey);
                        HUD.HUDPointer = 0;
                        Profile.AddPoints(40);
                    }
                    break;

                case (int)Config.GameKey_Types.GoldenKey:
                    bool find = true;
                    for (int i = 0; i < HUD.HUDitems.Count; i++)
                    {
                        if (HUD.HUDitems[i] == (int)Config.GameKey_Types.GoldenKey)
                        {
                            find = false;
                            break;
                        }
                    }

                    if (find)
                    {
                        HUD.HUDitems.Insert(0, (int)Config.GameKey_Types.GoldenKey);
                        HUD.HUDPointer = 0;
                        Profile.AddPoints(40);
                    }
                    break;
            }
        }
        //----------------------------
        public static void UpdateAll(GameTime gameTime)
        {
            for (int i = Triggers.Count - 1; i >= 0; i--)
                Triggers[i].Update(gameTime);
        }
        //----------------------------
        public void InitTrigger()
        {
            // Resets position, run flags and the delay count, but not State, firstStart, the
            // attached lists or the life bars, so the one-time setup does not run again.
            Position = OrigPos;

            inTrigger = false;
            firstInTrigger = false;
            startTrig = false;
            startAnim = false;
            trigdelayCounter1 = 0;
        }
        //----------------------------
        public static void BackUpTriggers()
        {
            // Each trigger is rebuilt through the constructor, so the copy starts unfired. Helper
            // lists go into new lists and each AnimPlayCtrl is built anew, so the backup shares no
            // list or control object with the live trigger. Conditions and StartPhysics get one
            // null placeholder per helper entry.
            OrigTriggers.Clear();
            Trigger newTrigger;

            for (int i = 0; i < Triggers.Count; i++)
            {
                newTrigger = new Trigger(Triggers[i].Position, Triggers[i].TrigType, Triggers[i].Width, Triggers[i].Height, Triggers[i].TrigSound,
                    Triggers[i].OutKeyMoment, Triggers[i].State);
                OrigTriggers.Add(newTrigger);

                for (int j = 0; j < Triggers[i].CondHelper.Count; j++)
                {
                    newTrigger.CondHelper.Add(Triggers[i].CondHelper[j]);
                    newTrigger.Conditions.Add(null);
                }

                for (int j = 0; j < Triggers[i].InstHelper.Count; j++)
                {
                    newTrigger.InstHelper.Add(new Point(Triggers[i].InstHelper[j].X, Triggers[i].InstHelper[j].Y));
                    newTrigger.StartPhysics.Add(null);
                }

                for (int j = 0; j < Triggers[i].StartControlls.Count; j++)
                {
                    newTrigger.StartControlls.Add(new AnimPlayCtrl(Triggers[i].StartControlls[j].Type, Triggers[i].StartControlls[j].StartFrame,
                        Triggers[i].StartControlls[j].EndFrame, Triggers[i].StartControlls[j].PlayMode, Triggers[i].StartControlls[j].Delay));
                }

                for (int j = 0; j < Triggers[i].BornPHelper.Count; j++)
                {
                    newTrigger.BornPHelper.Add(Triggers[i].BornPHelper[j]);
                }
            }
        }
        //----------------------------
        public static void RestoreTriggers()
        {
            // Drops the live triggers and builds new, unfired ones from OrigTriggers the same way
            // BackUpTriggers built them, so BackUpTriggers must have run first. Each call makes a
            // fresh, independent set.
            Triggers.Clear();
            Trigger newTrigger;

            for (int i = 0; i < OrigTriggers.Count; i++)
            {
                 newTrigger = new Trigger(OrigTriggers[i].Position, OrigTriggers[i].TrigType, OrigTriggers[i].Width, OrigTriggers[i].Height, OrigTriggers[i].TrigSound,
                    OrigTriggers[i].OutKeyMoment, OrigTriggers[i].State);
                Triggers.Add(newTrigger);


                for (int j = 0; j < OrigTriggers[i].CondHelper.Count; j++)
                {
                    newTrigger.CondHelper.Add(OrigTriggers[i].CondHelper[j]);
                    newTrigger.Conditions.Add(null);
                }

                for (int j = 0; j < OrigTriggers[i].InstHelper.Count; j++)
                {
                    newTrigger.InstHelper.Add(new Point(OrigTriggers[i].InstHelper[j].X, OrigTriggers[i].InstHelper[j].Y));
                    newTrigger.StartPhysics.Add(null);
                }

                for (int j = 0; j < OrigTriggers[i].StartControlls.Count; j++)
                {
                    newTrigger.StartControlls.Add(new AnimPlayCtrl(OrigTriggers[i].StartControlls[j].Type, OrigTriggers[i].StartControlls[j].StartFrame,
                        OrigTriggers[i].StartControlls[j].EndFrame, OrigTriggers[i].StartControlls[j].PlayMode, OrigTriggers[i].StartControlls[j].Delay));
                }

                for (int j = 0; j < OrigTriggers[i].BornPHelper.Count; j++)
                {
                    newTrigger.BornPHelper.Add(OrigTriggers[i].BornPHelper[j]);
                }
            }
        }
        //----------------------------
        public void MakeDamage(int dmg)
        {
            // State falls by dmg with no floor and can go negative. The bar is resized only while
            // State stays positive. With Trigger_LifeBar_Width 20, oldState 400 and State 200, per
            // is 0.5 and newsize is 10. X then moves to the centre minus 40 plus 20, two units
            // left for each unit of width lost.
            State -= dmg;

            if (lifeBar != null && State > 0)
            {
                float per = State / (float)oldState;
                int newsize = (int)(per * Config.Trigger_LifeBar_Width);

                lifeBar.Scale = new Vector2(newsize, 2);
                lifeBar.Position.X = Position.X + (int)(Width / 2) - Config.Trigger_LifeBar_Width * 2 + newsize * 2;
            }
        }
        //----------------------------
        private void RemoveBornPoints()
        {
            //remove born points
            for (int i = 0; i < TrigBPoints.Count; i++)            
            {
                // The cast must match Type: a BoomChopter entry has to be a TrooperBornPoint and a
                // Kniferchopper entry a KniferBornPoint, or the cast throws. Every entry, of any
                // type, also leaves BornPoint.BornPoints, and the list is cleared at the end.
                switch (TrigBPoints[i].Type)
                {
                    case (int)BornPointNames.BoomChopter:
                        TrooperBornPoint.AllBornPoint.Remove((TrooperBornPoint)TrigBPoints[i]);
                        break;

                    case (int)BornPointNames.Kniferchopper:
                        KniferBornPoint.KniferBPoints.Remove((KniferBornPoint)TrigBPoints[i]);
                        break;

                }


                BornPoint.BornPoints.Remove(TrigBPoints[i]);
            }
            TrigBPoints.Clear();
        }
        //----------------------------
        private bool CheckBombers()
        {
            // A Bomber trigger needs no dead bombers. WalkBomber needs the bomber list to be empty
            // or every bomber in it to be in the Die state.
            if (TrigType == (int)Config.Trigger_Type.Bomber)
                return true;
            else
            {
                if (BomberEnemy.BomberEnemies.Count == 0)
                    return true;
                else
                {
                    bool tmp = true;
                    for (int i = 0; i < BomberEnemy.BomberEnemies.Count; i++)
                        tmp &= BomberEnemy.BomberEnemies[i].BomberState == TrEnemyState.Die;

                    return tmp;
                }
          }
        }
    }
}
