/*
 * Per-element data for XMenuSwipeContainer; SetMaterial sets the sub-mesh of the XSprite on its
 * child button's background.
 */
using UnityEngine;

public class XMenuSwipeElement : MonoBehaviour {
	public object data;
	public int width = 200;
	public int snapPosition;
	public string description;
	public bool isActiveElement;
	
	public void SetMaterial(int index)
	{
		XMenuButton button = GetComponentInChildren<XMenuButton>();
		if (button != null)
		{
			button.background.GetComponent<XSprite>().SubMesh = index;
		}
	}
}
