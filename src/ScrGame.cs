/*
 * Runs one session of a grid-shooter game: a 10 by 5 block of aliens that steps sideways and
 * drops, player shots, alien lasers, a bonus ship, explosions, score, lives and a fading level
 * banner. Update calls GameUpdate only while unpaused and while Lives is not negative. GameUpdate
 * moves the player, advances each object on its own millisecond timer, runs the collision checks,
 * then a fade state machine that calls StartWave once no alien is left. A negative Lives means
 * game over, and Vector2.Zero marks an empty shot, laser or bonus-ship slot throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HeyAliens
{
    public class ScrGame : Screen
    {
        /// <summary>
        /// Lays out the vertical bands from the safe area: the HUD line sits one text height below
        /// the top, aliens begin 30 px under it, and the player row is 48 px above the bottom,
        /// matching the 48 px player sprite.
        /// </summary>
        public ScrGame() : base(UIHelper.ScreenNames.Game)
        {
            mGameFont = B360.Game.Content.Load<SpriteFont>("Fonts\\GameFont");
            mTitleFont = B360.Game.Content.Load<SpriteFont>("Fonts\\TitleFont");
            // The sample string is measured only for its height, so the HUD line sits below the
            // text drawn at the top.
            mTopLine = (int)(B360.Game.TSA.Top + mGameFont.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890").Y);
            mAlienTop = mTopLine + 30;
            mPlayerPos.Y = B360.Game.TSA.Bottom - 48;
        }

        #region Wave Stuff

        /// <summary>
        /// Per-update step added to or taken from luAlpha during the banner fade; Start and
        /// GameUpdate set it to 0.01 before each fade.
        /// </summary>
        protected float luChange = -0.05f;

        /// <summary>
        /// X and Y are the screen position and Z is the animation frame, advanced by DoExplosions
        /// and used by Draw to pick a 48 px column.
        /// </summary>
        protected List<Vector3> mExplosions = new List<Vector3>();

        protected bool mMovingRight = true;
        /// <summary>
        /// Direction, +1 or -1, in which AnimStage moves on each alien step.
        /// </summary>
        protected int AnimNum = 1;

        /// <summary>
        /// Hit points of each alien, indexed [column, row]; 0 or less means destroyed.
        /// </summary>
        protected int[,] mAliens = new int[10, 5];
        /// <summary>
        /// One laser slot per alien cell, so each alien has at most one laser in flight.
        /// </summary>
        protected Vector2[,] mAlienLasers = new Vector2[10, 5];
        /// <summary>
        /// Twenty player shot slots; when all are in use PlayerShot has nowhere to put a new shot.
        /// </summary>
        protected Vector2[] mShooters = new Vector2[20];

        /// <summary>
        /// Begins the next level: raises Level, clears hasFaded so clearing this wave triggers a
        /// new banner, and refills the grid with hit points that grow with Level and are higher in
        /// upper rows.
        /// </summary>
        protected void StartWave() {
            allowFiring = true;
            Level += 1;
            hasFaded = false;
            timesDown = 0;

            // In trial mode, reaching level 6 ends the game at once by making Lives negative;
            // trialdead makes Draw show the trial text instead of the death text.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode) {
                if (Level > 5) {
                    trialdead = true;
                    Lives = -1;
                }
            }

            for (int y = 0; y <= 4; y++) {
                for (int x = 0; x <= 9; x++) {
                    // Integer division happens before the clamp: at Level 1 row 0 gets 7/6 = 1 and
                    // row 4 gets 3/6 = 0, raised to 1; at Level 3 rows 0 and 4 get 3 and 1; from
                    // Level 10 on, row 0 is capped at 10.
                    mAliens[x, y] = (int)MathHelper.Clamp((Level * (7 - y) / 6), 1, 10);
                }
            }

            mMarginLeft = B360.Game.TSA.Left;
            mMarginRight = B360.Game.TSA.Right;
            mAlienPos = new Vector2(mMarginLeft, mAlienTop);
            mMovingRight = true;
            // 10 columns at a 52 px pitch; the width counts every column even after some are
            // cleared, so the block bounces at its full width.
            mAlienWidth = (52 * 10);
            mAlienLasers = new Vector2[10, 5];
            // Clears the bonus ship, alien lasers and player shots so nothing carries over from
            // the last wave.
            mSupership = Vector2.Zero;

            for (int i = 0; i <= 19; i++) {
                mShooters[i] = Vector2.Zero;
            }
        }

        /// <summary>
        /// Every 400 ms steps the block 16 px, bounces it off the safe-area margins, advances the
        /// sprite animation and lets live aliens fire.
        /// </summary>
        protected void MoveAliens(GameTime gameTime) {
            if (gameTime.TotalGameTime.TotalMilliseconds - mAlienTime > 400) {
                mAlienTime = gameTime.TotalGameTime.TotalMilliseconds;

                if (mMovingRight) {
                    mAlienPos.X += 16;
                } else {
                    mAlienPos.X -= 16;
                }

                // On crossing either margin the block is pulled back inside, reversed and dropped
                // 24 px; timesDown counts these drops and lowers the points per hit in
                // CheckAlienCollisions.
                if (mAlienPos.X < mMarginLeft) {
                    mMovingRight = !mMovingRight;
                    mAlienPos.X = mMarginLeft;
                    mAlienPos.Y += 24;
                    timesDown++;
                } else if ((mAlienPos.X + mAlienWidth) > mMarginRight) {
                    mMovingRight = !mMovingRight;
                    mAlienPos.X = mMarginRight - mAlienWidth;
                    mAlienPos.Y += 24;
                    timesDown++;
                }

                // AnimStage runs 1, 2, 1, 0, 1, 2 and so on: on reaching 3 or -1 it is reset to 1
                // and the direction flips, keeping it within 0 to 2 for the sprite frames.
                AnimStage += AnimNum;
                if (AnimStage > 2 || AnimStage < 0) {
                    AnimStage = 1;
                    AnimNum = -AnimNum;
                }

                int alienCount = 0;

                for (int y = 0; y <= 4; y++) {
                    for (int x = 0; x <= 9; x++) {
                        if (mAliens[x, y] > 0) {
                            // The chance of firing grows with row: row 0 never fires, row 4 fires
                            // when the roll of 0 to 29 is below 4; at most 5 aliens fire per step.
                            if (B360.Random.Next(0, 30) < y && alienCount < 5) {
                                AlienShot(x, y);
                                alienCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances every explosion one frame, then drops those past frame 2, so each one can be
        /// drawn at frames 0, 1 and 2 before removal.
        /// </summary>
        protected void DoExplosions() {
            for (int i = 0; i < mExplosions.Count; i++) {
                mExplosions[i] = new Vector3(mExplosions[i].X, mExplosions[i].Y, mExplosions[i].Z + 1);
            }

            for (int i = 0; i < mExplosions.Count; i++) {
                if (mExplosions[i].Z > 2) {
                    mExplosions.RemoveAt(i);
                    // Stepping i back after RemoveAt keeps the element that shifted into slot i
                    // from being skipped.
                    i--;
                }
            }
        }

        /// <summary>
        /// Runs on a 50 ms timer that also paces explosions and the bonus ship, which moves 2 px
        /// right per tick.
        /// </summary>
        protected void MoveLasers(GameTime gameTime) {
            if ((gameTime.TotalGameTime.TotalMilliseconds - mLaserTime) > 50) {
                DoExplosions();

                if (mSupership != Vector2.Zero) {
                    mSupership.X += 2; 
                }
                
                mLaserTime = gameTime.TotalGameTime.TotalMilliseconds;
                for (int y = 0; y <= 4; y++) {
                    for (int x = 0; x <= 9; x++) {
                        if (mAlienLasers[x, y] != Vector2.Zero) {
                            // Lasers fall 8 px per tick and free their slot once their top passes
                            // y = 720, the screen height Draw also uses.
                            mAlienLasers[x, y].Y += 8;
                            if (mAlienLasers[x, y].Y > 720) {
                                mAlienLasers[x, y] = Vector2.Zero;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Player shots rise 12 px every 50 ms and free their slot once above the top of the
        /// screen.
        /// </summary>
        protected void MoveShooters(GameTime gameTime) {
            if ((gameTime.TotalGameTime.TotalMilliseconds - mShooterTime) > 50) {
                mShooterTime = gameTime.TotalGameTime.TotalMilliseconds;
                for (int i = 0; i <= 19; i++) {
                    if (mShooters[i] != Vector2.Zero) {
                        mShooters[i].Y -= 12;
                        if (mShooters[i].Y < 0) {
                            mShooters[i] = Vector2.Zero;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts a shot in the first free slot, 20 px right of the player's left edge and 8 px above
        /// it; with all 20 slots busy nothing is fired.
        /// </summary>
        protected void PlayerShot() {
            for (int i = 0; i <= 19; i++) {
                if (mShooters[i] == Vector2.Zero) {
                    mShooters[i] = new Vector2((int)mPlayerPos.X + 20, (int)mPlayerPos.Y - 8);
                    return;
                }
            }
        }

        /// <summary>
        /// Skips an alien whose previous laser is still in flight; otherwise the laser starts at
        /// the bottom of the alien's cell, using the same 52 px pitch as drawing.
        /// </summary>
        protected void AlienShot(int x, int y) {
            if (mAlienLasers[x, y] != Vector2.Zero) {
                return;
            }
            
            mAlienLasers[x, y] = new Vector2((int)mAlienPos.X + (x * 52) + 20, (int)mAlienPos.Y + (y * 52) + 48);
        }

        /// <summary>
        /// Tests each live player shot against the bonus ship and then against every alien cell
        /// that still has hit points.
        /// </summary>
        protected void CheckAlienCollisions() {
            for (int i = 0; i <= 19; i++) {
                if (mShooters[i] != Vector2.Zero) {
                    Rectangle s = new Rectangle((int)mShooters[i].X, (int)mShooters[i].Y, 8, 16);
                    // The bonus ship box is 48 by 24, the same size as the sprite frame Draw uses
                    // for it.
                    Rectangle m = new Rectangle((int)mSupership.X, (int)mSupership.Y, 48, 24);

                    if (s.Intersects(m)) {
                        mSupership = Vector2.Zero;
                        mShooters[i] = Vector2.Zero;
                        B360.Sounds.Splode[B360.Random.Next(0, 4)].Play();
                        // Hitting the bonus ship gives one extra life rather than points.
                        Lives += 1;
                    }
                    
                    for (int y = 0; y <= 4; y++) {
                        for (int x = 0; x <= 9; x++) {
                            if (mAliens[x, y] != 0) {
                                // The alien hit box is inset 2 px from the 48 px sprite, giving 44
                                // by 44.
                                Rectangle a = new Rectangle((int)mAlienPos.X + x * 52 + 2, (int)mAlienPos.Y + y * 52 + 2, 44, 44);
                                if (a.Intersects(s)) {
                                    mShooters[i] = Vector2.Zero;
                                    // Each hit removes one hit point; only the hit that takes it
                                    // to 0 or below adds an explosion at the alien's box.
                                    mAliens[x, y] = mAliens[x, y] - 1;
                                    if (mAliens[x, y] <= 0) {
                                        mExplosions.Add(new Vector3(a.X, a.Y, 0));
                                    }
                                    // Points come with every hit, not only kills: (20 - timesDown,
                                    // kept in 1 to 20) times (5 - row, kept at least 1) times
                                    // Level. For example, Level 2 with 3 drops and row 1 gives 17
                                    // * 4 * 2 = 136.
                                    Score += ((int)MathHelper.Clamp((20 - timesDown), 1, 20) * (int)MathHelper.Clamp((5 - y), 1, 10) * Level);
                                    B360.Sounds.Splode[B360.Random.Next(0, 4)].Play();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each alien laser that touches the 48 px player box is removed and costs one life; the
        /// loss that takes Lives below 0 ends the game.
        /// </summary>
        protected void CheckPlayerCollisions() {
            Rectangle pr = new Rectangle((int)mPlayerPos.X, (int)mPlayerPos.Y, 48, 48);
            for (int y = 0; y <= 4; y++) {
                for (int x = 0; x <= 9; x++) {
                    if (mAlienLasers[x, y] != Vector2.Zero) {
                        Rectangle ar = new Rectangle((int)mAlienLasers[x, y].X, (int)mAlienLasers[x, y].Y, 8, 16);
                        if (pr.Intersects(ar)) {
                            mAlienLasers[x, y] = Vector2.Zero;
                            Lives -= 1;
                            // Lives of 0 still means playing; only going negative brings the long
                            // rumble, death sound and score submission, and the return skips the
                            // rest of the checks.
                            if (Lives >= 0) {
                                B360.Game.ActivePad.Vibrate(250, 0.8f, 0.8f);
                                B360.Sounds.Splode[B360.Random.Next(0, 4)].Play();
                            } else {
                                B360.Game.ActivePad.Vibrate(1000, 1, 1);
                                B360.Sounds.Dead.Play();
                                SubmitScore();
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the session into index 19 of the score table, then sorts and saves it, so the new
        /// entry replaces whatever sat in that slot.
        /// </summary>
        protected void SubmitScore() {
            B360.Game.Scores[19] = new Score(B360.Game.GamerName, Score);
            B360.Game.SortScores();
            B360.Game.SaveScores();
        }

        /// <summary>
        /// Ends the game when the alien block has dropped below the safe-area bottom, or when a
        /// live alien touches the player or has its top below the player's top.
        /// </summary>
        protected void CheckAlienPlayerCollisions() {
            if (mAlienPos.Y > B360.Game.TSA.Bottom) {
                Lives = -1;
                B360.Sounds.Dead.Play();
                SubmitScore();
                return;
            }
            
            Rectangle r = new Rectangle((int)mPlayerPos.X, (int)mPlayerPos.Y, 48, 48);
            for (int y = 0; y <= 4; y++) {
                for (int x = 0; x <= 9; x++) {
                    if (mAliens[x, y] > 0) {
                        Rectangle a = new Rectangle((int)mAlienPos.X + (x * 52), (int)mAlienPos.Y + (y * 52), 48, 48);
                        // The second test catches aliens that have passed the player's row in a
                        // column away from the player.
                        if (r.Intersects(a) || a.Top > r.Top) {
                            Lives = -1;
                            B360.Sounds.Dead.Play();
                            SubmitScore();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any cell has hit points left; GameUpdate treats false as a
        /// cleared wave, which starts the banner fade and then the next wave.
        /// </summary>
        protected bool CheckAlienLives() {
            for (int y = 0; y <= 4; y++) {
                for (int x = 0; x <= 9; x++) {
                    if (mAliens[x, y] > 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Level banner state: luAlpha is its opacity, luFading marks a fade in progress, hasFaded
        /// stops a second fade for the same cleared wave, and luTime is when the fade began.
        /// </summary>
        protected bool isLevelUp = false;
        protected float luAlpha = 0.0f;
        protected bool luFading = false;
        protected bool hasFaded = false;
        protected double luTime = 0.0;

        /// <summary>
        /// Number of rows the current wave has dropped; StartWave resets it.
        /// </summary>
        protected int timesDown = 0;

        protected int Score = 0;
        protected int Level = 0;
        /// <summary>
        /// A negative value means game over; Update then stops calling GameUpdate.
        /// </summary>
        protected int Lives = 5;

        protected int mTopLine = 0;
        protected int mAlienTop = 0;
        protected Vector2 mPlayerPos = new Vector2();

        /// <summary>
        /// Time of the last shot actually fired, used for the 350 ms fire cooldown.
        /// </summary>
        protected double mMoveTime = 0;

        protected SpriteFont mGameFont;
        protected SpriteFont mTitleFont;
        protected int mMarginLeft = 0;
        protected int mMarginRight = 0;
        protected int mAlienWidth = 0;
        protected Vector2 mAlienPos = new Vector2();
        /// <summary>
        /// mAlienTime, mLaserTime and mShooterTime hold the last tick of each movement timer, in
        /// total game milliseconds.
        /// </summary>
        protected double mAlienTime = 0;
        protected double mLaserTime = 0;
        protected double mShooterTime = 0;

        /// <summary>
        /// Animation frame from 0 to 2, shared by the aliens and the bonus ship.
        /// </summary>
        protected int AnimStage = 0;
        protected bool trialdead = false;

        protected bool isPaused = false;
        /// <summary>
        /// Set by Start so the first GameUpdate stamps luTime, starting the opening fade's 3 s
        /// clock from the first frame played.
        /// </summary>
        protected bool ginit = false;

        /// <summary>
        /// Stays off until StartWave runs, so the player cannot fire during the opening banner.
        /// </summary>
        protected bool allowFiring = false;

        protected Vector2 mSupership;

        /// <summary>
        /// Resets a session; the grid is left empty and hasFaded is set, so the opening fade runs
        /// and GameUpdate's last branch then calls StartWave to make level 1.
        /// </summary>
        public override void Start() {
            base.Start();

            allowFiring = false;

            Score = 0;
            Level = 0;
            Lives = 5;

            luFading = true;
            luChange = 0.01f;
            luAlpha = 0.0f;
            ginit = true;
            hasFaded = true;
            isPaused = false;
            trialdead = false;

            // Centres the 48 px wide player.
            mPlayerPos.X = B360.Game.TSA.Center.X - 24;
            for (int y = 0; y <= 4; y++) {
                for (int x = 0; x <= 9; x++) {
                    mAliens[x, y] = 0;
                }
            }

            mMarginLeft = B360.Game.TSA.Left;
            mMarginRight = B360.Game.TSA.Right;
            mAlienPos = new Vector2(mMarginLeft, mAlienTop);
            mMovingRight = true;
            mAlienWidth = (52 * 10);
            mAlienLasers = new Vector2[10, 5];
            mSupership = Vector2.Zero;

            for (int i = 0; i <= 19; i++) {
                mShooters[i] = Vector2.Zero;
            }
        }

        protected void GameUpdate(GameTime gameTime) {
            // A left stick X of -1 to 1 moves the player up to 10 px per update, truncated to
            // whole pixels, then the position is clamped to the safe area minus the sprite width.
            mPlayerPos.X += (int)(B360.Game.ActivePad.State.ThumbSticks.Left.X * 10);

            if (mPlayerPos.X < B360.Game.TSA.Left) {
                mPlayerPos.X = B360.Game.TSA.Left;
            }

            if (mPlayerPos.X > B360.Game.TSA.Right - 48) {
                mPlayerPos.X = B360.Game.TSA.Right - 48;
            }

            // The cooldown counts from the last shot fired, so holding A fires at most once every
            // 350 ms; the sound plays even when no shot slot is free.
            if ((gameTime.TotalGameTime.TotalMilliseconds - mMoveTime) > 350) {
                if (B360.Game.ActivePad.State.IsButtonDown(Buttons.A) && allowFiring) {
                    B360.Sounds.Pew[B360.Random.Next(0, 4)].Play();
                    PlayerShot();
                    mMoveTime = gameTime.TotalGameTime.TotalMilliseconds;
                }
            }

            if (B360.Game.ActivePad.Pressed(Buttons.Y)) {
                B360.Game.ChangeGraphicsPack();
            }

            if (B360.Game.ActivePad.Pressed(Buttons.Start)) {
                isPaused = true;
            }

            // Movement runs before the collision checks, so the checks see this frame's positions.
            MoveAliens(gameTime);
            MoveLasers(gameTime);
            MoveShooters(gameTime);
            CheckAlienCollisions();
            CheckPlayerCollisions();
            CheckAlienPlayerCollisions();

            // With no bonus ship, each update has a 1 in 1000 chance of launching one just off the
            // left edge under the HUD line; it is cleared once past x = 1280.
            if (mSupership == Vector2.Zero) {
                if (B360.Random.Next(0, 1000) == 5) {
                    mSupership = new Vector2(-48, mTopLine + 4);
                }
            } else if (mSupership.X > 1280) {
                mSupership = Vector2.Zero;
            }

            if (ginit) {
                ginit = false;
                luTime = gameTime.TotalGameTime.TotalMilliseconds;
            }

            // Fade state machine: a cleared wave starts one fade; for 3000 ms luAlpha rises by
            // luChange per update up to 1, then falls back to 0 and the fade ends; the next update
            // with an empty grid calls StartWave.
            bool hasAliens = CheckAlienLives();
            if (!luFading && !hasAliens && !hasFaded) {
                luFading = true;
                luChange = 0.01f;
                luAlpha = 0.0f;
                luTime = gameTime.TotalGameTime.TotalMilliseconds;
                hasFaded = true;
            } else if (luFading && gameTime.TotalGameTime.TotalMilliseconds - luTime < 3000) {
                luAlpha = MathHelper.Clamp(luAlpha + luChange, 0.0f, 1.0f);
            } else if (luFading && luAlpha > 0.0f) {
                luAlpha = MathHelper.Clamp(luAlpha - luChange, 0.0f, 1.0f);
                if (luAlpha <= 0.0f) {
                    luFading = false;
                }
            } else if (!hasAliens) {
                StartWave();
            }
        }

        public override void Update(GameTime gameTime) {
            // An open system guide overlay forces the pause.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible) {
                isPaused = true;
            }

            // While dead, only Start is read, and it returns to the main menu; while paused, Start
            // resumes and Back quits to the menu.
            if (!isPaused) {
                if (Lives >= 0) {
                    GameUpdate(gameTime);
                } else {
                    if (B360.Game.ActivePad.Pressed(Buttons.Start)) {
                        B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.MainMenu));
                    }
                }
            } else {
                if (B360.Game.ActivePad.Pressed(Buttons.Start)) {
                    isPaused = false;
                }
                if (B360.Game.ActivePad.Pressed(Buttons.Back)) {
                    B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.MainMenu));
                }
            }

            base.Update(gameTime);
        }

        public override void Stop() {
            base.Stop();
        }

        /// <summary>
        /// Draws the HUD, explosions, aliens, bonus ship, lasers, shots and player, then at most
        /// one overlay, chosen in this order: game over, paused, or the level banner.
        /// </summary>
        public override void Draw(GameTime gameTime) {
            string level = "Level: " + Level.ToString();
            string score = "Score: " + Score.ToString();
            string lives = "Lives: " + (Lives < 0 ? "Dead" : Lives.ToString());

            B360.Game.Batch.Draw(B360.Graphics.Background, Vector2.Zero, Color.White);
            B360.Game.Batch.DrawRectangle(new Rectangle(0, mTopLine, 1280, 2), Color.White);

            B360.Game.Batch.DrawBorderedText(mGameFont, level, new Vector2(B360.Game.TSA.Left, B360.Game.TSA.Top), Color.White, Color.Navy, 2);
            B360.Game.Batch.DrawBorderedText(mGameFont, score, new Vector2(B360.Game.TSA.Center.X - mGameFont.MeasureString(score).X / 2, B360.Game.TSA.Top), Color.White, Color.Navy, 2);
            B360.Game.Batch.DrawBorderedText(mGameFont, lives, new Vector2(B360.Game.TSA.Right - mGameFont.MeasureString(lives).X, B360.Game.TSA.Top), Color.White, Color.Navy, 2);

            foreach (Vector3 explosion in mExplosions) {
                // Z is clamped to 0 to 2 to pick a 48 px frame from the explosion sheet.
                B360.Game.Batch.Draw(B360.Graphics.Explosion, new Rectangle((int)explosion.X, (int)explosion.Y, 48, 48), new Rectangle(48 * (int)MathHelper.Clamp(explosion.Z, 0, 2), 0, 48, 48));
            }

            for (int y = 0; y <= 4; y++) {
                for (int x = 0; x <= 9; x++) {
                    if (mAliens[x, y] > 0) {
                        // The source column follows the row y, so each row has its own alien
                        // image, and AnimStage picks the frame row.
                        B360.Game.Batch.Draw(B360.Graphics.Aliens, new Rectangle((int)mAlienPos.X + x * 52, (int)mAlienPos.Y + y * 52, 48, 48), new Rectangle(48 * y, 48 * AnimStage, 48, 48));
                    }
                }
            }

            if (mSupership != Vector2.Zero) {
                B360.Game.Batch.Draw(B360.Graphics.Supership, mSupership, new Rectangle(0, 24 * AnimStage, 48, 24));
            }

            for (int y = 0; y <= 4; y++) {
                for (int x = 0; x <= 9; x++) {
                    if (mAlienLasers[x, y] != Vector2.Zero) {
                        // Both kinds of bullet share one sheet: alien lasers use the 4 by 8 cell
                        // at x = 4 and player shots the one at x = 0, each drawn at double size.
                        B360.Game.Batch.Draw(B360.Graphics.Bullets, new Rectangle((int)mAlienLasers[x, y].X, (int)mAlienLasers[x, y].Y, 8, 16), new Rectangle(4, 0, 4, 8));
                    }
                }
            }

            for (int i = 0; i <= 19; i++) {
                if (mShooters[i] != Vector2.Zero) {
                    B360.Game.Batch.Draw(B360.Graphics.Bullets, new Rectangle((int)mShooters[i].X, (int)mShooters[i].Y, 8, 16), new Rectangle(0, 0, 4, 8));
                }
            }

            B360.Game.Batch.Draw(B360.Graphics.Player, mPlayerPos);

            if (Lives < 0) {
                // Dark overlay with alpha 180 over the 1280 by 720 screen.
                B360.Game.Batch.DrawRectangle(new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 180));

                string[] lines = new string[5];
                // The text block starts 132 px above screen centre, and yTop moves down by each
                // drawn line's height.
                int yTop = (int)(B360.Game.Center - new Vector2(0, 132)).Y;

                string title;

                if (!trialdead) {
                    title = "You Died";

                    lines[0] = "However you lasted until level " + Level.ToString();
                    lines[1] = "And you scored " + Score.ToString() + " points";
                    lines[2] = null;
                    lines[3] = "Press Start to return to the Menu";
                    lines[4] = null;
                } else {
                    title = "The Trial Has Ended";

                    lines[0] = "Buy the game to unlock levels 6 to infinity and swappable graphics";
                    lines[1] = "To buy, push Y from the main menu";
                    lines[2] = "You lasted until level " + Level.ToString();
                    lines[3] = "And you scored " + Score.ToString() + " points";
                    lines[4] = "Press Start to return to the Menu";
                }

                B360.Game.Batch.DrawBorderedText(mTitleFont, title, new Vector2(B360.Game.Center.X - mTitleFont.MeasureString(title).X / 2, yTop), Color.Black, Color.Lime, 1);
                yTop += (int)mTitleFont.MeasureString(title).Y;

                for (int i = 0; i <= 4; i++) {
                    if (lines[i] != null) {
                        Vector2 measure = mGameFont.MeasureString(lines[i]);
                        Vector2 pos = B360.Game.Center - measure / 2;
                        pos.Y = yTop;
                        yTop += (int)measure.Y;
                        B360.Game.Batch.DrawBorderedText(mGameFont, lines[i], pos, Color.Black, Color.SlateBlue, 2);
                    } else {
                        // A null entry leaves a blank gap one line high.
                        yTop += (int)(mGameFont.MeasureString("A").Y);
                    }
                }
                
            } else if (isPaused) {
                B360.Game.Batch.DrawRectangle(new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 180));

                string infoMessage = "Press Start to unpause or Back to quit to the main menu.";

                Vector2 measure = mGameFont.MeasureString(infoMessage) / 2;

                B360.Game.Batch.DrawBorderedText(mTitleFont, "Paused", B360.Game.Center - mTitleFont.MeasureString("Paused") / 2 - new Vector2(0, 50), Color.Black, Color.Lime, 1);
                B360.Game.Batch.DrawBorderedText(mGameFont, infoMessage, B360.Game.Center - measure, Color.Black, Color.SlateBlue, 2);
            } else if (luAlpha > 0.0f) {
                // The banner names Level + 1 because it shows before StartWave raises Level; its
                // alpha follows luAlpha.
                string uLevel = "Level " + (Level + 1).ToString();
                B360.Game.Batch.DrawBorderedText(mTitleFont, uLevel, B360.Game.Center - mTitleFont.MeasureString(uLevel) / 2 - new Vector2(0, 50), new Color(0, 0, 0, (int)(255.0f * luAlpha)), new Color(0, (int)(255.0f * luAlpha), 0, (int)(255.0f * luAlpha)), 1);
            }

            base.Draw(gameTime);
        }
    }
}
