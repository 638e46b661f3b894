// The main screen (look, clear counts, level bar, new illustrations, new puzzles, the
// ways out, remove ads) and its paged illustration view.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
    /// <summary>
    /// Most tests open MainScene through OpenMain and reopen it with Reload; every test ends by
    /// asserting that Engine.errors is empty.
    /// </summary>
    public class MainSceneTests {
        // As a returning player: FirstStart 1, the given pictures won, then the character picked.
        static TestHost OpenMain(string character, params string[] won) {
            // The caller owns the returned host and must dispose of it; each test here takes it in
            // a using block.
            TestHost h = new TestHost();
            h.Run("wait 3");
            PlayerPrefs.SetInt("FirstStart", 1);
            foreach (string key in won) PlayerPrefs.SetInt(key, 1);
            h.Run("click " + character + "Button");
            for (int i = 0; i < 600 && Scene() != "MainScene"; i++) Engine.Frame();
            Assert.Equal("MainScene", Scene());
            Engine.Frame();
            return h;
        }

        // MainScene again, as if coming from the given scene (set once the scene before has started).
        static void Reload(DataBase.SCENE from = DataBase.SCENE.CharacterSelect) {
            SceneManager.LoadScene("MainScene");
            Engine.Frame();
            TestHost.Db.curScene = from;
            Engine.Frame();
        }

        static string Scene() { return SceneManager.GetActiveScene().name; }
        /// <summary>
        /// Also finds inactive objects, since tests read activeSelf as false through it. First
        /// throws when no object has the name.
        /// </summary>
        static GameObject Obj(string name) { return Engine.AllGameObjects().First(g => g.name == name); }
        static T Get<T>(string name) where T : Component { return Obj(name).GetComponent<T>(); }
        /// <summary>
        /// Reads the x position of the view's first child, which steps by 800 per page, so page 1
        /// sits at -800.
        /// </summary>
        static float PageX(string character) { return ((RectTransform)Obj(character + "IllustView").transform.GetChild(0)).anchoredPosition.x; }

        // Runs a button or key, checks the exit animation holds the scene, then returns the next scene.
        static string Leave(TestHost h, string command) {
            // After the 0.4 s wait the scene must still be MainScene, which shows that the exit
            // animation delays the switch. Up to 30 more frames are then stepped; if the scene
            // never changes, "MainScene" is returned.
            h.Run(command, "wait 0.4");
            Assert.Equal("MainScene", Scene());
            Assert.Empty(Engine.errors);
            for (int i = 0; i < 30 && Scene() == "MainScene"; i++) Engine.Frame();
            return Scene();
        }

        /// <summary>
        /// Opens as the wolf with five won keys. Checks the clear counters, the wolf sprites and
        /// shadow colour, and that only the wolf view, decoration and buttons are active.
        /// </summary>
        [Fact]
        public void ScreenTakesTheWolfLookAndCountsWonMapsAndPieces() {
            using (TestHost h = OpenMain("Wolf", "2301", "2001", "2003_1", "2003_3", "2203")) {
                string shown = h.Run("show");
                Assert.Contains("Chapter1Clear: 1/5", shown);
                Assert.Contains("Chapter2Clear: 0/5", shown);
                Assert.Contains("EasyClear: 3/6", shown);   // 2001 and pieces 1 and 3 of 2003
                Assert.Contains("NormalClear: 0/6", shown);
                Assert.Contains("HardClear: 4/6", shown);   // 2203 won whole: its four pieces
                Assert.Equal("wolf_bgForest", Get<Image>("BgForest").sprite.name);
                Assert.Equal("wolf_noAdBtn", Get<Image>("NoAdsButton").sprite.name);
                Assert.Equal("wolf_levelBar", Get<Image>("LevelBar").sprite.name);
                Assert.Equal(new Color(0.3f, 0.35f, 0.6f, 0.6f), Get<Image>("LineShadow").color);
                Assert.True(Obj("WolfIllustView").activeSelf && Obj("WolfDeco").activeSelf && Obj("WolfIllustButtons").activeSelf);
                Assert.False(Obj("DeerIllustView").activeSelf || Obj("DeerDeco").activeSelf || Obj("DeerIllustButtons").activeSelf);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void LevelBarShowsLevelAndFillAndLocksTheButtonsBeyondIt() {
            // Three big maps: level 1 (one clear) and two of the six toward level 2.
            using (TestHost h = OpenMain("Deer", "1301", "1302", "1401", "DeerLevel_1")) {
                Assert.Equal("level_1", Get<Image>("LevelImg").sprite.name);
                // The fill is 2 of the 6 maps needed for the next level, checked to three decimal
                // places.
                Assert.Equal(2f / 6f, Get<Image>("LevelBar").fillAmount, 3);
                for (int i = 0; i < 6; i++) {
                    Image b = Get<Image>("DeerIllustButton" + i);
                    // Level 1 unlocks buttons 0 and 1, which also take raycasts. Buttons 2 to 5
                    // show the lock and ignore clicks.
                    Assert.Equal(i <= 1 ? "illustUnlock_0" : "illustLock_0", b.sprite.name);
                    Assert.Equal(i <= 1, b.raycastTarget);
                }
                Assert.False(Obj("GetNewIllustPanel").activeSelf);
                Assert.Empty(Engine.errors);
            }
        }

        /// <summary>
        /// Scrolls the deer view with button calls and checks that it stops at page 1, the furthest
        /// page level 1 reaches. After a reload it reopens on that page.
        /// </summary>
        [Fact]
        public void IllustrationViewStopsAtTheReachedLevelAndReopensOnTheRememberedPage() {
            using (TestHost h = OpenMain("Deer", "1301", "DeerLevel_1")) {
                Assert.Equal(0, PageX("Deer"));
                // Two forward steps move only one page, to -800, and page index 1 is stored under
                // Deer_Main_Easy_ScrollView.
                h.Run("call HorizontalScrollSnap NextOrBeforeBtnEvent true", "call HorizontalScrollSnap NextOrBeforeBtnEvent true", "wait 2");
                Assert.Equal(-800, PageX("Deer"));
                Assert.Equal(1, PlayerPrefs.GetInt("Deer_Main_Easy_ScrollView"));
                // Button 4 is locked at level 1, so clicking it leaves the view where it is.
                h.Run("click DeerIllustButton4");
                Assert.Equal(-800, PageX("Deer"));
                h.Run("call HorizontalScrollSnap NextOrBeforeBtnEvent false", "call HorizontalScrollSnap NextOrBeforeBtnEvent false", "wait 2");
                Assert.Equal(0, PageX("Deer"));

                h.Run("click DeerIllustButton1");
                Reload();
                Assert.Equal(-800, PageX("Deer"));
                // A stored page of 5, beyond the reached level, still opens on page 1 at -800.
                PlayerPrefs.SetInt("Deer_Main_Easy_ScrollView", 5);
                Reload();
                Assert.Equal(-800, PageX("Deer"));
                Assert.Empty(Engine.errors);
            }
        }

        /// <summary>
        /// A 20 px drag from x 600 to 580 turns no page, while each 400 px swipe turns one. So two
        /// leftward swipes stop at page 1, and one rightward swipe returns to page 0.
        /// </summary>
        [Fact]
        public void ASwipeTurnsOnePageWithinTheReachedLevelAndAShortOneNone() {
            using (TestHost h = OpenMain("Deer", "1301", "DeerLevel_1")) {
                h.Run("drag DeerIllustView 600 900", "drag DeerIllustView 580 900", "up DeerIllustView", "wait 2");
                Assert.Equal(0, PageX("Deer"));
                for (int i = 0; i < 2; i++) h.Run("drag DeerIllustView 800 900", "drag DeerIllustView 400 900", "up DeerIllustView", "wait 2");
                Assert.Equal(-800, PageX("Deer"));
                h.Run("drag DeerIllustView 400 900", "drag DeerIllustView 800 900", "up DeerIllustView", "wait 2");
                Assert.Equal(0, PageX("Deer"));
                Assert.Empty(Engine.errors);
            }
        }

        /// <summary>
        /// Only 1301 is won and no DeerLevel key is set, so opening the scene reaches level 1 for
        /// the first time.
        /// </summary>
        [Fact]
        public void FirstArrivalAtALevelGivesItsIllustrationThenMovesTheViewOnToIt() {
            using (TestHost h = OpenMain("Deer", "1301")) {
                Assert.True(Obj("GetNewIllustPanel").activeSelf);
                Assert.Equal("DeerIllust_1", Get<Image>("NewIllust").sprite.name);
                // The level key is already stored when the panel is first checked, before the
                // achievement is printed at 3 s.
                Assert.Equal(1, PlayerPrefs.GetInt("DeerLevel_1"));
                Assert.Contains("achievement ACHIEVEMENT_ID_DEER_1", h.Run("wait 3"));
                Assert.Equal(0, PageX("Deer"));
                // By 7 s the panel is closed, but the view moves to page 1 only by 13 s. The back
                // button does not pulse at this level.
                h.Run("wait 4");
                Assert.False(Obj("GetNewIllustPanel").activeSelf);
                h.Run("wait 6");
                Assert.Equal(-800, PageX("Deer"));
                Assert.Equal(Vector3.one, Obj("BackButton").transform.localScale);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void LevelFourPulsesTheBackButtonUntilTheFinaleOpens() {
            // Eighteen won big maps reach level 4, one short of the nineteen that open the finale.
            string[] deer = MapLists.deerBig.SelectMany(c => c).ToArray();
            // Levels 0 to 3 are marked as already seen, so only level 4 is new here.
            using (TestHost h = OpenMain("Deer", deer.Take(18).Concat(new[] { "DeerLevel_0", "DeerLevel_1", "DeerLevel_2", "DeerLevel_3" }).ToArray())) {
                Assert.Equal("level_4", Get<Image>("LevelImg").sprite.name);
                Assert.Equal("DeerIllust_4", Get<Image>("NewIllust").sprite.name);
                Assert.Contains("achievement ACHIEVEMENT_ID_DEER_4", h.Run("wait 9"));
                // A scale above 1.01 catches the back button while it is pulsing.
                Assert.True(Obj("BackButton").transform.localScale.x > 1.01f);

                // The nineteenth: the next character select opens the finale, and back here nothing pulses.
                PlayerPrefs.SetInt(deer[18], 1);
                Assert.Equal("CharacterSelectScene", Leave(h, "click BackButton"));
                h.Run("wait 5");
                Assert.Equal(1, PlayerPrefs.GetInt("FinaleOpen"));
                h.Run("click DeerButton", "wait 14");   // about 3 s of loading, then the scene
                Assert.Equal("MainScene", Scene());
                Assert.Equal(Vector3.one, Obj("BackButton").transform.localScale);

                // The wolf first reaching level 4 with the finale open gets its illustration, no pulse.
                foreach (string k in MapLists.wolfBig.SelectMany(c => c).Take(18)) PlayerPrefs.SetInt(k, 1);
                Assert.Equal("CharacterSelectScene", Leave(h, "click BackButton"));
                h.Run("wait 5", "click WolfButton", "wait 14");
                Assert.Equal("WolfIllust_4", Get<Image>("NewIllust").sprite.name);
                // By 14 s after the pick, the wolf's level-4 panel is closed while its
                // illustration is still set on NewIllust, and the back button is not pulsing.
                Assert.False(Obj("GetNewIllustPanel").activeSelf);
                Assert.Equal(Vector3.one, Obj("BackButton").transform.localScale);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void NewPuzzleEffectPopsInOnceOnTheFirstVisitWithAWonEasyPuzzle() {
            using (TestHost h = OpenMain("Deer", "1001")) {
                Assert.True(Obj("EasyNewPuzzle").activeSelf);
                // The effect starts at scale zero and has popped to full size two seconds later.
                // The normal effect stays off, since only an easy puzzle is won.
                Assert.Equal(Vector3.zero, Obj("EasyNewPuzzle").transform.localScale);
                Assert.False(Obj("NormalNewPuzzle").activeSelf);
                h.Run("wait 2");
                Assert.Equal(Vector3.one, Obj("EasyNewPuzzle").transform.localScale);

                Reload();
                Assert.False(Obj("EasyNewPuzzle").activeSelf);
                Assert.Empty(Engine.errors);
            }
        }

        /// <summary>
        /// Visits each way out of MainScene with Leave, reloading in between. Finally it checks the
        /// opening that plays when arriving from the intro.
        /// </summary>
        [Fact]
        public void ButtonsLeaveAfterTheExitAnimationAndReturnsPlayTheirOpening() {
            using (TestHost h = OpenMain("Deer")) {
                // With FirstStart at 1, the Easy button leads to the tutorial and raises
                // FirstStart to 2.
                Assert.Equal("Tutorial", Leave(h, "click EasyButton"));
                Assert.Equal(2, PlayerPrefs.GetInt("FirstStart"));

                Reload();
                Assert.Equal("NormalListScene", Leave(h, "click NormalButton"));
                Assert.Equal(DataBase.LEVEL.Normal, TestHost.Db.playLevel);

                // Arriving from the normal list shows the fade at first, then hides it and the
                // finger within a second.
                Reload(DataBase.SCENE.NormalList);
                Assert.True(Obj("Fade").activeSelf);
                h.Run("wait 1");
                Assert.False(Obj("Fade").activeSelf || Obj("TutorialFinger").activeSelf);
                Assert.Equal("BigmapListScene", Leave(h, "click Chapter3Button"));
                // Chapter 3 sets playLevel to the value 2 and playMap to Big.
                Assert.Equal(2, (int)TestHost.Db.playLevel);
                Assert.Equal(DataBase.MAP.Big, TestHost.Db.playMap);

                Reload();
                Assert.Equal("CollectionScene", Leave(h, "click BookButton"));
                Reload();
                Assert.Equal("CharacterSelectScene", Leave(h, "click BackButton"));
                Reload();
                Assert.Equal("CharacterSelectScene", Leave(h, "key escape"));

                // From the intro the opening plays with the finger hint while FirstStart is below 2.
                PlayerPrefs.SetInt("FirstStart", 1);
                // FirstStart is set back to 1 so the arrival from the intro shows the finger. The
                // fade is still more than half opaque right after loading.
                Reload(DataBase.SCENE.Intro);
                Assert.True(Obj("TutorialFinger").activeSelf);
                Assert.True(Get<Image>("Fade").color.a > 0.5f);
                Assert.Equal(DataBase.SCENE.CharacterSelect, TestHost.Db.prevScene);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void RemoveAdsSetsAdOffHidesTheBannerSavesAndShrinksTheButtonAway() {
            using (TestHost h = OpenMain("Deer")) {
                Assert.Contains("ad: banner shown", h.Output);
                string printed = h.Run("click NoAdsButton", "wait 0.2");
                // AdOff and the hidden banner show up within 0.2 s of the click. The cloud copy
                // and the vanished button appear only after a further 1.5 s.
                Assert.Equal(1, PlayerPrefs.GetInt("AdOff"));
                Assert.Contains("ad: banner hidden", printed);
                h.Run("wait 1.5");
                Assert.True(File.Exists(Path.Combine(h.dataDir, "cloud", "GameDB")));
                Assert.False(Obj("NoAdsButton").activeSelf);

                Reload();
                Assert.False(Obj("NoAdsButton").activeSelf);
                Assert.Empty(Engine.errors);
            }
        }
    }
}
