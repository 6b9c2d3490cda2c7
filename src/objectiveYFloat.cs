/*
 * Bobs the object up and back down with a random height and duration, and starts a new cycle with
 * fresh values when each one completes.
 */
using UnityEngine;

public class objectiveYFloat : MonoBehaviour {
	// Use this for initialization
	void Start () {
		objYFloat();
	}

	void objYFloat () {
		float hi =Random.Range(0.05f,0.1f); 
		float ti =Random.Range(1.5f,3f); 
		// For hi 0.08 and ti 2, the object rises 0.08 over 2 s, pauses 0.1 s, then falls 0.08 over
		// 2 s, back to its start.
		iTween.MoveBy (gameObject, iTween.Hash ("y", hi , "time", ti , "easeType", iTween.EaseType.linear));
		iTween.MoveBy(gameObject, iTween.Hash("delay",ti + 0.1f, "y", -hi, "time",ti ,"easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "animComplete"));

	}

	void animComplete () {
		objYFloat();
	}


}
