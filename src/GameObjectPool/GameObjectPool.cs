/* example:

GameObject go = prefab.InstantiateFromPool();
go.Release();

*/

using UnityEngine;
using System.Collections.Generic;

namespace GameObjectPool
{
  /// <summary>
  /// Shortcuts so any GameObject can be taken from or returned to the singleton pool.
  /// </summary>
  public static class GameObjectExtensions
  {
    public static void Release(this GameObject go)
    {
      GameObjectPool.Instance.Release(go); 
    }
    
    public static GameObject InstantiateFromPool(this GameObject prefab)
    {
      return GameObjectPool.Instance.Instantiate(prefab); 
    }
  }

    
  public class GameObjectPool : MonoBehaviour
  {
    private static GameObjectPool instance;
    /// <summary>
    /// Uses a pool already in the scene if there is one, otherwise creates one. AddComponent runs
    /// Awake at once, which assigns instance, so the new pool is returned.
    /// </summary>
    public static GameObjectPool Instance
    {
      get {
        if (instance == null)
        {
          instance = FindObjectOfType(typeof(GameObjectPool)) as GameObjectPool;

          if (instance == null)
          {
            GameObject go = new GameObject("GameObjectPool");
            go.AddComponent<GameObjectPool>();
          }
        }
        return instance;
      }
    }

    void Awake()
    {
      // A second pool only logs an error and then takes over as the instance.
      if (instance != null)
      {
        Debug.LogError("There can only be one GameObjectPool in your game!");
      }

      instance = this;
    }

    void OnDestroy()
    {
      // Cleared so the next Instance read finds or creates a pool.
      instance = null;
    }
    
    
    /// <summary>
    /// Scratch fields reused by each call, not per-object state.
    /// </summary>
    private GameObject go;
    private PoolMarker marker;

    /// <summary>
    /// Inactive objects waiting for reuse, keyed by the instance ID of the prefab they were made
    /// from.
    /// </summary>
    private Dictionary<int, List<GameObject>> pool = new Dictionary<int, List<GameObject>>();


    public GameObject Instantiate(GameObject prefab)
    {
      int prefabId = prefab.GetInstanceID();
      
      // Reuses the oldest released copy of this prefab if there is one, reactivating it; otherwise
      // a new copy is made.
      if (pool.ContainsKey(prefabId) && pool[prefabId].Count > 0)
      {
        go = pool[prefabId][0];
        pool[prefabId].RemoveAt(0);
        
        go.SetActiveRecursively(true);
      }
      else
      {
        go = GameObject.Instantiate(prefab) as GameObject;
      }

      // Only new copies lack a marker; it records the prefab ID so Release can file the object
      // under it.
      marker = go.GetComponent<PoolMarker>();
      if (marker == null)
      {
        marker = go.AddComponent<PoolMarker>();
        marker.poolID = prefabId;
      }
      
      // GOPInit is sent on every hand-out, new or reused, so components can reset their state
      // there.
      marker.Init();

      return go;
    }


    public void Release(GameObject obj)
    {
      marker = obj.GetComponent<PoolMarker>();
      
      // Objects without a marker were not made by this pool, so they are destroyed instead of
      // kept.
      if (marker == null)
      {
        // not created by the pool
        GameObject.Destroy(obj);
      }
      else
      {
        Release(marker);
      }
    }
    
    /// <summary>
    /// Deactivate the GameObject and keep it in the pool for reuse.
    /// </summary>
    public void Release(PoolMarker marker)
    {
      if (!pool.ContainsKey(marker.poolID))
      {
        pool.Add(marker.poolID, new List<GameObject>());
      }
      
      pool[marker.poolID].Add(marker.gameObject);
      
      marker.gameObject.SetActiveRecursively(false);
      // Released objects move under the pool object and out from under their previous parent.
      marker.transform.parent = this.transform;
    }
  }
  
  

  /// <summary>
  /// Added by the pool; poolID ties an object to its prefab's list.
  /// </summary>
  public class PoolMarker : MonoBehaviour
  {
    public int poolID;
    
    
    public void Release()
    {
      GameObjectPool.Instance.Release(this);
    }

    public void Init()
    {
      gameObject.SendMessage("GOPInit", SendMessageOptions.DontRequireReceiver);
    }
  }

}
