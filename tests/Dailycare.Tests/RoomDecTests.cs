/*
 * Plays the room decoration scene past its opening call, picks decorations across three zones
 * through the type and icon bars, and checks the shown sprites, the particles, the saved party
 * choices and the map unlock. StartAfterDialog is the shared entry that waits out the dialog.
 * PartyChoices reads eight choice indices from the GameManager singleton in a fixed order that the
 * expected arrays follow. Unmade choices are expected as -1, and finishing unlocks map level 5.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Dailycare.Tests
{
    public class RoomDecTests : GameTest
    {
        /// <summary>
        /// Both prefixes already hold the click verb, so a step is just the prefix plus the bar and
        /// icon names.
        /// </summary>
        const string TypeBars = "click /Canvas/left/firstIconBar/firstContent/";
        const string Icons = "click /Canvas/left/secondIconBar/secondContent/";

        // the page from the start, through the phone-call dialog to the first zone's type bar
        void StartAfterDialog()
        {
            Start("RoomDecPage");
            Play("wait 16");
        }

        static int[] PartyChoices()
        {
            GameManager gm = GameManager.Instance;
            // The order is sound, party title, line, lighting, three balloons and decoration, and
            // every expected array uses it.
            return new[] { gm.soundIndex, gm.partyTitleIndex, gm.lineIndex, gm.lightingIndex,
                gm.balloon1Index, gm.balloon2Index, gm.balloon3Index, gm.decoraIndex };
        }

        [Fact]
        public void DecoratingTheRoomKeepsTheChoicesForThePartyAndUnlocksMakeup()
        {
            StartAfterDialog();
            // Each voice line is cut just after the six characters of "Voice/", so only the clip
            // names are compared.
            string[] voices = lines.Where(l => l.Contains("Voice/")).Select(l => l.Substring(l.IndexOf("Voice/") + 6)).ToArray();
            Assert.Equal(new[] { "nicki_11.kylie,come", "kylie_roomdecoration_idontwanna", "armatureName_nicki_12.hey come",
                "kylie_roomdecoration_okeyokeyontheway" }, voices);

            // Taking the sound count before the pick lets the check confirm that the pick adds
            // exactly one InGame sound.
            int voiceLines = Count("sound InGame/");
            Play(TypeBars + "zone1TypeIcons/soundsIcons", "wait 1", Icons + "soundsIcons/3", "wait 0.5");
            SpriteRenderer box = Get<SpriteRenderer>("/RoomDecView/map/soundsBottomR");
            Assert.Equal("s_bottom_3", box.sprite.name);
            Assert.True(box.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(voiceLines + 1, Count("sound InGame/"));

            // Zone 2 and zone 3 picks are made, then Prev returns to zone 2. Its type icons become
            // the bar's first child, while the zone 3 balloon sprite stays in place.
            Play("click /Canvas/right/btnNext", "wait 1.5", TypeBars + "zone2TypeIcons/partyTitleIcons", "wait 1", Icons + "partyTitleIcons/3",
                "click /Canvas/right/btnNext", "wait 1.5", TypeBars + "zone3TypeIcons/balloonIcon", "wait 1", Icons + "balloonIcon/b3_3",
                TypeBars + "zone3TypeIcons/decorationIcons", "wait 1", Icons + "decorationIcons/2",
                "click /Canvas/left/btnPrev", "wait 1.5");
            Assert.Equal("zone2TypeIcons", Host.Find("/Canvas/left/firstIconBar/firstContent").transform.GetChild(0).name);
            Assert.Equal("b_3_d", Get<SpriteRenderer>("/RoomDecView/map/balloon4").sprite.name);

            Play("click /Canvas/right/btnNext", "wait 1.5", "click /Canvas/right/btnFinish", "wait 7");
            // Sound icon 3 is saved as 3, party title 3 as 3, balloon b3_3 as a third balloon
            // index of 3, and decoration icon 2 as 1. Line, lighting and the first two balloons
            // were never picked, so they stay -1.
            Assert.Equal(new[] { 3, 3, -1, -1, -1, -1, 3, 1 }, PartyChoices());
            Assert.Equal("MapPage", Scene);
            // The unlock level is read as soon as the map loads, but the menu collider is checked
            // only after two more seconds.
            Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
            Play("wait 2");
            Assert.True(Get<Collider2D>("/MapView/menus/5").enabled);
        }

        [Fact]
        public void MissingTextureStopsTheItemsParticle()
        {
            StartAfterDialog();
            Play(TypeBars + "zone1TypeIcons/soundsIcons", "wait 1", Icons + "soundsIcons/1", "wait 0.5");
            SpriteRenderer bottom = Get<SpriteRenderer>("/RoomDecView/map/soundsBottomL");
            Assert.True(bottom.GetComponentInChildren<ParticleSystem>().isPlaying);

            // Calling ChangeSound with 4 directly leaves the renderer with no sprite and stops the
            // particle that the first pick started.
            Play("call /RoomDecView ChangeSound 4", "wait 0.5");
            Assert.False(bottom.sprite);
            Assert.False(bottom.GetComponentInChildren<ParticleSystem>().isPlaying);
        }

        [Fact]
        public void FinishSavesUnmadeChoicesAsNoneAndLevelFiveOutlivesASecondMapVisit()
        {
            StartAfterDialog();
            // Skipping through all zones and finishing without any pick saves -1 for every choice.
            Play("click /Canvas/right/btnNext", "wait 1.5", "click /Canvas/right/btnNext", "wait 1.5", "click /Canvas/right/btnFinish", "wait 9");
            Assert.True(PartyChoices().All(i => i == -1));

            // Playing menu 4 and going back through the map alert does not lower the level: menu 5
            // stays enabled and still leads to MakeupPage.
            Play("click /MapView/menus/4", "wait 20", "click /Canvas/MapButton/btnMap", "wait 1",
                "click /Canvas/BackMapAlertPop(Clone)/container/btnYes", "wait 3");
            Assert.Equal("MapPage", Scene);
            Assert.True(Get<Collider2D>("/MapView/menus/5").enabled);
            Play("click /MapView/menus/5");
            Assert.Equal("MakeupPage", Loading.current.nextScene);
        }
    }
}
