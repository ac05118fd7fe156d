// Stand-in for the small Photon.Pun types: the PunRPC attribute, RpcTarget, IPunObservable, PhotonStream (the
// values an observed script writes or reads, in order) and PhotonMessageInfo (who sent a message, and when).
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer,
        AllBufferedViaServer
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
        private readonly Queue<object> items;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            items = new Queue<object>(incomingData ?? new object[0]);
        }

        public bool IsWriting { get; }

        public void SendNext(object obj)
        {
            if (!IsWriting)
            {
                Debug.LogError("PhotonStream: SendNext on a stream that is reading.");
                return;
            }
            items.Enqueue(obj);
        }

        public object ReceiveNext()
        {
            if (IsWriting)
            {
                Debug.LogError("PhotonStream: ReceiveNext on a stream that is writing.");
                return null;
            }
            return items.Dequeue();
        }

        /// <summary>What was written, in order: the incoming data of the stream that reads it.</summary>
        public object[] ToArray() => items.ToArray();
    }

    public struct PhotonMessageInfo
    {
        private readonly int timestamp;
        public readonly Player Sender;
        public readonly PhotonView photonView;

        public PhotonMessageInfo(Player player, int timestamp, PhotonView view)
        {
            Sender = player;
            this.timestamp = timestamp;
            photonView = view;
        }
    }
}
