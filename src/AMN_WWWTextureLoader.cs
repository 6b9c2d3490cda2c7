/*
 * Downloads an image with Unity's WWW class and reports it through OnLoad. Callers use Create for
 * a host GameObject, subscribe, then call LoadTexture.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AMN_WWWTextureLoader : MonoBehaviour
{
    private string _url;
    /// <summary>
    /// The empty default handler lets OnLoad be invoked with no null check when nothing subscribed.
    /// </summary>
    public event Action<Texture2D> OnLoad = (_) => { };

    static public AMN_WWWTextureLoader Create()
    {
        var go = new GameObject("WWWTextureLoader");
        return go.AddComponent<AMN_WWWTextureLoader>();
    }

    public void LoadTexture(string url)
    {
        _url = url;
        StartCoroutine(LoadCoroutin());
    }

    IEnumerator LoadCoroutin()
    {
        var www = new WWW(_url);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return www;
        if (www.error == null)
        {
            OnLoad(www.texture);
        }
        else
        {
            // On any download error, subscribers get null instead of a texture.
            OnLoad(null);
        }
    }

}
