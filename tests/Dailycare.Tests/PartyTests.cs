/*
 * Plays the party page: timed dialogue with voices and photos, a replay when a guest is tapped, a
 * finish that returns to the map, and a room built from the choices saved in GameManager. Through
 * Art and Shown, art checks compare by instance against BasePageManager's sprite cache.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Dailycare.Tests
{
    public class PartyTests : GameTest
    {
        const string Map = "/PartyView/map/";

        [Fact]
        public void PartyTalksTakesPhotosAndFinishesOnTheMapWithRateUs()
        {
            Start("PartyPage");
            Play("wait 20", "click /Canvas/right/btnNext", "wait 15", "click /Canvas/right/btnNext", "wait 30");
            // Voice file names are whatever follows "Voice/" (six characters) in each logged line,
            // kept in log order. The whole dialogue must play in exactly this order.
            string[] voices = lines.Where(l => l.Contains("Voice/")).Select(l => l.Substring(l.IndexOf("Voice/") + 6)).ToArray();
            Assert.Equal(new[] { "kylie0021_kylie_party_wow", "kylie0021_kylie_party_c1_wownicki", "nicki_14.You too",
                "nicki_15.Hey,make", "kylie0021_kylie_party_c1_ohyes", "kylie0021_kylie_party_c2_hijanny", "janne_haha",
                "harry_hikylie", "kylie0021_kylie_party_c3_ohhi", "harry_youlook", "kylie0021_kylie_party_c3_hummwhat",
                "harry_dirrerentbutcute" }, voices);
            Assert.True(Printed("text text: Hi Janny!"));
            Assert.Equal(3, Count("sound UI/button_camera"));

            // Going back a step brings up a click tip. Tapping Janny replays her laugh, logged
            // twice in total, and takes a fourth photo.
            Play("click /Canvas/left/btnPrev", "wait 9.5");
            Assert.NotNull(GameObject.Find(Map + "clickTip(Clone)"));
            Play("click " + Map + "Janny", "wait 8");
            Assert.Equal(2, Count("anim Janny: janne_haha"));
            Assert.Equal(4, Count("sound UI/button_camera"));

            Play("click /Canvas/right/btnFinish");
            // Finishing sets LevelComplete in sharedData, which makes MapPage show the rate popup
            // after the load.
            Assert.True((bool)BasePageManager.sharedData["LevelComplete"]);
            Play("wait 4");
            Assert.Equal("MapPage", Scene);
            Assert.NotNull(GameObject.Find("/Canvas/RateUsPopUp(Clone)"));
        }

        [Fact]
        public void RoomShowsTheSavedChoicesAndTheMadeUpKylie()
        {
            Start("PartyPage");
            GameManager party = GameManager.Instance;
            // Choices are set right after Start, before any Play, and the checks after the wait
            // expect the room to show them.
            party.soundIndex = 3;
            party.balloon1Index = 1;
            party.balloon2Index = 2;
            party.lightingIndex = 3;
            party.decoraIndex = 0;
            party.lineIndex = 2;
            GameObject madeUp = Kylie.Dressable(null, 0, 0).gameObject;
            madeUp.SetActive(false);
            Object.DontDestroyOnLoad(madeUp);
            party.makeupKylie = madeUp;
            Play("wait 4");

            Assert.Same(Art("stage_n.png"), Shown("stage"));
            Assert.Same(Art("sounds/s_top_3.png"), Shown("soundsTopR"));
            Assert.Same(Art("sounds/s_bottom_3.png"), Shown("soundsBottomL"));
            Assert.Same(Art("balloon/b_1_a.png"), Shown("balloon1"));
            Assert.Same(Art("balloon/b_1_b.png"), Shown("balloon2"));
            Assert.Same(Art("balloon/b_2_a.png"), Shown("balloon3"));
            Assert.Same(Art("light/lt_3_2.png"), Shown("lighting"));
            Assert.Same(Art("lines/ln_2.png"), Shown("line"));
            Assert.Equal("Party/lineShadow2_11", Shown("lineShadow").name);
            // The decoration is a mesh whose material texture comes from the texture cache, dc_0_1
            // for decoration index 0.
            MeshRenderer decoration = Get<MeshRenderer>(Map + "decoration");
            Assert.True(decoration.enabled);
            Assert.Same(BasePageManager.cacheTexture2D["Party/decoration/dc_0_1.png"], decoration.sharedMaterial.mainTexture);
            Assert.Equal("balloon4", Shown("balloon4").name);
            Assert.Equal("partyTitle", Shown("partyTitle").name);

            // Exactly one Kylie sits under the holder, a KylieDressup named kylie0021, and her
            // opening line plays.
            Assert.Equal(1, Host.Find(Map + "kylie").transform.childCount);
            Assert.NotNull(Get<KylieDressup>(Map + "kylie/kylie0021"));
            Assert.True(Printed("sound Voice/kylie0021_kylie_party_wow"));
            Assert.True(Printed("text text: Wow! What a party!"));
        }

        [Fact]
        public void PeopleAreBackToTheirSizeAfterThePhoto()
        {
            Start("PartyPage");
            Play("wait 10");
            Transform kylie = Host.Find(Map + "kylie").transform;
            Transform nicki = Host.Find(Map + "nicki").transform;
            // Scale and position of Kylie and Nicki are recorded before the photo popup appears,
            // which it has done by 15.8 s.
            Vector3[] before = { kylie.localScale, kylie.localPosition, nicki.localScale, nicki.localPosition };
            Play("wait 5.8");
            Assert.NotNull(GameObject.Find("/Canvas/PhotoPopUp(Clone)"));
            Play("wait 3");
            Assert.Null(GameObject.Find("/Canvas/PhotoPopUp(Clone)"));
            Vector3[] after = { kylie.localScale, kylie.localPosition, nicki.localScale, nicki.localPosition };
            for (int i = 0; i < before.Length; i++)
            {
                // Once the photo popup closes, each value must be back within 1e-4 of where it
                // was.
                Assert.True(Vector3.Distance(before[i], after[i]) < 1e-4f, before[i] + " became " + after[i]);
            }
        }

        static Sprite Art(string path)
        {
            // Because the tests use Assert.Same with this, the page must draw the cached sprite
            // instance itself.
            return BasePageManager.cacheSprite["Party/" + path];
        }

        static Sprite Shown(string name)
        {
            return Get<SpriteRenderer>(Map + name).sprite;
        }
    }
}
