/*
 * Draws a debug overlay each GUI pass with the head's current shot interval, the build version and
 * the counters of the Scoring singleton.
 */
using UnityEngine;

public class ProtoGUI : MonoBehaviour {
	
	public Rect guiArea = new Rect(0f ,0f, 200f, 100f);
	public DragonFactory dragonFactory;
	public DragonHead head;
	public GUISkin skin;
    public Guard guard;
    public int release;
    public int update=1;
    public int version=1;
    Scoring scoring;
	
	
	void OnGUI(){

        // The singleton is fetched again on every GUI pass.
        scoring = Scoring.Instance;
		
		GUI.skin = skin;
		
		// Scales an 800x480 layout to the screen, so a 1600x960 screen gives a factor of 2 on both
		// axes.
		GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width / 800f, Screen.height / 480f, 1));
		
		GUILayout.BeginArea(guiArea);
		
		GUILayout.Label("currentShotInterval: "+head.CurrentShotInterval);
        GUILayout.Label("version: "+release+"."+update+"."+version);

        GUILayout.Label("currentScore: "+scoring.lastScore);
            GUILayout.Label("combo: " + scoring.ComboLevel);
            GUILayout.Label("comboPoints: " + scoring.ComboPoints);
            GUILayout.Label("same color: "+scoring.colorsInARow);
            GUILayout.Label("in a row: "+scoring.dragonsInARow);
            GUILayout.Label("mothers in a row: " + scoring.mothersInARow);

		GUILayout.EndArea();
	}
}
