// The Game scene's jobs: clues, marking, hearts, winning and leaving, from the normal list and a
// big-map piece; then the rules they rest on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = GameManager.TILEINFO;
using static Game.Tests.Play;

namespace Game.Tests {
    /// <summary>
    /// Every test here starts a fresh TestHost in a using block, waits before touching the scene,
    /// and ends by asserting that Engine.errors is empty.
    /// </summary>
    public class GameTests {
        // A line's clue: its runs of picture cells, or 0.
        static string Clue(IEnumerable<bool> cells) {
            // Maps each cell to '#' or '.', joins them, and lets "#+" match each maximal run. The
            // run lengths, joined by spaces, form the clue: true, true, false, true gives "##.#"
            // and so "2 1".
            string runs = string.Join(" ", Regex.Matches(string.Concat(cells.Select(c => c ? "#" : ".")), "#+").Select(m => m.Length));
            // A line with no picture cell, or with no cell at all, leaves no match and an empty
            // string, which a clue shows as "0".
            return runs == "" ? "0" : runs;
        }

        // A solved line's clue is one colour: the answer colour.
        static bool Solved(TextMesh clue) {
            // Both conditions are required: exactly one "<color" tag, and a grey opening tag. A
            // clue split into two coloured spans, or one in another colour, counts as unsolved.
            return Regex.Matches(clue.text, "<color").Count == 1 && clue.text.StartsWith("<color=#999999FF>");
        }

        [Fact]
        public void StageOpensAsItsClues() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                GameManager gm = Open(h, "1001");
                string shown = h.Run("show");
                Assert.Contains("scene: Game", shown);
                IEnumerable<int> ten = Enumerable.Range(0, 10);
                // Row y reads x = 0 to 9 at that y. The printed RowClue entries are matched in the
                // order "show" lists them, so the first entry must be row 0.
                Assert.Equal(ten.Select(y => Clue(ten.Select(x => gm.colorSet[x, y].a != 0))),
                    Regex.Matches(shown, "RowClue\\(Clone\\): (.*)").Select(m => m.Groups[1].Value.Trim()));
                // Columns are read from y = 9 down to 0, so picture cells at y = 9, 8 and 3 give
                // "2 1". The printed " / " separators become spaces before comparing.
                Assert.Equal(ten.Select(x => Clue(ten.Select(y => gm.colorSet[x, 9 - y].a != 0))),
                    Regex.Matches(shown, "ColumnClue\\(Clone\\): (.*)").Select(m => m.Groups[1].Value.Replace(" / ", " ").Trim()));
                string fields = h.Run("show GameManager").Replace("\r", "");
                Assert.Contains("myNote =\n" + string.Concat(Enumerable.Repeat("  NON NON NON NON NON NON NON NON NON NON\n", 10)) + "imageName = \"Acorn\"", fields);
                Assert.Equal(DataBase.SCENE.NormalList, TestHost.Db.prevScene);
                Assert.Equal(DataBase.SCENE.Game, TestHost.Db.curScene);

                // A piece is its size x size block of the whole picture, counted from the top-left.
                Color[,] whole = Open(h, "1003").colorSet;
                gm = Open(h, "1003", 2);
                Assert.Equal(10, gm.width);
                // Index i walks the piece row by row. For example, i = 23 is piece cell (3, 2) and
                // must match whole cell (13, 12), because piece 2 starts 10 cells in on both axes.
                Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(whole[10 + i % 10, 10 + i / 10].a, gm.colorSet[i % 10, i / 10].a));

                // A board of 12 x 12, not a multiple of five, gets its clues and two markers a side.
                DataBase.MapData acorn = TestHost.Db.mapData["1001"];
                // Registers map "1009" with the acorn's name and content but a declared size of 12
                // x 12.
                TestHost.Db.mapData["1009"] = new DataBase.MapData(false, acorn.name, acorn.content, 12, 12, 0, 0, 0, new List<int>());
                gm = Open(h, "1009");
                Assert.Equal(12, Regex.Matches(h.Run("show"), "RowClue\\(Clone\\)").Count);
                Assert.Equal(2, gm.lineSetting.xTextLineObjSet.Length);
                // The row markers sit 5 and 10 rows from the top, numbered so.
                Assert.Equal(new[] { "num_0", "num_1" }, gm.lineSetting.yTextLineObjSet.Select(m => m.GetComponent<SpriteRenderer>().sprite.name));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void FillAndXByPressAndDragSolveLinesAndAutoX() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                GameManager gm = Open(h, "1301", 1, DataBase.SCENE.BigmapList);
                LineSetting ls = Object.FindObjectOfType<LineSetting>();
                // A row of one run with empty cells beside it.
                int[] run = Runs(gm).First(r => Runs(gm).Count(o => o[0] == r[0]) == 1 && r[2] - r[1] < 9 && r[2] > r[1]);
                int y = run[0];
                Stroke(h, run[1], y, run[2], y);
                for (int x = run[1]; x <= run[2]; x++) Assert.Equal(T.TRUE, gm.myNote[x, y]);
                Assert.Null(gm.dragList);
                Assert.True(Solved(ls.yTextObjSet[y].GetComponent<TextMesh>()));
                // Auto X crossed the solved row's other cells.
                for (int x = 0; x < 10; x++) Assert.Equal(x < run[1] || x > run[2] ? T.X : T.TRUE, gm.myNote[x, y]);

