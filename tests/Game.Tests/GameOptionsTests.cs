// The Game scene's screen: the options, the first game's option and cancel tutorials, and the ads.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = GameManager.TILEINFO;

namespace Game.Tests {
    /// <summary>
    /// Each test drives the scene through TestHost's Run, which returns the host's log as a string,
    /// so leaving the game is checked as a "scene NormalListScene" line and an ad as an "ad:
    /// interstitial shown" line.
    /// </summary>
    public class GameOptionsTests {
        // A stage of the normal list, as the list opens it; tutorialSeen as after the first game.
        static GameManager Open(TestHost h, string key, bool tutorialSeen = true) {
            h.Run("wait 1");
            return Play.Open(h, key, tutorialSeen: tutorialSeen);
        }

        /// <summary>
        /// Any with activeInHierarchy gives false when no object bears the name, and true if any
        /// same-named object is active, so tutorial pages that are destroyed or not yet made simply
        /// read as inactive.
        /// </summary>
        static bool Active(string name) { return Engine.AllGameObjects().Any(g => g.name == name && g.activeInHierarchy); }
        static string Sprite(string name) { return HostApp.FindComponent(name).GetComponent<Image>().sprite.name; }

        [Fact]
        public void OptionsKeepMusicSoundsModeAutoCheckAndFillResetTheBoardAndGoBack() {
            using (TestHost h = new TestHost()) {
                GameManager gm = Open(h, "1001");
                // Auto check and auto fill start on; the mode is touch.
                Assert.True(gm.partNumMark && gm.autoFillCloss);
                Assert.Equal(GameManager.CONTROLLERTYPE.TOUCH, gm.controllerType);
                // i runs over the 10x10 stage as column i % 10 and row i / 10, and stops at the
                // first cell with a coloured solution pixel; for example i = 23 is Tile_3_2. A
                // press there in the starting fill mode therefore marks TRUE and costs no heart.
                int x = Enumerable.Range(0, 100).First(i => gm.colorSet[i % 10, i / 10].a != 0);
                h.Run("press @Tile_" + x % 10 + "_" + x / 10, "release");
                Assert.Equal(T.TRUE, gm.myNote[x % 10, x / 10]);

                // The half-second wait lets the option panel finish growing to full scale before
                // its buttons are clicked.
                h.Run("click OptionButton", "wait 0.5");
                Assert.Equal(1f, HostApp.FindComponent("OptionPanel").transform.localScale.x, 3);
                SoundManager sound = Singleton<SoundManager>.GetInstance;
                // All four start on, so one click each turns them off; the second BgmButton click
                // below shows the buttons toggle rather than set, storing 1 again.
                h.Run("click BgmButton", "click EftButton", "click AutoCheckButton", "click AutoFillButton");
                Assert.Equal(0, PlayerPrefs.GetInt("BgmVolume"));
                Assert.Equal(0f, sound.bgmVolume);
                Assert.Equal(0, PlayerPrefs.GetInt("EftVolume"));
                Assert.Equal(0f, sound.eftVolume);
                Assert.Equal("optionOffSpr", Sprite("BgmButton"));
                Assert.False(gm.partNumMark || gm.autoFillCloss);
                Assert.Equal(0, PlayerPrefs.GetInt("AutoCheck") + PlayerPrefs.GetInt("AutoFill"));
                h.Run("click BgmButton");
                Assert.Equal(1, PlayerPrefs.GetInt("BgmVolume"));
                Assert.Equal(1f, sound.bgmVolume);

                // Reset clears every cell back to NON, and the earlier filled tile's sprite
                // returns to "empty".
                h.Run("click ResetButton");
                Assert.All(gm.myNote.Cast<T>(), m => Assert.Equal(T.NON, m));
                Assert.Equal("empty", HostApp.FindComponent("Tile_" + x % 10 + "_" + x / 10).GetComponent<SpriteRenderer>().sprite.name);

                // The pad mode shows the pad, the panel's pad controller and the zoom hint.
                h.Run("click ControlMode_PAD", "wait 0.5");
                // Pad is stored as 1, the same value the controls tests pass to put a stage in pad
                // mode.
                Assert.Equal(1, PlayerPrefs.GetInt("ControlMode"));
                Assert.Equal(GameManager.CONTROLLERTYPE.PAD, gm.controllerType);
                Assert.True(Active("PadControls") && Active("TutorialObj"));
                Assert.Equal(1f, HostApp.FindComponent("PadUIPositionChangeController").transform.localScale.y, 3);
                Assert.Equal("optionOnSpr", Sprite("ControlMode_PAD"));

                // After the reset, leaving through the panel writes no Save_1001 key.
                Assert.Contains("scene NormalListScene", h.Run("click OptionBackButton"));
                Assert.False(PlayerPrefs.HasKey("Save_1001"));
                // Opening another stage shows the options outlived the scene: auto check and auto
                // fill stay off and the pad mode with its hint is kept.
                gm = Open(h, "1002");
                Assert.False(gm.partNumMark || gm.autoFillCloss);
                Assert.Equal(GameManager.CONTROLLERTYPE.PAD, gm.controllerType);
                Assert.True(Active("PadControls") && Active("TutorialObj"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void FirstGamePlaysTheOptionTutorialOnceThenTheCancelTutorial() {
            using (TestHost h = new TestHost()) {
                // With tutorialSeen false, the option tutorial appears and its PlayerPrefs flag is
                // already 1 on opening, before any page is read.
                GameManager gm = Open(h, "1001", false);
                Assert.True(Active("OptionTutorial"));
                Assert.Equal(1, PlayerPrefs.GetInt("OptionTutorial"));
                // The first page, AutoCheckTutorial, is shown three seconds in.
                h.Run("wait 3");
                Assert.True(Active("AutoCheckTutorial"));
                // The board takes no touches under it.
                h.Run("press @Tile_0_0", "release");
                Assert.Equal(T.NON, gm.myNote[0, 0]);

                h.Run("click TutorialNextButton");
                Assert.True(Active("AutoFillTutorial") && !Active("AutoCheckTutorial"));
                h.Run("click TutorialPrevButton");
                Assert.True(Active("AutoCheckTutorial") && !Active("AutoFillTutorial"));
                // From the AutoCheck page, seven Next clicks, each given 1.5 s to animate, reach
                // DrawColorTutorial; one more closes the option tutorial and brings up the cancel
                // tutorial.
                for (int i = 0; i < 7; i++) h.Run("click TutorialNextButton", "wait 1.5");
                Assert.True(Active("DrawColorTutorial"));
                h.Run("click TutorialNextButton", "wait 1");
                Assert.Null(Object.FindObjectOfType<OptionTutorialManager>());
                Assert.NotNull(Object.FindObjectOfType<CancelTutorialObj>());
                h.Run("wait 1", "click CancelTutorialClose", "wait 1");
                Assert.Null(Object.FindObjectOfType<CancelTutorialObj>());
                h.Run("press @Tile_0_0", "release");
                // Once both tutorials are gone, the same press that was ignored earlier now marks
                // the cell.
                Assert.NotEqual(T.NON, gm.myNote[0, 0]);

                Assert.Contains("scene NormalListScene", h.Run("key escape"));
                // Opening with tutorialSeen false again still skips the option tutorial, because
                // its flag stayed 1.
                Open(h, "1001", false);
                Assert.False(Active("OptionTutorial"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void AdClockCountsWhilePlayingAndADueAdHoldsTheSuccessButtons() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                DataBase db = TestHost.Db;
                // Seeded counters: three wins so far and 50 on the ad clock.
                db.adClearCount = 3;
                db.adTimeCount = 50;
                GameManager gm = Open(h, "1001");
                h.Run("wait 10");
                // The ten-second wait takes the clock from 50 to 61, so the test expects one count
                // more than the seconds waited.
                Assert.Equal(61, db.adTimeCount);
                // The win raises the clear count to 4, which with the clock past 60 is a due case
                // in the table of the next test; the list button stays disabled and escape leaves
                // nothing.
                Play.Solve(h, gm);
                Assert.True(gm.successPanel.gameObject.activeSelf);
                Assert.Equal(4, db.adClearCount);
                Assert.False(gm.successPanel.listBtn.GetComponent<Button>().interactable);
                Assert.DoesNotContain("scene", h.Run("key escape"));
                // Within five seconds the interstitial shows, both counters return to 0 and the
                // list button is enabled again.
                string shown = h.Run("wait 5");
                Assert.Contains("ad: interstitial shown", shown);
                Assert.Equal(0, db.adClearCount + db.adTimeCount);
                Assert.True(gm.successPanel.listBtn.GetComponent<Button>().interactable);
                Assert.Contains("scene NormalListScene", h.Run("key escape"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void AdsAreDueAfterEnoughWinsAndTimeOrTheLongestTimeAndNeverWithAdOff() {
            using (TestHost h = new TestHost()) {
                GameManager gm = Open(h, "1001");
                GameUImanager ui = Object.FindObjectOfType<GameUImanager>();
                DataBase db = TestHost.Db;
                // Each row is wins, clock and whether an ad is due (1): 4 and 59 or 3 and 599 are
                // not due, 4 and 60 or 0 and 600 are, bracketing both thresholds from each side.
                int[,] cases = { { 4, 59, 0 }, { 3, 599, 0 }, { 4, 60, 1 }, { 0, 600, 1 } };
                for (int i = 0; i < 4; i++) {
                    db.adClearCount = cases[i, 0];
                    db.adTimeCount = cases[i, 1];
                    Assert.Equal(cases[i, 2] == 1, ui.CheckShowAds());
                }

                // With AdOff a win holds no button and shows no ad; the clock stops all the same.
                PlayerPrefs.SetInt("AdOff", 1);
                Assert.False(ui.CheckShowAds());
                Play.Solve(h, gm);
                Assert.True(gm.successPanel.listBtn.GetComponent<Button>().interactable);
                // The clock read after the win must not move over the next five seconds.
                int stopped = db.adTimeCount;
                Assert.DoesNotContain("interstitial", h.Run("wait 5"));
                Assert.Equal(stopped, db.adTimeCount);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void TheBackKeyClosesTheTopmostFirst() {
            using (TestHost h = new TestHost()) {
                Open(h, "1001", false);
                // The option tutorial ends (a tap on next while it closes changes nothing), then its
                // cancel tutorial closes, then the game is left.
                Assert.DoesNotContain("scene", h.Run("wait 3", "key escape", "click TutorialNextButton", "wait 1.5"));
                Assert.NotNull(Object.FindObjectOfType<CancelTutorialObj>());
                // The second escape closes only the cancel tutorial and keeps the game open.
                Assert.DoesNotContain("scene", h.Run("key escape", "wait 1"));
                Assert.Null(Object.FindObjectOfType<CancelTutorialObj>());

                // With the option panel open, escape shrinks it to scale 0 instead of leaving the
                // scene; only the next escape leaves.
                h.Run("click OptionButton", "wait 0.5", "key escape", "wait 0.5");
                Assert.Equal(0f, HostApp.FindComponent("OptionPanel").transform.localScale.x, 3);
                Assert.Contains("scene NormalListScene", h.Run("key escape"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void FillAndXButtonsShowTheModeAndThePadsShowReleasedWhenLetGo() {
            using (TestHost h = new TestHost()) {
                GameManager gm = Open(h, "1001");
                // Touch mode starts in fill mode, so fill shows on and X off, and after the X
                // press the chosen mode stays lit.
                Assert.Equal(new[] { "fillOnSpr", "xOffSpr" }, new[] { Sprite("FillButton"), Sprite("XButton") });
                h.Run("down XButton", "up XButton");
                Assert.False(gm.tileFill);
                Assert.Equal(new[] { "fillOffSpr", "xOnSpr" }, new[] { Sprite("FillButton"), Sprite("XButton") });

                // In pad mode the two buttons act as held keys: both show off while idle, fill
                // lights only while held down, and both show off again once it is let go.
                h.Run("click OptionButton", "click ControlMode_PAD", "click OptionButton");
                Assert.Equal(new[] { "fillOffSpr", "xOffSpr" }, new[] { Sprite("FillButton"), Sprite("XButton") });
                h.Run("down FillButton");
                Assert.Equal("fillOnSpr", Sprite("FillButton"));
                h.Run("up FillButton");
                Assert.Equal(new[] { "fillOffSpr", "xOffSpr" }, new[] { Sprite("FillButton"), Sprite("XButton") });
                Assert.Empty(Engine.errors);
            }
        }
    }
}
