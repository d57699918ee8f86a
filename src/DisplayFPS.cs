/*
 * On-screen frame counter. It collects frame times over each interval, then turns their average,
 * shortest and longest into the average, maximum and minimum FPS shown in the GUIText.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GUIText))]
public class DisplayFPS : MonoBehaviour
{
  private float startTime;
  private float maxFPS = 0;
  private float minFPS = 0;
  private float fps;

  public float interval = 1;
  private List<float> samples = new List<float>();
    
  void Update()
  {
    // On the frame that closes an interval, the stats are computed and the samples cleared. Every
    // other frame records its delta time and redraws the last results.
    if (Time.time - startTime >= interval) {
      startTime = Time.time;
      // average frame rate
      float min = float.MaxValue;
      float max = float.MinValue;
      float sum = 0;
      foreach (float f in samples) {
        sum += f;
        
        if (f > max) max = f;
        if (f < min) min = f;
      }
      
      fps = 1 / (sum / samples.Count);
      // The shortest frame gives the highest rate: a 0.01 s frame gives 100 fps.
      maxFPS = 1 / min;
      minFPS = 1 / max;
      
      samples.Clear();
    } else {

      guiText.text = "frame: " + Time.frameCount;
      
      guiText.text += "\n fps: " + fps;
      guiText.text += "\n max: " + maxFPS;
      guiText.text += "\n min: " + minFPS;
      samples.Add(Time.deltaTime);
    }
  }
}
