// Stand-in for Photon PUN classic's view side: Photon.MonoBehaviour, Photon.PunBehaviour (the callbacks),
// PhotonView (view id, ownership, RPCs run here by reflection), PunRPC, PhotonMessageInfo, PhotonStream,
// IPunObservable, PhotonTransformView and PhotonAnimatorView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonMaxCccuReached() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) { }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
    {
        sender = player;
        photonView = view;
    }
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

/// <summary>
/// isWriting is never set and nothing calls OnPhotonSerializeView, so observed components get no
/// stream; PUN serializes observed components on each send.
/// </summary>
public class PhotonStream
{
    private readonly List<object> _data = new List<object>();
    private int _read;

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        _data.Add(obj);
    }

    public object ReceiveNext()
    {
        return _data[_read++];
    }
}

/// <summary>
/// These sync nothing; PUN's PhotonTransformView and PhotonAnimatorView send position, rotation and
/// animator state to other clients.
/// </summary>
public class PhotonTransformView : Photon.MonoBehaviour
{
}

public class PhotonAnimatorView : Photon.MonoBehaviour
{
}

public class PhotonView : Photon.MonoBehaviour
{
    internal const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private int _viewId;

    public object[] instantiationData;

    internal int ownerId;

    /// <summary>Ids are owner * 1000 + n; scene objects (owner 0) belong to the master client.</summary>
    public int viewID
    {
        get { return _viewId; }
        set
        {
            _viewId = value;
            ownerId = value / 1000;
        }
    }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.LocalPlayer.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        // Everybody in the room is this machine: Others (buffered or not) reaches nobody, the master client is us.
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered || (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)) return;
        ExecuteRpc(methodName, parameters);
    }

    /// <summary>
    /// encrypt is ignored here; PUN sends such an RPC encrypted.
    /// </summary>
    public void RpcSecure(string methodName, PhotonTargets target, bool encrypt, params object[] parameters)
    {
        RPC(methodName, target, parameters);
    }

    private void ExecuteRpc(string methodName, object[] parameters)
    {
        var found = false;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (var m in mb.GetType().GetMethods(MethodFlags))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
                var ps = m.GetParameters();
                var args = parameters;
                // Only the count of parameters is matched, not their types, whereas PUN also
                // checks that the argument types fit the method.
                if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                {
                    args = new object[ps.Length];
                    parameters.CopyTo(args, 0);
                    args[parameters.Length] = new PhotonMessageInfo(PhotonNetwork.LocalPlayer, this);
                }
                else if (ps.Length != parameters.Length) continue;
                found = true;
                var routine = Invoke(m, mb, args) as IEnumerator;
                if (routine != null) mb.StartCoroutine(routine);
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property!");
        }
    }

    internal static object Invoke(MethodInfo method, object target, object[] args)
    {
        try
        {
            return method.Invoke(target, args);
        }
        catch (TargetInvocationException ex)
        {
            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            return null;
        }
    }
}
