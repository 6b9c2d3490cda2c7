/// <summary>
/// Values shared by the Facebook friend screens: a row's selection and the kind of an app request.
/// </summary>
public class FacebookConstants
{
    public enum FriendStatus
    {
        SELEECTED,
        UNSELEECTED
    }

    /// <summary>The name is sent as the request's data, e.g. "ask_life".</summary>
    public enum RequestType
    {
        ask_life
    }
}
