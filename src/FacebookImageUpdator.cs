using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Put on an Image whose Facebook photo has not arrived yet: the photo of Fb_Id is shown as soon as
/// FacebookHelper has it, and the component then removes itself.
/// </summary>
public class FacebookImageUpdator : MonoBehaviour
{
    public string Fb_Id;

    void Update()
    {
        Sprite photo = FacebookHelper.instance != null ? FacebookHelper.instance.GetPicture(Fb_Id) : null;
        if (photo != null)
        {
            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.sprite = photo;
            }
            Destroy(this);
        }
    }
}
