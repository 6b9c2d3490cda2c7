/*
 * On start, multiplies this object's local scale and local position by factors derived from the
 * screen aspect ratio, taken as long side over short side so portrait and landscape give the same
 * value. The factors multiply whatever values are already set rather than replacing them.
 */
using UnityEngine;

public class AspectSetter : MonoBehaviour {

#region Initial Methods
	void  Start () {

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

		// At 16:9 the ratio is about 1.778, so Y scales by (5 + 0.35 * 2.78) / 5 ≈ 1.194 and X by
		// 1 + 0.0276 * 2.78 ≈ 1.0077.
		if(CurrentCameraAspect>=1.5f)
		{
			
			float ScaleValueY = (5f + ((0.35f * (CurrentCameraAspect - 1.5f)) / (0.1f)))/5f;
			float ScaleValueX = (1f + ((0.00276f * (CurrentCameraAspect - 1.5f)) / (0.1f)))/1f;
			
			transform.localScale = new Vector3(transform.localScale.x * ScaleValueX, transform.localScale.y * ScaleValueY, transform.localScale.z);
			transform.localPosition = new Vector3(transform.localPosition.x * ScaleValueX, transform.localPosition.y * ScaleValueY, transform.localPosition.z);
		}
		else
		{
			// Below 1.5 only X changes, so a 4:3 screen (1.333) stretches X by 1.5 / 1.333 =
			// 1.125.
			float ScaleValueX = 1.5f / CurrentCameraAspect;

			transform.localScale = new Vector3(transform.localScale.x * ScaleValueX, transform.localScale.y, transform.localScale.z);
			transform.localPosition = new Vector3(transform.localPosition.x * ScaleValueX, transform.localPosition.y, transform.localPosition.z);
		}
	}
#endregion

}
