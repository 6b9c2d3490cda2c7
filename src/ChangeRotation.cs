/*
 * Starts an endless linear ping-pong rotation of the local z angle toward endAngle over time
 * seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ChangeRotation : MonoBehaviour {

	public float endAngle=0;
	public float time=0;
	// Use this for initialization
	void Start () {
	

		iTween.RotateTo(gameObject, iTween.Hash("z", endAngle, "time", time,"looptype", "pingpong" , "easetype" ,iTween.EaseType.linear,"islocal",true));
	}
}
