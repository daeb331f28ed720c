/// <summary>
/// The "type" column of the Achievement and Task tables.
/// </summary>
public enum RecordType
{
    LEVEL = 0,
    MOUNSTER_DEAD_COUNT = 1,
    COMBO = 2,
    FEVERE_LEVEL = 3,
    FEEVER_LAST = 4,
    HERO = 5,
    MONEY_CHANGE = 6,
    DIAMOND = 7,
    LOTTORY = 8,
    WEAPON_TYPE = 9,
    WEAPON_CLASS = 10,
    RUNE = 11
}
