/// <summary>
/// The "type" column of the Weapon table; All is the bag's filter and the total slot of
/// AchievementInfo._weapon_count_type.
/// </summary>
public enum WeaponType
{
    NoWeapon = 0,
    Heavy = 1,
    Light = 2,
    Long = 3,
    Far = 4,
    All = 5
}
