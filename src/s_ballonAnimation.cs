/*
 * Starts looping iTween ping-pong animations once, in Start, and picks the motion by the
 * GameObject's name. The back balloon sways and bobs. Cloud objects drift with a randomized delay
 * and offset.
 */
using UnityEngine;

public class s_ballonAnimation : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		if(transform.name == "img-ballonBack")
		{
			iTween.RotateTo(gameObject, iTween.Hash("z", 3f,"time",3f,"easeType",iTween.EaseType.linear,"loopType",iTween.LoopType.pingPong));
			iTween.MoveBy(gameObject, iTween.Hash("y", 0.1f,"time",5f,"easeType",iTween.EaseType.linear,"loopType",iTween.LoopType.pingPong));
		}
		else if(transform.name.Contains("img-cloud-"))
		{
			int[] RandSpeed = { -1, 1 };
			// The delay and the sign of the drift are drawn separately, each as -1 or 1, so the
			// vertical drift is either +0.15 or -0.15.
			iTween.MoveBy(gameObject, iTween.Hash("delay", RandSpeed[UnityEngine.Random.Range(0, RandSpeed.Length)],"y",0.15f * RandSpeed[UnityEngine.Random.Range(0, RandSpeed.Length)],"time",5f,"easeType",iTween.EaseType.linear,"loopType",iTween.LoopType.pingPong));
		}
		else if(transform.name.Contains("clouds"))
		{
			float[] delay = { -1.5f,-1f,0,-1f,1.5f };
			// Three separate draws are made from the table. For example, drawing 1.5 for x gives a
			// 0.225 offset, and drawing 0 for y gives no vertical motion.
			iTween.MoveBy(gameObject, iTween.Hash("delay", delay[UnityEngine.Random.Range(0, delay.Length)],"x",0.15f * delay[UnityEngine.Random.Range(0, delay.Length)],"y",0.15f * delay[UnityEngine.Random.Range(0, delay.Length)],"time",4f,"easeType",iTween.EaseType.linear,"loopType",iTween.LoopType.pingPong));
		}
	}
}
