// The Game scene's pad, pen, zoom and cancel controls.
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        static void GameSceneControls(GameManager gm, LineSetting ls, Transform c) {
            // The pad's cursor and the pen's tip cell, on the board.
            GameObject select = World("SelectTile", ls.gameBoard.transform, 0, 0);
            select.AddComponent<SpriteRenderer>().sprite = Placeholders.Sprite("selectTile");
            gm.selectTileObj = Build.Hidden(select);

            // The fill and X buttons serve every mode.
            PadButton(gm, "FillButton", c, 300, -650).tileFillMode = true;
            PadButton(gm, "XButton", c, 430, -650).tileFillMode = false;

            // The pad: four directions around its centre, and the scroll pad's drag toggle.
            GameObject pad = Build.Hidden(Build.UI("PadControls", c, -330, -720, 300, 300));
            gm.padControllerObj = pad;
            Sprite[] on = Placeholders.Sprites("padOn", 4), off = Placeholders.Sprites("padOff", 4);
            float[] dx = { 0, 0, -100, 100 }, dy = { 100, -100, 0, 0 };
            for (int i = 0; i < 4; i++) {
                GameManager.DIRECTION dir = (GameManager.DIRECTION)(i + 1);
                Image img = Build.Img("Pad" + dir, pad.transform, dx[i], dy[i]);
                img.sprite = off[i];
                PadController pc = img.gameObject.AddComponent<PadController>();
                pc.myImage = img;
                pc.gameManager = gm;
                pc.dir = dir;
                pc.touchOnSprSet = on;
                pc.touchOffSprSet = off;
            }
            gm.scrollPadOnSpr = Placeholders.Sprite("scrollPadOn");
            gm.scrollPadOffSpr = Placeholders.Sprite("scrollPadOff");
            gm.scrollPadImg = (Image)Build.Btn("ScrollPad", pad.transform, gm.PadDragChange, 230, -100).targetGraphic;
            gm.scrollPadImg.sprite = gm.scrollPadOffSpr;

            // The pen: its tip is the pen's position; the handle below it drags it within the
            // panel's corners; the pen button marks.
            GameObject pen = Build.Hidden(Build.UI("PenControls", c));
            gm.penControllerObj = pen;
            Image penImg = Build.Img("Pen", pen.transform, 77, -57, 60, 160);
            penImg.raycastTarget = false;
            PenMove move = Build.Img("PenHandle", penImg.transform, 0, -150, 120, 120).gameObject.AddComponent<PenMove>();
            move.gameManager = gm;
            move.penObj = penImg.gameObject;
            move.minPos = World("PenMin", ls.gamePanel.transform, -0.49f, -0.49f).transform;
            move.maxPos = World("PenMax", ls.gamePanel.transform, 0.49f, 0.49f).transform;
            gm.penMove = move;
            PadTouch penBtn = PadButton(gm, "PenButton", pen.transform, 365, -800);
            penBtn.isPenController = true;
            penBtn.gameObject.AddComponent<PenDrag>().gameManager = gm;

            // The mouse's cancel object: CancelObj keeps its button at (0, -165) in its holder.
            GameObject cancel = Build.UI("Cancel", c, 0, -455);
            CancelObj co = cancel.AddComponent<CancelObj>();
            co.cancelBtn = Build.Btn("CancelButton", cancel.transform, null, 0, -165, 200, 120);
            co.cancelUiObjImg = (Image)co.cancelBtn.targetGraphic;
            co.cancelUIObj = co.cancelUiObjImg.rectTransform;
            GameObject mark = World("CancelMark", null, 0, 0);
            mark.AddComponent<SpriteRenderer>().sprite = Placeholders.Sprite("cancelMark");
            co.cancelGameObj = mark.transform;
            gm.cancelObj = co;

            // The minimap, beside the clues' corner; its view frame is its size at zoom 1.
            Image map = Build.Img("MiniMap", c, -450, 500, 150, 150);
            map.raycastTarget = false;
            Image view = Build.Img("MiniMapView", map.transform, 0, 0, 150, 150);
            view.raycastTarget = false;
            gm.miniMapViewObj = view.rectTransform;
        }

        static PadTouch PadButton(GameManager gm, string name, Transform parent, float x, float y) {
            PadTouch t = Build.Img(name, parent, x, y).gameObject.AddComponent<PadTouch>();
            t.gameManager = gm;
            return t;
        }
    }
}
