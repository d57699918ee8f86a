using UnityEngine;

public class Rotation : MonoBehaviour {

	public Transform pivot;

	public float angle = 10;

	// Update is called once per frame
	void Update () {

		// Turns angle degrees per second about the pivot.
		transform.RotateAround(pivot.transform.position, pivot.forward, angle * Time.deltaTime);

	}
}
