/*
 * Declares synchronisation hooks whose transfer-record write and read calls use XNA network
 * packets and return a bool.
 */
using Microsoft.Xna.Framework.Net;

namespace DalriNo {
    public interface IOnlineSyncTarget {
        void startSynchronization();
        void endSynchronization();
        void prepareForSending();
        bool writeTransferRecord(PacketWriter writer);
        bool readTransferRecord(PacketReader reader);
    }
}
