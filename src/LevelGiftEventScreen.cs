/*
 * Popup that shows the contents of one gift and pays it out. Start looks up the gift by levelNo,
 * or by the controller's pending reward level when levelNo is empty. It then shows the box for the
 * gift's type and reveals each reward item, or closes at once when no gift is found. Pressing OK
 * claims the gift through ClaimLevelGift and closes the popup. While enabled, the popup also
 * closes when the event timer stops.
 */
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class LevelGiftEventScreen : MonoBehaviour 
{
	public GameObject Giftbox_1;
	public GameObject Giftbox_2;
	public GameObject Giftbox_3;
	public string levelNo;

	[SerializeField] private GameObject PowerContent;
	public List<GameObject> PowerContainer = new List<GameObject>();

	private void OnEnable()
	{
		LevelGiftEventController.OnLevelGiftTimerStopped += HandleOnLevelGiftTimerStopped;
	}

	private void HandleOnLevelGiftTimerStopped ()
	{
		OnClose();
	}

	private void OnDisable()
	{
		LevelGiftEventController.OnLevelGiftTimerStopped -= HandleOnLevelGiftTimerStopped;
	}

	private void Start()
	{
		Singleton<DataBaseManager>.Instance.UpdateGiftButtonClick(PlayerPrefs.GetString("GiftEventId","0"));
		LevelGiftEventRewards rewardsDataObj = Singleton<LevelGiftEventController>.Instance.GetCompletedLevelRewardDetails(levelNo);
		if(rewardsDataObj != null)
		{
			switch(rewardsDataObj.GiftType)
			{
			case LevelGiftEventController.GiftboxType.Wood:
				Giftbox_1.SetActive(true);
				break;
			case LevelGiftEventController.GiftboxType.Silver:
				Giftbox_2.SetActive(true);
				break;
			case LevelGiftEventController.GiftboxType.Gold:
				Giftbox_3.SetActive(true);
				PowerContent.transform.localScale = new Vector3(0.8f,0.8f,0.8f); // for gold make scale 0.8
				break;
			}
			foreach(RewardDetails rewardsData in rewardsDataObj.Rewards)
			{
				// Items are matched by a GameObject name equal to the reward type's name, and
				// rewards without such an item are not shown. Infinite life adds " hr" after its
				// value.
				int index = PowerContainer.FindIndex(f=>f.name == rewardsData.Id.ToString());
				if(index > -1)
				{
					PowerContainer[index].SetActive(true);
					if(PowerContainer[index].name == "InfiniteLife")
					{
						PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value+" hr";
					}
					else
					{
						PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value.ToString();
					}
				}
			}
		}
		else
		{
			OnClose();
		}
	}

	public void OnOkPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap((Button)null,true);
			Singleton<LevelGiftEventController>.Instance.ClaimLevelGift();
			OnClose();
		}
	}

	private void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}
}
