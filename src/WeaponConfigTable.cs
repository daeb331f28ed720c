using System.Collections.Generic;
using LitJson;

public class WeaponConfigTable : ConfigTable
{
    public WeaponConfigTable(JsonData records) : base(records)
    {
    }

    /// <summary>
    /// Every configured weapon of the type, owned or not, keyed by id in id order.
    /// </summary>
    public Dictionary<int, ConfigRecord> GetAllWeaponsOfType(WeaponType type)
    {
        Dictionary<int, ConfigRecord> weapons = new Dictionary<int, ConfigRecord>();
        foreach (ConfigRecord record in Records())
        {
            if (record.GetInteger("type") == (int)type)
            {
                weapons[record.GetInteger("id")] = record;
            }
        }
        return weapons;
    }
}
