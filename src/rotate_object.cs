using UnityEngine;

public class rotate_object : MonoBehaviour {

	void Start () 
	{

		// Turns local z by -720, two full turns, every 10 s at constant speed, repeating forever.
		iTween.RotateBy(gameObject,iTween.Hash("space",Space.Self,"z",-2f,"time",10f,"looptype",iTween.LoopType.loop,"easetype",iTween.EaseType.linear));

	}
}