                // Pressing a filled cell clears it, and the row is no longer solved.
                h.Run("press @Tile_" + run[1] + "_" + y, "release");
                Assert.Equal(T.NON, gm.myNote[run[1], y]);
                Assert.False(Solved(ls.yTextObjSet[y].GetComponent<TextMesh>()));

                // X mode: a drag over empty cells crosses them in order; pressing an X clears it.
                h.Run("call GameManager ChangeFillMode false");
                // Picks another row whose first three cells are empty in the picture and still
                // unmarked, so the X drag starts from three NON cells.
                int yEmpty = Enumerable.Range(0, 10).First(r => r != y && Enumerable.Range(0, 3).All(x => gm.colorSet[x, r].a == 0 && gm.myNote[x, r] == T.NON));
                // The press and the move are sent without a release, so the drag list is read
                // while the stroke is still open.
                h.Run("press @Tile_0_" + yEmpty, Move(2, yEmpty));
                Assert.Equal(new[] { "Tile_0_" + yEmpty, "Tile_1_" + yEmpty, "Tile_2_" + yEmpty }, gm.dragList.Select(t => t.name));
                h.Run("release");
                Assert.All(Enumerable.Range(0, 3), x => Assert.Equal(T.X, gm.myNote[x, yEmpty]));
                // This stroke starts on an X, so it clears instead of crossing: cells 1 and 2 go
                // back to NON, while cell 0 keeps its X.
                Stroke(h, 1, yEmpty, 2, yEmpty);
                Assert.Equal(new[] { T.X, T.NON, T.NON }, Enumerable.Range(0, 3).Select(x => gm.myNote[x, yEmpty]));
                Assert.Equal(3, gm.life);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void WrongFillsCostHeartsThenFailPanelRetriesOrGoesBack() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                PlayerPrefs.SetString("Save_1002", new string('0', 99) + "2");
                GameManager gm = Open(h, "1002");
                // Wrong cells are those empty in the picture and not already marked by the loaded
                // save. They are listed with x changing fastest, so index i is cell (i % 10, i /
                // 10).
                List<int[]> wrong = Enumerable.Range(0, 100).Select(i => new[] { i % 10, i / 10 }).Where(c => gm.colorSet[c[0], c[1]].a == 0 && gm.myNote[c[0], c[1]] == T.NON).ToList();
                // One wrong fill costs one heart and crosses the cell. Heart index 2, the last of
                // the three, is the one that goes off first.
                h.Run("press @Tile_" + wrong[0][0] + "_" + wrong[0][1], "release");
                Assert.Equal(2, gm.life);
                Assert.Equal(T.X, gm.myNote[wrong[0][0], wrong[0][1]]);
                Assert.Equal("heartOff", gm.heartImgSet[2].sprite.name);
                Assert.NotNull(Object.FindObjectOfType<LostHeartAni>());
                h.Run("wait 1");
                Assert.Null(Object.FindObjectOfType<LostHeartAni>());

                // Two more wrong fills take the hearts from 2 to 0. That opens the fail panel and
                // deletes the board's save.
                for (int i = 1; i < 3; i++) h.Run("press @Tile_" + wrong[i][0] + "_" + wrong[i][1], "release");
                Assert.Equal(0, gm.life);
                Assert.True(gm.failPanel.gameObject.activeSelf);
                Assert.False(PlayerPrefs.HasKey("Save_1002"));
                Assert.Contains("scene Game", h.Run("wait 3", "click RetryButton"));
                // The retry loads a new GameManager, so the old reference is replaced before
                // hearts and notes are read.
                gm = Object.FindObjectOfType<GameManager>();
                h.Run("wait 1");
                Assert.Equal(3, gm.life);
                // After the retry, cell [9, 9] and the first wrong cell are both NON again, and
                // the entry scene is still NormalList.
                Assert.Equal(T.NON, gm.myNote[9, 9]);
                Assert.Equal(T.NON, gm.myNote[wrong[0][0], wrong[0][1]]);
                Assert.Equal(DataBase.SCENE.NormalList, TestHost.Db.prevScene);

