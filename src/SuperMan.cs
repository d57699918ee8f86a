/*
 * Keeps one manager object in the scene that groups sprites into XMan batches, one per material
 * and depth bucket, so sprites sharing both are drawn by one mesh. A sprite's z position is turned
 * into an integer depth. The batch for that material and depth is made from a prefab when missing,
 * and the sprite is handed to it. XMan calls back into RemoveXMan when a batch empties or is
 * disabled, and reads depthSteps and staticSteps to place itself and recompute depths.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SuperMan : MonoBehaviour
{
	/// <summary>
	/// The outer key is the material instance id and the inner key is the depth.
	/// </summary>
	private Dictionary<int, Dictionary<int, XMan>> batches;

	public float depthSteps = 0.01f;
	public int staticSteps = 4;
	public int numLevels = 100;

	private static SuperMan instance;
	public static int NumMaterials
	{
		get
		{	
			return FindObjectsOfType(typeof(Material)).Length;
		}
	}

	/// <summary>
	/// Returns the cached manager; failing that, the one on an object named SuperMan; failing that,
	/// a new object with one added.
	/// </summary>
	public static SuperMan Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject mgrObj = GameObject.Find("SuperMan");
				if(mgrObj != null && mgrObj.GetComponent<SuperMan>() != null)
				{
					instance = mgrObj.GetComponent<SuperMan>();
				}
				else
				{
					GameObject obj = new GameObject("SuperMan");
					instance = obj.AddComponent(typeof(SuperMan)) as SuperMan;
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// When no instance is set yet, the manager rebuilds from scratch and registers every XSprite
	/// already in the scene.
	/// </summary>
	void OnEnable()
	{
		// on scene start
		if(instance == null)
		{
			Awake();

			Object[] sprites = FindObjectsOfType(typeof(XSprite));
			foreach(XSprite s in sprites)
			{
				RegisterSprite(s);
			}
		}
	}

	/// <summary>
	/// Child XMan objects from an earlier session are destroyed so that the empty batches
	/// dictionary and the children agree.
	/// </summary>
	void Awake()
	{
		instance = this;
		batches = new Dictionary<int, Dictionary<int, XMan>>();
		XMan[] oldXMans = gameObject.GetComponentsInChildren<XMan>();
		foreach(XMan xm in oldXMans)
		{
			DestroyImmediate(xm.gameObject, true);
		}
	}

	public void RegisterSprite(XSprite sprite)
	{
		// if the material is null, don't register the sprite
		if(sprite.CurrentMaterial == null)
			return;

        if (sprite.isStatic)
        {
            // The cast truncates toward zero: with depthSteps 0.01, z=-0.055 gives 5.
            sprite.depth = -(int)(sprite.transform.position.z / depthSteps);
        }
        else
        {
            // Moving sprites use coarser buckets in multiples of staticSteps: z=-0.06 gives -1.5,
            // which truncates to -1, and times 4 gives 4. XMan.LateUpdate uses the same formula,
            // which must match, or a sprite would change batch every frame.
            sprite.depth = -(int)(sprite.transform.position.z / (depthSteps * staticSteps)) * staticSteps;
        }

		// if this sprite's material is NOT in the collection
		// or if its material is in the collection but the depth of this sprite does not have an xman:
		// create a new XMan
		if(!batches.ContainsKey(sprite.MatId) || !batches[sprite.MatId].ContainsKey(sprite.depth))
		{
			GameObject instanceObj = Instantiate(Resources.Load("Prefabs/XMan/XMan")) as GameObject;
			instanceObj.name = "XMan - " + sprite.CurrentMaterial.name + " - " + sprite.depth;

			XMan xMan = instanceObj.GetComponent<XMan>();
			// superman is set before Depth because the Depth setter reads superman.depthSteps.
			xMan.superman = this;
			instanceObj.transform.parent = transform;
			xMan.Depth = sprite.depth;

			if(Application.isPlaying)
			{
				// At play time, reading renderer.material gives a per-renderer copy; it is
				// destroyed before the sprite's shared material replaces it.
				Destroy(xMan.renderer.material);
			}

			xMan.renderer.material = sprite.CurrentMaterial;
			xMan.matId = sprite.MatId;
			// A batch takes its static and animated flags from the sprite that creates it.
			xMan.isStatic = sprite.isStatic;
			xMan.isAnimated = sprite.isAnimated;

			if(!batches.ContainsKey(xMan.matId))
			{
				batches.Add(xMan.matId, new Dictionary<int, XMan>());
			}

			if(!batches[xMan.matId].ContainsKey(xMan.Depth))
			{
				batches[xMan.matId].Add(xMan.Depth, xMan);
			}

		}

		batches[sprite.MatId][sprite.depth].RegisterSprite(sprite);

	}

	public void RemoveSprite(XSprite sprite)
	{
		if(batches.ContainsKey(sprite.MatId) && batches[sprite.MatId].ContainsKey(sprite.depth) && batches[sprite.MatId][sprite.depth] != null)
		{
			batches[sprite.MatId][sprite.depth].RemoveSprite(sprite);
		}
	}

	public void RemoveXMan(int matId, int depth)
	{
		// Drops the batch for this material and depth, and drops the material entry once it has no
		// depths left.
		if(batches.ContainsKey(matId))
		{
			batches[matId].Remove(depth);
			if(batches[matId].Count == 0)
			{
				batches.Remove(matId);
			}
		}
	}
}
