// Stand-ins for PUN's PhotonStream and IPunObservable: a view's state written in order by its owner and read
// back in the same order. PUN writes no stream while the local player is alone in the room (nobody would read
// it), and in this process the local player always is, so nothing here calls OnPhotonSerializeView.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun
{
    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
        private readonly Queue<object> _items = new Queue<object>();

        /// <summary>A stream to write, or to read the items another client's stream wrote.</summary>
        internal PhotonStream(bool write, object[] incomingData = null)
        {
            IsWriting = write;
            foreach (object item in incomingData ?? new object[0]) _items.Enqueue(item);
        }

        public bool IsWriting { get; }
        public bool IsReading => !IsWriting;

        public void SendNext(object obj)
        {
            if (!IsWriting) { Debug.LogError("Error: you cannot write/send to a stream that is being read!"); return; }
            _items.Enqueue(obj);
        }

        public object ReceiveNext()
        {
            if (IsWriting) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
            return _items.Dequeue();
        }
    }
}
