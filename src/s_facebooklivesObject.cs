/*
 * Hides a friend row's background and its three named children while this object is off camera,
 * and shows them again when it comes back into view.
 */
using UnityEngine;
using UnityEngine.UI;

public class s_facebooklivesObject : MonoBehaviour {

	private Transform thisObject;

	void OnEnable()
	{
		// Under a parent named Facebook-Friend nothing is cached, so the visibility callbacks
		// change nothing.
		if(!transform.parent.name.Equals("Facebook-Friend"))
		{
			thisObject = transform.parent;
		}
	}

	void Start () {	
	}

	/// <summary>
	/// Unity calls this only for objects with a Renderer.
	/// </summary>
	void OnBecameVisible()
	{
		if(thisObject != null)
		{
			thisObject.GetComponent<Image>().enabled = true;
			thisObject.Find ("Text-name").gameObject.SetActive (true);
			thisObject.Find ("Friend-image").gameObject.SetActive (true);
			thisObject.Find ("Toggle-select").gameObject.SetActive (true);
		}
	}
	
	void OnBecameInvisible()
	{
		if(thisObject != null)
		{
			thisObject.GetComponent<Image>().enabled = false;
			thisObject.Find ("Text-name").gameObject.SetActive (false);
			thisObject.Find ("Friend-image").gameObject.SetActive (false);
			thisObject.Find ("Toggle-select").gameObject.SetActive (false);
		}
	}
}
