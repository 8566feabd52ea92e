// Game's own scene-specific canvas behaviour behind CanvasController.
public interface ICanvasController
{
    /// <summary>
    /// Takes finished display text; GeneralActions passes an already localized message to it.
    /// </summary>
    void SpawnInfoLabel(string text);
    void SetPlayerName(string name);
    void SetFadeInOut(bool state);
    void ShowActionButtonActionHint(string hintKey);
    /// <summary>
    /// GeneralActions switches this together with the joystick, hiding the joystick while preview
    /// is on.
    /// </summary>
    void SetPreviewMode(bool state);
    void SetPreviewInteractionMode(bool state);
    void SetPreviewFeedMode(bool state);
    void SetTakeToLevelRequired(bool state);
}
