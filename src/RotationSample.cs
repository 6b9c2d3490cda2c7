/*
 * Spins an object by RotationValue degrees every frame. When DoAnimatePosition is set, it also
 * moves the object's local y back and forth between its start height and maxUpValue over
 * animationTime.
 */
using UnityEngine;

public class RotationSample : MonoBehaviour {
	public Vector3 RotationValue;
	public bool DoAnimatePosition;
public	float maxUpValue,animationTime;
	float maxDownValue;

	// Use this for initialization
	void Start () {
		maxDownValue = transform.localPosition.y;
		AnimationCompleted ();
	}

	void AnimationCompleted()
	{
		if (DoAnimatePosition) {
			iTween.MoveTo (gameObject, iTween.Hash (
				"islocal", true, "y",maxUpValue, "time",animationTime, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.linear,
				"oncompletetarget", gameObject, "oncomplete", "AnimationCompleted"));

		}
	}
	// Update is called once per frame
	void Update () {
		transform.Rotate (RotationValue);
	}
}
