/// <summary>
/// Receives the presses and releases of the on-screen buttons.
/// </summary>
public interface IButtonHandler
{
    void ButtonPressed(VButtonType type);
    void ButtonReleased(VButtonType type);
}
