/*
 * A horizontal carousel whose transform x is the swipe position; element i snaps at -i*width,
 * while index math assumes 200 units per element. Drags inside the collider move it directly; on
 * release, inertia decelerates the last drag velocity, then a coroutine eases it to the nearest
 * element. Horizontal input and the ActiveElementIndex setter move it by iTween instead. Changes
 * of active element raise ActiveElementChanged, playing the audio when there are subscribers and
 * sound is on, and elements near their snap point scale up to maxScale.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class XMenuSwipeContainer : MonoBehaviour {
	
	private event EventHandler activeElementChanged;
	public event EventHandler ActiveElementChanged
	{
		add
		{
			this.activeElementChanged -= value; // Added this because on scene reloading more instances added this event in Inspector
			this.activeElementChanged += value;
		} 
		remove
		{
			this.activeElementChanged -= value;
		}
	}
	void OnActiveElementChanged()
	{
		EventHandler handler = this.activeElementChanged;
		if (handler != null)
		{
			if (XMenuController.isSoundOn)
				audio.Play();
			handler(this, null);
		}
	}
		
	public List<XMenuSwipeElement> swipeElements;	
	
	public float maxScale = 1.3f;
	
	float swipePosition;
	int containerWidth;	
	
	int activeElementIndex;
	public XMenuSwipeElement ActiveElement
	{
		get
		{
			return swipeElements[activeElementIndex];
		}
	}
	public int ActiveElementIndex
	{
		get
		{
			return activeElementIndex;
		}
		set
		{
			// SetActiveSwipeElement raises ActiveElementChanged when the index changes.
			SetActiveSwipeElement(value);
			MoveToElement(value, inertiaDuration);
		}
	}
	public float NormalizedIndex
	{
		get
		{
			// Example: swipePosition -450 gives 2.25; any positive position clamps to 0.
			float index = swipePosition / 200f;
			index = -index;
			return Mathf.Clamp(index, 0, swipeElements.Count-1);
		}
	}
	
	float timeTouchPhaseEnded;
	float currentVelocity;
	public float minSpeed = 100f;
	private float inertiaDuration = 1f;
	bool isSwiping;
	
	XMenuController controller;
	
	
	
	void OnEnable()
	{
	}
	
	void Update () 
	{	
		if (Input.GetButtonDown("Horizontal"))
		{
			int index = ActiveElementIndex + (int)Input.GetAxisRaw("Horizontal");
			ActiveElementIndex = Mathf.Clamp(index, 0, swipeElements.Count-1);
		}
		
		if (Input.touches.Length > 0)
		{
			Touch touch = Input.touches[0];
		
			if (controller == null)
			{
				controller = XMenuController.GetInstance(transform);
			}
			
			Ray r = controller.guiCamera.ScreenPointToRay(touch.position);
			
			RaycastHit hit;
			// A touch outside the collider ends a drag in progress and skips the rest of the
			// frame.
			if (!collider.Raycast(r, out hit, 1000))
			{
				if (isSwiping)
				{
					EndSwipe();
				}
				return;
			}
		
			if (touch.phase == TouchPhase.Moved && touch.deltaTime > 0)
			{
				isSwiping = true;
				// Stopping inertia coroutines and tweens lets the finger alone move the container.
				StopAllCoroutines();
				iTween.Stop(gameObject);
				
				swipePosition += touch.deltaPosition.x;
				currentVelocity = touch.deltaPosition.x / touch.deltaTime;
				
				DrawContainer();
				ScaleElements();
			}
			if (touch.phase == TouchPhase.Ended)
			{
				EndSwipe();
			}
		}
	}
	
	void UpdateIndex()
	{
		int index = Mathf.RoundToInt(NormalizedIndex);
		if (activeElementIndex != index)
		{
			SetActiveSwipeElement(index);
		}
	}
		
	void ScaleElements()
	{
		UpdateSwipePosition();
	
		foreach (XMenuSwipeElement element in swipeElements)
		{		
			float distance = Mathf.Abs(swipePosition - element.snapPosition);
			
			// Example: width 200, distance 50 gives 0.75, times 1.3 is 0.975, raised to 1; only
			// within about 46 units does an element grow, up to 1.3 at 0.
			float scale = 1f - (distance / element.width);
			scale *= maxScale;
			scale = Mathf.Max(1, scale);
			
			element.transform.localScale = Vector3.one * scale;
		}
	}
	
	void EndSwipe()
	{
		isSwiping = false;
		
		// Linear deceleration reaching zero after inertiaDuration: 800 units/s over 1 second loses
		// 800 units/s each second.
		float acceleration = -currentVelocity / inertiaDuration;
		
		StartCoroutine(TweenRoutine(currentVelocity, acceleration, inertiaDuration));
		
		currentVelocity = 0;
	}
	
	IEnumerator TweenRoutine(float velocity, float acceleration, float duration)
	{
		float t = 0;
		
		float currentIndex = GetCurrentIndex();
		
		// Inertia ends when speed falls under minSpeed or the position runs past either end of the
		// list.
		while (Mathf.Abs(velocity) >= minSpeed && currentIndex > -1 && currentIndex < swipeElements.Count)
		{									
			velocity += acceleration * Time.deltaTime;
			
			swipePosition += velocity * Time.deltaTime;
			
			t += Time.deltaTime;
			
			DrawContainer();			
			ScaleElements();
			
			currentIndex = GetCurrentIndex();
			yield return 0;
		}
		
		//rounded index, which should be an int
		int index = Mathf.RoundToInt(NormalizedIndex);

		SetActiveSwipeElement(index);

		StartCoroutine(MoveToRoutine(velocity, swipeElements[index].snapPosition));
	}
	
	float GetCurrentIndex()
	{
		return -(swipePosition / 200f);
	}
	
	IEnumerator MoveToRoutine(float v0, float target)
	{	
		float velocity = v0;

		while (swipePosition != target)
		{
			float delta = target - swipePosition;
			if (Mathf.Abs(delta) < 10)
			{
				swipePosition = target;
				break;
			}
			// Speed proportional to the remaining gap gives an ease-out, each frame closing about
			// 5*deltaTime of it; within 10 units it snaps exactly.
			velocity = delta*5;
			swipePosition += velocity * Time.deltaTime;
			
			DrawContainer();			
			ScaleElements();
			
			yield return 0;
		}
		
		swipePosition = target;
	}
	
	void MoveToElement(int index, float time)
	{
		// Example: index 3 gives x -600; ScaleElements reads the real x back from the transform on
		// each tween update.
		int pos = index * -200;
		
		iTween.Stop(gameObject, "MoveTo");
				
		iTween.MoveTo(gameObject, 
		  			  new Hashtable{
			  					{ "x", pos },
			  					{ "time", time },
			  					{ "oncomplete", "SetActiveSwipeElement" },
			  					{ "oncompleteparams", index },
			  					{ "oncompletetarget", gameObject },
			  					{ "onupdate", "ScaleElements" },
			  					{ "onupdatetarget", gameObject }
		  					});
		
		swipePosition = pos;
	}
	
	void SetActiveSwipeElement(int index)
	{
		bool indexChanged = false;
		if (activeElementIndex != index)
		{
			indexChanged = true;
		}
		
		for (int i=0; i<swipeElements.Count; i++)
		{
			if (i == index)
			{
				activeElementIndex = i;
				swipeElements[i].isActiveElement = true;
			}
			else
			{
				swipeElements[i].isActiveElement = false;
			}
		}
		
		if (indexChanged)
		{	
			OnActiveElementChanged();
		}
	}
	
	public void SetPosition(int index)
	{
		swipePosition = -200 * index;
		
		SetActiveSwipeElement(index);
		
		DrawContainer();
		ScaleElements();
	}
	
	void UpdateSwipePosition()
	{	
		swipePosition = gameObject.transform.position.x;
	}
	
	public void InitializeElements()
	{
		containerWidth = 0;
		
		for (int i=0; i<swipeElements.Count; i++)
		{
			XMenuSwipeElement element = swipeElements[i];
			
			element.transform.parent = transform;
			containerWidth += element.width;
			element.gameObject.SetActiveRecursively(true);
			
			// With width 200, element 2 sits at local x 400 and snaps at -400.
			element.transform.localPosition = new Vector3(i*element.width, 0, 1);
			element.snapPosition = -(int)element.transform.localPosition.x;
			
			SetActiveSwipeElement(ActiveElementIndex);
		}
		
		
		BoxCollider c = collider as BoxCollider;
		Vector3 size = c.size;
		// Example: three 200-wide elements give width 1400 centered at 200, two element widths
		// past each end of the row.
		size.x = containerWidth + 4 * swipeElements[0].width;
		c.size = size;
		
		Vector3 center = c.center;
		center.x = containerWidth/2 - swipeElements[0].width/2;
		c.center = center;
		
		SetActiveSwipeElement(0);
		ScaleElements();
	}
	
	void DrawContainer()
	{				
		// Recomputing the index on each draw keeps the active element in step with dragging and
		// inertia.
		transform.position = new Vector3(swipePosition, transform.position.y, transform.position.z);
		
		UpdateIndex();
	}
}
