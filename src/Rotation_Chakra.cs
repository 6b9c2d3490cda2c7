using UnityEngine;

public class Rotation_Chakra : MonoBehaviour {

	public float angle=1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Angle drifts down 0.04 per frame until it passes -6, speeding the spin.
		if(angle>-6)
		{
			angle-=0.04f;
		}
		transform.eulerAngles += new Vector3(0,0,angle);
	}
}
