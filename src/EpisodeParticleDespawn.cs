/*
 * Hides, destroys or reparents its GameObject Duration seconds after each enable, and a Duration
 * of 0 turns the timer off. The Activeoff flag stops the disable path from running twice when
 * SetActive(false) itself triggers OnDisable.
 */
using UnityEngine;

public class EpisodeParticleDespawn : MonoBehaviour {
	public float Duration = 3f;
	public bool doDestroyObject;
	public bool SetParentAfterCompletion;
	public Transform parent;
	public bool DiactivateOnDisable;
	public bool setparentOnDisable;
	bool Activeoff =false;

	void OnEnable()
	{
		Activeoff = false;
		if(Duration != 0) 
		{
			CancelInvoke("DisableThisObject");
			Invoke ("DisableThisObject", Duration);
		}
	}
	void OnDisable()
	{
		DisableAndSetParent ();
	}
	void DisableThisObject()
	{
		if(doDestroyObject)
		{
			Destroy(gameObject);
		}
		else if(SetParentAfterCompletion)
		{
			if(parent!=null)
				transform.SetParent(parent);
		}
		else
			DisableAndSetParent();
	}

	void DisableAndSetParent()
	{
		if(!Activeoff)
		{
			Activeoff = true;
			// Reparents only when both flags are set and a parent is assigned.
			if( DiactivateOnDisable && setparentOnDisable && parent!=null){
				transform.SetParent(parent);
			}
			gameObject.SetActive(false);
		}
	}
}
