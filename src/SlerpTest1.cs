/*
 * Moves an object along a curved path between two points in one second and turns it to face its
 * direction of travel. startAnimation records the start point and targets and starts
 * MoveToPosition. Update compares each frame's position with the previous one to set the z
 * rotation.
 */
using UnityEngine;
using System.Collections;

public class SlerpTest1 : MonoBehaviour {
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

		// Gives the atan2 of this frame's movement in degrees; the -180 and +180 cancel, so moving
		// straight right gives 0 and straight up gives 90.
		float angle = Mathf.Atan2(transform.position.y - oldY, transform.position.x - oldX) * 57.2957795f - 180f;
		transform.rotation = Quaternion.Euler(new Vector3(
			0f,
			0f,
			angle + 180));
		
		oldX = transform.position.x;
		oldY = transform.position.y;
		
	}

	IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds (0);
		startPosition = startPos;
		// The path bulges by bending scaled by sin(pi·t), which is zero at both ends and full at t
		// 0.5, so a bending of (2, -1) shifts the midpoint by 2 in x and -1 in y.
		bending = new Vector3(Random.Range(-2.6f, 2.6f), Random.Range(-2.6f, 2.6f), 0);
		endPosition = endPos;
		float timeStamp = Time.time;
		StartCoroutine (changeBending ());
		// The loop ends once a second has passed, with no final placement at endPosition.
		while(Time.time < timeStamp + timeToTravel)
		{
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
