using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace DalriNo {
    /// <summary>
    /// Meets another console in a sync session and swaps a sync target's records with it.
    /// </summary>
    public class OnlineDataSyncManager : GameComponent {
        protected int mGameId;
        protected SignedInGamer mGamer;
        protected IOnlineSyncTarget mTarget;
        protected NetworkSession mSession;
        protected PacketWriter mWriter = new PacketWriter();
        protected PacketReader mReader = new PacketReader();
        protected bool mSyncing;
        protected bool mSynced;
        protected bool mStopping;
        protected AfterStopDelegate mAfterStop;

        /// <summary>
        /// Creates the manager, stopped.
        /// </summary>
        /// <param name="pGameId">Tells this game's sync sessions from other games'.</param>
        /// <param name="pGame">The game it runs in.</param>
        public OnlineDataSyncManager(int pGameId, Game pGame) : base(pGame) {
            mGameId = pGameId;
        }

        /// <summary>
        /// Starts syncing the target for the gamer.
        /// </summary>
        public void start(SignedInGamer pGamer, IOnlineSyncTarget pTarget) {
            mGamer = pGamer;
            mTarget = pTarget;
        }

        /// <summary>
        /// Leaves the session and stops syncing, then calls afterStop.
        /// </summary>
        /// <param name="pAfterStop">Called once stopped, may be null.</param>
        /// <param name="pWait">Let an exchange under way finish first.</param>
        public void stop(AfterStopDelegate pAfterStop, bool pWait) {
            // With pWait, stopping is deferred while a record is out; Update finishes the stop
            // once mSyncing clears, and only then calls pAfterStop.
            if (pWait && mSyncing) {
                mStopping = true;
                mAfterStop = pAfterStop;
                return;
            }
            if (mSession != null) {
                mSession.Dispose();
                mSession = null;
            }
            // Clearing the target is what keeps Update from connecting again.
            mTarget = null;
            mSyncing = false;
            mSynced = false;
            mStopping = false;
            if (pAfterStop != null) {
                pAfterStop();
            }
        }

        /// <summary>
        /// Joins or creates the sync session, then runs one exchange once another console is in it.
        /// </summary>
        public override void Update(GameTime gameTime) {
            if (mTarget != null) {
                if (mSession == null) {
                    // Connect always sets mSession, by joining or creating, so the calls below
                    // rely on it.
                    Connect();
                }
                mSession.Update();
                Exchange();
                // This runs after Exchange, so a reply read this frame lets a waiting stop finish
                // in the same frame.
                if (mStopping && !mSyncing) {
                    stop(mAfterStop, false);
                }
            }
            base.Update(gameTime);
        }

        protected void Connect() {
            NetworkSessionProperties tProperties = new NetworkSessionProperties();
            // Slot 0 carries the game id, so Find only returns sessions made with the same id.
            tProperties[0] = mGameId;
            SignedInGamer[] tGamers = { mGamer };
            AvailableNetworkSessionCollection tFound = NetworkSession.Find(NetworkSessionType.PlayerMatch, tGamers, tProperties);
            if (tFound.Count > 0) {
                mSession = NetworkSession.Join(tFound[0]);
            } else {
                // At most two gamers, with no private slots: this console and one other.
                mSession = NetworkSession.Create(NetworkSessionType.PlayerMatch, tGamers, 2, 0, tProperties);
            }
        }

        protected void Exchange() {
            // Only the first local gamer takes part.
            LocalNetworkGamer tLocal = mSession.LocalGamers[0];
            // One exchange per session: mSynced blocks another until stop, and nothing is sent
            // before a remote gamer is in.
            if (!mSyncing && !mSynced && mSession.RemoteGamers.Count > 0) {
                mTarget.startSynchronization();
                mTarget.prepareForSending();
                mTarget.writeTransferRecord(mWriter);
                tLocal.SendData(mWriter, SendDataOptions.ReliableInOrder);
                mSyncing = true;
            }
            // Any data counts as the other side's record; every pending packet is read, then
            // synchronization ends once.
            if (mSyncing && tLocal.IsDataAvailable) {
                while (tLocal.IsDataAvailable) {
                    NetworkGamer tSender;
                    tLocal.ReceiveData(mReader, out tSender);
                    mTarget.readTransferRecord(mReader);
                }
                mTarget.endSynchronization();
                mSyncing = false;
                mSynced = true;
            }
            // The other console left before replying: synchronization ends without mSynced, so a
            // newcomer in the same session starts a fresh exchange.
            if (mSyncing && mSession.RemoteGamers.Count == 0) {
                mTarget.endSynchronization();
                mSyncing = false;
            }
        }
    }
}
