/*
 * Shows one of three trophy sprites, chosen from the tournament status count: below 3 the first, 3
 * to 4 the second, 5 and up the third.
 */
using LannoLin;
using UnityEngine;

public class TrophySwitch : MonoBehaviour {
	public Transform TrophyObject;
	public Sprite[] trophys = new Sprite[3];

	void OnEnable(){
		int trophyNO = TrophyTournamentManager.Instance.TrophyStatusCount;

		if (trophyNO < 3) {
			TrophyObject.GetComponent<SpriteRenderer> ().sprite = trophys [0];
		} else if(trophyNO<5) {
			TrophyObject.GetComponent<SpriteRenderer> ().sprite = trophys [1];
		}
		else {
			TrophyObject.GetComponent<SpriteRenderer> ().sprite = trophys [2];
		}
	}
}
