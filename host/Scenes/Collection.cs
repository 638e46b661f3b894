// The CollectionScene scene's builder: one illustration button per big-map key, and the popup.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        public static void Collection() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            CollectionSceneManager m = Build.UI("CollectionSceneManager", c, 0, 0, 1080, 1920).AddComponent<CollectionSceneManager>();
            Build.Img("Book", c, 0, 0, 1080, 1920);

            // Rows of up to eight buttons per set, in DataBase's order.
            string[] deer = MapLists.deerBig.SelectMany(k => k).ToArray(), wolf = MapLists.wolfBig.SelectMany(k => k).ToArray();
            m.deerBtnSet = IllustRow(m, c, "Deer", deer, 500);
            m.wolfBtnSet = IllustRow(m, c, "Wolf", wolf, 100);
            m.finaleBtnSet = IllustRow(m, c, "Finale", MapLists.finale, -300);
            m.deerBtnSprSet = deer.Select(k => Placeholders.Sprite("illustBtn_" + k)).ToArray();
            m.wolfBtnSprSet = wolf.Select(k => Placeholders.Sprite("illustBtn_" + k)).ToArray();
            m.finaleBtnSprSet = MapLists.finale.Select(k => Placeholders.Sprite("illustBtn_" + k)).ToArray();

            Build.Btn("BackButton", c, m.ReturnMenu, -420, 820);
            Build.Btn("IntroButton", c, m.GoIntroScene, 420, 820);

            // The popup, hidden until a button opens it.
            GameObject popupObj = Build.Hidden(Build.UI("CollectionPopup", c, 0, 0, 1080, 1920));
            Transform p = popupObj.transform;
            CollectionPopupManager popup = popupObj.AddComponent<CollectionPopupManager>();
            m.collectionPopupManager = popup;
            popup.bgImage = Build.Img("Dim", p, 0, 0, 1080, 1920);
            GameObject box = Build.UI("IllustBox", p, 0, 300, 900, 900);
            popup.illustBoxCanvasGroup = box.AddComponent<CanvasGroup>();
            popup.illustImg = Build.Img("Illust", box.transform, 0, 0, 900, 900);
            Build.Img("DragArea", p, 0, 300, 1080, 1000).gameObject.AddComponent<CollectionDragBtn>().collectionSceneManager = m;
            popup.textBoxRect = Build.UI("TextBox", p, 0, -220, 900, 400).GetComponent<RectTransform>();
            popup.nameText = Build.Txt("Name", popup.textBoxRect);
            popup.discText = Build.Txt("Description", popup.textBoxRect);
            m.curIllustNumText = Build.Txt("Number", p);
            Button next = Build.Btn("NextButton", p, () => m.IllustChangeBtn(true), 450, 300);
            Button prev = Build.Btn("PrevButton", p, () => m.IllustChangeBtn(false), -450, 300);
            m.nextBtnObj = next.gameObject;
            m.prevBtnObj = prev.gameObject;
            popup.nextBtnImg = next.GetComponent<Image>();
            popup.prevBtnImg = prev.GetComponent<Image>();
            popup.exitBtn = Build.Btn("ExitButton", p, popup.IllustPopupOff, 420, 820).GetComponent<RectTransform>();

            m.fadeinImg = Build.Img("Fade", c, 0, 0, 1080, 1920);
            Filler.Fill(canvas);
        }

        static IllustBtn[] IllustRow(CollectionSceneManager m, Transform c, string name, string[] keys, float y) {
            IllustBtn[] set = new IllustBtn[keys.Length];
            for (int i = 0; i < keys.Length; i++) {
                IllustBtn b = Build.Img(name + "Illust" + i, c, -420 + i % 8 * 120, y - i / 8 * 120, 110, 110).gameObject.AddComponent<IllustBtn>();
                b.collectionSceneManager = m;
                b.btnImg = Build.Img("Picture", b.transform, 0, 0, 100, 100);
                b.btnRect = b.btnImg.rectTransform;
                b.gameObject.AddComponent<Button>().onClick.AddListener(b.IllustPanelOn);
                set[i] = b;
            }
            return set;
        }
    }
}
