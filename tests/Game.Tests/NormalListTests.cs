// The normal stage list (slide in and out, stage states, clear count, reveals on return,
// the rate popup) and the panel of a multi-piece stage's pieces.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
    /// <summary>
    /// Drives the normal stage list end to end through the test host. Each test seeds PlayerPrefs
    /// keys that mark stages won, saved or partly won, picks a character and level, and waits for
    /// NormalListScene. It then checks the stage buttons, the host's printed state, DataBase's
    /// selection fields and PlayerPrefs. Open and WinAndReturn share Until's frame-stepping wait,
    /// which fails the test if a scene never arrives. WinAndReturn finishes a puzzle with
    /// Play.Solve and clicks back, which starts the list's reveal effects. Every test ends by
    /// asserting that Engine.errors is empty.
    /// </summary>
    public class NormalListTests {
        // As a returning player: FirstStart and the given prefs set, then character and level picked.
        static TestHost Open(string character, string level, int firstStart, params string[] prefs) {
            // Same as the overload below, with no hook to run before the prefs are written.
            return Open(character, level, firstStart, null, prefs);
        }

        /// <summary>
        /// The hook runs after the host's three-second start and before any pref is written or the
        /// list opens, so it can change map data in DataBase that the list reads later, as the
        /// two-page test does.
        /// </summary>
        static TestHost Open(string character, string level, int firstStart, System.Action before, params string[] prefs) {
            TestHost h = new TestHost();
            h.Run("wait 3");
            if (before != null) before();
            // Tests pass 2 to check that entering the list raises it to 3, or pass 3 to start as a
            // player already past that point.
            PlayerPrefs.SetInt("FirstStart", firstStart);
            // Marks the tutorial as seen, as Play.Open does when tutorialSeen is true.
            PlayerPrefs.SetInt("OptionTutorial", 1);
            // Each key is set to 1. A bare key such as 1001 marks a won stage, a Save_ prefix
            // marks a saved one, and an _n suffix marks one won piece of a split picture, as the
            // first test's assertions show.
            foreach (string key in prefs) PlayerPrefs.SetInt(key, 1);
            h.Run("click " + character + "Button");
            Until("MainScene");
            h.Run("wait 1", "click " + level + "Button");
            Until("NormalListScene");
            // One more frame, so the list's start-up code has run before a test asserts on it.
            Engine.Frame();
            return h;
        }

        static void Until(string scene) {
            // Steps at most 600 frames; if the scene has not come up by then, the Assert below
            // fails and names it.
            for (int i = 0; i < 600 && Scene() != scene; i++) Engine.Frame();
            Assert.Equal(scene, Scene());
        }

        // Wins the open puzzle in the Game scene, then goes back with the list button.
        static void WinAndReturn(TestHost h) {
            Until("Game");
            h.Run("wait 1");
            Play.Solve(h, Object.FindObjectOfType<GameManager>());
            // The clear sequence needs three seconds before the list button is used.
            h.Run("wait 3", "click ListButton");
            Until("NormalListScene");
            Engine.Frame();
        }

        static string Scene() { return SceneManager.GetActiveScene().name; }
        /// <summary>
        /// First throws if no active object has the name, so a missing object fails at once; Active
        /// below also finds inactive objects and reads activeSelf.
        /// </summary>
        static GameObject Obj(string name) { return Engine.AllGameObjects().First(g => g.name == name && g.activeInHierarchy); }
        /// <summary>
        /// Index i counts active StageBtn components in the order Engine enumerates them; Piece
        /// counts a panel's pieces the same way.
        /// </summary>
        static StageBtn Stage(int i) { return Engine.ActiveObjects<StageBtn>().ElementAt(i); }
        static NormalBigMapBtn Piece(int i) { return Engine.ActiveObjects<NormalBigMapBtn>().ElementAt(i); }
        static bool Active(string name) { return Engine.AllGameObjects().First(g => g.name == name).activeSelf; }
        /// <summary>
        /// Below -900 the page is still off screen; 0 is its resting place.
        /// </summary>
        static float BgY() { return ((RectTransform)Obj("Bg").transform).anchoredPosition.y; }

        [Fact]
        public void EnteringSlidesInThePageWithWonSavedAndPieceStatesAndTheClearCount() {
            // 1001 is won, 1002 is saved and one piece of 1003 is won. Two single stages plus the
            // four pieces of 1003 make six. 1001 and the 1003_2 piece make two, so the count reads
            // 2/6.
            using (TestHost h = Open("Deer", "Easy", 2, "1001", "Save_1002", "1003_2")) {
                // Right after entering, the page sits below the screen and takes about a second to
                // slide up.
                Assert.True(BgY() < -900);
                h.Run("wait 1");
                Assert.Equal(0, BgY());
                Assert.Equal("Acorn", Stage(0).imageName.text);
                Assert.True(Stage(0).clrImg.enabled);
                Assert.Equal("", Stage(1).imageName.text);
                Assert.True(Stage(1).saveImg.enabled && !Stage(1).clrImg.enabled);
                // A split stage shows its won pieces out of four and is drawn 2x2.
                Assert.Equal("1 / 4", Stage(2).imageName.text);
                Assert.Equal(StageBtn.SIZE.Size2x2, Stage(2).mySize);
                Assert.Contains("ClearNumber: 2/6", h.Run("show"));
                Assert.Equal("levelDisc_0", Obj("LevelDisc").GetComponent<Image>().sprite.name);
                Assert.Equal("deer_backBtn", Obj("BackButton").GetComponent<Image>().sprite.name);
                Assert.True(Obj("TutorialFinger").activeSelf);
                // Entering moved FirstStart from 2 to 3 and stored the page's scroll position
                // under a key built from character, list and level.
                Assert.Equal(3, PlayerPrefs.GetInt("FirstStart"));
                Assert.True(PlayerPrefs.HasKey("Deer_NormalList_Easy_ScrollView"));
                Assert.DoesNotContain("achievement", h.Output);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void AllWonPostsTheLevelsAchievementAndOnlyEasyShowsTheFinger() {
            // 2203 won whole counts as all four of its pieces, so 2201, 2202 and 2203 make 6/6 and
            // the level's achievement is posted.
            using (TestHost h = Open("Wolf", "Hard", 2, "2201", "2202", "2203")) {
                h.Run("wait 1");
                Assert.Contains("ClearNumber: 6/6", h.Run("show"));
                Assert.Contains("achievement ACHIEVEMENT_ID_WOLF_HARD", h.Output);
                Assert.Equal("wolf_noAdBtn", Obj("NoAdsButton").GetComponent<Image>().sprite.name);
                // The finger shows on Easy, as in the first test, but not on Hard.
                Assert.False(Active("TutorialFinger"));
                Assert.Equal(3, PlayerPrefs.GetInt("FirstStart"));
                Assert.Empty(Engine.errors);
            }
            // Entered with FirstStart already 3, a fully won level still posts an achievement.
            using (TestHost h = Open("Deer", "Normal", 3, "1101", "1102", "1103")) {
                h.Run("wait 1");
                Assert.Contains("achievement ACHIEVEMENT_ID_RABBIT_NORMAL", h.Output);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void SingleStageOpensGameAndMultiPieceStageOpensItsPanel() {
            // Piece 2 of 1003 is won and piece 3 is saved, which the panel shows on its second and
            // third buttons.
            using (TestHost h = Open("Deer", "Easy", 3, "1003_2", "Save_1003_3")) {
                h.Run("wait 1", "click Stage2");
                Assert.True(Obj("NormalBigmapManager").activeSelf);
                Assert.Contains("MapName: 1 / 4", h.Run("wait 1", "show"));
                Assert.Same(Piece(1).clearImgSpr, Piece(1).myImg.sprite);
                Assert.True(Piece(2).saveImg.enabled && !Piece(0).saveImg.enabled);
                // Escape and the panel's back button each close only the panel. The list stays,
                // and the stage buttons' alpha returns to 1.
                h.Run("key escape", "wait 1");
                Assert.Empty(Engine.ActiveObjects<NormalBigmapManager>());
                Assert.Equal(1, Obj("Buttons").GetComponent<CanvasGroup>().alpha);
                h.Run("click Stage2", "wait 1", "click PanelBackButton", "wait 1");
                Assert.Empty(Engine.ActiveObjects<NormalBigmapManager>());
                Assert.Equal("NormalListScene", Scene());

                // Choosing a piece records in DataBase the stage key, a zone number of 4 and the
                // page's three keys, then loads the Game scene.
                h.Run("click Stage2", "wait 1", "click NormalBigMapBtn#3");
                Assert.Equal("1003", TestHost.Db.curStage);
                Assert.Equal(4, TestHost.Db.bigMapZoneNum);
                Assert.Equal(new[] { "1001", "1002", "1003" }, TestHost.Db.curNormalStageSet);
                Assert.Equal("Game", Scene());
                Assert.Empty(Engine.errors);
            }
            // With no prefs, a single stage opens the Game scene directly: the zone stays 0, the
            // page is 0 and none of the page's stages is clear.
            using (TestHost h = Open("Wolf", "Easy", 3)) {
                h.Run("wait 1", "click Stage1");
                Assert.Equal("Game", Scene());
                Assert.Equal("2002", TestHost.Db.curStage);
                Assert.Equal(2002, TestHost.Db.curStageNum);
                Assert.Equal(0, TestHost.Db.bigMapZoneNum);
                Assert.Equal(0, TestHost.Db.curNormalPageNum);
                Assert.Equal(new[] { "2001", "2002", "2003" }, TestHost.Db.curNormalStageSet);
                Assert.Equal(new bool[3], TestHost.Db.isClearNormalStageSet);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void ComingBackRevealsNewWinsAndReopensThePanelOfAPiece() {
            // Three of 1003's four pieces are won, so winning 1001 and then 1003's last piece each
            // trigger a reveal.
            using (TestHost h = Open("Deer", "Easy", 3, "1003_1", "1003_2", "1003_3")) {
                h.Run("wait 1", "click Stage0");
                WinAndReturn(h);
                // Back on the list, the new win is not shown yet, because the reveal effect plays
                // first.
                Assert.Equal("", Stage(0).imageName.text);
                Assert.False(Stage(0).clrImg.enabled);
                h.Run("wait 0.1");
                Assert.Single(Engine.ActiveObjects<GetNewPuzzleEft>());
                // Half a second in, the clear mark is on but the name is still hidden. By about
                // 1.2 seconds the name shows and the mark's scale has settled at one.
                h.Run("wait 0.5");
                Assert.True(Stage(0).clrImg.enabled);
                Assert.NotEqual("Acorn", Stage(0).imageName.text);
                h.Run("wait 0.6");
                Assert.Equal("Acorn", Stage(0).imageName.text);
                Assert.Equal(Vector3.one, Stage(0).clrImg.transform.localScale);
                // 1001 plus three pieces of 1003 make 4/6, and by then the effect has gone.
                Assert.Contains("ClearNumber: 4/6", h.Run("wait 3", "show"));
                Assert.Empty(Engine.ActiveObjects<GetNewPuzzleEft>());

                // The last piece: the panel comes back with the whole picture's name.
                h.Run("click Stage2", "wait 1", "click NormalBigMapBtn#3");
                // Winning the last piece reopens the panel, now titled with the finished picture's
                // name, and the count reaches 5/6.
                WinAndReturn(h);
                Assert.True(Obj("NormalBigmapManager").activeSelf);
                Assert.Contains("MapName: Mushroom", h.Run("wait 1", "show"));
                Assert.Contains("ClearNumber: 5/6", h.Run("show"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void WinningThePagesLastStageRevealsEachInTurnAndMovesOnToTheNextPage() {
            // Two pages on Normal: DataBase's lists given the Hard keys as a second page.
            System.Action twoPages = () => {
                // Six keys make two pages of three on this level; the second page reuses Hard's
                // keys.
                TestHost.Db.deerNormalMapData[1].mapKey = new[] { "1101", "1102", "1103", "1201", "1202", "1203" };
                TestHost.Db.wolfNormalMapData[1].mapKey = new[] { "2101", "2102", "2103", "2201", "2202", "2203" };
            };
            using (TestHost h = Open("Wolf", "Normal", 3, twoPages, "2101", "2103_1", "2103_2", "2103_3")) {
                h.Run("wait 1", "click Stage1");
                // Marks the page's first stage as won earlier in this visit, so on return it is
                // revealed along with 2102.
                TestHost.Db.isClearNormalStageSet[0] = true;   // a win earlier in this set
                WinAndReturn(h);
                // The two reveals start one after the other: one effect at 0.1 seconds, two by
                // 0.3.
                h.Run("wait 0.1");
                Assert.Single(Engine.ActiveObjects<GetNewPuzzleEft>());
                h.Run("wait 0.2");
                Assert.Equal(2, Engine.ActiveObjects<GetNewPuzzleEft>().Count());
                h.Run("wait 3.5");
                // The page is not complete yet, so the stored scroll page stays 0.
                Assert.Equal(0, PlayerPrefs.GetInt("Wolf_NormalList_Normal_ScrollView"));

                // The last piece wins the whole page: no panel, the stage is revealed, the view moves on.
                h.Run("click Stage2", "wait 1", "click NormalBigMapBtn#3");
                // This win completes the page. The panel is not reopened, and the stage first
                // shows 4 / 4, then its name from map data.
                WinAndReturn(h);
                Assert.Empty(Engine.ActiveObjects<NormalBigmapManager>());
                Assert.Equal("4 / 4", Stage(2).imageName.text);
                h.Run("wait 1.2");
                Assert.Equal(TestHost.Db.mapData["2103"].name[6], Stage(2).imageName.text);
                h.Run("wait 3");
                // Three seconds later the view has scrolled to the second page: the stored page is
                // 1 and Content has moved left by 1080.
                Assert.Equal(1, PlayerPrefs.GetInt("Wolf_NormalList_Normal_ScrollView"));
                Assert.Equal(-1080, ((RectTransform)Obj("Content").transform).anchoredPosition.x, 0);

                // The page is remembered: entering again opens on it, and its stages open.
                h.Run("key escape", "wait 1");
                Until("MainScene");
                h.Run("wait 1", "click NormalButton");
                Until("NormalListScene");
                h.Run("wait 1", "click StageBtn#4");
                Assert.Equal(new[] { "2201", "2202", "2203" }, TestHost.Db.curNormalStageSet);
                Assert.Equal("2202", TestHost.Db.curStage);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void RatePopupShowsOnceAtThirteenWinsAndRateOpensTheStore() {
            using (TestHost h = Open("Deer", "Easy", 3, "1001")) {
                Assert.False(Active("RatePopup"));
            }
            using (TestHost h = new TestHost()) {
                h.Run("wait 3");
                PlayerPrefs.SetInt("FirstStart", 3);
                // A ClearCount of 13 is what brings the popup up on entry.
                PlayerPrefs.SetInt("ClearCount", 13);
                h.Run("click DeerButton");
                Until("MainScene");
                h.Run("wait 1", "click EasyButton");
                Until("NormalListScene");
                // The popup appears within four seconds and records RatePopupOn, so it is not
                // shown again.
                Assert.Contains("RateText: Rate us!", h.Run("wait 4", "show"));
                Assert.Equal(1, PlayerPrefs.GetInt("RatePopupOn"));
                // Rate prints an open-URL command for the store page, and the popup closes about a
                // second later.
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=", h.Run("click RateButton"));
                h.Run("wait 1.1");
                Assert.False(Active("RatePopup"));

                // Shown once: coming back from the Game scene it stays hidden.
                h.Run("click Stage0");
                SceneManager.LoadScene("NormalListScene");
                h.Run("wait 1");
                Assert.False(Active("RatePopup"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BackKeyClosesTheRatePopupFirstThenLeavesForMain() {
            using (TestHost h = Open("Wolf", "Easy", 3)) {
                PlayerPrefs.SetInt("ClearCount", 20);
                h.Run("click Stage0");
                SceneManager.LoadScene("NormalListScene");
                // Later closes the popup. Deleting RatePopupOn lets it show again on the following
                // entry.
                h.Run("wait 4", "click LaterButton", "wait 1.1");
                Assert.False(Active("RatePopup"));
                PlayerPrefs.DeleteKey("RatePopupOn");
                h.Run("click Stage0");
                SceneManager.LoadScene("NormalListScene");
                // With the popup up, escape closes only the popup and the list stays.
                h.Run("wait 1", "key escape", "wait 1.1");
                Assert.False(Active("RatePopup"));
                Assert.Equal("NormalListScene", Scene());
                // A second escape slides the page down, and about 0.6 seconds later MainScene
                // loads.
                h.Run("key escape", "wait 0.3");
                Assert.True(BgY() < 0);
                Assert.Equal("NormalListScene", Scene());
                h.Run("wait 0.3");
                Assert.Equal("MainScene", Scene());
                // Leaving clears DataBase's page selection: the stage set becomes null and the
                // page -1.
                Assert.Null(TestHost.Db.curNormalStageSet);
                Assert.Equal(-1, TestHost.Db.curNormalPageNum);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BackButtonSlidesThePageOutAndReturnsToMain() {
            using (TestHost h = Open("Deer", "Hard", 3)) {
                // The back button is clicked twice in a row; the test expects one slide-out and
                // MainScene with no errors.
                h.Run("wait 1", "click BackButton", "click BackButton", "wait 0.3");
                Assert.True(BgY() < 0);
                h.Run("wait 0.3");
                Assert.Equal("MainScene", Scene());
                Assert.Empty(Engine.errors);
            }
        }
    }
}
