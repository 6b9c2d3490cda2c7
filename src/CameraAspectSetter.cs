/*
 * One frame after start, sets the attached camera's orthographic size from the screen ratio, long
 * side over short side; below 1.5 the size stays unchanged.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Camera))]
public class CameraAspectSetter : MonoBehaviour
{
	
		// Use this for initialization
		IEnumerator Start ()
		{
				yield return 0;
				if (GetComponent<Camera> ().name.Equals ("Camera-Gameplay")) {
						Constants.hasSetOrthosizeFor9x9 = false;
				}
				//Calculate the aspect ratio
				float CurrentCameraAspect = 0;
				if (Screen.height > Screen.width) {
						CurrentCameraAspect = (float)Screen.height / (float)Screen.width;
				} else {
						CurrentCameraAspect = (float)Screen.width / (float)Screen.height;
				}
			
				// At a ratio of 2.0 the size becomes 5 + 0.5 * 0.35 / 0.1 = 6.75.
				if (CurrentCameraAspect >= 1.5f) {
						float temp = CurrentCameraAspect - 1.5f;
						float temp1 = (temp * 0.35f) / 0.1f;
						GetComponent<Camera> ().orthographicSize = 5 + temp1;
				}
		}
}
