/*
 * Fires the Animator's StartAnim trigger one second after start, then every two seconds.
 */
using UnityEngine;

public class SantaThumbAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {	
		InvokeRepeating("thumbAnim" , 1f , 2f);
	}

	void thumbAnim()
	{
		GetComponent<Animator>().SetTrigger("StartAnim");
	}
}
