// The Game scene's builder: the board in world space with its clue bars, the hearts, and the
// success and fail panels.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        /// <summary>
        /// Builds the Game scene in a fixed order: managers, then the world-space board and
        /// templates, the hearts, the two result panels, and last the controls and screen UI.
        /// GameSceneUI reads gm.successPanel, which is set below. It also reads the PadTouch
        /// buttons that GameSceneControls creates. So both calls must stay after the panels and in
        /// this order.
        /// </summary>
        public static void GameScene() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            GameObject prefabs = Build.Hidden(new GameObject("GamePrefabs"));

            GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
            LineSetting ls = new GameObject("LineSetting").AddComponent<LineSetting>();
            // GameManager and LineSetting each hold a reference to the other, so both links are
            // set here.
            gm.lineSetting = ls;
            ls.gameManager = gm;
            // Camera.main is read once, after Build.Basics. If no camera tagged MainCamera exists
            // by then, the field stays null.
            ls.mainCamera = Camera.main;

            // The board is 4.6 units square with its bottom-left at (-1.9, -2.6), inside the
            // camera's 5.6 x 10 view; the column clues sit above it, the row clues to its left.
            // The scale is on the panel, as LineSetting's clue offsets and slides expect.
            GameObject parent = World("GameParent", null, -1.9f, -2.6f);
            ls.gameParent = parent;
            // The panel sits at half the board size, (2.3, 2.3), under the parent, which puts its
            // centre on the board's centre. With the 4.6 scale, its local square from -0.5 to 0.5
            // spans the board: world x -1.9 to 2.7 and y -2.6 to 2.0.
            ls.gamePanel = World("GamePanel", parent.transform, 2.3f, 2.3f);
            ls.gamePanel.transform.localScale = new Vector3(4.6f, 4.6f, 1);
            ls.gameBoard = World("GameBoard", ls.gamePanel.transform, 0, 0);
            // The column clue bar sits 4.74 up from the parent, 0.14 above the board's top edge at
            // 4.6. The row clue bar sits at -0.14, the same distance left of the left edge. Both
            // are centred on the board at 2.3.
            ls.xTextSet = World("XTextSet", World("XTextBar", parent.transform, 2.3f, 4.74f).transform, 0, 0);
            ls.yTextSet = World("YTextSet", World("YTextBar", parent.transform, -0.14f, 2.3f).transform, 0, 0);

            // These objects are templates under the prefab holder. Each clue template carries its
            // own ClueBg sprite child.
            ls.line = World("Line", prefabs.transform, 0, 0, typeof(SpriteRenderer));
            ls.xTextObj = World("ColumnClue", prefabs.transform, 0, 0, typeof(TextMesh));
            World("ClueBg", ls.xTextObj.transform, 0, 0, typeof(SpriteRenderer));
            ls.yTextObj = World("RowClue", prefabs.transform, 0, 0, typeof(TextMesh));
            World("ClueBg", ls.yTextObj.transform, 0, 0, typeof(SpriteRenderer));
            ls.textLineObj = World("Divider", prefabs.transform, 0, 0, typeof(SpriteRenderer));
            ls.numSpr = Placeholders.Sprites("num", 7);
            // These three text colours are set through Build.Set by field name, while the line
            // colours below are assigned directly.
            Build.Set(ls, "answerTextColor", new Color(0.6f, 0.6f, 0.6f));
            Build.Set(ls, "normalTextColor1", Color.black);
            Build.Set(ls, "normalTextColor2", new Color(0.2f, 0.3f, 0.5f));
            ls.normalLineColor = new Color(0.8f, 0.8f, 0.8f);
            ls.midLineColor = new Color(0.5f, 0.5f, 0.5f);
            ls.endLineColor = Color.black;

            gm.tileObj = World("Tile", prefabs.transform, 0, 0, typeof(SpriteRenderer));
            gm.emptyTileSpr = Placeholders.Sprite("empty");
            gm.fillTileSpr = Placeholders.Sprite("filled");
            gm.xTileSpr = Placeholders.Sprite("X");
            // The lost-heart template gets its SpriteRenderer and LostHeartAni at creation. The
            // animation is then pointed at that same renderer and given three frames.
            GameObject lostHeart = World("LostHeart", prefabs.transform, 0, 0, typeof(SpriteRenderer), typeof(LostHeartAni));
            LostHeartAni heartAni = lostHeart.GetComponent<LostHeartAni>();
            heartAni.myImg = lostHeart.GetComponent<SpriteRenderer>();
            heartAni.mysprSet = Placeholders.Sprites("lostHeart", 3);
            gm.lostHeartObj = lostHeart;

            gm.heartImgSet = new Image[3];
            // Three hearts sit 90 apart along the top, at x 310, 400 and 490 and y 860, each 80
            // square.
            for (int i = 0; i < 3; i++) gm.heartImgSet[i] = Build.Img("Heart_" + i, c, 310 + 90 * i, 860, 80, 80);
            gm.heartOffSpr = Placeholders.Sprite("heartOff");
            Build.Btn("BackButton", c, gm.BackButtonEvent, -440, 860);

            // Success panel: the picture, its title or piece count, the list and next buttons.
            GameObject sp = Build.Hidden(Build.UI("SuccessPanel", c, 0, 0, 1080, 1920));
            GameSuccessAnimationManager success = sp.AddComponent<GameSuccessAnimationManager>();
            success.gameManager = gm;
            // Later siblings draw on top. The light, the clue background and the picture are all
            // centred at y 100 and shrink from 800 to 600 to 500, so the picture ends up
            // uppermost.
            success.bgImg = Build.Img("SuccessBg", sp.transform, 0, 0, 1080, 1920);
            success.panelObj = Build.UI("SuccessBox", sp.transform, 0, 0, 800, 1100).GetComponent<RectTransform>();
            success.lightEftImg = Build.Img("LightEft", success.panelObj, 0, 100, 800, 800);
            success.clueBgImg = Build.Img("ClueBg", success.panelObj, 0, 100, 600, 600);
            success.clueImgObj = Build.Img("ClueImage", success.panelObj, 0, 100, 500, 500);
            success.clueTextObj = Build.Txt("ClueText", success.panelObj);
            success.clueTextObj.rectTransform.anchoredPosition = new Vector2(0, -280);
            // Both buttons sit 430 below the box's centre, 150 to either side.
            success.listBtn = Build.Btn("ListButton", success.panelObj, gm.ReturnList, -150, -430).gameObject;
            success.nextBtn = Build.Btn("NextButton", success.panelObj, gm.NextStage, 150, -430).gameObject;
            gm.successPanel = success;

            // Fail panel: falling petals, the fail text, the list and retry buttons.
            GameObject fp = Build.Hidden(Build.UI("FailPanel", c, 0, 0, 1080, 1920));
            GameFailAnimationManager fail = fp.AddComponent<GameFailAnimationManager>();
            fail.bgImg = Build.Img("FailBg", fp.transform, 0, 0, 1080, 1920);
            // The three petals all start at the same point, (0, 300). Each is linked only to its
            // own FailFlowerAnimation.
            for (int i = 0; i < 3; i++) {
                Image petal = Build.Img("Petal_" + i, fp.transform, 0, 300, 60, 60);
                FailFlowerAnimation flower = petal.gameObject.AddComponent<FailFlowerAnimation>();
                flower.myImg = petal;
                flower.myRect = petal.rectTransform;
            }
            fail.failTextImg = Build.Img("FailText", fp.transform, 0, 10, 600, 200);
            fail.failTextRect = fail.failTextImg.rectTransform;
            fail.listBtn = Build.Btn("ListButton", fp.transform, gm.ReturnList, -150, -300).gameObject;
            fail.retryBtn = Build.Btn("RetryButton", fp.transform, gm.Retry, 150, -300).gameObject;
            gm.failPanel = fail;

            GameSceneControls(gm, ls, canvas.transform);
            GameSceneUI(gm, ls, canvas.transform);
            Filler.Fill(canvas, gm.gameObject, ls.gameObject);
        }

        // An object in world space (no RectTransform), at a local position under its parent; under
        // the inactive holder, a prefab.
        static GameObject World(string name, Transform parent, float x, float y, params Type[] types) {
            // The components in types are added as the object is created. SetParent with false
            // keeps local values, so x and y are offsets from the parent. With a null parent the
            // object stays at the root, and x and y are world coordinates.
            GameObject go = new GameObject(name, types);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }
    }
}
