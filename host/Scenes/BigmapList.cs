// The BigmapListScene scene's builder: a chapter's maps, one page each, with their indicators.
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        public static void BigmapList() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            BigmapListManager m = Build.UI("BigmapListManager", c, 0, 0, 1080, 1920).AddComponent<BigmapListManager>();

            // A map's piece: its image and button, the save mark, and the clear effect it spawns.
            GameObject partEft = Build.Prefab("BigmapPartClearEft", typeof(Image), typeof(BigmapPartClearEft));
            partEft.GetComponent<BigmapPartClearEft>().myRect = (RectTransform)partEft.transform;
            partEft.GetComponent<BigmapPartClearEft>().myImg = partEft.GetComponent<Image>();
            GameObject pieceObj = Build.Prefab("BigMapBtn", typeof(Image), typeof(Button), typeof(BigMapBtn));
            BigMapBtn piece = pieceObj.GetComponent<BigMapBtn>();
            piece.myImg = pieceObj.GetComponent<Image>();
            piece.myBtn = pieceObj.GetComponent<Button>();
            piece.myBtn.targetGraphic = piece.myImg;
            piece.myObjPos = (RectTransform)pieceObj.transform;
            piece.saveImg = Build.Img("SaveMark", pieceObj.transform);
            piece.saveObjPos = piece.saveImg.rectTransform;
            piece.bigmapPartClearEft = partEft;

            GameObject newMapEft = Build.Prefab("GetNewBigmapEft", typeof(Image), typeof(GetNewBigmapEft));
            newMapEft.GetComponent<GetNewBigmapEft>().myRect = (RectTransform)newMapEft.transform;
            newMapEft.GetComponent<GetNewBigmapEft>().myImg = newMapEft.GetComponent<Image>();
            GameObject lineH = Build.Prefab("BigMapLine_H", typeof(Image));
            GameObject lineW = Build.Prefab("BigMapLine_W", typeof(Image));

            // The paged view: one page per map of the chapter that DataBase holds.
            GameObject view = Build.UI("MapScrollView", c, 0, 100, 1080, 1200);
            HorizontalScrollSnap snap = view.AddComponent<HorizontalScrollSnap>();
            Transform content = Build.UI("Content", view.transform, 0, 0, 1080, 1200).transform;
            Build.Set(snap, "content", content);
            DataBase db = Singleton<DataBase>.GetInstance;
            DataBase.BigMapData[] chapters = db.playChar == DataBase.CHARACTER.Deer ? db.deerBigMapData : db.wolfBigMapData;
            int pages = chapters[(int)db.playLevel].mapKey.Length;
            BigmapStageSetting[] settings = new BigmapStageSetting[pages];
            for (int i = 0; i < pages; i++) {
                GameObject page = Build.UI("MapPage" + i, content, 0, 0, 1080, 1200);
                BigmapStageSetting s = settings[i] = page.AddComponent<BigmapStageSetting>();
                s.myRect = (RectTransform)Build.UI("Map", page.transform, 0, 15, 405, 405).transform;
                s.myGroup = s.myRect.gameObject.AddComponent<CanvasGroup>();
                s.bigMapClearIllustImg = Build.Img("ClearIllust", s.myRect, 0, 0, 400, 400);
                s.bigMapClearIllustRect = s.bigMapClearIllustImg.rectTransform;
                s.myBtnBgObjRect = (RectTransform)Build.UI("Pieces", s.myRect, 0, 0, 400, 400).transform;
                s.myLineObjRect = (RectTransform)Build.UI("Lines", s.myRect, 0, 0, 400, 400).transform;
                s.mapName = Build.Txt("MapName", page.transform);
                s.mapContent = Build.Txt("MapContent", page.transform);
                s.clearNumText = Build.Txt("ClearNum", page.transform);
                s.illustChangeBtn = Build.Btn("IllustChangeButton", page.transform, s.IllustVisibleSetting, 300, -300).gameObject;
                s.bigMapBtnObj = pieceObj;
                s.getBigmapEft = newMapEft;
                s.bigMapLineObj_H = lineH;
                s.bigMapLineObj_W = lineW;
            }

            BigmapToggleManager toggles = Build.UI("PageToggles", c, 0, -700, 100, 40).AddComponent<BigmapToggleManager>();
            Build.Set(toggles, "toggleParentRect", toggles.transform);
            Build.Set(toggles, "toggleImgObj", Build.Prefab("PageToggle", typeof(Image)));

            Build.Btn("BeforeButton", c, () => snap.NextOrBeforeBtnEvent(false), -460, 100);
            Build.Btn("NextButton", c, () => snap.NextOrBeforeBtnEvent(true), 460, 100);
            Build.Btn("BackButton", c, m.ReturnMainScene, -440, 860);
            GameObject bubble = Build.Hidden(Build.UI("GetNewIllustBubble", c, 380, 860, 200, 120));
            GetNewIllustBubble b = bubble.AddComponent<GetNewIllustBubble>();
            b.myRect = (RectTransform)bubble.transform;
            b.giftBoxRect = Build.Img("GiftBox", bubble.transform).rectTransform;

            Build.Set(m, "horizontalScrollSnap", snap);
            Build.Set(m, "bigmapStageSettingSet", settings);
            Build.Set(m, "bigmapToggleManager", toggles);
            Build.Set(m, "getNewIllustBubbleObj", bubble);
            Build.Set(m, "fadeinImg", Build.Img("Fade", c, 0, 0, 1080, 1920));
            Filler.Fill(canvas, pieceObj.transform.parent.gameObject);
        }
    }
}
