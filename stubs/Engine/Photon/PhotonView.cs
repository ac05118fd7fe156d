// Stand-in for Photon.Pun.PhotonView: a networked object's id, owner and instantiation data, and RPCs, which run
// the [PunRPC] method of that name on every script of the GameObject when the local client is among the targets.
// Other clients are people on other machines: what would reach them is not simulated.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>
    /// Keeps a networked object's id, owner and creation data, and runs its RPCs by reflection on
    /// this client only. Buffered targets store no call for players who join later, which PUN does.
    /// </summary>
    public class PhotonView : MonoBehaviour
    {
        [NonSerialized] private int viewId;
        [NonSerialized] internal int ownerActorNr;
        [NonSerialized] private object[] instantiationData;

        private void Awake()
        {
            if (viewId == 0) viewId = PhotonServer.AllocateViewId();
        }

        public int ViewID
        {
            get
            {
                if (viewId == 0) viewId = PhotonServer.AllocateViewId();
                return viewId;
            }
            set
            {
                viewId = value;
                PhotonServer.ViewIdUsed(value);
            }
        }

        /// <summary>The player who instantiated this object; null for a room or scene object.</summary>
        public Player Owner => ownerActorNr == 0 ? null : PhotonServer.FindPlayer(ownerActorNr);

        /// <summary>True for the owner, for the master client on a room object, and always without a connection.</summary>
        public bool IsMine
        {
            get
            {
                if (!PhotonServer.connected) return true;
                if (ownerActorNr == 0) return PhotonNetwork.IsMasterClient;
                return ownerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;
            }
        }

        public object[] InstantiationData
        {
            get => instantiationData;
            set => instantiationData = value;
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            bool local;
            switch (target)
            {
                case RpcTarget.Others:
                case RpcTarget.OthersBuffered:
                    local = false;
                    break;
                case RpcTarget.MasterClient:
                    local = PhotonNetwork.IsMasterClient;
                    break;
                default:
                    local = true;
                    break;
            }
            if (!local) return;
            bool viaServer = target == RpcTarget.AllViaServer || target == RpcTarget.AllBufferedViaServer;
            if (viaServer && PhotonNetwork.InRoom)
            {
                // The server echoes the call back: it runs on a later frame, if this view still exists.
                EngineHost.Post(() =>
                {
                    if (this != null) ExecuteRpc(methodName, parameters);
                });
            }
            else
            {
                ExecuteRpc(methodName, parameters);
            }
        }

        public void RPC(string methodName, Player targetPlayer, params object[] parameters)
        {
            if (targetPlayer != null && targetPlayer.IsLocal) ExecuteRpc(methodName, parameters);
        }

        internal void ExecuteRpc(string methodName, object[] parameters)
        {
            parameters = parameters ?? new object[0];
            PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.LocalPlayer, PhotonServer.ServerTimestamp, this);
            bool found = false;
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindRpc(script.GetType(), methodName, parameters);
                if (method == null) continue;
                found = true;
                object[] args = parameters;
                if (method.GetParameters().Length == parameters.Length + 1)
                {
                    args = new object[parameters.Length + 1];
                    parameters.CopyTo(args, 0);
                    args[parameters.Length] = info;
                }
                try
                {
                    method.Invoke(script, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                }
            }
            if (!found)
            {
                Debug.LogError("PhotonView with ID " + ViewID + " has no [PunRPC] method \"" + methodName + "\" taking "
                    + parameters.Length + " argument(s) of the given types.");
            }
        }

        private static MethodInfo FindRpc(Type type, string name, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.IsDefined(typeof(PunRPC), true) && Fits(m.GetParameters(), args)) return m;
                }
            }
            return null;
        }

        private static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            int count = parameters.Length;
            if (count == args.Length + 1 && parameters[count - 1].ParameterType == typeof(PhotonMessageInfo)) count--;
            if (count != args.Length) return false;
            for (int i = 0; i < count; i++)
            {
                Type type = parameters[i].ParameterType;
                if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }
    }
}
