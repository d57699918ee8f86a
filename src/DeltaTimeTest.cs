using UnityEngine;

public class DeltaTimeTest : MonoBehaviour
{
    void Update()
    {
        // Toggle pause
        if (Input.GetKeyDown(KeyCode.S))
        {
            // Any nonzero scale, for example 0.5, becomes 0; only 0 becomes 1.
            Time.timeScale = Time.timeScale == 0.0f ? 1 : 0;
            Debug.Log("timescale: " + Time.timeScale);
        }

        // 1.0 play
        if (Input.GetKeyDown(KeyCode.P))
        {
            animation.Play("New Animation");
        }

        // 1.0 ingame play
        if (Input.GetKeyDown(KeyCode.O))
        {
            StartCoroutine(animation.PlayRoutine("New Animation", 1.0f));
        }

        // -1.0 ingame play
        if (Input.GetKeyDown(KeyCode.I))
        {
            StartCoroutine(animation.PlayRoutine("New Animation", -1.0f));
        }
    }
}
