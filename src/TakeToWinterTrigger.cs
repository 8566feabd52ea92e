/*
 * Gates a location on player level: entering below the required level opens the level-required
 * window, and leaving checks again, hiding the load window when the level is enough or reopening
 * the level-required window when it is not.
 */
using Velnotia;
using UnityEngine;

public class TakeToWinterTrigger : MonoBehaviour
{
    private const int MIN_LEVEL = 10;
    
    private int _neededLevel;

    private void Awake()
    {
        // The required level is fixed at 10 in Awake, so a level-9 player is refused and a
        // level-10 player passes.
        _neededLevel = MIN_LEVEL;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (RpgPlayerController.Instance.RPGSYS.CurrentLevel < _neededLevel)
            {
                if (LevelRequiredUIController.Instance != null)
                {
                    LevelRequiredUIController.Instance.Open();
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (RpgPlayerController.Instance.RPGSYS.CurrentLevel >= _neededLevel)
            {
                LoadSceneUI.Instance.HideLoadWindow();
            }
            else
            {
                if (LevelRequiredUIController.Instance != null)
                {
                    LevelRequiredUIController.Instance.Open();
                }
            }
        }
    }
}
