/*
 * Sprite component that holds UV bounds, a material list, a pivot and flags, and registers with
 * the SuperMan manager, which places it in an XMan batch. It keeps the position, rotation, scale,
 * UVs and material index last applied, so the batch can ask what changed and then call
 * SetUnchanged after updating the mesh. Registration is tried in Start and retried in LateUpdate
 * until it succeeds, which needs at least one material. Disabling the sprite removes it from its
 * batch.
 */
using UnityEngine;

[ExecuteInEditMode]
public class XSprite : MonoBehaviour
{
	public Vector2 uvMin = Vector2.zero;
	public Vector2 uvMax = Vector2.one;
	
	private int id = -1;
	/// <summary>
	/// Slot index inside its XMan; -1 while the sprite is not placed in a batch.
	/// </summary>
	public int Id
	{
		get{ return id; }
		set{ id = value; }
	}
	
	public Material[] materials;
	private int matId;
	/// <summary>
	/// Batches are keyed by this value, the instance id of the current material.
	/// </summary>
	public int MatId
	{
		get{ return CurrentMaterial.GetInstanceID(); }
	}

	public PivotPosition pivotPosition;

	public Material CurrentMaterial
	{
		get
		{
			if(materials.Length == 0)
			{
				return null;
			}
		
			// SubMesh selects which material is current.
			return materials[SubMesh];
		}
	}
	public float subMesh;
	public int SubMesh
	{
		get
		{	
			// The float is truncated, so 1.9 selects material 1.
			return (int) subMesh;
		}
		
		set
		{
			subMesh = value;
		}
	}
	private int subMeshIndex;
	public int SubMeshIndex
	{
		get
		{	
			return subMeshIndex;
		}
		
		set
		{
			subMeshIndex = value;
		}
	}

	public bool isStatic;
	public bool isAnimated = true;
	public bool lockAspectRatio;
	
	private bool isRegistered;
	
	// cache last position for speed
	private Vector3 lastPosition;
	public XMan xMan;
	// cache last transformation for speed
	private Vector3 lastScale;
	private Quaternion lastRotation;
	public int depth;
	private int lastSubMesh;

	// cache last anim frame for speed
	private Vector2 lastUvMax;
	private Vector2 lastUvMin;
		
	public bool NeedsTransformation
	{
		get
		{
			// Compared against the snapshot taken by SetUnchanged; any difference makes the batch
			// rewrite this sprite's vertices.
			return lastPosition != transform.position
					|| lastScale != transform.lossyScale
					|| lastRotation != transform.rotation;
		}
	}
	
	public bool NeedsAnimation
	{
		get
		{
			return uvMax != lastUvMax || uvMin != lastUvMin;
		}
	}
	
	public bool NeedsSubmeshChange
	{
		get
		{
			return !(lastSubMesh == SubMesh);
		}
	}
	
	public int LastSubMesh
	{
		get
		{	
			return lastSubMesh;
		}
		
		set
		{
			lastSubMesh = value;
		}
	}
	
	private SuperMan superman;
	
	
	void Update()
	{
		if(lockAspectRatio)
		{
			// update aspect ratio if it is locked
			if(lastScale != transform.lossyScale || NeedsAnimation || NeedsSubmeshChange)
			{
				// Runs in Update so that the rescale happens before the batch's LateUpdate reads
				// the transform.
				AdjustAspectRatio();
			}
		}

	}
	
	void LateUpdate()
	{
		if(!isRegistered)
		{
			Init();
		}
	}
	
	void OnDisable()
	{
		if(superman != null &&isRegistered)
		{
			// Unregisters through the manager, which finds the batch by material id and depth.
			superman.RemoveSprite(this);
		}
		
		isRegistered = false;
	}
	
	void Start()
	{
		Init();
	}
	
	public void SetUvCoordinates(Rect coords)
	{
		uvMin.x = coords.x;
		uvMin.y = coords.y;
		uvMax.x = coords.x + coords.width;
		uvMax.y = coords.y + coords.height;
		if(lockAspectRatio)
			AdjustAspectRatio();
	}
	
	public void SetUvCoordinates(Rect coords, bool flipped)
	{
		if(flipped)
		{
			// Mirrors horizontally: x 0.25 with width 0.25 becomes uvMin.x 0.5 and uvMax.x 0.25.
			coords.x += coords.width;
			coords.width = -coords.width;
		}
		SetUvCoordinates(coords);
	}

	
	public void SetUnchanged()
	{
		// XMan calls this after it has written the sprite into the mesh.
		lastPosition = transform.position;
		lastRotation = transform.rotation;
		lastScale = transform.lossyScale;
		lastUvMax = uvMax;
		lastUvMin = uvMin;
		lastSubMesh = (int)subMesh;
	}
	
	public void AdjustAspectRatio()
	{
		// A sprite without a material has no texture to take the aspect from.
		if(materials == null || materials.Length == 0)
			return;
		Vector3 scale = transform.lossyScale;
		
		// Example: a 256x128 texture with full UVs gives a ratio of 2, so with scale (1,1) the x
		// scale is doubled; the next call finds the ratios equal and changes nothing.
		float w = CurrentMaterial.mainTexture.width*(uvMax.x - uvMin.x);
		float h = CurrentMaterial.mainTexture.height*(uvMax.y - uvMin.y);

		float texRatio = w / h;
	
		// A zero scale axis would divide by zero, so in that case the scale is left unchanged.
		if(scale.x != 0 && scale.y != 0)
		{
			float scaleRatio = scale.x / scale.y;
			
			float relativeRatio = texRatio / scaleRatio;
			this.transform.localScale = new Vector3(transform.localScale.x*relativeRatio, transform.localScale.y, transform.localScale.z);
		}
	}
	
	void HandleAnimationEvent(AnimationEvent e)
	{
		// The event's string names the method to call on this object and its parents; missing
		// receivers are ignored.
		SendMessageUpwards(e.stringParameter, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnAnimationFinished(AnimationEvent e)
	{
		SendMessageUpwards("AnimationFinished", e.stringParameter, SendMessageOptions.DontRequireReceiver);
	}
	
	private void Init()
	{
		lastPosition = transform.position;
		
		if(lockAspectRatio)
			AdjustAspectRatio();
		
		superman = SuperMan.Instance;
		
		// Without materials the sprite stays unregistered, and LateUpdate tries again next frame.
		if(materials != null && materials.Length > 0)
		{
			superman.RegisterSprite(this);
			isRegistered = true;
			// The snapshot is taken after registration so the batch does not redo the quad it just
			// built.
			SetUnchanged();
		}
	}
}
