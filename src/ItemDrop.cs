/*
 * Handles a power-up dropped in play. On start it tries to put its item into a slot, then either
 * plays its own animation when the item is not stored or flies to the slot's GUI position with
 * iTween. FinishStoring runs when the flight ends and refreshes the slots, while Burst applies the
 * item on the spot.
 */
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
	#region Editor config
	
	public DragonHead dragonHead;
	public XSprite sprite;
	public Item item;
	public ParticleEmitter emitter;
	public ParticleSystem trailEmitter;
	public AudioClip soundDrop;
	
	public int slotIndex = -1;
	public float animationTime = 4;
	public iTween.EaseType easeType = iTween.EaseType.easeOutElastic;
	
	#endregion

	#region Monobehaviour

	void Start()
	{
		// MotherDrop and ClearScreen never go to a slot; slotIndex stays -1 for them and for any
		// item that finds no free slot or stack room.
		if (item.type != ItemType.MotherDrop && item.type != ItemType.ClearScreen)
			slotIndex = dragonHead.itemSlotsController.StoreItem(item);
			
		if (slotIndex == -1)
			animation.Play();
		else
			MoveToSlot(slotIndex);
			
		UpdateUVs();
		
		SoundManager.Instance.Play(soundDrop);
	}
	
	#endregion

	#region public
	
	public void UpdateUVs()
	{
		sprite.SetUvCoordinates(MenuAsset.Uvs[item.type.ToString()]);
	}
	
	public void Burst()
	{
		// Unparenting the emitter keeps it out of the Destroy of this object.
		emitter.transform.parent = null;
		emitter.Emit();
		item.Activate(dragonHead);
		Destroy(gameObject);
	}
	
	public void MoveToSlot(int index)
	{
		gameObject.layer = LayerMask.NameToLayer("XMenu");
		sprite.gameObject.layer = gameObject.layer;
		emitter.gameObject.layer = gameObject.layer;
		trailEmitter.enableEmission = true;
		
		Vector3 scale = sprite.transform.localScale;
		scale.Scale(new Vector3(1, 49.23077f, 1));
		sprite.transform.localScale = scale;
		
		// Converting through screen space keeps the drop at the same spot on screen while it moves
		// from the main camera's world into the GUI camera's world.
		Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
		pos = dragonHead.itemSlotsController.guiController.camera.ScreenToWorldPoint(pos);
		transform.position = pos;
		
		Vector3 targetPos = dragonHead.itemSlotsController.guiController.itemSlots[index].transform.position;
		targetPos.z--;
		
		iTween.MoveTo(gameObject, iTween.Hash("position", targetPos,
											  "time", animationTime,
											  "easeType", easeType,
											  "oncomplete", "FinishStoring",
											  "oncompletetarget", gameObject));
	}
	
	#endregion


	#region Private
	
	/// <summary>
	/// The item has already been in the list since StoreItem; only the display waits for the drop
	/// to arrive.
	/// </summary>
	private void FinishStoring()
	{
		Debug.Log("update item slots");
		Destroy(gameObject);
		dragonHead.itemSlotsController.UpdateDisplay();
	}

	#endregion
}
