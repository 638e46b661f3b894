// The FinaleScene scene's builder: the finale maps' buttons and the panel of a map's pieces.
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        public static void Finale() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            FinaleListManager m = Build.UI("FinaleListManager", c, 0, 0, 1080, 1920).AddComponent<FinaleListManager>();
            Build.Set(m, "finaleTextImg", Build.Img("FinaleTitle", c, 0, 700, 700, 200));

            // One button per finale map, in DataBase.finaleBigMapData's order.
            GameObject group = Build.UI("FinaleButtons", c, 0, 0, 1080, 1920);
            Build.Set(m, "btnImageGroup", group.AddComponent<CanvasGroup>());
            string[] keys = Singleton<DataBase>.GetInstance.finaleBigMapData.mapKey;
            RectTransform[] rects = new RectTransform[keys.Length];
            FinaleStageBtn[] btns = new FinaleStageBtn[keys.Length];
            for (int i = 0; i < keys.Length; i++) {
                Button b = Build.Btn("FinaleMap" + keys[i], group.transform, null, 0, 300 - 500 * i, 800, 400);
                btns[i] = b.gameObject.AddComponent<FinaleStageBtn>();
                btns[i].btnImg = Build.Img("Picture", b.transform, 0, 30, 700, 300);
                btns[i].imageName = Build.Txt("Name", b.transform);
                btns[i].imageName.rectTransform.anchoredPosition = new Vector2(0, -160);
                b.onClick.AddListener(btns[i].OnClick);
                rects[i] = (RectTransform)b.transform;
            }
            Build.Set(m, "btnRectSet", rects);
            Build.Set(m, "finaleStageBtnSet", btns);
            Build.Btn("BookButton", c, m.CollectionSceneOpen, 400, 850);
            Build.Btn("BackButton", c, m.CharacterSelectSceneOpen, -400, 850);

            // The panel of a map's pieces, hidden until a map's button opens it.
            GameObject panelObj = Build.Hidden(Build.UI("FinaleBigmapPanel", c, 0, 0, 1080, 1920));
            FinaleBigmapManager p = panelObj.AddComponent<FinaleBigmapManager>();
            Build.Set(m, "finaleBigmapManager", p);
            p.myImg = panelObj.AddComponent<Image>();
            p.myImg.color = new Color(0, 0, 0, 0.5f);
            p.myObjPos = (RectTransform)Build.UI("Panel", panelObj.transform, 0, 140, 900, 1200).transform;
            p.myGroup = p.myObjPos.gameObject.AddComponent<CanvasGroup>();
            p.myRect = (RectTransform)Build.UI("Frame", p.myObjPos, 0, 150, 405, 405).transform;
            p.bigMapClearIllustImg = Build.Img("Illust", p.myRect, 0, 0, 400, 400);
            p.bigMapClearIllustRect = p.bigMapClearIllustImg.rectTransform;
            p.myBtnBgObjRect = (RectTransform)Build.UI("Pieces", p.myRect, 0, 0, 400, 400).transform;
            p.myLineObjRect = (RectTransform)Build.UI("Lines", p.myRect, 0, 0, 400, 400).transform;
            p.textBoxGroup = Build.UI("TextBox", p.myObjPos, 0, -300, 800, 400).AddComponent<CanvasGroup>();
            p.mapName = Build.Txt("MapName", p.textBoxGroup.transform);
            p.mapContent = Build.Txt("MapContent", p.textBoxGroup.transform);
            p.clearNumText = Build.Txt("ClearNum", p.myObjPos);
            p.illustChangeBtn = Build.Btn("IllustToggle", p.myObjPos, p.IllustVisibleSetting, 350, 450).gameObject;
            Build.Btn("PanelBack", p.myObjPos, m.BigMapPanelOff, -350, 450);

            // The piece button prefab with its clear effect, the lines and the map's reveal.
            GameObject piece = Build.Prefab("FinalePiece", typeof(Image), typeof(Button), typeof(FinaleBigmapBtn));
            FinaleBigmapBtn pb = piece.GetComponent<FinaleBigmapBtn>();
            pb.myBtn = piece.GetComponent<Button>();
            pb.myImg = piece.GetComponent<Image>();
            pb.myBtn.targetGraphic = pb.myImg;
            pb.myObjPos = (RectTransform)piece.transform;
            pb.saveImg = Build.Img("SaveMark", piece.transform);
            pb.saveObjPos = pb.saveImg.rectTransform;
            pb.emptyImgSpr = Placeholders.Sprite("emptyPiece");
            GameObject partEft = Build.Prefab("BigmapPartClearEft", typeof(Image), typeof(BigmapPartClearEft));
            partEft.GetComponent<BigmapPartClearEft>().myRect = (RectTransform)partEft.transform;
            partEft.GetComponent<BigmapPartClearEft>().myImg = partEft.GetComponent<Image>();
            pb.bigmapPartClearEft = partEft;
            p.bigMapBtnObj = piece;
            p.bigMapLineObj_H = Build.Prefab("LineH", typeof(Image));
            p.bigMapLineObj_W = Build.Prefab("LineW", typeof(Image));
            GameObject reveal = Build.Prefab("GetNewFinalemapEft", typeof(Image), typeof(GetNewFinalemapEft));
            GetNewFinalemapEft re = reveal.GetComponent<GetNewFinalemapEft>();
            re.myRect = (RectTransform)reveal.transform;
            re.myImg = reveal.GetComponent<Image>();
            re.eftObj1 = Build.Prefab("FinaleMapEft1", typeof(ParticleSystem));
            re.eftObj2 = Build.Prefab("FinaleMapEft2", typeof(ParticleSystem));
            p.getBigmapEft = reveal;

            Build.Set(m, "fadeinImg", Build.Img("Fade", c, 0, 0, 1080, 1920));
            Filler.Fill(canvas);
        }
    }
}
