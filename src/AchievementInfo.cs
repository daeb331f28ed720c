/*
 * Holds persisted achievement counters and flags, saved and loaded like the other info objects;
 * the constructor zeroes every array and sets only _titles[0] to 1, the same mark BonusManager
 * gives a title reward.
 */
using UnityEngine;

public class AchievementInfo : InfoBase
{
  /// <summary>
  /// Array sizes set the valid indices: 50 steps, 9 titles, 10 monster counters and 6 of each
  /// weapon counter.
  /// </summary>
  public int[] _steps = new int[50];
  public int[] _titles = new int[9];
  public int _hero_creat_count;
  public int _buy_money_times;
  public int _diamond_expense;
  public int _lottory_times;
  public int _combos_max;
  public int[] _monster_dead_count = new int[10];
  public int[] _weapon_count_type = new int[6];
  public int[] _weapon_count_class = new int[6];
  public int[] _fever_count = new int[4];
  public int[] _fever_last_time = new int[4];

  public AchievementInfo()
  {
    for (int i = 0; i < 50; i++)
    {
      _steps[i] = 0;
    }
    for (int i = 0; i < 9; i++)
    {
      _titles[i] = 0;
    }
    _titles[0] = 1;
    for (int i = 0; i < 6; i++)
    {
      _weapon_count_class[i] = 0;
    }
    for (int i = 0; i < 6; i++)
    {
      _weapon_count_type[i] = 0;
    }
    for (int i = 0; i < 10; i++)
    {
      _monster_dead_count[i] = 0;
    }
    for (int i = 0; i < 4; i++)
    {
      _fever_count[i] = 0;
      _fever_last_time[i] = 0;
    }
  }
}
