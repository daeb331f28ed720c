/// <summary>
/// The reward code of the drop, achievement, task and share tables.
/// </summary>
public enum RewardType
{
    NONE = 0,
    MONEY = 1,
    DIAMOND = 2,
    WEAPON = 3,
    RUNE = 4,
    TITLE = 5,
    GOLD = 6,
    HP = 7
}
