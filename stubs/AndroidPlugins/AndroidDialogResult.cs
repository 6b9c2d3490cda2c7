// Stand-in for the Android Native plugin's dialog result (AndroidDialogResult): no device dialog is shown here.
/// <summary>How a native Android dialog was closed.</summary>
public enum AndroidDialogResult
{
    YES, NO, NEUTRAL, CLOSED, RATED, REMIND, DECLINED
}
