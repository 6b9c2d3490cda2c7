/*
 * Loops a fade on a glass sprite. Start switches the material to the given shader, makes the
 * sprite transparent and plays the child bird highlights after a random 1 to 4 second delay.
 * FadeIn and FadeOut then restart each other with no end.
 */
using UnityEngine;
using System.Collections;

public class s_GlassFadeAnimation : MonoBehaviour {

	public Shader additiveVertex;
	tk2dSprite glassObjectSprite;

	void Start()
	{
		GetComponent<Renderer>().material.shader = additiveVertex;
		glassObjectSprite = GetComponent<tk2dSprite>();
		StartCoroutine("FadeIn");

		transform.Find("bird highlights").GetComponent<ParticleSystem>().startDelay = Random.Range(1, 5);
		transform.Find("bird highlights").GetComponent<ParticleSystem>().Play();

		glassObjectSprite.color = new Color(1, 1, 1, 0);
	}

	public float delay = 0;

	IEnumerator FadeIn()
	{
		yield return new WaitForSeconds(delay);
		float t = 0;

		// Alpha rises by 0.05 every 0.05 seconds to about 0.5 and holds for 3 seconds; FadeOut
		// lowers it by 0.05 every 0.1 seconds to about zero.
		while (t < 0.5f) {
			t += 0.05f;
			glassObjectSprite.color = new Color(1, 1, 1, t);
			yield return new WaitForSeconds(0.05f);
		}

		yield return new WaitForSeconds(3);

		StartCoroutine("FadeOut");
	}

	IEnumerator FadeOut()
	{
		float t = 0.5f;
		
		while (t > 0) {
			t -= 0.05f;
			glassObjectSprite.color = new Color(1, 1, 1, t);
			yield return new WaitForSeconds(0.1f);
		}
		
		StartCoroutine("FadeIn");
	}
}
