/*
 * Exercises the shop popup, billing events, locks, the block layer, the camera button and several
 * painting and dragging tools. Each test drives a scene through typed commands, then checks logged
 * lines and scene objects. Billing results come without the SDK: Report invokes PluginManager's
 * private event fields, so a purchase or restore can be injected at any moment. The shop tests
 * share OpenShop and the PopUp path prefix, and rely on the popup existing under that path once
 * OpenShop returns.
 */
using System;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

namespace Dailycare.Tests
{
    public class ExampleTests : GameTest
    {
        /// <summary>
        /// Product ids handed to the billing events. The tests expect reporting FullVersion to
        /// unlock the full version and remove ads, and reporting AllContent to unlock content only.
        /// </summary>
        const string FullVersion = "net.dorlavik.facepaintemergency.all";
        const string AllContent = "net.dorlavik.facepaintemergency.cotent";
        /// <summary>
        /// Path prefix of the button container inside the shop popup clone that OpenShop brings up.
        /// </summary>
        const string PopUp = "/Canvas/IapPopUp(Clone)/container/";

        void OpenShop()
        {
            // The popup exists under PopUp only after the final one-second wait, so clicks on its
            // buttons must follow OpenShop.
            Start("HomePage");
            Play("wait 13", "call /Canvas/HomePageUI OnClickShop", "wait 1");
        }

