/*
 * Keeps a lives display in step with LifeController. While enabled, it listens for timer and
 * life-count events and asks for a refresh. Each handler switches between two views: a count with
 * either a refill timer or a full marker, or an infinite-lives icon with the timer text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifePanel : MonoBehaviour {
	
	public Text txtLives;
	public Text txtRefillTime;
	public GameObject Refillfull;

	void OnEnable()
	{
		LifeController.OnLifeTimerUpdateEvent += OnLifeTimerUpdate;
		LifeController.OnLifeCountUpdatedEvent += OnLifeCountUpdated;
		// RefreshTimerData is called after subscribing, so any update it raises reaches these
		// handlers.
		Singleton<LifeController>.Instance.RefreshTimerData();
	}

	void OnDisable()
	{
		LifeController.OnLifeTimerUpdateEvent -= OnLifeTimerUpdate;
		LifeController.OnLifeCountUpdatedEvent -= OnLifeCountUpdated;
	}

	void OnLifeTimerUpdate(string remainingTime,bool isInfiniteLives)
	{
		if(!isInfiniteLives)
		{
			// A remaining-time text containing "FULL" is treated as full lives, and the full
			// marker replaces the timer.
			if(remainingTime.Contains("FULL"))
			{
				Refillfull.SetActive(true);
				txtRefillTime.gameObject.SetActive(false);
			}
			else
			{
				Refillfull.SetActive(false);
				txtRefillTime.text = remainingTime;
			}
			
			// The icon-infinite child is looked up under the lives text's parent and may be
			// absent, hence the null checks.
			if(txtLives.transform.parent.Find("icon-infinite") != null)
			{
				txtLives.transform.parent.Find("icon-infinite").gameObject.SetActive(false);
			}
		}
		else
		{
			Refillfull.SetActive(false);
			txtLives.text = string.Empty;
			if(txtLives.transform.parent.Find("icon-infinite") != null)
			{
				txtLives.transform.parent.Find("icon-infinite").gameObject.SetActive(true);
			}
			txtRefillTime.text = remainingTime;
		}
	}
	
	void OnLifeCountUpdated(int livesCount, bool isInfiniteLives)
	{
		txtRefillTime.gameObject.SetActive(true);
		Refillfull.SetActive(false);
		if(!isInfiniteLives)
		{
			txtLives.text = livesCount.ToString();

			// The full check reads LifeController's own livesCount and maxLivesCount rather than
			// the livesCount argument.
			if(Singleton<LifeController>.Instance.livesCount == Singleton<LifeController>.Instance.maxLivesCount)
			{
				Refillfull.SetActive(true);
				txtRefillTime.gameObject.SetActive(false);
			}

			if(txtLives.transform.parent.Find("icon-infinite") != null)
			{
				txtLives.transform.parent.Find("icon-infinite").gameObject.SetActive(false);
			}
		}
		else
		{
			txtRefillTime.gameObject.SetActive(true);
			txtLives.text = string.Empty;
			if(txtLives.transform.parent.Find("icon-infinite") != null)
			{
				txtLives.transform.parent.Find("icon-infinite").gameObject.SetActive(true);
			}
		}
	}
}
