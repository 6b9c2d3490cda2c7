/*
 * Shows and hides two groups of episode objects, an upper and a lower, as this renderer enters or
 * leaves the camera view. Each group is a main object, a particle and level data.
 * EpisodeScreen.scrollDirection decides which group is switched off at once and which is switched
 * on 0.1 seconds later through Invoke. A null main object skips its group. The three public Enable
 * methods switch groups on immediately, with no delay.
 */
using UnityEngine;
using System;
using LannoLin.Controllers;

/// <summary>
/// Groups three objects that are toggled together; only EpisodeMainObject is null-checked, so the
/// other two must be assigned whenever it is.
/// </summary>
[Serializable]
public class EpisodeAllObjects {
	public GameObject EpisodeMainObject;
	public GameObject EpisodeParticle;
	public GameObject EpisodeLevelData;

}



public class EnableEpisodes : MonoBehaviour {

	public EpisodeAllObjects upperEpisodeAllObjects;
	public EpisodeAllObjects lowerEpisodeAllObjects;

	/// <summary>
	/// A positive direction turns the lower group off and the upper group on; zero or a negative
	/// direction does the reverse.
	/// </summary>
	void OnBecameVisible()
	{
		if (EpisodeScreen.scrollDirection > 0) 
		{
			if (upperEpisodeAllObjects.EpisodeMainObject != null) 
			{
				// Switching on waits 0.1 seconds through a named Invoke, while switching off
				// happens at once.
				Invoke ("upperSetActiveTrue",0.1f);
			}

			if (lowerEpisodeAllObjects.EpisodeMainObject != null) 
			{
				lowerEpisodeAllObjects.EpisodeMainObject.SetActive (false);
				lowerEpisodeAllObjects.EpisodeParticle.SetActive (false);
				lowerEpisodeAllObjects.EpisodeLevelData.SetActive (false);
			}
		} else 
		{
			if (upperEpisodeAllObjects.EpisodeMainObject != null) 
			{
				upperEpisodeAllObjects.EpisodeMainObject.SetActive (false);
				upperEpisodeAllObjects.EpisodeParticle.SetActive (false);
				upperEpisodeAllObjects.EpisodeLevelData.SetActive (false);
			}

			if (lowerEpisodeAllObjects.EpisodeMainObject != null) 
			{
				Invoke ("lowerSetActiveTrue",0.1f);
			}
		}
	}

	/// <summary>
	/// Makes the same choice per direction as OnBecameVisible, so the scroll direction, not
	/// visibility, decides which group ends up active.
	/// </summary>
	void OnBecameInvisible()
	{
		if (EpisodeScreen.scrollDirection > 0) 
		{
			if (lowerEpisodeAllObjects.EpisodeMainObject != null) 
			{
				lowerEpisodeAllObjects.EpisodeMainObject.SetActive (false);
				lowerEpisodeAllObjects.EpisodeParticle.SetActive (false);
				lowerEpisodeAllObjects.EpisodeLevelData.SetActive (false);
			}

			if (upperEpisodeAllObjects.EpisodeMainObject != null) 
			{
				Invoke ("upperSetActiveTrue",0.1f);
			}
		} else 
		{
			if (lowerEpisodeAllObjects.EpisodeMainObject != null) 
			{
				Invoke ("lowerSetActiveTrue",0.1f);
			}

			if (upperEpisodeAllObjects.EpisodeMainObject != null) 
			{
				upperEpisodeAllObjects.EpisodeMainObject.SetActive (false);
				upperEpisodeAllObjects.EpisodeParticle.SetActive (false);
				upperEpisodeAllObjects.EpisodeLevelData.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Has no null check of its own; it is reached only through Invoke after the caller has checked
	/// EpisodeMainObject.
	/// </summary>
	void lowerSetActiveTrue()
	{
		
		lowerEpisodeAllObjects.EpisodeMainObject.SetActive (true);
		lowerEpisodeAllObjects.EpisodeParticle.SetActive (true);
		lowerEpisodeAllObjects.EpisodeLevelData.SetActive (true);
	}

	void upperSetActiveTrue()
	{
		
		upperEpisodeAllObjects.EpisodeMainObject.SetActive (true);
		upperEpisodeAllObjects.EpisodeParticle.SetActive (true);
		upperEpisodeAllObjects.EpisodeLevelData.SetActive (true);
	}


	/// <summary>
	/// Unlike the visibility callbacks, this switches both groups on at once, and each group is
	/// guarded by its main-object check.
	/// </summary>
	public void EnableBothEpisodes()
	{
		if (lowerEpisodeAllObjects.EpisodeMainObject != null) 
		{
			lowerEpisodeAllObjects.EpisodeMainObject.SetActive (true);
			lowerEpisodeAllObjects.EpisodeParticle.SetActive (true);
			lowerEpisodeAllObjects.EpisodeLevelData.SetActive (true);
		}

		if (upperEpisodeAllObjects.EpisodeMainObject != null) 
		{
			upperEpisodeAllObjects.EpisodeMainObject.SetActive (true);
			upperEpisodeAllObjects.EpisodeParticle.SetActive (true);
			upperEpisodeAllObjects.EpisodeLevelData.SetActive (true);
		}
	}

	public void EnableLowerEpisodes()
	{
		if (lowerEpisodeAllObjects.EpisodeMainObject != null) 
		{
			lowerEpisodeAllObjects.EpisodeMainObject.SetActive (true);
			lowerEpisodeAllObjects.EpisodeParticle.SetActive (true);
			lowerEpisodeAllObjects.EpisodeLevelData.SetActive (true);
		}
	}

	public void EnableUpperEpisodes()
	{
		if (upperEpisodeAllObjects.EpisodeMainObject != null) 
		{
			upperEpisodeAllObjects.EpisodeMainObject.SetActive (true);
			upperEpisodeAllObjects.EpisodeParticle.SetActive (true);
			upperEpisodeAllObjects.EpisodeLevelData.SetActive (true);
		}
	}
}
