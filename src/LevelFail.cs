/*
 * Runs the level-failed popup: on enable it copies each active objective from the gameplay
 * objective panel into tiles of its own, and marks finished ones with a status image and
 * unfinished ones with a cross and the count still owed. It then records the failed attempt in the
 * level's saved data and, when sync is on and the device is online, sends the record through
 * DataBaseManager. The counts gathered for display are also joined into remainingObjectives, so
 * ShowLevelObjective must fill that field before SendDataToAWS reads it. The close and replay
 * buttons block input and call OnClose after 0.4 seconds to pop the screen, and OnDisable destroys
 * the copied tiles.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class LevelFail : MonoBehaviour, INavigationController
{
	/// <summary>
	/// Used as a template: ShowLevelObjective clones it once per objective and puts each clone
	/// under the same parent as this one.
	/// </summary>
	public Transform ObjectiveContainer;
	
	/// <summary>
	/// Clones made by ShowLevelObjective; DestroyObjective removes them so that a second showing
	/// starts with no tiles.
	/// </summary>
	List<GameObject> lstObjective = new List<GameObject>(); 
	int LevelRetry;
	/// <summary>
	/// Objective counts joined with underscores in display order; for example, counts 3, 0 and 5
	/// give "3_0_5".
	/// </summary>
	string remainingObjectives = string.Empty;
	
	/// <summary>
	/// Returns true in every case when INavigationController asks about the back button.
	/// </summary>
	public bool OnBackButton()
	{
		return true;
	}
	
	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			// Input is blocked for 0.5 seconds, which is longer than the 0.4 second wait before
			// OnClose runs.
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton);
			Invoke("OnClose",0.4f);
		}
	}

	public void OnReplayButtonPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			// Unlike close, replay blocks input with no timed release.
			InputController.instance.DisableInput();
			if(EpisodeScreenManager.instance == null)
			{
                LevelComplete.pressedNext = true;
            }
			// With an episode screen present outside the editor, replay only hides the spot ad and
			// flags the boost screen. In every other case, including a missing episode screen, the
			// current level number becomes the level name and the game restarts at once.
			if(EpisodeScreenManager.instance != null && !GameEditor.withCreator)
			{
				EpisodeScreenManager.instance.isSpotAdVisible = false;
				EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
			}
			else
			{
				UserProfile.LevelName = UserProfile.CurrentLevel.ToString ();
				GameUIController.instance.RestartGame();
			}
			
			// The tap feedback and the delayed close run after either replay branch.
			GameUIController.instance.OnButtonTap(clickedButton);
			Invoke("OnClose",0.4f);
		}
	}
	
	void OnClose()
	{
		// Pops this screen from the stack, then sets isFromGamePlay only when an episode screen
		// exists and the editor is not in use.
		StackManager.instance.OnBackButtonPressed(true);
		if(EpisodeScreenManager.instance != null && !GameEditor.withCreator)
        {
            EpisodeScreenManager.instance.isFromGamePlay = true;
        }
	}

	void EnableGamepuase()
	{
		GamePlayUI.instance.isGamePaused = true;
	}

	void OnEnable()
	{
		// The game is flagged as paused one second after the popup appears, not at once.
		Invoke ("EnableGamepuase", 1);
		// The spot ad flag is raised only outside the editor, when GetCurrentRunningSpecialTheme
		// returns an empty string and an episode screen exists.
		if(!GameEditor.withCreator && UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty && EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.isSpotAdVisible = true;
		
		// ShowLevelObjective ends by calling SendDataToAWS, so each time the popup is enabled one
		// failed attempt is recorded.
		ShowLevelObjective ();

		if(AudioManager.isMusicEnabled)
			GetComponent<AudioSource>().Play();

		// The header text comes from the "txt_levelFailed" ID, formatted with a TextFormation that
		// pairs "###" with the current level number.
		transform.Find("LevelFailed-Content/MainContent/Top-Panel/Image-Header").Find("Text").GetComponent<Text>().setFormattedTextWithID("txt_levelFailed", new TextFormation("###",UserProfile.CurrentLevel.ToString()));
	}
	
	/// <summary>
	/// Updates the current level's saved record for this failure. An existing record changes only
	/// while its LevelScore is zero or less. A missing record is first created with default values
	/// and is given the current coin balance; the rest of the bookkeeping is the same in both
	/// branches.
	/// </summary>
	void SendDataToAWS()
	{
		LevelData _level = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel,UserProfile.instance.GetCurrentRunningSpecialTheme ());
		LevelRetry = 0;
		
		if(_level != null)
		{	
			//save data locally
			if(_level.LevelScore <=0)
			{
				_level.TotalLevelRetry++;
				// Each power field holds parts joined by "_". The first part becomes the current
				// count from GetPowerCount and the second part is carried over; for example, "4_7"
				// with a count of 2 becomes "2_7".
				string [] strSplit = _level.WrapPower.Split('_');
				_level.WrapPower = (_level.WrapPower.EndsWith("_0")) ? UserProfile.instance.GetPowerCount(1)+"_0" : UserProfile.instance.GetPowerCount(1) +"_"+ strSplit[1];

				strSplit = _level.HammerPower.Split('_');
				_level.HammerPower = (_level.HammerPower.EndsWith("_0")) ? UserProfile.instance.GetPowerCount(2)+"_0" : UserProfile.instance.GetPowerCount(2) +"_"+ strSplit[1];

				strSplit = _level.SwapPower.Split('_');
				_level.SwapPower = (_level.SwapPower.EndsWith("_0")) ? UserProfile.instance.GetPowerCount(3)+"_0" : UserProfile.instance.GetPowerCount(3) +"_"+strSplit[1];

				// Strips one trailing underscore so that the appended entry ends on a count.
				remainingObjectives = (remainingObjectives.EndsWith("_")) ? remainingObjectives.Remove(remainingObjectives.Length -1,1) : remainingObjectives;

				// A stored "0" is replaced outright; otherwise each failure is appended after a
				// comma, so "3_0_5" followed by "2_0_1" gives "3_0_5,2_0_1".
				if(_level.RemainingObjectives == "0")
					_level.RemainingObjectives = remainingObjectives;
				else
					_level.RemainingObjectives = _level.RemainingObjectives+","+remainingObjectives;

				remainingObjectives = string.Empty;

				_level.LevelType = GamePlayUI.instance.levelType;

				// A stored maximum of 2 and an attempt with 3 rescues give a maximum of 3, add 3
				// to the total and add 1 to the multi-rescue count, because more than one rescue
				// was used.
				if(GameProcess.instance.isRescueUsedCount > 0)
				{
					_level.MaxRescueCount = (_level.MaxRescueCount > GameProcess.instance.isRescueUsedCount) ? _level.MaxRescueCount : GameProcess.instance.isRescueUsedCount;
					_level.TotalRescueCount += GameProcess.instance.isRescueUsedCount;

					if(GameProcess.instance.isRescueUsedCount > 1)
						_level.TotalMultiRescueCount ++;
				}

				// The per-attempt rescue counter is zeroed whether or not any rescues were used.
				GameProcess.instance.isRescueUsedCount = 0;
			}
			
			UserProfile.instance.UpdateLevelData(_level,true,UserProfile.instance.GetCurrentRunningSpecialTheme ());
		}
		else
		{	
			//save data locally
			UserProfile.instance.CreatenodeWithDefaultValue (UserProfile.CurrentLevel,UserProfile.instance.GetCurrentRunningSpecialTheme());
			// The record is read back after creation so that its default values can be overwritten
			// below.
			_level = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel,UserProfile.instance.GetCurrentRunningSpecialTheme ());
			_level.TotalCoins = UserProfile.CurrencyBalance;
			
			string [] strSplit = _level.WrapPower.Split('_');
			_level.WrapPower = (_level.WrapPower.EndsWith("_0")) ? UserProfile.instance.GetPowerCount(1)+"_0" : UserProfile.instance.GetPowerCount(1) +"_"+ strSplit[1];
			
			strSplit = _level.HammerPower.Split('_');
			_level.HammerPower = (_level.HammerPower.EndsWith("_0")) ? UserProfile.instance.GetPowerCount(2)+"_0" : UserProfile.instance.GetPowerCount(2) +"_"+ strSplit[1];
			
			strSplit = _level.SwapPower.Split('_');
			_level.SwapPower = (_level.SwapPower.EndsWith("_0")) ? UserProfile.instance.GetPowerCount(3)+"_0" : UserProfile.instance.GetPowerCount(3) +"_"+strSplit[1];

			remainingObjectives = (remainingObjectives.EndsWith("_")) ? remainingObjectives.Remove(remainingObjectives.Length -1,1) : remainingObjectives;

			Debug.LogError("remainingObjectives = "+remainingObjectives);
			if(_level.RemainingObjectives == "0")
				_level.RemainingObjectives = remainingObjectives;
			else
				_level.RemainingObjectives = _level.RemainingObjectives+","+remainingObjectives;

			remainingObjectives = string.Empty;

			_level.TotalLevelRetry++;
			_level.LevelType = GamePlayUI.instance.levelType;

			if(GameProcess.instance.isRescueUsedCount > 0)
			{
				_level.MaxRescueCount = (_level.MaxRescueCount > GameProcess.instance.isRescueUsedCount) ? _level.MaxRescueCount : GameProcess.instance.isRescueUsedCount;
				_level.TotalRescueCount += GameProcess.instance.isRescueUsedCount;

				if(GameProcess.instance.isRescueUsedCount > 1)
					_level.TotalMultiRescueCount ++;
			}
			
			GameProcess.instance.isRescueUsedCount = 0;
		}
		UserProfile.instance.UpdateLevelData(_level,true,UserProfile.instance.GetCurrentRunningSpecialTheme ());
		
		// The remote update runs only when AWSSync is set and isInternetAvailable reports a
		// connection; otherwise the change exists only in the local save.
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			Singleton<DataBaseManager>.Instance.UpdateUserLevelData(_level);
			Singleton<DataBaseManager>.Instance.UpdateUserProfileData();
		}
	}
	
	/// <summary>
	/// Removes the copied tiles and leaves the game flagged as paused. An episode screen outside
	/// the editor also gets isFromGamePlay and isForFrame set.
	/// </summary>
	void OnDisable()
	{
		DestroyObjective();
		GamePlayUI.instance.isGamePaused = true;
		if(EpisodeScreenManager.instance != null && !GameEditor.withCreator)
		{
			EpisodeScreenManager.instance.isFromGamePlay = true;
			EpisodeScreenManager.instance.isForFrame = true;
		}
	}

	/// <summary>
	/// Stops this screen's sound, asks GamePlayUI to destroy its gameplay objects, then destroys
	/// each stored clone and empties the list.
	/// </summary>
	void DestroyObjective()
	{
		GetComponent<AudioSource>().Stop();
		GamePlayUI.instance.GamePlayObjectDestroy();

		if(lstObjective.Count > 0)
		{
			for (int i = 0; i < lstObjective.Count; i++) 
			{
				Destroy(lstObjective[i]);
			}
			lstObjective.Clear();
		}
	}
	
	void ShowLevelObjective()
	{
		// Clones are numbered from 1, so they are named Objective_1, Objective_2 and so on.
		int Index = 1;
		remainingObjectives = string.Empty;

		// Only active children of the gameplay panel are copied, in child order, so the order in
		// remainingObjectives matches the tiles.
		foreach (Transform objective in GamePlayUI.instance.ObjectiveContainer) 
		{
			if(objective.gameObject.activeSelf)
			{
				Transform Objective_Instance = Instantiate(ObjectiveContainer);
				Objective_Instance.SetParent(ObjectiveContainer.parent);
				Objective_Instance.localScale = Vector3.one;
				Objective_Instance.name = "Objective_" + Index++;
				Objective_Instance.Find("img-objective").GetComponent<Image>().sprite = objective.Find("img-objective").GetComponent<Image>().sprite;
				
				// The count is parsed from the gameplay text with int.Parse, which throws
				// FormatException if the text is not a whole number.
				int Count = int.Parse(objective.Find("txt-Count").GetComponent<Text>().text);

				if(string.IsNullOrEmpty(remainingObjectives))
					remainingObjectives = Count.ToString();
				else
					remainingObjectives = remainingObjectives +"_"+Count.ToString();

				// A count of zero means the objective was met and shows the status image; any
				// other count shows the cross and the number.
				if(Count == 0)
					Objective_Instance.Find("img-status").gameObject.SetActive(true);
				else
				{
					Objective_Instance.Find("img-cross").gameObject.SetActive(true);
					Objective_Instance.Find("txt-Count").gameObject.SetActive(true);
					Objective_Instance.Find("txt-Count").GetComponent<Text>().text = Count.ToString();
				}
				
				Objective_Instance.gameObject.SetActive(true);
				
				lstObjective.Add(Objective_Instance.gameObject);
			}
		}

		// The save runs only after every tile is built, because it reads the full
		// remainingObjectives string.
		SendDataToAWS();

		
	}

}
