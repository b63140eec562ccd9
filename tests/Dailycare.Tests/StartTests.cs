/*
 * Covers the launch, home and story scenes: analytics and the stored sound setting on launch, then
 * the home intro, the sound toggle, the web buttons and the Escape quit prompt, and finally the
 * story dialog and its skip. Each test starts its own scene and asserts on printed lines,
 * PlayerPrefs, AudioListener.volume, the quit flag or the current scene name.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Dailycare.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void LaunchSendsStudioAnalyticsThenOpensHome()
        {
            Start("Launch");
            Play("wait 5");
            Assert.True(Printed("analytics screen dailycare1.0_studio"));
            Assert.Equal("HomePage", Scene);
        }

        [Fact]
        public void LaunchAppliesStoredSoundSetting()
        {
            Start("Launch");
            // The audio key is set after Start but before the first wait, and launch still applies
            // it, giving a volume of 0.
            PlayerPrefs.SetInt("audio", 0);
            Play("wait 1");
            Assert.Equal(0, AudioListener.volume);
        }

        [Fact]
        public void HomeIntroShowsPlayButtonAndLogoReplaysMusic()
        {
            Start("HomePage");
            Play("wait 9");
            Assert.True(Printed("module dailycare1.0_home (ad asked"));
            Assert.True(Printed("anim kylie: kylie_homepage_happy"));
            Assert.True(Host.Find("/Canvas/btnPlay").activeSelf);
            Play("click /Canvas/logo");
            // There are two Title music lines: one from the intro and one from the logo click.
            Assert.Equal(2, Count("music InGame/Title"));
        }

        [Fact]
        public void SoundToggleSavesAndAppliesVolume()
        {
            Start("HomePage");
            Play("wait 9", "click /Canvas/bottomCenter/btnSound/btnAudio");
            // Each GetInt default is the opposite of the expected value, so a missing key fails
            // the check.
            Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
            Assert.Equal(0, AudioListener.volume);
            Play("click /Canvas/bottomCenter/btnSound/btnAudio");
            Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
            Assert.Equal(1, AudioListener.volume);
        }

        [Fact]
        public void WebButtonsOpenTheirAddresses()
        {
            Start("HomePage");
            Play("wait 9", "click /Canvas/bottomCenter/btnWeb", "click /Canvas/btnPrivacy");
            Assert.True(Printed("open URL " + HomeScene.Website));
            Assert.True(Printed("open URL " + HomeScene.Privacy));
        }

        [Fact]
        public void EscapeAsksBeforeQuitting()
        {
            Start("HomePage");
            Play("wait 1", "key Escape", "wait 1", "key Escape", "wait 1");
            // Two Escape presses open only one prompt. No closes it without quitting, and Yes then
            // sets the quit flag.
            Assert.Equal(1, Count("Are you sure you want to quit this game?"));
            Play("click /Canvas/ConfirmPopUp(Clone)/container/btnNo", "wait 1");
            Assert.Null(GameObject.Find("/Canvas/ConfirmPopUp(Clone)"));
            Assert.False(EngineHost.quit);
            Play("key Escape", "wait 1", "click /Canvas/ConfirmPopUp(Clone)/container/btnYes", "wait 1");
            Assert.True(EngineHost.quit);
        }

        [Fact]
        public void NoQuitPopUpWhileLoading()
        {
            Start("HomePage");
            // Escape pressed during the move to StoryPage shows no prompt.
            Play("wait 9", "click /Canvas/btnPlay", "wait 1.5", "key Escape", "wait 1");
            Assert.Equal(0, Count("Are you sure"));
            Assert.Equal("StoryPage", Scene);
        }

        [Fact]
        public void StoryDialogTakesTurnsThenOpensMap()
        {
            Start("StoryPage");
            Play("wait 30");
            // The voice names are taken after "Voice/" and must alternate between Kylie and Nicki
            // in this order, ending with the phone cut-off.
            string[] voices = lines.Where(l => l.Contains("Voice/")).Select(l => l.Substring(l.IndexOf("Voice/") + 6)).ToArray();
            Assert.Equal(new[] { "kylie_loading_omgbestday", "nicki_1.Hey girl", "kylie_loading_reallygreat", "nicki_2.Not sure",
                "kylie_loading_yealets", "nicki_3.Sure", "kylie_cutoff_phone" }, voices);
            Assert.Equal("MapPage", Scene);
        }

        [Fact]
        public void StorySkipGoesToMap()
        {
            Start("StoryPage");
            Play("wait 2", "click /Canvas/btnSkip", "wait 2");
            Assert.Equal("MapPage", Scene);
            // A skip at two seconds reaches the map before any Nicki voice line is printed.
            Assert.False(Printed("Voice/nicki"));
        }
    }
}
