/*
 * Resizes a UI background RectTransform for the current aspect ratio and orientation, both read
 * from OrientationDetector.instance. The resize runs 0.01 seconds after Start and again 0.01
 * seconds after each orientation-change event; the handler is subscribed only while the component
 * is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class BackgroundScale : MonoBehaviour
{
		private RectTransform thisRect = null;
		private void Awake ()
		{
				thisRect = GetComponent<RectTransform> ();
		}

		// Use this for initialization
		private void Start ()
		{
				// Invoke finds the method by its name string, so renaming UpdateResolution means
				// changing both calls.
				Invoke ("UpdateResolution", 0.01f);
		}

		private void OnEnable ()
		{
				OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		}

		private void OnDisable ()
		{
				OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
		}

		private void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
		{		
				Invoke ("UpdateResolution", 0.01f);
		}

		private void UpdateResolution ()
		{
		
				// Above 1.9 the size follows the ratio: at 2.0 the factor is 2.0 / 1.775 ≈ 1.127,
				// so portrait gets about 1280 by 1280 with a bottom-centre pivot.
				if (OrientationDetector.instance.ScreenAspectRatio > 1.9f) {
						float iPadScaleFactor = (OrientationDetector.instance.ScreenAspectRatio / 1.775f);
						if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
								thisRect.sizeDelta = new Vector2 (1136f * iPadScaleFactor, 1136f * iPadScaleFactor);
								thisRect.anchoredPosition = Vector2.zero;
								thisRect.pivot = new Vector2 (0.5f, 0f);
						} else {
								thisRect.sizeDelta = new Vector2 (1700, 900);

						}

				} else {

						// On narrower screens, portrait keeps the rect's current size and
						// position.
						if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
								return;
						}
		
		
						thisRect.sizeDelta = new Vector2 (1486, 900);
						thisRect.anchoredPosition = new Vector2 (0, 425f);
				}
		}
}
