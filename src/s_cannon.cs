/*
 * ActiveParticle spawns a copy of the inspector-assigned particle object under the same parent and
 * at the same position. It activates the copy and destroys it after 5 seconds.
 */
using UnityEngine;
public class s_cannon : MonoBehaviour {

	public GameObject CannonParticle;

	void ActiveParticle()
	{
		GameObject CannonParticle1 = (GameObject)Instantiate (CannonParticle);
		CannonParticle1.transform.parent = CannonParticle.transform.parent;
		CannonParticle1.transform.position = CannonParticle.transform.position;
		CannonParticle1.gameObject.SetActive (true);
		Destroy(CannonParticle1.gameObject,5);
	}

	void DeActiveParticle()
	{
	}
}
