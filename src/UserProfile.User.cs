using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Who the player is (id, name, avatar, age), the profile file (UserData.xml: first and active
/// playing days, spent amount, installed games, purchases) and the clock the events use.
/// </summary>
public partial class UserProfile
{
	#region USER
	public static string uniqueId = string.Empty;
	public static string UserEmailId = "NA";
	public static string UserName = "Guest User";
	public static int avatarId = 1;
	public static int Me_Age;
	/// <summary>Seconds a server request may take before the game gives up waiting.</summary>
	public static float DefaultThresoldTime = 10f;
	public static DateTime firstPlayingDay = DateTime.UtcNow;
	public static List<UserPurchaseDetails> PurchaseDetails = new List<UserPurchaseDetails>();
	/// <summary>The studio's other games offered in the cross-promotion screens, in order.</summary>
	public static List<OtherGamesBanner> SpotAdPriorityList = new List<OtherGamesBanner>();

	public UserAvatar AvatarDetails;
	public string AppVersion;
	public string PlatForm;
	public string DeviceInfo;
	/// <summary>Upper-case titles of the studio's games found installed, comma separated.</summary>
	public string OtherInstalledGames = string.Empty;
	public string PayingUserType = "Normal";
	/// <summary>The sale offered on the map, and how many times it may be shown ("&lt;sale&gt;Count").</summary>
	public string currentSale = "HolidaySale";
	public int currentSaleCount;
	public float GameLoadingTime;
	public bool doShowUpdateScreen;
	public XDocument xdoc_userData;
	#endregion

	const string DateFormat = "yyyy-MM-dd HH':'mm':'ss";
	static readonly PropertyInfo[] purchaseProperties = typeof(UserPurchaseDetails).GetProperties(BindingFlags.Public | BindingFlags.Instance);

	void LoadUserPrefs()
	{
		uniqueId = PlayerPrefs.GetString("UserUniqueId", string.Empty);
		UserEmailId = PlayerPrefs.GetString("UserEmailId", "NA");
		UserName = PlayerPrefs.GetString("GameUserName", "Guest User");
		avatarId = PlayerPrefs.GetInt("AvatarID", 1);
		Me_Age = PlayerPrefs.GetInt("userage", 0);
		// A saved age sets the leaderboard and the cloud sync as EnterAge set them when it was given.
		if (PlayerPrefs.HasKey("userage"))
		{
			Constants.isAgeAbove13 = Me_Age >= 13;
			if (!Constants.isAgeAbove13)
				Constants.AWSSync = false;
		}
		LastUnlokedLevel = PlayerPrefs.GetInt("LastUnlokedLevel", 1);
		CurrencyBalance = PlayerPrefs.GetInt("CurrencyBalance", 0);

		AppVersion = Application.version;
		PlatForm = Application.platform == RuntimePlatform.IPhonePlayer ? "IOS" : "Google";
		DeviceInfo = Application.platform + " " + Environment.OSVersion;
		GameLoadingTime = Time.realtimeSinceStartup;
		if (AvatarDetails == null)
			AvatarDetails = ScriptableObject.CreateInstance<UserAvatar>();
	}

	#region PROFILE_FILE
	static XDocument NewUserXml()
	{
		return new XDocument(new XElement("UserData",
			new XElement("TotalSpentAmount", new XAttribute("value", "0")),
			new XElement("ActivePlayingDay", new XAttribute("value", "0")),
			new XElement("LastPlayedDate", new XAttribute("value", string.Empty)),
			new XElement("FirstPlayingDay", new XAttribute("value", DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture))),
			new XElement("InstalledGames", new XAttribute("value", string.Empty)),
			new XElement("PurchaseDetails")));
	}

	void LoadUserXml()
	{
		xdoc_userData = XMLParser.ParseXML(UserXmlName, XMLParser.FileLocation.PersistantResource, false, "None");
		if (xdoc_userData == null || xdoc_userData.Root == null)
			xdoc_userData = NewUserXml();
		// A file from an older build may miss elements; they get their defaults.
		foreach (XElement element in NewUserXml().Root.Elements())
			if (xdoc_userData.Root.Element(element.Name) == null)
				xdoc_userData.Root.Add(element);

		DateTime first;
		firstPlayingDay = DateTime.TryParseExact(UserValue("FirstPlayingDay"), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out first) ? first : DateTime.UtcNow;
		OtherInstalledGames = UserValue("InstalledGames");
		PurchaseDetails = new List<UserPurchaseDetails>();
		foreach (XElement row in xdoc_userData.Root.Element("PurchaseDetails").Elements("Purchase"))
		{
			UserPurchaseDetails purchase = new UserPurchaseDetails();
			FillFromElement(row, purchase, purchaseProperties);
			PurchaseDetails.Add(purchase);
		}

		CountActiveDay();
		SaveAllXML(XmlToSave.UserXml);
	}

	string UserValue(string name)
	{
		return (string)xdoc_userData.Root.Element(name).Attribute("value") ?? string.Empty;
	}

	void SetUserValue(string name, string value)
	{
		xdoc_userData.Root.Element(name).SetAttributeValue("value", value);
	}

	/// <summary>
	/// A day on which the game is played counts once in ActivePlayingDay.
	/// </summary>
	void CountActiveDay()
	{
		DateTime last;
		bool playedToday = DateTime.TryParseExact(UserValue("LastPlayedDate"), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out last) && last.Date == DateTime.UtcNow.Date;
		if (playedToday)
			return;
		int days;
		int.TryParse(UserValue("ActivePlayingDay"), out days);
		SetUserValue("ActivePlayingDay", (days + 1).ToString(CultureInfo.InvariantCulture));
		SetUserValue("LastPlayedDate", DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture));
	}

	/// <summary>Days since the first day played; the first day is day 1.</summary>
	public int GetPlayingDay()
	{
		return (int)(DateTime.UtcNow.Date - firstPlayingDay.Date).TotalDays + 1;
	}

	/// <summary>Takes the first playing day kept on the server ("yyyy-MM-dd HH:mm:ss").</summary>
	public void SetPlayingDay(string firstDay)
	{
		DateTime day;
		if (!DateTime.TryParseExact(firstDay, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
			return;
		firstPlayingDay = day;
		SetUserValue("FirstPlayingDay", day.ToString(DateFormat, CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Takes the active-day count kept on the server; today still counts once.
	/// </summary>
	public static void UpdateActiveDaysPrefs(string lastPlayedDate, int activeDays, bool doSave)
	{
		UserProfile profile = instance;
		DateTime last;
		profile.SetUserValue("ActivePlayingDay", activeDays.ToString(CultureInfo.InvariantCulture));
		profile.SetUserValue("LastPlayedDate", DateTime.TryParse(lastPlayedDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out last) ? last.ToString(DateFormat, CultureInfo.InvariantCulture) : string.Empty);
		profile.CountActiveDay();
		if (doSave)
			profile.SaveAllXML(XmlToSave.UserXml);
	}

	/// <summary>
	/// Money spent in the shop: replaced by the server's total, or added to by a purchase.
	/// </summary>
	public static void UpdateSpentAmount(float amount, bool isReplace)
	{
		UserProfile profile = instance;
		float spent;
		float.TryParse(profile.UserValue("TotalSpentAmount"), NumberStyles.Float, CultureInfo.InvariantCulture, out spent);
		spent = isReplace ? amount : spent + amount;
		profile.SetUserValue("TotalSpentAmount", spent.ToString(CultureInfo.InvariantCulture));
		profile.SaveAllXML(XmlToSave.UserXml);
	}

	/// <summary>Records one of the studio's games as installed.</summary>
	public void AddInstalledGames(string game)
	{
		if (string.IsNullOrEmpty(game) || game.Trim() == string.Empty)
			return;
		List<string> games = OtherInstalledGames.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
		string title = game.Trim().ToUpper();
		if (games.Contains(title))
			return;
		games.Add(title);
		OtherInstalledGames = string.Join(",", games.ToArray());
		SetUserValue("InstalledGames", OtherInstalledGames);
		SaveAllXML(XmlToSave.UserXml);
	}

	/// <summary>
	/// Games recorded as installed are not offered again: with doRemove they leave the
	/// cross-promotion list.
	/// </summary>
	public void CheckIfOtherGameInstalled(bool doRemove)
	{
		if (!doRemove)
			return;
		List<string> games = OtherInstalledGames.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
		SpotAdPriorityList.RemoveAll(o => o != null && o.GameName != null && games.Contains(o.GameName.ToUpper()));
	}

	/// <summary>Keeps a purchase (an older one brought from the server, or a new one).</summary>
	public void AddOldPurchaseDeteilsInXML(UserPurchaseDetails purchase)
	{
		if (purchase == null || (!string.IsNullOrEmpty(purchase.Order_Id) && PurchaseDetails.Exists(o => o.Order_Id == purchase.Order_Id)))
			return;
		PurchaseDetails.Add(purchase);
		xdoc_userData.Root.Element("PurchaseDetails").Add(ToElement("Purchase", purchase, purchaseProperties));
		SaveAllXML(XmlToSave.UserXml);
	}

	/// <summary>Deletes the profile file and starts a new one.</summary>
	public void DeleteUserData()
	{
		System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, UserXmlName));
		xdoc_userData = NewUserXml();
		LoadUserXmlFromMemory();
	}

	void LoadUserXmlFromMemory()
	{
		firstPlayingDay = DateTime.UtcNow;
		OtherInstalledGames = string.Empty;
		PurchaseDetails = new List<UserPurchaseDetails>();
		CountActiveDay();
		SaveAllXML(XmlToSave.UserXml);
	}
	#endregion

	#region NAME
	/// <summary>
	/// The short form of a player id (the player's own when none is given) shown to players: the
	/// last two parts, "b-c" of "region:a-b-c".
	/// </summary>
	public string GetShortUniqueId(string playerId = null)
	{
		string fullId = playerId ?? uniqueId;
		if (string.IsNullOrEmpty(fullId))
			return string.Empty;
		string id = fullId.Contains(':') ? fullId.Substring(fullId.IndexOf(':') + 1) : fullId;
		string[] parts = id.Split('-');
		return parts.Length >= 2 ? parts[parts.Length - 2] + "-" + parts[parts.Length - 1] : id;
	}

	/// <summary>The name the player chose, or the short id while they have none.</summary>
	public string GetUserName()
	{
		string name = PlayerPrefs.GetString("GameUserName", string.Empty);
		return (string.IsNullOrEmpty(name) || name == "Guest User") ? GetShortUniqueId() : name;
	}

	public void SetUserName(string name)
	{
		UserName = name;
		PlayerPrefs.SetString("GameUserName", name);
		PlayerPrefs.Save();
	}

	/// <summary>Opens the game's store page to rate it; the rate prompts then stop.</summary>
	public void OpenApplicationReviewPage()
	{
		PlayerPrefs.SetInt("RateUsDone", 1);
		Application.OpenURL("market://details?id=com.lannolin.christmascookie");
	}

	public bool isInternetAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	#endregion

	#region EVENT_TIME
	/// <summary>
	/// Now, in UTC: the server's time once it is known, otherwise the device clock through
	/// UnbiasedTime.
	/// </summary>
	public DateTime GetCurrentTime()
	{
		IpAddressManager ip = Singleton<IpAddressManager>.Instance;
		if (ip == null || ip.isLocalTimeUsed)
			return UnbiasedTime.Instance.Now().ToUniversalTime();
		return ip.GetCurrentServerTime();
	}

	/// <summary>
	/// When an event ends. With the server's time it is the server's end time; with the device
	/// clock it is the end saved under unbiasedPrefKey when the event started (the device clock
	/// plus the time that was left).
	/// </summary>
	public DateTime GetEventCompletionTime(string endTime, string unbiasedPrefKey)
	{
		IpAddressManager ip = Singleton<IpAddressManager>.Instance;
		string value = endTime;
		if ((ip == null || ip.isLocalTimeUsed) && PlayerPrefs.HasKey(unbiasedPrefKey))
			value = PlayerPrefs.GetString(unbiasedPrefKey, endTime);

		DateTime time;
		if (DateTime.TryParse(value, out time) || DateTime.TryParse(endTime, out time))
			return time;
		return GetCurrentTime();
	}

	/// <summary>
	/// Ends the trophy tournament: its saved dates, rewards and progress are removed.
	/// </summary>
	public void EndTrophyTournament()
	{
		PlayerPrefs.DeleteKey("TrophyTournamentStarted");
		PlayerPrefs.DeleteKey("TrophyTournamentStartTime");
		PlayerPrefs.DeleteKey("TrophyTournamentEndTime");
		PlayerPrefs.DeleteKey("TrophyTournamentStartReward");
		PlayerPrefs.DeleteKey("TrophyEventCompleteUnbiased");
		PlayerPrefs.DeleteKey("TrophyStatus");
		PlayerPrefs.DeleteKey("TrophyLevelStatus");

		TrophyTournamentManager trophy = Singleton<TrophyTournamentManager>.Instance;
		if (trophy != null)
		{
			trophy.isTrophyRunning = false;
			trophy.TrophyStatusCount = 0;
		}
		TournamentManager tournament = Singleton<TournamentManager>.Instance;
		if (tournament != null)
			tournament.CurrentActiveTournaments.Remove(TournamentTypes.TrophyTournament);
	}
	#endregion
}
