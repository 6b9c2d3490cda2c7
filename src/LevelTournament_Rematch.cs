/*
 * Fills the tournament rematch popup with the current tournament's rewards and closes it when the
 * repeat timer runs out. Start reads the rewards from LevelTournamentManager, scales the container
 * for long lists, then turns on the PowerContainer children whose names match the reward ids, in
 * reward order. It moves InfiniteLife to the end and hides the "Image-plus" marker on the last
 * active child. Closing goes through StackManager, either from the close button or once from
 * Update when under one second remains.
 */
using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_Rematch : MonoBehaviour
{

    public Text Title_txt;
    public Transform rewardsContainer;
    public List<GameObject> PowerContainer = new List<GameObject>();
    private TournamentTypes CurrentActiveType;
    bool isclose;
    List<RewardDetails> rewards = new List<RewardDetails>();

    private void Start()
    {
        if (LevelTournamentManager.Instance.CurrentTournamentDetails != null)
        {
            rewards = LevelTournamentManager.Instance.CurrentTournamentDetails.rewards;
            CurrentActiveType = LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType;

            // For example 7 rewards scale the container to 0.7, 5 or 6 to 0.78, and 4 or fewer
            // keep the existing scale.
            if (rewards.Count > 6)
                rewardsContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            else if (rewards.Count > 4)
                rewardsContainer.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);

            for (int i = 0; i < rewards.Count; i++)
            {
                // Rewards are matched to children by GameObject name equal to the reward Id text;
                // a reward with no matching child is skipped.
                int index = PowerContainer.FindIndex(f => f.name == rewards[i].Id.ToString());

                if (index > -1)
                {
                    PowerContainer[index].SetActive(true);

                    // The InfiniteLife child shows no amount text.
                    if (PowerContainer[index].name != "InfiniteLife")
                    {
                        PowerContainer[index].transform.Find("Image/Text").gameObject.SetActive(true);

                        PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = $"{rewards[i].Value}";
                    }

                    // Moving each match to the end in turn leaves the active children in the same
                    // order as the reward list.
                    PowerContainer[index].transform.SetAsLastSibling();
                }
            }
        }

        List<GameObject> lst_temp = new List<GameObject>();

        if (rewardsContainer.Find("InfiniteLife") != null)
        {
            if (rewardsContainer.Find("InfiniteLife").gameObject.activeSelf)
            {
                rewardsContainer.Find("InfiniteLife").SetAsLastSibling();
            }
        }

        // Active children are collected in hierarchy order, so the last one collected is the
        // reward shown last, whose plus marker is hidden.
        foreach (Transform trans in rewardsContainer.transform)
        {
            if (trans.gameObject.activeSelf)
            {
                lst_temp.Add(trans.gameObject);
            }
        }

        if (lst_temp.Count > 0 && lst_temp[lst_temp.Count - 1] != null)
        {
            GameObject lastReward = lst_temp[lst_temp.Count - 1];
            if (lastReward != null)
            {
                if (lastReward.transform.Find("Image-plus") != null)
                {
                    lastReward.transform.Find("Image-plus").gameObject.SetActive(false);
                }
            }
        }
    }


    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            // A one second input lock guards against a second tap while the popup is closing.
            InputController.Instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            OnClose();
        }
    }

    void Update()
    {
        // isclose makes the automatic close run only once, even though Update keeps running until
        // the popup is removed.
        if (LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat < 1.0f && isclose == false)
        {
            isclose = true;
            InputController.Instance.DisableInputForDelay(0.5f);
            OnClose();
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
    }
}
