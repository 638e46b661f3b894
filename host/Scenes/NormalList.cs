// The NormalListScene scene's builder: per level a paged view of the stage buttons (three keys a
// page, from DataBase's normal map lists) with its arrows, the clear count, the rate popup and the
// panel of a multi-piece stage's pieces.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        /// <summary>
        /// Builds every object of the scene and hands each to NormalListManager's fields by name
        /// through Build.Set. It reads the DataBase singleton, so the normal map lists and mapData
        /// must already be filled when it runs.
        /// </summary>
        public static void NormalList() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            NormalListManager m = Build.UI("NormalListManager", c).AddComponent<NormalListManager>();
            DataBase db = Singleton<DataBase>.GetInstance;

            // The sliding parts: a world-space effect, the background image, and the panel of views.
            GameObject bgEft = new GameObject("BgEft");
            // The background effect is a plain GameObject with an empty ParticleSystem, not a UI
            // child of the canvas.
            bgEft.AddComponent<ParticleSystem>();
            Build.Set(m, "bgEftRect", bgEft.transform);
            Build.Set(m, "bgImgRect", Build.Img("BgImg", c, 0, 0, 1080, 1920).rectTransform);
            RectTransform bg = (RectTransform)Build.UI("Bg", c, 0, 0, 1080, 1920).transform;
            Build.Set(m, "bgRect", bg);

            // The stage's reveal: GetNewPuzzleEft and the particles it leaves.
            GameObject eft = Build.Prefab("GetNewPuzzleEft", typeof(Image), typeof(GetNewPuzzleEft));
            GetNewPuzzleEft e = eft.GetComponent<GetNewPuzzleEft>();
            e.myRect = (RectTransform)eft.transform;
            e.myImg = eft.GetComponent<Image>();
            // The reveal template carries its own particle template, and the whole template goes
            // to the manager as clearEftObj.
            e.eftObj = Build.Prefab("ClearParticle", typeof(ParticleSystem));
            m.clearEftObj = eft;

            // The views and arrow bars are indexed by the LEVEL value, in step with fields, so
            // index lv also names the manager field that takes that level's pages.
            GameObject[] views = new GameObject[3], arrows = new GameObject[3];
            string[] fields = { "easyStageButtonSetting", "normalStageButtonSetting", "hardStageButtonSetting" };
            for (int lv = 0; lv < 3; lv++) {
                string level = ((DataBase.LEVEL)lv).ToString();
                // keys[0] is the deer list and keys[1] the wolf list for this level.
                string[][] keys = { db.deerNormalMapData[lv].mapKey, db.wolfNormalMapData[lv].mapKey };
                views[lv] = Build.UI(level + "ScrollView", bg, 0, 0, 1080, 1000);
                HorizontalScrollSnap snap = views[lv].AddComponent<HorizontalScrollSnap>();
                Transform content = Build.UI("Content", views[lv].transform, 0, 0, 1080, 1000).transform;
                Build.Set(snap, "content", content);
                arrows[lv] = Build.UI(level + "ScrollButtons", bg, 0, 0, 1080, 100);
                // Both arrows drive the same snap: false steps back and true steps forward.
                Build.Btn("BeforeButton", arrows[lv].transform, () => snap.NextOrBeforeBtnEvent(false), -480, 0);
                Build.Btn("NextButton", arrows[lv].transform, () => snap.NextOrBeforeBtnEvent(true), 480, 0);

                // Ceiling division of the deer key count by three: 3 keys give (3 + 2) / 3 = 1
                // page, 4 keys give 2 pages and 0 keys give no pages. The wolf list is not
                // counted.
                NormalStageButtonSetting[] pages = new NormalStageButtonSetting[(keys[0].Length + 2) / 3];
                for (int p = 0; p < pages.Length; p++) {
                    GameObject page = Build.UI(level + "Page" + p, content, 0, 0, 1080, 1000);
                    NormalStageButtonSetting s = pages[p] = page.AddComponent<NormalStageButtonSetting>();
                    s.btnSetObject = Build.UI("Buttons", page.transform, 0, 0, 1080, 1000);
                    s.stageButtonCanvasGroup = s.btnSetObject.AddComponent<CanvasGroup>();
                    // Each page gets one StageDataSet per character, holding keys p * 3 to p * 3 +
                    // 2. The last page can be short: with 4 keys, page 1 holds only the fourth
                    // key.
                    s.stageDataSet = keys.Select(k => new NormalStageButtonSetting.StageDataSet { stageNumSet = k.Skip(p * 3).Take(3).ToArray() }).ToArray();
                    // The button count comes from the deer set alone, so that page's wolf keys
                    // share these buttons.
                    s.stageButtonSet = new StageBtn[s.stageDataSet[0].stageNumSet.Length];
                    for (int i = 0; i < s.stageButtonSet.Length; i++) {
                        DataBase.MapData d = db.mapData[s.stageDataSet[0].stageNumSet[i]];
                        // The three buttons sit at x = -340, 0 and 340 for i = 0, 1 and 2, each
                        // 300 square.
                        Button b = Build.Btn("Stage" + i, s.btnSetObject.transform, null, -340 + i * 340, 0, 300, 300);
                        StageBtn sb = s.stageButtonSet[i] = b.gameObject.AddComponent<StageBtn>();
                        b.onClick.AddListener(sb.OnClick);
                        sb.btnImg = b.image;
                        sb.clrImg = Build.Img("ClearImg", b.transform, 0, 20, 240, 240);
                        sb.saveImg = Build.Img("SaveMark", b.transform, 110, 110, 60, 60);
                        sb.imageName = Build.Txt("Name", b.transform);
                        // A map with size 0 falls back to Normal. Otherwise the number of
                        // size-by-size cells in the map becomes the SIZE value: width 20, height
                        // 20 and size 10 give 400 / 100 = 4.
                        sb.mySize = d.size == 0 ? StageBtn.SIZE.Normal : (StageBtn.SIZE)(d.width * d.height / (d.size * d.size));
                    }
                }
                Build.Set(m, fields[lv], pages);
            }
            Build.Set(m, "stageScrollViewSet", views);
            Build.Set(m, "stageScrollBtnSet", arrows);

            Build.Set(m, "clearNumberText", Build.Txt("ClearNumber", bg));
            Build.Set(m, "curLevelDiscImg", Build.Img("LevelDisc", bg, 0, 700, 200, 200));
            // Three disc sprites, one for each level.
            Build.Set(m, "curLevelDiscSprSet", Placeholders.Sprites("levelDisc", 3));
            Button back = Build.Btn("BackButton", c, m.ReturnMainScene, -440, 860, 120, 120);
            Button noAds = Build.Btn("NoAdsButton", c, null, 300, 860, 120, 120);
            // AddComponent returns the new BuyNoAdsItem, so the click handler is bound to that
            // button's own instance.
            noAds.onClick.AddListener(noAds.gameObject.AddComponent<BuyNoAdsItem>().BuyNoAdsItemBtn);
            Build.Set(m, "backBtn", back.image.rectTransform);
            Build.Set(m, "backBtnImg", back.image);
            // In each sprite pair, index 0 is the deer sprite and index 1 the wolf sprite.
            Build.Set(m, "backBtnSprSet", new[] { Placeholders.Sprite("deer_backBtn"), Placeholders.Sprite("wolf_backBtn") });
            Build.Set(m, "noAdBtn", noAds.image.rectTransform);
            Build.Set(m, "noAdsBtnImg", noAds.image);
            Build.Set(m, "noAdsBtnSprSet", new[] { Placeholders.Sprite("deer_noAdBtn"), Placeholders.Sprite("wolf_noAdBtn") });
            Build.Set(m, "tutorialFingerObj", Build.Hidden(Build.Img("TutorialFinger", bg, -300, -150, 120, 160).gameObject));

            // The multi-piece stage's panel: its pieces, grid lines and background by shape.
            GameObject panelObj = Build.Hidden(Build.UI("NormalBigmapManager", c, 0, 0, 1080, 1920));
            NormalBigmapManager bm = panelObj.AddComponent<NormalBigmapManager>();
            bm.myObjPos = (RectTransform)Build.UI("Panel", panelObj.transform, 0, 0, 900, 1100).transform;
            bm.myGroup = bm.myObjPos.gameObject.AddComponent<CanvasGroup>();
            bm.myBtnBgImg = Build.Img("PieceBg", bm.myObjPos, 0, 50, 420, 420);
            bm.myBtnBgObjPos = (RectTransform)Build.UI("Pieces", bm.myObjPos, 0, 50, 400, 400).transform;
            bm.myLineObjRect = (RectTransform)Build.UI("Lines", bm.myObjPos, 0, 50, 400, 400).transform;
            bm.mapName = Build.Txt("MapName", bm.myObjPos);
            bm.btnBgSprSet = Placeholders.Sprites("pieceBg", 3);
            Build.Btn("PanelBackButton", bm.myObjPos, m.BigMapPanelOff, -380, 480);
            // The piece template's Image is the Button's target graphic, so the button's press
            // tint acts on that image.
            GameObject pieceObj = Build.Prefab("NormalBigMapBtn", typeof(Image), typeof(Button), typeof(NormalBigMapBtn));
            NormalBigMapBtn piece = pieceObj.GetComponent<NormalBigMapBtn>();
            piece.myImg = pieceObj.GetComponent<Image>();
            piece.myBtn = pieceObj.GetComponent<Button>();
            piece.myBtn.targetGraphic = piece.myImg;
            piece.myObjPos = (RectTransform)pieceObj.transform;
            piece.saveImg = Build.Img("SaveMark", pieceObj.transform, 40, 40, 30, 30);
            bm.bigMapBtnObj = pieceObj;
            // Two line templates, one for each direction of the grid.
            bm.bigMapLineObj_H = Build.Prefab("BigMapLine_H", typeof(Image));
            bm.bigMapLineObj_W = Build.Prefab("BigMapLine_W", typeof(Image));
            Build.Set(m, "normalBigmapManager", bm);

            // The rate popup: hidden until ClearCount reaches 13; its text in seven languages.
            GameObject rate = Build.Hidden(Build.Img("RatePopup", c, 0, 0, 1080, 1920).gameObject);
            RatePopUP r = rate.AddComponent<RatePopUP>();
            // rateObj is the popup's own root object.
            r.rateObj = rate;
            Build.Set(r, "bgImg", rate.GetComponent<Image>());
            Build.Set(r, "myImg", Build.Img("RateBox", rate.transform, 0, 0, 800, 600));
            Build.Set(r, "myText", Build.Txt("RateText", rate.transform));
            // The texts are in the order French, Spanish, German, Russian, Korean, Japanese,
            // English. Reordering them changes which text any index picks.
            Build.Set(r, "discText", new[] { "Notez-nous !", "¡Califícanos!", "Bewerte uns!", "Оцените нас!", "평가해 주세요!", "評価してください!", "Rate us!" });
            // The rate button sits on the right and the later button on the left, both at y =
            // -200.
            Build.Set(r, "rateBtnImage", Build.Btn("RateButton", rate.transform, r.GoRateBtn, 180, -200, 300, 120).image);
            Build.Set(r, "nextTimeBtnImage", Build.Btn("LaterButton", rate.transform, r.NextTimeBtn, -180, -200, 300, 120).image);
            Build.Set(m, "ratePopupObj", rate);
            // The second argument is the parent that Build.Prefab gave the piece template, so Fill
            // also covers that holder and not only the canvas.
            Filler.Fill(canvas, pieceObj.transform.parent.gameObject);
        }
    }
}
