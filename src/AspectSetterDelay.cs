/*
 * Applies the same aspect-ratio rescaling of local scale and position as AspectSetter. Its Start
 * runs as a coroutine that waits 0.005 seconds before reading the screen and the transform.
 */
using UnityEngine;
using System.Collections;

public class AspectSetterDelay : MonoBehaviour {

#region Initial Methods
	IEnumerator  Start () {
        // WaitForSeconds resumes no earlier than a later frame, so changes that other Start
        // methods make to this transform are already in place when the factors below multiply
        // them.
        yield return new WaitForSeconds(0.005f);
		//Calculate the aspect ratio
		float CurrentCameraAspect = 0;
		if(Screen.height > Screen.width)
		{
			CurrentCameraAspect = (float)Screen.height/(float)Screen.width;
		}
		else
		{
			CurrentCameraAspect = (float)Screen.width/(float)Screen.height;
		}

		// Same formula: at a ratio of 2.0, Y scales by (5 + 1.75) / 5 = 1.35 and X by 1.0138.
		if(CurrentCameraAspect>=1.5f)
		{
			
			float ScaleValueY = (5f + ((0.35f * (CurrentCameraAspect - 1.5f)) / (0.1f)))/5f;
			float ScaleValueX = (1f + ((0.00276f * (CurrentCameraAspect - 1.5f)) / (0.1f)))/1f;
			
			transform.localScale = new Vector3(transform.localScale.x * ScaleValueX, transform.localScale.y * ScaleValueY, transform.localScale.z);
			transform.localPosition = new Vector3(transform.localPosition.x * ScaleValueX, transform.localPosition.y * ScaleValueY, transform.localPosition.z);
		}
		else
		{
			float ScaleValueX = 1.5f / CurrentCameraAspect;

			transform.localScale = new Vector3(transform.localScale.x * ScaleValueX, transform.localScale.y, transform.localScale.z);
			transform.localPosition = new Vector3(transform.localPosition.x * ScaleValueX, transform.localPosition.y, transform.localPosition.z);
		}
	}
#endregion

}
