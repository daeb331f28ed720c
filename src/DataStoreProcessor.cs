using System;
using System.IO;
using LitJson;

public static class DataStoreProcessor
{
  public static void Save(object tobject, String path, bool isEncrypt = true)
  {
    string dirName = Path.GetDirectoryName(path);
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
    if (!File.Exists(path))
      return default(T);

    using (StreamReader sr = File.OpenText(path))
    {
      string temp = sr.ReadToEnd();
      if (string.IsNullOrEmpty(temp))
        return default(T);
      if (isEncrypt)
      {
        return JsonMapper.ToObject<T>(DESTool.Decrypt(temp));
      }
      else
      {
        return JsonMapper.ToObject<T>(temp);
      }
    }
  }
  public static T LoadFormString<T>(String JasonString, bool isEncrypt = true)
  {
    if (string.IsNullOrEmpty(JasonString))
      return default(T);

    try
    {
      if (isEncrypt)
      {
        return JsonMapper.ToObject<T>(DESTool.Decrypt(JasonString));
      }
      else
      {
        return JsonMapper.ToObject<T>(JasonString);
      }
    }
    catch
    {
      return default(T);
    }


  }
}
