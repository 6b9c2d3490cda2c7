/*
 * Plays the trophy reward popup. On enable it sets the reward text and crown from the status count
 * and lays out power-up icons for the current trophy's reward tier. Half a second later it starts
 * the ray, the crown animation, the particles and the sounds. It relies on children of Crown_pop
 * named crown_parent, crown, crown_back, power and power_1 to power_3, and on Animator triggers
 * named "power_" plus the icon count.
 */
using LannoLin;
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Trophy_Reward : MonoBehaviour {
	public Transform MainContent;
	public Text textRewad;
	public Transform Backparticle;
	public Transform BackRay;
	public Transform Crown_pop;

	public Sprite power_0;
	public Sprite power_1;
	public Sprite power_2;
	public Sprite power_3;
		
	public AudioClip Trophy_appear_1;
	public AudioClip Trophy_Open_And_Power_Display;
	public AudioClip mouth_watering_Crowd_Cheer_Yay;

	int powerCnt;
		
	void OnEnable()
	{
		// Blocks input for two seconds while the popup opens.
		InputController.Instance.DisableInputForDelay(2f);
		int trophyNO = TrophyTournamentManager.Instance.TrophyStatusCount;

		// trophyNO here is the raw status count, not the trophy number: 1–2 gives bronze, 3–4
		// silver, and 5 gold. A count of 0 leaves the text unchanged.
		if (trophyNO == 1 || trophyNO == 2) {
			textRewad.setTextWithID("txt_CR_BonzeReward");
		} else if(trophyNO == 3 || trophyNO == 4) {
			textRewad.setTextWithID("txt_CR_SilverReward");
		}
		else if(trophyNO > 4) {
			textRewad.setTextWithID("txt_CR_GoldReward");
		}

		setTrophy(trophyNO);

		SetPowerContent();

		Invoke("StartAnimation",0.5f);
	}

	void setTrophy(int t_no){
		Transform crown_back = Crown_pop.Find("crown_parent").Find("crown_back");
		Transform crown = Crown_pop.Find("crown_parent").Find("crown");

		// Only the crown child matching the tier stays active. A count of 0 falls into this first
		// branch and shows crown 1.
		if (t_no < 3) {
			for (int i = 1; i < 4; i++) {
				if(i == 1){
					crown.Find ("1").gameObject.SetActive (true);
					crown_back.Find ("1").gameObject.SetActive (true);
				}else{
					crown.Find (i+"").gameObject.SetActive (false);
					crown_back.Find (i+"").gameObject.SetActive (false);
				}
			}
		}else if(t_no>2 && t_no<5){
			for (int i = 1; i < 4; i++) {
				if(i == 2){
					crown.Find ("2").gameObject.SetActive (true);
					crown_back.Find ("2").gameObject.SetActive (true);
				}else{
					crown.Find (i+"").gameObject.SetActive (false);
					crown_back.Find (i+"").gameObject.SetActive (false);
				}
			}
		}else if(t_no>4){
			for (int i = 1; i < 4; i++) {
				if(i == 3){
					crown.Find ("3").gameObject.SetActive (true);
					crown_back.Find ("3").gameObject.SetActive (true);
				}else{
					crown.Find (i+"").gameObject.SetActive (false);
					crown_back.Find (i+"").gameObject.SetActive (false);
				}
			}
		}
	}

	void SetPowerContent(){

		List<List<RewardDetails>> Templist_Rewards = TrophyTournamentManager.Instance.CurrentTournamentDetails.reward;
		int trophyNO = TrophyTournamentManager.Instance.GetCurrentTrophyNO(true);

		// The stored count must be at least 1 for the trophy number to index a tier. Trophy 2, for
		// example, reads reward list 1.
		List<RewardDetails> TempRewardList = Templist_Rewards [trophyNO-1];

		List<int> powerSprite = new List<int> ();

		// Reward types other than these four add no icon, so powerCnt can be smaller than the
		// tier's list.
		foreach (RewardDetails item in TempRewardList) {
			if (item.Id == GameRewardType.Wrap) {
				powerSprite.Add (0);
			}else if(item.Id == GameRewardType.Plus){
				powerSprite.Add (1);
			}else if(item.Id == GameRewardType.MovesPlus){
				powerSprite.Add (2);
			}else if(item.Id == GameRewardType.Rainbow){
				powerSprite.Add (3);
			}
		}

		powerCnt = powerSprite.Count;

		Crown_pop.Find("crown_parent").Find("power").gameObject.SetActive (false);
		Crown_pop.Find("crown_parent").Find ("power_1").gameObject.SetActive (false);
		Crown_pop.Find("crown_parent").Find ("power_2").gameObject.SetActive (false);
		Crown_pop.Find("crown_parent").Find ("power_3").gameObject.SetActive (false);

		// Slots are filled by count. With 1 icon it goes in power_2. With 2, power_1 and power_2
		// are used. With 3, the third icon goes in power. With 4, the first three fill power_1 to
		// power_3 and the fourth goes in power.
		if (powerCnt == 1) {
			SetPowerSprite ("power_2", powerSprite [0]);
		} else if(powerCnt == 2) {
			SetPowerSprite ("power_1", powerSprite [0]);
			SetPowerSprite ("power_2", powerSprite [1]);
		} else if(powerCnt == 3) {
			SetPowerSprite ("power", powerSprite [2]);
			SetPowerSprite ("power_1", powerSprite [0]);
			SetPowerSprite ("power_2", powerSprite [1]);
		} else if(powerCnt == 4) {
			SetPowerSprite ("power", powerSprite [3]);
			SetPowerSprite ("power_1", powerSprite [0]);
			SetPowerSprite ("power_2", powerSprite [1]);
			SetPowerSprite ("power_3", powerSprite [2]);
		}
	}
		
	void StartAnimation(){
		Crown_pop.gameObject.SetActive (true);
		// The ray starts transparent at zero scale, then tweens to 0.65 alpha and 1.5 scale over
		// 0.3 seconds.
		BackRay.transform.GetComponent<Image>().color = new Color (1, 1, 1, 0);
		BackRay.localScale = Vector2.zero;
		BackRay.gameObject.SetActive (true);
		BackRay.transform.GetComponent<Image>().DOFade (0.65f, 0.3f);
		BackRay.DOScale (new Vector2 (1.5f, 1.5f), 0.3f);
		// The trigger name follows the icon count; for example, three icons fire power_3.
		Crown_pop.GetComponent<Animator> ().SetTrigger ("power_"+powerCnt);
		particleOn ();
		StartCoroutine ("TrophyplaySound");
	}
		
	void SetPowerSprite(string power,int id){
		if (id == 0) {
			Crown_pop.Find("crown_parent").Find(power).GetComponent<Image> ().sprite = power_0;
		}else if (id == 1) {
			Crown_pop.Find("crown_parent").Find(power).GetComponent<Image> ().sprite = power_1;
		}else if (id == 2) {
			Crown_pop.Find("crown_parent").Find(power).GetComponent<Image> ().sprite = power_2;
		}else if (id == 3) {
			Crown_pop.Find("crown_parent").Find(power).GetComponent<Image> ().sprite = power_3;
		}
		// Resizes the image to the chosen sprite's own pixel size.
		Crown_pop.Find("crown_parent").Find(power).GetComponent<Image> ().SetNativeSize ();
	}

	void particleOn(){
		Backparticle.gameObject.SetActive (true);
	}

	public void OnOKButtonPressed(){
		// Ignores taps while input is disabled, then disables input again so a double tap closes
		// only once.
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay(2f);
			GameUIController.instance.OnButtonTap (null, true);
			OnClose ();
		}
	}

	/// <summary>
	/// Plays three clips 0.6 seconds apart.
	/// </summary>
	IEnumerator TrophyplaySound(){
		this.transform.audio_playOneShot (Trophy_appear_1);
		yield return new WaitForSeconds (0.6f);
		this.transform.audio_playOneShot (Trophy_Open_And_Power_Display);
		yield return new WaitForSeconds (0.6f);
		this.transform.audio_playOneShot (mouth_watering_Crowd_Cheer_Yay);
	}

	void OnClose() {
		StackManager.Instance.OnBackButtonPressed (true);
	}

	void OnDisable(){
		// Closing the popup hands control back to the episode screen's boost step.
		if (EpisodeScreenManager.instance != null) {
			EpisodeScreenManager.instance.OnCallBoostEnable ();
		}
	}
}
