/*
 * Moves an object from one point to another in one second along a purely vertical arc, then snaps
 * it to the target. startAnimation stores the endpoints and starts MoveToPosition, while Update
 * only records the last position.
 */
using UnityEngine;
using System.Collections;

public class SlerpTestSpider : MonoBehaviour {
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
		// Only y bends, by 1.5 to 2.6 at the middle, so the path is a hop straight above the line
		// between the points.
		bending = new Vector3(0, Random.Range(1.5f, 2.6f), 0);
		endPosition = endPos;
		float timeStamp = Time.time;
		StartCoroutine (changeBending ());
		while(Time.time < timeStamp + timeToTravel)
		{
			Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time-timeStamp)/timeToTravel);
			currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time-timeStamp)/timeToTravel) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time-timeStamp)/timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (0.0001f);
		}

		// The loop usually stops short of t 1, so the final x and y are set to the target exactly;
		// z stays the object's current z, not endPosition's.
		transform.position = new Vector3 (endPosition.x, endPosition.y, transform.position.z);
	}
	IEnumerator changeBending()
	{
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (changeBending ());
	}
}
