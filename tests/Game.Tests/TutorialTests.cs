// The tutorial's jobs: the first tutorial popup, the tutorial game's eight steps, leaving.
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
    /// <summary>
    /// Exercises the tutorial scene: the first tutorial popup's pages and drag marking, the
    /// tutorial game's eight steps, stepping back through them, and leaving for the right scene.
    /// Tests reach the scene either from character select through HowToButton or by loading it as
    /// the main screen would with FromMain. StartGame then starts the game. Popup and Drag turn
    /// tiles and cells into screen points on grids centred on 540, 860, and steps holds one drag
    /// per game step. Private state is read by field name through F.
    /// </summary>
    public class TutorialTests {
        static TutorialManager M { get { return Object.FindObjectOfType<TutorialManager>(); } }
        static FirstTutorialPopup P { get { return Object.FindObjectOfType<FirstTutorialPopup>(); } }
        /// <summary>
        /// Reads a field by name through Build.Get and casts it; a wrong type parameter throws
        /// InvalidCastException.
        /// </summary>
        static T F<T>(object o, string field) { return (T)Build.Get(o, field); }

        // A popup tile's screen point (tile i, row i / 5 from the bottom).
        static string Popup(string cmd, int i) { return cmd + " " + (540 + (i % 5 - 2) * 120) + " " + (860 + (i / 5 - 2) * 120); }
        // A drag on the tutorial board over cells given as column, row pairs: press, move, release.
        static string[] Drag(params int[] cells) {
            List<string> c = new List<string>();
            // Cells are 150 apart around cell (2, 2) at 540, 860, so cell (0, 4) gives press 240
            // 1160. The first pair presses and later pairs move; release and a one-second wait
            // follow.
            for (int k = 0; k < cells.Length; k += 2) c.Add((k == 0 ? "press " : "move ") + (540 + (cells[k] - 2) * 150) + " " + (860 + (cells[k + 1] - 2) * 150));
            c.Add("release");
            c.Add("wait 1");
            return c.ToArray();
        }
        /// <summary>
        /// One drag per step of the tutorial game, each a run of column, row pairs. Step 5's entry
        /// is null because that step is passed with the skip button, as the loop in the steps test
        /// shows.
        /// </summary>
        static readonly int[][] steps = {
            new[] { 0, 0, 0, 1, 0, 2, 0, 3, 0, 4 }, new[] { 0, 0, 1, 0 }, new[] { 1, 0, 1, 1, 2, 1 }, new[] { 2, 3, 3, 3, 4, 3 },
            null, new[] { 2, 1, 2, 2, 2, 3 }, new[] { 3, 4, 4, 4 }, new[] { 3, 2 },
        };
        static bool[] Checks() { return P.tileSet.Select(t => t.isCheck).ToArray(); }

        // As MainSceneManager sends a first-time player from a level button.
        static void FromMain(TestHost h, DataBase.MAP map) {
            h.Run("wait 3");
            TestHost.Db.curScene = DataBase.SCENE.Main;
            TestHost.Db.playMap = map;
            SceneManager.LoadScene("Tutorial");
            h.Run("wait 1");
        }
        /// <summary>
        /// Calls the popup's ClearStage directly to start the game without paging through the
        /// popup.
        /// </summary>
        static void StartGame(TestHost h) { h.Run("call FirstTutorialPopup ClearStage", "wait 1.5"); }

        [Fact]
        public void PopupMarksByDragPagesItsStagesInTheLanguageAndStartsTheGame() {
            // The hook runs on the data folder before the host starts; HowToButton on character
            // select then opens the tutorial, here in Korean.
            using (TestHost h = new TestHost("Korean", CharacterSelectTests.Before(null, "FirstStart=2"))) {
                Assert.Contains("scene Tutorial", h.Run("wait 3", "click HowToButton", "wait 3"));
                FirstTutorialPopup p = P;
                Assert.Equal("howtoText_kr_0", p.textImgSet[0].sprite.name);
                // Hidden buttons are scaled to zero, so on the first page only next is shown.
                Assert.Equal(Vector3.zero, p.prevBtn.localScale);
                Assert.Equal(Vector3.one, p.nextBtn.localScale);

                // A drag from tile 0 to tile 2 marks all three and fills the last one fully.
                h.Run(Popup("press", 0), Popup("move", 1), Popup("move", 2), "release", "wait 0.5");
                Assert.Equal(new[] { true, true, true, false }, Checks().Take(4));
                Assert.Equal(1f, p.tileSet[2].GetComponent<UnityEngine.UI.Image>().fillAmount);
                // The first tile unmarks, so the drag only unmarks: tile 3 stays blank.
                h.Run(Popup("press", 1), Popup("move", 2), Popup("move", 3), Popup("move", 1), "release", "wait 0.5");
                Assert.Equal(new[] { true, false, false, false }, Checks().Take(4));
                Assert.Equal(0f, p.tileSet[1].GetComponent<UnityEngine.UI.Image>().fillAmount);

                // Changing page clears every mark and shows the previous button.
                h.Run("click NextStageButton", "wait 2");
                Assert.Equal(1, p.curStage);
                Assert.DoesNotContain(true, Checks());
                Assert.Equal(Vector3.one, p.prevBtn.localScale);
                h.Run("click PrevStageButton", "wait 2");
                Assert.Equal(0, p.curStage);
                Assert.Equal(Vector3.zero, p.prevBtn.localScale);

                // Three more pages bring the popup to stage 3.
                for (int s = 1; s <= 3; s++) h.Run("click NextStageButton", "wait 2");
                h.Run(Popup("press", 0), "release", "wait 0.5");   // stage 3 takes no touch
                Assert.False(p.tileSet[0].isCheck);
                h.Run("click NextStageButton", "wait 2");
                // Stage 4 is the last page, so the next button is hidden.
                Assert.Equal(4, p.curStage);
                Assert.Equal(Vector3.zero, p.nextBtn.localScale);

                // Start hides the popup and begins step 1 with its images and the panel that
                // blocks touches.
                h.Run("click StartButton", "wait 1.5");
                Assert.False(p.gameObject.activeSelf);
                Assert.Equal(1, F<int>(M, "curStepNum"));
                Assert.True(M.tutorial1ImageSet.activeSelf && M.noTouchPanel1.activeSelf);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void GameStepsAdvanceByDragsToTheClearPopup() {
            using (TestHost h = new TestHost()) {
                FromMain(h, DataBase.MAP.Normal);
                StartGame(h);
                TutorialManager m = M;
                // Tiles stay white until the game is finished.
                Assert.Equal(Color.white, m.tileImageArr[0, 0].color);
                // For each step, the number image shows that step. Step 5 ignores the drag on (2,
                // 2) and stays current until SkipButton is clicked.
                for (int s = 0; s < 8; s++) {
                    Assert.Equal(m.numSpr[s], m.curNumImg.sprite);
                    if (s == 4) {
                        h.Run(Drag(2, 2));   // every tile is under step 5's panel
                        Assert.False(m.tileFillBool[2, 2]);
                        Assert.Equal(5, F<int>(m, "curStepNum"));
                        h.Run("click SkipButton", "wait 1");
                        continue;
                    }
                    h.Run(Drag(steps[s]));
                }
                // After step 8 the tiles take their picture colours. (3, 2) was filled by the last
                // step, and (1, 2) is in no step, so it stays empty.
                Assert.Equal(m.tileColorArr[0, 0], m.tileImageArr[0, 0].color);
                Assert.NotEqual(Color.white, m.tileColorArr[0, 0]);
                Assert.True(m.tileFillBool[3, 2]);
                Assert.False(m.tileFillBool[1, 2]);
                h.Run("wait 1");
                // A second later the clear popup shows, its text turns white and the clear sound
                // plays.
                Assert.True(m.clrPupUp.activeSelf);
                Assert.Equal(Color.white, m.tutorial8Text2.color);
                Assert.Equal("eft_Game_Clear", F<AudioSource>(Singleton<SoundManager>.GetInstance, "eftOutput").lastPlayed);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void PreviousStepUndoesTheCurrentAndPreviousStepsThenReturnsToThePopup() {
            using (TestHost h = new TestHost()) {
                FromMain(h, DataBase.MAP.Normal);
                StartGame(h);
                TutorialManager m = M;
                // Two steps are done and one cell of step 3 is drawn, which turns step 2's text
                // white.
                h.Run(Drag(steps[0]));
                h.Run(Drag(steps[1]));
                h.Run(Drag(1, 1));
                Assert.Equal(Color.white, m.tutorial2Text.color);
                // Going back from step 3 clears its drawn cell and step 2's cells and returns to
                // step 2. It resets step 2's text and images and leaves step 1's column filled.
                h.Run("click PrevStepButton", "wait 0.5");
                Assert.Equal(2, F<int>(m, "curStepNum"));
                Assert.Equal(m.numSpr[1], m.curNumImg.sprite);
                Assert.False(m.tileFillBool[1, 1] || m.tileFillBool[1, 0]);
                Assert.True(m.tileFillBool[0, 0] && m.tileFillBool[0, 4]);
                Assert.Equal(Color.black, m.tutorial2Text.color);
                Assert.Equal(Color.white, m.tileImageArr[1, 1].color);
                Assert.True(m.tutorial2ImageSet.activeSelf && !m.tutorial3ImageSet.activeSelf);

                // Another press undoes step 1 as well; a third returns to the first tutorial
                // popup.
                h.Run("click PrevStepButton", "wait 0.5");
                Assert.False(m.tileFillBool[0, 0] || m.tileFillBool[0, 4]);
                Assert.Equal(Color.black, m.tutorial1Text[0].color);
                h.Run("click PrevStepButton", "wait 0.5");
                Assert.True(m.firstTutorialObj.activeSelf);
                Assert.False(m.tutorial1ImageSet.activeSelf);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BackKeyFromCharacterSelectGoesBackOnceTheFadeIsWhiteAndShowsTheBanner() {
            using (TestHost h = new TestHost(null, CharacterSelectTests.Before(null, "FirstStart=2"))) {
                string played = h.Run("wait 3", "click HowToButton", "wait 3");
                // The banner is hidden only after the tutorial scene loads. The scene to go back
                // to is already loading and is held at 0.9 progress.
                Assert.True(played.IndexOf("ad: banner hidden") > played.IndexOf("scene Tutorial"));
                Assert.Equal(0.9f, F<AsyncOperation>(M, "sceneLoadAsyncFunc").progress);
                AudioSource eft = F<AudioSource>(Singleton<SoundManager>.GetInstance, "eftOutput");
                int clicks = eft.played.Count;
                // Two escape presses play one click, so only one exit starts. At 0.2 seconds the
                // fade is partway and the banner is still hidden.
                played = h.Run("key escape", "key escape", "wait 0.2");
                Assert.Equal(clicks + 1, eft.played.Count);   // the second press does not start another exit
                Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
                Assert.InRange(M.fadeinImg.color.a, 0.1f, 0.99f);
                Assert.DoesNotContain("ad: banner shown", played);
                Assert.Empty(Engine.errors);
                // By 0.6 seconds the fade has ended, the banner is shown and character select is
                // active.
                played = h.Run("wait 0.4");
                Assert.Contains("ad: banner shown", played);
                Assert.Equal("CharacterSelectScene", SceneManager.GetActiveScene().name);
            }
        }

        [Theory]
        [InlineData(DataBase.MAP.Normal, "NormalListScene", "key escape")]
        [InlineData(DataBase.MAP.Big, "BigmapListScene", "click ExitButton")]
        public void LeavingFromTheMainScreenGoesOnToTheListOfThePlayedMap(DataBase.MAP map, string scene, string leave) {
            using (TestHost h = new TestHost()) {
                // Normal leaves with the back key and Big with the exit button. After one step,
                // the tutorial is still fading at 0.3 seconds, and by 0.6 the list for the played
                // map has loaded.
                FromMain(h, map);
                StartGame(h);
                h.Run(Drag(steps[0]));
                h.Run(leave, "wait 0.3");
                Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
                Assert.Empty(Engine.errors);
                Assert.Contains("scene " + scene, h.Run("wait 0.3"));
            }
        }
    }
}
