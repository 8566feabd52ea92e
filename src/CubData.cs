/// <summary>
/// One cub: levels are 0..1, timers are the absolute times (ms) when the stat runs out.
/// </summary>
[System.Serializable]
public class CubData
{
    public int id;
    public string cubName;
    public bool isBoy;
    public float progress;
    public float hungerLevel;
    public float joyLevel;
    public float health;
    public long hungerTime;
    public long joyTime;
    public long healTime;
}
