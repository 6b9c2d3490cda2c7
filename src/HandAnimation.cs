/*
 * Drives one shared tutorial hand on a UI element. startHandAnim reparents the hand under a target
 * and either loops a slide toward an offset or removes the hand after a timer. In the loop,
 * CallHandAnim's iTween move completes into the OnAnimComplete coroutine, which swaps images,
 * slides the hand back to the origin and schedules CallHandAnim again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class HandAnimation : MonoBehaviour {
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys itself in Awake.
	/// </summary>
	public static HandAnimation instance = null;
	public Sprite handDownSprite;
	private float xPos =0,yPos = 0;

	void Awake()
	{
		if (instance == null)   
		{       
			instance = this;
		}   
		else {   
			Destroy (gameObject);
		} 
	}

	void Start () {
	
	}
    /// <summary>
    /// This methos start the hand sliding animation
    /// </summary>
    /// <param name="candy"></param>
    /// <param name="x">x axis new position</param>
    /// <param name="y">y axis new position</param>
	public void startHandAnim(GameObject candy, float x = 0.0f,float y = 0.0f,float removeTime = 5f)
	{
		gameObject.SetActive (true);
		this.transform.SetParent (candy.transform);
		// A zero offset on both axes leaves the Animator running and arms a timed removal instead
		// of the slide loop.
		if (x != 0f || y != 0f) {
			this.transform.Find ("hand").GetComponent<Animator> ().enabled = false;
			this.transform.GetChild (0).GetComponent<Image> ().sprite = handDownSprite;
			xPos = x;
			yPos = y;
			CallHandAnim ();
		} else {
			Invoke("destroyHandAnim",removeTime);
		}
		// Reset after reparenting so the hand sits at the target's origin with a fixed scale.
		this.transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, 0);
		this.transform.GetComponent<RectTransform> ().localScale = new Vector3 (0.01136f,0.01136f,0.01136f);
		this.transform.GetComponent<RectTransform> ().localEulerAngles = new Vector3 (0,0,0);
	}


	void CallHandAnim()
	{
		if (this.transform != null) {
			this.transform.GetComponent<Image> ().enabled = false;
			this.transform.transform.GetChild (0).GetComponent<Image> ().enabled = true;

			Vector3 pos = this.transform.localPosition;
			iTween.MoveTo(this.transform.gameObject, iTween.Hash("Name", "HelpHand","delay", 0.2f,"x", xPos,"y",yPos,"time", 0.5f,  "easetype", "linear", "islocal", true,"oncomplete", "OnAnimComplete", "oncompletetarget",this.gameObject,"oncompleteparams",pos));
		}
	}		

	IEnumerator OnAnimComplete(Vector3 pos)
	{
		yield return new WaitForSeconds (0.1f);
		if (this.transform != null) {
			this.transform.GetComponent<Image> ().enabled = true;
			this.transform.transform.GetChild (0).GetComponent<Image> ().enabled = false;
			yield return new WaitForSeconds (0.5f);
			if (this.transform != null) {
				iTween.MoveTo(this.transform.gameObject, iTween.Hash("x", 0f,"y", 0f,"time", 0.3f,  "easetype", "linear", "islocal", true));
				yield return new WaitForSeconds (0.3f);
				// Re-arms the loop. With the 0.2 s delay, the 0.5 s slide and the later waits, one
				// cycle takes about 2.1 s.
				Invoke ("CallHandAnim", 0.5f);
			}
		}
	}

	public void destroyHandAnim()
	{
		Destroy (this.gameObject);
	}
}
