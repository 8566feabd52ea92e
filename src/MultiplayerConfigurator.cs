/*
 * Sets up a player object for single-player or networked play and then removes itself. Outside a
 * multiplayer scene, Awake removes the Photon and network-animation components. In multiplayer,
 * OnPhotonInstantiate swaps in the network animator controller and adds a NetworkPlayerController.
 * For copies owned by another client, it also removes the local input and RPG components, attaches
 * a world UI and a map marker, and applies the name, skin and level taken from the instantiation
 * data. When a component is missing, DestroyComponent logs an error and does not throw.
 */
using Velnotia;
using Assets.Scripts;
using Assets.Scripts.Input;
using UnityEngine;
using UnityEngine.AI;
using Photon;


public class MultiplayerConfigurator : PunBehaviour {
    private static UnityLogger.ILog Log;
    static MultiplayerConfigurator() {
        Log = UnityLogger.LogManager.GetLogger("MultiplayerConfigurator");
    }

    void Awake() {
        if (!LoadingSceneController.IsMultiplayerScene) {
            DestroyMultiplayerComponents();
            // Removes only this script; the GameObject and its other components stay.
            Destroy(this);
        }
    }

    public override void OnPhotonInstantiate(PhotonMessageInfo info) {
        Animator anim = GetComponent<Animator>();
        anim.runtimeAnimatorController = ResourceManager.LoadPrefab<RuntimeAnimatorController>("NetworkAnimatorPlayer");
        NetworkPlayerController npc = gameObject.AddComponent<NetworkPlayerController>();
        // Copies owned by this client keep their input and RPG components and get no world UI or
        // map icon.
        if (!photonView.isMine) {       
            DestroyLocalPlayerComponents();
            ConfigureNetworkPlayer(npc);
            anim.updateMode = AnimatorUpdateMode.Normal;

            // The layout must match the data passed when the player was instantiated: index 0 is
            // the name string, 1 the skin int and 2 the level int. A type mismatch throws
            // InvalidCastException.
            string playerName = (string) photonView.instantiationData[0];
            int skinId = (int)photonView.instantiationData[1];
            int level = (int)photonView.instantiationData[2];
            Log.InfoF("Player skin {0} {1}", playerName, skinId);
            npc.SetSkin(skinId);
            npc.SetName(playerName);
            npc.SetLevel(level);
            SetIcon();
        } 
        // Runs for both owned and remote copies, so the configurator is gone once instantiation
        // finishes.
        Destroy(this);
    }

    private void ConfigureNetworkPlayer(NetworkPlayerController npc) {
        GameObject worldUiPrefab = ResourceManager.LoadPrefab<GameObject>("MultiplayerUi");
        GameObject worldUi = Instantiate(worldUiPrefab);
        worldUi.transform.SetParent(transform);
        // Fixed offset in the player's local space, so the UI moves and turns with the player.
        worldUi.transform.localPosition = new Vector3(0.135f, 1.5904f, 0.45f);

        PositionMarker positionMarker = worldUi.GetComponentInChildren<PositionMarker>();
        npc.SetProgressBar(positionMarker.GetComponent<UnityEngine.UI.Image>());

        NetworkPlayerWorldUi uiController = worldUi.GetComponent<NetworkPlayerWorldUi>();
        // The UI gets the view ID of this object's PhotonView, because npc sits on the same
        // GameObject.
        uiController.Init(npc.photonView.viewID);
        npc.SetWorldUi(uiController);
    }


    void SetIcon() {
        Sprite pointer = ResourceManager.LoadPrefab<Sprite>("Icon", false);
        MapMarker marker = gameObject.AddComponent<MapMarker>();
        marker.markerSprite = pointer;
        marker.markerSize = 40;
        marker.isActive = true;
        marker.isPermanent = true;
        marker.isPulsing = false;
    }

    void DestroyLocalPlayerComponents() {
        DestroyComponent<MalbersPlayerInput>();
        DestroyComponent<RpgPlayerController>();
        DestroyComponent<MalbersAnimations.Animal>();
        DestroyComponent<RpgSystem>();
        DestroyComponent<ObjectId>();
    }

     void DestroyMultiplayerComponents() {
        DestroyComponent<PhotonTransformView>();
        DestroyComponent<PhotonView>();
        DestroyComponent<NetworkPlayerAnimator>();
    }


    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the component still exists during
    /// the rest of this call.
    /// </summary>
    void DestroyComponent<T>() where T: Component{
        T component = GetComponent<T>();
        if (component != null) {
            Destroy(component);
        } else {
            Log.ErrF("Component not found: {0}", typeof(T));
        }        
    }
}
