/*
 * Encrypts and decrypts files and strings with DES through one shared static provider. Each public
 * method first stores its key and IV strings in static fields. GetLegalIV and GetLegalKey then
 * turn those strings into byte arrays of the length the provider needs, and a CryptoStream
 * transform runs over the whole input. Encrypting to a string gives Base64 text, and the string
 * decrypt methods expect Base64 input. Failures are logged and reported as fixed text or false
 * instead of exceptions.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESTool {
  private static String DefalutKey = "KEY_PLACEHOLDER";
  private static String DefalutIV = "IV_PLACEHOLDER";
  /// <summary>
  /// A single provider is used by every method, and each call overwrites its Key and IV.
  /// </summary>
  public static DES mydes = new DESCryptoServiceProvider();
  /// <summary>
  /// Every public method sets these, and GetLegalKey and GetLegalIV read them, so they must be
  /// assigned before those helpers run.
  /// </summary>
  private static String m_key = String.Empty;
  private static String m_iv = String.Empty;

  #region Decode
  /// <summary>
  /// Reads the whole file, decrypts the raw bytes and decodes them with the platform default
  /// encoding. On any error it returns "Decoding fail".
  /// </summary>
  public static String Decode(string inFileName, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    String DecString = String.Empty;

    try
    {
      // IV and Key are set on every call because both come from the strings passed in.
      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();

      MemoryStream stream = new MemoryStream();
      ICryptoTransform cryptoTransform = mydes.CreateDecryptor();
      CryptoStream cryStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Write);

      byte[] byteContents = File.ReadAllBytes(inFileName);

      cryStream.Write(byteContents, 0, byteContents.Length);
      // FlushFinalBlock processes the final padded block; without it the last block would never
      // reach the stream.
      cryStream.FlushFinalBlock();
      DecString = Encoding.Default.GetString(stream.ToArray());

      cryStream.Close();
      stream.Close();
    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return "Decoding fail";
    }
    return DecString;
  }
  /// <summary>
  /// File-to-file variant; a blank outFileName becomes inFileName plus ".decry". The output file is
  /// opened before decrypting, so a failed call can leave it empty or partial.
  /// </summary>
  public static bool Decode(string inFileName, string outFileName, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    try
    {
      if (outFileName.Trim().Length == 0)
      {
        outFileName = inFileName + ".decry";
      }

      using FileStream fileStream = new FileStream(outFileName, FileMode.Create, FileAccess.Write);
      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();
      ICryptoTransform cryptoTransform = mydes.CreateDecryptor();
      CryptoStream cryStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write);

      byte[] byteContents = File.ReadAllBytes(inFileName);
      cryStream.Write(byteContents, 0, byteContents.Length);

      cryStream.FlushFinalBlock();
      cryStream.Close();
      fileStream.Close();

      return true;
    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return false;
    }
  }
  #endregion
  #region Encode
  /// <summary>
  /// Encrypts the file's bytes and returns them as Base64. Under the provider's default CBC mode
  /// with PKCS7 padding, a 5-byte file gives 8 cipher bytes (12 Base64 characters). An 8-byte file
  /// gives 16 cipher bytes (24 characters).
  /// </summary>
  public static string Encode(string inFileName, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    String EncString = String.Empty;

    try
    {
      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();

      MemoryStream stream = new MemoryStream();
      ICryptoTransform cryptoTransform = mydes.CreateEncryptor();
      CryptoStream cryStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Write);

      byte[] byteContents = File.ReadAllBytes(inFileName);
      cryStream.Write(byteContents, 0, byteContents.Length);
      cryStream.FlushFinalBlock();

      EncString = Convert.ToBase64String(stream.ToArray());
      cryStream.Close();
      stream.Close();

    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return "Encoding fail";
    }
    return EncString;
  }
  /// <summary>
  /// Writes raw cipher bytes, not Base64; a blank outFileName becomes inFileName plus ".enc".
  /// </summary>
  public static bool Encode(string inFileName, string outFileName, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    try
    {
      if (outFileName.Trim().Length == 0)
      {
        outFileName = inFileName + ".enc";
      }

      using FileStream fileStream = new FileStream(outFileName, FileMode.Create, FileAccess.Write);

      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();

      ICryptoTransform cryptoTransform = mydes.CreateEncryptor();
      CryptoStream cryStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write);

      byte[] byteContents = File.ReadAllBytes(inFileName);
      cryStream.Write(byteContents, 0, byteContents.Length);
      cryStream.FlushFinalBlock();
      cryStream.Close();
      fileStream.Close();

      return true;
    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return false;
    }
  }
  #endregion
  #region String Decrypt
  /// <summary>
  /// Expects Base64 text such as Encrypt produces; invalid Base64 or a failed decrypt lands in the
  /// catch and returns "Decrypting fail".
  /// </summary>
  public static string Decrypt(string src, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    String DecString = String.Empty;
    try
    {

      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();
      byte[] byteContents = Convert.FromBase64String(src);
      MemoryStream stream = new MemoryStream();
      ICryptoTransform cryptoTransform = mydes.CreateDecryptor();
      CryptoStream cryStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Write);

      cryStream.Write(byteContents, 0, byteContents.Length);
      cryStream.FlushFinalBlock();
      DecString = Encoding.Default.GetString(stream.ToArray());

      cryStream.Close();
      stream.Close();
    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return "Decrypting fail";
    }
    return DecString;
  }
  /// <summary>
  /// Uses the class default key and IV, the same ones the one-argument Encrypt uses, which
  /// DataStoreProcessor relies on.
  /// </summary>
  public static string Decrypt(string src)
  {
    return Decrypt(src, DefalutKey, DefalutIV);
  }

  /// <summary>
  /// Decodes Base64 src and writes the plaintext bytes to outFileName; unlike the file variants, a
  /// blank name is not replaced.
  /// </summary>
  public static bool Decrypt(string src, string outFileName, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    try
    {
      using FileStream fileStream = new FileStream(outFileName, FileMode.Create, FileAccess.Write);

      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();
      ICryptoTransform cryptoTransform = mydes.CreateDecryptor();
      CryptoStream cryStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write);

      byte[] byteContents = Convert.FromBase64String(src);

      cryStream.Write(byteContents, 0, byteContents.Length);

      cryStream.FlushFinalBlock();
      cryStream.Close();
      fileStream.Close();

      return true;
    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return false;
    }
  }
  #endregion
  #region String Encrypt
  public static string Encrypt(string src, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    String EncString = String.Empty;

    try
    {
      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();

      // Text goes through the platform default encoding, the same one Decrypt uses to rebuild it,
      // so a round trip depends on both sides sharing that encoding.
      byte[] byteContents = Encoding.Default.GetBytes(src);

      MemoryStream stream = new MemoryStream();
      ICryptoTransform cryptoTransform = mydes.CreateEncryptor();
      CryptoStream cryStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Write);

      cryStream.Write(byteContents, 0, byteContents.Length);
      cryStream.FlushFinalBlock();

      EncString = Convert.ToBase64String(stream.ToArray());
      cryStream.Close();
      stream.Close();
    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return "Encrypting fail";
    }
    return EncString;
  }
  public static string Encrypt(string src)
  {
    return Encrypt(src, DefalutKey, DefalutIV);
  }

  /// <summary>
  /// Writes the raw cipher bytes of src to outFileName.
  /// </summary>
  public static bool Encrypt(string src, string outFileName, String key, String iv)
  {
    m_key = key;
    m_iv = iv;
    try
    {
      FileStream fileStream = new FileStream(outFileName, FileMode.Create, FileAccess.Write);

      mydes.IV = GetLegalIV();
      mydes.Key = GetLegalKey();

      ICryptoTransform cryptoTransform = mydes.CreateEncryptor();
      CryptoStream cryStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write);
      byte[] byteContents = Encoding.Default.GetBytes(src);

      cryStream.Write(byteContents, 0, byteContents.Length);

      cryStream.FlushFinalBlock();
      cryStream.Close();
      fileStream.Close();

      return true;
    }
    catch (Exception e)
    {
      Debug.Log(e.Message);
      return false;
    }
  }
  #endregion
  /// <summary>
  /// GenerateKey is called only to learn the required key length, 8 bytes for DES; the random key
  /// is discarded. The string is cut or padded with spaces to that length, so "abc" gets five
  /// trailing spaces and "abcdefghij" becomes "abcdefgh". ASCII encoding turns any non-ASCII
  /// character into '?'.
  /// </summary>
  private static byte[] GetLegalKey()
  {
    string Key = m_key;
    mydes.GenerateKey();
    byte[] bytTemp = mydes.Key;
    int KeyLength = bytTemp.Length;
    if (Key.Length > KeyLength)
      Key = Key.Substring(0, KeyLength);
    else if (Key.Length < KeyLength)
      Key = Key.PadRight(KeyLength, ' ');
    return ASCIIEncoding.ASCII.GetBytes(Key);
  }
  /// <summary>
  /// Fits the IV to length the same way: cut or space-padded to the provider's 8 bytes.
  /// </summary>
  private static byte[] GetLegalIV()
  {
    string sTemp = m_iv;
    mydes.GenerateIV();
    byte[] bytTemp = mydes.IV;
    int IVLength = bytTemp.Length;
    if (sTemp.Length > IVLength)
      sTemp = sTemp.Substring(0, IVLength);
    else if (sTemp.Length < IVLength)
      sTemp = sTemp.PadRight(IVLength, ' ');

    return ASCIIEncoding.ASCII.GetBytes(sTemp);
  }
}
