// Stand-ins for PUN's PhotonView (a networked object's identity: view ID, owner, RPCs), the [PunRPC] attribute,
// RpcTarget and PhotonMessageInfo. An RPC runs the [PunRPC] methods of that name on the view's GameObject for
// each target that includes the local player; as in PUN, those run at once, inside the RPC call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PunRPC : Attribute { }

    public enum RpcTarget { All = 0, Others = 1, MasterClient = 2, AllBuffered = 3, OthersBuffered = 4 }

    /// <summary>Who sent an RPC, and through which view.</summary>
    public readonly struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public readonly PhotonView photonView;

        internal PhotonMessageInfo(Player sender, PhotonView view)
        {
            Sender = sender;
            photonView = view;
        }
    }

    public class PhotonView : MonoBehaviour
    {
        private static readonly Dictionary<Type, MethodInfo[]> RpcMethodCache = new Dictionary<Type, MethodInfo[]>();

        /// <summary>Made while a scene was built: in Unity the editor gives such a view its scene view ID.</summary>
        private readonly bool _inScene = Host.Building;

        [field: NonSerialized] public int ViewID { get; internal set; }

        /// <summary>The data given to PhotonNetwork.Instantiate.</summary>
        [field: NonSerialized] public object[] InstantiationData { get; internal set; }

        /// <summary>The actor that instantiated it; 0 for a scene object, which the master client owns.</summary>
        [NonSerialized] internal int OwnerActorNr;

        /// <summary>Its owner in the current room; none outside a room.</summary>
        public Player Owner
        {
            get
            {
                Room room = PhotonNetwork.CurrentRoom;
                if (room == null) return null;
                return room.Players.TryGetValue(OwnerActorNr == 0 ? room.MasterClientId : OwnerActorNr, out Player p) ? p : null;
            }
        }

        public bool AmOwner => Owner != null && Owner == PhotonNetwork.LocalPlayer;

        /// <summary>Whether the local player controls it: its owner (ownership never moves in this process).</summary>
        public bool IsMine => AmOwner;

        private void Awake()
        {
            if (ViewID == 0 && _inScene) ViewID = PhotonNetwork.NewViewId(0);
            if (ViewID != 0) PhotonNetwork.Register(this);
        }

        private void OnDestroy() => PhotonNetwork.Unregister(this);

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (!PhotonNetwork.InRoom)
            {
                Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
                return;
            }
            if (ViewID < 1) Debug.LogError("Illegal view ID:" + ViewID + " method: " + methodName + " GO:" + gameObject.name);
            // The local player is the room's only player and its master client: only Others leave it out.
            if (target == RpcTarget.Others || target == RpcTarget.OthersBuffered) return;
            Execute(methodName, parameters ?? new object[0]);
        }

        private void Execute(string methodName, object[] args)
        {
            int found = 0, called = 0;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in RpcMethods(mb.GetType()).Where(m => m.Name == methodName))
            {
                found++;
                object[] call = Arguments(m.GetParameters(), args);
                if (call == null) continue;
                called++;
                object result;
                try { result = m.Invoke(mb, call); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            string types = string.Join(", ", args.Select(a => a?.GetType().Name ?? "null"));
            if (found == 0)
                Debug.LogError($"PhotonView with ID {ViewID} has no (non-static) method \"{methodName}\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: {types}");
            else if (called == 0)
                Debug.LogError($"PhotonView with ID {ViewID} has no (non-static) method \"{methodName}\" that takes {args.Length} argument(s): {types}");
        }

        /// <summary>The call's arguments when they fit the method (plus a trailing PhotonMessageInfo if it takes one), else null.</summary>
        private object[] Arguments(ParameterInfo[] ps, object[] args)
        {
            bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
            if (ps.Length != args.Length && !withInfo) return null;
            for (int i = 0; i < args.Length; i++)
            {
                Type p = ps[i].ParameterType, a = args[i]?.GetType();
                if (a != null && !p.IsAssignableFrom(a) && !(p.IsEnum && Enum.GetUnderlyingType(p) == a)) return null;
            }
            if (!withInfo) return args;
            object[] call = new object[ps.Length];
            args.CopyTo(call, 0);
            call[args.Length] = new PhotonMessageInfo(PhotonNetwork.LocalPlayer, this);
            return call;
        }

        private static MethodInfo[] RpcMethods(Type type)
        {
            lock (RpcMethodCache)
            {
                if (!RpcMethodCache.TryGetValue(type, out MethodInfo[] methods))
                    RpcMethodCache[type] = methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(m => m.IsDefined(typeof(PunRPC), true)).ToArray();
                return methods;
            }
        }
    }
}
