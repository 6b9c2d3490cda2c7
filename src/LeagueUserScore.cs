/*
 * Shows the player's tournament total score on a Text, refreshing when enabled and on each
 * score-update event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueUserScore : MonoBehaviour
{
    [SerializeField]
    Text txtStar;

    [SerializeField]
    bool isStarTournament = true;

    void OnEnable()
    {
        if (txtStar == null)
        {
            txtStar = GetComponent<Text>();
        }

        // Subscribing and then refreshing at once means the label is current now and after every
        // later update; OnDisable removes the handler.
        TournamentController.OnTournamentScoreUpdate += TournamentController_OnTournamentScoreUpdate;
        TournamentController_OnTournamentScoreUpdate();
    }

    void TournamentController_OnTournamentScoreUpdate()
    {
        txtStar.text = TournamentController.Instance.TournamentTotalScore.ToString();
    }

    void OnDisable()
    {
        TournamentController.OnTournamentScoreUpdate -= TournamentController_OnTournamentScoreUpdate;
    }
}
