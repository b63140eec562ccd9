/*
 * Plays the shopping scene, dressing Kylie from the dress, jewelry and shoe bars, and checks her
 * sprites, the particles, the icons saved in GameManager and the bag hand-off that leads to the
 * map. Pick clicks a bar button, then an item from the icon list that button shows. Look flattens
 * every Kylie sprite renderer, active or not, into one string, so a whole outfit can be compared
 * before and after a step. On finish, whichever was chosen last, the one-piece or the top and
 * bottom, is saved, and the other slots are null.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Dailycare.Tests
{
    public class ShoppingTests : GameTest
    {
        const string KyliePath = "/ShoppingView/map/kylie/kylie002";
        const string Next = "click /Canvas/right/btnNext";

        // a bar's button, then an item of the icon list it shows
        void Pick(string button, string list, int item)
        {
            // The item number is the icon's child name under the list, so list clothTopIcons with
            // item 1 clicks clothTopIcons/1.
            Play("click /Canvas/bottom/" + button, "wait 1", "click /Canvas/left/toolIconBar/content/" + list + "/" + item, "wait 0.1");
        }

        [Fact]
        public void ShoppingDressesKylieThenTheBagTakesHerToTheMap()
        {
            Start("ShoppingPage");
            Play("wait 21");
            Assert.True(Printed("sound Voice/kylie002_kylie_dressup_ok"));
            Assert.Null(GameObject.Find("/ShoppingDialog"));
            KylieDressup kylie = Get<KylieDressup>(KyliePath);
            ShoppingViewController view = Get<ShoppingViewController>("/ShoppingView");

            Pick("dressBar/btnTop", "clothTopIcons", 1);
            Pick("dressBar/btnBottom", "clothBottomIcons", 2);
            Assert.Equal("t_1", kylie.clothTop.sprite.name);
            Assert.Equal("bt_2_body", kylie.clothBottom.sprite.name);
            Assert.False(kylie.clothTop.transform.parent.GetComponent<Renderer>().enabled);
            Assert.True(view.topParticle.isPlaying && view.bottomParticle.isPlaying);
            // The two picks add one InGame sound each; lines that contain Let_me_see are left out
            // of the count.
            Assert.Equal(2, lines.Count(l => l.Contains("sound InGame/") && !l.Contains("Let_me_see")));

            // Skirt item 3 leaves the Look string unchanged, so that pick has no visible effect.
            // Skirt item 2 then puts on the one-piece o_2 and hides the top and bottom.
            string dressed = Look();
            Pick("dressBar/btnSkirt", "clothSkirtIcons", 3);
            Assert.Equal(dressed, Look());
            Pick("dressBar/btnSkirt", "clothSkirtIcons", 2);
            Assert.Equal("o_2", kylie.clothBody.sprite.name);
            Assert.False(kylie.clothTop.gameObject.activeSelf || kylie.clothBottom.gameObject.activeSelf);
            // Picking a top again brings back both the top and the bottom and hides the one-piece.
            Pick("dressBar/btnTop", "clothTopIcons", 2);
            Assert.True(kylie.clothTop.gameObject.activeSelf && kylie.clothBottom.gameObject.activeSelf);
            Assert.False(kylie.clothBody.gameObject.activeSelf);

            Play(Next, "wait 9");
            Pick("jewelryBar/btnHeadwear", "headwearIcons", 2);
            Pick("jewelryBar/btnHandwear", "handwearIcons", 1);
            Pick("jewelryBar/btnNecklace", "necklaceIcons", 2);
            Play(Next, "wait 9");
            Pick("shoesBar/btnShoe", "shoesIcons", 2);
            Assert.Equal("shoe_2", kylie.shoeR.sprite.name);
            // Going back with Prev returns Kylie to the second way point and brings the jewelry
            // bar to an anchored y of 0.
            Play("click /Canvas/left/btnPrev", "wait 9");
            Assert.Equal(view.wayPoints[1].localPosition, view.kylie.localPosition);
            Assert.Equal(0, Get<RectTransform>("/Canvas/bottom/jewelryBar").anchoredPosition.y);

            Play(Next, "wait 9", "click /Canvas/right/btnFinish", "wait 3");
            // The bag is dragged to the hand's screen point, rounded to whole pixels, and then
            // sits under kylieHand.
            Vector2 hand = Host.ScreenPoint(Host.Find("/ShoppingView/map/kylie/kylieHand"));
            Play("drag /ShoppingView/bag " + Mathf.RoundToInt(hand.x) + " " + Mathf.RoundToInt(hand.y), "wait 1");
            Assert.Equal("kylieHand", Host.Find("/ShoppingView/map/kylie/kylieHand/bag").transform.parent.name);
            Play("wait 6");
            Assert.Equal("MapPage", Scene);
            Assert.Equal(4, PlayerPrefs.GetInt("MapLevel", 1));
            Assert.True(Get<BoxCollider2D>("/MapView/menus/4").enabled);
            GameManager game = GameManager.Instance;
            // The expected names get the Icons/ prefix so they match the saved sprites' names. The
            // order is top, bottom, headwear, handwear, necklace and shoes, and the skirt is null
            // because a top was chosen after it.
            Assert.Equal(new[] { "clothTopIcons/2", "clothBottomIcons/2", "headwearIcons/2", "handwearIcons/1", "necklaceIcons/2", "shoesIcons/2" }.Select(n => "Icons/" + n),
                new[] { game.clothTopIcon, game.clothBottomIcon, game.headwearIcon, game.handwearIcon, game.necklaceIcon, game.shoeIcon }.Select(s => s.name));
            Assert.Null(game.clothSkirtIcon);
            // The saved Kylie object keeps the outfit, so its top sprite is t_2, the last top
            // chosen.
            Assert.Equal("t_2", game.savedKylie.GetComponent<KylieDressup>().clothTop.sprite.name);
        }

        [Fact]
        public void SavedIconsAreTheItemsLastChosenAndAOnePieceWins()
        {
            Start("ShoppingPage");
            Play("wait 21");
            Pick("dressBar/btnTop", "clothTopIcons", 1);
            Pick("dressBar/btnBottom", "clothBottomIcons", 2);
            Pick("dressBar/btnSkirt", "clothSkirtIcons", 2);
            Play(Next, "wait 9", Next, "wait 9");
            // Of two shoe picks, only the second is saved.
            Pick("shoesBar/btnShoe", "shoesIcons", 1);
            Pick("shoesBar/btnShoe", "shoesIcons", 2);
            Play("click /Canvas/right/btnFinish", "wait 1");
            GameManager game = GameManager.Instance;
            Assert.Equal("Icons/clothSkirtIcons/2", game.clothSkirtIcon.name);
            Assert.Equal("Icons/shoesIcons/2", game.shoeIcon.name);
            Assert.Null(game.clothTopIcon);
            Assert.Null(game.clothBottomIcon);
            Assert.Null(game.headwearIcon);
        }

        [Fact]
        public void MissingTextureRunsTheErrorBranchAndChangesNothing()
        {
            Start("ShoppingPage");
            Play("wait 21");
            string before = Look();
            // ChangeHeadwear 4 is called directly. The headwear sprite ends up null, yet the Look
            // string equals the one taken before and the head particle still plays.
            Play("call /ShoppingView ChangeHeadwear 4", "wait 0.5");
            Assert.Null(Get<KylieDressup>(KyliePath).headwear.sprite);
            Assert.Equal(before, Look());
            Assert.True(Get<ShoppingViewController>("/ShoppingView").headParticle.isPlaying);
        }

        // every renderer of Kylie: shown or not, and its sprite
        static string Look()
        {
            // A renderer without a sprite adds an empty name, so it still gives a stable entry in
            // the string.
            return string.Join(",", Host.Find(KyliePath).GetComponentsInChildren<SpriteRenderer>(true)
                .Select(r => r.name + r.enabled + r.gameObject.activeSelf + (r.sprite ? r.sprite.name : "")));
        }

        [Fact]
        public void FinishingWithoutBuyingSkipsTheBag()
        {
            Start("ShoppingPage");
            // Finishing with nothing bought plays no UI/show sound, leaves the bag right of x 3.84
            // and shows no gesture tip, yet the game still reaches the map at level 4.
            Play("wait 21", Next, "wait 9", Next, "wait 9", "click /Canvas/right/btnFinish", "wait 2");
            Assert.False(Printed("sound UI/show"));
            Assert.True(Host.Find("/ShoppingView/bag").transform.position.x > 3.84f);
            Assert.Null(GameObject.Find("/ShoppingView/bagGestureTip"));
            Play("wait 6");
            Assert.Equal("MapPage", Scene);
            Assert.Equal(4, PlayerPrefs.GetInt("MapLevel", 1));
        }
    }
}
