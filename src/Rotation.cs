using UnityEngine;

/// <summary>
/// Adds angle degrees about z every frame, so speed depends on frame rate.
/// </summary>
public class Rotation : MonoBehaviour {

	public float angle=1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.eulerAngles += new Vector3(0,0,angle);
	}
}
