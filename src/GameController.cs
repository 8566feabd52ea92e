// Game's own scene hub: pause and resume, the player's cameras, restarts after death and quest
// rewards.
using System;
using UnityEngine;
using Velnotia;
using Velnotia.SimEngine;

public class GameController : MonoBehaviour
{
    public const string MainSceneName = "StartSceneIsland";

    public static GameController Instance;

    public Action OnPaused;
    public Action OnResumed;

    [SerializeField] private Camera _playerCamera;
    [SerializeField] private SmoothFollow _smoothFollowCamera;

    public bool IsOpenedCharacterScreen { get; set; }
    public bool IsRunning { get; private set; }

    /// <summary>
    /// The player prefab brings its camera after the scene starts, so an unset camera is looked up
    /// when asked for.
    /// </summary>
    public Camera PlayerCamera
    {
        get
        {
            if (_playerCamera == null)
            {
                _playerCamera = Camera.main;
            }
            return _playerCamera;
        }
    }

    public SmoothFollow SmoothFollowCamera
    {
        get
        {
            if (_smoothFollowCamera == null)
            {
                _smoothFollowCamera = FindObjectOfType<SmoothFollow>();
            }
            return _smoothFollowCamera;
        }
    }

    private void Awake()
    {
        Instance = this;
        IsRunning = true;
        Time.timeScale = 1f;
    }

    public void PauseGame()
    {
        Time.timeScale = 0f;
        PauseWithoutTime();
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        ResumeWithourTime();
    }

    /// <summary>
    /// Stops the game's actors while time keeps running, e.g. for the photo booth.
    /// </summary>
    public void PauseWithoutTime()
    {
        IsRunning = false;
        if (OnPaused != null) OnPaused();
    }

    public void ResumeWithourTime()
    {
        IsRunning = true;
        if (OnResumed != null) OnResumed();
    }

    public void RestartGame()
    {
        RespawnPlayer(false);
    }

    public void RestartGameWithFullHp()
    {
        RespawnPlayer(true);
    }

    /// <summary>
    /// Offers a full-health comeback for a video when one is ready; otherwise restarts at once.
    /// </summary>
    public void RestartGameAndAskForAdsWatching()
    {
        if (RessurectFullHpUIController.Instance != null && AdsController.Instance != null
            && AdsController.Instance.IsVideoAdsAvailable())
        {
            RessurectFullHpUIController.Instance.Open();
        }
        else
        {
            RestartGame();
        }
    }

    public void LoadMainScene()
    {
        LoadingSceneController.LoadScene(MainSceneName);
    }

    public void RewardForQuest(Quest quest)
    {
        RpgData.AddCoins(quest.Coins);
        if (RpgPlayerController.Instance != null)
        {
            RpgPlayerController.Instance.RPGSYS.IncXp(quest.Experience);
        }
        GlobalAudioManager.PlaySound("claim");
    }

    /// <summary>
    /// Brings the player back at the spawn marker, with the colliders that death turned off.
    /// </summary>
    private void RespawnPlayer(bool fullHp)
    {
        var player = RpgPlayerController.Instance;
        if (player == null)
        {
            return;
        }

        player.SetInitialPosition();
        foreach (var col in player.GetComponents<Collider>())
        {
            col.enabled = true;
        }
        player.Ressurect(fullHp);
    }
}
