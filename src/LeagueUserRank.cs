/*
 * Shows the player's tournament rank as "#" plus TournamentController.Instance.UserRank on a Text,
 * refreshing when enabled and on each rank-update event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueUserRank : MonoBehaviour
{
    [SerializeField]
    Text txtRank;

    [SerializeField]
    bool isStarTournament = true;

    void OnEnable()
    {
        if (txtRank == null)
        {
            txtRank = GetComponent<Text>();
        }

        // Subscribing and then refreshing at once means the label is current now and after every
        // later update; OnDisable removes the handler.
        TournamentController.OnTournamentRankUpdate += TournamentController_OnTournamentRankUpdate;
        TournamentController_OnTournamentRankUpdate();
    }

    public void TournamentController_OnTournamentRankUpdate()
    {
        txtRank.text = "#" + TournamentController.Instance.UserRank;
    }

    void OnDisable()
    {
        TournamentController.OnTournamentRankUpdate -= TournamentController_OnTournamentRankUpdate;
    }
}
