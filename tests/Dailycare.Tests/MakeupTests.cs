/*
 * Plays the makeup page: tools are dragged or rubbed from the paged tool view onto Kylie's face.
 * Checks read painter coverage, the current page, the progress bar and logged sounds. Finishing a
 * page's task advances the page view, so a full run walks pages 0 to 8, then the dress view and
 * back to the map. StartOnPage skips ahead with ShowPage so single tools can be tested alone, and
 * the helpers build command strings from the Pages and Bar path prefixes.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Dailycare.Tests
{
    public class MakeupTests : GameTest
    {
        const string Pages = "/Canvas/bottom/toolsPageView/content/";
        const string Bar = "/Canvas/left/toolIconBar/content/";

        /// <summary>
        /// Builds a drag of a tool under the page view to screen x, y, with 0.5 as the command's
        /// third number. For example, Drag("page0/cotton", 334, 712) gives "drag
        /// /Canvas/bottom/toolsPageView/content/page0/cotton 334 712 0.5".
        /// </summary>
        static string Drag(string tool, int x, int y)
        {
            return "drag " + Pages + tool + " " + x + " " + y + " 0.5";
        }

        static int Page
        {
            get { return Get<PageView>("/Canvas/bottom/toolsPageView").currentPage; }
        }

        static float Painted(string painter)
        {
            return Get<RenderTexturePainter>("/MakeupView/kylie/face/" + painter).coverage;
        }

        // a tool pressed, brought over the face and rubbed there
        void Rub(string tool)
        {
            // The pointer is first held at the tool's own screen point, so the press picks the
            // tool up.
            Input.SetPointer(Host.ScreenPoint(Host.Find(Pages + tool)), true);
            Play("wait 0.1");
            // 220 moves, 0.01 s apart, alternate x between 374 and 394 (i % 2 * 20 is 0 or 20) at
            // y 742, scrubbing one spot. The pointer is then released at 384.
            for (int i = 0; i < 220; i++)
            {
                Input.SetPointer(new Vector2(374 + i % 2 * 20, 742), true);
                Play("wait 0.01");
            }
            Input.SetPointer(new Vector2(384, 742), false);
            Play("wait 1");
        }

        void StartOnPage(int page)
        {
            Start("MakeupPage");
            // The 8-second wait comes before ShowPage, and the extra second lets the page change
            // settle.
            Play("wait 8", "call /Canvas/bottom/toolsPageView ShowPage " + page, "wait 1");
        }

        [Fact]
        public void MakeupAfterShoppingEndsOnMapWithMadeUpKylie()
        {
            Start("MakeupPage");
            // A dressable Kylie is built, hidden and marked DontDestroyOnLoad before being set as
            // savedKylie, so it survives the loads to the dress view and the map. The two icons
            // give the dress bar a top and a shoe.
            GameObject saved = Kylie.Dressable(null, 0, 0).gameObject;
            saved.SetActive(false);
            Object.DontDestroyOnLoad(saved);
            GameManager.Instance.savedKylie = saved;
            GameManager.Instance.clothTopIcon = Resources.Load<Sprite>("Dressup/top");
            GameManager.Instance.shoeIcon = Resources.Load<Sprite>("Dressup/shoe");

            // Four cotton strokes finish page 0, which plays the Goodjob sound and turns to page
            // 1.
            Play("wait 8", Drag("page0/cotton", 334, 712), "wait 0.4", Drag("page0/cotton", 434, 712), "wait 0.4",
                Drag("page0/cotton", 354, 772), "wait 0.4", Drag("page0/cotton", 414, 772), "wait 2");
            Assert.True(Printed("sound InGame/Goodjob"));
            Assert.Equal(1, Page);
            Play(Drag("page1/foundationBrush", 344, 732), "wait 0.4", Drag("page1/foundationBrush", 384, 732), "wait 0.4",
                Drag("page1/foundationBrush", 424, 732), "wait 1");
            Rub("page2/foundationFadeBrush");
            Play(Drag("page3/highLightBrush", 364, 762), "wait 0.4", Drag("page3/highLightBrush", 404, 762), "wait 1");
            Assert.Equal(4, Page);
            Rub("page4/highLightFadeBrush");
            // By now four congratulations sounds have played, and rubbing in the fade brush has
            // made the highlight sprite fully opaque.
            Assert.Equal(4, Count("sound UI/congratulations"));
            Assert.True(Get<SpriteRenderer>("/MakeupView/kylie/face/highLight").color.a >= 1);
            Assert.Equal(5, Page);
            Play("wait 2");
            Assert.Equal(100, Get<RectTransform>("/Canvas/top/progressBar").anchoredPosition.y);

            Play("click " + Pages + "page5/bowls/bowl", "wait 1",
                "click " + Bar + "facePaintingIcons/icon2", "wait 1", Drag("page5/bowls/paint1", 384, 732), "wait 0.4",
                "click /Canvas/bottom/btnNext", "wait 1", "click " + Pages + "page6/eyelashBrush1", "wait 1",
                "click " + Bar + "eyelash1Icons/icon2", "wait 0.5");
            RenderTexturePainter eyelash = Get<RenderTexturePainter>("/MakeupView/kylie/face/eyelashPainter1");
            // The chosen texture is remembered so the test can check that painting does not
            // replace it.
            Texture2D chosen = eyelash.sourceTex;
            Play(Drag("page6/eyelashBrush1", 384, 752), "wait 0.4", Drag("page6/eyelashBrush1", 364, 752), "wait 0.4");
            Assert.Same(chosen, eyelash.sourceTex);
            Play("click /Canvas/bottom/btnNext", "wait 1", "click " + Pages + "page7/lipstick", "wait 1",
                "click " + Bar + "lipstickIcons/icon3", "wait 0.5", Drag("page7/lipstick", 384, 687), "wait 0.4",
                "click /Canvas/bottom/btnNext", "wait 1", "click " + Pages + "page8/btnHair", "wait 1",
                "click " + Bar + "hairIcons/icon2", "wait 1");
            // Each choice shows up in what is drawn: face paint texture 1f_1, lipstick 3u and
            // front hair sprite h_2. All three painters also carry coverage.
            Assert.Equal("1f_1", Get<RenderTexturePainter>("/MakeupView/kylie/face/facepaint/facePainter1").sourceTex.name);
            Assert.True(Painted("facepaint/facePainter1") > 0 && Painted("eyelashPainter1") > 0 && Painted("lipstickUpPainter") > 0);
            Assert.Equal("3u", Get<RenderTexturePainter>("/MakeupView/kylie/face/lipstickUpPainter").sourceTex.name);
            Assert.Equal("h_2", Get<SpriteRenderer>("/MakeupView/kylie/face/hair_front").sprite.name);

            Play("click /Canvas/right/btnFinish", "wait 2", "click " + Bar + "dressupIcons/Item", "wait 0.5");
            // The shoe icon is the second child of the dress bar and is clicked by screen
            // position. FormattableString.Invariant keeps the decimal point a dot whatever the
            // culture.
            Vector2 shoe = Host.ScreenPoint(Host.Find(Bar + "dressupIcons").transform.GetChild(1).gameObject);
            Play(System.FormattableString.Invariant($"click {shoe.x} {shoe.y}"), "wait 0.5");
            KylieDressup dressed = Get<KylieDressup>("/MakeupDressView/kylie/kylie002");
            Assert.True(dressed.clothTop.enabled && dressed.shoeL.enabled);
            Assert.Equal(2, Host.Find(Bar + "dressupIcons").transform.childCount);
            Assert.False(Printed("no new clothes"));

            // The second finish goes to MapPage and saves level 6. The dressed Kylie becomes
            // makeupKylie, carrying face paint, eyelash and hair under root/body/face, and place 6
            // on the map becomes tappable.
            Play("click /Canvas/right/btnFinish", "wait 4");
            Assert.Equal("MapPage", Scene);
            Assert.Equal(6, PlayerPrefs.GetInt("MapLevel"));
            Assert.Equal(dressed.gameObject, GameManager.Instance.makeupKylie);
            Transform face = dressed.transform.Find("root/body/face");
            Assert.True(face.Find("face/face/facepaint") && face.Find("lash/lash/eyelashPainter1") && face.Find("hair/hair_front"));
            Assert.True(Get<KylieDressup>("/MapView/kylie002(Clone)").clothTop.enabled);
            Assert.True(Get<Collider2D>("/MapView/menus/6").enabled);
        }

        [Fact]
        public void FoundationCompletesOnlyAtTheCheckersRate()
        {
            StartOnPage(1);
            Assert.Equal(0, Get<Image>("/Canvas/top/progressBar/bar").fillAmount);
            RenderTexturePainter painter = Get<RenderTexturePainter>("/MakeupView/kylie/face/foundationPainter");
            // A blank 32 by 32 pen replaces the painter's own. After the drags it must still be
            // the same object, so painting keeps an assigned pen.
            Texture2D pen = painter.penTex = new Texture2D(32, 32);
            Play(Drag("page1/foundationBrush", 344, 732), "wait 0.4", Drag("page1/foundationBrush", 384, 732), "wait 0.4");
            Assert.Same(pen, painter.penTex);
            Material canvas = painter.canvasMat;
            // Two of three strokes leave the page unfinished, with the bar fill between 0.6 and
            // 0.7.
            Assert.Equal(1, Page);
            Assert.False(Printed("congratulations"));
            Assert.InRange(Get<Image>("/Canvas/top/progressBar/bar").fillAmount, 0.6f, 0.7f);

            // The third stroke completes the page at once: the sound plays, the bar particles
            // start, the bar fills and coverage is exactly 1. The page turns a second later.
            Play(Drag("page1/foundationBrush", 424, 732), "wait 0.2");
            Assert.True(Printed("congratulations"));
            Assert.True(Get<ParticleSystem>("/Canvas/top/progressBar/particle").isPlaying);
            Assert.Equal(1, Get<Image>("/Canvas/top/progressBar/bar").fillAmount);
            Assert.Equal(1, Painted("foundationPainter"));
            Play("wait 1");
            Assert.Equal(2, Page);

            Rub("page2/foundationFadeBrush");
            Assert.True(Get<SpriteRenderer>("/MakeupView/kylie/face/foundation").color.a >= 1);
            Assert.Null(GameObject.Find("/MakeupView/kylie/face/foundationPainter"));
            // Unity's bool conversion is false for a destroyed object, so this shows the painter's
            // canvas material was destroyed along with the painter.
            Assert.False(canvas);
            Assert.Equal(3, Page);
        }

        [Fact]
        public void SecondEyelashBrushResetsTheFirstOnesPainting()
        {
            StartOnPage(6);
            Texture2D pen = Get<RenderTexturePainter>("/MakeupView/kylie/face/eyelashPainter1").penTex = new Texture2D(32, 32);
            Play(Drag("page6/eyelashBrush1", 384, 752), "wait 0.5");
            Assert.True(Painted("eyelashPainter1") > 0);
            Assert.Same(pen, Get<RenderTexturePainter>("/MakeupView/kylie/face/eyelashPainter1").penTex);

            Play(Drag("page6/eyelashBrush2", 384, 752), "wait 0.5");
            // Painting with the second brush clears the first painter's coverage to zero and hides
            // its renderer.
            Assert.Equal(0, Painted("eyelashPainter1"));
            Assert.False(Get<MeshRenderer>("/MakeupView/kylie/face/eyelashPainter1").enabled);
            Assert.True(Painted("eyelashPainter2") > 0);
        }

        [Fact]
        public void GameTipShowsWhenNothingWasBought()
        {
            Start("MakeupPage");
            // OnClickFinish is called directly. With nothing bought, the tip shows and the dress
            // bar has no icons.
            Play("wait 8", "call /Canvas/MakeupUI OnClickFinish", "wait 2");
            Assert.True(Printed("text word: Woops,no new clothes in your closet."));
            Assert.Equal(0, MakeupManager.Instance.uiController.dressupIcons.childCount);

            // After the tip is closed, the next finish goes straight to the map with Kylie there.
            Play("click /Canvas/GameTipAlertPop(Clone)/container/btnClose", "wait 1", "click /Canvas/right/btnFinish", "wait 4");
            Assert.Null(GameObject.Find("/Canvas/GameTipAlertPop(Clone)"));
            Assert.Equal("MapPage", Scene);
            Assert.NotNull(GameObject.Find("/MapView/kylie002(Clone)"));
        }

        [Fact]
        public void LeavingAPageHidesTheToolBarAndTheFacePaintBowls()
        {
            StartOnPage(5);
            Play("click " + Pages + "page5/bowls/bowl", "wait 1", "click " + Bar + "facePaintingIcons/icon1", "wait 1");
            Transform bowls = Host.Find(Pages + "page5/bowls").transform;
            // The chosen bowl 1 is at full scale while bowl 0 is shrunk to zero.
            Assert.Equal(Vector3.zero, bowls.GetChild(0).localScale);
            Assert.Equal(Vector3.one, bowls.GetChild(1).localScale);

            Play("click /Canvas/bottom/btnNext", "wait 1");
            Assert.Equal(6, Page);
            Assert.Null(GameObject.Find("/Canvas/left/toolIconBar"));
            // Child 0 was already checked at zero, so the loop starts at 1 to check that every
            // other bowl is shrunk after leaving the page.
            for (int i = 1; i < bowls.childCount; i++)
            {
                Assert.Equal(Vector3.zero, bowls.GetChild(i).localScale);
            }
        }
    }
}
