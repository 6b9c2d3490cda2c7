/*
 * Deactivates its GameObject half a second after each time it is enabled.
 */
using UnityEngine;

public class s_deactiveateParticles : MonoBehaviour {

	void OnEnable()
	{
		Invoke ("deactivateObject", 0.5f);
	}

	void deactivateObject()
	{
		gameObject.SetActive (false);
	}

}
