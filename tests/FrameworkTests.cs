using LannoLin.Controllers;
using UnityEngine;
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
            Assert.DoesNotContain("QuitConfirm-Game", run.Screen());
            run.Do("back", "wait 1");
            Assert.Contains("QuitConfirm-Game", run.Screen());
            run.Do("back", "wait 1");
            Assert.DoesNotContain("QuitConfirm-Game", run.Screen());
        }

        [Fact]
        public void TextIdResolvesInChosenLanguageAndFallsBackToEnglish()
        {
            using var run = new Run();
            run.Do("wait 2.5");
            var locale = LocaleManager.instance;
            string english = locale.GetTextFromID("txt_play");
            locale.ChangeLocale("Spanish");
            Assert.NotEqual(english, locale.GetTextFromID("txt_play"));
            locale.ChangeLocale("English");
            string helpEnglish = locale.GetTextFromID("helpSC");
            locale.ChangeLocale("Spanish");
            Assert.Equal(helpEnglish, locale.GetTextFromID("helpSC"));
        }
    }
}
