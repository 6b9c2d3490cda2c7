/*
 * Moves a bird object back and forth along the BezierSpline on its parent, turning it to face its
 * travel in the XY plane. Start waits five seconds, then picks a tween by the parent's name: an
 * iTween value tween from 0 to 1 whose updates call OnProgress with the spline parameter. Each
 * tween names a Reverse method as its completion callback. That method pauses four seconds, flips
 * its own 0/1 end marker and starts a 15-second tween toward the other end, naming itself again,
 * so the flight repeats.
 */
using UnityEngine;
using System.Collections;

public class BirdFlock : MonoBehaviour
{

	private BezierSpline spline;
	private Vector3 DestinationPoint;
	/// <summary>
	/// Spline end (0 or 1) where the Eagle chain starts its next pass. ReverseBird1 and
	/// ReverseBird2 keep their own markers in index_from1 and index_from2, so each chain flips only
	/// its own value.
	/// </summary>
	private int index_from;
	private int index_from1;
	private int index_from2;
	private Transform LevelObject;
	private bool isStartCalled;
	
	private void Start()
	{
		LevelObject = transform.parent;
		// The parent must carry a BezierSpline, since every later step reads it.
		spline = LevelObject.GetComponent<BezierSpline>();
		isStartCalled = true ;
		StartCoroutine("StartCalled");
	}
	IEnumerator StartCalled()
	{
		yield return new WaitForSeconds(5.0f);
		// index_from is still 0 here, so the bird starts at the spline's first end.
		transform.position = spline.GetPoint(index_from);
		// A parent name matching none of these branches starts no tween, leaving the bird parked
		// at that point.
		if (LevelObject.name == "Birds2" || LevelObject.name == "Birds4")
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 8,
			"easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseBird1"));
			
		}
		else if (LevelObject.name == "Birds1" || LevelObject.name == "Birds3" || LevelObject.name == "Birds5")
		{
			// The delay of 8 s holds these flocks back by one full 8-second pass of the other
			// flocks.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 8, "delay",8,
			"easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseBird2"));
		}
		else if(LevelObject.name == "Eagle")
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 15,
		    "easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseEagle"));
		}
				else if(LevelObject.name == "Eagle_2")
		{
			// Starts 7.5 s late, half of the 15 s flight, so it runs offset from the undelayed
			// Eagle tween.
			iTween.ValueTo(this.gameObject, iTween.Hash("delay",7.5f, "from", 0f, "to", 1f, "time", 15,
		    "easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseEagle"));
		}
		else if(LevelObject.name == "seagal")
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 15,
		    "easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseEagle"));
		}
				else if(LevelObject.name == "seagal2")
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("delay",7.5f, "from", 0f, "to", 1f, "time", 15,
		    "easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseEagle"));
		}
	}

	IEnumerator ReverseEagle()
	{
		yield return new WaitForSeconds(4.0f);
		// The first call flips 0 to 1. The bird is already at GetPoint(1) after the forward tween,
		// so the snap below only corrects leftover drift and the next tween runs from 1 back to 0.
		if (index_from == 0)
		{
			index_from = 1;
		}
		else
		{
			index_from = 0;
		}
		transform.position = spline.GetPoint(index_from);
		if (index_from == 0)
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 15,
		    "easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseEagle"));
		}
		else
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 15,
			"easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseEagle"));
		}
	}

	IEnumerator ReverseBird1()
	{
		yield return new WaitForSeconds(4.0f);
		if (index_from1 == 0)
		{
			index_from1 = 1;
		}
		else
		{
			index_from1 = 0;
		}
		transform.position = spline.GetPoint(index_from1);

		if (index_from1 == 0)
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 15,
		    "easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseBird1"));
		}
		else
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 15,
			"easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseBird1"));
		}
	}

	IEnumerator ReverseBird2()
	{
		yield return new WaitForSeconds(4.0f);
		if (index_from2 == 0)
		{
			index_from2 = 1;
		}
		else
		{
			index_from2 = 0;
		}
		transform.position = spline.GetPoint(index_from2);
		if (index_from2 == 0)
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 15,
		    "easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseBird2"));
		}
		else
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 15,
			"easeType", iTween.EaseType.linear,
		    "onupdate", "OnProgress",
            "onupdatetarget", gameObject,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ReverseBird2"));
		}
	}
	void OnProgress(float progress)
	{
		Vector3 eventPoint = spline.GetPoint(progress);
		// The heading points from the new spline point back to the current position, with z
		// dropped. Example: moving from (0,0) to (1,0) gives heading (-1,0). Atan2 then gives 180
		// degrees, so the z rotation becomes 270.
		Vector3 heading = new Vector3(this.transform.position.x, this.transform.position.y, 0.0f) - new Vector3(eventPoint.x, eventPoint.y, 0.0f);
		float desiredAngel = ((Mathf.Atan2(heading.y, heading.x)) * Mathf.Rad2Deg);
		this.transform.eulerAngles = new Vector3(0, 0, 90.0f + desiredAngel);
		// The position is moved only after the angle is set, because the heading needs the
		// previous position.
		transform.position = eventPoint;		
	}
}
