/// <summary>
/// The "class" column of the Weapon table, 1 to 5 as WeaponItem.GetWeaponClass names them.
/// </summary>
public enum WeaponClass
{
    Normal = 1,
    Fine = 2,
    Rare = 3,
    Epic = 4,
    Myth = 5
}
