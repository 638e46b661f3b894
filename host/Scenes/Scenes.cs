// What each scene held: one builder per scene name the code loads, and the persistent managers.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        public static void Register() {
            Engine.sceneBuilders.Clear();
            Engine.sceneBuilders["CharacterSelectScene"] = CharacterSelect;
        }

        // The map lists DataBase held in the first scene; the keys are those of imgInfo.xml.
        public static readonly string[][] deerNormal = MapLists.deerNormal, wolfNormal = MapLists.wolfNormal;
        public static readonly string[][] deerBig = MapLists.deerBig, wolfBig = MapLists.wolfBig;
        public static readonly string[] finale = MapLists.finale;

        // DataBase, SoundManager, GPGSMng and Purchaser on one object kept across scenes.
        public static void Persistent() {
            GameObject go = new GameObject("Managers");
            Object.DontDestroyOnLoad(go);
            DataBase db = go.AddComponent<DataBase>();
            db.deerNormalMapData = deerNormal.Select(k => new DataBase.NormalMapData { mapKey = k }).ToArray();
            db.wolfNormalMapData = wolfNormal.Select(k => new DataBase.NormalMapData { mapKey = k }).ToArray();
            db.deerBigMapData = deerBig.Select(BigMap).ToArray();
            db.wolfBigMapData = wolfBig.Select(BigMap).ToArray();
            db.finaleBigMapData = BigMap(finale);
            db.normalMapAtlas = (Texture2D)Resources.Load(MapLists.normalAtlas, typeof(Texture2D));
            db.bigMapAtlas = (Texture2D)Resources.Load(MapLists.bigAtlas, typeof(Texture2D));
            db.curScene = DataBase.SCENE.TITLE;
            db.prevScene = DataBase.SCENE.TITLE;
            go.AddComponent<SoundManager>();
            go.AddComponent<GPGSMng>();
            go.AddComponent<Purchaser>();
            Filler.Fill(go);
        }

        static DataBase.BigMapData BigMap(string[] keys) {
            return new DataBase.BigMapData { mapKey = keys, illustSpr = keys.Select(k => Placeholders.Sprite("illust_" + k)).ToArray() };
        }

        public static void CharacterSelect() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            GameObject managerObj = Build.UI("SelectSceneManager", c, 0, 0, 1080, 1920);
            SelectSceneManager m = managerObj.AddComponent<SelectSceneManager>();

            RectTransform deerView = Build.Img("DeerStageView", c, -420, 0, 540, 1360).rectTransform;
            RectTransform wolfView = Build.Img("WolfStageView", c, 420, 0, 540, 1360).rectTransform;
            m.deerStageViewPanelRect = deerView;
            m.wolfStageViewPanelRect = wolfView;
            m.deerStageSelectPanelRect = Build.UI("DeerStageSelect", deerView).GetComponent<RectTransform>();
            m.wolfStageSelectPanelRect = Build.UI("WolfStageSelect", wolfView).GetComponent<RectTransform>();

            BlinkEye blink = Build.UI("BlinkEye", c).AddComponent<BlinkEye>();
            blink.deerBlinkEyeSet_L = Placeholders.Sprites("deerEyeL", 3);
            blink.deerBlinkEyeSet_R = Placeholders.Sprites("deerEyeR", 3);
            blink.wolfBlinkEyeSet_L = Placeholders.Sprites("wolfEyeL", 3);
            blink.wolfBlinkEyeSet_R = Placeholders.Sprites("wolfEyeR", 3);
            Build.Set(m, "blinkEyeScr", blink);

            Build.Set(m, "selectDeerBtnRect", Build.Btn("DeerButton", c, m.SelectDeerStageEvent, -430, -322, 300, 300).transform);
            Build.Set(m, "selectWolfBtnRect", Build.Btn("WolfButton", c, m.SelectWolfStageEvent, 430, -322, 300, 300).transform);
            Build.Set(m, "tipBtnRect", Build.Btn("TipButton", c, m.SelectTipEvent, -400, 800).transform);
            Build.Set(m, "languageBtnRect", Build.Btn("LanguageButton", c, m.ShowChangeLanguagePopupEvent, -250, 800).transform);
            Build.Set(m, "howtoBtnRect", Build.Btn("HowToButton", c, m.SelectHowToEvent, -100, 800).transform);
            Build.Set(m, "achievemenetBtnRect", Build.Btn("AchievementButton", c, m.ShowAchievementsEvent, 50, 800).transform);
            Build.Set(m, "afterStoryBtnRect", Build.Btn("FinaleButton", c, m.SelectFinaleStoryEvent, 0, -700, 300, 150).transform);
            Build.Set(m, "lineRect", Build.Img("Line", c, 0, 0, 10, 1360).transform);
            Button more = Build.Btn("MoreGameButton", c, m.SelectMoreGamePopupEvent, 250, 800);
            MoreGameLightEft light = Build.UI("MoreGameLight", more.transform).AddComponent<MoreGameLightEft>();
            Build.Set(light, "myImgSprSet", Placeholders.Sprites("moreGameLight", 3));
            Build.Btn("DataResetButton", c, m.DataReset, 400, 800);

            Build.Set(m, "percent", Build.Txt("Percent", c));
            Build.Set(m, "finishRect", Build.Img("ExitNotice", c, 0, -260, 600, 120).transform);
            Build.Txt("ExitNoticeText", c.Find("ExitNotice"), "Press back again to quit");

            GameObject loading = Build.Hidden(Build.UI("Loading", c, 0, 0, 1080, 1920));
            LoadingObj loadingObj = loading.AddComponent<LoadingObj>();
            loadingObj.loadingAnimationSet = Placeholders.Sprites("loading", 4);
            Build.Set(m, "loadingImgSet", loading);

            Build.Set(m, "tipPanel", Build.Hidden(Build.UI("TipPanel", c, 0, 0, 900, 1400)).AddComponent<TipPanel>());
            Build.Set(m, "moreGamePopup", Build.Hidden(Build.UI("MoreGamePopup", c, 0, 0, 900, 1200)).AddComponent<MoreGamePopup>());
            Build.Set(m, "languageSelectPanel", Build.Hidden(Build.UI("LanguagePanel", c, 0, 0, 900, 1200)).AddComponent<ChangeLanguagePanel>());

            foreach (string hidden in new[] { "finaleUnlockEventObj", "endingImgObj", "endingExitBtnObj", "endingDoorObj" }) {
                Build.Set(m, hidden, Build.Hidden(Build.UI(hidden, c)));
            }
            Build.Set(m, "endingLineEftRect", Build.Hidden(Build.Img("EndingLine", c).gameObject).transform);
            Build.Set(m, "fadeInOutImg", Build.Img("Fade", c, 0, 0, 1080, 1920));
            Filler.Fill(canvas);
        }
    }
}
