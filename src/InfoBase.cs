using System;
using UnityEngine;

public abstract class InfoBase
{
  protected InfoBase()
  {
  }

  /// <summary>
  /// Save this DataObject to local file.
  /// </summary>
  public virtual void Save()
  {
    // Fails if InfoCenter has not yet run Awake.
    if (InfoCenter.instance == null)
    {
      throw new Exception("Invalid info center instance when trying to save info");
    }

    InfoCenter.instance.Save(this);
  }
  /// <summary>
  /// Hook that runs after deserialization. PlayerInfo uses it to rebuild derived fields.
  /// </summary>
  public virtual void OnInfoLoaded() { }
}
