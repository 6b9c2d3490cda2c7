/*
 * Shows the moves won on the wheel. The amount arrives in this GameObject's tag, is shown as
 * "+amount" and is added to GamePlayUI's move counter. SetRewardAnim leaves a copy of the reward
 * label named AddMoves on the particle sorting layer, carrying the same tag.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


#pragma warning disable 0168 // variable declared but not used.


public class Spin_Reward : MonoBehaviour  {

	#region public variables

	#endregion

	#region private variables
	public Text RewardMovesText;
	public AudioClip SpinReward;
	Transform Reward;
	private bool isClickOnPlayOn;
	#endregion

	#region Monobehaviour functions

	private void OnEnable () {		
		transform.audio_playOneShot(SpinReward);
		// SpinScreen writes the tag after SpawnUIScreen returns, so the tag is read 0.05 s later
		// rather than here.
		Invoke("SetMovesCount", 0.05f);
	}

	void SetMovesCount()
	{
		RewardMovesText.text="+"+ transform.gameObject.tag;
		if(GamePlayUI.instance != null)
		{
			GamePlayUI.instance.moveCount = GamePlayUI.instance.moveCount + transform.gameObject.tag.TryParseInt(0);
			GamePlayUI.instance.MovePanel.transform.Find("txt_moves").GetComponent<Text>().text = GamePlayUI.instance.moveCount.ToString();
		}

	}

	#endregion

	#region public functions
	public void OnPlayOnClick()
	{

		if(InputController.canInput){
			InputController.Instance.DisableInput();
			GameUIController.instance.OnButtonTap(null);
			isClickOnPlayOn=true;
			SetRewardAnim();

			// Two screens are popped, this one is pushed back and the second one is despawned
			// through its WindowTransition. OnClose then pops this screen 0.3 s later.
			StackManager.Instance.PopScreeen();
			GameObject uiScreen = StackManager.Instance.PopScreeen();
			StackManager.Instance.PushScreen(gameObject);
			uiScreen.transform.GetComponent<WindowTransition>().OnWindowDespawn();
			Invoke("OnClose", .3f);
		}
	}


	void OnClose()
	{
	StackManager.Instance.OnBackButtonPressed(true);
	}

	void SetRewardAnim()
	{

		Reward= Instantiate(RewardMovesText.transform.parent);
		Reward.SetParent(transform.parent);
		Reward.localScale=Vector3.one;
		Reward.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0,50,-3);
		Reward.gameObject.AddComponent<Canvas>();
		Reward.gameObject.GetComponent<Canvas>().overrideSorting=true;
		Reward.gameObject.GetComponent<Canvas>().sortingLayerName="particle";
		Reward.gameObject.GetComponent<Canvas>().sortingOrder=4;
		Reward.gameObject.name ="AddMoves";
		Reward.gameObject.tag =transform.gameObject.tag;
	}
	/// <summary>
	/// Leaving any other way during gameplay still spawns the reward copy and blocks input for 1 s.
	/// </summary>
	private void OnDisable() {
		if(GamePlay.instance!=null){
			if(isClickOnPlayOn)
			{
			}
			else{
				SetRewardAnim();
				InputController.Instance.DisableInputForDelay(1f);
			}
		}else{
			// Reward is only assigned by SetRewardAnim, which may not have run.
			if(Reward != null)
				Destroy(Reward.gameObject);
		}
	}
	#endregion

	#region private and protected functions

	#endregion
}
