/// <summary>
/// Water handling of a land animal; switched off when the animal dies.
/// </summary>
public class LandAnimalWaterSystem : AbstractWaterSystem
{
}
