/*
 * Calls the pool Release on its GameObject once its particle system stops being alive.
 */
using UnityEngine;
using GameObjectPool;

public class AutoDestructParticleSystem : MonoBehaviour {

	void LateUpdate () {
		if (!particleSystem.IsAlive())
		{
			gameObject.Release();
		}
	}
}
