/*
 * Shows a message texture in the centre of the screen and, when the A button is held on any of the
 * four controllers, switches to the start screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HeyAliens
{
    public class ScrSIChange : Screen
    {
        protected Texture2D mMessage;

        public ScrSIChange() : base(UIHelper.ScreenNames.ChangedSignIn)
        {
            mMessage = B360.Game.Content.Load<Texture2D>("sichange");
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Update(GameTime gameTime)
        {
            // Reads all four pads directly instead of one active pad, so any controller can
            // confirm; the test is for the button being down, not for a new press.
            if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed)
            {
                StartScreen();
            }
            base.Update(gameTime);
        }

        protected void StartScreen()
        {
            B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.Start));
        }

        public override void Stop()
        {
            base.Stop();
        }

        public override void Draw(GameTime gameTime)
        {
            // Centres the texture by subtracting half its width and height from the screen centre.
            B360.Game.Batch.Draw(mMessage, B360.Game.Center - new Vector2(mMessage.Width / 2, mMessage.Height / 2), Color.White);
            base.Draw(gameTime);
        }
    }
}
