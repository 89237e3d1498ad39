/*
 * A splash screen that fades a centred image in, holds it, fades it out, then switches itself to
 * the start screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace HeyAliens {
  public class ScrSplash : Screen {

    #region "Building..."

    public ScrSplash ( ) : base ( UIHelper.ScreenNames.Splash ) {
      mStartImage = B360.Game.Content.Load<Texture2D> ( "TinyWizardW" );

      // Half the image size, so Center minus this places the image's middle on the screen centre.
      mHImageSize = new Vector2 ( mStartImage.Width, mStartImage.Height ) / 2.0f;
    }

    protected Texture2D mStartImage;

    protected Vector2 mHImageSize;

    #endregion


    #region "Update, Start, Stop and Draw"

    public override void Start ( ) {
      base.Start ( );
    }

    protected float mSIAlpha = 0.0f;
    protected float mSIChange = 0.01f;

    public override void Update ( GameTime gameTime ) {
      mSIAlpha += mSIChange;

      // Alpha climbs 0.01 per update, but Draw clamps it to 1, so 1.0 to 2.0 is about 100 opaque
      // updates; then it restarts at 1.0 and falls 0.02 per update.
      if ( mSIAlpha >= 2.0f ) {
        mSIChange = -0.02f;
        mSIAlpha = 1.0f;
      }

      // Falling from 0 to -0.5 takes about 25 blank updates before the switch.
      if ( mSIAlpha <= -0.5f ) {
        B360.Game.SetActiveScreen ( B360.Game.GetScreenIDByName ( UIHelper.ScreenNames.Start ) );
      }
      base.Update ( gameTime );
    }

    public override void Stop ( ) {
      base.Stop ( );
    }

    public override void Draw ( GameTime gameTime ) {
      B360.Game.Batch.Draw ( mStartImage, B360.Game.Center - mHImageSize, Color.White * MathHelper.Clamp ( mSIAlpha, 0, 1 ) );
      base.Draw ( gameTime );
    }

    #endregion

  }
}
