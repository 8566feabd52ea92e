/// <summary>
/// On-screen buttons; the values run from 0 without gaps, as InputController indexes by them.
/// </summary>
public enum VButtonType
{
    Attack,
    SpecialAttack1,
    Jump,
    Run
}
