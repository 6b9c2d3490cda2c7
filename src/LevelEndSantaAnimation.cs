/*
 * Flies a Santa sprite across the play area in three horizontal passes, each one higher than the
 * last, then removes it. Start derives the three start points from the block grid. SetPos1,
 * SetPos2 and SetPos3 are chained through iTween oncomplete callbacks, ending in DestroyObject.
 */
using UnityEngine;
using LannoLin.Controllers;


public class LevelEndSantaAnimation : MonoBehaviour {
	private Vector3 pos1,pos2,pos3;
	public AudioClip santaVoice,santaMove1,santaMove2;
	void OnEnable()
	{
	}
	// Use this for initialization
	void Start () {
		int totalRow = GamePlay.instance.TotalRowCount;
		// All passes sit at depth -6 and start from the y of block 0 in the second-last row; if
		// that y is 1, the starts are (-6, 1), (6, 3.37) and (-6, 4.95).
		pos1 = GamePlay.instance._BlockList [totalRow - 2] [0]._Block.localPosition;
		pos1 = new Vector3 (-6f, pos1.y, -6f);
		pos2 = new Vector3 (6f, pos1.y + 2.37f, -6f);
		pos3 = new Vector3 (-6f, pos2.y + 1.58f, -6f);
		transform.localPosition = pos1;
		particlePos = this.transform.GetChild (0).localPosition;
		SetPos1 ();
	}
	Vector3 particlePos;
	void SetPos1()
	{
		// Each pass moves to the negated start x, crossing to the mirrored point in 0.75 s.
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", pos1.x * -1, "time", 0.75f, "easetype", "linear", "oncomplete", "SetPos2"));
		if (AudioManager.isSoundEnabled) {
			this.GetComponent<AudioSource> ().PlayOneShot (santaVoice);
			this.GetComponent<AudioSource> ().PlayOneShot (santaMove1);
		}
	}

	void SetPos2()
	{
		// The sprite is turned 180 degrees about y for the right-to-left pass, and the particle
		// child's z is set to 0.01 while turned; the next pass restores both.
		this.transform.localEulerAngles = new Vector3 (0, 180, 0);
		this.transform.GetChild (0).localPosition = new Vector3 (particlePos.x, particlePos.y, 0.01f);
		this.transform.localPosition = pos2;
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", pos2.x * -1, "time", 0.75f, "easetype", "linear", "oncomplete", "SetPos3"));
		if (AudioManager.isSoundEnabled) {
			this.GetComponent<AudioSource> ().PlayOneShot (santaMove2);
		}
	}

	void SetPos3()
	{
		this.transform.localEulerAngles = new Vector3 (0, 0, 0);
		this.transform.GetChild (0).localPosition = particlePos;
		this.transform.localPosition = pos3;
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", pos3.x * -1, "time", 0.75f, "easetype", "linear", "oncomplete", "DestroyObject"));
		if (AudioManager.isSoundEnabled) {
			this.GetComponent<AudioSource> ().PlayOneShot (santaVoice);
			this.GetComponent<AudioSource> ().PlayOneShot (santaMove1);
		}
	}


	void DestroyObject()
	{
		// The sprite hides at once and the snow child is destroyed now, while the object itself
		// lingers 2 s before it is destroyed.
		this.gameObject.GetComponent<SpriteRenderer> ().enabled = false;
		Destroy (this.transform.Find ("santa snow").gameObject);
		Destroy (this.gameObject, 2);
	}
}
