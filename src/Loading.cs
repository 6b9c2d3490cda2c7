/*
 * Shows or hides a loading overlay through its CanvasGroup. Showing sets alpha to 1 at once, and
 * hiding starts a coroutine that fades the overlay and then deactivates it.
 */
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour 
{

	public CanvasGroup thisCanvasGroup;
	
	public void FadeInLoadScreen()
	{
		thisCanvasGroup.alpha = 1.0f;
	}

	public void FadeOutLoadScreen()
	{
		StartCoroutine("FadingOutLoadingScreen");
	}

	private IEnumerator FadingInLoadingScreen() {
		for (float opacity = 0.0f; opacity <= 1.0f; opacity += 0.025f) {
			thisCanvasGroup.alpha = opacity;
			yield return 0;
		}
		
	}

	private IEnumerator FadingOutLoadingScreen()
	{
		// A step of 0.055 per frame gives about 19 frames from 1 down to 0.
		for (float opacity = 1.0f; opacity >= 0.0f; opacity -= 0.055f) 
		{
			thisCanvasGroup.alpha = opacity;
			yield return 0;
		}
		gameObject.SetActive(false);
	}
}
