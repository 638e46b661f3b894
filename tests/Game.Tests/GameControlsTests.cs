// The Game scene's controls: the pad, the pen, pinch zoom with the minimap, cancelling a stroke.
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using T = GameManager.TILEINFO;

namespace Game.Tests {
    public class GameControlsTests {
        // The control mode as the options keep it (the option tutorial seen), then a stage of the
        // normal list.
        static GameManager Open(TestHost h, string key, int mode) {
            h.Run("wait 1");
            PlayerPrefs.SetInt("ControlMode", mode);
            return Play.Open(h, key);
        }

        static Vector2 At(string name) { return HostApp.ScreenPoint(HostApp.FindComponent(name).gameObject); }
        static string Cmd(string cmd, Vector2 p, float dy = 0) {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", cmd, p.x, p.y + dy);
        }
        static bool Active(string name) { return Engine.AllGameObjects().First(g => g.name == name).activeInHierarchy; }
        // Whether a clue's highlight is on.
        static bool Lit(GameObject clue) { return clue.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == "selectLineSpr"; }
        static Vector2 Pos(string name) { return HostApp.FindComponent(name).transform.localPosition; }

        [Fact]
        public void PadMovesTheCursorAndMarksWithAndWithoutTheScrollPadsDrag() {
            using (TestHost h = new TestHost()) {
                GameManager gm = Open(h, "1001", 1);
                LineSetting ls = gm.lineSetting;
                Assert.True(Active("PadControls"));
                Assert.False(Active("PenControls"));
                // The cursor starts top-left, its column and row clues lit.
                Assert.Equal(Pos("Tile_0_9"), Pos("SelectTile"));
                Assert.True(Lit(ls.xTextObjSet[0]) && Lit(ls.yTextObjSet[9]));

                // A press moves a cell at once, then on while held; the edge holds it.
                h.Run("down PadRIGHT");
                Assert.Equal(Pos("Tile_1_9"), Pos("SelectTile"));
                Assert.True(Lit(ls.xTextObjSet[1]) && !Lit(ls.xTextObjSet[0]));
                h.Run("wait 0.5", "up PadRIGHT");
                Assert.Equal("padOff_3", HostApp.FindComponent("PadRIGHT").GetComponent<UnityEngine.UI.Image>().sprite.name);
                Vector2 held = Pos("SelectTile");
                Assert.True(held.x > Pos("Tile_3_9").x);
                h.Run("wait 1");
                Assert.Equal(held, Pos("SelectTile"));
                h.Run("down PadUP", "up PadUP");
                Assert.Equal(held, Pos("SelectTile"));
                int x = gm.width - 1;
                while (Pos("Tile_" + x + "_9") != held) x--;

                // Without the drag, X marks the cursor cell only, however the cursor moves.
                h.Run("down XButton", "down PadDOWN", "up PadDOWN", "up XButton");
                Assert.False(gm.tileFill);
                Assert.Equal(T.X, gm.myNote[x, 9]);
                Assert.Equal(T.NON, gm.myNote[x, 8]);
                Assert.Null(gm.dragList);

                // With the scroll pad's drag on, every cell the cursor moves onto while held.
                h.Run("click ScrollPad");
                Assert.True(gm.padDragOn);
                Assert.Equal("scrollPadOn", gm.scrollPadImg.sprite.name);
                h.Run("down XButton", "down PadLEFT", "up PadLEFT", "down PadLEFT", "up PadLEFT", "up XButton");
                Assert.Equal(new[] { T.X, T.X, T.X }, new[] { gm.myNote[x, 8], gm.myNote[x - 1, 8], gm.myNote[x - 2, 8] });
                Assert.Null(gm.dragList);
                // Released, the cursor moves on without marking; the fill button picks fill mode
                // (an X cell keeps its X).
                h.Run("down PadLEFT", "up PadLEFT");
                Assert.Equal(T.NON, gm.myNote[x - 3, 8]);
                h.Run("down PadRIGHT", "up PadRIGHT", "down FillButton", "up FillButton");
                Assert.True(gm.tileFill);
                Assert.Equal(T.X, gm.myNote[x - 2, 8]);
                Assert.Equal(3, gm.life);

                // A finger sliding from one button onto another turns the cursor; leaving stops it.
                h.Run("down PadLEFT", "exit PadLEFT", "enter PadDOWN", "exit PadDOWN", "wait 1", "up PadDOWN");
                Assert.Equal(Pos("Tile_" + (x - 3) + "_7"), Pos("SelectTile"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void PenMarksTheCellsItsTipPassesAndSnapsToTheLast() {
            using (TestHost h = new TestHost()) {
                GameManager gm = Open(h, "1001", 2);
                Assert.True(Active("PenControls"));
                Assert.False(Active("PadControls"));
                RectTransform pen = (RectTransform)HostApp.FindComponent("Pen");
                // The handle sits 150 px below the tip.
                h.Run("down XButton", "up XButton", "down PenHandle", Cmd("drag PenHandle", At("Tile_2_2"), -150));
                Assert.Equal(Pos("Tile_2_2"), Pos("SelectTile"));
                Assert.True(Lit(gm.lineSetting.xTextObjSet[2]) && Lit(gm.lineSetting.yTextObjSet[2]));
                Assert.Equal(T.NON, gm.myNote[2, 2]);

                // The pen button marks the tip's cell, then every cell the tip passes.
                h.Run("down PenButton");
                Assert.Equal(T.X, gm.myNote[2, 2]);
                h.Run(Cmd("drag PenHandle", At("Tile_5_2") + new Vector2(12, 5), -150));
                Assert.Equal(new[] { T.X, T.X, T.X }, new[] { gm.myNote[3, 2], gm.myNote[4, 2], gm.myNote[5, 2] });
                Assert.Equal("Tile_5_2", gm.dragList.Last().name);
                // Released, it snaps to the last cell and the stroke ends.
                h.Run("up PenHandle");
                Assert.Equal(At("Tile_5_2"), (Vector2)pen.position);
                Assert.Null(gm.dragList);

                // Moved without the button it marks nothing; it stays within the panel.
                h.Run("down PenHandle", Cmd("drag PenHandle", At("Tile_5_6"), -150));
                Assert.Equal(T.NON, gm.myNote[5, 6]);
                Assert.Equal(Pos("Tile_5_6"), Pos("SelectTile"));
                h.Run("drag PenHandle 3000 3000", "up PenHandle");
                Assert.Equal((Vector2)Camera.main.WorldToScreenPoint(HostApp.FindComponent("PenMax").transform.position), (Vector2)pen.position);

                // Fingers on the pen's controls do not pinch the board.
                h.Run("down PenButton", Cmd("press2", At("PenHandle")), Cmd("move2", At("PenHandle"), -300), "release2", "up PenButton");
                Assert.Equal(1, gm.lineSetting.gameBoard.transform.localScale.x);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void PinchZoomsA20x20BoardMovesItWithTheMinimapFrameAndZoomsBack() {
            using (TestHost h = new TestHost()) {
                GameManager gm = Open(h, "1201", 0);
                LineSetting ls = gm.lineSetting;
                Transform board = ls.gameBoard.transform;
                Transform frame = gm.miniMapViewObj;
                float thin = ls.lineXSet[0].localScale.y;

                // X mode, so the first finger's mark (undone by the second) costs no heart.
                h.Run("down XButton", "up XButton", "press 500 800", "press2 700 1000", "move2 900 1200", "wait 1");
                float size = board.localScale.x;
                Assert.Equal(2, size, 4);
                Assert.Equal(1 / size, frame.localScale.x, 4);
                // Lines stay thin, clues spread over the zoomed cells, the clue bars slid in.
                Assert.Equal(thin / size, ls.lineXSet[0].localScale.y, 4);
                Assert.Equal(At("Tile_1_0").x - At("Tile_0_0").x, Camera.main.WorldToScreenPoint(ls.xTextObjSet[1].transform.position).x
                    - Camera.main.WorldToScreenPoint(ls.xTextObjSet[0].transform.position).x, 2);
                Assert.Equal(-0.55f, ls.xTextSet.transform.localPosition.y, 4);
                Assert.Equal(0.55f, ls.yTextSet.transform.localPosition.x, 4);

                // Both fingers move the board; the frame goes the other way over the part in view.
                Vector3 before = board.localPosition;
                h.Run("move 450 760", "move2 850 1160");
                Assert.Equal(size, board.localScale.x, 4);
                Assert.True(board.localPosition.x < before.x && board.localPosition.y < before.y);
                Assert.Equal(-board.localPosition.x / size * 150, frame.localPosition.x, 3);
                Assert.Equal(-board.localPosition.y / size * 150, frame.localPosition.y, 3);
                // The board still covers its panel however far it is moved.
                h.Run("move 1050 160", "move2 1450 560");
                Assert.Equal(size, board.localScale.x, 4);
                Assert.Equal((size - 1) / 2, board.localPosition.x, 4);
                Assert.Equal(-(size - 1) / 2, board.localPosition.y, 4);
                Assert.Equal(-(size - 1) / 2 / size * 150, frame.localPosition.x, 3);
                h.Run("release2", "release");

                // A press takes the zoomed cell under it; one pushed off the panel takes none.
                // The top-left quarter is in view.
                int cell = Enumerable.Range(0, 100).First(i => gm.myNote[i % 10, 10 + i / 10] == T.NON);
                h.Run("press @Tile_" + cell % 10 + "_" + (10 + cell / 10), "release");
                Assert.Equal(T.X, gm.myNote[cell % 10, 10 + cell / 10]);
                T hidden = gm.myNote[19, 0];
                h.Run("press @Tile_19_0", "release");
                Assert.Equal(hidden, gm.myNote[19, 0]);

                // Pinched together it comes back to 1, centred, the clue bars back.
                h.Run("press 400 700", "press2 800 1100", "move2 410 710", "release2", "release", "wait 1");
                Assert.Equal(1, board.localScale.x);
                Assert.Equal(Vector3.zero, board.localPosition);
                Assert.Equal(Vector3.zero, frame.localPosition);
                Assert.Equal(thin, ls.lineXSet[0].localScale.y, 4);
                Assert.Equal(0, ls.xTextSet.transform.localPosition.y, 4);
                Assert.Equal(0, ls.yTextSet.transform.localPosition.x, 4);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void ASecondFingerOrTheMouseCancelObjectUndoesTheStroke() {
            using (TestHost h = new TestHost()) {
                GameManager gm = Open(h, "1001", 0);
                // A row of one run, so filling it solves the row and auto X crosses the rest.
                int y = Enumerable.Range(0, 10).First(r => Enumerable.Range(0, 10).Count(x => gm.colorSet[x, r].a != 0 && (x == 0 || gm.colorSet[x - 1, r].a == 0)) == 1
                    && Enumerable.Range(0, 10).Any(x => gm.colorSet[x, r].a == 0));
                int[] run = Enumerable.Range(0, 10).Where(x => gm.colorSet[x, y].a != 0).ToArray();
                string clue = gm.lineSetting.yTextObjSet[y].GetComponent<TextMesh>().text;
                h.Run("press @Tile_" + run[0] + "_" + y, Cmd("move", At("Tile_" + run.Last() + "_" + y)));
                Assert.All(Enumerable.Range(0, 10), x => Assert.Equal(run.Contains(x) ? T.TRUE : T.X, gm.myNote[x, y]));

                h.Run("press2 900 500");
                Assert.All(Enumerable.Range(0, 10), x => Assert.Equal(T.NON, gm.myNote[x, y]));
                Assert.Equal(clue, gm.lineSetting.yTextObjSet[y].GetComponent<TextMesh>().text);
                Assert.Null(gm.dragList);
                // The first finger goes on marking nothing.
                h.Run(Cmd("move", At("Tile_" + run[0] + "_" + y)), "release2", "release");
                Assert.Equal(T.NON, gm.myNote[run[0], y]);

                // A mouse stroke shows the cancel object; released on it, the stroke is undone.
                CancelObj cancel = gm.cancelObj;
                Input.HostMousePress(At("Tile_" + run[0] + "_" + y));
                h.Run("wait 0");
                Assert.Equal(T.TRUE, gm.myNote[run[0], y]);
                Assert.True(cancel.cancelUiObjImg.raycastTarget && cancel.cancelGameObj.gameObject.activeSelf);
                h.Run(Cmd("move", At("CancelButton")), "release");
                Assert.Equal(T.NON, gm.myNote[run[0], y]);
                Assert.False(cancel.cancelUiObjImg.raycastTarget || cancel.cancelGameObj.gameObject.activeSelf);
                // Released elsewhere, it is kept.
                Input.HostMousePress(At("Tile_" + run[0] + "_" + y));
                h.Run("wait 0", Cmd("move", At("FillButton")), "release");
                Assert.Equal(T.TRUE, gm.myNote[run[0], y]);
                Assert.False(cancel.cancelGameObj.gameObject.activeSelf);
                Assert.Empty(Engine.errors);
            }
        }
    }
}
