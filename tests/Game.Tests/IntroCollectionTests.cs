// The jobs of the intro story and the collection book.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
    public class IntroCollectionTests {
        /// <summary>
        /// Skips the first n active components of type T and returns the next one, or null when
        /// there are no more.
        /// </summary>
        static T Find<T>(int n = 0) where T : Component { return Engine.ActiveObjects<T>().Skip(n).FirstOrDefault(); }
        static string Scene { get { return SceneManager.GetActiveScene().name; } }
        static IntroManager Intro { get { return Object.FindObjectOfType<IntroManager>(); } }
        /// <summary>
        /// True when any object of that name is active in the hierarchy, so an active object under
        /// an inactive parent does not count.
        /// </summary>
        static bool Shown(string name) { return Engine.AllGameObjects().Any(g => g.name == name && g.activeInHierarchy); }

        // A first-time user picks the deer on character select; runs to the frame IntroScene loads.
        static void FirstPick(TestHost h) {
            h.Run("wait 3", "click DeerButton");
            // Steps single frames, at most 1200, so the caller starts timing on the first frame of
            // IntroScene. If that scene never loads, the assertion fails.
            for (int i = 0; i < 1200 && Scene != "IntroScene"; i++) Engine.Frame();
            Assert.Equal("IntroScene", Scene);
        }

        // DataBase as MainSceneManager (or FinaleListManager) leaves it before loading the book.
        static void OpenBook(TestHost h, DataBase.SCENE from) {
            h.Run("wait 1");
            // curScene is set after the wait and before the load, so the book behaves as if it had
            // been opened from this scene, which is where its back key returns.
            TestHost.Db.curScene = from;
            TestHost.Db.playChar = DataBase.CHARACTER.Deer;
            SceneManager.LoadScene("CollectionScene");
            h.Run("wait 1");
            Assert.Equal("CollectionScene", Scene);
        }

        [Fact]
        public void StoryPlaysOnItsOwnThenTheTitleAndSkipLeavesToMainScene() {
            using (TestHost h = new TestHost()) {
                FirstPick(h);
                Text text = Intro.introText;
                h.Run("wait 2.5");
                Assert.True(Shown("IntroScene1"));
                Assert.True(Find<IntroScene1>().myParticle.isPlaying);
                string line0 = "A deer and a wolf lived in a quiet forest.";
                Assert.NotEmpty(text.text);
                Assert.NotEqual(line0, text.text);
                // xUnit's StartsWith takes the expected start first, so this checks that the full
                // line begins with what is shown. In other words, at 2.5 s the line is still being
                // typed out.
                Assert.StartsWith(text.text, line0);
                h.Run("wait 2");
                Assert.Equal(line0, text.text);

                // At 11 s the second scene has replaced the first, and the title is not yet shown.
                h.Run("wait 6.5");
                Assert.False(Shown("IntroScene1"));
                Assert.True(Shown("IntroScene2"));
                Assert.Equal("They met among the flowers.", text.text);
                Assert.False(Shown("Title"));

                // At 27 s the fourth scene and the title are showing, with the flower particles
                // playing.
                h.Run("wait 16");
                Assert.True(Shown("IntroScene4"));
                Assert.True(Shown("Title"));
                Assert.True(Intro.flowerParticle.isPlaying);
                Assert.Equal("Together they set out to find them.", text.text);
                // At 30 s the title image is opaque, compared to two decimal places.
                h.Run("wait 3");
                Assert.Equal(1f, Intro.titleImage.color.a, 2);
                // The title's LineArtAnimation rides the bicycle in from x = 370.
                Assert.True(((RectTransform)Host.Build.Get(Find<LineArtAnimation>(), "cycleRect")).anchoredPosition.x < 300);

                // At 40 s the scene is still IntroScene: the story does not leave on its own after
                // the title, only the skip button does.
                h.Run("wait 10");
                Assert.Equal("IntroScene", Scene);
                h.Run("click SkipButton", "wait 1.5");
                Assert.Equal("MainScene", Scene);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void SkipCancelsEachSceneThenShowsTheTitleThenLeaves() {
            using (TestHost h = new TestHost("Korean")) {
                FirstPick(h);
                h.Run("wait 2");
                Assert.True(Shown("IntroScene1"));
                h.Run("click SkipButton");
                Assert.False(Shown("IntroScene1"));
                Assert.True(Shown("IntroScene2"));
                IntroScene2 second = Find<IntroScene2>();
                h.Run("wait 3.5");
                // The second scene's Korean line is fully shown 3.5 s after the skip started that
                // scene.
                Assert.Equal("둘은 꽃밭에서 만났어요.", Intro.introText.text);

                // Two presses pass through the third scene into the fourth, so the third is not
                // showing afterwards.
                h.Run("click SkipButton", "click SkipButton");
                Assert.False(Shown("IntroScene3"));
                Assert.True(Shown("IntroScene4"));

                // A cancelled scene started again shows its particles again.
                second.AnimationStart();
                Assert.True(second.myParticle_flower.gameObject.activeInHierarchy && second.myParticle_wing.gameObject.activeInHierarchy);
                second.AnimationCancel();
                Assert.False(Shown("Title"));
                // This press, made in the fourth scene, brings up the title; the next press
                // leaves.
                h.Run("click SkipButton");
                Assert.True(Shown("Title"));
                Assert.Equal("IntroScene", Scene);
                string printed = h.Run("click SkipButton", "wait 1.5");
                Assert.Equal("MainScene", Scene);
                Assert.DoesNotContain("error", printed);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void SkipBeforeTheFirstSceneStartsRunsTheStoryOnce() {
            using (TestHost h = new TestHost()) {
                FirstPick(h);
                // Skips at 0.5 s and 1.5 s, followed by 30 s of waiting, must still end on the
                // title inside IntroScene.
                h.Run("wait 0.5", "click SkipButton", "wait 1", "click SkipButton", "wait 30");
                Assert.True(Shown("Title"));
                Assert.Equal("IntroScene", Scene);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BackKeyLeavesTheStoryMidway() {
            using (TestHost h = new TestHost()) {
                FirstPick(h);
                h.Run("wait 9");
                Assert.True(Shown("IntroScene2"));
                // At 9 s the second scene is playing. One escape brings up the fade image within
                // half a second, and the second escape reaches MainScene a second later.
                h.Run("key escape", "wait 0.5");
                Assert.True(Intro.fadeInOutImg.gameObject.activeSelf);
                h.Run("key escape", "wait 1");
                Assert.Equal("MainScene", Scene);
                Assert.Empty(Engine.errors);
            }
        }

        /// <summary>
        /// Seeds one won picture in each of the deer, wolf and finale sets. Each such button shows
        /// its illustration, while the button before it shows that set's lock sprite.
        /// </summary>
        [Fact]
        public void WonPicturesShowTheirSpriteAndTheRestTheLock() {
            using (TestHost h = new TestHost()) {
                PlayerPrefs.SetInt("1302", 1);
                PlayerPrefs.SetInt("2601", 1);
                PlayerPrefs.SetInt("3002", 1);
                OpenBook(h, DataBase.SCENE.Main);
                CollectionSceneManager m = Find<CollectionSceneManager>();
                // The book holds 19 deer, 19 wolf and 2 finale buttons, 40 in all.
                Assert.Equal(19, m.deerBtnSet.Length);
                Assert.Equal(19, m.wolfBtnSet.Length);
                Assert.Equal(2, m.finaleBtnSet.Length);
                Assert.Equal("deerLockSpr", m.deerBtnSet[0].btnImg.sprite.name);
                Assert.Equal("illustBtn_1302", m.deerBtnSet[1].btnImg.sprite.name);
                Assert.Equal("wolfLockSpr", m.wolfBtnSet[14].btnImg.sprite.name);
                Assert.Equal("illustBtn_2601", m.wolfBtnSet[15].btnImg.sprite.name);
                Assert.Equal("finaleLockSpr", m.finaleBtnSet[0].btnImg.sprite.name);
                Assert.Equal("illustBtn_3002", m.finaleBtnSet[1].btnImg.sprite.name);
                Assert.Equal(new Vector2(3.5f, -6.5f), m.finaleBtnSet[1].btnRect.anchoredPosition);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void ButtonOpensThePopupWithNameAndDescriptionAndLockedShowsQuestion() {
            using (TestHost h = new TestHost("French")) {
                PlayerPrefs.SetInt("1301", 1);
                OpenBook(h, DataBase.SCENE.Main);
                CollectionPopupManager popup = Object.FindObjectOfType<CollectionPopupManager>();
                // FindObjectOfType skips inactive objects, so null here means the popup is not
                // active until a button opens it.
                Assert.Null(popup);
                h.Run("click DeerIllust0", "wait 1");
                popup = Find<CollectionPopupManager>();
                Assert.Equal("illust_1301", popup.illustImg.sprite.name);
                Assert.Equal("Soleil", popup.nameText.text);
                Assert.Equal("Le soleil sourit au pré.", popup.discText.text);
                // The counter runs over 19 deer or wolf pictures plus 2 finale ones, so the first
                // picture reads "1 / 21".
                Assert.Equal("1 / 21", Find<CollectionSceneManager>().curIllustNumText.text);

                h.Run("click ExitButton", "wait 1", "click DeerIllust1", "wait 1");
                // The same popup object is reused for the locked picture. It shows a question-mark
                // name, no description and the lock sprite.
                Assert.Equal("< ? >", popup.nameText.text);
                Assert.Equal("", popup.discText.text);
                Assert.Equal("illustLockSpr", popup.illustImg.sprite.name);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void NextPrevAndSwipeStepThroughTheSetIntoTheFinale() {
            using (TestHost h = new TestHost()) {
                OpenBook(h, DataBase.SCENE.Main);
                CollectionSceneManager m = Find<CollectionSceneManager>();
                // Opening wolf picture 1 and pressing previous lands on picture 0, where the
                // previous button is hidden.
                h.Run("click WolfIllust1", "click PrevButton");
                Assert.Equal(DataBase.CHARACTER.Wolf, m.curPopupChar);
                Assert.Equal("1 / 21", m.curIllustNumText.text);
                Assert.False(m.prevBtnObj.activeSelf);

                // Eighteen presses from picture 1 reach 19, the last wolf picture. One more press
                // crosses into the finale set, shown as Together at 20.
                for (int i = 0; i < 18; i++) h.Run("click NextButton");
                Assert.Equal("19 / 21", m.curIllustNumText.text);
                Assert.True(m.prevBtnObj.activeSelf);
                h.Run("click NextButton");
                Assert.Equal(DataBase.CHARACTER.Together, m.curPopupChar);
                Assert.Equal("20 / 21", m.curIllustNumText.text);

                // A swipe to the left steps on, to the right steps back.
                string printed = h.Run("drag DragArea 700 1200", "drag DragArea 300 1200", "up DragArea");
                Assert.Equal("21 / 21", m.curIllustNumText.text);
                Assert.False(m.nextBtnObj.activeSelf);
                // Swiping right goes back to 20, and previous then crosses back from the finale
                // set to wolf picture 19.
                printed += h.Run("drag DragArea 300 1200", "drag DragArea 700 1200", "up DragArea", "click PrevButton");
                Assert.Equal(DataBase.CHARACTER.Wolf, m.curPopupChar);
                // curPopupNum counts from 0, so 18 within the wolf set reads as "19 / 21".
                Assert.Equal(18, m.curPopupNum);
                Assert.Equal("19 / 21", m.curIllustNumText.text);
                Assert.DoesNotContain("error", printed);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BackKeyClosesThePopupThenLeavesToWhereTheBookWasOpened() {
            using (TestHost h = new TestHost()) {
                OpenBook(h, DataBase.SCENE.Main);
                h.Run("click DeerIllust0", "wait 1", "key escape", "wait 1");
                Assert.False(Shown("CollectionPopup"));
                Assert.Equal("CollectionScene", Scene);
                h.Run("key escape", "wait 1");
                Assert.Equal("MainScene", Scene);
                Assert.Empty(Engine.errors);
            }
            using (TestHost h = new TestHost()) {
                OpenBook(h, DataBase.SCENE.FinaleList);
                h.Run("key escape", "wait 1");
                Assert.Equal("FinaleScene", Scene);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void IntroButtonPlaysTheIntroAndComesBackToTheBook() {
            using (TestHost h = new TestHost()) {
                OpenBook(h, DataBase.SCENE.FinaleList);
                h.Run("click IntroButton", "wait 1");
                Assert.Equal("IntroScene", Scene);
                h.Run("wait 3");
                Assert.True(Shown("IntroScene1"));
                h.Run("key escape", "wait 1.5");
                Assert.Equal("CollectionScene", Scene);
                // Coming back from the intro marks the book as the current scene, while the finale
                // list still stays its way out.
                Assert.Equal(DataBase.SCENE.CollectionBook, TestHost.Db.curScene);
                Assert.NotNull(Find<CollectionSceneManager>());
                h.Run("key escape", "wait 1.5");
                Assert.Equal("FinaleScene", Scene);
                Assert.Empty(Engine.errors);
            }
        }
    }
}
