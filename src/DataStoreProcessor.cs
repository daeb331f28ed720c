/*
 * Saves objects as JSON files and loads them back, with optional DES encryption through DESTool's
 * default key; InfoCenter uses it for every info object.
 */
using System;
using System.IO;
using LitJson;

public static class DataStoreProcessor
{
  public static void Save(object tobject, String path, bool isEncrypt = true)
  {
    string dirName = Path.GetDirectoryName(path);
    // CreateText does not create folders, so the parent directory is made first.
    if (!Directory.Exists(dirName))
    {
      Directory.CreateDirectory(dirName);
    }
    string textJson = JsonMapper.ToJson(tobject);
    using (StreamWriter sw = File.CreateText(path))
    {
      if (isEncrypt)
      {
        sw.Write(DESTool.Encrypt(textJson));
      }
      else
      {
        sw.Write(textJson);
      }
    }
  }
  public static T Load<T>(String path, bool isEncrypt = true)
  {
    // A missing file or empty content yields default(T), which is null for classes.
    if (!File.Exists(path))
      return default(T);

    using (StreamReader sr = File.OpenText(path))
    {
      string content = sr.ReadToEnd();
      if (string.IsNullOrEmpty(content))
        return default(T);
      if (isEncrypt)
      {
        return JsonMapper.ToObject<T>(DESTool.Decrypt(content));
      }
      else
      {
        return JsonMapper.ToObject<T>(content);
      }
    }
  }
  public static T LoadFormString<T>(String jsonString, bool isEncrypt = true)
  {
    if (string.IsNullOrEmpty(jsonString))
      return default(T);

    // Unlike Load, any decrypt or parse exception here is caught and returns default(T).
    try
    {
      if (isEncrypt)
      {
        return JsonMapper.ToObject<T>(DESTool.Decrypt(jsonString));
      }
      else
      {
        return JsonMapper.ToObject<T>(jsonString);
      }
    }
    catch
    {
      return default(T);
    }


  }
}
