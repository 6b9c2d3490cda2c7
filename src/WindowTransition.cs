/*
 * Animates a screen's scale: opening grows it from zero to full size, and closing shrinks it from
 * its current scale (or just waits) before hiding a prespawned screen or destroying any other.
 * Unscaled time keeps it running while the game is paused.
 */
using System.Collections;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// Opening and closing transition of a screen: it grows in when shown and shrinks out over
/// DespawnDelay when closed, then hides itself (a prespawned screen) or is destroyed (a loaded one).
/// </summary>
public class WindowTransition : MonoBehaviour
{
    public bool doAnimateOnDespawn = true;
    public float DespawnDelay = 0.3f;

    private const float SpawnDuration = 0.25f;
    private Vector3 shownScale = Vector3.one;

    public void OnWindowSpawn()
    {
        // Cancels any pending despawn, so a reopened screen is not hidden or destroyed when the
        // old close would finish.
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
            StartCoroutine(ScaleTo(Vector3.zero, shownScale, SpawnDuration));
    }

    public void OnWindowDespawn()
    {
        StopAllCoroutines();
        // Coroutines cannot run on an inactive object, so closing finishes at once.
        if (gameObject.activeInHierarchy)
            StartCoroutine(Despawn());
        else
            FinishDespawn();
    }

    private IEnumerator Despawn()
    {
        if (doAnimateOnDespawn)
            yield return StartCoroutine(ScaleTo(transform.localScale, Vector3.zero, DespawnDelay));
        else if (DespawnDelay > 0)
            yield return new WaitForSecondsRealtime(DespawnDelay);
        FinishDespawn();
    }

    private void FinishDespawn()
    {
        // Restores full scale so a hidden prespawned screen is not left at zero.
        transform.localScale = shownScale;
        if (StackManager.instance != null && StackManager.instance.GetPrespawnedScreenData(gameObject) != null)
            gameObject.SetActive(false);
        else
            Destroy(gameObject);
    }

    private IEnumerator ScaleTo(Vector3 from, Vector3 to, float duration)
    {
        float elapsed = 0f;
        // A zero duration skips the loop, so there is no division by zero; for example, 0.125s
        // into 0.25s gives half scale.
        while (elapsed < duration)
        {
            transform.localScale = Vector3.Lerp(from, to, elapsed / duration);
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        transform.localScale = to;
    }
}
