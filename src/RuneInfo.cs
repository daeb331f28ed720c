/// <summary>
/// Info about Runes.
/// </summary>
public class RuneInfo : InfoBase
{
  /// <summary>
  /// Level per rune index 0..11. A level of 0 means the rune is not yet unlocked, and BonusManager
  /// treats a rune at 0 as new.
  /// </summary>
  public int[] _level = new int[12];

  public RuneInfo()
  {
    for (int i = 0; i < _level.Length; i++)
    {
      _level[i] = 0;
    }
  }
}
