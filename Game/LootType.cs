/// <summary>
/// Collectible loot kinds: stars or a heart.
/// </summary>
public enum LootType
{
    Stars,
    Heart
}
