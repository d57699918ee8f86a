using UnityEngine;

public class Rotation : MonoBehaviour {

	public Transform pivot;

	public float angularSpeed = 10;

	// Update is called once per frame
	void Update () {

		// Turns angularSpeed degrees per second about the pivot.
		transform.RotateAround(pivot.transform.position, pivot.forward, angularSpeed * Time.deltaTime);

	}
}
