/*
 * Checks two engine-wide behaviours on a plain Run left on the main menu: the back key toggling
 * the quit dialog, and a locale change that relabels text already on screen while falling back to
 * English for an id the chosen locale lacks.
 */
using Xunit;

namespace GameTests
{
    public class FrameworkTests
    {
        [Fact]
        public void BackOnMainMenuOpensQuitDialogAndBackAgainClosesIt()
        {
            using var run = new Run();
            run.Do("wait 2.5");
            Assert.DoesNotContain("QuitConfirm-Game", run.Screen("UICanvas"));
            run.Do("back", "wait 1");
            Assert.Contains("QuitConfirm-Game", run.Screen("UICanvas"));
            run.Do("back", "wait 1");
            Assert.DoesNotContain("QuitConfirm-Game", run.Screen("UICanvas"));
        }

        [Fact]
        public void ChosenLanguageChangesShownTextAndMissingIdsFallBackToEnglish()
        {
            using var run = new Run();
            run.Do("wait 2.5", "back", "wait 1");
            Assert.Contains("text=\"Quit Game\"", run.Screen("UICanvas/QuitConfirm-Game"));
            string helpInEnglish = LocaleManager.instance.GetTextFromID("helpSC");

            LocaleManager.instance.ChangeLocale("Spanish");
            // One frame lets the shown labels refresh for the new locale before the screen dump is
            // read.
            run.Do("frames 1");

            Assert.Contains("text=\"Salir del juego\"", run.Screen("UICanvas/QuitConfirm-Game"));
            Assert.Equal("Jugar", LocaleManager.instance.GetTextFromID("txt_play"));
            // If GetTextFromID returned the id itself, the fallback assert below would pass
            // without a real fallback; this line rules that out.
            Assert.NotEqual("helpSC", helpInEnglish);
            LocaleManager.instance.currentLocale.texts.Remove("helpSC"); // every shipped file holds every id
            Assert.Equal(helpInEnglish, LocaleManager.instance.GetTextFromID("helpSC"));
        }
    }
}
