/*
 * Fades the attached SpriteRenderer's alpha in or out with iTween value tweens. Each update keeps
 * the colour's starting RGB and replaces only the alpha. Durations and delays are multiplied by
 * GamePlay.TimeDecreaseFactor.
 */
using UnityEngine;

public class FadeAlpha : MonoBehaviour {
	public bool deActivateObject = true;

	void OnEnable()
	{
	}

	public void FadeInAlpha(float time, float AlphaValue = 0.7f)
	{
		SpriteRenderer blckBG = GetComponent<SpriteRenderer>();
		if (blckBG != null) {
			// The colour is captured once so every tween step reuses its RGB. The fade-in always
			// starts at alpha 0; for example, AlphaValue 0.7 ramps from 0 to 0.7.
			Color c = blckBG.color;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f,"to", AlphaValue,"time", GamePlay.TimeDecreaseFactor * time,"easetype", "linear", "onupdate", (System.Action<object>)((newVal) => {
				blckBG.color = new Color (c.r,c.g,c.b,(float)newVal);
			}) ));
		}
	}
	/// <summary>
	///Fade out the alpha value of the sprite
	/// </summary>
	public void FadeOutAlpha(float time, float delay, bool Destroytransform)
	{
		SpriteRenderer blckBG = GetComponent<SpriteRenderer>();
		if(blckBG != null)
		{
			Color c = blckBG.color;
			// Unlike the fade-in, this starts from the sprite's current alpha.
			iTween.ValueTo(this.gameObject, iTween.Hash("delay", GamePlay.TimeDecreaseFactor * delay,"from",c.a ,"to", 0f,"time", GamePlay.TimeDecreaseFactor * time,"easetype",  "linear", "onupdate", (System.Action<object>)((newVal) => {
				blckBG.color = new Color (c.r,c.g,c.b,(float)newVal);
			}) ));
		}	
		if (Destroytransform) {
			Destroy (this.gameObject,time + delay);
		} else {
			Invoke ("DeactivateObject",(time + delay + 0.1f) * GamePlay.TimeDecreaseFactor);
		}
	}
	void OnDisable()
	{
		// Leaves the sprite transparent white when disabled.
		GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
	}

	void DeactivateObject()
	{
		if (deActivateObject) {
		}
	}
}
