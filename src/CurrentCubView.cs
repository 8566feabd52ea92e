/// <summary>
/// A family item view that always reports CubSystem's currently selected cub.
/// </summary>
public class CurrentCubView : FamilyItemView
{
    public override int GetCubId()
    {
        return CubSystem.CurrentCubId;
    }
}
