/*
 * Builds one mesh holding many sprite quads that share a material and depth, so they render
 * together. Each registered sprite gets a slot Id: its quad uses vertices 4*Id to 4*Id+3 and
 * triangle indices 6*Id to 6*Id+5, and the arrays grow by allocSize slots when full. Each
 * LateUpdate it checks its sprites for changes, rewrites their slots or hands them to another
 * batch through SuperMan, and uploads the arrays once. Vertices are built with z set to 0, and the
 * batch's own z, set from Depth, gives the sorting depth.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class XMan : MonoBehaviour
{
	private int depth;
	public int Depth
	{
		get{ return depth; }
		set
		{
			// Places the batch at z = -depth*depthSteps, so depth 5 with step 0.01 sits at -0.05;
			// superman must be set first. The position changes only when the value differs.
			if(depth != value)
			{
				depth = value;
				transform.position = new Vector3(0, 0, -depth*superman.depthSteps);
			}
		}
	}

	public SuperMan superman;
	
	public bool isStatic;
	public bool isAnimated;
	public int allocSize = 10;

	/// <summary>
	/// Set when the last sprite is removed at play time; the batch is then hidden and kept for
	/// reuse instead of destroyed.
	/// </summary>
	private bool isDeactivated;
	
	public int matId;
	
	private Mesh mesh;
	private XSprite[] sprites;
	private Vector3[] vertices;
	private Vector2[] uvs;
	private int[] triangles;
	private MeshFilter meshFilter;
	
	private int numOfSprites;
	private bool changed;
	
	//performance variables
	private Transform spriteTransform;
	private Vector3 pos;
	private Matrix4x4 matrix;

	void Awake()
	{
		meshFilter = GetComponent<MeshFilter>();

		// At play time MeshFilter.mesh gives this object its own mesh. In edit mode the old shared
		// mesh is destroyed, so the read that follows compares equal to null and a new mesh is
		// made; CreateSpritePlane assigns it to the filter.
		if(Application.isPlaying)
		{
			mesh = meshFilter.mesh;
		}
		else
		{
			if(meshFilter.sharedMesh != null)
			{
				DestroyImmediate(meshFilter.sharedMesh);
			}

			mesh = meshFilter.sharedMesh;
		}

		if(mesh == null)
		{
			mesh = new Mesh();
		}
		mesh.Clear();
		Resize();
	}

	void OnDisable()
	{
		// RemoveSprite sets isDeactivated before disabling, so an empty batch kept for reuse is
		// neither destroyed nor unregistered here.
		if(!isDeactivated)
		{
			DestroyImmediate(GetComponent<MeshFilter>().sharedMesh);
			superman.RemoveXMan(matId, depth);
		}
	}
	
	void LateUpdate()
	{
		// Static batches that are not animated are never updated after their quads are built.
		if(numOfSprites == 0 || (isStatic && !isAnimated))
			return;
		
		foreach(XSprite currentSprite in sprites)
		{
			if(currentSprite != null)
			{
				spriteTransform = currentSprite.transform;
				// A changed material index means a different batch, so the sprite is moved and its
				// state snapshotted so that it is not moved again next frame.
				if(currentSprite.NeedsSubmeshChange)
				{
					//replace sprite, register in new XMan and remove from this one:
					ChangeSubMesh(currentSprite);
					currentSprite.SetUnchanged();
				}
				else if((isAnimated && currentSprite.NeedsAnimation) || (!isStatic && currentSprite.NeedsTransformation))
				{	
					// Same depth formula as SuperMan.RegisterSprite uses for moving sprites; a
					// sprite whose bucket no longer matches moves to the matching batch.
					int zSort = -(int)(spriteTransform.position.z/(superman.depthSteps * superman.staticSteps)) * superman.staticSteps;
					if(zSort != depth)
					{
						ChangeSubMesh(currentSprite);
						currentSprite.SetUnchanged();
						continue;
					}
					
					// Reloads the working arrays from the mesh if they are unset.
					if(vertices == null || uvs == null)
					{
						vertices = mesh.vertices;
						uvs = mesh.uv;
					}
					UpdateSprite(currentSprite);
					currentSprite.SetUnchanged();
					changed = true;
				}
			}
		}
		
		//if one or more sprites have changed, redraw the mesh
		if(changed)
		{
			// Changes are uploaded once per frame, after all sprites are processed.
			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.RecalculateBounds();
			changed = false;
		}
	}

	public void ReInit()
	{
		Awake();
	}
	
	public void RegisterSprite(XSprite sprite)
	{
		if(isDeactivated)
		{
			isDeactivated = false;
			renderer.enabled = true;
			enabled = true;
		}

		// Recreates a mesh if it has been lost, e.g. after OnDisable destroyed it.
		if(mesh == null)
		{
			mesh = new Mesh();
			meshFilter.sharedMesh = mesh;
			Resize();
		}

		int index = -1;

		// if all sprites are null, set the layer
		if(numOfSprites < 1)
		{
			// The batch's layer follows the first sprite added to an empty batch.
			gameObject.layer = sprite.gameObject.layer;
		}

		// Takes the sprite's own slot if it is already listed, else the first free slot.
		for(int i=0;i<sprites.Length;i++)
		{
			// if there is space between the existing sprites, take it
			if(sprites[i] == sprite)
			{
				index = i;
				break;
			}
			else if(sprites[i] == null)
			{
				index = i;
				break;
			}
		}
		
		// if no sprite location was found, resize the array
		if(index<0)
		{
			// All slots are full, so the new slot is the old length: 10 full slots give index 10
			// after growing to 20.
			index = sprites.Length;
			Resize();
		}
		
		sprite.Id = index;
		sprites[index] = sprite;
		CreateSpritePlane(sprite);
		numOfSprites++;
		sprite.xMan = this;
	}
	
	public void RemoveSprite(XSprite sprite)
	{
        if (sprite.Id < 0 || sprites[sprite.Id] == null)
        {
            return;
        }

		// Collapsing the four vertices to the origin hides the quad while its triangles stay, and
		// the slot can be reused.
		int vertId = sprite.Id*4;

		vertices[vertId] = Vector3.zero;
		vertices[vertId + 1] = Vector3.zero;
		vertices[vertId + 2] = Vector3.zero;
		vertices[vertId + 3] = Vector3.zero;
		
		sprites[sprite.Id] = null;

		if(mesh != null)
		{
			mesh.vertices = vertices;
		}
		numOfSprites--;

		// In edit mode an empty batch is destroyed and dropped from SuperMan; at play time it is
		// hidden and disabled instead.
		if(!Application.isPlaying && numOfSprites<1)
		{
			if(Application.isEditor && !Application.isPlaying)
			{
				DestroyImmediate(gameObject);
			}
			else
			{
				Destroy (gameObject);
			}
			
			superman.RemoveXMan(matId, depth);
		}
		else if(numOfSprites<1)
		{
			renderer.enabled = false;
			isDeactivated = true;
			enabled = false;
		}
	}
	
	/// <summary>
	/// Puts a sprite back in the slot its Id already names and rebuilds its quad, without changing
	/// the sprite count.
	/// </summary>
	public void ReRegisterSprite(XSprite sprite)
	{
		sprites[sprite.Id] = sprite;
		CreateSpritePlane(sprite);
	}
	
	public void UpdateSprite(XSprite sprite)
	{
		if(sprite.NeedsTransformation)
		{
			TransformSprite(sprite);
		}
		if(sprite.NeedsAnimation)
		{
			AnimateSprite(sprite);
		}
	}

	private void AnimateSprite(XSprite sprite)
	{
		int offset = sprite.Id*4;
		// The UV order matches the corner order of PivotPoints: top-left, top-right, bottom-right,
		// bottom-left.
		uvs[offset] = new Vector2(sprite.uvMin.x, sprite.uvMax.y);
		uvs[offset+1] = sprite.uvMax;
		uvs[offset+2] = new Vector2(sprite.uvMax.x, sprite.uvMin.y);
		uvs[offset+3] = sprite.uvMin;
	}
	
	private void ChangeSubMesh(XSprite sprite)
	{
		RemoveSprite(sprite);
        // An Id of -1 makes later RemoveSprite calls return early if SuperMan does not take the
        // sprite, e.g. when it has no material.
        sprite.Id = -1;
		superman.RegisterSprite(sprite);
	}
	
	private void TransformSprite(XSprite sprite)
	{
		int offset = sprite.Id*4;

		spriteTransform = sprite.transform;
		pos = spriteTransform.position;
		// z is dropped because depth comes from the batch's own position.
		pos.z = 0;
		// MultiplyPoint3x4 here and MultiplyPoint in CreateSpritePlane give the same result for
		// this affine TRS matrix.
		matrix = Matrix4x4.TRS(pos, spriteTransform.rotation, spriteTransform.lossyScale);
		
		if(!PivotPoints.isInitialized)
		{
			PivotPoints.Init();
		}

		for (int i=0; i<4; ++i)
		{
			vertices[offset + i] = matrix.MultiplyPoint3x4(PivotPoints.points[(int)sprite.pivotPosition][i]);
		}
		
	}
	
	private void CreateSpritePlane(XSprite sprite)
	{
		int index = 4*sprite.Id;
		int tIndex = 6*sprite.Id;

		// Two triangles per quad, using corners 0,1,2 and 0,2,3.
		triangles[tIndex] = index;
		triangles[tIndex + 1] = index+1;
		triangles[tIndex + 2] = index+2;
		triangles[tIndex + 3] = index;
		triangles[tIndex + 4] = index+2;
		triangles[tIndex + 5] = index+3;

		uvs[index] = new Vector2(sprite.uvMin.x, sprite.uvMax.y);
		uvs[index+1] = sprite.uvMax;
		uvs[index+2] = new Vector2(sprite.uvMax.x, sprite.uvMin.y);
		uvs[index+3] = sprite.uvMin;

		spriteTransform = sprite.transform;
		pos = spriteTransform.position;
		pos.z = 0;
		matrix = Matrix4x4.TRS(pos, spriteTransform.rotation, sprite.transform.lossyScale);
		
		if(!PivotPoints.isInitialized)
		{
			PivotPoints.Init();
		}

		for (int i=0; i<4; ++i)
		{
			vertices[index + i] = matrix.MultiplyPoint(PivotPoints.points[(int)sprite.pivotPosition][i]);
		}

		
		// The whole arrays are uploaded each time a sprite is added.
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
	
	private void Resize()
	{
		if(sprites == null)
		{
			sprites = new XSprite[0];	
		}
		
		// Grows every array by allocSize slots and keeps the existing data: 10 slots become 20,
		// with 80 vertices and UVs and 120 triangle indices.
		XSprite[] tempSprites = new XSprite[sprites.Length + allocSize];
		sprites.CopyTo(tempSprites, 0);
		sprites = tempSprites;
		
		Vector3[] tempVertices = new Vector3[sprites.Length*4];
		if(vertices != null)
		{
			vertices.CopyTo(tempVertices, 0);
		}
		vertices = tempVertices;
		
		Vector2[] tempUvs = new Vector2[vertices.Length];
		if(uvs != null)
		{
			uvs.CopyTo(tempUvs, 0);
		}
		uvs = tempUvs;
		
		int[] tempTris = new int[sprites.Length*6];
		if(triangles != null)
		{
			triangles.CopyTo(tempTris, 0);
		}
		triangles = tempTris;
	}
	
	private void Init()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if(Application.isPlaying)
		{
			mesh = meshFilter.mesh;
		}
		else
		{
			mesh = meshFilter.sharedMesh;
			if(mesh == null)
			{
				mesh = new Mesh();
				mesh.name = name;
			}
		}
		
		Resize();
	}
}
