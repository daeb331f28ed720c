using UnityEngine;
using System;
using LitJson;

/// <summary>
/// The info center about all game info.
/// </summary>
public class InfoCenter : MonoBehaviour
{
  /// <summary>
  /// The singleton.
  /// </summary>
  public static InfoCenter instance { get; private set; }
  /// <summary>
  /// If info is loaded or not.
  /// </summary>
  public bool _loaded { get; private set; }
  /// <summary>
  /// Info about player.
  /// </summary>
  public PlayerInfo _playerInfo { get; private set; }
  /// <summary>
  /// Info about heros.
  /// </summary>
  public HeroInfo _heroInfo { get; private set; }
  /// <summary>
  /// Info about Achievement.
  /// </summary>
  public AchievementInfo _achievementInfo { get; private set; }
  /// <summary>
  /// Info about Rune.
  /// </summary>
  public RuneInfo _runeIfo { get; private set; }
  /// <summary>
  /// The prefix of path to save the info.
  /// </summary>
  public string _pathPrefix = String.Empty;
  /// <summary>
  /// Must match the setting used when the files were written, or loading cannot read them.
  /// </summary>
  public bool _isEncrypted = false;

  /// <summary>
  /// Defaults exist before LoadAll, so SafePass can fall back to them when a file is missing or
  /// empty.
  /// </summary>
  public InfoCenter()
  {
    _playerInfo = new PlayerInfo();
    _heroInfo = new HeroInfo();
    _achievementInfo = new AchievementInfo();
    _runeIfo = new RuneInfo();
  }

  private void Awake()
  {
    DontDestroyOnLoad(gameObject);
    instance = this;
    _loaded = false;
  }

  /// <summary>
  /// Load all the info at specific path.
  /// </summary>
  public void LoadAll()
  {
    // OnInfoLoaded runs right after each assignment. PlayerInfo needs it to rebuild _money.
    _playerInfo = SafePass(DataStoreProcessor.Load<PlayerInfo>(GetFullPath(this._playerInfo), _isEncrypted), _playerInfo);
    _playerInfo.OnInfoLoaded();
    _heroInfo = SafePass(DataStoreProcessor.Load<HeroInfo>(GetFullPath(_heroInfo), _isEncrypted), _heroInfo);
    _heroInfo.OnInfoLoaded();
    _achievementInfo = SafePass(DataStoreProcessor.Load<AchievementInfo>(GetFullPath(_achievementInfo), _isEncrypted), _achievementInfo);
    _achievementInfo.OnInfoLoaded();
    _runeIfo = SafePass(DataStoreProcessor.Load<RuneInfo>(GetFullPath(_runeIfo), _isEncrypted), _runeIfo);
    _loaded = true;
    // Runs after loading, so a saved UUID is kept and a new one is created and saved only once.
    CheckUUID();
  }

  void CheckUUID()
  {
    if (_playerInfo._UUID == String.Empty)
    {
      _playerInfo._UUID = Guid.NewGuid().ToString();
      _playerInfo.Save();
    }
  }

  private T SafePass<T>(T newValue, T originValue)
  {
    if (newValue != null)
    {
      return newValue;
    }
    else
    {
      return originValue;
    }
  }

  /// <summary>
  /// Save all the info to local file.
  /// </summary>
  public void SaveAll()
  {
    _playerInfo.Save();
    _heroInfo.Save();
    _achievementInfo.Save();
    _runeIfo.Save();
  }

  public void Save(InfoBase info)
  {
    DataStoreProcessor.Save(info, GetFullPath(info), _isEncrypted);
  }

  private String GetFullPath(InfoBase info)
  {
    // The file name comes from the type name, for example PlayerInfo.info, so renaming a class
    // moves its save file.
    string fileName = "/" + info.GetType().Name + ".info";
    if (String.IsNullOrEmpty(this._pathPrefix))
    {
      return Application.persistentDataPath + fileName;
    }
    else
    {
      return Application.persistentDataPath + "/" + this._pathPrefix + fileName;
    }
  }

  void OnApplicationQuit()
  {
    SaveAll();
  }

  public SingleHeroInfo GetSingleHeroInfo(int heroIndex)
  {
    // Valid for indexes 0..49 with the default hero data.
    return _heroInfo._heroes[heroIndex];
  }
}
