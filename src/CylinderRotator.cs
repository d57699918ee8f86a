/*
 * Sizes the object to the circle's diameter on X and Z, flattens Y to zero, and spins it about Y
 * at angularSpeed degrees per second.
 */
using UnityEngine;

public class CylinderRotator : MonoBehaviour
{
	public SphereCollider circle;
	public float          angularSpeed = 90f;

	
	private void Start()
	{
		Vector3 scale = new Vector3(2f * circle.radius, 0f, 2f * circle.radius);
		transform.localScale = scale;
	}
	
	private void Update()
	{
		transform.Rotate(Vector3.up, angularSpeed * Time.deltaTime);
	}
}
