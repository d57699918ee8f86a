/*
 * Keeps the list of held items, with slot and stack limits read from upgrade levels, and raises
 * SlotsChanged after an activation, a clear or a display request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemSlotsController : MonoBehaviour
{
	public DragonHead head;
	public List<Item> items = new List<Item>();
	
	public InGameGUIController guiController;
	
	public AudioClip soundUseItem;
	
	public event EventHandler SlotsChanged;
	
	private void OnSlotsChanged()
	{
		if (SlotsChanged != null)
			SlotsChanged(this, null);
	}
	
	public int MaxNumSlots
	{
		get
		{
			return Upgrades.UpgradeLevels[UpgradeType.ItemSlots];
		}
	}
	
	public int NumStacks
	{
		get
		{
			return Upgrades.GetFiboLevel(Upgrades.UpgradeLevels[UpgradeType.ItemStacks]);
		}
	}
	
	public int NumFreeSlots
	{
		get { return MaxNumSlots - items.Count; }
	}
	
	public int NumTotalSlots
	{
		get { return MaxNumSlots; }
	}
	
	public void Init()
	{
		OnSlotsChanged();
	}
	
	/// <summary>
	/// Stacks onto a matching slot with room first, otherwise appends a new slot, and returns the
	/// slot index or -1 when there is no room. With NumStacks 3, a second item of a type already
	/// held raises that slot's count to 2 and returns its index.
	/// </summary>
	public int StoreItem(Item item)
	{
		int ret = -1;
		
		for (int i = 0; i < items.Count; i++)
		{
			Item current = items[i];
			if (current.type == item.type && current.count < NumStacks)
			{
				current.count++;
				ret = i;
				break;
			}
		}
			
		if (ret == -1 && items.Count < MaxNumSlots)
		{
			ret = items.Count;
			items.Add(item);
		}
		
		return ret;
	}
	
	public void ActivateItem(int slot)
	{
		if (slot < items.Count)
		{
			SoundManager.Instance.Play(soundUseItem);
			items[slot].Activate(head);
			// Emptied stacks are removed, so every later slot moves down one index.
			if (items[slot].count <= 0)
				items.RemoveAt(slot);
		}
		OnSlotsChanged();
	}
	
	public void ClearSlots()
	{
		items.Clear();
		OnSlotsChanged();
	}
	
		
	public void UpdateDisplay()
	{
		OnSlotsChanged();
	}
}
