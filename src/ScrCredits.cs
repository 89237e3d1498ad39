/*
 * Shows a single credits image and returns to the main menu when Back or B is pressed on the
 * active pad.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HeyAliens
{
    /// <summary>
    /// The Game Credits
    /// </summary>
    public class ScrCredits : Screen
    {
        #region Variables

        //Credits image
        protected Texture2D mCredits;

        #endregion

        #region Game State Management

        public ScrCredits()
            : base(UIHelper.ScreenNames.Credits)
        {
            // The image loads once per screen object, at construction rather than in Start.
            mCredits = B360.Game.Content.Load<Texture2D>("Credits");
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Update(GameTime gameTime)
        {
            //Return to MainMenu if Back or B is pressed
            if (B360.Game.ActivePad.Pressed(Buttons.Back) || B360.Game.ActivePad.Pressed(Buttons.B))
            {
                B360.Sounds.MenuCancel.Play();
                // Plays the cancel sound and then switches screens; base.Update still runs
                // afterwards in this same call.
                B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.MainMenu));
            }
            base.Update(gameTime);
        }

        public override void Stop()
        {
            base.Stop();
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            //Draw the credits image
            if (mCredits != null)
            {
                B360.Game.Batch.Draw(mCredits, Vector2.Zero, Color.White);
            }

            base.Draw(gameTime);
        }

        #endregion
    }
}
