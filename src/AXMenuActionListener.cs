/*
 * Abstract receiver for menu button presses, by button or by action string.
 */
using UnityEngine;

public abstract class AXMenuActionListener : MonoBehaviour
{
	public abstract void ButtonPressed(XMenuButton button);
	
	public abstract void ButtonPressed(string action);
}
