/*
 * Mirrors the offer countdown on a Text: while enabled it subscribes to TimerController's static
 * update event and writes each time string received, falling back to its own Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferTimer : MonoBehaviour
{
    public Text txtTimer;

    void OnEnable()
    {
        TimerController.OfferTimerUpdateEvent += OfferTimerUpdateEvent;
        if (txtTimer == null)
        {
            txtTimer = GetComponent<Text>();
        }
    }

    void OnDisable()
    {
        TimerController.OfferTimerUpdateEvent -= OfferTimerUpdateEvent;
    }

    void OfferTimerUpdateEvent(string time)
    {
        txtTimer.text = time;
    }
}
