namespace Velnotia
{
    /// <summary>
    /// Buildable elements of the home island; the name keys their saved construction time.
    /// </summary>
    public enum HomeItemType
    {
        ISLAND_LOCK_WALL_BEACH,
        ISLAND_LOCK_WALL_ISLAND,
        ISLAND_BRIDGE_SECOND_FLOOR,
        ISLAND_ROCK_ISLAND,
        ISLAND_DECOR_LAGUNA,
        ISLAND_DECOR_SKELETON,
        ISLAND_FISH_NET,
        ISLAND_STATUE_OF_MASTER_CHEE,
        ISLAND_CHICKENS,
        ISLAND_TRAILER
    }
}
