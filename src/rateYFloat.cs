/*
 * Bobs the first child up and down with a random height and duration while enabled, chaining
 * cycles through animComplete. The child's local position is saved on enable. On disable its
 * tweens stop and the position is restored, so an interrupted cycle leaves no offset.
 */
using UnityEngine;

public class rateYFloat : MonoBehaviour {

	void OnEnable () {
		pos = transform.GetChild(0).localPosition;
		objYFloat();

	}

	void OnDisable () {
		iTween.Stop(transform.GetChild (0).gameObject);
		transform.GetChild(0).localPosition = pos;
	}

	void objYFloat () {
		// The height is 0.1 to 0.17 and each half cycle takes 1 to 2 s.
		float hi =Random.Range(0.1f,0.17f); 
		float ti =Random.Range(1f,2f); 
		iTween.MoveBy ( transform.GetChild (0).gameObject, iTween.Hash ("y", hi , "time", ti , "easeType", iTween.EaseType.linear));
		iTween.MoveBy(transform.GetChild (0).gameObject, iTween.Hash("delay",ti + 0.1f, "y", -hi, "time",ti ,"easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "animComplete"));

	}

	void animComplete () {
		objYFloat();
	}
	/// <summary>
	/// The child's local position at the last enable.
	/// </summary>
	Vector3 pos;

}
