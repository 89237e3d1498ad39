// Stand-in for Xbox LIVE's Microsoft.Xna.Framework.GamerServices (sign-in, guide, trial, marketplace).
// It is not the real service: a local profile signs in, billing always answers unpaid (trial).
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Runs the guide: signs in a local profile after ShowSignIn and closes the guide.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game pGame)
            : base(pGame)
        {
        }

        public override void Update(GameTime gameTime)
        {
            if (Guide.mSignInPending)
            {
                Guide.mSignInPending = false;
                Gamer.SignedInGamers.SignInFirstFree(Environment.UserName);
            }
            Guide.IsVisible = false;
            base.Update(gameTime);
        }
    }

    /// <summary>
    /// The guide: sign-in pane, marketplace and trial state.
    /// </summary>
    public static class Guide
    {
        internal static bool mSignInPending;

        /// <summary>
        /// True while the guide is open.
        /// </summary>
        public static bool IsVisible { get; internal set; }

        /// <summary>
        /// The game is never bought here, so it is in trial while SimulateTrialMode is set.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static void ShowSignIn(int pPaneCount, bool pOnlineOnly)
        {
            IsVisible = true;
            mSignInPending = true;
        }

        /// <summary>
        /// Opens the marketplace; the purchase never completes.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex pPlayer)
        {
            IsVisible = true;
        }

        /// <summary>
        /// Signs the gamer at that index out, as the console's guide would.
        /// </summary>
        public static void SignOut(PlayerIndex pPlayer)
        {
            Gamer.SignedInGamers.mGamers[(int)pPlayer] = null;
        }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
    }

    public class SignedInGamerCollection
    {
        internal SignedInGamer[] mGamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex pIndex] { get { return mGamers[(int)pIndex]; } }

        internal void SignInFirstFree(string pGamertag)
        {
            int tIndex = Array.IndexOf(mGamers, null);
            if (tIndex >= 0)
            {
                mGamers[tIndex] = new SignedInGamer(pGamertag, (PlayerIndex)tIndex);
            }
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string pGamertag, PlayerIndex pIndex)
        {
            Gamertag = pGamertag;
            PlayerIndex = pIndex;
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return true; } }
        public GamerPrivileges Privileges { get; private set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public class GamerPrivileges
    {
        public bool AllowOnlineSessions { get { return true; } }
        public bool AllowPurchaseContent { get { return true; } }
    }

    public class GamerProfile
    {
        /// <summary>
        /// A blank 1x1 PNG stands in for the gamer picture.
        /// </summary>
        public Stream GetGamerPicture()
        {
            return new MemoryStream(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        }
    }
}
