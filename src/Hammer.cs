/*
 * Deflects shots that touch the hammer's trigger and keeps two pieces of swing state: a combo
 * counter that a coroutine drops back to zero after a timeout, and a rolling record of recent
 * swipe outcomes. Shoot records each swipe as a success when a stored shot is fired, and raises
 * the combo only on perfect hits. Every Combo change raises ComboChanged for listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hammer : MonoBehaviour
{
	public Guard guard;
	private int combo;
	
	public float shotAngle = 45;
	public float speedMultiplier = 1;
	public float perfectSpeedMultiplier = 2;
	public float distance = 1;
	public float comboTimer = 5;
	public float lastAngle = 0;
	
	/// <summary>
	/// Newest outcome sits at index 0, and the list holds at most swipeCache entries.
	/// </summary>
	private List<bool> swipes = new List<bool>();
	public int swipeCache = 10;

	public event EventHandler ComboChanged;
	
	private List<Shot> storedShots = new List<Shot>();

	public SphereCollider perfectCircle;
		
	public int Combo
	{
		get { return combo; }
		// Each set restarts the reset countdown, shortened by 0.2 s per combo point: with
		// comboTimer 5 and combo 10 it waits 5 - 2 = 3 s. The string form of StopCoroutine only
		// stops coroutines started by name, which is why StartCoroutine is also given the name.
		set
		{
			combo = value;		
			StopCoroutine("ComboRoutine");
			StartCoroutine("ComboRoutine", comboTimer - combo * 0.2f);
			OnComboChanged();
		}
	}
	
	public int SuccessfulSwipes
	{
		get
		{
			int count = 0;
			foreach (bool swipe in swipes)
			{
				if (swipe)
					count++;
			}
			return count;
		}
	}
	
	public int FailedSwipes
	{
		get
		{
			int count = 0;
			foreach (bool swipe in swipes)
			{
				if (!swipe)
					count++;
			}
			return count;
		}
	}
	
	public int NumSwipes
	{
		get
		{
			return swipes.Count;
		}
	}
	
	/// <summary>
	/// With no swipes recorded this is 0/0 in float, which gives NaN.
	/// </summary>
	public float SwipePercentage
	{
		get
		{
			return ((float)SuccessfulSwipes / NumSwipes);
		}
	}
	
	/// <summary>
	/// Inserting at the front and trimming the end keeps the newest swipeCache results; with
	/// swipeCache 10, the eleventh report drops the oldest.
	/// </summary>
	public void ReportSwipe(bool success)
	{
		swipes.Insert(0, success);
		if (swipes.Count > swipeCache)
			swipes.RemoveAt(swipes.Count-1);
	}
	
	void Start()
	{
		GetComponent<XSprite>().SetUvCoordinates(Guard.GetUvs(GuardUvType.Hammer, Element.Fire));
	}
	
	void OnComboChanged()
	{
		if (ComboChanged != null)
			ComboChanged(this, null);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Shot"))
		{
			// Mirrors the shot's velocity about the plane whose normal is the hammer's up axis,
			// then scales it: a shot moving (0,-4,0) against an up of (0,1,0) leaves at (0,4,0)
			// times speedMultiplier.
			other.rigidbody.velocity = Vector3.Reflect(other.rigidbody.velocity, transform.up);
			other.rigidbody.velocity *= speedMultiplier;
			
			Shot shot = other.GetComponent<Shot>();
			shot.IsRecoil = true;
			shot.guard = guard;
			shot.StartSelfDestruct();
		}
	}
	
	public void Shoot(float angle, Vector3 direction)
	{
		guard.SetFace(GuardPhase.Attack);
		
		List<Shot> shotsInRange = new List<Shot>();
		
		bool madeSwipe = false;
		if (shotsInRange.Count == 0 && storedShots.Count > 0)
		{
			FireShot(storedShots[0], direction, true, false);
			madeSwipe = true;
		}
		
		bool isPerfect = false;
		foreach (Shot shot in shotsInRange)
		{
			// A shot counts as perfect when its position lies within the perfect circle's radius,
			// measured from that collider's transform.
			bool perfectShot = Vector3.Distance(shot.transform.position, perfectCircle.transform.position) < perfectCircle.radius;
			FireShot(shot, direction, false, perfectShot);
			madeSwipe = true;
			if (perfectShot)
				isPerfect = true;
		}
		
		if (madeSwipe)
		{
			ReportSwipe(true);
			
			if (isPerfect)
				Combo += shotsInRange.Count;
		}
		else
			ReportSwipe(false);
	}
	
	/// <summary>
	/// Setting Combo through the property restarts this routine with the full comboTimer, so once
	/// the combo is zero it is reset again and ComboChanged fires every comboTimer seconds.
	/// </summary>
	IEnumerator ComboRoutine(float time)
	{
		yield return new WaitForSeconds(time);
		Combo = 0;
	}
	
	void FireShot(Shot shot, Vector3 direction, bool isMagic, bool isPerfect)
	{
	}
	
	IEnumerator ResetColorRoutine()
	{
		yield return new WaitForSeconds(1);
		renderer.material.color = Color.white;
	}
}
