/*
 * Flies a star in two chained DOTween stages and then destroys it. The first stage moves it to a
 * side point while scaling it to full size, and the second moves it to the end point while
 * shrinking it.
 */
using UnityEngine;
using DG.Tweening;

public class SlerpTournamentStar : MonoBehaviour
{
    public void startAnimation(Vector3 sPos, Vector3 ePos, float delay, float timeTravel = 0.5f, int count = 0, bool doScaleButton = false)
    {
        sPos.z = 0;
        Vector3 thirdPos = Vector3.zero;
        // count picks the side point: 1 gives x -0.5, 3 gives x 0.5, and any other value leaves it
        // at the origin.
        if (count == 1)
            thirdPos = new Vector3(-0.5f, 0, 0);
        else if (count == 3)
            thirdPos = new Vector3(0.5f, 0, 0);
        transform.DOScale(Vector3.one, 1f).SetEase(Ease.InBack);
        transform.DOPath(new Vector3[2] { sPos, thirdPos }, 1f, PathType.CatmullRom, PathMode.Sidescroller2D,10).SetEase(Ease.InBack).OnComplete(() => {
        });
        // The 1-second delay starts the second stage as the first finishes; for count 3 the second
        // path starts at (1, -0.75, 0).
        transform.DOScale(Vector3.one * 0.35f, 1.25f).SetDelay(1f).SetEase(Ease.InBack);
        transform.DOPath(new Vector3[2] { thirdPos + new Vector3(0.5f, -0.75f, 0f), ePos }, 1.25f, PathType.CatmullRom, PathMode.Sidescroller2D,10).SetDelay(1f).SetEase(Ease.InBack).OnComplete(() => {
            Destroy(this.gameObject);
        });
    }
}
