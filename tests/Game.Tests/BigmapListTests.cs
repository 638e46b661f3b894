// The big-map list's jobs: a chapter's maps page by page, a piece opening the Game scene,
// the clear effects and the reveal on coming back, the illustration switch, and back.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
    public class BigmapListTests {
        /// <summary>
        /// The shared DataBase of the running host; the tests set its play and scene fields
        /// directly, as other scenes would before loading the list.
        /// </summary>
        static DataBase Db { get { return TestHost.Db; } }
        /// <summary>
        /// Looked up anew on each use, so after every LoadScene it returns the list manager of the
        /// freshly loaded scene.
        /// </summary>
        static BigmapListManager M { get { return Object.FindObjectOfType<BigmapListManager>(); } }
        /// <summary>
        /// Page i is the i-th entry of the manager's bigmapStageSettingSet array, read through
        /// Build.Get by field name; pages count from 0 in scroll order.
        /// </summary>
        static BigmapStageSetting Page(int i) { return ((BigmapStageSetting[])Build.Get(M, "bigmapStageSettingSet"))[i]; }
        /// <summary>
        /// Pieces count from 1, as the win keys do, so Piece(1, 2) is btnObjSet[1] on page 1, the
        /// piece whose win key is the map key plus "_2".
        /// </summary>
        static BigMapBtn Piece(int page, int n) { return Page(page).btnObjSet[n - 1]; }
        static string Toggles() {
            BigmapToggleManager t = (BigmapToggleManager)Build.Get(M, "bigmapToggleManager");
            // The toggle images' sprite names in page order, joined with spaces; in the assertions
            // the shown page's toggle carries a Forcus sprite and a won map's toggle an unlock
            // one, as in "unlockForcusImg lockImg ...".
            return string.Join(" ", ((Image[])Build.Get(t, "myToggleImg")).Select(i => i.sprite.name));
        }
        /// <summary>
        /// Counts the part-clear effects found under page i, which is how the tests see how many
        /// won-piece effects have started.
        /// </summary>
        static int Effects(int page) { return Page(page).GetComponentsInChildren<BigmapPartClearEft>().Length; }
        /// <summary>
        /// Pages are 1080 units apart, so the content's x is -1080 times the shown page: 0 for page
        /// 0, -1080 for page 1, -3240 for page 3.
        /// </summary>
        static float ContentX() { return ((RectTransform)Build.Get(Object.FindObjectOfType<HorizontalScrollSnap>(), "content")).anchoredPosition.x; }
        /// <summary>
        /// The new-illustration bubble kept by the manager; the tests expect it hidden during a
        /// whole map's reveal and shown after it.
        /// </summary>
        static GameObject Bubble { get { return (GameObject)Build.Get(M, "getNewIllustBubbleObj"); } }

        // As MainSceneManager.LoadBigMapScene leaves DataBase for a chapter.
        static string Open(TestHost h, DataBase.CHARACTER character, int chapter) {
            // The chapter is cast straight to DataBase.LEVEL and counts from 0, so Open(h, Deer,
            // 3) opens chapter four; on arrival the list moves this Main into prevScene and sets
            // curScene to BigmapList, as the first test checks.
            Db.playChar = character;
            Db.playLevel = (DataBase.LEVEL)chapter;
            Db.playMap = DataBase.MAP.Big;
            Db.curScene = DataBase.SCENE.Main;
            SceneManager.LoadScene("BigmapListScene");
            // Returns the output of the first second after loading, so callers can assert on what
            // printed as the list came up.
            return h.Run("wait 1");
        }

        // Clicks a piece into the Game scene, wins the pieces there as the Game scene records a
        // win, and comes back.
        static void PlayAndWin(TestHost h, string piece, string key, bool wholeMap, params int[] won) {
            // The click must come first: it starts the Game scene and leaves a fresh
            // isClearBigmapStageSet with one flag per piece (the second test checks this), which
            // the loop below writes into.
            Assert.Contains("scene Game", h.Run("click " + piece, "wait 0.2"));
            // Each won piece n gets the PlayerPrefs key map key + "_" + n and flag n - 1; for key
            // 1302 and won 1 and 2 that is 1302_1 and 1302_2 and flags 0 and 1.
            foreach (int n in won) {
                PlayerPrefs.SetInt(key + "_" + n, 1);
                Db.isClearBigmapStageSet[n - 1] = true;
            }
            // Only on the map's last piece: the map key itself and stageClr, after which the tests
            // expect the whole-map reveal.
            if (wholeMap) {
                PlayerPrefs.SetInt(key, 1);
                Db.stageClr = true;
            }
            // prevScene BigmapList with curScene Game is how the list sees a return from a game,
            // after which it plays the effects for the flagged pieces.
            Db.prevScene = DataBase.SCENE.BigmapList;
            Db.curScene = DataBase.SCENE.Game;
            SceneManager.LoadScene("BigmapListScene");
            // Only 0.1 s passes, so callers see the effects while they are still starting.
            h.Run("wait 0.1");
        }

        [Fact]
        public void AChaptersMapsShowPageByPageWithWonSavedAndEmptyPieces() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // 1401 is won whole, 1402 has piece 2 won, and Save_1402_4 gives piece 4 of 1402 a
                // save mark.
                PlayerPrefs.SetInt("1401", 1);
                PlayerPrefs.SetInt("1402_2", 1);
                PlayerPrefs.SetInt("Save_1402_4", 1);
                Open(h, DataBase.CHARACTER.Deer, 1);
                string shown = h.Run("show");
                Assert.Contains("scene: BigmapListScene", shown);
                // A won map shows its name and an unwon one "?".
                Assert.Contains("MapPage0/MapName: Rabbit", shown);
                Assert.Contains("MapPage0/ClearNum: 4 / 4", shown);
                Assert.Contains("MapPage1/MapName: ?", shown);
                // 1402 has six pieces, but pieces 1 and 3 are empty and not counted, so four are
                // playable and one, piece 2, is won: 1 / 4; 1401 is won whole, so 4 / 4.
                Assert.Contains("MapPage1/ClearNum: 1 / 4", shown);
                // Opening the list moves the scene it came from into prevScene and sets curScene
                // to BigmapList.
                Assert.Equal(DataBase.SCENE.BigmapList, Db.curScene);
                Assert.Equal(DataBase.SCENE.Main, Db.prevScene);

                // 1402 is 3 x 2 pieces of 10: piece 2 (top row, middle) has won art cut from the atlas.
                Assert.Equal(6, Page(1).btnObjSet.Count);
                Sprite art = Piece(1, 2).myImg.sprite;
                // Sprite rects measure y from the atlas's bottom edge, so a top-row piece's y is
                // given relative to the atlas height.
                Assert.Equal(new Rect(32, Db.bigMapAtlas.height - 32, 10, 10), art.rect);
                // The save mark shows only on the piece that has a Save_ key.
                Assert.True(Piece(1, 4).saveImg.enabled);
                Assert.False(Piece(1, 5).saveImg.enabled);
                // Empty pieces of an unfinished map are not playable and show the empty sprite.
                foreach (int empty in new[] { 1, 3 }) {
                    Assert.False(Piece(1, empty).myBtn.interactable);
                    Assert.Equal("emptyImgSpr", Piece(1, empty).myImg.sprite.name);
                }
                Assert.True(Piece(1, 5).myBtn.interactable);
                Assert.Equal(3, Page(1).myLineObjRect.childCount);
                // The won map's illustration, named after its key, is fully shown over its pieces;
                // the unwon map's is invisible.
                Assert.Equal(1f, Page(0).bigMapClearIllustImg.color.a, 3);
                Assert.Equal("illust_1401", Page(0).bigMapClearIllustImg.sprite.name);
                Assert.Equal(0f, Page(1).bigMapClearIllustImg.color.a, 3);
                // Five toggles for this chapter's pages; only page 0 is won, and it is the page
                // shown.
                Assert.Equal("unlockForcusImg lockImg lockImg lockImg lockImg", Toggles());

                // Every playable piece of 1402 won (as a cloud load leaves it) while the current
                // stage is another map: 1402 is recorded, and its complete pieces show their art.
                foreach (int n in new[] { 4, 5, 6 }) PlayerPrefs.SetInt("1402_" + n, 1);
                // Pieces 4, 5 and 6 join the won piece 2, so every playable piece of 1402 is won
                // but the 1402 key is not set; with the current stage another map, reopening the
                // list must see the complete set and write the 1402 key itself.
                Db.curStage = "1401";
                Open(h, DataBase.CHARACTER.Deer, 1);
                Assert.True(PlayerPrefs.HasKey("1402"));
                // Once the map is complete, the empty pieces 1 and 3 switch from the empty sprite
                // to their clear art.
                Assert.Equal(Piece(1, 1).clearImgSpr, Piece(1, 1).myImg.sprite);
                Assert.Equal(Piece(1, 3).clearImgSpr, Piece(1, 3).myImg.sprite);
                // Each test ends by requiring that the engine recorded no errors.
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void APlayablePieceOpensTheGameSceneForThatPieceAnEmptyOneDoesNot() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // For chapter index 0, page 0 holds 1301 and page 1 holds 1302.
                Open(h, DataBase.CHARACTER.Deer, 0);
                // BigMapBtn#4 to #9 are 1302's pieces; its piece 3 is complete already.
                Assert.Contains("not interactable", h.Run("click BigMapBtn#6", "wait 0.5"));
                // The empty piece's click is refused and the list stays the active scene.
                Assert.Equal("BigmapListScene", SceneManager.GetActiveScene().name);
                // BigMapBtn#5 is the second of 1302's buttons, so it starts piece 2, which is why
                // bigMapZoneNum reads 2.
                Assert.Contains("scene Game", h.Run("click BigMapBtn#5", "wait 0.5"));
                Assert.Equal("1302", Db.curStage);
                Assert.Equal(2, Db.bigMapZoneNum);
                Assert.Same(Db.mapData["1302"], Db.curStageData);
                // The Game scene gets six false flags, one per piece of 1302, for its win to mark.
                Assert.Equal(new bool[6], Db.isClearBigmapStageSet);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void ComingBackPlaysTheNewPiecesThenTheWholeMapsReveal() {
            using (TestHost h = new TestHost("German")) {
                h.Run("wait 1");
                // Earlier wins: piece 1 of 1301 and pieces 4 and 5 of 1302.
                PlayerPrefs.SetInt("1301_1", 1);
                PlayerPrefs.SetInt("1302_4", 1);
                PlayerPrefs.SetInt("1302_5", 1);
                Open(h, DataBase.CHARACTER.Deer, 0);

                // Two pieces of 1302 won: the view opens on 1302, and their effects follow each other.
                PlayAndWin(h, "BigMapBtn#5", "1302", false, 1, 2);
                // The two effects start one after the other: one is present 0.1 s after the
                // return, both 0.2 s later, and page 0 has none.
                Assert.Equal(1, Effects(1));
                h.Run("wait 0.2");
                Assert.Equal(2, Effects(1));
                Assert.Equal(0, Effects(0));
                // The view opens on page 1, the page of the map just played, and its toggle is
                // focused but still locked.
                Assert.Equal(-1080f, ContentX());
                Assert.Equal("lockImg lockForcusImg lockImg lockImg lockImg", Toggles());
                h.Run("wait 2");
                Assert.Equal(1f, Piece(1, 2).myImg.color.a, 3);
                // 1302's six pieces less the complete piece 3 leave five to count; pieces 1, 2, 4
                // and 5 are won: 4 / 5.
                Assert.Contains("MapPage1/ClearNum: 4 / 5", h.Run("show"));
                // The list sets the flags back to null after playing their effects.
                Assert.Null(Db.isClearBigmapStageSet);

                // The last piece: the reveal, then the name and description typed in German.
                PlayAndWin(h, "BigMapBtn#9", "1302", true, 6);
                Assert.Single(Page(1).GetComponentsInChildren<GetNewBigmapEft>());
                Assert.Equal("lockImg lockForcusImg lockImg lockImg lockImg", Toggles());
                // The bubble stays hidden during the reveal; 2.6 s later the reveal has ended, the
                // toggle has turned unlock, the bubble is up and the illustration is fully shown.
                Assert.False(Bubble.activeSelf);
                h.Run("wait 2.6");
                Assert.Empty(Page(1).GetComponentsInChildren<GetNewBigmapEft>());
                Assert.Equal("lockImg unlockForcusImg lockImg lockImg lockImg", Toggles());
                Assert.True(Bubble.activeSelf);
                Assert.Equal(1f, Page(1).bigMapClearIllustImg.color.a, 3);
                // After 7 s more the name and description have finished typing in the host's
                // German.
                h.Run("wait 7");
                string shown = h.Run("show");
                Assert.Contains("MapPage1/MapName: Hügel", shown);
                Assert.Contains("MapPage1/MapContent: " + Db.mapData["1302"].content[(int)DataBase.LANGUAGE.German], shown);
                Assert.Contains("MapPage1/ClearNum: 5 / 5", shown);
                Assert.True(Page(1).illustChangeBtn.activeSelf);
                // The list clears stageClr once it has used it.
                Assert.False(Db.stageClr);

                // The bubble switched off while its box rises and on again: the old bob loop is
                // gone, so the box stays still while the bubble pops in.
                RectTransform box = Bubble.GetComponent<GetNewIllustBubble>().giftBoxRect;
                // Each "wait 0" is one host step; the first loop runs until the box is back at y 0
                // and the second until it has left 0 again, each capped at 200 steps, so the
                // bubble is toggled while the box is moving.
                for (int i = 0; i < 200 && box.anchoredPosition.y != 0; i++) h.Run("wait 0");
                for (int i = 0; i < 200 && box.anchoredPosition.y == 0; i++) h.Run("wait 0");
                // Switching the bubble off and on again must leave the box holding its position
                // for the next 0.3 s.
                Bubble.SetActive(false);
                Bubble.SetActive(true);
                float y = box.anchoredPosition.y;
                h.Run("wait 0.3");
                Assert.Equal(y, box.anchoredPosition.y);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void AWonMapsButtonSwitchesBetweenItsIllustrationAndItsPieces() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // Only 1301 is won.
                PlayerPrefs.SetInt("1301", 1);
                Open(h, DataBase.CHARACTER.Deer, 0);
                h.Run("wait 1");
                // The switch button appears only for a won map, and page 1's map is not won.
                Assert.False(Page(1).illustChangeBtn.activeSelf);
                Assert.Equal(1f, Page(0).bigMapClearIllustImg.color.a, 3);
                // While the illustration is shown the pieces are invisible.
                Assert.Equal(0f, Piece(0, 4).myImg.color.a, 3);

                // Each click flips the view, and 1.5 s lets the fade finish: the illustration goes
                // out and the pieces come in as playable; the second click reverses both.
                h.Run("click IllustChangeButton", "wait 1.5");
                Assert.Equal(0f, Page(0).bigMapClearIllustImg.color.a, 3);
                Assert.Equal(1f, Piece(0, 4).myImg.color.a, 3);
                Assert.True(Piece(0, 4).myBtn.interactable);

                h.Run("click IllustChangeButton", "wait 1.5");
                Assert.Equal(1f, Page(0).bigMapClearIllustImg.color.a, 3);
                Assert.Equal(0f, Piece(0, 4).myImg.color.a, 3);
                // Hidden pieces are not playable.
                Assert.False(Piece(0, 4).myBtn.interactable);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BackAndTheBackKeyReturnToTheMainScene() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                Open(h, DataBase.CHARACTER.Deer, 0);
                // With nothing won, the back key leaves for the main scene within a second.
                Assert.Contains("scene MainScene", h.Run("key escape", "wait 1"));
                PlayerPrefs.SetInt("1301", 1);
                Open(h, DataBase.CHARACTER.Deer, 0);
                // With 1301 won, the back button does not leave within 0.3 s but has left by 0.8
                // s.
                Assert.DoesNotContain("scene MainScene", h.Run("click BackButton", "wait 0.3"));
                Assert.Contains("scene MainScene", h.Run("wait 0.5"));
                // The main scene then reports chapter index 0 as Chapter1Clear, with 1 of its five
                // maps won.
                Assert.Contains("Chapter1Clear: 1/5", h.Run("wait 2", "show"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void ChapterFourHasItsFourMapsAndNextStopsOnTheLast() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // Chapter index 3 is chapter four, which has four maps.
                Open(h, DataBase.CHARACTER.Deer, 3);
                // Five Next clicks on four pages: once on page 3 there is no page after it, and
                // the view stays there.
                for (int i = 0; i < 5; i++) h.Run("click NextButton", "wait 1");
                // The shown page is saved under the character, "BigmapList", the chapter index and
                // "ScrollView", joined with underscores.
                Assert.Equal(3, PlayerPrefs.GetInt("Deer_BigmapList_3_ScrollView"));
                Assert.Equal(-3 * 1080f, ContentX());
                // Page 3 holds map 1604.
                Assert.Equal("1604", (string)Build.Get(Page(3), "key"));
                Assert.Equal("lockImg lockImg lockImg lockForcusImg", Toggles());
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void AWolfChapterShowsTheWolfsMapsAndReopensOnThePageLeft() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // Open's output is joined to show's, so the first page's "?" name is found in
                // either.
                Assert.Contains("MapPage0/MapName: ?", Open(h, DataBase.CHARACTER.Wolf, 3) + h.Run("show"));
                // The wolf's chapter index 3 starts with map 2601 on page 0.
                Assert.Equal("2601", (string)Build.Get(Page(0), "key"));
                h.Run("click NextButton", "wait 1");
                Assert.Equal("lockImg lockForcusImg lockImg lockImg", Toggles());
                // The saved page is kept per character: the key starts Wolf_ here, not Deer_.
                Assert.Equal(1, PlayerPrefs.GetInt("Wolf_BigmapList_3_ScrollView"));
                h.Run("click BackButton", "wait 1");

                // Reopening goes back to page 1, the page saved before leaving.
                Open(h, DataBase.CHARACTER.Wolf, 3);
                Assert.Equal("lockImg lockForcusImg lockImg lockImg", Toggles());
                Assert.Equal(-1080f, ContentX());
                // Page 1's map has five counted pieces and none won, and its piece 4 is not
                // playable.
                Assert.Contains("MapPage1/ClearNum: 0 / 5", h.Run("show"));
                Assert.False(Piece(1, 4).myBtn.interactable);
                Assert.Empty(Engine.errors);
            }
        }
    }
}
