/*
 * The title screen. A planet sprite swings across the window while "Press Start" pulses. It waits
 * for Start on any of four pads, or Space on the keyboard for player one, and insists that the
 * player is signed in. A signed-out press opens the sign-in guide; once the guide closes, the
 * start is retried for that player. A signed-in press makes that pad the engine's active player,
 * prompts for a storage device that then loads saved scores, and may start online score sync. It
 * also sets mStartPressed, so the next Update plays a sound and moves to the main menu.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EasyStorage;
#endregion

namespace HeyAliens
{
    public class ScrStart : Screen
    {
        protected Texture2D mStartImage;
        protected SpriteFont mStartFont;
        protected bool mReqSignIn;
        protected bool mTrySignIn;
        protected PlayerIndex mPlayer;
        protected Vector2 orbitCoordsS;
        protected Vector2 orbitCoordsE;
        protected Vector2 orbitLoc;
        protected Vector2 lastLoc;
        protected bool mStartPressed;
        /// <summary>
        /// The label's alpha bounces between mSIMinimum and mSIMaximum by mSIChange per Update, not
        /// per second: from 1 it takes 50 updates to reach 0.5, then 50 more to climb back.
        /// </summary>
        protected float mSIAlpha = 1f;
        protected float mSIChange = -0.01f;
        protected float mSIMinimum = 0.5f;
        protected float mSIMaximum = 1f;

        public ScrStart() : base(UIHelper.ScreenNames.Start)
        {
            mStartImage = B360.Game.Content.Load<Texture2D>("Planet");
            mStartFont = B360.Game.Content.Load<SpriteFont>("Fonts\\StartFont");
            // The orbit end points. The sprite is drawn 16 pixels up and left of the current orbit
            // point.
            orbitCoordsS = new Vector2(372, 300);
            orbitCoordsE = new Vector2(906, 420);
        }

        /// <summary>
        /// Initalizes this screen.
        /// </summary>
        public override void Start()
        {
            base.Start();
            mStartPressed = false;
            ((AliensGame)B360.Game).PlayMusic();
        }

        /// <summary>
        /// Updates this screen.
        /// </summary>
        /// <param name="gameTime">The current timing.</param>
        public override void Update(GameTime gameTime)
        {
            // The switch happens one Update after StartGame. In that frame the orbit and pulse are
            // not advanced and base.Update is skipped.
            if (mStartPressed)
            {
                B360.Sounds.Title.Play();
                mStartPressed = false;
                B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.MainMenu));
            }
            else
            {
                lastLoc = orbitLoc;
                // Sin(t·1.3) lies in −1..1, so (sin + 1) / 2 lies in 0..1 and the planet moves
                // smoothly between the two end points. At t = 0 it sits midway, at (639, 360).
                // lastLoc is saved first so Draw can tell the direction of travel.
                orbitLoc = Vector2.Lerp(orbitCoordsS, orbitCoordsE, ((float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 1.3) + 1f) / 2f);

                mSIAlpha += mSIChange;
                if (mSIAlpha <= mSIMinimum)
                {
                    mSIChange = 0.01f;
                    mSIAlpha = mSIMinimum;
                }
                if (mSIAlpha >= mSIMaximum)
                {
                    mSIChange = -0.01f;
                    mSIAlpha = mSIMaximum;
                }
                // The sign-in guide opens here, in a later Update rather than inside StartGame,
                // and only while no guide is visible. mReqSignIn is cleared before the call, so if
                // ShowSignIn throws, it is not retried every frame.
                if (mReqSignIn)//Required sign-in matters, show the blade.
                {
                    if (!Guide.IsVisible)
                    {
                        mReqSignIn = false;
                        try
                        {
                            Guide.ShowSignIn(1, false);
                            mTrySignIn = true;
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // After the guide closes, the remembered player is checked once. If they
                    // signed in, the game starts for them without another press.
                    if (mTrySignIn && !Guide.IsVisible)
                    {
                        mTrySignIn = false;
                        if (Gamer.SignedInGamers[mPlayer] != null)
                        {
                            StartGame(mPlayer);
                        }
                    }
                    // Pads are polled from One to Four, so in a frame only the lowest-numbered pad
                    // holding Start counts. This reads held state, not a fresh press.
                    if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Space))
                    {
                        StartGame(PlayerIndex.One);
                    }
                    else if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                    {
                        StartGame(PlayerIndex.Two);
                    }
                    else if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                    {
                        StartGame(PlayerIndex.Three);
                    }
                    else if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                    {
                        StartGame(PlayerIndex.Four);
                    }
                }
                base.Update(gameTime);
            }
        }

        /// <summary>
        /// Starts the game button handling.
        /// </summary>
        /// <param name="pPlayer">The player who pressed start.</param>
        protected void StartGame(PlayerIndex pPlayer)
        {
            // Stored so the check after the guide closes can start the game for the same pad.
            mPlayer = pPlayer;
            if (Gamer.SignedInGamers[pPlayer] == null)
            {//Required Gamer
                mReqSignIn = true;
            }
            else
            {
                mReqSignIn = false;
                B360.Game.ActivePlayer = pPlayer;
                mStartPressed = true;
                // A new SharedSaveDevice component is added on each signed-in start. Both
                // cancelling the selector and disconnecting the device are answered with
                // SaveDeviceEventResponse.Force.
                SharedSaveDevice dev = new SharedSaveDevice();
                B360.Game.Components.Add(dev);
                dev.DeviceSelectorCanceled += (s, e) => e.Response = SaveDeviceEventResponse.Force;
                dev.DeviceDisconnected += (s, e) => e.Response = SaveDeviceEventResponse.Force;
                try
                {
                    dev.PromptForDevice();
                    // When a device is chosen, it becomes B360.SaveDevice, which SaveScores and
                    // LoadScores use. LoadScores reads the score file only if it exists.
                    dev.DeviceSelected += (s, e) =>
                    {
                        B360.SaveDevice = (SaveDevice)s;
                        B360.Game.LoadScores();
                    };
                    // Sync starts only in the full game, for an active gamer who is signed in to
                    // Live and has the online-session privilege. The null check comes first, so
                    // the later checks never dereference a null gamer.
                    if (!Guide.IsTrialMode && B360.Game.ActivePad.Gamer != null && B360.Game.ActivePad.Gamer.IsSignedInToLive && B360.Game.ActivePad.Gamer.Privileges.AllowOnlineSessions)
                    {
                        B360.Game.mSyncManager.start(B360.Game.ActivePad.Gamer, B360.scoreSync);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Stops this screen.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
        }

        /// <summary>
        /// Draws this screen.
        /// </summary>
        /// <param name="gameTime">The current timing.</param>
        public override void Draw(GameTime gameTime)
        {
            // The planet is drawn before the text while moving left and after it while moving
            // right. It therefore passes behind the label on one half of the swing and in front of
            // it on the other. When the position has not changed, the planet is not drawn.
            if (lastLoc.X > orbitLoc.X)
            {
                B360.Game.Batch.Draw(mStartImage, orbitLoc - new Vector2(16, 16));
            }
            // The text is centred on the window, and its fill colour is scaled by the pulsing
            // mSIAlpha.
            B360.Game.Batch.DrawBorderedText(mStartFont, "Press Start", B360.Game.Center - (mStartFont.MeasureString("Press Start") / 2f), Color.Black, Color.Lime * mSIAlpha, 1);
            if (lastLoc.X < orbitLoc.X)
            {
                B360.Game.Batch.Draw(mStartImage, orbitLoc - new Vector2(16, 16));
            }

            base.Draw(gameTime);
        }
    }
}
