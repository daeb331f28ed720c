using LitJson;

/// <summary>
/// One row of a config table; a column is read by name, and a missing column throws.
/// </summary>
public class ConfigRecord
{
    private JsonData _data;

    public ConfigRecord(JsonData data)
    {
        _data = data;
    }

    public int GetInteger(string column)
    {
        return (int)ToDouble(_data[column]);
    }

    public double GetDouble(string column)
    {
        return ToDouble(_data[column]);
    }

    public string GetString(string column)
    {
        return _data[column].ToString();
    }

    /// <summary>
    /// A number written without a fraction is read as an int or a long, so each kind is accepted.
    /// </summary>
    public static double ToDouble(JsonData value)
    {
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsLong)
        {
            return (long)value;
        }
        return (double)value;
    }
}
