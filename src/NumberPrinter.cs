using BigIntegerLibrary;

/// <summary>
/// Short display of big numbers: below 10000 in full, then three significant digits (cut, not
/// rounded) and a unit per power of a thousand: K, M, B, T, then aa, ab, ... (12345678 → 12.3M).
/// </summary>
public static class NumberPrinter
{
    private static readonly string[] _units = { "K", "M", "B", "T" };

    public static string GetNumberDisplay(BigInteger number)
    {
        return GetNumberDisplay(number.ToString());
    }

    public static string GetNumberDisplay(string number)
    {
        string sign = string.Empty;
        if (number.StartsWith("-"))
        {
            sign = "-";
            number = number.Substring(1);
        }
        if (number.Length < 5)
        {
            return sign + number;
        }

        int thousands = (number.Length - 1) / 3;
        int integerDigits = number.Length - thousands * 3;
        string fraction = number.Substring(integerDigits, 3 - integerDigits).TrimEnd('0');
        return sign + number.Substring(0, integerDigits) + (fraction.Length > 0 ? "." + fraction : string.Empty) + GetUnit(thousands);
    }

    private static string GetUnit(int thousands)
    {
        if (thousands <= _units.Length)
        {
            return _units[thousands - 1];
        }
        int index = thousands - _units.Length - 1;
        return string.Empty + (char)('a' + index / 26) + (char)('a' + index % 26);
    }
}
