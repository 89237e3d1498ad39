using System.IO;
using Microsoft.Xna.Framework.Net;
using DalriNo;

namespace HeyAliens
{
    /// <summary>
    /// Sync high scores across a network
    /// </summary>
    public class ScoreSync : IOnlineSyncTarget
    {
        /*---PUBLIC CONSTANTS---*/
        public const byte MARKER_ENTRY = 0;
        private const byte MARKER_CONTAINER_END = 85;

        /*---PRIVATE VARIABLES*/
        private bool mChanged;
        /// <summary>
        /// Holds the last twenty entries read from the network.
        /// </summary>
        private Score[] Scores = new Score[20];
        private readonly object SYNC = new object();

        /*---PUBLIC METHODS---*/

        /// <summary>
        /// Create default sync target object
        /// </summary>
        public ScoreSync()
        {

        }

        /// <summary>
        /// Read new data from the network
        /// </summary>
        /// <param name="reader">The packet reader</param>
        public ScoreSync(BinaryReader reader)
        {
            try
            {
                // Entries arrive as twenty name/score pairs, in the same order writeTransferRecord
                // writes them.
                for (int i = 0; i < 20; i++)
                {
                    Scores[i] = new Score(reader.ReadString(), reader.ReadInt32());
                }
            }
            catch { }
        }

        /// <summary>
        /// Called when the sync is beginning
        /// </summary>
        public void startSynchronization()
        {
            mChanged = false;
        }

        /// <summary>
        /// Called when the sync has ended
        /// </summary>
        public void endSynchronization()
        {
            if (mChanged)
            {
                mChanged = false;
            }
        }

        /// <summary>
        /// Prepare the object for sending to the server
        /// </summary>
        public void prepareForSending()
        {
            //Donothing
        }

        /// <summary>
        /// Called when recieving syncronized data over the network
        /// </summary>
        /// <param name="reader">The PacketReader</param>
        public bool readTransferRecord(PacketReader reader)
        {
            // Serialises reads so two records never fill Scores at the same time.
            lock (SYNC)
            {
                try
                {
                    for (int i = 0; i < 20; i++)
                    {
                        Scores[i] = new Score(reader.ReadString(), reader.ReadInt32());
                    }
                }
                catch { }
                // Sorting highest first means the top received scores are the ones copied into the
                // local table. SortScores then ranks them among the local entries.
                System.Array.Sort(Scores, B360.scoreSorter);
                for (int i = 0; i < 9; i++) //Search into the 10-20 list (11-20 on a leaderboard)
                {
                    B360.Game.Scores[i + 10] = Scores[i];
                }
                B360.Game.SortScores();
            }

            return true;
        }

        /// <summary>
        /// Called when sending syncronized data over the network
        /// </summary>
        /// <param name="writer">The PacketWriter</param>
        public bool writeTransferRecord(Microsoft.Xna.Framework.Net.PacketWriter writer)
        {
            // Writes B360.Game.Scores entries 0 to 19 as a name followed by a score. The table
            // must hold at least twenty entries, and the readers expect exactly this layout.
            for (int i = 0; i < 20; i++)
            {
                writer.Write(B360.Game.Scores[i].Name);
                writer.Write(B360.Game.Scores[i].GameScore);
            }

            return true;
        }
    }
}
