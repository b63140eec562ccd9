/*
 * Drives the pimple treatment scene through scripted waits, drags and clicks, then checks the tool
 * page position, the pimple scales, the printed sounds and the map unlock that follow. Open starts
 * the scene and can swipe to the second tool page. Use drags a page-1 tool onto a pimple's screen
 * point, and Scale reads that pimple's x scale, so each test chains Open, Use and Scale. The full
 * run treats four pimples with the magnifier, a click, the ice pack and toothpaste in that order,
 * and the click, ice pack and toothpaste each lower the scale by 0.2, from 1 to 0.4. The other
 * tests cover tools used out of order and a stored map level that finishing must not lower.
 */
using System;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Dailycare.Tests
{
    public class PimpleTests : GameTest
    {
        /// <summary>
        /// Use builds tool paths as this prefix plus "page1/" and the tool name, so both tool pages
        /// sit under it.
        /// </summary>
        const string Tools = "/Canvas/toolsPageView/pageContent/";
        const string Pimples = "/PimpleTreatmentView/kylie/pimples/";

        // past the dialog, on the tool page asked for
        void Open(int page)
        {
            Start("PimpleTreatmentPage");
            Play("wait 8");
            // Only page 1 triggers the swipe; any other value leaves the first tool page showing,
            // and the full test checks that with an anchored x of 0.
            if (page == 1)
            {
                Play("drag /Canvas/toolsPageView 100 80 0.3", "wait 1");
            }
        }

        /// <summary>
        /// Looks the pimple up, turns it into a screen point and drags the page-1 tool there; the
        /// wait lets the effect play out, and the ice pack needs two seconds. Invariant formatting
        /// keeps a dot decimal separator in the coordinates, so the step string reads the same
        /// under any culture.
        /// </summary>
        void Use(string tool, string pimple, float wait = 0.6f)
        {
            Vector2 at = Host.ScreenPoint(Host.Find(Pimples + pimple));
            Play(FormattableString.Invariant($"drag {Tools}page1/{tool} {at.x} {at.y}"), FormattableString.Invariant($"wait {wait}"));
        }

        /// <summary>
        /// Only the x scale is read, and the tests compare it to two decimals.
        /// </summary>
        static float Scale(string pimple)
        {
            return Host.Find(Pimples + pimple).transform.localScale.x;
        }

        [Fact]
        public void TreatingFourPimplesThenFinishUnlocksSpa()
        {
            Open(0);
            Assert.Equal(0, Get<RectTransform>("/Canvas/toolsPageView").anchoredPosition.x);
            Assert.Null(GameObject.Find("/PimpleTreatmentDialog"));

            // The pointer is pressed on the shower, moved onto Kylie and kept down for three
            // seconds, during which her eye sprite is enabled; after release the towel drag
            // disables it again.
            Input.SetPointer(Host.ScreenPoint(Host.Find(Tools + "page0/shower")), true);
            Play("wait 0.1");
            Input.SetPointer(new Vector2(384, 600), true);
            Play("wait 3");
            Assert.True(Get<SpriteRenderer>("/PimpleTreatmentView/kylie/kylieEye").enabled);
            Input.SetPointer(new Vector2(384, 600), false);
            Play("wait 0.5", "drag " + Tools + "page0/towel 324 622 3", "wait 0.5");
            SpriteRenderer[] drops = Host.Find("/PimpleTreatmentView/kylie/waterDrops").GetComponentsInChildren<SpriteRenderer>();
            // Drop alphas are rounded to one decimal, so 0.97 becomes 1.0 and small fades still
            // match the expected 0, 1, 1 pattern.
            Assert.Equal(new[] { 0f, 1f, 1f }, Array.ConvertAll(drops, d => Mathf.Round(d.color.a * 10) / 10));
            Assert.False(Get<SpriteRenderer>("/PimpleTreatmentView/kylie/kylieEye").enabled);

            Play("drag " + Tools + "page0/towel 200 80 0.3", "wait 1");
            Assert.True(Get<Button>("/Canvas/right/btnFinish").enabled);
            Use("magnifier", "pimple1");
            Assert.Equal(1.5f, Host.Find("/PimpleTreatmentView/kylie").transform.localScale.x, 2);
            // Swiping to the first page and back resets Kylie's zoom from 1.5 to 1, while the
            // pimple keeps its full scale and the magnifier image stays active.
            Play("drag /Canvas/toolsPageView 650 80 0.3", "wait 1", "drag /Canvas/toolsPageView 100 80 0.3", "wait 1");
            Assert.Equal(1f, Host.Find("/PimpleTreatmentView/kylie").transform.localScale.x, 2);
            Assert.Equal(1f, Scale("pimple1"), 2);
            Assert.True(Host.Find(Tools + "page1/magnifier/magnifierImage").activeSelf);

            // Goodjob is checked as absent after every ice pack step. After the loop there are
            // four ouch sounds but only one Goodjob, so it plays only once all four pimples are
            // done.
            foreach (string pimple in new[] { "pimple1", "pimple2", "pimple3", "pimple4" })
            {
                Use("magnifier", pimple);
                Play("click /PimpleTreatmentView/kylie/pimpleClickZone/" + pimple, "wait 0.6");
                Assert.Equal(0.8f, Scale(pimple), 2);
                Use("icePack", pimple, 2);
                Assert.Equal(0.6f, Scale(pimple), 2);
                Assert.Equal(0, Count("Goodjob"));
                Use("toothpaste", pimple);
                Assert.Equal(0.4f, Scale(pimple), 2);
            }
            Assert.Equal(4, Count("InGame/ouch"));
            Assert.Equal(1, Count("InGame/Goodjob"));

            Play("click /Canvas/right/btnFinish", "wait 6");
            Assert.Equal("MapPage", Scene);
            // GetInt falls back to 1 when no key is stored, so the expected 2 shows that finishing
            // this page raised the level.
            Assert.Equal(2, PlayerPrefs.GetInt("MapLevel", 1));
            Assert.True(Get<Collider2D>("/MapView/menus/2").enabled);
        }

        [Fact]
        public void IcePackLeavesAPimpleNotYetPopped()
        {
            Open(1);
            // Without the magnifier and click first, the ice pack leaves the scale at 1 and prints
            // no looksbetter line.
            Use("icePack", "pimple1", 2);
            Assert.Equal(1f, Scale("pimple1"), 2);
            Assert.False(Printed("InGame/looksbetter"));
        }

        [Fact]
        public void ToothpasteFinishesOnlyAnIcedPimple()
        {
            Open(1);
            Use("magnifier", "pimple1");
            Play("click /PimpleTreatmentView/kylie/pimpleClickZone/pimple1", "wait 0.6");
            // Toothpaste before the ice pack stops at 0.8 and keeps the collider; only after icing
            // does the pimple reach 0.4 and lose its collider.
            Use("toothpaste", "pimple1");
            Assert.Equal(0.8f, Scale("pimple1"), 2);
            Assert.True(Get<Collider2D>(Pimples + "pimple1") != null);
            Use("icePack", "pimple1", 2);
            Use("toothpaste", "pimple1");
            Assert.Equal(0.4f, Scale("pimple1"), 2);
            Assert.True(Get<Collider2D>(Pimples + "pimple1") == null);
        }

        [Fact]
        public void FinishKeepsAHigherMapLevel()
        {
            Open(1);
            // A stored level of 4 is above this page's 2, so after finishing it stays 4 and no
            // congratulations sound is printed.
            PlayerPrefs.SetInt("MapLevel", 4);
            Play("click /Canvas/right/btnFinish", "wait 6");
            Assert.Equal("MapPage", Scene);
            Assert.Equal(4, PlayerPrefs.GetInt("MapLevel", 1));
            Assert.False(Printed("UI/congratulations"));
        }
    }
}
