/*
 * While the laser-shot upgrade is on, casts a ray along the object's up axis each frame and takes
 * the element of the dragon or dragon part it hits. It then lights the one beam whose array index
 * equals that element, and tells the shield the element whenever the lit beam changes.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
	public AltShield shield;
	
	public GameObject[] beams;
	
	#region private members
	
	private bool hasTarget;
	private Element targetElement;
	
	public bool HasTarget { get { return hasTarget; }}
	public Element TargetElement { get { return targetElement; }}
	
	#endregion
	
	void Update()
	{
		if (Upgrades.hasLasershot)
		{
			RaycastHit hit = new RaycastHit();
			Ray ray = new Ray(transform.position, transform.up);
			hasTarget = Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Dragons"));
			
			if (hasTarget)
			{
				Dragon dragon = hit.collider.GetComponent<Dragon>();
				if (dragon != null)
				{
					if (targetElement != dragon.values.element)
						targetElement = dragon.values.element;
				}
				else
				{
					DragonPart part = hit.collider.GetComponent<DragonPart>();
					if (part != null && targetElement != part.head.parts[0].element)
					{
						targetElement = part.head.parts[0].element;
					}
				}
				
				// The shield is only updated when the matching beam is not already lit, so each
				// new element triggers one update.
				if (!beams[(int)targetElement].active)
				{
					ActivateBeams();
					shield.SetNextShotElement(targetElement);
				}
			}
		}
		else
		{
			// With the upgrade off, every frame switches all beams off.
			ActivateBeams();
		}
	}
	
	private void ActivateBeams()
	{
		for (int i = 0; i < beams.Length; i++)
		{
			beams[i].SetActiveRecursively(Upgrades.hasLasershot && (int)targetElement == i);
		}
	}
}
