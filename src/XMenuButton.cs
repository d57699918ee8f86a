/*
 * A clickable text button that registers under its action string with the nearest XMenuController
 * up the parent chain on Start and OnEnable, and unregisters on OnDisable; an empty action takes
 * the object's name. A click, from a mouse-down or Press, marks it selected if getsSelected is
 * set, activates objectsToTurnOn, raises Clicked, then deactivates objectsToTurnOff and plays its
 * audio if sound is on. Because the controller handles Clicked, it sees the new selection before
 * the deactivations run.
 */
using System;
using System.Linq;

using UnityEngine;

public class XMenuButton : XMenuTextComponent
{
	public string action;
	public int buttonGroup;
	public bool getsSelected;
	
	public Material[] materials;
	
	public GameObject[] objectsToTurnOff;
	public GameObject[] objectsToTurnOn;
		
	private event EventHandler clicked;
	public event EventHandler Clicked
	{
		add
		{
			// Registration runs in both OnEnable and Start, and the controller passes an equal
			// delegate each time, so this check keeps its handler from being added twice.
			if (clicked == null || !clicked.GetInvocationList().Contains(value))
				clicked+=value;
		}
		remove
		{
			clicked -= value;
		}
	}
	
	XMenuController controller;
	XMenuController Controller
	{
		get
		{
			if (controller == null)
			{
				controller = XMenuController.GetInstance(transform);
			}
			return controller;
		}
	}
	
	[HideInInspector]
	[SerializeField]
	bool isSelected;
	[UserDefinedProperty]
	public bool IsSelected
	{
		get 
		{
			return isSelected;
		}
		set
		{
			if (value != isSelected)
			{
				isSelected = value;
				
				// materials[0] is the unselected look and materials[1] the selected one, so at
				// least two materials are needed.
				int matIndex = isSelected ? 1 : 0;
				
				background.renderer.material = materials[matIndex];
			}
		}
	}
	
	public bool IsActive
	{
		get
		{
			return background.collider.enabled;
		}
		
		set
		{
			if (background != null)
			{
				background.collider.enabled = value;
			}
		}
	}
	
	void Start()
	{	
		if (action == string.Empty)
		{
			action = name;
		}
		if (Controller != null)
		{
			Controller.RegisterButton(this);
		}
	}
	
	public override void OnEnable()
	{
		base.OnEnable ();
		if (action == string.Empty)
		{
			action = name;
		}
		if (Controller != null)
		{
			Controller.RegisterButton(this);
		}
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		if (Controller != null)
		{
			Controller.UnregisterButton(this);
		}
	}
	
	void OnClicked()
	{
		if (getsSelected)
		{
			IsSelected = true;
		}
		foreach (GameObject go in objectsToTurnOn)
		{
			go.SetActiveRecursively(true);
		}
		if (clicked!=null)
		{
			clicked(this, null);
		}
		
		foreach (GameObject go in objectsToTurnOff)
		{		
			go.SetActiveRecursively(false);
		}
		
		if (audio != null && XMenuController.isSoundOn)
		{
			audio.Play();
		}
	}
	
	public void Press()
	{		
		OnMouseDown();
	}
	
	void OnMouseDown() 
	{		
		OnClicked();
	}
}
