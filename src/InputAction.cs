/// <summary>
/// Player actions that InputData maps to virtual buttons.
/// </summary>
public enum InputAction
{
    Attack,
    SpecialAttack1,
    Jump,
    Run
}
