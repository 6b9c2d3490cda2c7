/*
 * Holds the current offer's settings and state as a singleton and raises static events when an
 * offer or its countdown starts or ends; each Call method sets the matching flag first, so
 * handlers read the new state. Banner images are cached as files under
 * persistentDataPath/OfferBanners and loaded into per-type sprite groups. One second after
 * loading, the remote-config banner numbers are read into ImageToDisplay before
 * IsOfferBannerDownloaded turns true. OfferScreen reads the SKUs, type, discounts, title and
 * banners from here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfferController : Singleton<OfferController>
{
    public static event Action OnOfferCompleted;
    public static event Action OnOfferStarted;
    public static event Action OnOfferCountDownCompleted;
    public static event Action OnOfferCountDownStarted;

    [HideInInspector]
    public bool isOfferAvailable;

    [HideInInspector]
    public bool isOfferCountDownStarted;

    [HideInInspector]
    public int CurrentOfferShowCount;

    [HideInInspector]
    public int CurrentPurchaseCount;

    [HideInInspector]
    public int MaxOfferPopupShowCount = 2;

    [HideInInspector]
    public int MaxOfferPurchaseCount = 5;

    [HideInInspector]
    public int OfferDiscount;

    [HideInInspector]
    public int CoinsOfferDiscount;

    [HideInInspector]
    public bool OfferCountdownCompleted;

    [HideInInspector]
    public string OfferDynamoDBName = string.Empty;

    /// <summary>
    /// Compared with "Both" by OfferScreen to choose between two SKUs; any other value uses only
    /// the first SKU.
    /// </summary>
    [HideInInspector]
    public string OfferPurchaseType = string.Empty;

    [HideInInspector]
    public string OfferTitle = string.Empty;

    /// <summary>
    /// OfferScreen reads index 0 and, for type "Both", index 1, so the array needs that many
    /// entries.
    /// </summary>
    [HideInInspector]
    public string[] OfferInAppSkus = new string[0];

    [HideInInspector]
    public string OfferStartDate = string.Empty;

    [HideInInspector]
    public float OfferHours;

    /// <summary>
    /// Set only after the banners load and the banner numbers are read, so a reader seeing true
    /// finds ImageToDisplay filled for the loaded types.
    /// </summary>
    [HideInInspector]
    public bool IsOfferBannerDownloaded = false;

    /// <summary>
    /// Maps offer type ("Coin" or "Bundle") to a 1-based banner number from remote config; static,
    /// so it survives the controller; the remote values are read once per run.
    /// </summary>
    public static Dictionary<string, int> ImageToDisplay = new Dictionary<string, int>();

    [HideInInspector]
    public List<OfferBanner> bannerSpriteList = new List<OfferBanner>();

    /// <summary>
    /// Becomes true once the banner numbers were read with remote config ready, after which later
    /// calls do nothing.
    /// </summary>
    bool isFirebaseDataDownloaded = false;

    void OnEnable()
    {
        // The ready event triggers a banner-number read, which does work only if banners have
        // already loaded.
        FirebaseController.OnFirebaseRemoteConfigServiceReady += OnFirebaseRemoteConfigServiceReadyEvent;
    }

    void OnDisable()
    {
        FirebaseController.OnFirebaseRemoteConfigServiceReady -= OnFirebaseRemoteConfigServiceReadyEvent;
    }

    void OnFirebaseRemoteConfigServiceReadyEvent()
    {
        GetOfferbannerInfoFromFirebase();
    }

    public void GetOfferbannerInfoFromFirebase()
    {
        // Runs only after banners are loaded, because the keys come from the banner list; an empty
        // list, or a remote config not yet fetched, leaves the flag false so the ready event can
        // still read the remote values.
        if (!isFirebaseDataDownloaded && bannerSpriteList.Count > 0)
        {
            isFirebaseDataDownloaded = FirebaseController.remoteConfig.isServiceReady;

            for (int i = 0; i < bannerSpriteList.Count; i++)
            {
                int index;

                // The key is "offerbanner_" plus the lower-cased type, e.g. "Coin" reads
                // "offerbanner_coin".
                index = (int)FirebaseController.remoteConfig.GetLongValue("offerbanner_" + bannerSpriteList[i].OfferType.ToLower(), 1);

                // Add throws on a duplicate key, so a type already there (a default read before
                // the fetch) takes the new value instead.
                if (!ImageToDisplay.ContainsKey(bannerSpriteList[i].OfferType))
                {
                    ImageToDisplay.Add(bannerSpriteList[i].OfferType, index);
                }
                else
                {
                    ImageToDisplay[bannerSpriteList[i].OfferType] = index;
                }
            }
        }
    }

    public string GetOfferDynamoDbName()
    {
        return OfferDynamoDBName;
    }

    public string GetOfferType()
    {
        return OfferPurchaseType;
    }

    public string GetOfferTitle()
    {
        if (LocaleManager.instance.currentLocale.languageLocale != "EN")
        {
            return LocaleManager.instance.GetTextFromID("txtOfferTitle");
        }
        return OfferTitle;
    }

    public void ResetPopupShowCount()
    {
        CurrentOfferShowCount = 0;
    }

    public void UpdatePopupShowCount()
    {
        CurrentOfferShowCount++;
    }

    /// <summary>
    /// Counts purchases of the current offer; reaching MaxOfferPurchaseCount, e.g. on the fifth
    /// call with the default of 5, resets the stored offer data; the counter itself is not reset
    /// here.
    /// </summary>
    public void UpdateOfferPurchaseCount()
    {
        CurrentPurchaseCount++;
        if (CurrentPurchaseCount >= MaxOfferPurchaseCount)
        {
            DataBaseManager.Instance.ResetOfferData();
        }
    }

    /// <summary>
    /// Clears isOfferAvailable before raising the event, so handlers see the offer as over.
    /// </summary>
    public void CallOfferCompletedEvent()
    {
        Instance.isOfferAvailable = false;
        if (OnOfferCompleted != null)
        {
            OnOfferCompleted();
        }
    }

    public void CallOfferStartedEvent()
    {
        Instance.isOfferAvailable = true;
        if (OnOfferStarted != null)
        {
            OnOfferStarted();
        }
    }

    public void CallOfferCountDownCompletedEvent()
    {
        Instance.isOfferCountDownStarted = false;
        if (OnOfferCountDownCompleted != null)
        {
            OnOfferCountDownCompleted();
        }
    }

    public void CallOfferCountDownStartedEvent()
    {
        Instance.isOfferCountDownStarted = true;
        if (OnOfferCountDownStarted != null)
        {
            OnOfferCountDownStarted();
        }
    }

    /// <summary>
    /// Schedules the offer notification only while the countdown runs, with more than 15 s left,
    /// after the app has run over 10 s, with notifications enabled (PlayerPrefs default 1) and
    /// outside creator mode; time is the remaining seconds, as TimerController passes on pause.
    /// </summary>
    public void SetOfferNotification(double time)
    {
        if (isOfferCountDownStarted && time > 15.0f && Time.realtimeSinceStartup > 10.0f && PlayerPrefs.GetInt("notificationsEnabled", 1) == 1 && !GameEditor.withCreator)
        {
            NotificationController.instance.setNotification((float)time, Constants.GameName, LocaleManager.instance.GetTextFromID("txtSaleNotification1"), "OFFER", "1", "OFFER", "lannolin_christmascookie", "Default");
        }
    }


    public bool CheckIfBannerExists(string bannerName)
    {
        if (System.IO.File.Exists(Application.persistentDataPath + "/OfferBanners/" + bannerName))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Creates the folder on first use and writes the texture as PNG; a file with the same name is
    /// overwritten.
    /// </summary>
    public void SaveBannerToPath(Texture2D texture, string filename)
    {
        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(Application.persistentDataPath + "/OfferBanners");
        if (!dir.Exists)
        {
            dir.Create(); //Directory does not exist, hence create.
        }

        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/OfferBanners/" + filename, texture.EncodeToPNG());
    }

    /// <summary>
    /// The sprite covers the whole texture with a centered pivot and takes the texture's name,
    /// which LoadOfferBannerSprites uses to sort it by type.
    /// </summary>
    private Sprite CreateBannerSprite(Texture2D banner)
    {
        Sprite spr = Sprite.Create(banner, new Rect(0, 0, banner.width, banner.height), new Vector2(0.5f, 0.5f));
        spr.name = banner.name;

        return spr;
    }

    /// <summary>
    /// Returns null when the file is missing; otherwise LoadImage resizes the 4x4 placeholder to
    /// the decoded image.
    /// </summary>
    Texture2D LoadTextureFromFile(string filename)
    {
        Texture2D tex = null;

        if (System.IO.File.Exists(Application.persistentDataPath + "/OfferBanners/" + filename))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/OfferBanners/" + filename);

            tex = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            tex.LoadImage(bytes);
        }

        return tex;
    }

    /// <summary>
    /// Rebuilds bannerSpriteList from every file in the folder: a name containing "Coin" joins the
    /// Coin group, otherwise one containing "Bundle" joins the Bundle group, and other files are
    /// dropped. The first image of a type creates its group and later ones are appended in the
    /// order GetFiles returns them, which sets the 1-based numbers ImageToDisplay refers to.
    /// </summary>
    public void LoadOfferBannerSprites(string folderName = "OfferBanners")
    {
        bannerSpriteList = null;
        bannerSpriteList = new List<OfferBanner>();

        Sprite bannerSprite = null;

        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(Application.persistentDataPath + "/" + folderName);
        if (!dir.Exists)
        {
            dir.Create(); //Directory does not exist, hence create.
        }

        foreach (System.IO.FileInfo file in dir.GetFiles())
        {
            Texture2D tex = LoadTextureFromFile(file.Name);
            tex.name = file.Name;
            bannerSprite = CreateBannerSprite(tex);

            if (bannerSprite.name.Contains("Coin"))
            {
                int index = bannerSpriteList.FindIndex(f => f.OfferType == "Coin");
                if (index < 0)
                {
                    bannerSpriteList.Add(new OfferBanner("Coin", bannerSprite));
                }
                else
                {
                    bannerSpriteList[index].ImageList.Add(bannerSprite);
                }
            }
            else if (bannerSprite.name.Contains("Bundle"))
            {
                int index = bannerSpriteList.FindIndex(f => f.OfferType == "Bundle");
                if (index < 0)
                {
                    bannerSpriteList.Add(new OfferBanner("Bundle", bannerSprite));
                }
                else
                {
                    bannerSpriteList[index].ImageList.Add(bannerSprite);
                }
            }

        }

        // After one second the banner numbers are read and then IsOfferBannerDownloaded is set;
        // calling this again replaces the list.
        Invoke("SetIsOfferBannerDownloaded", 1.0f);
    }

    void SetIsOfferBannerDownloaded()
    {
        // Reading the numbers before raising the flag keeps OfferScreen from looking up
        // ImageToDisplay before it is filled for the loaded types.
        GetOfferbannerInfoFromFirebase();
        IsOfferBannerDownloaded = true;
    }
}

/// <summary>
/// Banner group for one offer type; its list order gives the 1-based numbers used by
/// ImageToDisplay.
/// </summary>
[System.Serializable]
public class OfferBanner
{
    public string OfferType;
    public List<Sprite> ImageList = new List<Sprite>();

    public OfferBanner() { }

    public OfferBanner(string _offertype, Sprite _image)
    {
        OfferType = _offertype;
        ImageList.Add(_image);
    }

    public OfferBanner(string _offertype)
    {
        OfferType = _offertype;
    }
}
