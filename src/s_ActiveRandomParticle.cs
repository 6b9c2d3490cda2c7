/*
 * When enabled, hides every particle object, then after 0.7 seconds shows two distinct ones chosen
 * at random from the first three.
 */
using UnityEngine;
using System.Collections.Generic;

public class s_ActiveRandomParticle : MonoBehaviour
{
	public GameObject[] ParticleObject;
	int RandomNumber;
	List<int> flower;

	void OnEnable()
	{
		for (int i = 0; i < ParticleObject.Length; i++)
			ParticleObject[i].gameObject.SetActive(false);
		Invoke ("ActiveParticle", 0.7f);
	}
	void ActiveParticle()
	{
		flower = new List<int> { 0, 1, 2 };
		RandomNumber = UnityEngine.Random.Range(0, flower.Count);
		ParticleObject[flower[RandomNumber]].gameObject.SetActive(true);
		// Removing the first pick makes the second draw a different index, so ParticleObject needs
		// at least three entries.
		flower.RemoveAt(RandomNumber);
		RandomNumber = UnityEngine.Random.Range(0, flower.Count);
		ParticleObject[flower[RandomNumber]].gameObject.SetActive(true);
	}
}
