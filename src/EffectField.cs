/// <summary>
/// What a rune or a weapon's fever attribute raises; the number is the "field" column of the Rune
/// and WeaponFeverAttribute tables.
/// </summary>
public enum EffectField
{
    HeroAttackIncrease = 0,
    HeroSpeedIncrease = 1,
    HeroHpIncrease = 2,
    PlayerAttackIncrease = 3,
    HeroPeriodIncrease = 4,
    CollectGoldIncrease = 5,
    MonsterAttackIncrease = 6,
    EnergyCostIncrease = 7,
    FeverIncrease = 8,
    MonsterPeriodIncrease = 9,
    WeaponHeavyEffectincrease = 10,
    WeaponLightEffectincrease = 11,
    WeaponLongEffectincrease = 12,
    WeaponFarEffectincrease = 13
}
