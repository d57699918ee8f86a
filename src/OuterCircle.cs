/*
 * Sizes this object's sphere collider and the WarningCircle's collider to Globals.swipeRadius at
 * start.
 */
using UnityEngine;

public class OuterCircle : MonoBehaviour
{
	void Start()
	{
		GetComponent<SphereCollider>().radius = Globals.swipeRadius;
		GameObject.Find("WarningCircle").GetComponent<SphereCollider>().radius = Globals.swipeRadius;
	}
}
