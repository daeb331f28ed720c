/// <summary>
/// How tired the player is; it indexes Buff.strengthBuffIconStrings.
/// </summary>
public enum StrengthLevel
{
    Normal = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3
}
