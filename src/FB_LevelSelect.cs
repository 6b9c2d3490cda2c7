/*
 * Places friends' avatars on the level map by reading the server friend list, leaving out the
 * player, and sorting it by each friend's last unlocked level. For each distinct level it
 * instantiates either a multiple-friend or a single-friend marker with the photo of the first
 * friend at that level. Each marker goes under the matching level node in Episode and sits at the
 * start of that node's BezierSpline. Markers are kept in fb_Display and destroyed before every
 * redraw, on logout and on disable. Drawing happens 0.7s after enable, and again whenever the
 * server fetch event fires while logged in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;        // to acces .Where ,.ToList()
using System.Collections;
using System.Collections.Generic; // to call List 
using LannoLin.Controllers;

public class FB_LevelSelect : MonoBehaviour
{
	/// <summary>
	/// Working copy of the friend data, rebuilt on every redraw.
	/// </summary>
	private List<LevelDataClass> fb_Data = new List<LevelDataClass>();
	/// <summary>
	/// Holds a snapshot of one friend's id, name, level and photo at the time of the redraw.
	/// </summary>
	public class LevelDataClass 
	{
		public string _id = "0";
		public int _level;
		public Sprite _photoTexture;
		public bool _isImageLoaded;
		public string _name;

		public LevelDataClass(string id , string name,int level,bool isImageLoaded,Sprite photoTexture)
		{
			_id = id;
			_name = name;
			_level = level;
			_isImageLoaded = isImageLoaded;
			_photoTexture = photoTexture;
		}
	}

	/// <summary>
	/// Owns every marker this component has instantiated, so they can all be destroyed together.
	/// </summary>
	private List<GameObject> fb_Display = new List<GameObject>();
	public Transform Episode;

	public GameObject EpisodeMultipleFriends,EpisodeSingleFriend;
	private void OnEnable()
	{
		// Both handlers are removed again in OnDisable, so a disabled map doesn't redraw.
		FacebookHelper.OnFBLogoutResponse += HandleOnFBLoginResponse;
		FacebookHelper.OnServerFatchResponse += HandleOnResponse;
		FacebookHelper.instance.CheckAppRequest();
		Update_Episode ();
	}
	private void OnDisable()
	{	
		DestroyObject_GameObject ();
		FacebookHelper.OnFBLogoutResponse -= HandleOnFBLoginResponse;
		FacebookHelper.OnServerFatchResponse -= HandleOnResponse;
	}
	public void Update_Episode()
	{
		DestroyObject_GameObject ();
		// The call is made by name after 0.7s, and old markers are cleared right away so they
		// don't linger.
		Invoke ("Display_Level", 0.7f);
	}
	private void HandleOnResponse()
	{
		if (FacebookHelper.instance.isUserLoggedIn())
		{
			Display_Level();
		}
	}
	public void OnEpisodeFriendPhotoButtonPressed(Transform thisbtn)
	{
		if (InputController.canInput && UserProfile.instance.isInternetAvailable())
		{
			InputController.instance.DisableInputForDelay(0.5f);
			// Started by name, so it can be stopped with StopCoroutine by the same name.
			StartCoroutine("OpenFriendsDialog",thisbtn.transform);
		}
	}

	IEnumerator OpenFriendsDialog(Transform hitObject)
	{
		yield return new WaitForSeconds(0.3f);
	}

	private void HandleOnFBLoginResponse ()
	{
		DestroyObject_GameObject ();
	}
	private void Display_Level()
	{
		DestroyObject_GameObject ();
		Display_LevelInfo ();
	}
	private void DestroyObject_GameObject()
	{
		for(int i=0; i<fb_Display.Count;i++)
		{
			Destroy (fb_Display[i]);
		}
		fb_Display.Clear ();
	}

	private void Display_LevelInfo()
	{
		// Draws nothing when logged out or when the friend list is empty.
		if (FacebookHelper.instance.isUserLoggedIn() && FacebookHelper.instance.lstServerFriendData.Count > 0)
		{
			var packages = FacebookHelper.instance.lstServerFriendData.Where(f => f.id != FacebookHelper.instance.MeId);
			fb_Data.Clear ();
			foreach (FacebookHelper.ServerFriendsData package in packages)
			{
				fb_Data.Add(new LevelDataClass(package.id,package.name,package.LastUnlockLevel,package.isImageLoaded,package.photoTexture));
			}

			if (fb_Data.Count > 0)
			{
				// Sorting by level puts friends on the same level next to each other, so
				// checkLevel detects a new level only once per group. Because checkLevel starts at
				// 0, friends at level 0 get no marker.
				fb_Data = fb_Data.OrderBy(data => data._level).ToList();
				LevelDataClass fb_data;
				int checkLevel = 0;
				int checktotalLevel = 0;
				GameObject clone;
				using (List<LevelDataClass>.Enumerator mlist = fb_Data.GetEnumerator())
				{
					while (mlist.MoveNext())
					{
						fb_data = mlist.Current;
						if (checkLevel != fb_data._level)
						{
							checkLevel = fb_data._level;	//Assigning New CheckLevel

							if (checkLevel <= UserProfile.TotalLevels)
							{
								int mvariable = 1;
								// Converts the level to its episode by rounding up; with 25 levels
								// per episode, level 50 gives 50/25+0=2 and level 51 gives 2+1=3.
								// Above TotalLevels, checktotalLevel keeps its previous value.
								if (checkLevel % UserProfile.EpisodeTotalLevels == 0)
									mvariable = 0;
								checktotalLevel = checkLevel / UserProfile.EpisodeTotalLevels + mvariable;
							}
							// Counts the friends on this level to pick the prefab, and the count
							// goes into the name, such as "FBLevelFRImg_3_12".
							int listCounter = fb_Data.FindAll (data => data._level == fb_data._level).Count;
							if (listCounter > 1)
							{
								clone = Instantiate(EpisodeMultipleFriends) as GameObject;
								clone.gameObject.SetActive(false);
								clone.name = "FBLevelFRImg_" + listCounter + "_" + checkLevel;
								if (fb_data._isImageLoaded)
								{
									clone.transform.Find("user_fb_Image").GetComponent<Image>().sprite= fb_data._photoTexture;
								}
								else
								{
									clone.transform.Find("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = fb_data._id;
								}
							}
							else
							{
								clone = Instantiate(EpisodeSingleFriend) as GameObject;
								clone.gameObject.SetActive(false);
								clone.name = "FBLevelFRImg_1_" + checkLevel;
								if (fb_data._isImageLoaded)
								{
									clone.transform.Find("user_fb_Image").GetComponent<Image>().sprite= fb_data._photoTexture;
								}
								else
								{
									clone.transform.Find("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = fb_data._id;
								}
							}
							// The image child is activated whichever prefab was used.
							clone.transform.Find("user_fb_Image").gameObject.SetActive(true);

							// Finds the level's place inside its episode; with 25 per episode,
							// level 51 in episode 3 gives 51-25*2=1.
							int k = 1;
							if (checkLevel > UserProfile.EpisodeTotalLevels)
							{
								k = checkLevel - (UserProfile.EpisodeTotalLevels * (checktotalLevel - 1));
							}
							else
							{
								k = checkLevel;
							}
							Transform episodeContainer = Episode.Find("LevelContainer_Epi" + checktotalLevel);
							GameObject tempEpisode = episodeContainer != null ? episodeContainer.gameObject : null;
							// A marker is kept only if the episode container exists and the slot
							// is 25 or below; otherwise it is destroyed and not tracked.
							if (tempEpisode != null && k < 26)
							{
								clone.transform.SetParent(tempEpisode.transform.Find("Level-" + k));
								// The marker is placed at the start of the level node's spline,
								// and then its anchored x is negated to mirror it to the other
								// side.
								Vector3 position = tempEpisode.transform.Find("Level-" + k).GetComponent<BezierSpline>().GetPoint(0f);
								clone.transform.position = position;
								position = clone.GetComponent<RectTransform>().anchoredPosition3D;
								clone.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(position.x * -1.0f, position.y, position.z);
								// Scale is reset because reparenting under a scaled UI node
								// changes it.
								clone.transform.localScale = Vector3.one;
								clone.gameObject.SetActive(true);
								fb_Display.Add(clone);
								clone = null;
							}
							else
							{
								Destroy (clone);
								clone = null;
							}
						}
					}
				}
			}
		}
	}
}
