using UnityEngine;
using System.Collections;

public class DragonFactory : MonoBehaviour {

    public Hammer hammer;
    public GameObject[] dragonPrefabs;
    public GameObject target;
    public DragonHead head;
    public int maxNumOfDragons = 4;

    /// <summary>
    /// Time between difficulty increments
    /// </summary>
    [HideInInspector]
    public float waitTime; // Time until diff starts again
    public float interval = 10.0f;
    public float diffInterval = 10.0f;
    public int maxDragonsInc = 1;

    /// <summary>
    /// Indexed by EnemyType: 0 = Light, 1 = Medium, 2 = Heavy
    /// </summary>
    public float[] chances = new float[3];
    public float specialDragonInc = 0.01f;

    void Start()
    {
        maxNumOfDragons = Globals.numDragons;
    }

    /// <summary>
    /// Increments number of dragons that is allowed on screen
    /// </summary>
    /// <seealso cref="DragonFactory#maxDragonsInc"/>
    IEnumerator DiffIncrementRoutine()
    {
        float startTime = Time.time;
        while (true)
        {
            // Runs once every waitTime seconds; with waitTime at zero it runs every frame.
            if (Time.time - startTime >= waitTime)
            {
                maxNumOfDragons += maxDragonsInc;
                // Moves chance from the middle entry to both outer entries, keeping the total
                // unchanged. With an increment of 0.01, 0.5 becomes 0.48 and each side gains 0.01.
                // This stops once the middle entry is at or below 0.33.
                if (chances[1] > 0.33f)
                {
                    chances[0] += specialDragonInc;
                    chances[1] -= specialDragonInc * 2;
                    chances[2] += specialDragonInc;
                }
                startTime = Time.time;
            }
            yield return 0;
        }
    }
	
	/// <summary>
	/// dragon spawn routine
	/// </summary>
    IEnumerator SpawnRoutine(float interval, Element element)
    {
        yield return new WaitForSeconds(interval); // Waits for interval then spawns
        Spawn(element);
    }
	
	/// <summary>
	/// spawns the dragon of what element was passed in
	/// Called on hit of egg.
	/// </summary>
	public Dragon Spawn(Element element){


        float random = Random.value;
        float chance = 0;
        EnemyType type = EnemyType.Light;

        // Weighted pick over the running total. With chances 0.25/0.5/0.25, a random of 0.6
        // selects index 1. If the chances add up to less than the random value, the type stays
        // Light.
        for (int i = 0; i < chances.Length; i++)
        {
            chance += chances[i];
            if (random < chance)
            {
                type = (EnemyType)i;
                break;
            }
        }
		
		// The enemy type index also picks the prefab, so dragonPrefabs must follow the same order
		// as chances.
		GameObject dragonObject = GameObjectPool.GameObjectExtensions.InstantiateFromPool(dragonPrefabs[(int)type]); //being instantiated from object pooling
		
		Dragon newDragon = dragonObject.GetComponent<Dragon>();
		Path pathObject = GetComponent<PathFactory>().GetNewPath(newDragon.values.type);
		newDragon.path = pathObject;
        newDragon.target = target.transform;
		int randomPathIndex = Random.Range(0, pathObject.positions.Count);
		// Light enemies always start at the beginning of the path; other types start at a random
		// point on it.
		newDragon.PathIndex = newDragon.values.type != EnemyType.Light ? randomPathIndex : 0;
		
		random = Random.value;
		
		if (element == Element.Standard) {
			float step = 1.0f/3.0f;
			// Standard gives each of the first three elements an even one-in-three chance: 0.5 /
			// (1/3) = 1.5, which becomes element 1.
			newDragon.values.element = (Element)((int)(random/step));
		}
		else 
			newDragon.values.element = element;
		
		
		newDragon.dragonFactory = this;
		newDragon.mother = head;
		return newDragon;
	}
}
