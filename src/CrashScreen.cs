/*
 * Shows an exception's text in white on a black 1280x720 screen until pad one holds Back. The
 * constructor turns the error into a string, LoadContent builds the batch and font, and Draw
 * renders that string every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HeyAliens
{
    /// <summary>
    /// The last resort when GPOD itself fails: the error in plain text, Back to exit.
    /// </summary>
    public class CrashScreen : Game
    {
        private GraphicsDeviceManager mGfxManager;
        private SpriteBatch mSpriteBatch;
        private SpriteFont mFont;
        private string mErrString;

        /// <summary>
        /// Shows the error that GPOD could not show
        /// </summary>
        /// <param name="e">Error to display</param>
        public CrashScreen(Exception e)
        {
            mGfxManager = new GraphicsDeviceManager(this);
            mGfxManager.PreferredBackBufferWidth = 1280;
            mGfxManager.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            // ToString keeps the exception type, message and stack trace in one string, and a null
            // e throws here.
            mErrString = e.ToString();
        }

        protected override void LoadContent()
        {
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            // Draw uses both fields, and LoadContent runs before the first Draw.
            mFont = Content.Load<SpriteFont>(UIHelper.FontOptions.Standard);
        }

        protected override void Update(GameTime pTime)
        {
            base.Update(pTime);
            // This reads whether Back is held now, not whether it was just pressed, so a Back
            // already down exits on the first update.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                Exit();
            }
        }

        protected override void Draw(GameTime pTime)
        {
            GraphicsDevice.Clear(Color.Black);
            mSpriteBatch.Begin();
            // DrawString does not wrap text, but each line break in the trace starts a new line
            // from the title-safe corner.
            mSpriteBatch.DrawString(mFont, mErrString, new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y), Color.White);
            mSpriteBatch.End();
            base.Draw(pTime);
        }
    }
}