        // what only the billing SDK does: raise its own event
        static void Report(string name, object argument)
        {
            // Reads the private field behind a PluginManager event on the singleton, which holds
            // all subscribed handlers as one multicast delegate. DynamicInvoke calls each handler
            // with argument, so its type must match the event: a string for purchases, a string
            // array for restores. A null value means nothing is subscribed and the report is
            // dropped. A misspelled name gives a null FieldInfo, and GetValue then throws.
            FieldInfo field = typeof(PluginManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            Delegate handlers = (Delegate)field.GetValue(PluginManager.Instance);
            if (handlers != null)
            {
                handlers.DynamicInvoke(argument);
            }
        }

        /// <summary>
        /// With no success event, each button only logs a billing request. The full version click
        /// also raises a block layer that catches taps, which LandsOn shows by reporting the block
        /// as the target of a play click.
        /// </summary>
        [Fact]
        public void ShopAsksBillingButUnlocksNothingUnpaid()
        {
            OpenShop();
            Play("click " + PopUp + "btnFullVersion", "wait 0.5");
            Assert.True(Printed("billing: purchase " + FullVersion + " asked, not paid"));
            Assert.NotNull(GameObject.Find("/BlockLayer(Clone)"));
            Assert.Equal("/BlockLayer(Clone)/block", LandsOn("click /Canvas/btnPlay"));
            // Each click waits long enough for the previous block layer to go. A click caught by
            // it would log a tap line and fail Play.
            Play("wait 2", "click " + PopUp + "btnAllContent", "wait 2.5", "click " + PopUp + "btnRestore", "wait 2.5");
            Assert.True(Printed("billing: purchase " + AllContent + " asked, not paid"));
            Assert.True(Printed("billing: restore asked, no purchases found"));
            Assert.Null(GameObject.Find("/BlockLayer(Clone)"));
            // Neither unlock flag nor ad removal is set, and the already-purchased alert never
            // showed, so the requests alone changed nothing.
            Assert.False(UnlockManager.instance.GetUnlockFullVersion() || UnlockManager.instance.GetUnlockAllContent());
            Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.False(Printed("already purchased"));
            Play("click " + PopUp + "btnClose", "wait 1");
            Assert.Null(GameObject.Find("/Canvas/IapPopUp(Clone)"));
            Play("click /Canvas/btnPlay", "wait 2");
            Assert.Equal("StoryPage", Scene);
        }

        /// <summary>
        /// Success events are raised directly. AllContent alone leaves ads on, while FullVersion
        /// also removes them.
        /// </summary>
        [Fact]
        public void PurchaseReportedBySdkUnlocksAndRemovesAds()
        {
            OpenShop();
            Report("OnPurchaseSuccessEvent", AllContent);
            Assert.True(UnlockManager.instance.GetUnlockAllContent());
            Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
            Report("OnPurchaseSuccessEvent", FullVersion);
            Assert.True(UnlockManager.instance.GetUnlockFullVersion());
            Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
            // The two clicks come back to back with no wait, which Play allows only because no
            // block layer appears once everything is bought. Each click shows the purchased alert,
            // and neither reaches billing.
            Play("click " + PopUp + "btnFullVersion", "click " + PopUp + "btnRestore");
            Assert.Equal(2, Count("alert: You've already purchased all items."));
            Assert.False(Printed("billing:"));
        }

        [Fact]
        public void PurchaseReportedOnAPageUnlocksItsIcons()
        {
            Start("ShoppingPage");
            Play("wait 1");
            // The popup is instantiated from Resources by hand and parented to the Canvas-tagged
            // object with worldPositionStays false, so it keeps its prefab layout there.
            Transform popUp = UnityEngine.Object.Instantiate(Resources.Load<Transform>("IapPopUp"));
            popUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
            Play("wait 1");
            // Inactive children are included, so locked icons on hidden bars are counted too.
            // Seven of them carry a lock icon.
            ToolIconButton[] icons = Host.Find("/Canvas").GetComponentsInChildren<ToolIconButton>(true);
            GameObject[] locks = icons.Where(icon => icon.lockIcon != null).Select(icon => icon.lockIcon).ToArray();
            Assert.Equal(7, locks.Length);
            Report("OnPurchaseSuccessEvent", AllContent);
            Play("wait 0.1");
            // Unity's == treats destroyed objects as null, so this passes only if the purchase
            // destroyed every lock.
            Assert.All(locks, l => Assert.True(l == null));
            // After the popup closes, picking skirt icon 3, one of the newly unlocked items, must
            // dress Kylie with sprite o_3.
            Play("wait 2", "click /Canvas/IapPopUp(Clone)/container/btnClose", "wait 20", "click /Canvas/bottom/dressBar/btnSkirt", "wait 1",
                "click /Canvas/left/toolIconBar/content/clothSkirtIcons/3", "wait 0.1");
            Assert.Equal("o_3", Get<KylieDressup>("/ShoppingView/map/kylie/kylie002").clothBody.sprite.name);
        }

        /// <summary>
        /// A restore result is ignored while the shop popup is closed. Once the popup is reopened,
        /// a result listing FullVersion anywhere (here second, after AllContent) unlocks it and
        /// removes ads.
        /// </summary>
        [Fact]
        public void RestoreWithFullVersionUnlocksItOnlyWhileThePopUpIsOpen()
        {
            OpenShop();
            Play("click " + PopUp + "btnClose", "wait 1");
            Report("OnRestoreQuerySuccessEvent", new[] { FullVersion });
            Assert.False(UnlockManager.instance.GetUnlockFullVersion());
            Play("call /Canvas/HomePageUI OnClickShop", "wait 1");
            Report("OnRestoreQuerySuccessEvent", new[] { AllContent, FullVersion });
            Assert.True(UnlockManager.instance.GetUnlockFullVersion());
            Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        }

        /// <summary>
        /// A locked place opens the video alert, and with no video on offer, closing it unlocks
        /// nothing. PlayerPrefs.all staying empty shows no progress was saved.
        /// </summary>
        [Fact]
        public void LockedPlaceOpensVideoAlertAndStaysLocked()
        {
            Start("ExamplePage");
            Play("wait 1", "click /Canvas/locked/lockBtn", "wait 1");
            Assert.True(Printed("video alert for PartyPage: no video available"));
            Assert.NotNull(GameObject.Find("/Canvas/AndroidVideoAlert(Clone)"));
            Play("click /Canvas/AndroidVideoAlert(Clone)/btnClose", "wait 2");
            Assert.NotNull(GameObject.Find("/Canvas/locked"));
            Assert.Empty(PlayerPrefs.all);
        }

        /// <summary>
        /// Scale is compared to three decimal places: 1.1 while the pointer is held and 1 after
        /// release. The release is what plays the camera sound and opens the photo popup.
        /// </summary>
        [Fact]
        public void CameraButtonSwellsWhilePressedAndOpensPhotoPopUp()
        {
            Start("ExamplePage");
            GameObject button = Host.Find("/Canvas/btnCamera");
            Input.SetPointer(Host.ScreenPoint(button), true);
            Play("wait 0.3");
            Assert.Equal(1.1f, button.transform.localScale.x, 3);
            Input.SetPointer(Host.ScreenPoint(button), false);
            Play("wait 0.3");
            Assert.Equal(1f, button.transform.localScale.x, 3);
            Assert.True(Printed("sound UI/button_camera"));
            Assert.NotNull(GameObject.Find("/Canvas/PhotoPopUp(Clone)"));
            // Captured before the popup closes, so its destruction can be checked afterwards.
            Sprite photo = Get<UnityEngine.UI.Image>("/Canvas/PhotoPopUp(Clone)/photo").sprite;
            Play("wait 3");
            Assert.Null(GameObject.Find("/Canvas/PhotoPopUp(Clone)"));
            // Unity's bool conversion is false for destroyed objects, so this passes only once
            // both the photo sprite and its texture are destroyed.
            Assert.False(photo || photo.texture);
        }

        /// <summary>
        /// Three cases. Remove() drops the layer within 0.1 s. Remove(1) keeps it at 0.8 s and
        /// drops it by 1.1 s. Show followed by Remove in the same frame leaves no layer.
        /// </summary>
        [Fact]
        public void BlockLayerGoesAtOnceOrAfterItsDelay()
        {
            Start("ExamplePage");
            BlockLayer.Show();
            Play("wait 0.1");
            BlockLayer.Remove();
            Play("wait 0.1");
            Assert.Null(GameObject.Find("/BlockLayer(Clone)"));
            BlockLayer.Show();
            Play("wait 0.1");
            BlockLayer.Remove(1);
            Play("wait 0.8");
            Assert.NotNull(GameObject.Find("/BlockLayer(Clone)"));
            Play("wait 0.3");
            Assert.Null(GameObject.Find("/BlockLayer(Clone)"));
            BlockLayer.Show();
            BlockLayer.Remove();
            Play("wait 0.1");
            Assert.Null(GameObject.Find("/BlockLayer(Clone)"));
        }

        [Fact]
        public void FoamIsAddedToItsRateThenCleanedOnlyWhenAllIsGone()
        {
            Start("ExamplePage");
            Vector3 spongeAt = Host.Find("/sponge").transform.position;
            // Before any foam is on the board, the sponge snaps back to where it started and keeps
            // its collider.
            Play("drag /sponge 204 612", "wait 0.5");
            Assert.Equal(spongeAt, Host.Find("/sponge").transform.position);
            Assert.NotNull(Get<Collider2D>("/sponge"));
            Play("drag /foamTool 204 612", "wait 0.5");
            Assert.True(Get<SpriteDrag>("/foamTool").canDrag);
            // Three foam strokes leave six foam objects and switch the foam tool off.
            Play("drag /foamTool 144 612", "wait 0.5", "drag /foamTool 264 612", "wait 0.5");
            Assert.Equal(6, Host.Find("/board/foams").transform.childCount);
            Assert.False(Get<SpriteDrag>("/foamTool").canDrag);
            // Two sponge strokes clear four foams, leaving two, and the sponge stays usable. The
            // last stroke clears the rest, after which the sponge is switched off and its collider
            // removed.
            Play("drag /sponge 144 612", "wait 0.5", "drag /sponge 264 612", "wait 0.5");
            Assert.Equal(2, Host.Find("/board/foams").transform.childCount);
            Assert.True(Get<SpriteDrag>("/sponge").canDrag);
            Assert.NotNull(Get<Collider2D>("/sponge"));
            Play("drag /sponge 204 612", "wait 0.5");
            Assert.Equal(0, Host.Find("/board/foams").transform.childCount);
            Assert.False(Get<SpriteDrag>("/sponge").canDrag);
            Assert.Null(Get<Collider2D>("/sponge"));
        }

        /// <summary>
        /// One stroke leaves progress strictly between 0.01 and 0.89, with the tool still
        /// draggable. Three strokes push progress to at least 0.9, which stops the tool.
        /// </summary>
        [Fact]
        public void ScribbleToolCompletesAtItsCheckerRate()
        {
            Start("ExamplePage");
            PaintCompleteChecker checker = Get<PaintCompleteChecker>("/board/stain");
            Play("drag /scribbleTool 534 642", "wait 0.5");
            Assert.InRange(checker.Progress, 0.01f, 0.89f);
            Assert.True(Get<SpriteDrag>("/scribbleTool").canDrag);
            Play("drag /scribbleTool 534 582", "wait 0.5", "drag /scribbleTool 594 642", "wait 0.5");
            Assert.True(checker.Progress >= 0.9f);
            Assert.False(Get<SpriteDrag>("/scribbleTool").canDrag);
            Assert.True(Get<RenderTexturePainter>("/board/stain").coverage > 0);
        }

        [Fact]
        public void MakeupToolPaintsTheCanvasAndEraserErasesIt()
        {
            Start("ExamplePage");
            RenderTexturePainter face = Get<RenderTexturePainter>("/board/face");
            Play("drag /Canvas/makeupTool 384 392 0.5", "drag /Canvas/makeupTool 364 392 0.5", "wait 0.5");
            float painted = face.coverage;
            Assert.True(painted > 0);
            // No temporary paint canvas object is left in the scene after painting.
            Assert.Null(GameObject.Find("temp paint canvas"));
            Play("drag /Canvas/eraserTool 384 392 0.5", "wait 0.5");
            // Erasing the same spot must remove at least a fifth of the painted coverage.
            Assert.InRange(face.coverage, 0, painted * 0.8f);
        }

        [Fact]
        public void RestrictedToolStaysInItsDragZone()
        {
            Start("ExamplePage");
            GameObject eraser = Host.Find("/Canvas/eraserTool");
            Vector2 from = Host.ScreenPoint(eraser);
            // The held pointer climbs in two 100-pixel steps, then drops to screen y 20.
            // Throughout, the eraser's world y ends clamped at -3, to three decimals.
            foreach (Vector2 at in new[] { from, from + new Vector2(0, 100), from + new Vector2(0, 200), new Vector2(from.x, 20) })
            {
                Input.SetPointer(at, true);
                Play("wait 0.1");
            }
            Assert.Equal(-3, eraser.transform.position.y, 3);
            // Releasing sends the eraser back to its exact starting screen point within a second.
            Input.SetPointer(new Vector2(from.x, 20), false);
            Play("wait 1");
            Assert.Equal(from, Host.ScreenPoint(eraser));
        }

        /// <summary>
        /// At 0.3 s the fade is partway in. By 0.6 s HomePage is loaded beneath it and the fade
        /// object survives the load. By 1.2 s the fade object is gone.
        /// </summary>
        [Fact]
        public void SceneLoadingFadeFadesInLoadsItsSceneAndFadesOut()
        {
            Start("ExamplePage");
            Play("click /Canvas/btnFade", "wait 0.3");
            CanvasGroup group = Get<CanvasGroup>("/SceneLoadingFade");
            Assert.InRange(group.alpha, 0.1f, 0.9f);
            Play("wait 0.3");
            Assert.Equal("HomePage", Scene);
            Assert.NotNull(GameObject.Find("/SceneLoadingFade"));
            Play("wait 0.6");
            Assert.Null(GameObject.Find("/SceneLoadingFade"));
        }

        [Fact]
        public void StepCollectStopsAtTheEndsUnlessItRecycles()
        {
            Start("ExamplePage");
            // Prev on the first step keeps the index at 0.
            Play("wait 0.1", "click /Canvas/steps/btnPrev");
            Assert.Equal(0, Get<StepCollect>("/Canvas/steps").stepIndex);
            // Three Next clicks stop at index 2. Step1 is no longer active, since GameObject.Find
            // skips inactive objects.
            Play("click /Canvas/steps/btnNext", "click /Canvas/steps/btnNext", "click /Canvas/steps/btnNext");
            Assert.Equal(2, Get<StepCollect>("/Canvas/steps").stepIndex);
            Assert.True(Host.Find("/Canvas/steps/step2").activeSelf);
            Assert.Null(GameObject.Find("/Canvas/steps/step1"));
            // The cycle set wraps around. Prev from step 0 goes to step2, Next from step2 returns
            // to index 0, and Last jumps to step2 and hides step0.
            Play("click /Canvas/cycle/btnPrev");
            Assert.True(Host.Find("/Canvas/cycle/step2").activeSelf);
            Play("click /Canvas/cycle/btnNext");
            Assert.Equal(0, Get<StepCollect>("/Canvas/cycle").stepIndex);
            Play("click /Canvas/cycle/btnLast");
            Assert.True(Host.Find("/Canvas/cycle/step2").activeSelf);
            Assert.Null(GameObject.Find("/Canvas/cycle/step0"));
        }
    }
}
