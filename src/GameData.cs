/*
 * Base for saved game data: builds the save path from the serializer's current format and hands
 * the object to GameDataSerializer.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class GameData {

  // file saving stuff
  private static readonly string saveFile = "serialization_test";
  private static readonly string binaryExtension = ".gd";
  private static readonly string xmlExtension = ".xml";
  public static string SaveFile {
    get {
      string extension = string.Empty;
      
      // Any other format adds no extension.
      switch (GameDataSerializer.format) {
      case GameDataFormat.XML:
        extension = xmlExtension;
        break;
      case GameDataFormat.Binary:
        extension = binaryExtension;
        break;
      }
      
      return Application.persistentDataPath + "/" + saveFile + extension;
    }
  }
  
  public abstract void Save();

  protected void Save<T>()
  {
    // T picks the type the serializer writes, so subclasses pass their own type.
    GameDataSerializer.Save<T>(SaveFile, this);
  }
}
