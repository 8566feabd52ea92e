/*
 * Starts anti-cheat detectors when the multiplayer game begins and announces players joining or
 * leaving in chat. Each detector, and any tampering with protected prefs, only writes a log line.
 * A persistent flag is stored in ObscuredPrefs, and leaving the room returns to the start scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;
using UnityEngine.Events;
using UnityEngine;

public class MultiplayerGameController : Photon.PunBehaviour
{
    /// <summary>
    /// The decimal string form of this number is the ObscuredPrefs key for the flag below.
    /// </summary>
    private const int retardFoundKey = -17445;

	private static readonly UnityLogger.ILog Log = UnityLogger.LogManager.GetLogger("MultiplayerGameController");

	private void Start()
	{
		SpeedHackDetector.StartDetection(() => Log.Info("Speed hack"));
		WallHackDetector.StartDetection(() => Log.Info("Wall hack"));
		ObscuredCheatingDetector.StartDetection(() => Log.Info("Cheeting hack"));
		TimeCheatingDetector.StartDetection(() => Log.Info("Time hack"));

		ObscuredPrefs.onAlterationDetected = () => Log.Info("Prefs hack");
	}

	public static bool RetardDetected
	{
        get 
		{ 
			return ObscuredPrefs.GetBool(retardFoundKey.ToString());
		}
        set 
		{ 
			ObscuredPrefs.SetBool(retardFoundKey.ToString(), value); 
		}
	}

	private void CheaterMoronDetected()
	{
		Log.Err("Bye bye retard");
		RetardDetected = true;
		// Leaving the room goes through OnLeftRoom, which loads the start scene. Outside a room
		// that scene is loaded directly, so both paths end in the same place.
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		else
		{
			Velnotia.LoadingSceneController.LoadScene("StartSceneIsland");
		}
	}

    public override void OnPhotonPlayerConnected(PhotonPlayer other)
    {
		// The translated term is a format string whose {0} receives the player's nickname.
		string connected = I2.Loc.LocalizationManager.GetTermTranslation("PlayerJoinedKey");
		Velnotia.ChatController.I.SystemMessage(string.Format(connected, other.NickName));
        Debug.Log("OnPhotonPlayerConnected() " + other.NickName);
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer other)
	{
		string disconnected = I2.Loc.LocalizationManager.GetTermTranslation("PlayerLeftKey");
		Velnotia.ChatController.I.SystemMessage(string.Format(disconnected, other.NickName));
        Debug.Log("OnPhotonPlayerDisconnected() " + other.NickName);    // seen when other disconnects
	}

    public override void OnLeftRoom()
    {
        Velnotia.LoadingSceneController.LoadScene("StartSceneIsland");
    }
}
