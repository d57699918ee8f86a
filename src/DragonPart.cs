/*
 * One segment of the mother: its element and state pick its rect in the boss atlas (head rows when
 * isHead, torso rows otherwise), and trigger hits on it are passed up to the DragonHead.
 */
using UnityEngine;
using GameObjectPool;

public class DragonPart : MonoBehaviour
{

	public bool isHead;
	public Element element;
	public int state;
	public float maxRespawnDelay = 2.0f;
	
	public DragonFactory dragonFactory;
	public DragonHead head;
	public Transform dock;
	
	private XSprite sprite;
	
	public XSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponentInChildren<XSprite>();
			}
			return sprite;
		}
	}
	
	public void UpdateUVs()
	{	
		BossAtlasType type = isHead ? BossAtlasType.Head : BossAtlasType.Torso;
		Sprite.SetUvCoordinates(DragonHead.GetBossAtlasUVs(type, element, state));
	}

	/// <summary>
	/// Init parents each part to the DragonHead, so a hit on any segment reaches the head's
	/// handler.
	/// </summary>
	private void OnTriggerEnter(Collider c)
	{
		transform.parent.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
	}
	
	public void ChangeElement(Element element)
	{
		this.element = element;
	}
	
	public void Destroy()
	{
		gameObject.Release();
	}
}
