/*
 * Gives the object a brief scale wobble at random intervals: after 4 to 10 seconds, timed tweens
 * alternately stretch x and y to 1.3 around 1.1, settle back to 1, then the coroutine waits again
 * and starts itself anew. Disabling the object stops the loop.
 */
using UnityEngine;
using System.Collections;

public class surprisePowerAnim : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// The first pause lasts a random 4 to 10 seconds.
		yield return new WaitForSeconds(Random.Range(4f ,10f));
		StartCoroutine("continuousAnimation");
	}

	/// <summary>
	/// Each step waits as long as its tween lasts, so one full wobble takes ten steps of 0.05 s,
	/// about half a second.
	/// </summary>
	IEnumerator continuousAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		// Only x is given here, so y stays at 1.1 from the previous tween.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.3f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("y", 1.3f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.3f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("y", 1.3f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.05f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		yield return new WaitForSeconds(Random.Range(4f ,10f));
		StartCoroutine("continuousAnimation");
	}

	void OnDisable()
	{
		StopCoroutine("continuousAnimation");
	}

}
