/*
 * Moves an object from a start point to an end point along a bowed path over one second, then
 * applies a power effect to a board cell and returns the object to the particle pool.
 * startAnimation stores the cell and options and starts MoveToPosition, which hands off to
 * OnCompleteAnim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LannoLin.Controllers;

public class SlerpTrophyTrail : MonoBehaviour 
{

	Vector3 startPos, endPos;

	Vector3 bending = Vector3.down;
	float timeToTravel = 1f;
	BlockManager BM;
	int candyTag;
    int candyNO;
    bool isBoostVideoPower;
    Vector3 startPosition, endPosition;
    public void startAnimation(Vector3 sPos, Vector3 ePos, BlockManager bm, int _candyTag,int _candyNO=0, bool _isBoostVideoPower = false)
    {
        startPos = sPos;
        endPos = ePos;
        // The coroutine starts before BM and the flags are stored; it yields first, so the
        // assignments below finish before isBoostVideoPower is read.
        StartCoroutine(MoveToPosition());
        BM = bm;
        candyTag = _candyTag;
        candyNO = _candyNO;
        isBoostVideoPower = _isBoostVideoPower;
	}
    private void Update()
    {
    }

    IEnumerator MoveToPosition()
    {
        yield return new WaitForSeconds(0);
        startPosition = startPos;
        // The bend height is a random value from 2 to 2.5 units, or a fixed 2.5 for boost video
        // power.
        if (!isBoostVideoPower)
        {
            bending = new Vector3(0, Random.Range(2f, 2.5f), 0);
        }
        else
        {
            bending = new Vector3(0, 2.5f, 0);
        }
       endPosition = endPos;
        float timeStamp = Time.time;
        while (Time.time < timeStamp + timeToTravel)
        {
            // A straight lerp plus a sine arc: halfway through, the y offset is the full bending.y
            // (for example 2.5), and it is 0 at both ends.
            Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);

            currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            transform.position = currentPos;
            // A wait this small amounts to one step per frame.
            yield return new WaitForSeconds(0.0001f);
        }

        StartCoroutine(OnCompleteAnim());
    }

    IEnumerator OnCompleteAnim()
    {       
        StartCoroutine(GamePlay.instance.AddPowerEffectToCandy(BM, candyTag, false, -1, false, false, 0, true));
        // Deactivating the object fires OnDisable, which destroys this component, so it is not
        // left on the pooled object.
        transform.gameObject.SetActive(false);

        ParticleSpawner.ParticlePool.Despawn(transform, 0.001f);
        transform.SetParent(ParticleSpawner.PartiplePoolRoot);

        yield return null;
    }

    private void OnDisable()
    {
        Destroy(gameObject.GetComponent<SlerpTrophyTrail>());
    }
}
