/*
 * Waits 1.5 seconds, then either shows the spawning screen at full scale, shifted 100 units left,
 * or removes this component when the creator is off.
 */
using UnityEngine;
using System.Collections;

public class CreatorManager : MonoBehaviour {
	public GameObject SpawningScreen;

	IEnumerator Start () {
		yield return new WaitForSeconds (1.5f);
		if (GameEditor.withCreator) {
			SpawningScreen.transform.localScale = Vector3.one;
            SpawningScreen.GetComponent<RectTransform>().anchoredPosition = new Vector3(-100, 0, 0);
			SpawningScreen.SetActive(true);
		} else {
			// don't need this anymore
			Destroy(GetComponent<CreatorManager>());
		}
	}
}
