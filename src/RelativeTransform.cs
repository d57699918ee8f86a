/*
 * Pins the object to a viewport position of the GUI camera (or the main camera if none is set),
 * keeping its current depth from that camera. It repositions in LateUpdate only when the position
 * or the camera's pixel rectangle changes, and runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RelativeTransform : MonoBehaviour
{
	public Vector2 position;
	
	public Camera guiCamera;
	
	Vector2 lastPosition;
	Rect lastCamRect;
	void Start()
	{
		SetPosition();
		
		lastPosition = position;
		lastCamRect = guiCamera.pixelRect;
	}
	
	void LateUpdate()
	{
		if (lastPosition != position || guiCamera.pixelRect != lastCamRect)
		{
			SetPosition();
			lastPosition = position;
			lastCamRect = guiCamera.pixelRect;
		}	
	}
	
	public void SetPosition()
	{
		if (guiCamera == null)
		{
			guiCamera = Camera.main;
		}
		
		float z = Mathf.Abs(guiCamera.transform.position.z - transform.position.z);
		
		// Viewport (0,0) is the camera's bottom-left and (1,1) its top-right, so (0.5,0.5) centers
		// the object.
		transform.position = guiCamera.ViewportToWorldPoint(new Vector3(position.x, position.y, z));
	}
	
	public void SetPosition(Vector2 pos)
	{
		position = pos;
		SetPosition();
	}
}
