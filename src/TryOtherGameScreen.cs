/*
 * Builds one cross-promotion banner for each entry in the user's spot ad priority list, in one of
 * two layouts chosen by the object's name. "SpotAdPopup_new" is a swipe popup with index circles
 * and a shared download button; the other layout is a scrolling grid that is rearranged on
 * rotation. Each banner gets its sprite from the cross-promotion manager and click listeners. A
 * click resolves the tapped game, remembers its sprite name and opens its store page half a second
 * later. On disable with AWS sync on, it records that the popup was viewed and, if a banner was
 * clicked, which one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;
using System.IO;

public class TryOtherGameScreen : MonoBehaviour
{
    public GameObject GameBanner;
    public GameObject IndexCircle;
    public GameObject gamePanel;
    public GameObject circlePanel;
    public GameObject btnDownload;
    GameObject gamebanner, indexcircle;
    public Sprite circleEnable;
    public Sprite circleDisable;
    public ScrollRect scrollRect;
    /// <summary>
    /// Index of the last tapped game in the spot ads display list; -1 until a tap sets it, and read
    /// by OnDownload to build the store link.
    /// </summary>
    int Click_Index=-1;
    /// <summary>
    /// Either "PopupViewedFromLC" or "PopupViewedFromEpisode", chosen by the object name; sent with
    /// both analytics records on disable.
    /// </summary>
    string popupName=string.Empty;
    /// <summary>
    /// Sprite name of the last clicked banner; stays empty when nothing was clicked, so OnDisable
    /// skips the click record.
    /// </summary>
    string clickedBannerName=string.Empty;


    void OnEnable()
    {
        // Stripping "(Clone)" lets the name checks below match instantiated copies;
        // "TryOtherGameScreen(Clone)" becomes "TryOtherGameScreen".
        gameObject.name = gameObject.name.Replace("(Clone)",string.Empty);
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnScreenOrientationChange;
        StartCoroutine("ChangelayoutGroup", OrientationDetector.Instance.currentOrientation);
        SetBanners(); 

        // With exactly four entries the grid rows overlap by 10 units; any other count leaves a
        // 5-unit gap.
        if(UserProfile.SpotAdPriorityList.Count == 4){
            gamePanel.transform.GetComponent<GridLayoutGroup>().spacing = (new Vector2(0,-10));
        }else{
            gamePanel.transform.GetComponent<GridLayoutGroup>().spacing = (new Vector2(0,5));
        }

        // The popup keeps its grid anchors; the list variant pins the grid to top-centre at the
        // origin so banners stack downward.
        if (transform.name == "SpotAdPopup_new")
        {
            popupName = "PopupViewedFromLC";
        }
        else
        {
            gamePanel.transform.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
            gamePanel.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);
            gamePanel.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
            gamePanel.transform.localPosition = new Vector3(0, 0, 0);
            popupName = "PopupViewedFromEpisode";
        }
    }

    void OnDisable(){
        // Analytics are sent only when AWS sync is on, while the orientation handler is removed
        // either way.
        if (Constants.AWSSync)
        {
            // if any banner is clicked then update popup details and game name with banner number.
            string bannerName = string.IsNullOrEmpty(clickedBannerName) ? string.Empty : clickedBannerName;

            // The viewed record is sent even when nothing was clicked, with an empty banner name.
            DataBaseManager.Instance.UpdateIndividualDataForSpotAdPopupViewed(popupName, bannerName);

            if (bannerName != string.Empty || !string.IsNullOrEmpty(bannerName))
            {
                DataBaseManager.Instance.UpdateIndividualDataForSpotAdBannerClicked(popupName, bannerName);
            }
        }

        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnScreenOrientationChange;
    }

    void OrientationDetector_OnScreenOrientationChange(ScreenOrientation obj)
    {
        StartCoroutine("ChangelayoutGroup", obj);
    }

    IEnumerator ChangelayoutGroup(ScreenOrientation obj)
    {
        yield return new WaitForEndOfFrame();
        // Only the list variant reacts to rotation; the popup layout ignores orientation.
        if (transform.name == "TryOtherGameScreen")
        {
            // Landscape-left turns the grid into two fixed rows anchored at the left edge that
            // scroll horizontally; every other orientation gives one fixed column that scrolls
            // vertically.
            if (obj == ScreenOrientation.LandscapeLeft)
            {
                gamePanel.transform.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
                gamePanel.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.5f);
                gamePanel.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0.5f);
                gamePanel.transform.localPosition = new Vector3(0, 10, 0);
                gamePanel.transform.GetComponent<GridLayoutGroup>().spacing = new Vector2(50, 0);
                gamePanel.transform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(560, 245);
                gamePanel.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
                gamePanel.GetComponent<GridLayoutGroup>().constraintCount = 2;
                // Landscape scales the grid to 96% width and 98% height and insets the scroll view
                // 22 units on each side.
                gamePanel.transform.localScale = new Vector3(0.96f, 0.98f, 1);
                scrollRect.transform.GetComponent<RectTransform>().offsetMin = new Vector2(22f, 35);
                scrollRect.transform.GetComponent<RectTransform>().offsetMax = new Vector2(-22f, -75);
                scrollRect.vertical = false;
                scrollRect.horizontal = true;
                yield return new WaitForEndOfFrame();
            }
            else
            {
                gamePanel.transform.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
                gamePanel.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);
                gamePanel.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
                gamePanel.transform.localPosition = new Vector3(0, 0, 0);
                // Portrait reapplies the four-entry spacing rule, because landscape replaced the
                // spacing with 50 by 0.
                if (UserProfile.SpotAdPriorityList.Count == 4)
                {
                    gamePanel.transform.GetComponent<GridLayoutGroup>().spacing = (new Vector2(0, -10));
                }else{
                    gamePanel.transform.GetComponent<GridLayoutGroup>().spacing = (new Vector2(0, 5));
                }
                gamePanel.transform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(562, 245);
                gamePanel.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                gamePanel.GetComponent<GridLayoutGroup>().constraintCount = 1;
                gamePanel.transform.localScale = new Vector3(1, 1, 1);
                scrollRect.transform.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 50);
                scrollRect.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -75);
                scrollRect.vertical = true;
                scrollRect.horizontal = false;
            }
        }
    }

    /// <summary>
    /// Instantiates one banner per priority entry, in order, under the grid and names each after
    /// its game so later lookups by name find it, then sizes the popup.
    /// </summary>
    void SetBanners()
    {
        if(UserProfile.SpotAdPriorityList.Count == 4){
            gamePanel.transform.GetComponent<GridLayoutGroup>().spacing = (new Vector2(0,-10));
        }else{
            gamePanel.transform.GetComponent<GridLayoutGroup>().spacing = (new Vector2(0,5));
        }
        for (int i = 0; i < UserProfile.SpotAdPriorityList.Count; i++)
        {
            gamebanner = Instantiate(GameBanner);
            gamebanner.name = UserProfile.SpotAdPriorityList[i].GameName;
            gamebanner.transform.SetParent(gamePanel.transform);
            gamebanner.transform.localScale = new Vector3(1, 1, 1);

            if (transform.name == "SpotAdPopup_new")
            {
                indexcircle = Instantiate(IndexCircle);
                indexcircle.name = "Circle" + i.ToString();
                indexcircle.transform.SetParent(circlePanel.transform);
                indexcircle.transform.localScale = new Vector3(1, 1, 1);
                // The first circle starts enabled, marking the first banner as the one on screen.
                if (i == 0){
                    indexcircle.transform.GetComponent<Image>().sprite = circleEnable;
                }else{
                    indexcircle.transform.GetComponent<Image>().sprite = circleDisable;
                }
                // The display list is read at the same index i as the priority list, so both must
                // be in the same order and at least as long. In the popup, the single shared
                // button is relabelled if any listed app is installed.
                if (SpotAdsManager.instance.lstSpotAdsDisplay[i].isApplicationInstall)
                {
                    btnDownload.transform.Find("Text").GetComponent<Text>().setTextWithID("txtPlayNow1");
                }
            }else{
                if (SpotAdsManager.instance.lstSpotAdsDisplay[i].isApplicationInstall){
                    gamePanel.transform.Find(UserProfile.SpotAdPriorityList[i].GameName+"/btn-download/Text").GetComponent<Text>().setTextWithID("txtPlayNow1");
                }
            }

            // Only banner-type sprite sets are searched. The matching game's image list picks the
            // branch: more than one image uses the numbered one, exactly one uses it directly, and
            // none or no match hides the banner.
            List<SpotAdIconAndBanner> spriteArr = CrossPromotionBannerManager.Instance.spotAdSpriteList.FindAll(f => f.ImageType == "Banner");
            if (spriteArr != null)
            {
                var crossPromoList = spriteArr.Find(f => f.GameName == UserProfile.SpotAdPriorityList[i].GameName)?.ImageList;
                if (crossPromoList != null && crossPromoList.Count > 1)
                {
                    if (transform.name == "SpotAdPopup_new")
                    {
                        popupName = "PopupViewedFromLC";
                        // ImageToDisplay is keyed by game name and is 1-based. A value of 2 picks
                        // crossPromoList[1], and a number larger than the list count falls back to
                        // the first image.
                        int imgNumber = CrossPromotionBannerManager.ImageToDisplay[gamebanner.name];
                        if (crossPromoList.Count < imgNumber)
                        {
                            gamebanner.GetComponent<Image>().sprite = crossPromoList[0];
                        }
                        else
                        {
                            gamebanner.GetComponent<Image>().sprite = crossPromoList[imgNumber-1];
                        }
                    }else{
                        popupName = "PopupViewedFromEpisode";
                        int imgNumber = CrossPromotionBannerManager.ImageToDisplay[gamebanner.name];

                        if (crossPromoList.Count < imgNumber)
                        {
                            gamebanner.transform.Find("Image").GetComponent<Image>().sprite = crossPromoList[0];
                            // SetNativeSize applies to the banner's own Image, not to the child
                            // whose sprite was changed.
                            gamebanner.GetComponent<Image>().SetNativeSize();
                        }
                        else
                        {
                            gamebanner.transform.Find("Image").GetComponent<Image>().sprite = crossPromoList[imgNumber-1];
                            gamebanner.GetComponent<Image>().SetNativeSize();
                        }
                    }
                    // Copying the transform into a local gives each lambda its own banner, because
                    // the gamebanner field is overwritten on the next pass.
                    Transform temp = gamebanner.transform;
                    gamebanner.transform.Find("btn-download").GetComponent<Button>().onClick.AddListener(() => OnDownloadPressed(temp));
                    gamebanner.GetComponent<Button>().onClick.AddListener(()=>OnDownloadPressed(temp));
                }
                else if (crossPromoList != null && crossPromoList.Count == 1)
                {
                    Transform temp = gamebanner.transform;
                    if (transform.name == "SpotAdPopup_new")
                    {
                        popupName = "PopupViewedFromLC";
                        gamebanner.GetComponent<Image>().sprite = crossPromoList[0];
                        // In the popup the listener goes on the shared download button, which
                        // gains one listener for each single-image game.
                        btnDownload.GetComponent<Button>().onClick.AddListener(() => OnDownloadPressed(temp));
                    }else{
                        popupName = "PopupViewedFromEpisode";
                        gamebanner.transform.Find("Image").GetComponent<Image>().sprite = crossPromoList[0];
                        gamebanner.transform.Find("btn-download").GetComponent<Button>().onClick.AddListener(()=>OnDownloadPressed(temp));
                    }
                        
                    gamebanner.GetComponent<Button>().onClick.AddListener(()=>OnDownloadPressed(temp));
                }
                else
                {
                    // Games with no banner sprites keep their grid slot but are hidden.
                    gamebanner.SetActive(false);
                }
            }
        }

        // Sizing runs after every banner exists, because it depends on the priority list count.
        AdjustPopupSize();
    }
    /// <summary>
    /// Resolves the tapped game, stores its banner sprite name for the click record, and schedules
    /// the store page after half a second.
    /// </summary>
    public void OnDownloadPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            if (transform.name == "SpotAdPopup_new(Clone)"|| transform.name == "SpotAdPopup_new")
            {
                GameUIController.instance.OnButtonTap(clickedButton, true);
                // In the popup the tapped game is the page the swipe component currently shows. In
                // the list, the banner's object name, set from the game name, is matched against
                // ApplicationName.
                Click_Index = gamePanel.GetComponent<TryOtherGameSwip>().CurrentOnScreenimage;
            }else{
                GameUIController.instance.OnButtonTap(clickedButton.GetChild(0), true);
                Click_Index = SpotAdsManager.instance.lstSpotAdsDisplay.FindIndex(f => f.ApplicationName == clickedButton.name);
            }

            string Name = SpotAdsManager.instance.lstSpotAdsDisplay[Click_Index].ApplicationName;
            
            Debug.Log("Spot Ads Click Name :: "+ Name);
            
            if (transform.name == "SpotAdPopup_new"){
                // The popup reads the sprite from the banner itself and the list reads it from its
                // "Image" child, matching where SetBanners placed it.
                clickedBannerName = gamePanel.transform.Find(Name).GetComponent<Image>().sprite.name;
            }else{
                clickedBannerName = gamePanel.transform.Find(Name+"/Image").GetComponent<Image>().sprite.name;
            }

            if(Click_Index > -1)
            Invoke("OnDownload", 0.5f);
        }
    }

    void OnDownload()
    {
        // The package name at Click_Index, set by OnDownloadPressed, completes the store link
        // before the screen closes.
        Application.OpenURL("https://play.google.com/store/apps/details?id="+ SpotAdsManager.instance.lstSpotAdsDisplay[Click_Index].PackageName);
        OnClose();
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// If the manager reports the file present, loads it from persistent data into a 562 by 224
    /// sprite with a bottom-left pivot and one pixel per unit. Otherwise it requests the download
    /// and returns null.
    /// </summary>
    Sprite GetSpriteFromPath(string fileName)
    {
        if(CrossPromotionBannerManager.Instance.CheckIfBannerExists(fileName)){
            var fileData = File.ReadAllBytes(Application.persistentDataPath + "/" + fileName);
            // LoadImage resizes the texture to the decoded image, so the starting 4 by 4 size does
            // not limit it; the sprite rect needs an image of at least 562 by 224.
            Texture2D Tex2D = new Texture2D(4, 4,TextureFormat.RGBA32,false);
            Tex2D.filterMode = FilterMode.Trilinear;
            Tex2D.LoadImage(fileData);
            Sprite sprite = Sprite.Create(Tex2D, new Rect(0, 0, 562, 224), new Vector2(0f, 0f), 1f);
            return sprite;
        }else{
            DataBaseManager.Instance.DownloadSpotAdBanners(fileName);
            return null;
        }
    }

    /// <summary>
    /// Only the list variant is resized: the main content height is 385 for one entry, 640 for two,
    /// 885 for three, and 1080 for four or more.
    /// </summary>
    void AdjustPopupSize(){
        if(transform.name == "TryOtherGameScreen(Clone)" || transform.name == "TryOtherGameScreen"){
            Transform mainContent = transform.Find("Main-Content");
            if(UserProfile.SpotAdPriorityList.Count == 1)
                mainContent.GetComponent<RectTransform>().sizeDelta = new Vector2(600,385);
            else if(UserProfile.SpotAdPriorityList.Count == 2)
                mainContent.GetComponent<RectTransform>().sizeDelta = new Vector2(600,640);
            else if(UserProfile.SpotAdPriorityList.Count == 3)
                mainContent.GetComponent<RectTransform>().sizeDelta = new Vector2(600,885);
            else if(UserProfile.SpotAdPriorityList.Count == 4)
                mainContent.GetComponent<RectTransform>().sizeDelta = new Vector2(600,1080);
            else if(UserProfile.SpotAdPriorityList.Count > 4)
                mainContent.GetComponent<RectTransform>().sizeDelta = new Vector2(600,1080);

            // With fewer than five entries the scroll rect is switched off half a second later,
            // while five or more stay scrollable at the capped 1080 height.
            if(UserProfile.SpotAdPriorityList.Count < 5)
                Invoke("DisableScrollRect",0.5f);
        }
    }

    void DisableScrollRect(){
        // Turns off the ScrollRect component on the object that scrollRect belongs to.
        scrollRect.transform.GetComponent<ScrollRect>().enabled = false;
    }
}
