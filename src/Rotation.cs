using UnityEngine;

public class Rotation : MonoBehaviour {

	public Transform pivot;

	public float angle = 10;

	// Update is called once per frame
	void Update () {

		// The angle field is not used here, so the rate is fixed at 10 degrees per second.
		transform.RotateAround(pivot.transform.position, pivot.forward, 10 * Time.deltaTime);

	}
}