                for (int i = 0; i < 3; i++) h.Run("press @Tile_" + wrong[i][0] + "_" + wrong[i][1], "release");
                Assert.Empty(Engine.errors);
                h.Run("wait 3", "click ListButton");
                Assert.Equal("NormalListScene", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void WinningOpensSuccessPanelRecordsItAndNextPlaysTheNextStage() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 3");
                PlayerPrefs.SetString("Save_1001", new string('0', 100));
                GameManager gm = Open(h, "1001");
                Solve(h, gm);
                Assert.True(gm.successPanel.gameObject.activeSelf);
                Assert.Contains("ClueText: Acorn", h.Run("wait 5", "show"));
                DataBase db = TestHost.Db;
                // The win stores 1 under the stage id, deletes the save, and adds one to both
                // ClearCount and the ad clear count.
                Assert.Equal(1, PlayerPrefs.GetInt("1001"));
                Assert.False(PlayerPrefs.HasKey("Save_1001"));
                Assert.Equal(1, PlayerPrefs.GetInt("ClearCount"));
                Assert.Equal(1, db.adClearCount);
                Assert.True(db.stageClr);
                Assert.Equal(new[] { true, false, false }, db.isClearNormalStageSet);
                Assert.Contains("1001,1|", File.ReadAllText(Path.Combine(h.dataDir, "cloud", "GameDB")));
                // The cloud copy's played time grows by the time played between saves.
                System.Func<double> played = () => System.TimeSpan.FromTicks(long.Parse(File.ReadAllText(Path.Combine(h.dataDir, "cloud", "GameDB.playtime")))).TotalSeconds;
                h.Run("call GPGSMng SaveToCloud", "wait 0.1");
                double first = played();
                h.Run("wait 20", "call GPGSMng SaveToCloud", "wait 0.1");
                // Between the two saves, 0.1 + 20 = 20.1 s pass, which falls inside the 19.9 to
                // 20.5 window.
                Assert.InRange(played() - first, 19.9, 20.5);

                Assert.Contains("scene Game", h.Run("click NextButton"));
                h.Run("wait 1");
                Assert.Equal("1002", db.curStage);
                Assert.Equal("Leaf", Object.FindObjectOfType<GameManager>().imageName);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void APieceWonInPlayShowsOnTheBigMapList() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 3");
                PlayerPrefs.SetInt("FirstStart", 3);
                PlayerPrefs.SetInt("OptionTutorial", 1);
                h.Run("click DeerButton", "wait 4", "click Chapter1Button", "wait 3", "click BigMapBtn#0", "wait 2");
                Solve(h, Object.FindObjectOfType<GameManager>());
                Assert.Contains("scene BigmapListScene", h.Run("wait 3", "click ListButton", "wait 1"));
                Assert.NotEmpty(Engine.ActiveObjects<BigmapPartClearEft>());
                Assert.Contains("MapPage0/ClearNum: 1 / 4", h.Run("wait 2", "show"));
                Assert.True(PlayerPrefs.HasKey("1301_1"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void LeavingMidwayKeepsTheMarksAndComingBackRestoresThem() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // An untouched board leaves no save mark.
                Open(h, "1302", 1, DataBase.SCENE.BigmapList);
                Assert.Contains("scene BigmapListScene", h.Run("key escape"));
                Assert.False(PlayerPrefs.HasKey("Save_1302_1"));

                GameManager gm = Open(h, "1302", 1, DataBase.SCENE.BigmapList);
                // Tile names put the column before the row, so each name is built from index 1 or
                // 2 of a Runs entry, followed by index 0.
                int[] run = Runs(gm)[0], last = Runs(gm).Last();
                // Fills the first cell of the first run, then switches to X mode and crosses the
                // last cell of the last run, which is a picture cell.
                h.Run("press @Tile_" + run[1] + "_" + run[0], "release", "call GameManager ChangeFillMode false", "press @Tile_" + last[2] + "_" + last[0], "release");
                // The notes are cloned because this GameManager goes away with the scene it
                // leaves.
                T[,] marks = (T[,])gm.myNote.Clone();
                Assert.Contains("scene BigmapListScene", h.Run("click BackButton"));
                Assert.True(PlayerPrefs.HasKey("Save_1302_1"));

                gm = Open(h, "1302", 1, DataBase.SCENE.BigmapList);
                Assert.Equal(marks, gm.myNote);
                Assert.Equal("filled", HostApp.FindComponent("Tile_" + run[1] + "_" + run[0]).GetComponent<SpriteRenderer>().sprite.name);
                Assert.Equal("X", HostApp.FindComponent("Tile_" + last[2] + "_" + last[0]).GetComponent<SpriteRenderer>().sprite.name);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void PieceWinsRecordTheMapOnlyOnceEveryPlayablePieceIsWon() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // 1402 has six pieces; 1 and 3 are completeDivision.
                PlayerPrefs.SetInt("1402_2", 1);
                PlayerPrefs.SetInt("1402_4", 1);
                // With pieces 2 and 4 already won, winning piece 5 still leaves piece 6 open. So
                // the map key "1402" stays unset and stageClr stays false.
                Solve(h, Open(h, "1402", 5, DataBase.SCENE.BigmapList));
                DataBase db = TestHost.Db;
                Assert.True(PlayerPrefs.HasKey("1402_5"));
                Assert.False(PlayerPrefs.HasKey("1402"));
                Assert.False(db.stageClr);
                // Index 4 stands for piece 5, since pieces are counted from 1 and the set from 0.
                Assert.True(db.isClearBigmapStageSet[4]);
                Assert.Contains("ClueText: 3 / 4", h.Run("wait 5", "show"));
                Assert.Contains("scene BigmapListScene", h.Run("click ListButton"));

                // The set is cleared to null to show that the next win builds it again, holding
                // only its own piece at index 5.
                db.isClearBigmapStageSet = null;
                Solve(h, Open(h, "1402", 6, DataBase.SCENE.BigmapList));
                Assert.True(PlayerPrefs.HasKey("1402"));
                Assert.True(db.stageClr);
                Assert.Equal(new[] { false, false, false, false, false, true }, db.isClearBigmapStageSet);
                Assert.Contains("ClueText: 4 / 4", h.Run("wait 5", "show"));
                Assert.Equal(2, PlayerPrefs.GetInt("ClearCount"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void AFillStrokeLosesOneHeartAtMostAndXMarksCostNone() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                GameManager gm = Open(h, "1002");
                // Column 0 must be empty in the picture, so the fill stroke errs on its very first
                // cell. The row must still hold a picture cell further along, which the stroke
                // then passes without marking.
                int y = Enumerable.Range(0, 10).First(r => gm.colorSet[0, r].a == 0 && Enumerable.Range(0, 10).Any(x => gm.colorSet[x, r].a != 0));
                // The stroke ends at the first wrong cell: the rest of the drag marks nothing.
                h.Run("press @Tile_0_" + y, Move(9, y), "release");
                Assert.Equal(2, gm.life);
                Assert.Equal(T.X, gm.myNote[0, y]);
                Assert.Equal(9, Enumerable.Range(1, 9).Count(x => gm.myNote[x, y] == T.NON));
                h.Run("call GameManager ChangeFillMode false");
                // The X stroke from 1 to 9 crosses picture cells as well, and the hearts stay at
                // 2.
                Stroke(h, 1, y, 9, y);
                Assert.Equal(2, gm.life);
                Assert.All(Enumerable.Range(0, 10), x => Assert.Equal(T.X, gm.myNote[x, y]));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void NextPlaysTheFirstUnwonPieceOfAMapThenGoesBackWhenNoneIsLeft() {
            using (TestHost h = new TestHost()) {
                h.Run("wait 1");
                // With 1002 and piece 1 of 1003 already won, Next passes both and opens 1003 at
                // zone 2.
                PlayerPrefs.SetInt("1002", 1);
                PlayerPrefs.SetInt("1003_1", 1);
                Solve(h, Open(h, "1001"));
                h.Run("wait 4", "click NextButton", "wait 1");
                Assert.Equal("1003", TestHost.Db.curStage);
                Assert.Equal(2, TestHost.Db.bigMapZoneNum);

                // Once pieces 2 to 4 and map 1003 itself are won as well, Next finds nothing left
                // and loads NormalListScene.
                foreach (string k in new[] { "1003_2", "1003_3", "1003_4", "1003" }) PlayerPrefs.SetInt(k, 1);
                Solve(h, Open(h, "1001"));
                Assert.Contains("scene NormalListScene", h.Run("wait 4", "click NextButton"));
                Assert.Empty(Engine.errors);
            }
        }
    }
}
