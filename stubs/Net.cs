// Stand-in for Xbox LIVE / System Link networking, Microsoft.Xna.Framework.Net.
// Its sessions live in this process: every console that shares a session runs in it too.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        PlayerMatch
    }

    public enum SendDataOptions
    {
        ReliableInOrder
    }

    /// <summary>
    /// Eight searchable values that tell one kind of session from another.
    /// </summary>
    public class NetworkSessionProperties
    {
        internal int?[] mValues = new int?[8];

        public int? this[int pIndex] { get { return mValues[pIndex]; } set { mValues[pIndex] = value; } }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T>
    {
        internal GamerCollection(IList<T> pGamers)
            : base(pGamers)
        {
        }
    }

    public class NetworkGamer
    {
        internal NetworkGamer()
        {
        }
    }

    /// <summary>
    /// A gamer of this console in a session: sends to the others and keeps what they send.
    /// </summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        internal Queue<KeyValuePair<NetworkGamer, byte[]>> mInbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();
        internal List<NetworkGamer> mSession;

        internal LocalNetworkGamer(List<NetworkGamer> pSession)
        {
            mSession = pSession;
        }

        public bool IsDataAvailable { get { return mInbox.Count > 0; } }

        /// <summary>
        /// Sends the packet to every other gamer in the session and empties the writer.
        /// </summary>
        public void SendData(PacketWriter pData, SendDataOptions pOptions)
        {
            pData.Flush();
            MemoryStream tStream = (MemoryStream)pData.BaseStream;
            byte[] tPacket = tStream.ToArray();
            foreach (LocalNetworkGamer tGamer in mSession.Where(g => g != this))
            {
                tGamer.mInbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, tPacket));
            }
            tStream.SetLength(0);
        }

        /// <summary>
        /// Puts the next packet into the reader, at its start.
        /// </summary>
        public int ReceiveData(PacketReader pData, out NetworkGamer pSender)
        {
            KeyValuePair<NetworkGamer, byte[]> tPacket = mInbox.Dequeue();
            MemoryStream tStream = (MemoryStream)pData.BaseStream;
            tStream.SetLength(0);
            tStream.Write(tPacket.Value, 0, tPacket.Value.Length);
            tStream.Position = 0;
            pSender = tPacket.Key;
            return tPacket.Value.Length;
        }
    }

    /// <summary>
    /// A session found by NetworkSession.Find, with the gamers that would join it.
    /// </summary>
    public class AvailableNetworkSession
    {
        internal NetworkSession.Hosted mHosted;
        internal IEnumerable<SignedInGamer> mLocalGamers;
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> pSessions)
            : base(pSessions)
        {
        }
    }

    /// <summary>
    /// One console's place in a session.
    /// </summary>
    public class NetworkSession : IDisposable
    {
        internal class Hosted
        {
            public NetworkSessionType Type;
            public NetworkSessionProperties Properties;
            public int MaxGamers;
            public List<NetworkGamer> Gamers = new List<NetworkGamer>();
        }

        internal static List<Hosted> sHosted = new List<Hosted>();

        private Hosted mHosted;
        private List<LocalNetworkGamer> mLocalGamers;

        private NetworkSession(Hosted pHosted, IEnumerable<SignedInGamer> pLocalGamers)
        {
            mHosted = pHosted;
            mLocalGamers = pLocalGamers.Select(g => new LocalNetworkGamer(pHosted.Gamers)).ToList();
            mHosted.Gamers.AddRange(mLocalGamers);
        }

        public static NetworkSession Create(NetworkSessionType pType, IEnumerable<SignedInGamer> pLocalGamers, int pMaxGamers, int pPrivateGamerSlots, NetworkSessionProperties pProperties)
        {
            Hosted tHosted = new Hosted { Type = pType, Properties = pProperties, MaxGamers = pMaxGamers };
            sHosted.Add(tHosted);
            return new NetworkSession(tHosted, pLocalGamers);
        }

        /// <summary>
        /// Finds the sessions of that type with room left whose properties hold every value searched for.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType pType, IEnumerable<SignedInGamer> pLocalGamers, NetworkSessionProperties pSearchProperties)
        {
            return new AvailableNetworkSessionCollection(sHosted
                .Where(h => h.Type == pType && h.Gamers.Count < h.MaxGamers
                    && pSearchProperties.mValues.Select((v, i) => v == null || v == h.Properties[i]).All(m => m))
                .Select(h => new AvailableNetworkSession { mHosted = h, mLocalGamers = pLocalGamers })
                .ToList());
        }

        public static NetworkSession Join(AvailableNetworkSession pSession)
        {
            return new NetworkSession(pSession.mHosted, pSession.mLocalGamers);
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get { return new GamerCollection<LocalNetworkGamer>(mLocalGamers); } }
        public GamerCollection<NetworkGamer> RemoteGamers { get { return new GamerCollection<NetworkGamer>(mHosted.Gamers.Except(mLocalGamers).ToList()); } }

        /// <summary>
        /// Packets are delivered as they are sent in this process, so there is nothing to pump.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Leaves the session; it closes when its last gamer has left.
        /// </summary>
        public void Dispose()
        {
            mHosted.Gamers.RemoveAll(g => mLocalGamers.Contains(g));
            if (mHosted.Gamers.Count == 0)
            {
                sHosted.Remove(mHosted);
            }
        }
    }
}
