/*
 * Shows a caught exception on a standalone crash screen. The constructor stores the exception text
 * and a fixed header message. LoadContent loads seven sizes of debug font and lays out a bordered
 * header box. Update polls all four gamepads to exit, resize and scroll the error text, and Draw
 * paints that text first and the header box over it. mErrSize must be remeasured whenever
 * mDebugSize changes, because Update clamps the scroll position with it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HeyAliens
{
    public class GPOD : Game
    {
        /// <summary>
        /// Total game time in milliseconds of the last A or B resize, used to allow at most one
        /// size step per 100 ms.
        /// </summary>
        private double mLastTime;

        private GraphicsDeviceManager mGfxManager;
        private SpriteBatch mSpriteBatch;
        private SpriteFont[] mDebugFont = new SpriteFont[7];
        /// <summary>
        /// Index into mDebugFont; it starts at 2 and Update keeps it within 0 to 6, the seven
        /// loaded fonts.
        /// </summary>
        private int mDebugSize = 2;
        private string mErrString;
        private string mTopString;
        private Vector2 mTextPos;
        /// <summary>
        /// mTopRectB is the outer LimeGreen rectangle and mTopRect the black one a pixel inside it,
        /// so drawing both leaves a one-pixel border.
        /// </summary>
        private Rectangle mTopRect;
        private Rectangle mTopRectB;
        /// <summary>
        /// Size of mErrString in the current debug font; the scroll clamping in Update depends on
        /// it.
        /// </summary>
        private Vector2 mErrSize;

        private Texture2D mPixel;

        private Texture2D mGPODTex;
        private Vector2 mGPODPos;

        /// <summary>
        /// Initialize the lovely little GPOD screen with the error :)
        /// </summary>
        /// <param name="e">Error to display</param>
        public GPOD(Exception e)
        {
            mGfxManager = new GraphicsDeviceManager(this);
            mGfxManager.PreferredBackBufferWidth = 1280;
            mGfxManager.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            mTopString = "Sorry! The game has encountered a critical error and been forced to close.\n"
+ "The following would be useful to help prevent these problems in the future.\n"
+ "Use the right stick to move the text.\n"
+ "Press A to make the text Larger, B to make the text Smaller and Back to exit.";
            // ToString gives the exception type, message and stack trace, which is the text the
            // screen shows.
            mErrString = e.ToString();
        }

        /// <summary>
        /// Draws a 1x1 texture as a rectangle
        /// </summary>
        /// <param name="pDestination"></param>
        /// <param name="pColor"></param>
        protected void DrawRect(Rectangle pDestination, Color pColor)
        {
            mSpriteBatch.Draw(mPixel, pDestination, pColor);
        }

        /// <summary>
        /// Draws error, GPOD logo and box
        /// </summary>
        /// <param name="pTime"></param>
        protected override void Draw(GameTime pTime)
        {
            GraphicsDevice.Clear(Color.Black);
            mSpriteBatch.Begin();
            // The error text is drawn before the header box, so the box covers any part of it
            // scrolled up underneath.
            mSpriteBatch.DrawString(mDebugFont[mDebugSize], mErrString, mTextPos, Color.Lime);
            DrawRect(mTopRectB, Color.LimeGreen);
            DrawRect(mTopRect, Color.Black);
            // The header uses font 4, the same font LoadContent measured to size the box.
            mSpriteBatch.DrawString(mDebugFont[4], mTopString, new Vector2(mTopRect.X + 2, mTopRect.Y + 2), Color.Lime);
            mSpriteBatch.Draw(mGPODTex, mGPODPos, Color.White);
            mSpriteBatch.End();
            base.Draw(pTime);
        }

        /// <summary>
        /// Loads fonts, textures, setting positions for the text
        /// </summary>
        protected override void LoadContent()
        {
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            for (int i = 0; i < 7; i++)
            {
                // Asset names are "Debug1" followed by the index, so this loads "Debug10" through
                // "Debug16".
                mDebugFont[i] = Content.Load<SpriteFont>("Fonts\\Debug1" + i);
            }
            mPixel = Content.Load<Texture2D>("Pixel");
            mGPODTex = Content.Load<Texture2D>("GPOD");
            // The outer box sits 4 pixels inside the title safe area on the left, top and right,
            // and is as tall as the header text in font 4 plus 4 pixels.
            mTopRectB = new Rectangle(GraphicsDevice.Viewport.TitleSafeArea.X + 4, GraphicsDevice.Viewport.TitleSafeArea.Y + 4, GraphicsDevice.Viewport.TitleSafeArea.Width - 8, (int)mDebugFont[4].MeasureString(mTopString).Y + 4);
            mTopRect = new Rectangle(mTopRectB.X + 1, mTopRectB.Y + 1, mTopRectB.Width - 2, mTopRectB.Height - 2);
            // The logo goes at the box's top right with a 2 pixel margin.
            mGPODPos = new Vector2(mTopRect.Right - mGPODTex.Width - 2, mTopRect.Y + 2);
            mTextPos = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, mTopRect.Bottom + 8);
            mErrSize = mDebugFont[mDebugSize].MeasureString(mErrString);
        }

        /// <summary>
        /// Updates for Back to Quit, A/B to change font size, Y to Crash and Thumbstick to move text around.
        /// </summary>
        /// <param name="pTime"></param>
        protected override void Update(GameTime pTime)
        {
            base.Update(pTime);
            // Update does not return after Exit, so the rest of the method still runs this frame.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
                || GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Pressed
                || GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Pressed
                || GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Pressed)
            {
                Exit(); //Quit if back is pressed
            }
            // A held A or B changes the font by one step per 100 ms. If A and B are held together,
            // the increase and decrease cancel out in the same pass.
            if (pTime.TotalGameTime.TotalMilliseconds - mLastTime > 100)
            {
                if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed)
                {
                    mDebugSize++;
                    if (mDebugSize > 6)
                    {
                        mDebugSize = 6;
                    }
                    mLastTime = pTime.TotalGameTime.TotalMilliseconds;
                    // Remeasures the text so the scroll clamp below uses the new size.
                    mErrSize = mDebugFont[mDebugSize].MeasureString(mErrString);
                }
                if (GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Two).Buttons.B == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Three).Buttons.B == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Four).Buttons.B == ButtonState.Pressed)
                {
                    mDebugSize--;
                    if (mDebugSize < 0)
                    {
                        mDebugSize = 0;
                    }
                    mLastTime = pTime.TotalGameTime.TotalMilliseconds;
                    mErrSize = mDebugFont[mDebugSize].MeasureString(mErrString);
                }
            }
            // Y on pad one throws a NullReferenceException out of Update; the method summary calls
            // this the crash button.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Y == ButtonState.Pressed)
            {
                throw new NullReferenceException();
            }
            Vector2 tMov = Vector2.Zero;
            // Right stick X from all four pads is summed, so two pads pushed fully right give 2,
            // and the text moves 8 pixels that frame.
            tMov.X = (GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.X
                + GamePad.GetState(PlayerIndex.Two).ThumbSticks.Right.X
                + GamePad.GetState(PlayerIndex.Three).ThumbSticks.Right.X
                + GamePad.GetState(PlayerIndex.Four).ThumbSticks.Right.X);
            // Y is negated because stick up is positive while screen Y grows downward.
            tMov.Y = -(GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.Y
                + GamePad.GetState(PlayerIndex.Two).ThumbSticks.Right.Y
                + GamePad.GetState(PlayerIndex.Three).ThumbSticks.Right.Y
                + GamePad.GetState(PlayerIndex.Four).ThumbSticks.Right.Y);
            mTextPos += (tMov * 4);
            // These clamps keep part of the text over the screen centre. The left and top edges
            // may not pass half the viewport, and the right and bottom edges may not fall to or
            // below it. With a 1280-wide viewport and text 600 wide, X stays between 40 and 640.
            if (mTextPos.X > GraphicsDevice.Viewport.Width / 2)
            {
                mTextPos.X = GraphicsDevice.Viewport.Width / 2;
            }
            if (mTextPos.Y > GraphicsDevice.Viewport.Height / 2)
            {
                mTextPos.Y = GraphicsDevice.Viewport.Height / 2;
            }
            if (mTextPos.X + mErrSize.X <= GraphicsDevice.Viewport.Width / 2)
            {
                mTextPos.X = GraphicsDevice.Viewport.Width / 2 - mErrSize.X;
            }
            if (mTextPos.Y + mErrSize.Y <= GraphicsDevice.Viewport.Height / 2)
            {
                mTextPos.Y = GraphicsDevice.Viewport.Height / 2 - mErrSize.Y;
            }
        }
    }
}
