/*
 * Declares an empty component with no state or behavior of its own.
 */
using UnityEngine;

public class InnerCircle : MonoBehaviour
{
	
}
