using UnityEngine;

public class rotate_object : MonoBehaviour {

	void Start () 
	{

		// Turns local z to -720, two full turns, every 10 s at constant speed, repeating forever.
		iTween.RotateTo(gameObject,iTween.Hash("islocal",true,"z",-720,"time",10f,"looptype",iTween.LoopType.loop,"easetype",iTween.EaseType.linear));

	}
}
