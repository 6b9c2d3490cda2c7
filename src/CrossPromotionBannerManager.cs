/*
 * Turns PNG files saved under persistentDataPath/Banners into sprites for cross-promotion.
 * CheckAndLoadBanners keeps big/small pairs per game title and banner id in lstLocalBanners,
 * skipping installed or clicked games, and ShuffleLocalBanner picks a random complete pair into
 * LastShowedBanner. LoadSpotAdSprites groups the same files by matching them against
 * UserProfile.SpotAdPriorityList, then signals SpotAdsManager and OnSpotAdBannerDownloaded a
 * second later. DownloadSpotAdbannerInfoFromFirebase fills the static ImageToDisplay map from
 * remote config.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// One promoted game's banner pair, keyed by BannerId and GameTitle; either sprite may stay null
/// until its file is loaded.
/// </summary>
[System.Serializable]
public class LocalBannersData
{
    public string BannerId;
    public string GameTitle;
    public Sprite BigBanner;
    public Sprite SmallBanner;

    public LocalBannersData()
    { }

    public LocalBannersData(string _bannerId, string _title, Sprite _bigBanner, Sprite _smallBanner)
    {
        BannerId = _bannerId;
        GameTitle = _title;
        BigBanner = _bigBanner;
        SmallBanner = _smallBanner;
    }
}



public class CrossPromotionBannerManager : Singleton<CrossPromotionBannerManager>
{
    #region public variables
    /// <summary>
    /// Current pick of ShuffleLocalBanner, or null when no entry has both sprites;
    /// ReleaseBannerSprite never frees this entry's sprites.
    /// </summary>
    [SerializeField]
    public LocalBannersData LastShowedBanner;

    [HideInInspector]
    public bool isSpriteLoaderCalled;
    public static event System.Action OnSpotAdBannerDownloaded;
    /// <summary>
    /// Static, so shared across instances: maps a game name to the remote config value under
    /// spotad_banner_&lt;name&gt;, or to 1 when offline.
    /// </summary>
    public static Dictionary<string, int> ImageToDisplay = new Dictionary<string, int>();
    #endregion

    #region private variables
    [SerializeField]
    private List<LocalBannersData> lstLocalBanners = new List<LocalBannersData>();

    /// <summary>
    /// Set on the first successful online fill so it runs once per instance; the offline branch has
    /// no such guard.
    /// </summary>
    private bool isFirebaseDataDownloaded;

    [HideInInspector]
    public List<SpotAdIconAndBanner> spotAdSpriteList = new List<SpotAdIconAndBanner>();
    #endregion


    void OnEnable()
    {
        FirebaseController.OnFirebaseRemoteConfigServiceReady += OnFirebaseRemoteConfigServiceReadyEvent;
    }

    void OnDisable()
    {
        FirebaseController.OnFirebaseRemoteConfigServiceReady -= OnFirebaseRemoteConfigServiceReadyEvent;
    }


    /// <summary>
    /// Counts every file in the folder, whatever its extension: with 6 files and
    /// numberOfImagesToDownload at 8 the result is false, and a missing folder also gives false.
    /// </summary>
    public bool CheckForBannerCount()
    {
        // create the/ directory info object for the given directory
        var dir = new DirectoryInfo(Application.persistentDataPath + "/Banners");
        if (dir.Exists)
        {
            if (dir.GetFiles().Length >= DataBaseManager.Instance.numberOfImagesToDownload)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    void OnFirebaseRemoteConfigServiceReadyEvent()
    {

    }

    #region firebase code

    public void DownloadSpotAdbannerInfoFromFirebase()
    {
        // The online fill needs remote config ready, enough banner files, a profile and a
        // non-empty priority list; if any of these fails while the internet is reachable,
        // ImageToDisplay stays as it is.
        if (FirebaseController.remoteConfig.isServiceReady && !isFirebaseDataDownloaded && CheckForBannerCount() && UserProfile.instance != null && UserProfile.SpotAdPriorityList.Count > 0 && UserProfile.instance.isInternetAvailable())
        {
            isFirebaseDataDownloaded = true;
            foreach (OtherGamesBanner ad in UserProfile.SpotAdPriorityList)
            {
                // The remote value is read as a long and cast to int; 1 is passed as the fallback.
                int gameId = (int)FirebaseController.remoteConfig.GetLongValue("spotad_banner_" + ad.GameName, 1);


                // Existing keys are overwritten, so each game keeps only its latest value.
                if (!ImageToDisplay.ContainsKey(ad.GameName))
                {
                    ImageToDisplay.Add(ad.GameName, gameId);
                }
                else
                {
                    ImageToDisplay[ad.GameName] = gameId;
                }
            }
        }
        else if(UserProfile.instance != null && !UserProfile.instance.isInternetAvailable())
        {
            // Offline, every listed game is reset to 1 on each call.
            foreach (OtherGamesBanner ad in UserProfile.SpotAdPriorityList)
            {


                if (!ImageToDisplay.ContainsKey(ad.GameName))
                {
                    ImageToDisplay.Add(ad.GameName, 1);
                }
                else
                {
                    ImageToDisplay[ad.GameName] = 1;
                }
            }
        }
    }
    #endregion

    void Awake()
    {

    }

    /// <summary>
    /// Writes the texture as PNG, replacing any file of the same name, then rescans the whole
    /// folder, so every banner file is reloaded, not only the new one.
    /// </summary>
    public void SaveBannerToPath(Texture2D texture, string filename)
    {
        // create the/ directory info object for the given directory
        var dir = new DirectoryInfo(Application.persistentDataPath + "/Banners");
        if (!dir.Exists)
        {
            dir.Create();
        }
        // Write PNG File with byte[]
        File.WriteAllBytes(Application.persistentDataPath + "/Banners/" + filename, texture.EncodeToPNG());
        CheckAndLoadBanners();
    }

    public bool CheckIfBannerExists(string bannerName)
    {
        if (File.Exists(Application.persistentDataPath + "/Banners/" + bannerName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drops .png and splits on '-': "Racer-a-b-12-big.png" gives title Racer from part 0 and id 12
    /// from part 3, and "big" anywhere in the name selects the big slot, anything else the small
    /// one. Names with fewer than four parts throw an index error.
    /// </summary>
    void CheckAndLoadBanners(string folderName = "Banners")
    {
        var dir = new DirectoryInfo(Application.persistentDataPath + "/" + folderName);
        if (!dir.Exists)
        {
            dir.Create();
        }
        foreach (FileInfo file in dir.GetFiles())
        {
            string[] bannerData = file.Name.Replace(".png", string.Empty).Trim().Split('-');
            Texture2D tex = LoadTextureFromFile(file.Name);
            tex.name = file.Name;

            // Both checks use the upper-cased title; an installed game or a nonzero Clicked_ value
            // drops the file and destroys its texture.
            if (!(UserProfile.instance.OtherInstalledGames.Contains(bannerData[0].ToUpper())) && PlayerPrefs.GetInt("Clicked_" + bannerData[0].ToUpper(), 0) == 0)
            {
                // Matching uses the title as written in the file name, not upper-cased, plus the
                // banner id.
                int index = lstLocalBanners.FindIndex(f => f.BannerId == bannerData[3] && f.GameTitle == bannerData[0]);


                if (index > -1)
                {
                    if (file.Name.Contains("big"))
                    {
                        // The old sprite and its texture are freed before replacement so repeated
                        // rescans do not pile up textures.
                        ReleaseBannerSprite(lstLocalBanners[index].BigBanner, lstLocalBanners[index]);
                        lstLocalBanners[index].BigBanner = CreateBannerSprite(tex);
                    }
                    else
                    {
                        ReleaseBannerSprite(lstLocalBanners[index].SmallBanner, lstLocalBanners[index]);
                        lstLocalBanners[index].SmallBanner = CreateBannerSprite(tex);
                    }
                }
                else
                {
                    // A new entry gets one slot; the other fills when the partner file is reached,
                    // and ShuffleLocalBanner needs both.
                    LocalBannersData bannerInfo = new LocalBannersData();
                    bannerInfo.BannerId = bannerData[3];
                    bannerInfo.GameTitle = bannerData[0];
                    if (file.Name.Contains("big"))
                    {
                        bannerInfo.BigBanner = CreateBannerSprite(tex);
                    }
                    else
                    {
                        bannerInfo.SmallBanner = CreateBannerSprite(tex);
                    }
                    lstLocalBanners.Add(bannerInfo);
                }
            }
            else
            {
                Destroy(tex);
            }
        }
    }

    /// <summary>
    /// Rebuilds spotAdSpriteList on each call. A file joins a group when an entry's BannerName or
    /// IconName contains its name; banner names are checked first, and the first matching entry in
    /// priority order wins because of the break. Sprites from files matching no entry are not kept.
    /// </summary>
    public void LoadSpotAdSprites(string folderName = "Banners")
    {

        spotAdSpriteList = null;
        spotAdSpriteList = new List<SpotAdIconAndBanner>();
        var dir = new DirectoryInfo(Application.persistentDataPath + "/" + folderName);
        if (!dir.Exists)
        {
            dir.Create();
        }

        foreach (FileInfo file in dir.GetFiles())
        {
            Texture2D tex = LoadTextureFromFile(file.Name);
            tex.name = file.Name;
            Sprite Gamebanner = CreateBannerSprite(tex);

            foreach (OtherGamesBanner bannerList in UserProfile.SpotAdPriorityList)
            {
                if (bannerList.BannerName.Contains(tex.name) || tex.name == bannerList.BannerName)
                {
                    if (spotAdSpriteList.Count > 0)
                    {
                        // Groups are keyed by game name and image type, so one game can hold a
                        // Banner group and an Icon group, each with several sprites.
                        int index = spotAdSpriteList.FindIndex(f => f.GameName == bannerList.GameName && f.ImageType == "Banner");

                        if (index > -1)
                        {
                            spotAdSpriteList[index].ImageList.Add(Gamebanner);
                        }
                        else
                        {

                            SpotAdIconAndBanner spotAD = new SpotAdIconAndBanner();
                            spotAD.GameName = bannerList.GameName;
                            spotAD.ImageType = "Banner";
                            spotAD.ImageList.Add(Gamebanner);

                            spotAdSpriteList.Add(spotAD);
                        }
                    }
                    else
                    {

                        SpotAdIconAndBanner spotAD = new SpotAdIconAndBanner();
                        spotAD.GameName = bannerList.GameName;
                        spotAD.ImageType = "Banner";
                        spotAD.ImageList.Add(Gamebanner);

                        spotAdSpriteList.Add(spotAD);
                    }
                    break;
                }
                else if (bannerList.IconName.Contains(tex.name) || tex.name == bannerList.IconName)
                {

                    if (spotAdSpriteList.Count > 0)
                    {
                        int index = spotAdSpriteList.FindIndex(f => f.GameName == bannerList.GameName && f.ImageType == "Icon");

                        if (index > -1)
                        {
                            spotAdSpriteList[index].ImageList.Add(Gamebanner);
                        }
                        else
                        {
                            SpotAdIconAndBanner spotAD = new SpotAdIconAndBanner();
                            spotAD.GameName = bannerList.GameName;
                            spotAD.ImageType = "Icon";
                            spotAD.ImageList.Add(Gamebanner);

                            spotAdSpriteList.Add(spotAD);
                        }
                    }
                    else
                    {
                        SpotAdIconAndBanner spotAD = new SpotAdIconAndBanner();
                        spotAD.GameName = bannerList.GameName;
                        spotAD.ImageType = "Icon";
                        spotAD.ImageList.Add(Gamebanner);

                        spotAdSpriteList.Add(spotAD);
                    }
                    break;
                }
            }
        }
        // The completion signal runs one second later through Invoke.
        Invoke("SetIsBannerDownloaded", 1f);
    }

    /// <summary>
    /// Marks SpotAdsManager ready before raising the static event, so listeners already see the
    /// flag set.
    /// </summary>
    void SetIsBannerDownloaded()
    {
        SpotAdsManager.instance.IsBannerDownloaded = true;
        if (OnSpotAdBannerDownloaded != null)
        {
            OnSpotAdBannerDownloaded();
        }
    }

    /// <summary>
    /// Removes every entry sharing LastShowedBanner's title, across all its banner ids, then picks
    /// again; LastShowedBanner must not be null here.
    /// </summary>
    public void RemoveClickedBanner()
    {
        lstLocalBanners.RemoveAll(f => f.GameTitle == LastShowedBanner.GameTitle);
        ShuffleLocalBanner();
    }

    public void ShuffleLocalBanner()
    {
        // Only entries with both sprites qualify. Integer Random.Range excludes its upper bound,
        // so with 3 candidates the index is 0, 1 or 2, and the previous pick may repeat.
        List<LocalBannersData> tempList = lstLocalBanners.FindAll(f => f.BigBanner != null && f.SmallBanner != null);

        if (tempList.Count > 0)
        {
            LastShowedBanner = tempList[Random.Range(0, tempList.Count)];
        }
        else
        {
            LastShowedBanner = null;
        }
    }

    Sprite CreateBannerSprite(Texture2D banner)
    {
        // Covers the whole texture with a centred pivot and takes the texture's name, which
        // callers set to the file name.
        Sprite newbanner = Sprite.Create(banner, new Rect(0f, 0f, banner.width, banner.height), new Vector2(0.5f, 0.5f));
        newbanner.name = banner.name;
        return newbanner;
    }

    /// <summary>
    /// Destroys the texture along with the sprite, since each texture here is loaded just to back
    /// one sprite.
    /// </summary>
    void ReleaseBannerSprite(Sprite sprite, LocalBannersData owner)
    {
        // The banner currently shown keeps its sprite, since it may still be on screen.
        if (sprite == null || owner == LastShowedBanner)
        {
            return;
        }
        Destroy(sprite.texture);
        Destroy(sprite);
    }

    /// <summary>
    /// Reads from the Banners folder whatever folder the caller scans, and returns null when the
    /// file is missing. The 4x4 RGBA32 texture without mipmaps is a placeholder; LoadImage resizes
    /// it to the PNG.
    /// </summary>
    Texture2D LoadTextureFromFile(string filename)
    {
        // Create a texture. Texture size does not matter, since
        // next we load PNG file to it
        Texture2D tex = null;
        // fileData is our PNG file bytes.
        if (File.Exists(Application.persistentDataPath + "/Banners/" + filename))
        {
            byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/Banners/" + filename);
            tex = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }

        return tex;
    }
}

/// <summary>
/// Sprites of one game and one image type, "Banner" or "Icon" as LoadSpotAdSprites sets it;
/// ImageList starts empty so any constructor can add to it.
/// </summary>
[System.Serializable]
public class SpotAdIconAndBanner
{
    public string GameName;
    public string ImageType;
    public List<Sprite> ImageList = new List<Sprite>();

    public SpotAdIconAndBanner()
    { }

    public SpotAdIconAndBanner(string _gameName, string _imageType, Sprite _image)
    {
        GameName = _gameName;
        ImageType = _imageType;
        ImageList.Add(_image);
    }

    public SpotAdIconAndBanner(string _gameName, string _imageType)
    {
        GameName = _gameName;
        ImageType = _imageType;
    }
}
