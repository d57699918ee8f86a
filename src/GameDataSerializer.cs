/*
 * Reads and writes one object to a file, either as XML that may be wrapped in Rijndael encryption
 * or with BinaryFormatter. All settings are static fields shared by every caller. Format, key and
 * isEncrypted must be set before each Load or Save to match how the file is or will be written.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

public static class GameDataSerializer {

  public static GameDataFormat format;
  public static bool isEncrypted;

  public static string iv = "default";
  public static string key = "default";

  
  /// <summary>
  /// Derives `length` bytes from key using Rfc2898DeriveBytes with a fixed salt and 10 iterations.
  /// Each call starts a new derivation, so the same key always gives the same bytes; this lets
  /// GetDecryptor rebuild the transform GetEncryptor used.
  /// </summary>
  static byte[] GetKey(int length) {
    Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(key, Encoding.ASCII.GetBytes("aegp[herg[ae=]e9j"), 10);
    return keyDerivation.GetBytes(length);
  }
  

  /// <summary>
  /// Returns a fresh T when the file is missing, when XML fails to parse, or when a binary stream
  /// ends early or is corrupt. format and isEncrypted must match how the file was written.
  /// </summary>
  public static T Load<T>(string saveFile) where T : new() {
    T save = new T();
    
    if (!File.Exists(saveFile)) {
      Debug.LogWarning("save file not found. creating new one...");
      save = new T();
      return save;
    }
    
    if (format == GameDataFormat.XML) {
      
      Stream stream = null;
      
      XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
      stream = new FileStream(saveFile, FileMode.Open);
      
      // wrap file in decryptor
      if (isEncrypted) stream = new CryptoStream(stream, GetDecryptor(), CryptoStreamMode.Read);
      
      XmlReaderSettings settings = new XmlReaderSettings();
      // While the save is read, DTDs are rejected and no external resources are resolved.
      settings.ProhibitDtd = true;
      settings.XmlResolver = null;

      try {
        save = (T)xmlSerializer.Deserialize(XmlReader.Create(stream, settings));
        stream.Close();
      } catch (Exception) {
        save = new T();
        if (stream != null) stream.Close();
        Debug.LogWarning("Exception during XMLDeserializing. Creating new data object!");
      }
      
    } else if (format == GameDataFormat.Binary) {
      // The binary branch ignores isEncrypted.
      Stream stream = File.Open(saveFile, FileMode.Open);
      
      try {
        BinaryFormatter bf = new BinaryFormatter();
        save = (T)bf.Deserialize(stream);
        stream.Close();
      } catch (Exception) { // a stream that ends early or is corrupt: close it and start fresh data
        stream.Close();
        return new T();
      }
    }
    
    return save;
  }


  static System.Security.Cryptography.ICryptoTransform GetEncryptor() {
    var cipher = new RijndaelManaged();
    // With RijndaelManaged defaults of 128-bit blocks and 256-bit keys, this takes 16 bytes for
    // the IV and 32 for the key, both from the start of the same derivation.
    cipher.IV = GetKey(cipher.BlockSize / 8);
    cipher.Key = GetKey(cipher.KeySize / 8);
    
    return cipher.CreateEncryptor();
  }
  
  static System.Security.Cryptography.ICryptoTransform GetDecryptor() {
    var cipher = new RijndaelManaged();
    cipher.IV = GetKey(cipher.BlockSize / 8);
    cipher.Key = GetKey(cipher.KeySize / 8);
    
    return cipher.CreateDecryptor();
  }
  
  public static void Save<T>(string saveFile, object obj) {
    
    if (format == GameDataFormat.XML) {
      
      XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
      // FileMode.Create overwrites any existing save.
      Stream stream = new FileStream(saveFile, FileMode.Create);
      
      // wrap file in encryptor
      if (isEncrypted) stream = new CryptoStream(stream, GetEncryptor(), CryptoStreamMode.Write);
      
      xmlSerializer.Serialize(stream, obj);
      // Closing the CryptoStream flushes the final padded block; without it, an encrypted file
      // would be cut short.
      stream.Close();
      
    } else if (format == GameDataFormat.Binary) {
      
      Stream stream = File.Open(saveFile, FileMode.Create);
      BinaryFormatter bf = new BinaryFormatter();
      bf.Serialize(stream, obj);
      stream.Close();
      
    }
  }
  
}
