// The Tutorial scene's builder: the first tutorial popup over the 5 x 5 tutorial game.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        // The tutorial picture, row by row from the bottom: b and g its colours, . a blank tile.
        static readonly string[] tutorialPicture = { "bb...", "bgg..", "b.gg.", "b.ggg", "b..gg" };
        // Each step's tiles as (column, row), the cells TutorialManager's step checks read.
        static readonly int[][] tutorialSteps = {
            new[] { 0, 0, 0, 1, 0, 2, 0, 3, 0, 4 }, new[] { 0, 0, 1, 0 }, new[] { 1, 0, 1, 1, 2, 1 }, new[] { 2, 3, 3, 3, 4, 3 },
            new int[0], new[] { 2, 1, 2, 2, 2, 3 }, new[] { 3, 4, 4, 4 }, new[] { 3, 2 },
        };
        /// <summary>
        /// Tile sizes in pixels: the game board is 5 × 150 = 750 wide and the popup board 5 × 120 =
        /// 600.
        /// </summary>
        const float TutorialTile = 150, PopupTile = 120;

        /// <summary>
        /// Builds the tutorial game and its popup and sets TutorialManager's fields directly. Each
        /// step's no-touch panel, image set and pointer share index s.
        /// </summary>
        public static void Tutorial() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            TutorialManager m = Build.UI("TutorialManager", c, 0, 0, 1080, 1920).AddComponent<TutorialManager>();
            Transform mt = m.transform;

            // The board: 25 tiles on layer 8, tileImageSet[i] at column i % 5, row i / 5 from the bottom.
            m.gameBoard = Build.Img("GameBoard", mt, 0, -100, 5 * TutorialTile, 5 * TutorialTile).gameObject;
            for (int i = 0; i < 25; i++) {
                // The offsets are centred on the board. For i = 7 (column 2, row 1) the tile sits
                // at x = 0, y = -150. At 146 pixels square, the tiles leave 4-pixel gaps.
                Image tile = Build.Img("Tile" + i, m.gameBoard.transform, (i % 5 - 2) * TutorialTile, (i / 5 - 2) * TutorialTile, TutorialTile - 4, TutorialTile - 4);
                // For i = 7, row string "bgg.." and index 2 give 'g'.
                char p = tutorialPicture[i / 5][i % 5];
                tile.color = p == 'b' ? new Color(0.55f, 0.35f, 0.2f) : p == 'g' ? new Color(0.3f, 0.6f, 0.3f) : Color.white;
                tile.gameObject.layer = 8;
                // Written by index, so tileImageSet must already hold at least 25 entries.
                m.tileImageSet[i] = tile;
            }

            // The clues around the board; each step's completion whitens its own.
            m.tutorial1Text = new[] { Clue(mt, "Col0", "5", -2, 3.2f), Clue(mt, "Row2a", "1", -3.5f, 0), Clue(mt, "Row3a", "1", -3.5f, 1), Clue(mt, "Row4a", "1", -3.5f, 2) };
            m.tutorial2Text = Clue(mt, "Row0", "2", -3, -2);
            m.tutorial3Text = Clue(mt, "Row1", "3", -3, -1);
            m.tutorial3Text2 = Clue(mt, "Col1", "2", -1, 3.2f);
            m.tutorial4Text = Clue(mt, "Row3b", "3", -2.9f, 1);
            // Column 2's "3" counts its filled tiles in rows 1 to 3.
            m.tutorial6Text = Clue(mt, "Col2", "3", 0, 3.2f);
            m.tutorial7Text = Clue(mt, "Row4b", "2", -2.9f, 2);
            m.tutorial7Text2 = Clue(mt, "Col4", "2", 2, 3.2f);
            m.tutorial8Text = Clue(mt, "Row2b", "2", -2.9f, 0);
            m.tutorial8Text2 = Clue(mt, "Col3", "3", 1, 3.2f);

            // Each step's no-touch panel covers the tiles that are not the step's, so only those take a drag.
            GameObject[] panels = new GameObject[8], sets = new GameObject[8], pointers = new GameObject[8];
            for (int s = 0; s < 8; s++) {
                panels[s] = Build.Hidden(Build.UI("NoTouchPanel" + (s + 1), m.gameBoard.transform, 0, 0, 5 * TutorialTile, 5 * TutorialTile));
                for (int i = 0; i < 25; i++) {
                    // Tile i stays open when any (column, row) pair of the step equals (i % 5, i /
                    // 5). Step 1 opens column 0, so 20 tiles are blocked. The empty fifth step
                    // blocks all 25.
                    bool open = Enumerable.Range(0, tutorialSteps[s].Length / 2).Any(k => tutorialSteps[s][2 * k] == i % 5 && tutorialSteps[s][2 * k + 1] == i / 5);
                    // Blocks are a full 150 pixels with no gap and 40% black.
                    if (!open) Build.Img("Block", panels[s].transform, (i % 5 - 2) * TutorialTile, (i / 5 - 2) * TutorialTile, TutorialTile, TutorialTile).color = new Color(0, 0, 0, 0.4f);
                }
            }
            for (int s = 0; s < 8; s++) {
                sets[s] = Build.Hidden(Build.UI("Tutorial" + (s + 1) + "ImageSet", mt, 0, 0, 1080, 1920));
                // The bubbles ignore raycasts, so a drag over them still reaches the tiles.
                Build.Img("Tutorial" + (s + 1) + "Bubble", sets[s].transform, 0, 650, 900, 260).raycastTarget = false;
                // The fifth step has no tiles, so it gets no pointer. pointers[4] stays null and
                // is not assigned.
                if (tutorialSteps[s].Length == 0) continue;
                // The pointer goes to the step's first tile, offset by (40, -40). For step 4,
                // whose first tile is (2, 3), that gives x = 40, y = -100 + 150 - 40 = 10.
                Image hand = Build.Img("Tutorial" + (s + 1) + "Pointer", sets[s].transform, (tutorialSteps[s][0] - 2) * TutorialTile + 40, -100 + (tutorialSteps[s][1] - 2) * TutorialTile - 40);
                hand.raycastTarget = false;
                pointers[s] = hand.gameObject;
            }
            // Only the fifth step's image set, the step with no tiles, carries the skip button.
            Build.Btn("SkipButton", sets[4].transform, m.Tutorial5SkipBtn, 0, 450, 300, 120);
            m.noTouchPanel1 = panels[0]; m.noTouchPanel2 = panels[1]; m.noTouchPanel3 = panels[2]; m.noTouchPanel4 = panels[3];
            m.noTouchPanel5 = panels[4]; m.noTouchPanel6 = panels[5]; m.noTouchPanel7 = panels[6]; m.noTouchPanel8 = panels[7];
            m.tutorial1ImageSet = sets[0]; m.tutorial2ImageSet = sets[1]; m.tutorial3ImageSet = sets[2]; m.tutorial4ImageSet = sets[3];
            m.tutorial5ImageSet = sets[4]; m.tutorial6ImageSet = sets[5]; m.tutorial7ImageSet = sets[6]; m.tutorial8ImageSet = sets[7];
            m.tutorial1Pointer = pointers[0]; m.tutorial2Pointer = pointers[1]; m.tutorial3Pointer = pointers[2];
            m.tutorial4Pointer = pointers[3]; m.tutorial6Pointer = pointers[5]; m.tutorial7Pointer = pointers[6];

            // The buttons the clear slides away, the step number and the clear popup.
            m.pauseBtn = Build.Img("PauseButton", mt, 440, 860).gameObject;
            m.exitBtn = Build.Btn("ExitButton", mt, m.GoMainScene, -440, 860).gameObject;
            m.prevBtn = Build.Btn("PrevStepButton", mt, m.PrevStepBtn, 440, -560, 160, 120).gameObject;
            m.btnSet = Build.UI("ButtonSet", mt, 0, -800, 1080, 200);
            Build.Img("PenButton", m.btnSet.transform, -150, 0, 200, 160);
            Build.Img("MarkButton", m.btnSet.transform, 150, 0, 200, 160);
            // One number sprite per step; step 1's shows first.
            m.numSpr = Placeholders.Sprites("tutorialNumber", 8);
            m.curNumImg = Build.Img("StepNumber", mt, 0, 860, 120, 120);
            m.curNumImg.sprite = m.numSpr[0];
            m.fadeOutImg = Build.Img("FadeOut", mt, 0, 0, 1080, 1920);
            // Fully transparent and ignoring raycasts, so it does not block input until it is
            // faded in.
            m.fadeOutImg.color = new Color(0, 0, 0, 0);
            m.fadeOutImg.raycastTarget = false;
            m.clrPupUp = Build.Hidden(Build.Img("ClearPopup", mt, 0, 0, 800, 900).gameObject);
            Build.Btn("ClearOkButton", m.clrPupUp.transform, m.GoMainScene, 0, -300, 300, 120);

            // The popup is a canvas child added after the manager, so it draws over the game.
            // fadeinImg comes later still and draws over both.
            m.firstTutorialObj = TutorialPopup(c, m);
            m.fadeinImg = Build.Img("FadeIn", c, 0, 0, 1080, 1920);
            Filler.Fill(canvas);
        }

        /// <summary>
        /// col and row are in tile units. Clue "Col0" at (-2, 3.2) lands at (-300, -100 + 480) =
        /// (-300, 380).
        /// </summary>
        static Text Clue(Transform parent, string name, string number, float col, float row) {
            Text t = Build.Txt("Clue" + name, parent, number);
            t.rectTransform.anchoredPosition = new Vector2(col * TutorialTile, -100 + row * TutorialTile);
            t.rectTransform.sizeDelta = new Vector2(70, 100);
            t.color = Color.black;
            return t;
        }

        // FirstTutorialPopup: five stages over a board of FirstTutorialTile; stage 3 shows the how-to fills.
        static GameObject TutorialPopup(Transform c, TutorialManager m) {
            FirstTutorialPopup p = Build.UI("FirstTutorialPopup", c, 0, 0, 1080, 1920).AddComponent<FirstTutorialPopup>();
            Transform pt = p.transform;
            p.tutorialManager = m;
            Image bg = Build.Img("PopupBg", pt, 0, 0, 1080, 1920);
            bg.color = new Color(0, 0, 0, 0.8f);
            // Two images fade out together: the dark backdrop and the board behind the popup
            // tiles.
            p.fadeOutImg = new[] { bg, Build.Img("PopupBoard", pt, 0, -100, 5 * PopupTile, 5 * PopupTile) };

            p.tutorialObjSet = new GameObject[5];
            p.textImgSet = new Image[5];
            for (int s = 0; s < 5; s++) {
                // Five stage roots, each with a text image at y = 650 that ignores raycasts.
                p.tutorialObjSet[s] = Build.UI("Stage" + s, pt, 0, 0, 1080, 1920);
                p.textImgSet[s] = Build.Img("StageText" + s, p.tutorialObjSet[s].transform, 0, 650, 900, 300);
                p.textImgSet[s].raycastTarget = false;
            }
            string[] fills = { "howto(line)", "howto(column)", "howto(spacing)" };
            for (int f = 0; f < fills.Length; f++) {
                // The three fill images go on stage index 3, at y = 300, 150 and 0.
                Image img = Build.Img(fills[f], p.tutorialObjSet[3].transform, 0, 300 - f * 150, 600, 100);
                img.type = Image.Type.Filled;
                // Only the column image (f = 1) fills vertically; the line and spacing images fill
                // horizontally.
                img.fillMethod = f == 1 ? Image.FillMethod.Vertical : Image.FillMethod.Horizontal;
                FillImgObj fill = img.gameObject.AddComponent<FillImgObj>();
                // The fills start after 0.3, 1.3 and 2.3 seconds. Only the spacing image (f = 2)
                // is removed afterwards.
                fill.fillDelayTime = 0.3f + f;
                fill.remove = f == 2;
                fill.removeDelayTime = 0.5f;
            }
            // The start button sits on the last stage and calls ClearStage.
            Build.Btn("StartButton", p.tutorialObjSet[4].transform, p.ClearStage, 0, -560, 400, 140);

            // The tiles on layer 8, Filled images that a mark fills in.
            p.tileSet = new FirstTutorialTile[25];
            for (int i = 0; i < 25; i++) {
                // The popup tiles are direct children of the popup, 116 pixels with the same -100
                // board offset, so they line up over PopupBoard.
                Image tile = Build.Img("PopupTile" + i, pt, (i % 5 - 2) * PopupTile, -100 + (i / 5 - 2) * PopupTile, PopupTile - 4, PopupTile - 4);
                tile.type = Image.Type.Filled;
                tile.fillMethod = Image.FillMethod.Horizontal;
                tile.color = new Color(0.3f, 0.3f, 0.35f);
                tile.gameObject.layer = 8;
                p.tileSet[i] = tile.gameObject.AddComponent<FirstTutorialTile>();
            }
            GameObject particles = Build.UI("PopupParticles", pt, 0, 0, 1080, 1920);
            // The particle holder's CanvasGroup lets the popup fade all its particles at once.
            p.fadeOutParticle = particles.AddComponent<CanvasGroup>();
            Build.UI("Sparkle", particles.transform).AddComponent<ParticleSystem>();
            Image hand = Build.Img("PopupPointer", pt, 40, -140);
            hand.raycastTarget = false;
            p.pointerObj = hand.gameObject;
            p.prevBtn = (RectTransform)Build.Btn("PrevStageButton", pt, p.PrevStage, -400, -560, 160, 120).transform;
            p.nextBtn = (RectTransform)Build.Btn("NextStageButton", pt, p.NextStage, 400, -560, 160, 120).transform;

            // Seven language sets of five sprites each, one sprite per stage's textImgSet entry.
            p.text_set_fr = Placeholders.Sprites("howtoText_fr", 5);
            p.text_set_es = Placeholders.Sprites("howtoText_es", 5);
            p.text_set_de = Placeholders.Sprites("howtoText_de", 5);
            p.text_set_ru = Placeholders.Sprites("howtoText_ru", 5);
            p.text_set_kr = Placeholders.Sprites("howtoText_kr", 5);
            p.text_set_ja = Placeholders.Sprites("howtoText_ja", 5);
            p.text_set_en = Placeholders.Sprites("howtoText_en", 5);
            return p.gameObject;
        }
    }
}
