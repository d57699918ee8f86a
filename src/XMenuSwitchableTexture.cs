/*
 * Changes how the required XSprite is drawn, either by sub-mesh index or by a UV rectangle mapped
 * to uvMin and uvMax.
 */
using UnityEngine;

[RequireComponent (typeof(XSprite))]
public class XMenuSwitchableTexture : MonoBehaviour
{
	XSprite sprite;
	public XSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<XSprite>();
			}
			return sprite;
		}
	}
	
	public void SwitchMaterial(int matIndex)
	{
		Sprite.SubMesh = matIndex;
	}
	
	public void SwitchUVs(Rect uvs)
	{
		Sprite.uvMin = new Vector2(uvs.xMin, uvs.yMin);
		Sprite.uvMax = new Vector2(uvs.xMax, uvs.yMax);
	}
}
