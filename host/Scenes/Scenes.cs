// What each scene held: one builder per scene name the code loads, and the persistent managers.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        /// <summary>
        /// Clearing first means that calling this again leaves exactly these nine names. Each maps
        /// to its builder, and a name not listed here has no builder.
        /// </summary>
        public static void Register() {
            Engine.sceneBuilders.Clear();
            Engine.sceneBuilders["CharacterSelectScene"] = CharacterSelect;
            Engine.sceneBuilders["IntroScene"] = Intro;
            Engine.sceneBuilders["MainScene"] = MainScene;
            Engine.sceneBuilders["Tutorial"] = Tutorial;
            Engine.sceneBuilders["NormalListScene"] = NormalList;
            Engine.sceneBuilders["BigmapListScene"] = BigmapList;
            Engine.sceneBuilders["FinaleScene"] = Finale;
            Engine.sceneBuilders["Game"] = GameScene;
            Engine.sceneBuilders["CollectionScene"] = Collection;
        }

        // DataBase, SoundManager, GPGSMng and Purchaser on one object kept across scenes.
        public static void Persistent() {
            // DontDestroyOnLoad keeps the object and every component added below across scene
            // loads.
            GameObject go = new GameObject("Managers");
            Object.DontDestroyOnLoad(go);
            // DataBase is filled here, before any scene builder that reads the singleton, such as
            // NormalList.
            DataBase db = go.AddComponent<DataBase>();
            // Each key row becomes one NormalMapData, so the three rows give three entries.
            // NormalList reads them by level index.
            db.deerNormalMapData = MapLists.deerNormal.Select(k => new DataBase.NormalMapData { mapKey = k }).ToArray();
            db.wolfNormalMapData = MapLists.wolfNormal.Select(k => new DataBase.NormalMapData { mapKey = k }).ToArray();
            // Each of the four big groups becomes one BigMapData through BigMap.
            db.deerBigMapData = MapLists.deerBig.Select(BigMap).ToArray();
            db.wolfBigMapData = MapLists.wolfBig.Select(BigMap).ToArray();
            // The finale list becomes a single BigMapData, not an array.
            db.finaleBigMapData = BigMap(MapLists.finale);
            // Resources.Load returns null when nothing exists at the path, and the cast then
            // leaves the atlas field null.
            db.normalMapAtlas = (Texture2D)Resources.Load(MapLists.normalAtlas, typeof(Texture2D));
            db.bigMapAtlas = (Texture2D)Resources.Load(MapLists.bigAtlas, typeof(Texture2D));
            // Both the current and the previous scene start as TITLE.
            db.curScene = DataBase.SCENE.TITLE;
            db.prevScene = DataBase.SCENE.TITLE;
            go.AddComponent<SoundManager>();
            go.AddComponent<GPGSMng>();
            go.AddComponent<Purchaser>();
            Filler.Fill(go);
        }

        /// <summary>
        /// illustSpr runs parallel to mapKey, with the same length and order: the keys "3001" and
        /// "3002" give the sprites "illust_3001" and "illust_3002".
        /// </summary>
        static DataBase.BigMapData BigMap(string[] keys) {
            return new DataBase.BigMapData { mapKey = keys, illustSpr = keys.Select(k => Placeholders.Sprite("illust_" + k)).ToArray() };
        }

        public static void CharacterSelect() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            GameObject managerObj = Build.UI("SelectSceneManager", c, 0, 0, 1080, 1920);
            SelectSceneManager m = managerObj.AddComponent<SelectSceneManager>();

            // The two stage views mirror each other at x = -420 and x = 420.
            RectTransform deerView = Build.Img("DeerStageView", c, -420, 0, 540, 1360).rectTransform;
            RectTransform wolfView = Build.Img("WolfStageView", c, 420, 0, 540, 1360).rectTransform;
            m.deerStageViewPanelRect = deerView;
            m.wolfStageViewPanelRect = wolfView;
            // The select panels are children of their views, so they move with them.
            m.deerStageSelectPanelRect = Build.UI("DeerStageSelect", deerView).GetComponent<RectTransform>();
            m.wolfStageSelectPanelRect = Build.UI("WolfStageSelect", wolfView).GetComponent<RectTransform>();

            // Four eye sets, left and right for each character, three frames each.
            BlinkEye blink = Build.UI("BlinkEye", c).AddComponent<BlinkEye>();
            blink.deerBlinkEyeSet_L = Placeholders.Sprites("deerEyeL", 3);
            blink.deerBlinkEyeSet_R = Placeholders.Sprites("deerEyeR", 3);
            blink.wolfBlinkEyeSet_L = Placeholders.Sprites("wolfEyeL", 3);
            blink.wolfBlinkEyeSet_R = Placeholders.Sprites("wolfEyeR", 3);
            Build.Set(m, "blinkEyeScr", blink);

            // Build.Set stores each button's transform under the manager field named in the call,
            // while the click goes to the manager's handler.
            Build.Set(m, "selectDeerBtnRect", Build.Btn("DeerButton", c, m.SelectDeerStageEvent, -430, -322, 300, 300).transform);
            Build.Set(m, "selectWolfBtnRect", Build.Btn("WolfButton", c, m.SelectWolfStageEvent, 430, -322, 300, 300).transform);
            Build.Set(m, "tipBtnRect", Build.Btn("TipButton", c, m.SelectTipEvent, -400, 800).transform);
            Build.Set(m, "languageBtnRect", Build.Btn("LanguageButton", c, m.ShowChangeLanguagePopupEvent, -250, 800).transform);
            Build.Set(m, "howtoBtnRect", Build.Btn("HowToButton", c, m.SelectHowToEvent, -100, 800).transform);
            Build.Set(m, "achievemenetBtnRect", Build.Btn("AchievementButton", c, m.ShowAchievementsEvent, 50, 800).transform);
            Build.Set(m, "afterStoryBtnRect", Build.Btn("FinaleButton", c, m.SelectFinaleStoryEvent, 0, -700, 300, 150).transform);
            Build.Set(m, "lineRect", Build.Img("Line", c, 0, 0, 10, 1360).transform);
            // This button's RectTransform is later the spot the more-games popup flies out from.
            Button more = Build.Btn("MoreGameButton", c, m.SelectMoreGamePopupEvent, 250, 800);
            Image lightImg = Build.Img("MoreGameLight", more.transform);
            MoreGameLightEft light = lightImg.gameObject.AddComponent<MoreGameLightEft>();
            Build.Set(light, "myImgSprSet", Placeholders.Sprites("moreGameLight", 3));
            Build.Set(light, "myRect", lightImg.rectTransform);
            Build.Set(light, "myImg", lightImg);
            Build.Btn("DataResetButton", c, m.DataReset, 400, 800);
            // The doors stand open beside the views, where the scene change leaves them.
            m.deerStageSelectPanelRect.anchoredPosition = new Vector2(420, 0);
            m.wolfStageSelectPanelRect.anchoredPosition = new Vector2(-420, 0);
            Build.UI("DeerFlower", deerView, 0, 300).AddComponent<FlowerParticle>();
            Build.UI("WolfFlower", wolfView, 0, 300).AddComponent<FlowerParticle>();

            Build.Set(m, "percent", Build.Txt("Percent", c));
            Build.Set(m, "finishRect", Build.Img("ExitNotice", c, 0, 100, 600, 120).transform);
            // Find looks up the notice by name, so this must follow the notice's creation. A
            // second child named ExitNotice would make the result depend on sibling order.
            Build.Txt("ExitNoticeText", c.Find("ExitNotice"), "Press back again to quit");

            // The loading overlay starts hidden and reaches the manager as a GameObject.
            GameObject loading = Build.Hidden(Build.UI("Loading", c, 0, 0, 1080, 1920));
            LoadingObj loadingObj = loading.AddComponent<LoadingObj>();
            loadingObj.loadingAnimationSet = Placeholders.Sprites("loading", 4);
            Build.Set(m, "loadingImgSet", loading);

            Build.Set(m, "tipPanel", TipPanelObj(c));
            Build.Set(m, "moreGamePopup", MoreGamePopupObj(c, more.GetComponent<RectTransform>()));
            Build.Set(m, "languageSelectPanel", LanguagePanelObj(c));

            // The fade image is added late, so as a later sibling it draws over everything built
            // before it.
            Build.Set(m, "fadeInOutImg", Build.Img("Fade", c, 0, 0, 1080, 1920));
            // This runs before Filler.Fill, so whatever it adds to the canvas is filled too.
            CharacterSelectFinale(m, c);
            Filler.Fill(canvas);
        }

        // The tip panel: for each demo a dimmed first set and a hidden second set of images.
        static TipPanel TipPanelObj(Transform c) {
            // The tip panel starts hidden. Its buttons start the two demos or close the panel.
            Transform p = Build.Hidden(Build.UI("TipPanel", c, 0, 0, 900, 1400)).transform;
            TipPanel tip = p.gameObject.AddComponent<TipPanel>();
            tip.autofillBtn = Build.Btn("AutoFillTipButton", p, tip.StartAutoFillTip, -200, -600).gameObject;
            tip.cancelBtn = Build.Btn("CancelTipButton", p, tip.StartCancelTip, 200, -600).gameObject;
            Build.Btn("TipCloseButton", p, tip.ClosePanel, 400, 650);
            // Each demo's first set sits at y = 250 and its second at y = -150.
            Transform a1 = TipSet(tip, "autoFillFirstImgSet", p, 250), a2 = TipSet(tip, "autoFillSecondImgSet", p, -150);
            tip.autoFillImg1 = Build.Img("AutoFillImg1", a1, -50);
            tip.autoFillImg2 = Build.Img("AutoFillImg2", a1, 50);
            tip.autoFillCheckText2 = Build.Txt("AutoFillCheckText2", a1, "2");
            tip.autoFillImg3 = Build.Img("AutoFillImg3", a2, -50);
            tip.autoFillImg4 = Build.Img("AutoFillImg4", a2, 50);
            tip.autoFillCheckText = Build.Txt("AutoFillCheckText", a2, "2");
            foreach (string set in new[] { "cancelFirstImgSet", "cancelSecondImgSet" }) {
                // The cancel sets reuse the same heights as the auto-fill sets: the first at 250,
                // the second at -150.
                Transform s = TipSet(tip, set, p, set == "cancelFirstImgSet" ? 250 : -150);
                Build.Img(set + "Cell", s);
                Build.Txt(set + "Hint", s, "1 1");
            }
            tip.autoFillColor = new Color(0.3f, 0.5f, 0.9f, 1f);
            // Same colour as autoFillColor, but with alpha 0.2 instead of 1.
            tip.autoFillFadeOutColor = new Color(0.3f, 0.5f, 0.9f, 0.2f);
            return tip;
        }

        /// <summary>
        /// Builds an image, stores its GameObject in the TipPanel field named by field, and returns
        /// its transform so callers can add children to it.
        /// </summary>
        static Transform TipSet(TipPanel tip, string field, Transform p, float y) {
            Image set = Build.Img(field, p, 0, y, 600, 300);
            Build.Set(tip, field, set.gameObject);
            return set.transform;
        }

        // The more-games popup flies out of its button; the third game shows in Korean only.
        static MoreGamePopup MoreGamePopupObj(Transform c, RectTransform button) {
            Image bg = Build.Img("MoreGamePopup", c, 0, 0, 1080, 1920);
            // Build.Hidden returns the GameObject, so the component goes onto the hidden popup
            // root.
            MoreGamePopup popup = Build.Hidden(bg.gameObject).AddComponent<MoreGamePopup>();
            RectTransform box = Build.Img("MoreGameBox", bg.transform, 0, 0, 800, 600).rectTransform;
            Build.Set(popup, "fadeInOutImg", bg);
            Build.Set(popup, "firstStartTargetRect", button);
            Build.Set(popup, "moreGamePopupRect", box);
            string[] games = { "bigBlock", "survival", "crossword" };
            for (int i = 0; i < games.Length; i++) {
                // n copies the index, because a for loop's variable is shared by all the lambdas.
                // Without the copy, every button would pass the final value. Here the games pass
                // 1, 2 and 3.
                int n = i + 1;
                Build.Set(popup, games[i] + "BtnRect", Build.Btn(games[i] + "Button", box, () => popup.AdClickEvent(n), 0, -125, 200, 200).transform);
            }
            Build.Btn("MoreGameCloseButton", box, popup.PopupOff, 350, 250);
            return popup;
        }

        // Seven language buttons in the order of DataBase.LANGUAGE.
        static ChangeLanguagePanel LanguagePanelObj(Transform c) {
            Image bg = Build.Img("LanguagePanel", c, 0, 0, 1080, 1920);
            ChangeLanguagePanel panel = Build.Hidden(bg.gameObject).AddComponent<ChangeLanguagePanel>();
            RectTransform popup = Build.Img("LanguagePopup", bg.transform, 0, 0, 900, 1200).rectTransform;
            Image[] buttons = new Image[7];
            for (int i = 0; i < buttons.Length; i++) {
                // n copies the loop index for the same reason, so each button passes its own
                // index, 0 to 6.
                int n = i;
                // The enum value turns into its name in the button's name. The buttons stack
                // downward from y = 450 in steps of 150, to -450 for i = 6.
                buttons[i] = Build.Btn((DataBase.LANGUAGE)i + "Button", popup, () => panel.LanguageChange(n), 0, 450 - i * 150, 600, 120).GetComponent<Image>();
            }
            Build.Btn("LanguageCloseButton", popup, panel.ExitPopup, 400, 550);
            Build.Set(panel, "popupRect", popup);
            Build.Set(panel, "bgImg", bg);
            // btnImgSet[i] is the button for language index i.
            Build.Set(panel, "btnImgSet", buttons);
            return panel;
        }
    }
}
