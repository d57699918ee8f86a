/*
 * Gives global access to the game's tuning values through a singleton component. The component is
 * found in the scene or instantiated from a Resources prefab, and Prefs returns the DDPreferences
 * set on it.
 */
using UnityEngine;

public class Preferences : MonoBehaviour {

  public static string path = "Prefabs/Preferences/Preferences";

  public DDPreferences preferences;

  public static DDPreferences Prefs {
    get {
      return Preferences.Instance.preferences;
    }
  }

  static Preferences Create(string resourcePath) {
    GameObject preferencesObject = Instantiate(Resources.Load(resourcePath, typeof(GameObject))) as GameObject;
    return preferencesObject.GetComponent<Preferences>();
  }

  private static Preferences instance;
  public static Preferences Instance {
    get {
      if (instance == null) {
        instance = FindObjectOfType(typeof(Preferences)) as Preferences;
        // path is relative to a Resources folder.
        if (instance == null) instance = Create(path);
      }
      
      return instance;
    }
  }
}
