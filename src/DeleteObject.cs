/*
 * Destroys this GameObject once Delay seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DeleteObject : MonoBehaviour
{
	public float Delay;
	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds (Delay);
		Destroy (gameObject);
	}
}
