/*
 * Catches shots that hit the shield, parks them in a row of slot transforms and, once every slot
 * is filled, turns the longest run of same-element shots into an item drop. OnCollisionEnter puts
 * each caught shot at the front of the list, reparents it and calls SortShots to lay all shots out
 * again. When the count reaches Upgrades.NumShotSlots, the shield collider is turned off, the
 * sprite blinks, and CheckForCombos runs half a second later through ComboHandler. GetShot hands
 * the front shot back out and RemoveShots destroys the combo shots; both go through SortShots,
 * which turns catching back on. The shots list, shotScale and the sprite's collider are the state
 * these calls share.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AltShield : MonoBehaviour
{
	public Transform          pivotPoint;
	public Transform          itemDropPoint;
	public XSprite            sprite;
	public SphereCollider     range;
	/// <summary>
	/// SortShots puts shot i at slots[i], so this array needs at least Upgrades.NumShotSlots
	/// entries.
	/// </summary>
	public Transform[]        slots;
	/// <summary>
	/// Holds one graphic per BiggerShield upgrade level, indexed by that level.
	/// </summary>
	public GameObject[]       shieldGraphics;
	
	public GameObject prefabItemDrop;
	public AudioClip  soundCollect;
	public float      suckTime = 1f;
	public float      suckIncrement = 0.5f;
	
	/// <summary>
	/// Index 0 holds the most recently caught shot, which is the one GetShot returns and
	/// SetNextShotElement recolours.
	/// </summary>
	private List<IShot>    shots = new List<IShot>();
	/// <summary>
	/// Holds the local scale of the last caught shot, read before it is reparented, and applied
	/// again whenever a shot is placed in a slot or released.
	/// </summary>
	private Vector3        shotScale = Vector3.zero;
	
	
	void OnEnable()
	{
		// Only the graphic whose index equals the level stays active; level 1 with three graphics
		// shows index 1 only. The sprite then points at that graphic, so blinking and collider
		// changes act on the visible shield.
		int shieldLevel = Upgrades.UpgradeLevels[UpgradeType.BiggerShield];
		
		for (int j = 0; j < shieldGraphics.Length; j++)
		{
			shieldGraphics[j].SetActiveRecursively(j == shieldLevel);
		}

		sprite = shieldGraphics[shieldLevel].GetComponent<XSprite>();
	}
	
	
	void OnDisable()
	{
		// Clears any red tint that BlinkRoutine left on the material.
		sprite.CurrentMaterial.color = Color.white;
	}
	
	
	void Update()
	{
		// Keeps the shield on the edge of the range sphere; a radius of 3 puts it 3 units up in
		// the parent's space.
		transform.localPosition = (range.radius) * Vector3.up;
	}
	

	private void OnCollisionEnter(Collision c)
	{
		if (c.gameObject.CompareTag("Shot"))
		{
			Shot shot = c.gameObject.GetComponent<Shot>();

			// Ignores shots already marked for destruction and any shot that arrives while every
			// slot is taken.
			if (!shot.IsMarkedForDestruction && shots.Count < Upgrades.NumShotSlots)
			{
				// Inserting at 0 moves every earlier shot one index down, and SortShots then moves
				// each one into its new slot.
				shots.Insert(0, shot);
				shot.gameObject.layer = LayerMask.NameToLayer("VikingShots");
				shot.rigidbody.velocity = Vector3.zero;
				shot.rigidbody.angularVelocity = Vector3.zero;
				shot.transform.rotation = Quaternion.identity;
				shot.particles[(int)shot.Element].enableEmission = false;
				
				// The scale is read before the shot goes under the shield, so SortShots and
				// GetShot can restore it later.
				shotScale = shot.transform.localScale;
				shot.transform.parent = transform;
				// The parked shot's collider goes off so it raises no further collisions while it
				// sits on the shield.
				shot.collider.enabled = false;

				StartCoroutine(SuckRoutine());

				SortShots();
				
				SoundManager.Instance.Play(soundCollect, 30);

				if (Tutorial.Instance.Active)
				{
					Tutorial.Instance.ShowStep(3);
				}

				// Filling the last slot turns off the shield collider so nothing more is caught.
				// It also starts the blink and delays the combo check by 0.5 seconds.
				if (shots.Count == Upgrades.NumShotSlots)
				{
					Invoke("CheckForCombos", 0.5f);
					sprite.collider.enabled = false;
					StartBlinking();			
				}
			}
		}
	}
	
	
	private bool CheckForCombos()
	{
		// Covers the delayed Invoke when a shot was taken out during the half second.
		if (shots.Count < Upgrades.NumShotSlots)
		{
			return false;
		}

		Combination combo = ComboHandler.CheckCombinations(shots);
		Item item = new Item();
		item.count = 1;
		
		// Runs of 3 and 4 map the element to an item type; an element not listed here leaves
		// item.type at its default.
		if (combo.number == 3)
		{
			switch (combo.element)
			{
			case Element.Fire:
				item.type = ItemType.LaserShot;
				break;
			case Element.Ice:
				item.type = ItemType.Invincible;
				break;
			case Element.Magic:
				item.type = ItemType.SlowMotion;
				break;
			}
		}
		else if (combo.number == 4)
		{
			switch (combo.element)
			{
			case Element.Fire:
				item.type = ItemType.MultiBonus;
				break;
			case Element.Ice:
				item.type = ItemType.MilfHunter;
				break;
			case Element.Magic:
				item.type = ItemType.MotherReset;
				break;
			}
		}
		else if (combo.number == 5 && Upgrades.UpgradeLevels[UpgradeType.ClearScreen] > 0)
		{
			item.type = ItemType.ClearScreen;
			item.element = combo.element;
		}

		if (combo.number >= 3)
		{
			GameObject itemDrop = Instantiate(prefabItemDrop) as GameObject;
			itemDrop.GetComponent<ItemDrop>().item = item;
			itemDrop.GetComponent<ItemDrop>().dragonHead = Quests.Head;
			itemDrop.transform.position = itemDropPoint.position;

			// Going through RemoveShots also calls SortShots, which turns the collider back on and
			// stops the blinking, since the count is now below the slot count.
			RemoveShots(combo.shots);

			if (!DragonDefenderGameData.Instance.didWatchTutorial)
			{
				Tutorial.Instance.ShowStep(8);
			}

			return true;
		}
		
		return false;
	}
	
	
	private void StartBlinking()
	{
		// Started by name so that StopBlinking can stop it by the same name.
		StartCoroutine("BlinkRoutine");
	}
	
	private void StopBlinking()
	{
		StopCoroutine("BlinkRoutine");
		sprite.CurrentMaterial.color = Color.white;
	}
	
	private IEnumerator BlinkRoutine()
	{
		float time = 0f;
		
		while (true)
		{
			time += Time.deltaTime;
			// Keeps time within [0,1); an accumulated 1.3 becomes 0.3.
			time -= (int)time;
			
			float t = time;
			
			// Folds the value into a triangle wave: 0.7 becomes 0.3, so t*2 goes 0 to 1 and back
			// each second, and the colour fades white to red to white.
			if (t > 0.5f)
			{
				t = 1f - t;
			}
			
			sprite.CurrentMaterial.color = Color.Lerp(Color.white, Color.red, t * 2f);
			yield return 0;
		}
	}
	
	
	private void SortShots()
	{
		for (int i = 0; i < shots.Count; i++)
		{
			// The cast gives null for an IShot that is not a Shot; the i-- keeps the element that
			// shifts into index i from being skipped.
			Shot thisShot = shots[i] as Shot;

			if (thisShot == null)
			{
				shots.RemoveAt(i--);
				Debug.LogError("shot was null");
				continue;
			}
			
			if (thisShot.gameObject == null)
			{
				Debug.LogError("shot.gameObject == null");
			}
			
			// The position is set before parenting, and Unity keeps world position when the parent
			// changes, so the shot stays on the slot.
			thisShot.transform.position = slots[i].position;
			thisShot.transform.parent = slots[i].transform;
			thisShot.transform.localScale = shotScale;
		}
		
		// The collider is on only while a slot is free, and a free slot also ends the blinking.
		sprite.collider.enabled = shots.Count < Upgrades.NumShotSlots;
		
		if (sprite.collider.enabled)
		{
			StopBlinking();
		}
	}
	
	
	public void RemoveShots(List<IShot> shotsToRemove)
	{
		// Each entry is cast to Shot, destroyed and taken out of the list; SortShots then closes
		// the gaps.
		foreach (Shot s in shotsToRemove)
		{
			Destroy(s.gameObject);
			shots.Remove(s);
		}
		
		SortShots();
	}
	
	
	public void SetNextShotElement(Element e)
	{
		// Standard is never applied. Only the front shot changes, and its Element setter also
		// updates its sprite UVs.
		if (shots.Count > 0 && e != Element.Standard)
		{
			shots[0].Element = e;
		}
	}
	
	
	public bool IsShotOnShield(Shot shot)
	{
		return shots.Contains(shot);
	}
	
	/// <summary>
	/// Returns the front shot, detached from the shield with its scale restored and its collider
	/// on, and reopens catching. Returns null when the shield is empty.
	/// </summary>
	public Shot GetShot()
	{
		if (shots.Count > 0)
		{
			sprite.collider.enabled = true;
			
			StopBlinking();
			
			Shot s = shots[0] as Shot;
			shots.RemoveAt(0);

			s.transform.parent = null;
			s.transform.localScale = shotScale;
			s.collider.enabled = true;
			SortShots();
			
			return s;
		}
		
		return null;
	}
	
	
	public void ClearShots()
	{
		// Empties the list without destroying the shot objects and turns catching back on.
		shots.Clear();
		sprite.collider.enabled = true;
	}


	/// <summary>
	/// Stretches the shield sprite vertically by suckIncrement for suckTime seconds, then takes the
	/// stretch back. Two catches inside one second add 0.5 twice and later remove it twice.
	/// </summary>
	private IEnumerator SuckRoutine()
	{
		Vector3 scale = Vector3.up * suckIncrement;
		sprite.transform.localScale += scale;
		yield return new WaitForSeconds(suckTime);
		sprite.transform.localScale -= scale;
		sprite.AdjustAspectRatio();
	}
}


/// <summary>
/// Carries a list of shots; the constructor stores the reference it is given.
/// </summary>
public class ShotAddedEventArgs : EventArgs
{
	public List<Shot>      shots;
	
	public ShotAddedEventArgs(List<Shot> shots)
	{
		this.shots = shots;
	}
}
