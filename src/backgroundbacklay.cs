/*
 * Destroys every iTween component on this object whenever it is disabled, ending its tweens.
 */
using UnityEngine;

public class backgroundbacklay : MonoBehaviour {

	void OnDisable () {
		iTween[] myiTweenScripts = GetComponents<iTween>();
		foreach (iTween myiTweenScript in myiTweenScripts)
		{
			Destroy(myiTweenScript);
		}
	}
}
