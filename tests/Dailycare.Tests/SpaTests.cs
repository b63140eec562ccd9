/*
 * Plays the spa scene across its four tool pages: shower and towel, spot creams, face masks with a
 * sponge, and the juice mini game, then checks the map unlock. OpenPage waits out the intro and
 * swipes the tools bar once per page. At turns a scene object into a screen point string for drag
 * steps. DropAlphas, Coverage and Juice read the water drop alphas, the mask painter's coverage
 * and the juice fill, so the effect of each step can be asserted. The shorter tests cover the
 * juicer lid gating, closing the mini game early and the drops fading when the shower page is
 * left.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Dailycare.Tests
{
    public class SpaTests : GameTest
    {
        const string Tools = "/Canvas/tools/content/";
        const string Game = "/SpaView/JuiceMiniGame(Clone)/";
        const string Face = "/SpaView/kylie/face/";

        static string At(string path)
        {
            Vector2 p = Host.ScreenPoint(Host.Find(path));
            // The coordinates are joined with a space so the string can follow a path inside a
            // drag step.
            return p.x + " " + p.y;
        }

        static float[] DropAlphas()
        {
            return Host.Find("/SpaView/kylie/waterDrops").GetComponentsInChildren<SpriteRenderer>().Select(d => d.color.a).ToArray();
        }

        static float Coverage
        {
            // The tests compare this value only with 0 or with an earlier reading.
            get { return Get<RenderTexturePainter>(Face + "faceMask").coverage; }
        }

        static float Juice
        {
            // The fill is 1 after the mini game fills the bowl, and 0 once the juice is drunk or
            // if the bowl was never filled.
            get { return Get<Image>(Tools + "3/juiceBowl/bowl/juiceWater").fillAmount; }
        }

        void OpenPage(int page)
        {
            Start("SpaPage");
            Play("wait 20");
            // Each drag to x 284 moves the bar one page, so page 3 takes three swipes and page 0
            // only waits.
            for (int i = 0; i < page; i++)
            {
                Play("drag /Canvas/tools 284 80 0.3");
            }
            Play("wait 0.5");
        }

        void OpenJuiceMiniGame()
        {
            OpenPage(3);
            Play("click " + Tools + "3/juicer", "wait 1.5");
        }

        [Fact]
        public void SpaDayFromShowerToMassageChairUnlocksShopping()
        {
            OpenPage(0);
            Assert.True(Printed("sound InGame/PhoneRing"));
            Assert.True(Printed("sound Voice/kylie002_kylie_spa_ok"));

            // The gel is picked, then dragged over Kylie to make foam children. The shower removes
            // all of them and leaves every drop at alpha 1, and the towel brings every drop to 0.
            Play("click " + Tools + "0/gel", "drag /SpaView/kylie/foams 450 412 0.5");
            Assert.NotEqual(0, Host.Find("/SpaView/kylie/foams").transform.childCount);
            Play("drag " + Tools + "0/shower " + At("/SpaView/kylie/foams") + " 3", "wait 1");
            Assert.Equal(0, Host.Find("/SpaView/kylie/foams").transform.childCount);
            Assert.All(DropAlphas(), a => Assert.Equal(1, a));
            Play("drag " + Tools + "0/towel 384 640 3");
            Assert.All(DropAlphas(), a => Assert.Equal(0, a));

            // Creams placed on the spots are gone after three seconds, and spot1's collider stays
            // enabled.
            Play("drag /Canvas/tools 284 80 0.3", "wait 0.5", "drag " + Tools + "1/aloe " + At(Face + "spots/spot1"),
                "drag " + Tools + "1/teaTree " + At(Face + "spots/spot3"));
            Assert.NotNull(GameObject.Find(Face + "spots/aloe_cream(Clone)"));
            Assert.NotNull(GameObject.Find(Face + "spots/teatree_cream(Clone)"));
            Play("wait 3");
            Assert.Null(GameObject.Find(Face + "spots/aloe_cream(Clone)"));
            Assert.True(Get<Collider2D>(Face + "spots/spot1").enabled);

            // Selecting mask2 resets coverage to 0, and the sponge then lowers what the second
            // drag painted.
            Play("drag /Canvas/tools 284 80 0.3", "wait 0.5", "click " + Tools + "2/mask1", "drag " + Face + " 480 712 0.5");
            Assert.True(Coverage > 0);
            Play("click " + Tools + "2/mask2");
            Assert.Equal(0, Coverage);
            Play("drag " + Face + " 300 712 0.5");
            float painted = Coverage;
            Play("drag " + Tools + "2/sponge " + At(Face) + " 1");
            Assert.True(Coverage < painted);

            Play("drag /Canvas/tools 284 80 0.3", "wait 0.5", "click " + Tools + "3/juicer", "wait 1.5");
            // Fruit goes in, the lid closes, the button runs the juicer and the bowl is poured
            // into the cup; afterwards the mini game is gone and the juice fill is full.
            Play("drag " + Game + "Kiwi " + At(Game + "juicerBowl/juicerTop"), "wait 1",
                "drag " + Game + "Orange " + At(Game + "juicerBowl/juicerTop"), "wait 1",
                "drag " + Game + "juicerBowl/juicerLid " + At(Game + "juicerBowl/juicerTop"), "wait 0.5",
                "click " + Game + "juicerBtn", "wait 10",
                "drag " + Game + "juicerBowl " + At(Game + "cup"), "wait 8");
            Assert.Null(GameObject.Find("/SpaView/JuiceMiniGame(Clone)"));
            Assert.Equal(1, Juice);
            // Dragging the full bowl to the mouth plays drink_use and empties the bowl.
            Play("drag " + Tools + "3/juiceBowl " + At(Face + "mouth"), "wait 2");
            Assert.True(Printed("music Tools/drink_use"));
            Assert.Equal(0, Juice);

            Play("drag /Canvas/tools 284 80 0.3", "wait 1", "click /Canvas/right/btnFinish", "wait 6");
            Assert.Equal("MapPage", Scene);
            Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
            Assert.True(Get<Collider2D>("/MapView/menus/3").enabled);
        }

        [Fact]
        public void JuicerLidIsUsableOnlyOnceTwoPiecesAreIn()
        {
            OpenJuiceMiniGame();
            Collider2D lid = Get<Collider2D>(Game + "juicerBowl/juicerLid");
            Vector3 lidAt = lid.transform.position;
            // Before any fruit is added, the lid drag lands on the mask, the lid stays put and its
            // collider is off. One kiwi enables the collider, which is still off 0.4 seconds later
            // and on by 0.7.
            Assert.Equal("/Canvas/mask", LandsOn("drag " + Game + "juicerBowl/juicerLid " + At(Game + "juicerBowl/juicerTop")));
            Play("wait 0.5");
            Assert.Equal(lidAt, lid.transform.position);
            Assert.False(lid.enabled);

            Play("drag " + Game + "Kiwi " + At(Game + "juicerBowl/juicerTop"), "wait 0.4");
            Assert.False(lid.enabled);
            Play("wait 0.3");
            Assert.True(lid.enabled);
        }

        [Fact]
        public void ClosedMiniGameLeavesAnEmptyCupThatDoesNothingAtTheMouth()
        {
            OpenJuiceMiniGame();
            // While the game is open, the mask takes the juicer click, so a second click makes no
            // second mini game.
            Assert.Equal("/Canvas/mask", LandsOn("click " + Tools + "3/juicer"));
            Play("wait 1.5");
            Assert.Single(Host.Find("/SpaView").GetComponentsInChildren<JuiceMiniGameController>());
            Play("click " + Game + "btnClose", "wait 1.5");
            Assert.Null(GameObject.Find("/SpaView/JuiceMiniGame(Clone)"));
            Assert.Null(GameObject.Find("/Canvas/mask"));
            Assert.Equal(0, Juice);

            // With no juice, dragging the cup to the mouth plays nothing and the bowl goes back to
            // where it was.
            Vector3 cupAt = Host.Find(Tools + "3/juiceBowl/bowl").transform.position;
            Play("drag " + Tools + "3/juiceBowl " + At(Face + "mouth"), "wait 1");
            Assert.False(Printed("Tools/drink_use"));
            Assert.Equal(0, Juice);
            Assert.Equal(cupAt, Host.Find(Tools + "3/juiceBowl/bowl").transform.position);
        }

        [Fact]
        public void LeavingTheShowerPageFadesTheDropsOut()
        {
            OpenPage(0);
            // The shower drag raises every drop above 0.9, and swiping away fades them all to 0
            // within 0.6 seconds.
            Play("drag " + Tools + "0/shower 384 600 3");
            Assert.All(DropAlphas(), a => Assert.True(a > 0.9f));
            Play("drag /Canvas/tools 284 80 0.3", "wait 0.6");
            Assert.All(DropAlphas(), a => Assert.Equal(0, a));
        }
    }
}
