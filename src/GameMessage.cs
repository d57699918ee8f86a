/*
 * Shows a short-lived message, either as an atlas sprite or as a TextMesh. It grows the message in
 * vertically, then destroys it after `duration` seconds. GameMessenger sets duration and text
 * right after instantiating, and Start reads them later, so those values take effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(XSprite))]
public class GameMessage : MonoBehaviour {

  public float duration = 3f;

  public string text;
  public bool isText;

  public float animTime = 1f;

  public bool isAnimated = true;

  private XSprite sprite;

  private TextMesh textMesh;
  
  private static Dictionary<string, Rect> uvs;
  /// <summary>
  /// Parsed once and shared by all messages; a repeated asset name in the CSV makes Add throw.
  /// </summary>
  public static Dictionary<string, Rect> UVs {
    get {
      if (uvs == null) {
        ParseUvs();
      }
      
      return uvs;
    }
  }
  
  private static void ParseUvs() {
    CsvReader<MenuAtlas2UVRow> reader = new CsvReader<MenuAtlas2UVRow>("TextAssets/Menu_Atlas_2", ",", true);
    uvs = new Dictionary<string, Rect>();
    foreach (MenuAtlas2UVRow uv in reader.Table) {
      uvs.Add(uv.Asset, uv.Uvs);
    }
  }
  
  private void Start() {
    if (!isText) {
      sprite = GetComponent<XSprite>();
      UpdateUVs();
    } else {
      textMesh = GetComponent<TextMesh>();
      textMesh.text = text;
    }
    
    // Invoke finds the private parameterless Destroy by its name.
    Invoke("Destroy", duration);

    if (isAnimated) {
      StartCoroutine(AnimationRoutine());
    }
  }

  private void Destroy() {
    Destroy(gameObject);
  }
  
  private void UpdateUVs() {
    if (sprite == null) {
      sprite = GetComponent<XSprite>();
    }
    
    // In sprite mode, text is the atlas asset name; a name missing from the table throws
    // KeyNotFoundException.
    sprite.SetUvCoordinates(UVs[text]);
  }

  private IEnumerator AnimationRoutine() {
    float origSize = transform.localScale.y;
    Vector3 scale = transform.localScale;
    scale.y = 0.0001f;

    // Growth is linear: with origSize 2 and animTime 1, about 2 is added per second, and the last
    // frame is clamped to 2.
    float incPerSec = (origSize - scale.y) / animTime;
    while (scale.y < origSize) {

      scale.y += incPerSec * Time.deltaTime;
      if (scale.y > origSize) scale.y = origSize;

      transform.localScale = scale;
      if (!isText) sprite.AdjustAspectRatio();

      yield return 0;
    }
  }
}
