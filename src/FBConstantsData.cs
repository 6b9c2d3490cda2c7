/// <summary>
/// One remote setting as read from the constants table or the constants web service: its name
/// (a DataBaseManager.FBConstants member) and its value as text.
/// </summary>
public class FBConstantsData
{
    public string ConstantName;
    public string Value;
}
