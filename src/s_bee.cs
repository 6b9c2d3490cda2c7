/*
 * Moves the bee through four waypoints and back to its start position while it bobs vertically. It
 * plays its AudioSource clip half a second before each leg. OnEnable clears any running tweens,
 * starts the bob and then queues the flight. The last tween's oncomplete calls StartBeeAnimation
 * again, so the cycle repeats.
 */
using UnityEngine;

public class s_bee : MonoBehaviour {

	public Transform[] points;
	public Vector3 startPosition;

	void OnEnable()
	{
		// Stopping the old tweens and resetting the position means a re-enabled bee starts from
		// startPosition and does not stack a second bob.
		if(transform.GetComponent<iTween>() != null)
		{
			iTween.Stop(gameObject);
			transform.localPosition = startPosition;
		}
		iTween.MoveBy(gameObject, iTween.Hash("islocal",true,"y", 0.2f,"time",1.5f,"loopType",iTween.LoopType.pingPong,"easeType",iTween.EaseType.linear));

		StartBeeAnimation();
	}

	void StartBeeAnimation()
	{
		// All legs are queued at once, and their delays of 3, 5, 7, 9 and 11 seconds put them in
		// order. Each leg moves at a speed of 10, and points needs at least four entries.
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"delay",3f,"x", points[0].localPosition.x,"y", points[0].localPosition.y,"speed",10f,"easeType",iTween.EaseType.easeOutSine));
		// Each sound is scheduled 0.5 seconds before the leg it goes with.
		Invoke("PlayAudio",2.5f);
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"delay",5f,"x", points[1].localPosition.x,"y", points[1].localPosition.y,"speed",10f,"easeType",iTween.EaseType.easeOutSine));
		Invoke("PlayAudio",4.5f);
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"delay",7f,"x", points[2].localPosition.x,"y", points[2].localPosition.y,"speed",10f,"easeType",iTween.EaseType.easeOutSine));
		Invoke("PlayAudio",6.5f);
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"delay",9f,"x", points[3].localPosition.x,"y", points[3].localPosition.y,"speed",10f,"easeType",iTween.EaseType.easeOutSine));
		Invoke("PlayAudio",8.5f);
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"delay",11f,"x", startPosition.x,"y", startPosition.y,"time",0.2f,"easeType",iTween.EaseType.easeOutSine,"oncompletetarget", gameObject,"oncomplete","StartBeeAnimation"));
		Invoke("PlayAudio",10.5f);
	}

	void PlayAudio()
	{
		// Sound plays only when the global setting allows it.
		if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
			GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
		}
	}
}
