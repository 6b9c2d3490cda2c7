/*
 * Moves this object toward a target over delay seconds along a curve built from four points.
 * TransitObject takes the start and end world positions and sets both middle points to the start.
 * It then tweens a value from 0 to 1 with iTween, and each update passes that value to
 * Bezier.GetPoint.
 */
using UnityEngine;
using LannoLin.Controllers;

public class EpisodeFrameCurve : MonoBehaviour {
	
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;
	public float delay = 1.5f;
	GameObject TargetlevelObj;

	Vector3 left = new Vector3 (-90, -82, 0);
	Vector3 right = new Vector3 (90, -82, 0);

	public void TransitObject(GameObject TargetObj)
	{
		Debug.LogError("inside transitobject "+TargetObj.name);
		CalculatePathPoints_worldpos(TargetObj.transform);
		TransitObject_worldpos(TargetObj);
	}

	void setPosition()
	{
		if (UserProfile.instance.GetCurrentRunningSpecialTheme () != string.Empty) {
		}
	}

	public void CalculatePathPoints()
	{
		p0 = transform.localPosition;
		p3 = TargetlevelObj.transform.localPosition;
		if (p3.x > 0) 
		{
			p3 = p3 + left;
		}
		else
		{
			p3 = p3 + right;
		}
		
		Vector2 offset = new Vector2 (p3.x-p0.x,p3.y-p0.y);
		// Control points are offset by a quarter of the x distance and half of the y distance,
		// then nudged 10 units. With p0 at (0,0) and an adjusted p3 at (100,200), p1 is (25,90)
		// and p2 is (75,310).
		p1 = new Vector3(p0.x+offset.x/4,p0.y+offset.y/2 - 10 ,p3.z);
		p2 = new Vector3(p3.x-offset.x/4,p3.y+offset.y/2 +10,p3.z);
	}

	public void TransitObject_worldpos(GameObject TargetObj)
	{
		Debug.LogError("inside TransitObject_worldpos "+TargetObj.name);
		TargetlevelObj = TargetObj;
		iTween.ValueTo(this.gameObject,iTween.Hash("from",0f,"to",1f,"time",delay,"easetype","linear", "onupdate", (System.Action<object>)((newVal) =>
		{	
			if(this.gameObject!=null)
			{
				// The end point is read from the target every update, so the path follows the
				// target even if it moves.
				Vector3 position = Bezier.GetPoint (p0,p1,p2,TargetObj.transform.position,(float)newVal);
				transform.position = position;
			}
		}
		)));
	}

	public void CalculatePathPoints_worldpos(Transform Ref_Object)
	{
		Debug.LogError("inside CalculatePathPoints_worldpos "+Ref_Object.name);
		
		p0 = transform.position;
		p3 = Ref_Object.position;
		
		p1 = p0;
		p2 = p1;
	}

}
