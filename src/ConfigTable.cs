using System.Collections.Generic;
using LitJson;

/// <summary>
/// The records of one config table in file order; callers that look a record up by id rely on the
/// ids running 0..count-1 in that order.
/// </summary>
public class ConfigTable
{
    private List<ConfigRecord> _records = new List<ConfigRecord>();

    public ConfigTable(JsonData records)
    {
        for (int i = 0; i < records.Count; i++)
        {
            _records.Add(new ConfigRecord(records[i]));
        }
    }

    public ConfigRecord GetRecord(int i)
    {
        return _records[i];
    }

    public int GetRecordCount()
    {
        return _records.Count;
    }

    public IEnumerable<ConfigRecord> Records()
    {
        return _records;
    }
}
