/*
 * When enabled, sets every listed object and its children active or inactive to match setActive.
 */
using UnityEngine;

public class ActivateOnEnable : MonoBehaviour {
    public GameObject[] objects;
    public bool setActive;
	
	void OnEnable () {
        if(objects == null) return;
        
        foreach(GameObject obj in objects)
        {
            obj.SetActiveRecursively(setActive);
        }
	}
}
