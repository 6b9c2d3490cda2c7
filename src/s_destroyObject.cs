/*
 * Destroys its GameObject delay seconds after Start, which runs once per instance.
 */
using UnityEngine;

public class s_destroyObject : MonoBehaviour {

	public float delay;

	void Start () {

			Destroy(gameObject,delay);
	}
}
