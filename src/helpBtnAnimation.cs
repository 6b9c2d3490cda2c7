/*
 * Objects with an Animator wait 0.5 seconds, start the entry animation, show their renderer and
 * each child's 0.1 seconds later, and disable the Animator after the current clip plus 0.15
 * seconds; objects without one are left alone.
 */
using UnityEngine;
using System.Collections;

public class helpBtnAnimation : MonoBehaviour
{
	
		IEnumerator Start ()
		{
				if (transform.GetComponent<Animator> ()) {
						yield return new WaitForSeconds (0.5f);
						GetComponent<Animator> ().SetTrigger ("StartAnimation");
						yield return new WaitForSeconds (0.1f);
						transform.GetComponent<Renderer> ().enabled = true;
						foreach(Transform child in transform) {
								if (child.GetComponent<SpriteRenderer> ()) {
										child.GetComponent<SpriteRenderer> ().enabled = true;
								}
								// Each child needs a Renderer, since the result is used without a
								// null check.
								child.GetComponent<Renderer> ().enabled = true;
						}
						// The clip is read from layer 0 at this moment, so a 1 second clip gives a
						// 1.15 second wait.
						float timeDelay = GetComponent<Animator> ().GetCurrentAnimatorClipInfo (0) [0].clip.length + 0.15f;
						yield return new WaitForSeconds (timeDelay);
						GetComponent<Animator> ().enabled = false;
				}
		}
	
}
