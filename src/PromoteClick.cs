/*
 * Forwards a mouse-down on this collider to OnMouseDown handlers on the parent object.
 */
using UnityEngine;

public class PromoteClick : MonoBehaviour
{	
	void OnMouseDown()
	{
		transform.parent.SendMessage("OnMouseDown");
	}
}
