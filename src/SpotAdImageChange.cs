/*
 * After a 1.3-second delay, swaps the spot ad image for the same game's sprite whose name contains
 * "Enabled".
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SpotAdImageChange : MonoBehaviour
{
    public Image imgSpotAd;

    void OnEnable()
    {
        Invoke("ChangeImage",1.3f);
    }

    void ChangeImage(){
        var name = imgSpotAd.sprite.name;
        // The game name is the second underscore-separated part of the text before the first dot,
        // so "spot_Puzzle" gives "Puzzle".
        string gameName = name.Split('.')[0].Split('_')[1];
        var index = CrossPromotionBannerManager.Instance.spotAdSpriteList.FindIndex(f => f.GameName == gameName);
        var imageIndex = CrossPromotionBannerManager.Instance.spotAdSpriteList[index].ImageList.FindIndex(f => f.name.Contains("Enabled"));
        imgSpotAd.sprite = CrossPromotionBannerManager.Instance.spotAdSpriteList[index].ImageList[imageIndex];
    }
}
