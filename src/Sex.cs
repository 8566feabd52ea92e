/// <summary>
/// Sex chosen for a new cub.
/// </summary>
public enum Sex
{
    Boy,
    Girl
}
