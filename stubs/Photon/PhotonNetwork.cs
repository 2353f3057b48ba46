// Stand-in for Photon PUN (classic): PhotonNetwork for one client whose room is local.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
	public static IPunPrefabPool PrefabPool;
	public static bool autoJoinLobby = true;
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer ();
	public static Room room { get; private set; }
	public static bool connected { get; private set; }
	public static bool inRoom { get { return room != null; } }
	public static bool isMasterClient { get { return inRoom; } }
	public static PhotonPlayer[] playerList { get { return inRoom ? new[] { player } : new PhotonPlayer[0]; } }
	/// <summary>
	/// This stub returns the local Time.time, whereas PUN's time is the Photon server's clock,
	/// shared by the clients in a room.
	/// </summary>
	public static double time { get { return Time.time; } }
	public static string CloudRegion { get { return connected ? "local" : null; } }
	public static string playerName { get { return player.NickName; } set { player.NickName = value; } }

	static readonly List<Action> queue = new List<Action> ();
	static readonly Action pump = Pump;
	static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView> ();
	static readonly Dictionary<int, int> lastId = new Dictionary<int, int> ();
	static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();
	static float offlineUntil;

	/// <summary>
	/// gameVersion is ignored here. The connection is queued for the next frame and always
	/// succeeds, unless SimulateConnectionLoss set an offline time that has not yet passed.
	/// </summary>
	public static bool ConnectUsingSettings (string gameVersion)
	{
		if (connected) return false;
		Post (Connect);
		return true;
	}

	static void Connect ()
	{
		if (Time.time < offlineUntil) { Post (Connect); return; }
		if (connected) return;
		connected = true;
		Send ("OnConnectedToPhoton");
		Send ("OnConnectedToMaster");
	}

	/// <summary>
	/// Here every random join fails on the next frame, because the stub has no other rooms; PUN
	/// would join an open room that matches.
	/// </summary>
	public static bool JoinRandomRoom ()
	{
		Post (() => Send ("OnPhotonRandomJoinFailed", (object) new object[] { (short) 32760, "No match found" }));
		return true;
	}

	public static bool CreateRoom (string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		Post (() => {
			room = new Room { Name = roomName ?? Guid.NewGuid ().ToString () };
			player.ID = 1;
			Send ("OnCreatedRoom");
			Send ("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom ()
	{
		Post (() => {
			if (!inRoom) return;
			LeaveLocalRoom ();
			Send ("OnLeftRoom");
			Post (() => Send ("OnConnectedToMaster"));
		});
		return true;
	}

	/// <summary>Host/tests: the connection drops on the next frame; reconnecting succeeds only after offlineSeconds.</summary>
	public static void SimulateConnectionLoss (float offlineSeconds = 0f)
	{
		offlineUntil = Time.time + offlineSeconds;
		Post (() => {
			if (!connected) return;
			if (inRoom) LeaveLocalRoom ();
			connected = false;
			Send ("OnConnectionFail", DisconnectCause.DisconnectByClientTimeout);
			Send ("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>Host/tests: forget all state (connection, room, views, queued callbacks).</summary>
	public static void Reset ()
	{
		queue.Clear ();
		views.Clear ();
		lastId.Clear ();
		room = null;
		connected = false;
		player = new PhotonPlayer ();
		PrefabPool = null;
		autoJoinLobby = true;
		offlineUntil = 0f;
	}

	// PUN destroys what was instantiated over the network when the room is left.
	static void LeaveLocalRoom ()
	{
		foreach (var v in views.Values.Where (v => v.instantiated).ToList ())
			if (v != null && v.viewID != 0 && v.gameObject.activeSelf) Destroy (v.gameObject);
		room = null;
		player.ID = -1;
	}

	public static GameObject Instantiate (string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Spawn (prefabName, position, rotation, player.ID);
	}

	public static GameObject InstantiateSceneObject (string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return Spawn (prefabName, position, rotation, 0);
	}

	static GameObject Spawn (string prefabName, Vector3 position, Quaternion rotation, int owner)
	{
		var go = PrefabPool.Instantiate (prefabName, position, rotation);
		PhotonView first = null;
		foreach (var v in go.GetComponentsInChildren<PhotonView> (true)) {
			int n = lastId.TryGetValue (owner, out n) ? n : 0;
			do n = n % 999 + 1; while (views.ContainsKey (owner * 1000 + n));
			lastId[owner] = n;
			v.ownerId = owner;
			v.viewID = owner * 1000 + n;
			v.instantiated = true;
			views[v.viewID] = v;
			if (first == null) first = v;
		}
		var info = new PhotonMessageInfo { sender = player, photonView = first, timestamp = time };
		foreach (var mb in go.GetComponents<MonoBehaviour> ()) Call (mb, "OnPhotonInstantiate", new object[] { info });
		return go;
	}

	public static void Destroy (PhotonView targetView)
	{
		Destroy (targetView.gameObject);
	}

	/// <summary>
	/// PUN refuses to network-destroy an object whose view this client neither owns nor controls as
	/// master client; this stub destroys any object it is given.
	/// </summary>
	public static void Destroy (GameObject targetGo)
	{
		var targetViews = targetGo.GetComponentsInChildren<PhotonView> (true);
		PrefabPool.Destroy (targetGo);
		foreach (var v in targetViews) Unregister (v);
	}

	internal static void Register (PhotonView view)
	{
		views[view.viewID] = view;
	}

	internal static void Unregister (PhotonView view)
	{
		PhotonView v;
		if (views.TryGetValue (view.viewID, out v) && v == view) views.Remove (view.viewID);
		view.viewID = 0;
		view.instantiated = false;
	}

	internal static PhotonView Find (int viewID)
	{
		PhotonView v;
		return views.TryGetValue (viewID, out v) ? v : null;
	}

	internal static void Post (Action action)
	{
		queue.Add (action);
		if (!EngineLoop.FrameHooks.Contains (pump)) EngineLoop.FrameHooks.Add (pump);
	}

	// Runs at each frame's start what was queued before it; what these queue runs on the next frame.
	static void Pump ()
	{
		var now = queue.ToArray ();
		queue.Clear ();
		foreach (var action in now)
			try {
				action ();
			} catch (Exception e) {
				Debug.LogError (e.ToString ());
			}
	}

	// PUN's callbacks reach every active MonoBehaviour that has a method of that name, private ones too.
	internal static void Send (string methodName, params object[] args)
	{
		foreach (var mb in Object.FindObjectsOfType<MonoBehaviour> ()) {
			if (mb == null) continue;
			try {
				Call (mb, methodName, args);
			} catch (Exception e) {
				Debug.LogError (e.ToString ());
			}
		}
	}

	internal static bool Call (MonoBehaviour mb, string methodName, object[] args, bool rpc = false)
	{
		var type = mb.GetType ();
		var key = (type, methodName, args.Length);
		MethodInfo m;
		if (!methods.TryGetValue (key, out m)) {
			for (var t = type; m == null && t != typeof (MonoBehaviour); t = t.BaseType)
				m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (c => c.Name == methodName && c.GetParameters ().Length == args.Length);
			methods[key] = m;
		}
		if (m == null || rpc && !m.IsDefined (typeof (PunRPC), true)) return false;
		m.Invoke (mb, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; } = -1;
	public string NickName { get; set; } = "";
}

public class Room
{
	public string Name { get; internal set; }
	public bool IsOpen { get; set; } = true;
	public bool IsVisible { get; set; } = true;
}

public class RoomOptions
{
	public byte MaxPlayers;
}

public class TypedLobby
{
}

public enum DisconnectCause
{
	DisconnectByClientTimeout
}
