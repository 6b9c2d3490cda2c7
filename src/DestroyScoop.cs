/*
 * Destroys the GameObject holding this component when destroySelf is called.
 */
using UnityEngine;

public class DestroyScoop : MonoBehaviour {


	public void destroySelf()
	{
		if (this.gameObject != null) 
		{
			Destroy(this.gameObject);
		}
	}
}
