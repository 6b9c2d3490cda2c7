using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// The board's passing effects: power buttons pulsing while armed, the dimmed background of the
/// big combos, cleared candies shrinking away, the pieces that fly to their objective (iTween
/// completion callbacks), the idle fish and the bonus balloons.
/// </summary>
public partial class GamePlay : MonoBehaviour
{
	GameObject tapToGenerateBg;

	#region Power buttons

	/// <summary>An armed power's button pulses until the power is used or cancelled.</summary>
	public void startPowerBtnAnim(GameObject powerButton)
	{
		GamePlayUI.instance.isPowerInUse = true;
		iTween.ScaleTo(powerButton, iTween.Hash("x", 1.15f, "y", 1.15f, "time", 0.4f, "loopType", iTween.LoopType.pingPong, "ignoretimescale", true));
	}

	public void endPowerBtnAnim(GameObject powerButton)
	{
		iTween.Stop(powerButton);
		powerButton.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// While a power waits for its tile the board is dimmed; id is the power (0 bomb, 1 hammer, 2
	/// swap, 3 scissors).
	/// </summary>
	public void startTapToGeneratePowerAnim(int id)
	{
		gameProcess.StopHint();
		if (tapToGenerateBg == null) {
			tapToGenerateBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
			tapToGenerateBg.transform.parent = transform;
			tapToGenerateBg.name = "tapToGeneratePower" + id;
		}
		StartCoroutine(PlayClip(powerBackgroundSound, 0f));
	}

	public IEnumerator endTapToGeneratePowerAnim()
	{
		if (tapToGenerateBg != null) {
			iTween.FadeTo(tapToGenerateBg, iTween.Hash("alpha", 0f, "time", 0.2f, "easeType", iTween.EaseType.linear));
			GameObject bg = tapToGenerateBg;
			tapToGenerateBg = null;
			yield return new WaitForSeconds(0.25f);
			Destroy(bg);
		}
	}

	/// <summary>The power buttons come back once an opened gift's power is in place.</summary>
	IEnumerator enablePowers()
	{
		yield return new WaitForSeconds(1f);
		GamePlayUI.instance.isPowerInUse = false;
	}

	IEnumerator playOriginalBgSound()
	{
		yield return new WaitForSeconds(0.5f);
		GameUIController.instance.PlayBackgroundSound(false);
	}

	#endregion

	#region Dimmed background

	IEnumerator DimBoard(float alpha, float hold)
	{
		GameObject bg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		bg.transform.parent = transform;
		SpriteRenderer sprite = bg.GetComponent<SpriteRenderer>();
		if (sprite != null)
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		iTween.FadeFrom(bg, iTween.Hash("alpha", 0f, "time", 0.2f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(hold);
		iTween.FadeTo(bg, iTween.Hash("alpha", 0f, "time", 0.3f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.35f);
		Destroy(bg);
	}

	/// <summary>Behind the stripe + special combo.</summary>
	IEnumerator BlackBgAnim()
	{
		yield return StartCoroutine(DimBoard(0.7f, 0.8f));
	}

	/// <summary>Behind the colour bomb's meteors; longer for a bomb swapped with a plain candy.</summary>
	IEnumerator BlackBgAnimForButterfly(bool shortAnim)
	{
		yield return StartCoroutine(DimBoard(0.7f, shortAnim ? 0.8f : 1.6f));
	}

	/// <summary>Behind a gift opening.</summary>
	IEnumerator BlackBgAnimForSurprise()
	{
		yield return StartCoroutine(DimBoard(0.5f, 0.6f));
	}

	#endregion

	#region Clearing effects

	/// <summary>A cleared plain candy shrinks away (its object is recycled afterwards).</summary>
	IEnumerator collectAnim(BlockManager b)
	{
		GameObject candy = b._Candy;
		if (candy == null)
			yield break;
		iTween.ScaleTo(candy, iTween.Hash("x", 0f, "y", 0f, "time", 0.2f, "easeType", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>One wrapper blast sound for a burst of wrappers going off together.</summary>
	IEnumerator wrapSoundCounter()
	{
		if (isWrapSoundCounterRunning)
			yield break;
		isWrapSoundCounterRunning = true;
		StartCoroutine(PlayClip(WrapBlastClip, 0f));
		yield return new WaitForSeconds(0.3f);
		isWrapSoundCounterRunning = false;
	}

	/// <summary>
	/// Power blasts while tournament particles show count towards the tournament (balloons).
	/// </summary>
	void BlastBonusBalloons(int count)
	{
		if (ShowTournamentParticle)
			TournamentBlastCounter += count;
	}

	#endregion

	#region Flying pieces (iTween oncomplete)

	/// <summary>A key or objective piece has reached its objective icon.</summary>
	void destroyCandiesForKey(GameObject flying)
	{
		ParticleSpawner.ParticlePool.Despawn(flying.transform, 0.001f);
		RefreshObjectives();
	}

	/// <summary>A key has reached its lock.</summary>
	void destroyCandiesForLock(collectCandyComplete c)
	{
		StartCoroutine(PlayClip(KeyHitLock, 0f));
		ParticleSpawner.ParticlePool.Despawn(c.candySmall.transform, 0.001f);
		if (c.targetObj != null)
			iTween.PunchScale(c.targetObj.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.4f));
	}

	/// <summary>A move fish has reached the move label: its moves (carried in its tag) are added.</summary>
	void destroyCandiesForMove(GameObject flying)
	{
		int add;
		if (int.TryParse(flying.tag, out add)) {
			GamePlayUI.instance.moveCount += add;
			updateMovesCountText(GamePlayUI.instance.moveCount, true);
		}
		flying.tag = "0";
		ParticleSpawner.ParticlePool.Despawn(flying.transform, 0.001f);
	}

	void resetTransforms(GameObject icon)
	{
		icon.transform.localScale = Vector3.one;
	}

	#endregion

	#region Idle animations

	/// <summary>
	/// While wired fish are on the board, one of them wiggles every few seconds.
	/// </summary>
	IEnumerator CallFishAnimation()
	{
		while (FishObjects.Count > 0) {
			yield return new WaitForSeconds(Random.Range(4, 9));
			FishObjects.RemoveAll(f => f == null);
			if (FishObjects.Count > 0)
				FishObjects[Random.Range(0, FishObjects.Count)].Invoke("StartAnimation", 0f);
		}
	}

	IEnumerator StartFaceAnimation_Frog()
	{
		frogfaceanimationcalled = true;
		yield return new WaitForSeconds(1f);
		frogfaceanimationcalled = false;
	}

	#endregion
}
