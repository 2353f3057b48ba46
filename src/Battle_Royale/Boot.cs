/*
 * Boots the game from the start scene and then serves as a persistent, globally reachable registry
 * for services, object pools, cameras and the current map. Static methods and properties forward
 * to the single Instance, which Start sets once. Named singletons are keyed by type plus name:
 * Create builds one and Get returns it. PreSpawn registers a pool, and Spawn and Despawn then draw
 * from it and return to it. Map loading swaps whole scenes, checks the new scene's root objects,
 * adopts its map, moves the main camera into it and runs the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Battle_Royale
{
    /// <summary>
    /// Lives on a root object in every scene: the start-scene copy survives scene loads, and copies
    /// in map scenes are destroyed when the map loads.
    /// </summary>
    public class Boot : MonoBehaviour
	{
		/// <summary>
		/// Set only by Start in the start scene. The static methods use it without a null check, so
		/// they throw before then, while the properties below return null.
		/// </summary>
		private static Boot Instance;

		/// <summary>
		/// Per-scene settings. A Boot started outside the start scene copies its own into the
		/// static _starter before switching scenes, and the start-scene Boot keeps that copy, so
		/// the launching scene's settings win.
		/// </summary>
		[SerializeField]
		private StartDesc starter;
		private static StartDesc _starter;

		[Serializable]
		public class StartDesc
		{
            public bool quickTesting;
            public bool addBots;
            public bool playAlone;

			/// <summary>
			/// These names are passed as scene names to LoadMapImpl, and each map scene's root map
			/// object must carry the same name.
			/// </summary>
			public string mapMenuName = "Map_Lobby";
			public string mapBattleName = "Map_Battle";

			/// <summary>
			/// Bytes, so the values are limited to 0–255.
			/// </summary>
			public byte minPlayers = 2;
			public byte maxPlayers = 16;

            public int wait = 60;
            public int countdown = 10;

            public float zoneSpawn = 50f;
			public float zoneRadius = 400f;
			public float zoneUpSpeedRadius = 200f;
			public float zoneUpSpeed = 1f;
			public float zoneSpeed = 0.5f;

			public float heliHeight = 150f;
			public float heliSpeed = 20f;

			public bool checkNewVersion = true;
			public string versionServerUrl = "http://203.0.113.10/api/";

            public int minBots = 1;
            public int maxBots = 5;
        }

        /// <summary>
        /// The map whose scene is loaded. It is set by the sceneLoaded handler and cleared before
        /// another map scene loads.
        /// </summary>
        private BaseMap map;
		/// <summary>
		/// Filled by casting the loaded map, so it is null whenever the current map is not of that
		/// type.
		/// </summary>
		private MapMenu mapMenu;
		private MapBattle mapBattle;

		private Data mainData;
		private UnityCamera camMain;
		private CameraOrbit camChar;
		private CameraOrbit camHeli;
		private CameraOrbit camCar;
		private UIRoot uiRoot;
		private NetGame netGame;
		private Game game;
		private Analytics analytics;
		private Localization localization;
		private QualityManager qualityManager;

		/// <summary>
		/// Pending-load state. It is read by the sceneLoaded handler and cleared in
		/// DoLoadMapCallback before the callback runs.
		/// </summary>
		private string loadMapName;
		private Action<BaseMap> loadMapCallback;

		/// <summary>
		/// The name defaults to the type name. Throws unless the same type and name were passed to
		/// Create earlier.
		/// </summary>
		public static T Get<T> (string name = null) where T : BaseObj
		{
			return Instance.GetImpl<T> (name);
		}

		/// <summary>
		/// Each type and name pair can be created once; a second Create with the same key throws.
		/// </summary>
		public static T Create<T> () where T : BaseObj
		{
			return Instance.CreateImpl<T> (null, null);
		}

		public static T Create<T> (string name) where T : BaseObj
		{
			return Instance.CreateImpl<T> (null, name);
		}

		public static T Create<T> (Transform parent) where T : BaseObj
		{
			return Instance.CreateImpl<T> (parent, null);
		}

		public static T Create<T> (Transform parent, string name) where T : BaseObj
		{
			return Instance.CreateImpl<T> (parent, name);
		}

		/// <summary>
		/// Must run before any Spawn&lt;T&gt; with the same type and name, because Spawn throws on
		/// an unloaded pool.
		/// </summary>
		public static void PreSpawn<T> (string name = null) where T : BaseObj
		{
			Instance.PreSpawnImpl<T> (name);
		}

		public static T Spawn<T> () where T : BaseObj
		{
			return Instance.SpawnImpl<T> (null, null);
		}

		public static T Spawn<T> (string name) where T : BaseObj
		{
			return Instance.SpawnImpl<T> (null, name);
		}

		public static T Spawn<T> (Transform parent) where T : BaseObj
		{
			return Instance.SpawnImpl<T> (parent, null);
		}

		public static T Spawn<T> (Transform parent, string name) where T : BaseObj
		{
			return Instance.SpawnImpl<T> (parent, name);
		}

		/// <summary>
		/// GameObject pools are keyed by name alone. The overloads taking a GameObject use its name
		/// as the key.
		/// </summary>
		public static void PreSpawn (string name)
		{
			Instance.PreSpawnImpl (name);
		}

		public static void PreSpawn (GameObject res)
		{
			Instance.PreSpawnImpl (res);
		}

		public static GameObject Spawn (string name)
		{
			return Instance.SpawnImpl (null, name);
		}

		public static GameObject Spawn (Transform parent, string name)
		{
			return Instance.SpawnImpl (parent, name);
		}

		public static GameObject Spawn (GameObject res)
		{
			return Instance.SpawnImpl (null, res);
		}

		public static GameObject Spawn (Transform parent, GameObject res)
		{
			return Instance.SpawnImpl (parent, res);
		}

		/// <summary>
		/// Finds the pool through res.name, so it works only while the instance still carries the
		/// name its pool was registered under.
		/// </summary>
		public static void Despawn (GameObject res)
		{
			Instance.DespawnImpl (res);
		}

		/// <summary>
		/// Reloads nothing when this map is already loaded; the callback simply runs again.
		/// </summary>
		public static void LoadMapMenu (Action<BaseMap> callback = null)
		{
			Instance.LoadMapImpl (_starter.mapMenuName, callback);
		}

		public static void LoadMapBattle (Action<BaseMap> callback = null)
		{
			Instance.LoadMapImpl (_starter.mapBattleName, callback);
		}

		public static void WaitFrames (int frames, Action callback)
		{
			Instance.WaitFramesImpl (frames, callback);
		}

		public static void WaitTime (float time, Action callback)
		{
			Instance.WaitTimeImpl (time, callback);
		}

		/// <summary>
		/// These accessors are null-safe and return null before Start has run in the start scene.
		/// </summary>
		public static BaseMap Map {
			get { return Instance == null ? null : Instance.map; }
		}

		public static MapMenu MapMenu {
			get { return Instance == null ? null : Instance.mapMenu; }
		}

		public static MapBattle MapBattle {
			get { return Instance == null ? null : Instance.mapBattle; }
		}

		public static Data Data {
			get { return Instance == null ? null : Instance.mainData; }
		}

		public static UnityCamera CamMain {
			get { return Instance == null ? null : Instance.camMain; }
		}

		public static CameraOrbit CamChar {
			get { return Instance == null ? null : Instance.camChar; }
		}

		public static CameraOrbit CamHeli {
			get { return Instance == null ? null : Instance.camHeli; }
		}

		public static CameraOrbit CamCar {
			get { return Instance == null ? null : Instance.camCar; }
		}

		public static UIRoot UIRoot {
			get { return Instance == null ? null : Instance.uiRoot; }
		}

		public static NetGame NetGame {
			get { return Instance == null ? null : Instance.netGame; }
		}

		public static Game Game {
			get { return Instance == null ? null : Instance.game; }
		}

		public static Analytics Analytics {
			get { return Instance == null ? null : Instance.analytics; }
		}

		public static Localization Localization {
			get { return Instance == null ? null : Instance.localization; }
		}

		public static QualityManager QualityManager {
			get { return Instance == null ? null : Instance.qualityManager; }
		}

		/// <summary>
		/// Set from outside through SetStager; Boot itself never reads it.
		/// </summary>
		public static StageController Stager { get; private set; }
		public static void SetStager (StageController val) { Stager = val; }

		public static CameraOrbit CurrentCam { get; private set; }

		/// <summary>
		/// Exactly one orbit camera keeps a target. The main camera is parented into its slot with
		/// worldPositionStays false, so it keeps its local values and sits at the slot's offset.
		/// </summary>
		public static void SetCamChar (Transform follow)
		{
			CamChar.SetTarget(follow);
			CamHeli.SetTarget(null);
			CamCar.SetTarget(null);

			CamMain.transform.SetParent(CamChar.CamSlot, false);

			CurrentCam = CamChar;
		}

		public static void SetCamHeli (Transform follow)
		{
			CamChar.SetTarget(null);
			CamHeli.SetTarget(follow);
			CamCar.SetTarget(null);

			CamMain.transform.SetParent(CamHeli.CamSlot, false);

			CurrentCam = CamHeli;
		}

		public static void SetCamCar (Transform follow)
		{
			CamChar.SetTarget(null);
			CamHeli.SetTarget(null);
			CamCar.SetTarget(follow);

			CamMain.transform.SetParent(CamCar.CamSlot, false);

			CurrentCam = CamCar;
		}

		/// <summary>
		/// Unlike the properties above, this throws when Instance is null.
		/// </summary>
		public static Transform Transform {
			get { return Instance.transform; }
		}

		public static bool Ok {
			get { return Instance != null; }
		}

		public static bool NotOk {
			get { return Instance == null; }
		}

		/// <summary>
		/// Created empty on first lookup, so Ready separates a known key from a loaded object.
		/// </summary>
		private class ObjLink
		{
			public BaseObj link;

			public bool Ready {
				get { return link != null; }
			}
		}

		/// <summary>
		/// Keyed by type, then by name; the name defaults to the type name.
		/// </summary>
		private Dictionary<Type, Dictionary<string, ObjLink>> objects = new Dictionary<Type, Dictionary<string, ObjLink>> ();
		private Dictionary<Type, Dictionary<string, TypedPool>> typedPools = new Dictionary<Type, Dictionary<string, TypedPool>> ();
		private Dictionary<string, GameObjectPool> goPools = new Dictionary<string, GameObjectPool> ();

		public static StartDesc Starter {
			get { return _starter; }
		}

		/// <summary>
		/// The sleep timeout is set before the duplicate check, so every Boot applies it.
		/// </summary>
		private void Start ()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			// A Boot is already running, so this copy configures nothing.
			if (Instance != null) {
				return;
			}

			if (!IsStartScene()) {
				_starter = starter;
				LoadStartScene ();
				return;
			}

			Instance = this;
			_starter = _starter != null ? _starter : starter;
			// Keeps Boot and every child it creates alive through map loads, which replace the
			// whole scene.
			DontDestroyOnLoad (this);
			Assert.raiseExceptions = true;
			Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 0;
			
			// Create can only be called from here on, because it forwards to Instance, which was
			// just set.
			PhotonNetwork.PrefabPool = Create<PhotonPrefabPool> ();

			Debug.Log("Version "+Application.version);

			// Data is loaded early because the language choice below reads its Profile.
			mainData = Create<Data> ();
			mainData.Init ();

			localization = Create<Localization> ();
			localization.Load ("localization", () => {
			});

			uiRoot = Create<UIRoot> ();
			uiRoot.Init ();
			uiRoot.SetBlack ();

			camMain = Create<UnityCamera> ();
			// Three orbit cameras of one type, told apart only by name; SetCamChar and the others
			// below rely on all three existing.
			camChar = Create<CameraOrbit> ("CameraChar");
			camHeli = Create<CameraOrbit> ("CameraHelicopter");
			camCar = Create<CameraOrbit> ("CameraCar");

			Create<PlayerSelf> ();

			// Registers pools only; nothing is spawned yet.
			PreSpawn<Player> ();
			PreSpawn<BotPlayer> ();

			PreSpawn<PhotonObj> ("Character");
			PreSpawn<PhotonObj> ("BotCharacter");
			PreSpawn<PhotonObj> ("RadioDrop");
			PreSpawn<PhotonObj> ("PlayerDrop");

			PreSpawn<CharSkin> ();
			PreSpawn<CharWeapon> ();
			PreSpawn<CharPickup> ();

			PreSpawn<Helicopter> ();
			
			Create<Ads> ();
			Create<PeriodicAdShower> ();

			analytics = Create<Analytics> ();

			// Parents the main camera into the character camera slot with no target. It needs the
			// cameras created above.
			SetCamChar (null);

			qualityManager = Create<QualityManager> ();
			netGame = Create<NetGame> ();
			game = Create<Game> ();

			// A language saved in the profile takes precedence; otherwise the device's system
			// language is used.
			if (mainData.Profile.lang != Localization.PseudoLanguage.Unknown) {
				localization.InitLang (mainData.Profile.lang);
			} else {
				localization.InitLang (Application.systemLanguage);
			}

			// Runs last, once every service it may reach through Boot exists.
			game.Go(_starter.checkNewVersion);
		}

		/// <summary>
		/// Never returns null: a miss adds an empty link. A failed Get therefore still leaves a
		/// placeholder behind.
		/// </summary>
		private ObjLink GetObj (Type type, string name)
		{
			Dictionary<string, ObjLink> vals;
			if (!objects.TryGetValue (type, out vals)) {
				vals = new Dictionary<string, ObjLink> ();
				objects.Add (type, vals);
			}
			ObjLink link;
			if (!vals.TryGetValue (name, out link)) {
				link = new ObjLink ();
				vals.Add (name, link);
			}
			return link;
		}

		/// <summary>
		/// A miss creates a pool GameObject under Boot, for example "Player_Pool". This also
		/// happens on a Spawn that then throws because the pool is not loaded.
		/// </summary>
		private TypedPool GetPool (Type type, string name)
		{
			Dictionary<string, TypedPool> vals;
			if (!typedPools.TryGetValue (type, out vals)) {
				vals = new Dictionary<string, TypedPool> ();

				typedPools.Add (type, vals);
			}
			TypedPool pool;
			if (!vals.TryGetValue (name, out pool)) {
				GameObject g = new GameObject (name + "_Pool");
				g.transform.SetParent (Instance.transform, false);
				pool = g.AddComponent<TypedPool> ();
				vals.Add (name, pool);
			}
			return pool;
		}

		private GameObjectPool GetPool (string name)
		{
			GameObjectPool pool;
			if (!goPools.TryGetValue (name, out pool)) {
				GameObject g = new GameObject (name + "_Pool");
				g.transform.SetParent (Instance.transform, false);
				pool = g.AddComponent<GameObjectPool> ();
				goPools.Add (name, pool);
			}
			return pool;
		}

		/// <summary>
		/// For example, Create&lt;Data&gt;() uses the key (Data, "Data"), and
		/// Create&lt;CameraOrbit&gt;("CameraChar") uses (CameraOrbit, "CameraChar").
		/// </summary>
		private T CreateImpl<T> (Transform parent, string name) where T : BaseObj
		{
			Type t = typeof(T);
			name = string.IsNullOrEmpty (name) ? t.Name : name;
			ObjLink obj = GetObj (t, name);
			if (obj.Ready) {
				throw new UnityException (string.Format ("Object \"{0}\":\"{1}\" Already Loaded", t.Name, name));
			}
			return LoadObj<T> (obj, t, parent, name);
		}

		private T GetImpl<T> (string name) where T : BaseObj
		{
			Type t = typeof(T);
			name = string.IsNullOrEmpty (name) ? t.Name : name;
			ObjLink obj = GetObj (t, name);
			if (!obj.Ready) {
				throw new UnityException (string.Format ("Object \"{0}\":\"{1}\" Not Loaded", t.Name, name));
			}
			return obj.link as T;
		}

		private void PreSpawnImpl<T> (string name) where T : BaseObj
		{
			Type t = typeof(T);
			name = string.IsNullOrEmpty (name) ? t.Name : name;
			TypedPool pool = GetPool (t, name);
			if (pool.Ready) {
				throw new UnityException (string.Format ("Typed Pool \"{0}\":\"{1}\" Already Loaded", t.Name, name));
			}
			LoadPool<T> (pool, t, name);
		}

		private T SpawnImpl<T> (Transform parent, string name) where T : BaseObj
		{
			Type t = typeof(T);
			name = string.IsNullOrEmpty (name) ? t.Name : name;
			TypedPool pool = GetPool (t, name);
			if (!pool.Ready) {
				throw new UnityException (string.Format ("Typed Pool \"{0}\":\"{1}\" Not Loaded", t.Name, name));
			}
			return pool.Spawn<T> (parent);
		}

		private void PreSpawnImpl (string name)
		{
			GameObjectPool pool = GetPool (name);
			if (pool.Ready) {
				throw new UnityException (string.Format ("GameObject Pool \"{0}\" Already Loaded", name));
			}
			LoadPool (pool, name);
		}

		/// <summary>
		/// Uses the given object directly as the template, with no Resources lookup.
		/// </summary>
		private void PreSpawnImpl (GameObject res)
		{
			GameObjectPool pool = GetPool (res.name);
			if (pool.Ready) {
				throw new UnityException (string.Format ("GameObject Pool \"{0}\" Already Loaded", res.name));
			}
			pool.Init (res, res.name);
		}

		private GameObject SpawnImpl (Transform parent, string name)
		{
			GameObjectPool pool = GetPool (name);
			if (!pool.Ready) {
				throw new UnityException (string.Format ("GameObject Pool \"{0}\" Not Loaded", name));
			}
			return pool.Spawn (parent);
		}

		private GameObject SpawnImpl (Transform parent, GameObject res)
		{
			GameObjectPool pool = GetPool (res.name);
			if (!pool.Ready) {
				throw new UnityException (string.Format ("GameObject Pool \"{0}\" Not Loaded", res.name));
			}
			return pool.Spawn (parent);
		}

		private void DespawnImpl (GameObject res)
		{
			GameObjectPool pool = GetPool (res.name);
			if (!pool.Ready) {
				throw new UnityException (string.Format ("GameObject Pool \"{0}\" Not Loaded", res.name));
			}
			pool.Despawn (res);
		}

		/// <summary>
		/// A Resources asset whose name matches the key is instantiated under the parent, or under
		/// Boot when there is none. Otherwise a bare GameObject gets the component.
		/// </summary>
		private T LoadObj<T> (ObjLink obj, Type type, Transform parent, string name) where T : BaseObj
		{
			T link;
			GameObject res = Resources.Load<GameObject> (name);
			if (res != null) {
				if (res.GetComponent<T> () == null) {
					throw new UnityException (string.Format ("Object Asset \"{0}\":\"{1}\" Does Not Contain Desired Component", type.Name, name));
				}
				GameObject g = UnityEngine.Object.Instantiate (res, parent != null ? parent : transform, false);
				g.SetActive (true);
				link = g.GetComponent<T> ();
				// Renames the object to the key, so the instance has no "(Clone)" suffix.
				link.name = name;
			} else {
				GameObject g = new GameObject (name);
				g.transform.SetParent (parent != null ? parent : transform, false);
				link = g.AddComponent<T> ();
			}
			// The link is stored before Spawn runs, so Get with this key already succeeds from
			// inside the object's Spawn.
			obj.link = link;
			link.Spawn (null);
			return link;
		}

		/// <summary>
		/// A Resources asset becomes the template as is. Without one, the template is an inactive
		/// "Original" child of the pool so it stays out of play. Abstract types cannot be added as
		/// components, so they need an asset.
		/// </summary>
		private TypedPool LoadPool<T> (TypedPool pool, Type type, string name) where T : BaseObj
		{
			T link;
			GameObject res = Resources.Load<GameObject> (name);
			if (res != null) {
				link = res.GetComponent<T> ();
				if (link == null) {
					throw new UnityException (string.Format ("Pool Asset \"{0}\":\"{1}\" Does Not Contain Desired Component", type.Name, name));
				}
			} else {
				if (type.IsAbstract) {
					throw new UnityException (string.Format ("Abstractly Typed Pool \"{0}\":\"{1}\" Not Loaded", type.Name, name));
				}
				GameObject g = new GameObject ("Original");
				g.transform.SetParent (pool.transform, false);
				g.SetActive (false);
				link = g.AddComponent<T> ();
			}
			pool.Init<T> (link, name);
			return pool;
		}

		/// <summary>
		/// Unlike typed pools, this has no fallback: the asset must exist.
		/// </summary>
		private GameObjectPool LoadPool (GameObjectPool pool, string name)
		{
			GameObject res = Resources.Load<GameObject> (name);
			if (res == null) {
				throw new UnityException (string.Format ("Can't load Pool GameObject \"{0}\"", name));
			}
			pool.Init (res, name);
			return pool;
		}

		private bool IsStartScene ()
		{
			return SceneManager.GetActiveScene ().name.Equals (Constants.StartSceneName);
		}

		private void LoadStartScene ()
		{
			SceneManager.LoadScene (Constants.StartSceneName);
		}

		/// <summary>
		/// If the same map is already loaded, only the callback runs, and map.Load is not called
		/// again.
		/// </summary>
		private void LoadMapImpl (string name, Action<BaseMap> callback = null)
		{
			if (map != null && map.name == name) {
				loadMapCallback = callback;
				DoLoadMapCallback ();
				return;
			}

			if (map != null) {
				// Moves the camera back under Boot before unloading, so it does not go away with
				// the old scene.
				CamMain.transform.SetParent (transform, false);
				map.Unload();
				map = null;
			}

			loadMapName = name;
			loadMapCallback = callback;
			// Subscribes before LoadScene so the handler catches this load.
			SceneManager.sceneLoaded += SceneManager_sceneLoaded;
			SceneManager.LoadScene (loadMapName, LoadSceneMode.Single);
		}

		/// <summary>
		/// Clears the pending state before invoking anything, so the callback can start another
		/// load. The execute action runs after the camera is placed and before the caller's
		/// callback.
		/// </summary>
		private void DoLoadMapCallback (Action execute = null)
		{
			Action<BaseMap> callback = loadMapCallback;
			loadMapCallback = null;
			loadMapName = null;

			CamMain.transform.SetParent (map.CamSlot, false);

			if (execute != null) {
				execute ();
			}
			if (callback != null) {
				callback (map);
			}
		}

		/// <summary>
		/// Ignores other scenes until the requested one arrives. Among the active roots, duplicate
		/// Boot objects are destroyed, exactly one BaseMap named like the scene is required, and
		/// any other active root throws.
		/// </summary>
		private void SceneManager_sceneLoaded (Scene scene, LoadSceneMode mode)
		{
			if (!scene.name.Equals (loadMapName)) {
				return;
			}
			SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
			GameObject[] gs = scene.GetRootGameObjects ();
			foreach (GameObject g in gs) {
				if (!g.activeSelf) {
					continue;
				}
				if (g.GetComponent<Boot> () != null) {
					Destroy (g);
					continue;
				}
				if (g.GetComponent<BaseMap> () != null) {
					if (map != null) {
						throw new UnityException (string.Format ("Duplicate Map Objects in Scene \"{0}\" :: \"{1}\" and \"{2}\"", scene.name, map.name, g.name));
					}
					// For example, the scene "Map_Battle" must hold an active root called
					// "Map_Battle".
					if (g.name != loadMapName) {
						throw new UnityException (string.Format ("Found Map Object \"{0}\" Different With Scene Name \"{1}\"", g.name, scene.name));
					}
					map = g.GetComponent<BaseMap> ();
					continue;
				}
				throw new UnityException (string.Format ("Unknown Active Root Object \"{0}\" In Map Scene \"{1}\"", g.name, scene.name));
			}
			if (map == null) {
				throw new UnityException (string.Format ("Map Object Not Found In Scene \"{0}\"", scene.name));
			}
			mapMenu = map as MapLobby;
			mapBattle = map as MapBattle;
			DoLoadMapCallback (map.Load);
		}

		/// <summary>
		/// With frames at 0 or below, the callback runs inside this call, because the coroutine
		/// runs synchronously until its first yield.
		/// </summary>
		public void WaitFramesImpl (int frames, Action callback)
		{
			StartCoroutine (WaitFrameCoroutine (frames, callback));
		}

		/// <summary>
		/// For example, frames = 2 waits for two end-of-frame points and then calls back.
		/// </summary>
		private IEnumerator WaitFrameCoroutine (int frames, Action callback)
		{
			int waited = 0;
			while (waited < frames) {
				yield return new WaitForEndOfFrame ();
				waited++;
			}
			if (callback != null) {
				callback ();
			}
		}

		public void WaitTimeImpl (float time, Action callback)
		{
			StartCoroutine (WaitTimeCoroutine (time, callback));
		}

		private IEnumerator WaitTimeCoroutine (float time, Action callback)
		{
			// Waits in scaled time, so a timeScale of 0 holds the callback back.
			yield return new WaitForSeconds (time);
			if (callback != null) {
				callback ();
			}
		}
	}
}
