/*
 * Turns on four mine animators one after another, each after its own random wait of up to half a
 * second, so their animations start out of step rather than all at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enableMineLight : MonoBehaviour {

	// Use this for initialization
	public Animator mineAnimator1;
	public Animator mineAnimator2;
	public Animator mineAnimator3;
	public Animator mineAnimator4;
	IEnumerator Start () {
		
		yield return new WaitForSeconds (Random.Range(0,0.5f));
		mineAnimator1.enabled = true;
		yield return new WaitForSeconds (Random.Range(0,0.5f));
		mineAnimator2.enabled = true;
		yield return new WaitForSeconds (Random.Range(0,0.5f));
		mineAnimator3.enabled = true;
		yield return new WaitForSeconds (Random.Range(0,0.5f));
		mineAnimator4.enabled = true;

	}
}
