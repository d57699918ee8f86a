/*
 * Shows one item slot: the stack count and the item's icon, or a zero and the empty-slot art when
 * given null.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
	#region Editor config
	
	public XMenuButton button;
	public TextMesh counterText;
	
	#endregion
	
	#region Private members
	
	private bool isReady;
	
	public bool IsReady { get { return isReady; }}
	
	#endregion
	
	#region public methods
	
	public void UpdateDisplay(Item item)
	{
		if (item != null)
		{
			counterText.text = item.count.ToString();
			button.background.GetComponent<XSprite>().SetUvCoordinates(MenuAsset.Uvs[item.type.ToString()]);
			// IsReady tracks whether the last update showed an item.
			isReady = true;
		}
		else
		{
			counterText.text = "0";
			button.background.GetComponent<XSprite>().SetUvCoordinates(MenuAsset.Uvs[MenuAssetName.ItemslotRund.ToString()]);
			isReady = false;
		}
	}
	
	#endregion
}
