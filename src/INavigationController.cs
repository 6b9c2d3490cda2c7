/// <summary>
/// A screen that takes part in StackManager's back handling: OnBackButton returns whether the back
/// may go on.
/// </summary>
public interface INavigationController
{
    bool OnBackButton();
}
