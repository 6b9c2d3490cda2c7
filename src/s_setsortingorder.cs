/*
 * Raises the TextMesh renderer's sortingOrder to 1 at start.
 */
using UnityEngine;

public class s_setsortingorder : MonoBehaviour {

	void Start () 
	{
		transform.GetComponent<TextMesh>().GetComponent<Renderer>().sortingOrder=1;
	}	
}
