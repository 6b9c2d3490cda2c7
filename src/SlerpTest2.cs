/*
 * Performs the same one-second curved move as SlerpTest1, but without turning the object. The arc
 * always bulges upward by 2.0 to 2.5 units at its middle, with a sideways drift of up to 0.6.
 */
using UnityEngine;
using System.Collections;

public class SlerpTest2 : MonoBehaviour {

	float oldX;
	float oldY;
	
	Vector3 startPos;
	Vector3 endPos;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 bending = Vector3.down;
	float timeToTravel = 1;
	// Use this for initialization
	void Start () {
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos)
	{
		oldX = transform.position.x;
		oldY = transform.position.y;
		startPos = sPos;
		endPos = ePos;
		StartCoroutine (MoveToPosition());

	}

	// Update is called once per frame
	void Update () {
		
		oldX = transform.position.x;
		oldY = transform.position.y;
		
	}
	
	IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds (0);
		startPosition = startPos;
		// A positive y bending means the path always rises above the straight line; at t 0.25 the
		// added height is bending.y·sin(pi/4), about 0.71 of it.
		bending = new Vector3(Random.Range(-0.6f, 0.6f), Random.Range(2.0f, 2.5f), 0);
		endPosition = endPos;
		float timeStamp = Time.time;
		StartCoroutine (changeBending ());
		while(Time.time < timeStamp + timeToTravel)
		{
			// The straight-line part uses the raw t, the sine uses the clamped t, and the loop
			// exits before t reaches 1.
			Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time-timeStamp)/timeToTravel);
			currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time-timeStamp)/timeToTravel) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time-timeStamp)/timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (0.0001f);
		}
	}
	IEnumerator changeBending()
	{
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (changeBending ());
	}
}
