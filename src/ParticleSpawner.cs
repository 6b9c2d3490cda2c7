/*
 * Exposes the particle pool and this object's transform as statics for other code to use.
 */
using UnityEngine;

public class ParticleSpawner : MonoBehaviour {

	public static PathologicalGames.SpawnPool ParticlePool;
	public static Transform PartiplePoolRoot;


	void Awake()
	{
		PartiplePoolRoot = transform;
	}

	// Use this for initialization
	void Start () {		
		ParticlePool = PathologicalGames.PoolManager.Pools["ParticleSpawn"];
	}
}
