/*
 * Hub for a menu hierarchy: buttons register by action name, and on each click it clears selection
 * from other buttons in the same buttonGroup, then passes the button to the AXMenuActionListener
 * on this object. It turns the first touch that began this frame into OnMouseDown on a
 * PromoteClick collider hit by a camera ray, and maps Escape to a BackButton press. It also keeps
 * one active SubMenu-tagged object as the current menu.
 */
using System.Collections.Generic;

using UnityEngine;

public class XMenuController : MonoBehaviour
{	
	public static bool isSoundOn = true;
	
	[UserDefinedProperty]
	public GameLanguages Language
	{
		get
		{
			return GameDictionary.Language;
		}
		set
		{
			if (value != Language)
			{
				GameDictionary.Language = value;
			}
		}
	}
	
	public Camera guiCamera;
	public float alternateSize;
	
	AXMenuActionListener actionListener;
	Dictionary<string, XMenuButton> buttons = new Dictionary<string, XMenuButton>();
	
	public static XMenuController GetInstance(Transform t)
	{
		// The search starts at the parent, so a controller on t itself is not found; null means no
		// ancestor has one.
		Transform parent = t.parent;
		XMenuController controller = null;
		while (parent != null)
		{
			controller = parent.GetComponent<XMenuController>();
			if (controller != null) break;
			parent = parent.parent;
		}
		return controller;
	}
	
	GameObject currentMenu;
	public GameObject CurrentMenu
	{
		get
		{
			if (currentMenu == null)
			{
				SetupCurrentMenu();
			}
			return currentMenu;
		}
		set
		{
			// Reading the getter first lets an unset menu be found by tag, so that menu is
			// switched off before the new one is switched on.
			if (CurrentMenu != null)
			{
				currentMenu.SetActiveRecursively(false);
			}
			currentMenu = value;
			if (currentMenu != null)
			{
				currentMenu.SetActiveRecursively(true);
			}
		}
	}
	
	void Awake()
	{	
		Language = GameDictionary.Language;
	}
	
	// Use this for initialization
	void Start()
	{
		actionListener = GetComponent<AXMenuActionListener>();
		
		if (guiCamera == null)
		{
			guiCamera = Camera.mainCamera;
		}
		
		// 1.34 sits just above 4:3 (about 1.333), so 4:3 and narrower screens get alternateSize; a
		// zero size turns this off.
		if (alternateSize != 0 && guiCamera.aspect <= 1.34f)
		{
			guiCamera.orthographicSize = alternateSize;
		}
		
		SetupCurrentMenu();
	}
	
	void SetupCurrentMenu()
	{
		// The tag search returns only active objects; the first becomes current and any others are
		// switched off.
		GameObject[] subMenus = GameObject.FindGameObjectsWithTag("SubMenu");
		if (subMenus.Length > 0)
		{
			currentMenu = subMenus[0];
		}
		if (subMenus.Length > 1)
		{
			Debug.LogWarning("There are more than 1 active SubMenus!");
			for (int i=1; i<subMenus.Length; i++)
			{
				subMenus[i].SetActiveRecursively(false);
			}
		}
		else if (subMenus.Length == 0)
		{
			Debug.Log("There are no submenus! Maybe you forgot to tag them?");
		}
	}
	
	void Update () 
	{	
		if (Input.touches.Length > 0)
		{
			Touch touch = Input.touches[0];
			for (int i=0; i<Input.touches.Length; i++)
			{
				if (Input.touches[i].phase == TouchPhase.Began)
				{
					touch = Input.touches[i];
					break;
				}
			}
			
			if (touch.phase == TouchPhase.Began)
			{
				Camera cam = guiCamera == null ? Camera.main : guiCamera;
				Ray r = cam.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(r, out hit))
				{
					Collider c = hit.collider;
					PromoteClick pc = c.GetComponent<PromoteClick>();
					if (pc != null)
					{
						pc.SendMessage("OnMouseDown");
					}
				}
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			var goButton = GameObject.Find("BackButton");
			if(goButton)
				actionListener.ButtonPressed(goButton.GetComponent<XMenuButton>());
			else
				actionListener.ButtonPressed("BackButton");
		}
	}
	
	public void RegisterButton(XMenuButton button)
	{
		if (buttons.ContainsKey(button.action))
		{
			buttons.Remove(button.action);
		}
		buttons.Add(button.action, button);
		
		button.Clicked += new System.EventHandler(HandleButtonClicked);
	}
	
	public void UnregisterButton(XMenuButton button)
	{
		button.Clicked -= new System.EventHandler(HandleButtonClicked);
		
		// A newer button that replaced this one under the same action stays registered.
		if (buttons.ContainsKey(button.action) && buttons[button.action] == button)
			buttons.Remove(button.action);
	}
	
	void HandleButtonClicked (object sender, System.EventArgs args)
	{
		XMenuButton button = sender as XMenuButton;
		
		// The button set its own IsSelected before raising Clicked, so buttonGroup behaves like a
		// radio group.
		if (button.IsSelected)
		{		
			foreach (XMenuButton otherButton in buttons.Values)
			{
				if (otherButton != button && otherButton.buttonGroup == button.buttonGroup)
				{
					if(otherButton.IsSelected)
						otherButton.IsSelected = false;
				}
			}
		}
		actionListener.ButtonPressed(button);
	}
}
