using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The "Facebook-Connection" screen: it logs in to Facebook as it opens and closes itself on the
/// answer. Opened with isConnectionFailed (no internet), or when the login does not go through, it
/// closes and shows the error message instead.
/// </summary>
public class LoginToFacebook : MonoBehaviour
{
    public bool isConnectionFailed;
    private bool isLoginCalled;

    void OnEnable()
    {
        FacebookHelper.OnFBLoginResponse += HandleOnFBLoginResponse;
        // The opener sets isConnectionFailed right after spawning, so it is read a moment later.
        Invoke("Connect", 0.1f);
    }

    void OnDisable()
    {
        FacebookHelper.OnFBLoginResponse -= HandleOnFBLoginResponse;
        CancelInvoke("Connect");
        isConnectionFailed = false;
        isLoginCalled = false;
    }

    private void Connect()
    {
        if (isConnectionFailed || !GameUIController.instance.isInternetAvailable())
        {
            Close();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
        else if (FacebookHelper.instance.isUserLoggedIn())
        {
            Close();
        }
        else
        {
            isLoginCalled = true;
            FacebookHelper.instance.Login();
        }
    }

    private void HandleOnFBLoginResponse()
    {
        if (!isLoginCalled)
        {
            return;
        }
        isLoginCalled = false;
        Close();
        if (!FacebookHelper.instance.isUserLoggedIn())
        {
            StackManager.instance.ShowMessage("txt_error", "common_msg_1");
        }
    }

    /// <summary>Closes this screen if it is still the top one (a share screen may have closed it already).</summary>
    private void Close()
    {
        if (StackManager.instance.PeekScreen() == gameObject)
        {
            StackManager.instance.OnBackButtonPressed(true);
        }
    }
}
