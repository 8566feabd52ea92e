namespace Velnotia
{
    /// <summary>
    /// Buildable elements of the home island, one for each of BuyableObjectsController's
    /// elements; the name keys their saved construction time.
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
        ISLAND_TRAILER,
        ISLAND_DECOR_1,
        ISLAND_DECOR_2,
        ISLAND_DECOR_3,
        ISLAND_DECOR_4,
        ISLAND_DECOR_5,
        ISLAND_MAGIC_TREE,
        ISLAND_ROCK,
        ISLAND_HOUSE_2,
        ISLAND_BOAT,
        ISLAND_GOLDEN_FISH,
        ISLAND_TOTEM_1,
        ISLAND_TOTEM_2,
        ISLAND_TOTEM_3
    }
}
