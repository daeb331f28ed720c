/// <summary>
/// The "type_param" of a kill task; the numbers follow the counter slots of
/// AchievementInfo._monster_dead_count.
/// </summary>
public enum KillMonsterType
{
    KillBoss = 1,
    KillByClick = 2,
    KillByHeavyWeapon = 6,
    KillByLightWeapon = 7,
    KillByLongWeapon = 8,
    KillByFarWeapon = 9
}
