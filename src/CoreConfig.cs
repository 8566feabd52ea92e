// Game's own core settings kept across scene loads: the scene the loading scene opens next.
public static class CoreConfig
{
    public static string NextScene { get; set; }
}
