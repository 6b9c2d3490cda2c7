/*
 * Downloads level XML files from S3 into local persistent folders, writes player records
 * (assigned-level status, shop visits, detected cheats) to DynamoDB, and reads remote constants
 * and the current gift event. Several entry points share one pattern: while the user type is still
 * Local, they run CheckForLocalUser as a coroutine and call themselves again only if it reports a
 * non-Local type, so nothing is sent if the user stays Local. Episode downloads share the counter
 * totalXMLToBeDownloaded with OnEpisodeXMLDownloaded, which is raised when the counter returns to
 * zero. DynamoDB scans page by calling their helper again with LastEvaluatedKey and handle each
 * page's items as they arrive. Results end up in PlayerPrefs, UserProfile flags and
 * LevelGiftEventController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.MiniJSON;
using DG.Tweening.Core;
using Facebook.Unity;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	#region !Paying User
	
	/// <summary>
	/// Fetches "Level-&lt;levelnumber&gt;.xml" from the given bucket and stores it,
	/// encrypted-named, in the SpecialLevels folder. The download is made only for levels at or
	/// beyond the last unlocked level, so files for levels already passed are not fetched again.
	/// </summary>
	public void DownloadPayingUserLevelXML(string levelnumber, string bucketname)
	{
		int levelNo = 1;
		// The level number is the text before the first underscore, so "12_3" gives 12. When that
		// text is not a number, TryParse sets levelNo to 0, not to the initial 1.
		int.TryParse(levelnumber.Split('_')[0], out levelNo);

		// Store XML file for optimization purpose
		if (levelNo >= UserProfile.LastUnlokedLevel)
		{
			S3Client.GetObjectAsync(bucketname, "Level-" + levelnumber + ".xml", delegate(AmazonServiceResult<GetObjectRequest, GetObjectResponse> responseObj)
			{
				string responseBody = null;
				var response = responseObj.Response;
				// A missing response or stream means the request failed; this is logged only for
				// non-Live user types and nothing is saved.
				if (response != null && response.ResponseStream != null)
				{
					using (var reader = new StreamReader(response.ResponseStream))
					{
						responseBody = "" + reader.ReadToEnd().Trim();
						XDocument doc = XDocument.Parse(responseBody);
						// The local file name is the encrypted remote name with every '/' turned
						// into '#', so any slash in the encrypted text cannot act as a path
						// separator inside the target folder.
						string xmlName = DataEncryptor.Encrypt("Level-" + levelnumber + ".xml").Replace('/', '#');
						SaveSpecialLevelXMLToDataPath(xmlName, doc);
					}
				}
				else
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("DownloadPayingUserLevelXML Exception", null);
					}
				}
			});
		}
	}
	private void SaveSpecialLevelXMLToDataPath(string xmlName, XDocument xDoc)
	{
		// The trailing true is passed to XMLParser.SaveXMLToPath along with the SpecialLevels
		// folder name taken from the PersistantDirectory enum.
		XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.SpecialLevels.ToString(), true);
	}

	/// <summary>
	/// Marks an assigned level as completed on the server once the player has a positive score for
	/// it locally. It reads the AssignLevelsData row keyed by the user's unique id and the level
	/// number, and writes back only when that row still has LevelStatus 0.
	/// </summary>
	public void UpdateAssignedLevelData(int levelNo)
	{
		if (Constants.AWSSync == true && UserProfile.instance.isInternetAvailable())
		{

			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Local)
			{          
				// Local level data with no score (or no data) means the level is not finished, so
				// no server call is made.
				var levelData = UserProfile.instance.GetLevelData(levelNo, string.Empty);
				
				if (levelData != null && levelData.LevelScore>0)
				{
					Context.LoadAsync<AssignLevelsData>(UserProfile.uniqueId, levelNo, (AmazonDynamoDBResult<AssignLevelsData> result) =>
					{
						if (result.Exception == null)
						{
							var assignLevels = result.Result;
							
							// A row that is missing or already has a non-zero status is left as it
							// is, so repeated calls for the same level write at most once.
							if (assignLevels != null && assignLevels.LevelStatus == 0)
							{
								//Save File                           
								assignLevels.LevelStatus = 1;
								assignLevels.LevelCompleteDate = levelData.CompTime;
								assignLevels.LevelType = levelData.LevelType;
								Context.SaveAsync<AssignLevelsData>(assignLevels, (AmazonDynamoDBResult result1) =>
									{
										
										if (result1.Exception != null)
										{
											DebugLogs("UpdateAssignedLevelData SaveAsync", result1.Exception.Message);
										}
										else
										{
											// The local "AssignedLevel_<n>_Status" key is reset to
											// 0 only after the server save succeeds; a failed save
											// only logs and leaves the key unchanged.
											PlayerPrefs.SetInt("AssignedLevel_" + levelNo + "_Status", 0);
										}
									});
							}
							
						}
						else
						{
							DebugLogs("UpdateAssignedLevelData LoadAsync", result.Exception.Message);
						}
					});
				}
			}
			else
			{
				// The user type is still Local, so the check runs as a coroutine and this method
				// is called again with the same level only if the type turns out non-Local.
				StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
				{
					if (obj != IpAddressManager.GameUser.Local)
					{
						UpdateAssignedLevelData(levelNo);
					}
				}));
			}
		}
	}
	#endregion

	#region !XML Download Episode
	/// <summary>
	/// This is raised once a batch's pending download count returns to zero. It passes the episode
	/// folder and the name of the last file handled.
	/// </summary>
	public static event Action<string, string> OnEpisodeXMLDownloaded;
	/// <summary>
	/// Lists every object in the bucket chosen by user type and starts a download for each key that
	/// contains the episode folder name. Each download adds to the shared pending count, and
	/// OnEpisodeXMLDownloaded is raised when the batch finishes.
	/// </summary>
	public void GetEpisodesTotalXML(string episodebucket)
	{
		ListObjectsRequest listObjectRequest = new ListObjectsRequest();
		if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
		{
			listObjectRequest.BucketName = "christmascookie";
		}
		else
		{
			listObjectRequest.BucketName = "christmascookie-test";
		}

		S3Client.ListObjectsAsync(listObjectRequest, delegate(AmazonServiceResult<ListObjectsRequest, ListObjectsResponse> responseObject)
		{
			if (responseObject.Exception == null)
			{
				responseObject.Response.S3Objects.ForEach((o =>
				{
					if (o.Key.Contains(episodebucket))
					{
						// Removing "<episode>/" turns "ep1/Level-5.xml" into "Level-5.xml"; the
						// folder entry "ep1/" itself becomes empty and is skipped by the next
						// check.
						string key = o.Key.Replace(episodebucket + "/", string.Empty);
						if (!string.IsNullOrEmpty(key))
						{
							// The pending count is raised before each download starts. Each
							// finished download, saved or failed, lowers it again, and the event
							// fires when it reaches zero.
							totalXMLToBeDownloaded++;
							DownloadEpisodeXMLHelper(episodebucket, key);
						}
					}
				}));

			}
			else
			{
				// A failed listing starts no downloads, so the counter is not touched and the
				// event is not raised for this call; the error is logged only for non-Live user
				// types.
				if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					DebugLogs("UpdateManager GetEpisodesTotalXML Exception", null);
				}
			}
		});
	}
	/// <summary>
	/// Downloads one named file from an episode folder, raising the same shared counter first so it
	/// counts toward the batch completion event.
	/// </summary>
	public void DownloadEpisodeXML(string episodebucket, string xmlname)
	{
		totalXMLToBeDownloaded++;
		DownloadEpisodeXMLHelper(episodebucket, xmlname);
	}
	/// <summary>
	/// Does the actual fetch for one episode file; callers must have raised totalXMLToBeDownloaded
	/// first, because both outcomes of the callback lower it by one.
	/// </summary>
	private void DownloadEpisodeXMLHelper(string episodebucket, string xmlname)
	{
		string bucketname = "christmascookie";
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
		{
			bucketname = "christmascookie-test";
		}

		S3Client.GetObjectAsync(bucketname + "/" + episodebucket, xmlname, delegate(AmazonServiceResult<GetObjectRequest, GetObjectResponse> responseObj)
		{
			string responseBody = null;
			var response = responseObj.Response;
			if (response != null && response.ResponseStream != null)
			{
				using (var reader = new StreamReader(response.ResponseStream))
				{
					responseBody = "" + reader.ReadToEnd().Trim();
					XDocument doc = XDocument.Parse(responseBody);
					string xmlKeyName = DataEncryptor.Encrypt(xmlname).Replace('/', '#');
					SaveXMLToDataPathForEpisode(xmlKeyName, doc);
					// Example: three downloads started gives a count of 3; the third callback
					// brings it to 0 and raises the event with the name of that last file.
					totalXMLToBeDownloaded--;
					if (totalXMLToBeDownloaded == 0)
					{
						if (OnEpisodeXMLDownloaded != null)
						{
							OnEpisodeXMLDownloaded(episodebucket, xmlname);
						}
					}
				}
			}
			else
			{
				if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					DebugLogs("UpdateManager DownloadEpisodeXML Exception", null);
				}
				// A failed download still lowers the count, so one missing file does not stop the
				// batch from completing; no file is saved for it.
				totalXMLToBeDownloaded--;
				if (totalXMLToBeDownloaded == 0 && OnEpisodeXMLDownloaded != null)
				{
					OnEpisodeXMLDownloaded(episodebucket, xmlname);
				}
			}
		});
	}
	private void SaveXMLToDataPathForEpisode(string xmlName, XDocument xDoc)
	{
		// Episode files go to the Episodelevels folder, separate from the SpecialLevels folder
		// used for paying-user levels.
		XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.Episodelevels.ToString(), true);
	}
	#endregion

	#region ShopDetails

	/// <summary>
	/// Writes one UserShopDetails row describing a shop visit, together with the player's purchase
	/// totals and progress. The gate requires a shop open count of 3 or more, AWS sync on and a
	/// connection.
	/// </summary>
	public void InsertUserShopDetails(string openFrom, float spentTime, string clickedInApp, int shopOpenBeforePurchase, string screenName)
	{
		if (Constants.AWSSync == true && UserProfile.instance.isInternetAvailable() && UserProfile.GetShopOpenCount() > 2)
		// Only send if user has opened shop atleast more than 2 times 
		{
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Local)
			{
				UserShopDetails shopData = new UserShopDetails();
				shopData.Unique_Id = UserProfile.uniqueId;
				shopData.TotalShopOpenCount = UserProfile.GetShopOpenCount();
				shopData.SpentTime = spentTime;
				// An empty or null clicked item is stored as "NA" rather than left blank.
				shopData.ClickedInApp = string.IsNullOrEmpty(clickedInApp) ? "NA" : clickedInApp;
				// IsPaying is 1 when the player has at least one in-app purchase and 0 otherwise,
				// taken from the same count as TotalInApp.
				shopData.IsPaying = UserProfile.GetTotalInAppCount()>0 ? 1 : 0;
				shopData.TotalInApp = UserProfile.GetTotalInAppCount(); 
				shopData.OpenFrom = openFrom;
				shopData.OpenBeforePurchase = shopOpenBeforePurchase;
				shopData.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
				// Dates come from the server time, not the device clock: OpenDate and UpdatedDate
				// hold only the day, UpdatedDateTime adds the time in 24-hour form.
				shopData.OpenDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
				shopData.ScreenName = screenName;
				shopData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
				shopData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
				Context.SaveAsync<UserShopDetails>(shopData, new DynamoDBOperationConfig(), (AmazonDynamoDBResult result) =>
					{
						if (result.Exception != null)
						{
							DebugLogs("InsertUserShopDetails", result.Exception.Message);
						}
					});
			}
			else
			{
				// While the user type is Local the row is not written; it is retried with the same
				// arguments once the check reports a non-Local type.
				StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
				{
					if (obj != IpAddressManager.GameUser.Local)
					{
						InsertUserShopDetails(openFrom, spentTime, clickedInApp, shopOpenBeforePurchase, screenName);
					}
				}));
			}
		}
	}
	#endregion
	#region ConstantsData
	/// <summary>
	/// Starts the paged scan of the constants table once the user type is known to be non-Local,
	/// deferring through CheckForLocalUser otherwise.
	/// </summary>
	public void GetAllConstantsValues()
	{
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Local)
		{
			GetAllConstantsValuesHelper(null);
		}
		else
		{
			StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
			{
				if (obj != IpAddressManager.GameUser.Local)
				{
					GetAllConstantsValues();
				}
			}));
		}
	}
	/// <summary>
	/// Scans the constants table one page at a time; a null start key begins at the first item and
	/// each following call passes the previous page's LastEvaluatedKey.
	/// </summary>
	public void GetAllConstantsValuesHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		// Input Values
		var request = new ScanRequest
		{
			TableName = "cc_constants",
			ExclusiveStartKey = lastKeyEvaluated
		};
		
		_client.ScanAsync(request, (result) =>
		{ 
			if (result.Exception == null)
			{
				foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
				{
					FillFBConstantsData(attributeList);
				}
				
				// A null or empty LastEvaluatedKey means the scan has reached the end, so the
				// recursion stops; a failed page also stops it without logging.
				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetAllConstantsValuesHelper(result.Response.LastEvaluatedKey);
				}
			}				
		});
	}
	
	/// <summary>
	/// Builds one constant from a scanned row using only its ConstantName and ConstantValue string
	/// attributes, then acts on a few known names.
	/// </summary>
	public void FillFBConstantsData(Dictionary<string, AttributeValue> attributeList)
	{
		FBConstantsData constantData = new FBConstantsData();
		foreach (KeyValuePair<string, AttributeValue> item in attributeList)
		{
			string attributeName = item.Key;
			AttributeValue value = item.Value;
			switch (attributeName)
			{
				case "ConstantName": constantData.ConstantName = value.S; break;
				case "ConstantValue": constantData.Value = value.S; break;
			}           
		}
		
		// An update-version constant counts only when its platform suffix matches UserProfile's
		// PlatForm string, so each device compares against its own store's version.
		if (constantData.ConstantName == FBConstants.Google_Update_Version.ToString() && UserProfile.instance.PlatForm == "Google")
		{
			CheckForGameUpdate(constantData.Value);
		}
		else if (constantData.ConstantName == FBConstants.Amazon_Update_Version.ToString() && UserProfile.instance.PlatForm == "Amazon")
		{
			CheckForGameUpdate(constantData.Value);
		}
		else if (constantData.ConstantName == FBConstants.Samsung_Update_Version.ToString() && UserProfile.instance.PlatForm == "Samsung")
		{
			CheckForGameUpdate(constantData.Value);
		}
		else if (constantData.ConstantName == FBConstants.IOS_Update_Version.ToString() && UserProfile.instance.PlatForm == "IOS")
		{
			CheckForGameUpdate(constantData.Value);
		}
		
		else if (constantData.ConstantName == FBConstants.Session_Duration.ToString())
		{
			// Session duration must be an integer string, since int.Parse is used here.
			PlayerPrefs.SetInt("SessionDuration", int.Parse(constantData.Value));
		}
	}
	/// <summary>
	/// Reads the constants list from a PHP endpoint as JSON and stores each recognised constant in
	/// PlayerPrefs under a key equal to its constant name.
	/// </summary>
	private IEnumerator FBGetAllConstantsValuesHelper()
	{
		string url = FBDatabaseURL + "get_gp_constants.php";
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			// The payload is expected to hold a "data" list in which each element is a dictionary
			// of field names.
			if (dict.ContainsKey("data"))
			{
				List<object> listData = (List<object>)dict["data"];
				
				foreach (Dictionary<string, object> dictData in listData)
				{
				FBConstantsData constantData = new FBConstantsData();
					foreach (KeyValuePair<string, object> keyValuePair in dictData)
					{
						// Each field's value is itself a dictionary; every entry of it is written
						// to the field, so the last entry read is the one kept.
						Dictionary<string, object> dictDetail = (Dictionary<string, object>)keyValuePair.Value;
						foreach (KeyValuePair<string, object> item in dictDetail)
						{
							
							switch (keyValuePair.Key)
							{
								case "ConstantName":
									constantData.ConstantName = item.Value.ToString();
									break;
								case "ConstantValue":
									constantData.Value = item.Value.ToString();
									break;
							}
						}
					}
					// Retry averages, objective averages, the difficulty flag and the cap limit
					// are parsed as integers, while the star reward ranges are stored as raw
					// strings.
					if (constantData.ConstantName == FBConstants.Session_Duration.ToString())
					{
						PlayerPrefs.SetInt("SessionDuration", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_20.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_20", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_30.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_30", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_40.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_40", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_60.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_60", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_80.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_80", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_100.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_100", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_120.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_120", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_140.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_140", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_160.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_160", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_180.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_180", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.Star_1_Reward_Range.ToString())
					{
						// The star reward range values are kept as text because they are not
						// parsed here.
						PlayerPrefs.SetString("Star_1_Reward_Range", constantData.Value);
					}
					else if (constantData.ConstantName == FBConstants.Star_2_Reward_Range.ToString())
					{
						PlayerPrefs.SetString("Star_2_Reward_Range", constantData.Value);
					}
					else if (constantData.ConstantName == FBConstants.Star_3_Reward_Range.ToString())
					{
						PlayerPrefs.SetString("Star_3_Reward_Range", constantData.Value);
					}
					else if (constantData.ConstantName == FBConstants.Check_Level_Difficulty.ToString())
					{
						PlayerPrefs.SetInt("Check_Level_Difficulty", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.Level_20_to_25_Avg_Objective.ToString())
					{
						PlayerPrefs.SetInt("Level_20_to_25_Avg_Objective", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.Level_26_to_35_Avg_Objective.ToString())
					{
						PlayerPrefs.SetInt("Level_26_to_35_Avg_Objective", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.Level_36_to_50_Avg_Objective.ToString())
					{
						PlayerPrefs.SetInt("Level_36_to_50_Avg_Objective", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.LimitedOfferCapLimit.ToString())
					{
						PlayerPrefs.SetInt("LimitedOfferCapLimit", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_20_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_20_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_30_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_30_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_40_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_40_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_60_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_60_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_80_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_80_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_100_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_100_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_120_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_120_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_140_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_140_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_160_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_160_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_180_Amazon.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_180_Amazon", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_20_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_20_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_30_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_30_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_40_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_40_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_60_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_60_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_80_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_80_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_100_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_100_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_120_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_120_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_140_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_140_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_160_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_160_Samsung", int.Parse(constantData.Value));
					}
					else if (constantData.ConstantName == FBConstants.AvgRetry_LevelUpto_180_Samsung.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_180_Samsung", int.Parse(constantData.Value));
					}                   
				}
			}
		}
		else
		{
			// A request error only logs; previously stored PlayerPrefs values stay in place.
			Debug.LogError("get constant data error = " + www.error);
		}
	}

	/// <summary>
	/// Compares versions by deleting the dots and reading what remains as an integer, so "1.2.3"
	/// becomes 123; a server value above the app's sets doShowUpdateScreen.
	/// </summary>
	void CheckForGameUpdate(string retrievedVersion)
	{
		if (retrievedVersion != null)
		{
			int appVersionServer = 0;
			// A version string that does not parse leaves 0, so an unreadable server value never
			// triggers the update screen.
			int.TryParse(retrievedVersion.Replace(".", string.Empty), out appVersionServer);

			int appVersionGame = 0;
			int.TryParse(UserProfile.instance.AppVersion.Replace(".", string.Empty), out appVersionGame);

			if (appVersionGame < appVersionServer)
			{
				UserProfile.instance.doShowUpdateScreen = true;
			}
		}
	}
	#endregion
	#region! Level Gift Event

	/// <summary>
	/// Decodes PNG or JPG bytes into a texture; the 2x2 size is only a starting size, as LoadImage
	/// resizes the texture to the decoded image.
	/// </summary>
	public Texture2D bytesToTexture2D(byte[] imageBytes)
	{
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(imageBytes);
		return tex;
	}

	#endregion

	#region AntiCheatToolKit
	/// <summary>
	/// Records one detected cheat with the user id and server timestamp; unlike the other writes,
	/// this one has no Local user-type check.
	/// </summary>
	public void InsertAntiCheatData(string detectedCheat)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			AntiCheatToolKitData cheatData = new AntiCheatToolKitData();
			cheatData.UniqueId = UserProfile.uniqueId;
			cheatData.CheatingDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
			cheatData.CheatingType = detectedCheat;
			Context.SaveAsync<AntiCheatToolKitData>(cheatData, (AmazonDynamoDBResult result) =>
				{
				if (result.Exception != null)
					{
					DebugLogs("InsertAntiCheatData SaveAsync", result.Exception.Message);
					}
				});
		}
	}

	#endregion


	#region Episode Level Event
	/// <summary>
	/// Refreshes the active gift event list, scanning the server only when no gift event levels are
	/// stored locally.
	/// </summary>
	public void GetEpisodeLevelEventDetails()
	{
		if (Constants.AWSSync == true && UserProfile.instance.isInternetAvailable())
		{
			// The list is replaced before any scan, so pages from a new scan never mix with
			// results from an earlier one.
			lstEpisodeLevelEvents = null;
			lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails>();

			if (string.IsNullOrEmpty(PlayerPrefs.GetString("GiftEventLevels", string.Empty)))
			{
				// If Completion not checking server again untill event endTime out
				DateTime giftEventTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
				// A missing or unparsable stored completion time makes TryParse yield
				// DateTime.MinValue, which is in the past, so the scan runs.
				DateTime.TryParse(PlayerPrefs.GetString("GiftEventCompleteTime", string.Empty), out giftEventTime);
				// While the stored completion time is still ahead of server time, no scan is made.
				if (giftEventTime > Singleton<IpAddressManager>.Instance.GetCurrentServerTime())
				{
				}
				else
				{
					GetEpisodeLevelEventDetailsHelper(null);
				}
			}
			else
			{
				// Gift event levels already stored locally mean an event is assigned, so the
				// controller is initialised from that state instead.
				Singleton<LevelGiftEventController>.Instance.InitLevelGiftEvent();
			}
		}
	}
	/// <summary>
	/// Scans the gift event table for rows where StartDate &lt;= now &lt; EndDate, one page per
	/// call, and assigns the event after the last page.
	/// </summary>
	public void GetEpisodeLevelEventDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		// Input Values
		var request = new ScanRequest
		{
			TableName = "cc_gift_tournament_details",
			ExclusiveStartKey = lastKeyEvaluated,
			ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
				{":val", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") }}
			},
			FilterExpression = "StartDate <= :val AND EndDate > :val"
		};
		
		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
				{
					FillEpisodeLevelEventData(attributeList);
				}
				
				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetEpisodeLevelEventDetailsHelper(result.Response.LastEvaluatedKey);
				}
				else
				{
					// An event is assigned only when exactly one active event was found; none or
					// several leave nothing assigned.
					if (lstEpisodeLevelEvents.Count == 1)
					{
						DateTime endTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
						// An unparsable EndDate gives DateTime.MinValue, making diff negative so
						// the event is not assigned.
						DateTime.TryParse(lstEpisodeLevelEvents[0].EndDate, out endTime);
						TimeSpan diff = endTime - Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
						
						int hoursLeft = 2;
						if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local)
						{
							hoursLeft = 0;
						}
						// Example: an event ending in 1.5 hours is skipped for other user types
						// because 1.5 < 2, but is assigned for a Local user whose threshold is 0.
						if (diff.TotalHours >= hoursLeft)
						{
							PlayerPrefs.SetString("GiftEventId", lstEpisodeLevelEvents[0].Id.ToString());
							Singleton<LevelGiftEventController>.Instance.GiftEventRewards = lstEpisodeLevelEvents[0].Rewards;
							Singleton<LevelGiftEventController>.Instance.GiftEventCompletionTime = lstEpisodeLevelEvents[0].EndDate;
							Singleton<LevelGiftEventController>.Instance.AssignLevelGiftEvent(lstEpisodeLevelEvents[0].Level_CapLimit_1, lstEpisodeLevelEvents[0].Level_CapLimit_2, lstEpisodeLevelEvents[0].Level_CapLimit_3, lstEpisodeLevelEvents[0].Id, diff.TotalHours);
						}
					}
				}
			}
		});    
	}

	#endregion
}
