using UnityEngine;

/// <summary>
/// A level-gift box on the map. EpisodeScreenManager places it above its gift level, either
/// dropping it in from above (iTween calls OnFallDownComplete when it lands) or setting it idle at
/// once.
/// </summary>
public class LevelGiftButton : MonoBehaviour
{
	void OnFallDownComplete()
	{
		SetIdleAnimation();
	}

	/// <summary>
	/// The box breathes in place: it grows by a tenth and back, forever.
	/// </summary>
	public void SetIdleAnimation()
	{
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * 1.1f, "time", 0.6f, "easeType", iTween.EaseType.easeInOutSine, "loopType", iTween.LoopType.pingPong));
	}
}
