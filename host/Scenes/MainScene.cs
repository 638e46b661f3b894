// The MainScene scene's builder: the character's look, the level bar with the illustration views,
// the level and chapter buttons with their clear counts, the gift panel and the remove-ads button.
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        /// <summary>
        /// Index 0 is the deer and 1 the wolf throughout. The names prefix object names and,
        /// lowercased, sprite keys.
        /// </summary>
        static readonly string[] mainChars = { "Deer", "Wolf" };
        /// <summary>
        /// These are the button names for the three normal levels, in the order of the values
        /// passed to LoadNormalScene.
        /// </summary>
        static readonly string[] mainLevels = { "Easy", "Normal", "Hard" };

        /// <summary>
        /// Builds the main scene, filling the ChangedImgSet, AnimationObject and LevelBarSetting
        /// holders as their objects are made. The level bar and animation holders are handed to
        /// MainSceneManager only at the end, after all their fields are set.
        /// </summary>
        public static void MainScene() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            MainSceneManager m = Build.UI("MainSceneManager", c).AddComponent<MainSceneManager>();

            MainSceneManager.ChangedImgSet imgs = new MainSceneManager.ChangedImgSet();
            imgs.bgForest = Build.Img("BgForest", c, 0, 0, 1080, 1920);
            imgs.line = Build.Img("Line", c, 0, 300, 1080, 20);
            imgs.lineShadow = Build.Img("LineShadow", c, 0, 290, 1080, 20);
            Build.Set(m, "changedImgSet", imgs);

            // Decorations at the top; each carries a looping DOTweenAnimation in the scene.
            GameObject deerDeco = Build.UI("DeerDeco", c, 0, 800, 1080, 300);
            GameObject wolfDeco = Build.UI("WolfDeco", c, 0, 800, 1080, 300);
            MainSceneManager.AnimationObject anim = new MainSceneManager.AnimationObject();
            // The three leaves are 400 apart and the two flags 600 apart, all centred on their
            // row.
            anim.deerDecoLeaf1 = Deco("DeerLeaf1", deerDeco, -400);
            anim.deerDecoLeaf2 = Deco("DeerLeaf2", deerDeco, 0);
            anim.deerDecoLeaf3 = Deco("DeerLeaf3", deerDeco, 400);
            anim.wolfDecoFlag1 = Deco("WolfFlag1", wolfDeco, -300);
            anim.wolfDecoFlag2 = Deco("WolfFlag2", wolfDeco, 300);

            // The panel the exit animation slides down: level bar, views, level and chapter buttons.
            RectTransform panel = (RectTransform)Build.UI("SelectStagePanel", c, 0, -200, 1080, 1300).transform;
            anim.selectStagePanel = panel;
            imgs.levelBarBg = Build.Img("LevelBarBg", panel, 100, 560, 700, 60);
            imgs.levelBar = Build.Img("LevelBar", panel, 100, 560, 700, 60);
            // The Filled type lets the bar show progress through fillAmount. It draws over the
            // background made just before at the same spot.
            imgs.levelBar.type = Image.Type.Filled;

            MainSceneManager.LevelBarSetting bar = new MainSceneManager.LevelBarSetting();
            Build.Set(bar, "bigMapLevelImg", Build.Img("LevelImg", panel, -380, 560, 120, 120));
            // There are six level sprites, matching the six illustrations per character built
            // below.
            Build.Set(bar, "bigMapLevelSprSet", Placeholders.Sprites("level", 6));
            Build.Set(bar, "bigMapLevelBarImg", imgs.levelBar);
            Build.Set(bar, "lockButtonImgSet", Placeholders.Sprites("illustLock", 2));
            Build.Set(bar, "unLockButtonImgSet", Placeholders.Sprites("illustUnlock", 2));

            // Per character: a paged view of six illustrations (one per level) and its six buttons.
            HorizontalScrollSnap[] snaps = new HorizontalScrollSnap[2];
            MainSceneManager.ChangedObjSetting[] looks = new MainSceneManager.ChangedObjSetting[2];
            for (int ch = 0; ch < 2; ch++) {
                string name = mainChars[ch];
                GameObject view = Build.UI(name + "IllustView", panel, 0, 250, 800, 500);
                snaps[ch] = view.AddComponent<HorizontalScrollSnap>();
                // Content holds the pages side by side. Each page is 800 wide, the view's width,
                // at x 0, 800, 1600 and so on up to 4000.
                GameObject content = Build.UI("Content", view.transform, 0, 0, 800, 500);
                Build.Set(snaps[ch], "content", content.transform);
                Sprite[] illusts = Placeholders.Sprites(name + "Illust", 6);
                GameObject btns = Build.UI(name + "IllustButtons", panel, 0, -20, 800, 80);
                Image[] btnImgs = new Image[6];
                for (int i = 0; i < 6; i++) {
                    Build.Img(name + "Illust" + i, content.transform, i * 800, 0, 800, 500).sprite = illusts[i];
                    // page and snap are copied on each pass so each button's lambda keeps its own
                    // values. A for loop's variables are shared across passes, so the lambdas
                    // would otherwise see i and ch as they end: 6 and 2.
                    int page = i;
                    HorizontalScrollSnap snap = snaps[ch];
                    // The buttons are 120 apart, at x -300, -180, -60, 60, 180 and 300, symmetric
                    // about the centre.
                    btnImgs[i] = Build.Btn(name + "IllustButton" + i, btns.transform, () => snap.ChangeTargetPosition(page), -300 + i * 120, 0, 80, 80).image;
                }
                // ch picks the field names, so the deer's arrays go to the deer fields and the
                // wolf's to the wolf fields.
                Build.Set(bar, ch == 0 ? "deerScrollBtnImgSet" : "wolfScrollBtnImgSet", btnImgs);
                Build.Set(bar, ch == 0 ? "getDeerIllustImageSet" : "getWolfIllustImageSet", illusts);

                // The prefix gives sprite keys such as deer_bgForest and wolf_line.
                string s = name.ToLower() + "_";
                looks[ch] = new MainSceneManager.ChangedObjSetting {
                    upDecoImg = ch == 0 ? deerDeco : wolfDeco, illustScrollView = view, illustSelectBtn = btns,
                    bgForestSpr = Placeholders.Sprite(s + "bgForest"), lineSpr = Placeholders.Sprite(s + "line"),
                    lineShadowColor = ch == 0 ? new Color(0.35f, 0.55f, 0.3f, 0.6f) : new Color(0.3f, 0.35f, 0.6f, 0.6f),
                    backBtnSpr = Placeholders.Sprite(s + "backBtn"), collectionBookBtnSpr = Placeholders.Sprite(s + "bookBtn"),
                    buyNoAdBtnSpr = Placeholders.Sprite(s + "noAdBtn"), levelBarBgSpr = Placeholders.Sprite(s + "levelBarBg"),
                    levelBarSpr = Placeholders.Sprite(s + "levelBar"),
                };
            }
            Build.Set(bar, "myHorizontalScrollSnap", snaps);
            Build.Set(m, "characterChangedObjectSet", looks);

            // Normal levels (LoadNormalScene with the LEVEL value) and big-map chapters (LoadBigMapScene 0-3).
            Text[] normalTexts = new Text[3];
            RectTransform[] newPuzzle = new RectTransform[3];
            for (int i = 0; i < 3; i++) {
                int level = i;
                // The buttons sit at x -350, 0 and 350. level is copied per pass for the lambda,
                // as in the illustration loop.
                Button b = Build.Btn(mainLevels[i] + "Button", panel, () => m.LoadNormalScene(level), -350 + i * 350, -200, 300, 200);
                normalTexts[i] = Build.Txt(mainLevels[i] + "Clear", b.transform);
                // Only the first two level buttons get a new-puzzle badge, so newPuzzle[2] stays
                // null.
                if (i < 2) newPuzzle[i] = (RectTransform)Build.Hidden(Build.Img(mainLevels[i] + "NewPuzzle", b.transform, 120, 80, 80, 60).gameObject).transform;
            }
            Text[] bigTexts = new Text[4];
            for (int i = 0; i < 4; i++) {
                int chapter = i;
                // Chapters are named from 1 but pass 0 to 3. Their x values, -405, -135, 135 and
                // 405, are 270 apart and centred.
                Button b = Build.Btn("Chapter" + (i + 1) + "Button", panel, () => m.LoadBigMapScene(chapter), -405 + i * 270, -450, 240, 200);
                bigTexts[i] = Build.Txt("Chapter" + (i + 1) + "Clear", b.transform);
            }
            Build.Set(m, "normalClearNum", normalTexts);
            Build.Set(m, "bigmapClearNum", bigTexts);
            // Index 0 and 1 follow mainLevels, so the Easy badge becomes the 10x10 one and the
            // Normal badge the 15x15 one.
            Build.Set(m, "normal10x10NewPuzzleEft", newPuzzle[0]);
            Build.Set(m, "normal15x15NewPuzzleEft", newPuzzle[1]);

            // Back, book and remove-ads buttons; the remove-ads one pulses with a DOTweenAnimation.
            imgs.backBtn = Build.Btn("BackButton", c, m.LoadCharacterSelectSceneEvent, -440, 860, 120, 120).image;
            imgs.collectionBookBtn = Build.Btn("BookButton", c, m.LoadCollectionSceneEvent, 440, 860, 120, 120).image;
            // The button is made with no handler. The BuyNoAdsItem component added to it supplies
            // the click listener.
            Button noAds = Build.Btn("NoAdsButton", c, null, 300, 860, 120, 120);
            BuyNoAdsItem buy = noAds.gameObject.AddComponent<BuyNoAdsItem>();
            noAds.onClick.AddListener(buy.BuyNoAdsItemBtn);
            noAds.gameObject.AddComponent<DOTweenAnimation>();
            imgs.buyNoAdBtn = noAds.image;
            anim.noAdBtn = noAds.image.rectTransform;
            // The level bar gets the back button's RectTransform, the same object stored in imgs.
            Build.Set(bar, "backBtnRect", imgs.backBtn.rectTransform);

            // The finger starts hidden, 50 below the first level button and at its x of -350.
            anim.tutorialFingerObj = Build.Hidden(Build.Img("TutorialFinger", panel, -350, -250, 120, 160).gameObject);

            // The gift panel for a newly reached level, hidden until LevelBarSetting shows it.
            GameObject gift = Build.Hidden(Build.Img("GetNewIllustPanel", c, 0, 0, 1080, 1920).gameObject);
            GetNewIllustPanel p = gift.AddComponent<GetNewIllustPanel>();
            p.myRect = (RectTransform)gift.transform;
            p.myImg = gift.GetComponent<Image>();
            p.myCanvasGroup = gift.AddComponent<CanvasGroup>();
            p.giftBoxImg = Build.Img("GiftBox", gift.transform, 0, -100, 300, 300);
            p.giftBoxRect = p.giftBoxImg.rectTransform;
            p.giftBoxAnimationSprSet = Placeholders.Sprites("giftBox", 4);
            p.newObjImg = Build.Img("NewIllust", gift.transform, 0, -100, 600, 400);
            p.newObjRect = p.newObjImg.rectTransform;
            p.getNewItemParticle = Build.UI("GetNewItemParticle", gift.transform).AddComponent<ParticleSystem>().transform;
            // The gift panel goes into bar before bar itself is handed to m on the next line.
            Build.Set(bar, "getNewIllustPanel", p);
            Build.Set(m, "levelBarSetting", bar);

            // The fade image is created after the other canvas children, so it draws above them.
            // It starts hidden.
            anim.fadeInOutImg = Build.Hidden(Build.Img("Fade", c, 0, 0, 1080, 1920).gameObject).GetComponent<Image>();
            Build.Set(m, "sceneChangeAnimation", anim);
            Filler.Fill(canvas);
        }

        /// <summary>
        /// Makes a 200-square decoration at x on its row's centre line and attaches a
        /// DOTweenAnimation with no settings made here.
        /// </summary>
        static RectTransform Deco(string name, GameObject parent, float x) {
            Image img = Build.Img(name, parent.transform, x, 0, 200, 200);
            img.gameObject.AddComponent<DOTweenAnimation>();
            return img.rectTransform;
        }
    }
}
