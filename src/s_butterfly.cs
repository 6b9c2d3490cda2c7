/*
 * On each enable, stops any running tween and sends the object along path_points, looping the
 * 25-second path at a linear pace.
 */
using UnityEngine;

public class s_butterfly : MonoBehaviour {

	public Vector3[] path_points;

	void OnEnable()
	{
		if(transform.GetComponent<iTween>())
		{
			iTween.Stop(transform.gameObject);
		}
		iTween.MoveTo(gameObject,iTween.Hash("movetopath", true,"path",path_points,"time",25.0f,"loopType",iTween.LoopType.loop,"easeType",iTween.EaseType.linear));
	}
}
