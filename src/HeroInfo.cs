/*
 * Persisted ownership and level for 50 heroes, with every entry created up front.
 */
using UnityEngine;

public class HeroInfo : InfoBase
{
  public SingleHeroInfo[] _heroes = new SingleHeroInfo[50];
  public HeroInfo()
  {
    for (int i = 0; i < 50; i++)
    {
      _heroes[i] = new SingleHeroInfo();
    }
  }
}

public class SingleHeroInfo
{
  public bool _owned = false;
  public int _level = 0;
}
