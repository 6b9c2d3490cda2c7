/*
 * Publishes the pool named UIPool through a static field once Start runs.
 */
using UnityEngine;

public class UISpawner : MonoBehaviour {

	public static PathologicalGames.SpawnPool UIPool;

	// Use this for initialization
	void Start () {
		UIPool = PathologicalGames.PoolManager.Pools["UIPool"];
	}
	
}
