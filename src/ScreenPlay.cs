/*
 * Drives the play screen's per-frame drawing and gamepad input. Draw paints the scene directly,
 * while ComputeRender builds an ordered RenderUnit list that DrawRenderQueue later paints from
 * static layer lists; after a PlayScreen draw that queue moves to the second set of lists and is
 * redrawn from there with the saved offsets until RenderQueue1 is set again. Both drawing paths
 * use SortActors, which puts dying on-screen enemies first and then orders living actors, players
 * and power-ups by Y. Input maps one player's gamepad state onto aiming, movement, stance, weapon,
 * reload and respawn fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;

namespace DalneTix
{
    static class ScreenPlay
    {
        /// <summary>
        /// First set of render lists; DrawRenderQueue indexes all three layer lists whenever
        /// RenderQueue1 is non-null, so they must be set with it.
        /// </summary>
        static public List<RenderUnit> RenderQueue1 = null;
        static public List<RenderUnit> RenderLayer01 = null;
        static public List<RenderUnit> RenderLayer02 = null;
        static public List<RenderUnit> RenderLayer04 = null;
        static public Vector2 DrawOffset1;
        static public Vector2 CameraOffset1;
        /// <summary>
        /// Second set: receives the first set's lists after a PlayScreen draw and is redrawn while
        /// RenderQueue1 is null.
        /// </summary>
        static public List<RenderUnit> RenderQueue2 = null;
        static public List<RenderUnit> RenderLayer11 = null;
        static public List<RenderUnit> RenderLayer12 = null;
        static public List<RenderUnit> RenderLayer14 = null;
        static public Vector2 DrawOffset2;
        static public Vector2 CameraOffset2;
        static public int Counter = 0;

        /// <summary>
        /// Paints back to front: background flows, tiles, layers 1 and 2 through DrawChk, the actor
        /// queue through Draw, then layer 4 on top.
        /// </summary>
        static public void DrawRenderQueue(SpriteBatch spriteBatch, GameState gState)
        {
            if (RenderQueue1 != null)
            {
                BackgroundProcess.DrawBackFlows(spriteBatch);
                BackgroundProcess.DrawBackTiles(spriteBatch);
                for (int i = 0; i < ScreenPlay.RenderLayer01.Count; i++)
                    ScreenPlay.RenderLayer01[i].DrawChk(spriteBatch);
                for (int i = 0; i < ScreenPlay.RenderLayer02.Count; i++)
                    ScreenPlay.RenderLayer02[i].DrawChk(spriteBatch);
                for (int i = 0; i < ScreenPlay.RenderQueue1.Count; i++)
                    ScreenPlay.RenderQueue1[i].Draw(spriteBatch);
                for (int i = 0; i < ScreenPlay.RenderLayer04.Count; i++)
                    ScreenPlay.RenderLayer04[i].DrawChk(spriteBatch);
                // In the play state the queue just drawn is handed to the second set and
                // RenderQueue1 is cleared, so later calls take the else branch and redraw it; in
                // other states RenderQueue1 stays set and is drawn from the first set each call.
                if (gState == GameState.PlayScreen)
                {
                    ScreenPlay.RenderQueue2 = ScreenPlay.RenderQueue1;
                    ScreenPlay.RenderLayer11 = ScreenPlay.RenderLayer01;
                    ScreenPlay.RenderLayer12 = ScreenPlay.RenderLayer02;
                    ScreenPlay.RenderLayer14 = ScreenPlay.RenderLayer04;
                    ScreenPlay.RenderQueue1 = null;
                }
            }
            else
            {
                if (RenderQueue2 != null)
                {
                    // Only the replay branch sets offsets, making the background and units use
                    // DrawOffset1 and CameraOffset1 instead of whatever offsets are current.
                    BackgroundProcess.DrawOffset = ScreenPlay.DrawOffset1;
                    RenderUnit.DrawOffset = ScreenPlay.DrawOffset1;
                    RenderUnit.CameraOffset = ScreenPlay.CameraOffset1;
                    BackgroundProcess.DrawBackFlows(spriteBatch);
                    BackgroundProcess.DrawBackTiles(spriteBatch);
                    for (int i = 0; i < ScreenPlay.RenderLayer11.Count; i++)
                        ScreenPlay.RenderLayer11[i].DrawChk(spriteBatch);
                    for (int i = 0; i < ScreenPlay.RenderLayer12.Count; i++)
                        ScreenPlay.RenderLayer12[i].DrawChk(spriteBatch);
                    for (int i = 0; i < ScreenPlay.RenderQueue2.Count; i++)
                        ScreenPlay.RenderQueue2[i].Draw(spriteBatch);
                    for (int i = 0; i < ScreenPlay.RenderLayer14.Count; i++)
                        ScreenPlay.RenderLayer14[i].DrawChk(spriteBatch);
                }
            }
        }

        /// <summary>
        /// Aim offset in stick units, kept between calls so the cross stays put when neither stick
        /// moves; it is scaled by 256, so the start value puts the cross 256 units above the
        /// player.
        /// </summary>
        static private Vector2 addTargetCrossPos = new Vector2(0, -1);

        /// <summary>
        /// The returned list's order is draw order: dying enemies, Y-sorted live actors, overlay
        /// sprites, then on-screen front sprites.
        /// </summary>
        public static List<RenderUnit> ComputeRender()
        {
            List<RenderUnit> renderQueue = new List<RenderUnit>();

            List<Sprite2D> sortedActors = SortActors();
            HUD.Counter = sortedActors.Count;

            for (int i = 0; i < sortedActors.Count; i++)
                sortedActors[i].DrawToRenderList(renderQueue);

            for (int i = 0; i < Sprite2D.DrawSpriteOver.Count; i++)
                Sprite2D.DrawSpriteOver[i].DrawToRenderList(renderQueue);

            List<Sprite2D> currCovered = new List<Sprite2D>();

            // Each front sprite first gets its original colour back, so a grey tint from an
            // earlier call does not stick; off-screen ones are reset but not queued.
            for (int j = 0; j < Sprite2D.DrawFrontSprites.Count; j++)
            {
                Sprite2D.DrawFrontSprites[j].Color = Sprite2D.DrawFrontSprites[j].OrigColor;
                if (Sprite2D.DrawFrontSprites[j].ContainCheckScreen())
                    currCovered.Add(Sprite2D.DrawFrontSprites[j]);
            }

            for (int j = 0; j < currCovered.Count; j++)
            {
                for (int i = 0; i < sortedActors.Count; i++)
                    if (currCovered[j].ContainCheckSprite(sortedActors[i]))
                    {
                        // A front sprite overlapping any sorted actor is tinted grey at half
                        // alpha; one overlap suffices, so the search stops at the first.
                        currCovered[j].Color = new Color(128, 128, 128, 128);
                        break;
                    }
                currCovered[j].DrawToRenderList(renderQueue);
            }
            return renderQueue;
        }

        /// <summary>
        /// Dying enemies are added first in the order met, so every live actor, player and power-up
        /// is drawn over them; the rest are ordered by screen Y afterwards.
        /// </summary>
        private static List<Sprite2D> SortActors()
        {
            List<Sprite2D> sortedActors = new List<Sprite2D>();

            List<Sprite2D> enemysInPlay_Alive = new List<Sprite2D>();

            // Each enemy list is walked from its end, and only enemies passing ContainCheckScreen
            // are kept.
            for (int i = TrooperEnemy.TrooperEnemies.Count - 1; i >= 0; i--)
            {
                if (TrooperEnemy.TrooperEnemies[i].ContainCheckScreen())
                {
                    if (TrooperEnemy.TrooperEnemies[i].TrooperState == TrEnemyState.Die)
                        sortedActors.Add(TrooperEnemy.TrooperEnemies[i]);
                    else
                        enemysInPlay_Alive.Add(TrooperEnemy.TrooperEnemies[i]);
                }
            }
            for (int i = KniferEnemy.KniferEnemies.Count - 1; i >= 0; i--)
            {
                if (KniferEnemy.KniferEnemies[i].ContainCheckScreen())
                {
                    if (KniferEnemy.KniferEnemies[i].KniferState == TrEnemyState.Die)
                        sortedActors.Add(KniferEnemy.KniferEnemies[i]);
                    else
                        enemysInPlay_Alive.Add(KniferEnemy.KniferEnemies[i]);
                }
            }
            for (int i = BomberEnemy.BomberEnemies.Count - 1; i >= 0; i--)
            {
                if (BomberEnemy.BomberEnemies[i].ContainCheckScreen())
                {
                    if (BomberEnemy.BomberEnemies[i].BomberState == TrEnemyState.Die)
                        sortedActors.Add(BomberEnemy.BomberEnemies[i]);
                    else
                        enemysInPlay_Alive.Add(BomberEnemy.BomberEnemies[i]);
                }
            }

            // Players are added without a screen check.
            for (int i = 0; i < Player.Players.Count; i++)
                enemysInPlay_Alive.Add(Player.Players[i]);

            for (int i = Sprite2D.DrawPowerUps.Count - 1; i >= 0; i--)
                if (Sprite2D.DrawPowerUps[i].ContainCheckScreen())
                    enemysInPlay_Alive.Add(Sprite2D.DrawPowerUps[i]);

            // Ascending Y, so actors further down are drawn later and cover those above them.
            // List.Sort is not stable, so actors with equal Y may swap draw order between frames.
            enemysInPlay_Alive.Sort((act1, act2) => ScreenPlay.CompareActors(act1, act2));

            for (int i = 0; i < enemysInPlay_Alive.Count; i++)
                sortedActors.Add(enemysInPlay_Alive[i]);

            return sortedActors;
        }

        /// <summary>
        /// Compares only Position.Y: Y 100 against Y 140 gives -1, so the first is drawn before the
        /// second.
        /// </summary>
        public static int CompareActors(Sprite2D act1, Sprite2D act2)
        {
            if (act1.Position.Y == act2.Position.Y)
                return 0;
            else
                if (act1.Position.Y < act2.Position.Y)
                    return -1;
                else
                    return 1;
        }

        /// <summary>
        /// Reads the gamepad and writes the result into the player and the game: aim cross, facing,
        /// pause, movement, stance and weapon actions, or the respawn start once dead. Most button
        /// actions fire only on the edge where the last pad state was Released and the current one
        /// Pressed.
        /// </summary>
        public static void Input(Game1 currGame, Player player)
        {
            currGame.GetInputs(false);

            // The right stick takes priority for aiming; the left stick is used only while the
            // right one rests at zero.
            if (currGame.currentGamePad.ThumbSticks.Right != Vector2.Zero)
            {
                addTargetCrossPos = currGame.currentGamePad.ThumbSticks.Right;
                // Stick Y grows upward while screen Y grows downward, hence the sign flip.
                addTargetCrossPos.Y *= -1;
                // Short right-stick pushes keep their direction but are lifted to length 0.25:
                // (0.1, 0) becomes (0.25, 0), placing the cross 64 units from the player.
                if (addTargetCrossPos.Length() < 0.25f)
                {
                    addTargetCrossPos.Normalize();
                    addTargetCrossPos *= 0.25f;
                }
            }
            else
                if (currGame.currentGamePad.ThumbSticks.Left != Vector2.Zero)
                {
                    // Aiming with the left stick always uses length 0.5, which places the cross
                    // 128 units away in the stick's direction.
                    addTargetCrossPos = currGame.currentGamePad.ThumbSticks.Left;
                    addTargetCrossPos.Y *= -1;
                    addTargetCrossPos.Normalize();
                    addTargetCrossPos *= 0.5f;
                }

            currGame.targetCross.Position = player.ScreenPos + addTargetCrossPos * 256;
            // The bounds are the play window shrunk on every side by the safe-area margin and the
            // cross sprite's origin.
            currGame.targetCross.CheckBounds(
                (int)currGame.targetCross.Animation.Origin.X + Config.SafeAreaX,
                (int)currGame.targetCross.Animation.Origin.Y + Config.SafeAreaY,
                Config.PlayWindow_Width - (int)currGame.targetCross.Animation.Origin.X - Config.SafeAreaX,
                Config.PlayWindow_Height - (int)currGame.targetCross.Animation.Origin.Y - Config.SafeAreaY);

            if (player.IsControllPlayer)
            {
                // Atan2 measures from the +X axis, and adding pi/2 makes zero mean straight up: a
                // cross directly above the player gives atan2 = -pi/2 and rotation 0, one to the
                // right gives pi/2.
                player.Rotation = (float)Math.Atan2(
                    currGame.targetCross.Position.Y - player.ScreenPos.Y, currGame.targetCross.Position.X - player.ScreenPos.X) + (float)(Math.PI / 2);

                currGame.targetCross.Rotation = player.Rotation;
            }

            // Start on its press edge switches to the escape screen; the rest of the input is
            // still handled on this call.
            if (currGame.lastGamePad.Buttons.Start == ButtonState.Released &&
                currGame.currentGamePad.Buttons.Start == ButtonState.Pressed)
            {
                currGame.MainGameState = GameState.EscapeScreen;
                GameSounds.Play_MenuOK();
            }

            // Direction is cleared on every call for the controlled player, so it moves only while
            // a stick or D-pad direction is held.
            if (player.IsControllPlayer)
                player.Direction = Vector2.Zero;

            // While hurt or dying, none of the movement or weapon input below is read.
            if (player.BodyMode != PlayerBodyMode.GetHurt && player.BodyMode != PlayerBodyMode.Die)
            {
                if (player.IsControllPlayer)
                {
                    // The left stick counts per axis past 0.5, giving eight directions, with stick
                    // up mapped to Direction.Y = -1; the D-pad is read only while the stick is
                    // centred.
                    if (currGame.currentGamePad.ThumbSticks.Left != Vector2.Zero)
                    {
                        if (currGame.currentGamePad.ThumbSticks.Left.X >= 0.5)
                            player.Direction = new Vector2(1, player.Direction.Y);
                        else
                            if (currGame.currentGamePad.ThumbSticks.Left.X <= -0.5)
                                player.Direction = new Vector2(-1, player.Direction.Y);

                        if (currGame.currentGamePad.ThumbSticks.Left.Y >= 0.5)
                            player.Direction = new Vector2(player.Direction.X, -1);
                        else
                            if (currGame.currentGamePad.ThumbSticks.Left.Y <= -0.5)
                                player.Direction = new Vector2(player.Direction.X, 1);
                    }
                    else
                    {
                        if (currGame.currentGamePad.DPad.Up == ButtonState.Pressed)
                            player.Direction = new Vector2(player.Direction.X, -1);
                        else
                            if (currGame.currentGamePad.DPad.Down == ButtonState.Pressed)
                                player.Direction = new Vector2(player.Direction.X, 1);

                        if (currGame.currentGamePad.DPad.Left == ButtonState.Pressed)
                            player.Direction = new Vector2(-1, player.Direction.Y);
                        else
                            if (currGame.currentGamePad.DPad.Right == ButtonState.Pressed)
                                player.Direction = new Vector2(1, player.Direction.Y);
                    }
                }

                // Holding the left shoulder selects prone at prone speed and releasing it returns
                // to walk; during a magazine change, stance and speed are left unchanged.
                if (currGame.currentGamePad.Buttons.LeftShoulder == ButtonState.Pressed)
                {
                    if (player.BodyMode != PlayerBodyMode.ChangeMag)
                    {
                        player.MainMode = MainPlayerMode.Prone;
                        // On the call where the shoulder is first pressed, the body mode becomes
                        // Stand, movement stops and the run animation is stopped.
                        if (currGame.lastGamePad.Buttons.LeftShoulder == ButtonState.Released)
                        {
                            player.BodyMode = PlayerBodyMode.Stand;
                            player.Direction = Vector2.Zero;
                            player.StopAnim(AnimCategory.Rung);
                        }
                        player.Speed = Config.Player_Speed_Prone;
                    }
                }
                else
                    if (player.BodyMode != PlayerBodyMode.ChangeMag)
                    {
                        player.MainMode = MainPlayerMode.Walk;
                        player.Speed = Config.Player_Speed_Walk;
                    }

                if (currGame.currentGamePad.Buttons.Y == ButtonState.Pressed && currGame.lastGamePad.Buttons.Y == ButtonState.Released &&
                    player.BodyMode != PlayerBodyMode.ChangeMag)
                {
                    // Y cycles weapons 1, 2, 1; from 0 it goes to 1, because 0 is skipped.
                    player.PlayerWeapon.CurrentWeapon++;
                    player.PlayerWeapon.CurrentWeapon %= 3;
                    if (player.PlayerWeapon.CurrentWeapon == 0)
                        player.PlayerWeapon.CurrentWeapon = 1;
                    GameSounds.Play_ChWeapon();
                }

                if (currGame.currentGamePad.Buttons.X == ButtonState.Pressed && currGame.lastGamePad.Buttons.X == ButtonState.Released)
                {
                    // X cycles the bomb index 0, 1, 2, 0.
                    player.PlayerWeapon.CurrentBomb++;
                    player.PlayerWeapon.CurrentBomb %= 3;
                    GameSounds.Play_ChBomb();
                }

                // A rotates the HUD item list right by one: [a, b, c] becomes [c, a, b]; nothing
                // happens with fewer than two items.
                if (currGame.currentGamePad.Buttons.A == ButtonState.Pressed && currGame.lastGamePad.Buttons.A == ButtonState.Released && HUD.HUDitems.Count > 1)
                {
                    int last = HUD.HUDitems[HUD.HUDitems.Count - 1];
                    HUD.HUDitems.RemoveAt(HUD.HUDitems.Count - 1);
                    HUD.HUDitems.Insert(0, last);
                }

                // The right shoulder switches to weapon 0, remembering the previous weapon in
                // PreKnifeWeapon and requesting a fire; refused when already on 0, while changing
                // the magazine, or during Shoot.
                if (currGame.currentGamePad.Buttons.RightShoulder == ButtonState.Pressed && (currGame.lastGamePad.Buttons.RightShoulder == ButtonState.Released &&
                    player.PlayerWeapon.CurrentWeapon != 0 && player.BodyMode != PlayerBodyMode.ChangeMag) && player.BodyMode != PlayerBodyMode.Shoot)
                {
                    player.PlayerWeapon.PreKnifeWeapon = player.PlayerWeapon.CurrentWeapon;
                    player.PlayerWeapon.CurrentWeapon = 0;
                    player.PlayerWeapon.FireFirst = true;
                }

                // Weapon 2 fires for as long as the right trigger stays past 0.1.
                if (player.PlayerWeapon.CurrentWeapon == 2)
                {
                    if (currGame.currentGamePad.Triggers.Right >= 0.1 && player.BodyMode != PlayerBodyMode.ChangeMag)
                        player.PlayerWeapon.FireFirst = true;
                    else
                        player.PlayerWeapon.FireFirst = false;
                }
                else
                {
                    // Other weapons fire once per pull, on the call where the trigger crosses 0.1;
                    // on weapon 0 without that edge FireFirst is left as is, so the request from
                    // the knife switch survives.
                    if (currGame.currentGamePad.Triggers.Right >= 0.1f && currGame.lastGamePad.Triggers.Right < 0.1f &&
                        player.BodyMode != PlayerBodyMode.ChangeMag)
                        player.PlayerWeapon.FireFirst = true;
                    else
                        if (player.PlayerWeapon.CurrentWeapon != 0)
                            player.PlayerWeapon.FireFirst = false;
                }

                // The left trigger sets FireSecond only on its press edge, so it is true for a
                // single call per pull.
                if (currGame.currentGamePad.Triggers.Left >= 0.1f && currGame.lastGamePad.Triggers.Left < 0.1f &&
                    player.BodyMode != PlayerBodyMode.ChangeMag)
                    player.PlayerWeapon.FireSecond = true;
                else
                    player.PlayerWeapon.FireSecond = false;

                // Reload needs a weapon other than 0, no magazine change already started, spare
                // bullets in BulletNum and a magazine below its maximum.
                if (currGame.currentGamePad.Buttons.B == ButtonState.Pressed && currGame.lastGamePad.Buttons.B == ButtonState.Released &&
                    player.PlayerWeapon.CurrentWeapon != 0 && !player.ChangeMagStart && player.PlayerWeapon.BulletNum[player.PlayerWeapon.CurrentWeapon] != 0 &&
                    player.PlayerWeapon.MagCounter[player.PlayerWeapon.CurrentWeapon] != Config.Bullet_Mag_Max_Amount[player.PlayerWeapon.CurrentWeapon])
                {
                    player.BodyMode = PlayerBodyMode.ChangeMag;
                    player.PlayerWeapon.FireFirst = false;
                    player.PlayerWeapon.FireSecond = false;
                    player.ChangeMagStart = true;
                    // Loaded rounds go back to the reserve, the magazine is refilled up to its
                    // maximum and the reserve pays for it: with max 30, magazine 12 and reserve
                    // 50, the reserve becomes 62, the magazine 30, the reserve 32; with magazine 5
                    // and reserve 10 it becomes 15, magazine 15, reserve 0.
                    player.PlayerWeapon.BulletNum[player.PlayerWeapon.CurrentWeapon] +=
                        player.PlayerWeapon.MagCounter[player.PlayerWeapon.CurrentWeapon];
                    if (player.PlayerWeapon.BulletNum[player.PlayerWeapon.CurrentWeapon] > Config.Bullet_Mag_Max_Amount[player.PlayerWeapon.CurrentWeapon])
                        player.PlayerWeapon.MagCounter[player.PlayerWeapon.CurrentWeapon] =
                            Config.Bullet_Mag_Max_Amount[player.PlayerWeapon.CurrentWeapon];
                    else
                        player.PlayerWeapon.MagCounter[player.PlayerWeapon.CurrentWeapon] =
                            player.PlayerWeapon.BulletNum[player.PlayerWeapon.CurrentWeapon];
                    player.PlayerWeapon.BulletNum[player.PlayerWeapon.CurrentWeapon] -=
                        player.PlayerWeapon.MagCounter[player.PlayerWeapon.CurrentWeapon];
                }
            }
            else
            {
                // Hurt or dead: both fire requests are cleared on every call.
                player.PlayerWeapon.FireFirst = false;
                player.PlayerWeapon.FireSecond = false;
                // Respawn can start only once the death animation is in StopAt mode and on an A
                // press edge; StartMoveToDefPos blocks a second start.
                if (player.BodyMode == PlayerBodyMode.Die && player.PlayMode == AnimPlayMode.StopAt)
                {
                    if (currGame.currentGamePad.Buttons.A == ButtonState.Pressed && currGame.lastGamePad.Buttons.A == ButtonState.Released &&
                        !player.StartMoveToDefPos)
                    {
                        player.StartMoveToDefPos = true;
                        player.MoveCounter = 0;
                        player.Visible = false;
                        player.DiePosition = player.Position;
                        // MoveSteps spreads the walk back to OrigPosition over distance / (3 × run
                        // speed) steps, so distance 240 with a run speed of 4 gives 20 steps;
                        // distances up to 8 use one step.
                        Vector2 distance = player.DiePosition - player.OrigPosition;
                        if (distance.Length() > 8)
                            player.MoveSteps = (int)(distance.Length() / (Config.Player_Speed_Run * 3));
                        else
                            player.MoveSteps = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the scene directly instead of through render lists: background, back sprites,
        /// mines, sorted actors, overlays, front sprites, and DrawSpriteFront last.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch)
        {
            BackgroundProcess.DrawBackFlows(spriteBatch);
            BackgroundProcess.DrawBackTiles(spriteBatch);
            for (int i = 0; i < Sprite2D.DrawBackSprites.Count; i++)
                Sprite2D.DrawBackSprites[i].Draw(spriteBatch);
            for (int i = 0; i < Mine.Mines.Count; i++)
                Mine.Mines[i].Draw(spriteBatch);

            List<Sprite2D> sortedActors = SortActors();

            for (int i = 0; i < sortedActors.Count; i++)
                sortedActors[i].Draw(spriteBatch);

            for (int i = 0; i < Sprite2D.DrawSpriteOver.Count; i++)
                Sprite2D.DrawSpriteOver[i].Draw(spriteBatch);

            // Unlike ComputeRender, front sprites are not screen-checked here and are tested only
            // against players, their TBomb, and every trooper and knifer.
            for (int i = 0; i < Sprite2D.DrawFrontSprites.Count; i++)
            {
                Sprite2D.DrawFrontSprites[i].Color = Sprite2D.DrawFrontSprites[i].OrigColor;
                bool colored = true;
                // A player overlap counts only while the player is not moving back to its start
                // position; the first overlap found greys the sprite, and colored then skips the
                // remaining checks.
                for (int j = 0; j < Player.Players.Count; j++)
                    if ((Sprite2D.DrawFrontSprites[i].ContainCheckSprite(Player.Players[j]) ||
                        (Player.Players[j].PlayerWeapon.TBomb != null && Sprite2D.DrawFrontSprites[i].ContainCheckSprite(Player.Players[j].PlayerWeapon.TBomb))) &&
                        !Player.Players[j].StartMoveToDefPos)
                    {
                        Sprite2D.DrawFrontSprites[i].Color = new Color(128, 128, 128, 128);
                        colored = false;
                        break;
                    }

                if (colored)
                    for (int j = 0; j < TrooperEnemy.TrooperEnemies.Count; j++)
                        if (Sprite2D.DrawFrontSprites[i].ContainCheckSprite(TrooperEnemy.TrooperEnemies[j]))
                        {
                            Sprite2D.DrawFrontSprites[i].Color = new Color(128, 128, 128, 128);
                            colored = false;
                            break;
                        }

                if (colored)
                    for (int j = 0; j < KniferEnemy.KniferEnemies.Count; j++)
                        if (Sprite2D.DrawFrontSprites[i].ContainCheckSprite(KniferEnemy.KniferEnemies[j]))
                        {
                            Sprite2D.DrawFrontSprites[i].Color = new Color(128, 128, 128, 128);
                            break;
                        }

                Sprite2D.DrawFrontSprites[i].Draw(spriteBatch);
            }

            // DrawSpriteFront is drawn last, above the greyed front sprites.
            for (int i = 0; i < Sprite2D.DrawSpriteFront.Count; i++)
                Sprite2D.DrawSpriteFront[i].Draw(spriteBatch);
        }
    }
}
