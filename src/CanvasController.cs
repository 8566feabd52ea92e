/*
 * Picks one ICanvasController implementation for the current scene in Awake and forwards every
 * public call to it, publishing itself through the static Instance. The choice reads
 * LoadingSceneController.CurrentSceneName when Awake runs, so the scene name must already be set
 * by then. All later calls go through the chosen object.
 */
using Velnotia;
using UnityEngine;

public class CanvasController : MonoBehaviour
{
    public static CanvasController Instance;

    private RectTransform _rectTransform;
    private ICanvasController _canvasController;

    public UILinkSaver UILinkSaver;
    public bool IsAuto;

    private void Awake()
    {
        Instance = this;

        _rectTransform = GetComponent<RectTransform>();

        InitCanvasController();
    }

    /// <summary>
    /// Only the two exact scene names match. Any other name, including null, falls to the default
    /// branch.
    /// </summary>
    private void InitCanvasController()
    {
        switch (LoadingSceneController.CurrentSceneName)
        {
            case "GameSceneIsland":
                _canvasController = new GameCanvasController(UILinkSaver, _rectTransform);
                break;
            case "TutorialSceneIsland":
                _canvasController = new TutorialCanvasController(UILinkSaver, _rectTransform);
                break;
            default:
                _canvasController = new WinterfellCanvasController(UILinkSaver, _rectTransform);
                break;
        }
    }

    /// <summary>
    /// Each forwarding method needs Awake to have run first, because _canvasController is assigned
    /// nowhere else.
    /// </summary>
    public void SpawnInfoLabel(string text)
    {
        _canvasController.SpawnInfoLabel(text);
    }

    public void SetPlayerName(string name)
    {
        _canvasController.SetPlayerName(name);
    }

    public void SetFadeInOut(bool state)
    {
        _canvasController.SetFadeInOut(state);
    }

    public void ShowActionButtonActionHint(string hintKey)
    {
        _canvasController.ShowActionButtonActionHint(hintKey);
    }

    public void SetPreviewMode(bool state)
    {
        _canvasController.SetPreviewMode(state);
    }

    public void SetPreviewInteractionMode(bool state)
    {
        _canvasController.SetPreviewInteractionMode(state);
    }

    public void SetPreviewFeedMode(bool state)
    {
        _canvasController.SetPreviewFeedMode(state);
    }

    public void SetTakeToLevelRequired(bool state)
    {
        _canvasController.SetTakeToLevelRequired(state);
    }
}
