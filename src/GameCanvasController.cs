// Game's own canvas behaviour for the game island: info labels, name, fade, hints and the HUD
// swapped for preview, cub-play and cub-feed modes.
using UnityEngine;
using UnityEngine.UI;

public class GameCanvasController : ICanvasController
{
    public const float InfoLabelLifeTime = 4f;

    /// <summary>
    /// The canvas's scene references; SetActive and SetHud skip those left null, while the name,
    /// hint and info-label methods use theirs directly.
    /// </summary>
    protected readonly UILinkSaver Links;
    protected readonly RectTransform Canvas;

    public GameCanvasController(UILinkSaver links, RectTransform canvas)
    {
        Links = links;
        Canvas = canvas;
    }

    public void SpawnInfoLabel(string text)
    {
        var label = Object.Instantiate(Links.InfoLabelPrefab);
        // Passing false keeps the prefab's layout inside the canvas instead of its world position.
        label.transform.SetParent(Canvas, false);
        label.GetComponentInChildren<Text>().text = text;
        // Each label removes itself after InfoLabelLifeTime, 4 seconds.
        Object.Destroy(label, InfoLabelLifeTime);
    }

    public void SetPlayerName(string name)
    {
        Links.PlayerName.text = name;
    }

    public void SetFadeInOut(bool state)
    {
        SetActive(Links.FadePanel, state);
    }

    public void ShowActionButtonActionHint(string hintKey)
    {
        // The localization term is set before the hint is shown; nothing in this class hides it
        // again.
        Links.ActionHint.SetTerm(hintKey);
        Links.ActionHint.gameObject.SetActive(true);
    }

    public void SetPreviewMode(bool state)
    {
        // The three mode setters share SetHud, so turning any mode off shows the whole HUD again,
        // whatever other mode is still on.
        SetHud(!state);
        SetActive(Links.PreviewHud, state);
    }

    public void SetPreviewInteractionMode(bool state)
    {
        SetHud(!state);
        SetActive(Links.InteractionHud, state);
    }

    public void SetPreviewFeedMode(bool state)
    {
        SetHud(!state);
        SetActive(Links.FeedHud, state);
    }

    public void SetTakeToLevelRequired(bool state)
    {
        SetActive(Links.LevelRequired, state);
    }

    protected void SetHud(bool state)
    {
        // A canvas with no HUD list leaves the modes to toggle only their own panels.
        if (Links.GameHud == null)
        {
            return;
        }
        foreach (var hud in Links.GameHud)
        {
            SetActive(hud, state);
        }
    }

    /// <summary>
    /// A scene's canvas may lack a part; that part is skipped.
    /// </summary>
    protected static void SetActive(GameObject part, bool state)
    {
        if (part != null)
        {
            part.SetActive(state);
        }
    }
}
