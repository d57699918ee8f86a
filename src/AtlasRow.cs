/*
 * Holds four floats for a UV rectangle; Uvs packs them into a Rect.
 */
using UnityEngine;

public class AtlasRow
{
	public float x;
	public float y;
	public float w;
	public float h;
	
	public Rect Uvs 
	{ 
		get {
			return new Rect(x, y, w, h);
		}
	}
}
