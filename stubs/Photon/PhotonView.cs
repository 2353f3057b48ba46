// Stand-in for Photon PUN (classic): PhotonView, RPCs and the types they use.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;   // a scene view's id is set in the scene description
	public int ownerId;  // 0: scene object, controlled by the master client
	internal bool instantiated;

	public PhotonPlayer owner { get { return ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; } }
	public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

	void Awake ()
	{
		if (viewID != 0) PhotonNetwork.Register (this);
	}

	void OnDestroy ()
	{
		if (viewID != 0) PhotonNetwork.Unregister (this);
	}

	public static PhotonView Find (int viewID)
	{
		return PhotonNetwork.Find (viewID);
	}

	public void RequestOwnership ()
	{
		var old = owner;
		ownerId = PhotonNetwork.player.ID;
		PhotonNetwork.Send ("OnOwnershipTransfered", (object) new object[] { this, PhotonNetwork.player, old });
	}

	// One client: every target but the others is this client. All* run here and now; *ViaServer come
	// back from the server on the next frame, and not to a view that is gone by then.
	public void RPC (string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
		int id = viewID;
		if (target >= PhotonTargets.AllViaServer) PhotonNetwork.Post (() => { if (PhotonView.Find (id) == this) Run (methodName, parameters); });
		else Run (methodName, parameters);
	}

	void Run (string methodName, object[] parameters)
	{
		bool found = false;
		foreach (var mb in GetComponents<MonoBehaviour> ())
			found |= PhotonNetwork.Call (mb, methodName, parameters, true);
		if (!found) Debug.LogError ("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property!");
	}
}

public enum PhotonTargets
{
	All, Others, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer
}

[AttributeUsage (AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
	public PhotonPlayer sender;
	public PhotonView photonView;
	public double timestamp;
}

public class PhotonStream
{
	readonly List<object> data = new List<object> ();
	int read;

	public PhotonStream (bool write)
	{
		isWriting = write;
	}

	public bool isWriting { get; private set; }

	public void SendNext (object obj)
	{
		data.Add (obj);
	}

	public object ReceiveNext ()
	{
		return data[read++];
	}
}

public interface IPunObservable
{
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool
{
	GameObject Instantiate (string prefabId, Vector3 position, Quaternion rotation);
	void Destroy (GameObject gameObject);
}
