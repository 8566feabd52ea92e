/*
 * Additively loads the logic scene on Start and, when Unity reports it loaded, spawns the player,
 * enables Photon's message queue for multiplayer or debug runs, then places the portal, registers
 * animals and activates spawners. The sceneLoaded handler is attached only while this component is
 * enabled, so it must be enabled when the load finishes. Each of the later setup steps catches and
 * logs its own exceptions, so one failure does not stop the rest.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripts;
using UnityLogger;

public class LogicSceneLoader : MonoBehaviour {
	private static readonly ILog Log = LogManager.GetLogger("LogicSceneLoader");

	const string LOGIC_SCENE = "LogicScene";
	const string PORTAL_PREFAB = "Portal";

	void Awake() {
	}

	void Start () {
		SceneManager.LoadScene(LOGIC_SCENE, LoadSceneMode.Additive);
	}

	void OnEnable(){
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

	void OnDisable(){
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

	bool IsDebugMode() {
		// Debug mode is inferred from any AutoConnectDebug object being present, which sends the
		// player spawn down the networked path even outside a multiplayer scene.
		return FindObjectOfType<AutoConnectDebug>() != null;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode){
		// Any other scene loaded while subscribed is ignored.
		if (scene.name == LOGIC_SCENE) {
			SpawnPlayer();
			if (Velnotia.LoadingSceneController.IsMultiplayerScene || IsDebugMode()) {
				ConfigMultiplayerScene();
			}
			ConfigScene();
		}
    }

	#region Private

	void ConfigScene() {
		CreatePortal();
		LoadAnimals();
		ActivateSpawners();
	}

	void ConfigMultiplayerScene() {
		PhotonNetwork.isMessageQueueRunning = true;
	}

	void SpawnPlayer() {
		if (Velnotia.LoadingSceneController.IsMultiplayerScene || IsDebugMode()) {
			int skinInt = Velnotia.RpgPlayerController.GetPlayerSkinUgly();
			int levelInt = Velnotia.RpgPlayerController.GetPlayerLevelUgly();
			// Photon passes allData to every client's copy of the instantiated player; the offline
			// branch instead loads the prefab and instantiates it locally.
			object[] allData = new object[] { RpgData.PlayerName, skinInt, levelInt };

			GameObject player = PhotonNetwork.Instantiate("Prefabs/AnimalPlayer", Vector3.zero, Quaternion.identity, 0, allData);
			player.name = "MyPlayer";
		}
		else {
			GameObject resource = ResourceManager.LoadPrefab<GameObject>("AnimalPlayer", false);
			Instantiate(resource);
		}
	}

	void CreatePortal() {
		try {
			GameObject portalMarker = Velnotia.SimEngine.Utils.FindPositionMarker("Portal");
			if (portalMarker != null) {
				GameObject resource =  ResourceManager.LoadPrefab<GameObject>(PORTAL_PREFAB, true);
				GameObject portalObject = Instantiate(resource);
				Velnotia.SimEngine.Utils.AssignTransformNoScale(portalObject.transform, portalMarker.transform);
			}
		}
		catch (Exception ex) {
			Log.ErrF(ex.Message);
		}
	}

	void LoadAnimals() {
		try {
			AnimalDatabase animalDatabase = FindObjectOfType<AnimalDatabase>();
			if (animalDatabase != null) {
				GameObject[] overlays = Velnotia.GeneralActions.Instance.Camera2Animals.overlays;
				// Concat builds a new sequence, so the extended array has to be assigned back to
				// the camera's overlays.
				overlays = overlays.Concat(animalDatabase.AnimalPrefs).ToArray();
				Velnotia.GeneralActions.Instance.Camera2Animals.overlays = overlays;
				animalDatabase.Init();
				animalDatabase.gameObject.SetActive(false); // must be AFTER Init();
			}
			else {
				Log.Err("Animal database not found");
			}
		}
		catch (Exception ex) {
			Log.Err(ex.Message);
		}
	}

	void ActivateSpawners() {
		try {
			SpawnerManager spawnerManager = FindObjectOfType<SpawnerManager>();
			if (spawnerManager != null) {
				spawnerManager.Activate();
			}
			else {
				Log.Err("SpawnerManager not found");
			}
		}
		catch (Exception ex) {
			Log.Err(ex.Message);
		}
	}

    #endregion
}
