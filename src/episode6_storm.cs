/*
 * Cycles particle effects endlessly: each pass enables one random Particle entry, waits three
 * seconds, disables it, then picks again, so an entry may repeat.
 */
using UnityEngine;
using System.Collections;

public class episode6_storm : MonoBehaviour {
	public GameObject[] Particle;
	// Use this for initialization
	void Start () {
		animateParticle();
	}
	public void animateParticle()
	{
		GameObject particle=	Particle[Random.Range(0,Particle.Length)];
		particle.gameObject.SetActive(true);
		StartCoroutine("disableObject",particle);
	}
	IEnumerator disableObject(GameObject particle)
	{
		yield return new WaitForSeconds(3f);
		particle.gameObject.SetActive(false);
		animateParticle();

	}
}
