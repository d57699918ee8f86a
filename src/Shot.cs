/*
 * Drives one projectile: it fires toward a target, shows its element through sprite UVs and
 * particles, and resolves hits. A dragon of the same element takes its full hitpoints and the shot
 * is destroyed. Any other element resets combo points and destroys the shot unless it is
 * punchthrough. An egg destroys both the egg and the shot. Setting IsMarkedForDestruction true
 * destroys the shot, and setting IsRecoil true starts the lifetime countdown.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class Shot : MonoBehaviour, IShot
{
	public float     lifetime = 5f;
	public float     speed;
	
	[HideInInspector]
	public float     angle;
	
	[HideInInspector]
	public float     direction;
	
	public Guard     guard;
	public Dragon    origin;
	
	public bool      isPunchthrough;
	public bool      isMilfHunter;
	
	public ParticleSystem[] particles;
	
	private bool    isMarkedForDestruction;
	public bool     IsMarkedForDestruction
	{
		get
		{
			return isMarkedForDestruction;
		}
		
		set
		{
			isMarkedForDestruction = value;
			if (isMarkedForDestruction)
			{
				Destroy(gameObject);
			}
		}
	}


	private Element   element;
	public Element    Element
	{
		get
		{
			return element;
		}
		set
		{
			element = value;
			// Looks up the bolt UVs for the element, so the sprite always matches the element.
			sprite.SetUvCoordinates(Guard.GetUvs(GuardUvType.Bolt, element));
		}
	}
	
	
	public XSprite    sprite;
	private bool      isRecoil;
	public bool       IsRecoil
	{
		get
		{
			return isRecoil;
		}
		
		set
		{
			isRecoil = value;
			if (isRecoil)
			{
				StartCoroutine(SelfDestructRoutine());
			}
		}
	}


	public void Fire(Transform target)
	{
		// Speed is in units per second, along a straight line to the target's position at the
		// moment of firing.
		rigidbody.velocity = (target.position - transform.position).normalized * speed;
	}
	
	
	private void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag("WarningCircle"))
		{
			// The particle array is indexed by the element's int value.
			particles[(int)element].enableEmission = true;
		}
		else if (c.CompareTag("InnerCircle"))
		{
			particleEmitter.emit = false;
		}
		else
		{
			Dragon dragon = c.GetComponent<Dragon>();

			// Milfhunter shots skip dragons and fall through to the egg check on the same
			// collider.
			if (dragon != null && !this.isMilfHunter)
			{
				int damage = 0;

				if (this.element == dragon.values.element)
				{
					// Dealing damage equal to the dragon's hitpoints takes all of them in one hit.
					damage = dragon.values.hitpoints;
					dragon.Hit(guard, damage, this);
				
					
					Destroy(gameObject);
				}
				else
				{
					Scoring.Instance.ComboPoints = 0;
				
					if (!this.isPunchthrough)
					{
						Destroy(gameObject);
					}
				}
			}
			else
			{
				DragonEgg egg = c.GetComponent<DragonEgg>();
				
				if (egg != null)
				{
					Destroy(gameObject);
					egg.Destroy();
				}
			}
		}
	}

	/// <summary>
	/// compares two elements
	/// 1 e2 > e1 = fire < ice< magic < fire
	/// -1 e1 > e2 
	/// 0 e1 == e2
	/// </summary>
	public static int CompareElements(Element e1, Element e2)
	{
		// Returns 1 when e2 follows e1 in the cycle of the first three values, using modulo 3; for
		// e1 = 2 and e2 = 0, (2+1)%3 = 0, so the result is 1.
		if (e2 == (Element)((int)(e1 + 1) % 3))
		{
			return 1;
		}
		else if (e1 == (Element)((int)(e2 + 1) % 3))
		{
			return -1;
		}
		else return 0;
	}
	
	
	/// <summary>
	/// Destroys the shot after lifetime seconds, through the same routine that IsRecoil starts.
	/// </summary>
	public void StartSelfDestruct()
	{
		StartCoroutine(SelfDestructRoutine());
	}
	
	private IEnumerator SelfDestructRoutine()
	{
		yield return new WaitForSeconds(lifetime);
		Destroy(gameObject);
	}
}
