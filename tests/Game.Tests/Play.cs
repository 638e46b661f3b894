// Opening the Game scene as the list screens do, and marking its board by commands.
using System.Collections.Generic;
using System.Globalization;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests {
    public static class Play {
        static readonly string[] page = { "1001", "1002", "1003" };

        // Sets DataBase as the list screens do, then opens the Game scene; tutorialSeen as after
        // the first game.
        public static GameManager Open(TestHost h, string key, int zone = 0, DataBase.SCENE from = DataBase.SCENE.NormalList, bool tutorialSeen = true) {
            DataBase db = TestHost.Db;
            db.playMap = from == DataBase.SCENE.NormalList ? DataBase.MAP.Normal : DataBase.MAP.Big;
            db.curScene = from;
            db.curStage = key;
            db.curStageData = db.mapData[key];
            db.bigMapZoneNum = zone;
            if (from == DataBase.SCENE.NormalList && db.curNormalStageSet == null) {
                db.curNormalStageSet = page;
                db.isClearNormalStageSet = new bool[page.Length];
            }
            if (tutorialSeen) PlayerPrefs.SetInt("OptionTutorial", 1);
            SceneManager.LoadScene("Game");
            h.Run("wait 1");
            return Object.FindObjectOfType<GameManager>();
        }

        public static string Move(int x, int y) {
            Vector2 p = HostApp.ScreenPoint(HostApp.FindComponent("Tile_" + x + "_" + y).gameObject);
            return string.Format(CultureInfo.InvariantCulture, "move {0} {1}", p.x, p.y);
        }

        // A stroke from one cell to another: press, drag, release.
        public static void Stroke(TestHost h, int x0, int y0, int x1, int y1) {
            h.Run("press @Tile_" + x0 + "_" + y0, Move(x1, y1), "release");
        }

        // Each row's runs of picture cells as (y, first x, last x).
        public static List<int[]> Runs(GameManager gm) {
            List<int[]> runs = new List<int[]>();
            for (int y = 0; y < gm.height; y++) {
                for (int x = 0; x < gm.width; x++) {
                    if (gm.colorSet[x, y].a == 0 || (x > 0 && gm.colorSet[x - 1, y].a != 0)) continue;
                    int end = x;
                    while (end + 1 < gm.width && gm.colorSet[end + 1, y].a != 0) end++;
                    runs.Add(new[] { y, x, end });
                }
            }
            return runs;
        }

        // Fills the picture run by run, as a player who knows it would.
        public static void Solve(TestHost h, GameManager gm) {
            foreach (int[] r in Runs(gm)) Stroke(h, r[1], r[0], r[2], r[0]);
        }
    }
}
