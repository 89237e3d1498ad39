/*
 * Wraps one controller slot. Update must run once per frame: it moves the current reading into the
 * previous state and reads a new one, and Pressed and Released compare the two to find edges. It
 * also exposes the slot's signed-in gamer and whether they may buy content, and runs a timed
 * vibration that Update stops once game time passes the deadline.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace HeyAliens {
  public class X360Pad {

    #region Properties

    protected GamePadState mState;
    public GamePadState State {
      get {
        return mState;
      }
    }

    protected GamePadState mPrev;
    public GamePadState PreviousState {
      get {
        return mPrev;
      }
    }

    protected PlayerIndex mIndex;

    public SignedInGamer Gamer {
      get {
        return Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[mIndex];
      }
    }

    public bool CanBuyGame {
      get {
        // The null check comes first and short-circuits, so a slot with no gamer returns false
        // without touching its properties.
        return
          (this.Gamer != null) &&
          (this.Gamer.IsSignedInToLive) &&
          (this.Gamer.Privileges.AllowPurchaseContent);
      }
    }

    #endregion

    #region "Building and Tearing Down"

    public X360Pad ( PlayerIndex pIndex ) {
      mIndex = pIndex;
      // Both states start from the same reading, so a button already held at construction never
      // counts as Pressed.
      mPrev = GamePad.GetState ( mIndex );
      mState = mPrev;
    }

    #endregion

    #region "GamePad access functions"

    public bool Pressed ( Buttons pButton ) {
      return ( State.IsButtonDown ( pButton ) && PreviousState.IsButtonUp ( pButton ) );
    }

    public bool Released ( Buttons pButton ) {
      return ( State.IsButtonUp ( pButton ) && PreviousState.IsButtonDown ( pButton ) );
    }

    public void Update ( GameTime pTime ) {
      mTime = pTime;
      mPrev = mState;
      mState = GamePad.GetState ( mIndex );

      //Check for our vibration timer
      if ( mVibrateStop > 0 ) {
        if ( mTime.TotalGameTime.TotalMilliseconds >= mVibrateStop ) {
          mVibrateStop = 0;
          StopVibrate ( );
        }
      }
    }

    /// <summary>
    /// Sets no timer; the motors run until StopVibrate or a timed Vibrate ends them.
    /// </summary>
    public void StartVibrate ( float pLeftStrength, float pRightStrenth ) {
      GamePad.SetVibration ( mIndex, pLeftStrength, pRightStrenth );
    }

    public void StopVibrate ( ) {
      GamePad.SetVibration ( mIndex, 0, 0 );
    }

    /// <summary>
    /// Zero means no timer is pending.
    /// </summary>
    protected double mVibrateStop;
    protected GameTime mTime;

    /// <summary>
    /// Uses the time saved by the last Update, so Update must have run first. Example: at 5000 ms,
    /// Vibrate(300, ...) sets the stop to 5300, and the first Update at or after 5300 stops it.
    /// </summary>
    public void Vibrate ( double pVibrateTime, float pLeftStrength, float pRightStrenth ) {
      StartVibrate ( pLeftStrength, pRightStrenth );
      mVibrateStop = ( mTime.TotalGameTime.TotalMilliseconds + pVibrateTime );
    }

    #endregion

  }
}
