/*
 * Logs the level Preferences gives for each score from 0 to 99000 in steps of 1000, 100 lines in
 * all.
 */
using UnityEngine;

public class ScoringTest : MonoBehaviour
{

    public int score = 10000;
    public int level;

    void Start()
    {
        for (int i = 0; i < 100000; i+=1000)
        {
            Debug.Log("LevelForScore " + i + ": " + Preferences.Prefs.GetLevelForScore(i));
        }
    }

    void Update()
    {
        
    }
}
