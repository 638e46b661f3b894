// The finale's jobs: its opening, the finale list, a map's pieces, the book and the ending.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
    public class FinaleTests {
        /// <summary>
        /// Marks each key won by setting it to 1 in PlayerPrefs.
        /// </summary>
        static void Won(params string[] keys) { foreach (string k in keys) PlayerPrefs.SetInt(k, 1); }
        static T Get<T>(object o, string field) { return (T)Build.Get(o, field); }
        /// <summary>
        /// The first active object of type T; LINQ's First throws when there is none, so the test
        /// fails at that point.
        /// </summary>
        static T One<T>() { return Engine.ActiveObjects<T>().First(); }

        /// <summary>
        /// Loads the scene and returns the host output of the wait that follows.
        /// </summary>
        static string Load(TestHost h, string scene, float seconds) {
            SceneManager.LoadScene(scene);
            // Invariant culture keeps the decimal point a dot, so 0.2 is sent as "0.2" whatever
            // the machine's culture.
            return h.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // What the Game scene leaves on winning piece n of a finale map (and the map, on its last piece).
        static void WinPiece(string key, int n, int pieces, bool last) {
            // For example, WinPiece("3001", 2, 4, false) sets 3001_2, drops Save_3001_2, sets
            // bigMapZoneNum to 2 and the flags to false, true, false, false.
            DataBase db = TestHost.Db;
            Won(key + "_" + n);
            PlayerPrefs.DeleteKey("Save_" + key + "_" + n);
            db.curStage = key;
            db.bigMapZoneNum = n;
            db.isClearBigmapStageSet = new bool[pieces];
            db.isClearBigmapStageSet[n - 1] = true;
            // On the last piece it also sets the map key and stageClr.
            if (last) { Won(key); db.stageClr = true; }
            // prevScene FinaleList with curScene Game marks the next FinaleScene load as a return
            // from a game.
            db.prevScene = DataBase.SCENE.FinaleList;
            db.curScene = DataBase.SCENE.Game;
        }

        [Fact]
        public void FinaleOpensWhenOneCharacterHasWonEveryBigMap() {
            using (TestHost h = new TestHost()) {
                // Every big map won except 1602 and 2602, so neither character is complete,
                // FinaleOpen stays unset and the finale button stays hidden.
                h.Run("wait 3");
                Won(MapLists.deerBig.SelectMany(c => c).Where(k => k != "1602").ToArray());
                Won(MapLists.wolfBig.SelectMany(c => c).Where(k => k != "2602").ToArray());
                Load(h, "CharacterSelectScene", 5);
                SelectSceneManager m = One<SelectSceneManager>();
                Assert.False(PlayerPrefs.HasKey("FinaleOpen"));
                Assert.Equal(0, Get<RectTransform>(m, "afterStoryBtnRect").localScale.x);

                // Winning 2602 completes the wolf's set, so the next load writes FinaleOpen, also
                // into the cloud save in key,value form.
                Won("2602");
                Load(h, "CharacterSelectScene", 1);
                m = One<SelectSceneManager>();
                Assert.Equal(1, PlayerPrefs.GetInt("FinaleOpen"));
                Assert.Contains("FinaleOpen,1", File.ReadAllText(Path.Combine(h.dataDir, "cloud", "GameDB")));
                GameObject unlock = Get<GameObject>(m, "finaleUnlockEventObj");
                RectTransform finaleBtn = Get<RectTransform>(m, "afterStoryBtnRect");
                // The unlock event plays first, with the button inactive; 4 s later the event is
                // gone and the button is shown.
                Assert.True(unlock.activeSelf);
                Assert.False(finaleBtn.gameObject.activeSelf);
                h.Run("wait 4");
                Assert.False(unlock.activeSelf);
                Assert.True(finaleBtn.gameObject.activeSelf);

                // On the following load the event does not replay and the button is at full scale.
                Load(h, "CharacterSelectScene", 2);
                m = One<SelectSceneManager>();
                Assert.False(Get<GameObject>(m, "finaleUnlockEventObj").activeSelf);
                Assert.Equal(1, Get<RectTransform>(m, "afterStoryBtnRect").localScale.x, 2);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void FinaleButtonLoadsTheListWithItsButtonsComingInInTurn() {
            using (TestHost h = new TestHost()) {
                // All the deer's maps, FinaleOpen, 3001 won with its four pieces, and piece 2 of
                // 3002.
                Won(MapLists.deerBig.SelectMany(c => c).ToArray());
                Won("FinaleOpen", "3001", "3001_1", "3001_2", "3001_3", "3001_4", "3002_2");
                h.Run("wait 3", "click FinaleButton");
                // Polls for up to 4 s for the finale scene, which sets playChar Together,
                // playLevel Hard and playMap Big.
                for (int i = 0; i < 40 && SceneManager.GetActiveScene().name != "FinaleScene"; i++) h.Run("wait 0.1");
                Assert.Equal(DataBase.CHARACTER.Together, TestHost.Db.playChar);
                Assert.Equal(DataBase.LEVEL.Hard, TestHost.Db.playLevel);
                Assert.Equal(DataBase.MAP.Big, TestHost.Db.playMap);

                // Two finale maps, so two buttons.
                RectTransform[] rects = Get<RectTransform[]>(One<FinaleListManager>(), "btnRectSet");
                Assert.Equal(2, rects.Length);
                // The buttons scale in one after the other: by 0.6 s the first is full and the
                // second is not, and 1 s later both are.
                h.Run("wait 0.6");
                Assert.Equal(1, rects[0].localScale.x, 2);
                Assert.True(rects[1].localScale.x < 1);
                string shown = h.Run("wait 1", "show");
                Assert.Equal(1, rects[1].localScale.x, 2);
                // A won map shows its name; an unwon one shows its won pieces over its six pieces.
                Assert.Contains("FinaleMap3001/Name: Heart", shown);
                Assert.Contains("FinaleMap3002/Name: 1 / 6", shown);
                FinaleStageBtn[] btns = Get<FinaleStageBtn[]>(One<FinaleListManager>(), "finaleStageBtnSet");
                // The won map's button image is opaque and the unwon one's invisible.
                Assert.Equal(1, btns[0].btnImg.color.a);
                Assert.Equal(0, btns[1].btnImg.color.a);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void MapPanelShowsItsPiecesOpensOneAndClosesOnBack() {
            using (TestHost h = new TestHost()) {
                // Piece 1 of 3001 won and piece 2 saved.
                Won("3001_1", "Save_3001_2");
                Load(h, "FinaleScene", 2);
                // 3001's panel shows 1 / 4 and the name "?", piece 1 with clear art, the save mark
                // only on piece 2, and no switch button while the map is unwon.
                string shown = h.Run("click FinaleMap3001", "wait 1", "show");
                FinaleBigmapManager p = One<FinaleBigmapManager>();
                Assert.Contains("Panel/ClearNum: 1 / 4", shown);
                Assert.Contains("TextBox/MapName: ?", shown);
                Assert.Same(p.btnObjSet[0].clearImgSpr, p.btnObjSet[0].myImg.sprite);
                Assert.True(p.btnObjSet[1].saveImg.enabled);
                Assert.False(p.btnObjSet[2].saveImg.enabled);
                Assert.False(p.illustChangeBtn.activeSelf);

                // The back key closes the panel and brings the list buttons back to full alpha,
                // staying in the finale scene.
                h.Run("key escape", "wait 1");
                Assert.Equal("FinaleScene", SceneManager.GetActiveScene().name);
                Assert.False(p.gameObject.activeSelf);
                Assert.Equal(1, Get<CanvasGroup>(One<FinaleListManager>(), "btnImageGroup").alpha, 2);

                // 3002's first piece is a completeDivision piece: shown empty, not playable, not counted.
                shown = h.Run("click FinaleMap3002", "wait 1", "show");
                // Five of 3002's six pieces are counted.
                Assert.Contains("Panel/ClearNum: 0 / 5", shown);
                Assert.Same(p.btnObjSet[0].emptyImgSpr, p.btnObjSet[0].myImg.sprite);
                Assert.False(p.btnObjSet[0].myBtn.interactable);

                // This click starts piece 3 of 3002 and sends six flags, one per piece.
                Assert.Contains("scene Game", h.Run("click FinalePiece(Clone)#2", "wait 0.5"));
                Assert.Equal("3002", TestHost.Db.curStage);
                Assert.Equal(3, TestHost.Db.bigMapZoneNum);
                Assert.Equal(6, TestHost.Db.isClearBigmapStageSet.Length);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void ComingBackPlaysNewPiecesThenTheMapsRevealAndTheToggle() {
            using (TestHost h = new TestHost()) {
                // Piece 1 of 3001 was won earlier, and piece 2 comes back won.
                Won("3001_1");
                h.Run("wait 1");
                WinPiece("3001", 2, 4, false);
                Load(h, "FinaleScene", 0.2f);
                FinaleBigmapManager p = One<FinaleBigmapManager>();
                // 0.2 s after the return the count already reads 2 / 4, one part-clear effect is
                // active and piece 2 is still fading in; 2 s later it is opaque and the flags are
                // null again.
                Assert.Equal("2 / 4", p.clearNumText.text);
                Assert.Single(Engine.ActiveObjects<BigmapPartClearEft>());
                Assert.True(p.btnObjSet[1].myImg.color.a < 1);
                h.Run("wait 2");
                Assert.Equal(1, p.btnObjSet[1].myImg.color.a, 2);
                Assert.Null(TestHost.Db.isClearBigmapStageSet);

                // Piece 3, then piece 4, the last, so 3001 comes back won.
                Won("3001_3");
                WinPiece("3001", 4, 4, true);
                Load(h, "FinaleScene", 0.2f);
                p = One<FinaleBigmapManager>();
                // The reveal effect runs with the name blank and stageClr already cleared; 10 s
                // later the effect is gone, and the name, description, 4 / 4 and the illustration
                // are shown.
                Assert.Single(Engine.ActiveObjects<GetNewFinalemapEft>());
                Assert.Equal("", p.mapName.text);
                Assert.False(TestHost.Db.stageClr);
                h.Run("wait 10");
                Assert.Empty(Engine.ActiveObjects<GetNewFinalemapEft>());
                Assert.Equal("Heart", p.mapName.text);
                Assert.Equal("Two friends, one heart.", p.mapContent.text);
                Assert.Equal("4 / 4", p.clearNumText.text);
                Assert.Equal(1, p.bigMapClearIllustImg.color.a, 2);

                // The toggle flips between the illustration and the pieces, and the pieces are
                // playable while shown.
                h.Run("click IllustToggle", "wait 2");
                Assert.Equal(0, p.bigMapClearIllustImg.color.a, 2);
                Assert.True(p.btnObjSet[0].myBtn.interactable);
                h.Run("click IllustToggle", "wait 2");
                Assert.Equal(1, p.bigMapClearIllustImg.color.a, 2);

                // PanelBack closes the map panel, staying in the finale scene.
                h.Run("click PanelBack", "wait 1");
                Assert.False(p.gameObject.activeSelf);
                Assert.Equal("FinaleScene", SceneManager.GetActiveScene().name);

                // 3002's playable pieces all won while the last stage played is 3001's: opening it
                // records 3002, and its complete piece shows its art.
                Won("3002_2", "3002_3", "3002_4", "3002_5", "3002_6");
                // Opening 3002 writes its key, and its uncounted piece 1 changes to clear art.
                h.Run("click FinaleMap3002", "wait 1");
                Assert.True(PlayerPrefs.HasKey("3002"));
                Assert.Same(p.btnObjSet[0].clearImgSpr, p.btnObjSet[0].myImg.sprite);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BookOpensTheCollectionAndBackLeadsToCharacterSelect() {
            using (TestHost h = new TestHost()) {
                Load(h, "FinaleScene", 2);
                // The book button opens the collection scene.
                Assert.Contains("scene CollectionScene", h.Run("click BookButton", "wait 1"));

                // The collection book's back returns here with the list shown, not a map.
                TestHost.Db.prevScene = DataBase.SCENE.FinaleList;
                // Returning with prevScene FinaleList and curScene CollectionBook sets curScene
                // back to FinaleList and leaves the map panel closed.
                TestHost.Db.curScene = DataBase.SCENE.CollectionBook;
                Load(h, "FinaleScene", 1);
                Assert.Equal(DataBase.SCENE.FinaleList, TestHost.Db.curScene);
                Assert.False(Get<FinaleBigmapManager>(One<FinaleListManager>(), "finaleBigmapManager").gameObject.activeSelf);
                // From the list, both the back key and the back button lead to character select.
                Assert.Contains("scene CharacterSelectScene", h.Run("key escape", "wait 1"));

                Load(h, "FinaleScene", 1);
                Assert.Contains("scene CharacterSelectScene", h.Run("click BackButton", "wait 1"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void WinningEveryFinaleMapPlaysTheEndingOnce() {
            using (TestHost h = new TestHost()) {
                // Pieces 2 to 5 of 3002 are won and its piece 1 is not counted, so the win of
                // piece 6 below completes every finale map.
                Won(MapLists.deerBig.SelectMany(c => c).ToArray());
                Won("FinaleOpen", "3001", "3002_2", "3002_3", "3002_4", "3002_5");
                h.Run("wait 3");
                PlayerPrefs.SetInt("FirstStart", 3);
                WinPiece("3002", 6, 6, true);
                // The 9 s wait lets the reveal end before PanelBack.
                Load(h, "FinaleScene", 9);
                // Leaving the panel after the last finale map goes to character select, posts the
                // achievement, hides the banner and sets PlayEnding.
                string printed = h.Run("click PanelBack", "wait 1.5");
                Assert.Contains("scene CharacterSelectScene", printed);
                Assert.Contains("achievement ACHIEVEMENT_ID_PLACEHOLDER", printed);
                Assert.Contains("ad: banner hidden", printed);
                Assert.Equal(1, PlayerPrefs.GetInt("PlayEnding"));

                SelectSceneManager m = One<SelectSceneManager>();
                RectTransform deerView = m.deerStageViewPanelRect, line = Get<RectTransform>(m, "endingLineEftRect");
                RectTransform rightDoor = Get<RectTransform>(m, "rightDoorRect");
                GameObject exit = Get<GameObject>(m, "endingExitBtnObj");
                // Each flag stays true once set, over up to 500 steps of 0.1 s that end when the
                // exit button shows.
                bool shook = false, lineOpened = false, doorsParted = false;
                int scenesSeen = 0;
                for (int i = 0; i < 500 && !exit.activeSelf; i++) {
                    h.Run("wait 0.1");
                    // The shake counts once the deer panel is more than 0.5 off its place; the
                    // line counts once active and wider than 1000; the doors count once the right
                    // one is in the hierarchy and past x 600.
                    shook |= deerView.anchoredPosition.magnitude > 0.5f;
                    lineOpened |= line.gameObject.activeSelf && line.sizeDelta.x > 1000;
                    doorsParted |= rightDoor.gameObject.activeInHierarchy && rightDoor.anchoredPosition.x > 600;
                    EndingEvent e = Engine.ActiveObjects<EndingEvent>().FirstOrDefault();
                    for (int s = 1; e != null && s <= 4; s++) {
                        // Bit s marks ending scene s as seen, so scenes 1 to 4 give 0b11110 (30)
                        // and bit 0 stays clear.
                        if (Get<GameObject>(e, "scene" + s + "_ParentObj").activeSelf) scenesSeen |= 1 << s;
                    }
                }
                Assert.True(shook && lineOpened && doorsParted);
                Assert.Equal(0b11110, scenesSeen);
                Assert.True(exit.activeSelf);

                // The exit button brings the banner back and clears the ending: exit button, image
                // and event are gone, the tip button is at full scale and the deer panel is at x
                // 0.
                Assert.Contains("ad: banner shown", h.Run("click EndingExitButton", "wait 2"));
                Assert.False(exit.activeSelf);
                Assert.False(Get<GameObject>(m, "endingImgObj").activeSelf);
                Assert.Empty(Engine.ActiveObjects<EndingEvent>());
                Assert.Equal(1, Get<RectTransform>(m, "tipBtnRect").localScale.x, 2);
                Assert.Equal(0, m.deerStageViewPanelRect.anchoredPosition.x, 1);

                // A later load does not hide the banner and shows no ending line, so the ending
                // plays only once.
                Assert.DoesNotContain("ad: banner hidden", Load(h, "CharacterSelectScene", 3));
                m = One<SelectSceneManager>();
                Assert.False(Get<RectTransform>(m, "endingLineEftRect").gameObject.activeSelf);
                Assert.Equal(0, Get<RectTransform>(m, "selectDeerBtnRect").anchoredPosition.x, 1);
                Assert.Equal(1, Get<RectTransform>(m, "afterStoryBtnRect").localScale.x, 2);
                Assert.Empty(Engine.errors);
            }
        }
    }
}
