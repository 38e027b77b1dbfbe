using System;
using MyScripts.GameDesign.GameLogic;
using Photon.Realtime;

namespace MyScripts.Multiplayer
{
    // When worlds are saved and received online, we need to make chunks to prevent lag (and not too big packages).
    // Structure for that
    [Serializable]
    public struct ChunkWorldPiece
    {
        /// <summary>
        /// Index for putting the WorldDataChunk pieces back in order when they are joined.
        /// </summary>
        public int ArrayOrder;
        public byte[] WorldDataChunk;
    }
}
