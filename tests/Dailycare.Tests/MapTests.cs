/*
 * Checks the map page: which places are tappable for a saved level, the unlock effect for a
 * freshly finished place, the one-time rate prompt, and the alert that guards the way back from a
 * page. Revisit reloads MapPage after UnlockManager or BasePageManager.sharedData is changed, so
 * the page reads the new state as it starts.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Dailycare.Tests
{
    public class MapTests : GameTest
    {
        static bool[] Tappable()
        {
            // Enabled state of the colliders of places 1 to 6, where index 0 is place 1.
            return Enumerable.Range(1, 6).Select(i => Get<Collider2D>("/MapView/menus/" + i).enabled).ToArray();
        }

        void Revisit()
        {
            // Loaded through SceneManager directly, and the 0.1-second wait lets the new scene
            // come up before checks run.
            SceneManager.LoadScene("MapPage");
            Play("wait 0.1");
        }

        [Fact]
        public void TappingALitPlaceLoadsItsPage()
        {
            Start("MapPage");
            // Place 2 is not yet lit, so clicking it leaves the game on the map, while place 1
            // loads its page.
            Play("wait 2", "click /MapView/menus/2", "wait 3");
            Assert.Equal("MapPage", Scene);
            Play("click /MapView/menus/1", "wait 4");
            Assert.True(Printed("scene loaded: PimpleTreatmentPage"));
        }

        [Fact]
        public void OnlyPlacesUpToTheSavedLevelAreLit()
        {
            Start("MapPage");
            Play("wait 0.1");
            Assert.Equal(new[] { true, false, false, false, false, false }, Tappable());
            UnlockManager.instance.SetMapLevel(3);
            Revisit();
            Assert.Equal(new[] { true, true, true, false, false, false }, Tappable());
            Assert.Equal(Color.white, Get<SpriteRenderer>("/MapView/menus/3").color);
            // Lit places are drawn white and unlit ones tinted.
            Assert.NotEqual(Color.white, Get<SpriteRenderer>("/MapView/menus/4").color);
        }

        [Fact]
        public void AFinishedPageUnlocksItsPlaceWithAnEffect()
        {
            Start("MapPage");
            Play("wait 0.1");
            UnlockManager.instance.SetMapLevel(2);
            // UnlockedMap tells the map that place 2 was just finished. The place starts
            // untappable and after 2.5 s is enabled, with particles and the congratulations sound.
            BasePageManager.sharedData["UnlockedMap"] = 2;
            Revisit();
            Assert.False(Get<Collider2D>("/MapView/menus/2").enabled);
            Play("wait 2.5");
            Assert.True(Get<Collider2D>("/MapView/menus/2").enabled);
            Assert.True(Get<ParticleSystem>("/MapView/menus/2/unlockParticle").isPlaying);
            Assert.True(Printed("sound UI/congratulations"));
        }

        [Fact]
        public void RateUsShowsOnceAfterTheParty()
        {
            Start("MapPage");
            Play("wait 0.1");
            BasePageManager.sharedData["LevelComplete"] = true;
            Revisit();
            Play("wait 1");
            // With LevelComplete set, the rate popup's mask catches a tap on place 1. After the
            // popup is closed, no scene load is in progress.
            Assert.Equal("/Canvas/RateUsPopUp(Clone)/mask", LandsOn("click /MapView/menus/1"));
            Play("wait 1", "click /Canvas/RateUsPopUp(Clone)/container/btnRate");
            Assert.True(Printed("rate us: store page asked"));
            Play("click /Canvas/RateUsPopUp(Clone)/container/btnClose", "wait 1");
            Assert.Null(GameObject.Find("/Canvas/RateUsPopUp(Clone)"));
            Assert.Null(Loading.current);
            // Setting the flag again does not bring the popup back.
            BasePageManager.sharedData["LevelComplete"] = true;
            Revisit();
            Play("wait 1");
            Assert.Null(GameObject.Find("/Canvas/RateUsPopUp(Clone)"));
        }

        [Fact]
        public void MapButtonAsksBeforeGoingBackToTheMap()
        {
            const string Alert = "/Canvas/BackMapAlertPop(Clone)";
            Start("PimpleTreatmentPage");
            Play("wait 8", "click /Canvas/MapButton/btnMap", "wait 1", "click " + Alert + "/container/btnNo", "wait 3");
            Assert.Null(GameObject.Find(Alert));
            Assert.Equal("PimpleTreatmentPage", Scene);
            Play("click /Canvas/MapButton/btnMap", "wait 1");
            // A third press is caught by the open alert's mask, and only one alert exists.
            Assert.Equal(Alert + "/mask", LandsOn("click /Canvas/MapButton/btnMap"));
            Play("wait 1");
            Assert.Single(Host.Find("/Canvas").GetComponentsInChildren<BackMapAlertPopController>());
            Play("click " + Alert + "/container/btnYes", "wait 3");
            Assert.Equal("MapPage", Scene);
        }
    }
}
