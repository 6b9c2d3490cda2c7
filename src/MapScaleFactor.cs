/*
 * In portrait, the map is sized by the screen's height-to-width ratio. A ratio below 1.5 keeps
 * scale 1 and height 980; otherwise, for example 1920/1080 ≈ 1.78, the scale becomes 0.9 and the
 * height 1100. Landscape leaves it untouched.
 */
using UnityEngine;

public class MapScaleFactor : MonoBehaviour {

	void Start () {

		if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown ) {
			float devdiv = (float) Screen.height / (float)Screen.width;
			
			if (devdiv < 1.5) {
				transform.localScale = Vector3.one;
				transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 980);
			} else {
				transform.localScale = new Vector3 (0.9f, 0.9f, 1);
				transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 1100);
			}
		}
	}

}
