// The Game scene's screen controls: GameUImanager with the fill and X buttons' looks, the option
// button and panel, the option tutorial of the first game (PlayerPrefs "OptionTutorial") with its
// eight pages and the cancel tutorial prefab, and the pad's zoom and move hint.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        static readonly Type[] optionPages = { typeof(AutoCheckTutorial), typeof(AutoFillTutorial), typeof(BgmTutorial),
            typeof(ControlPadTutorial), typeof(LifeTutorial), typeof(GlassTutorial), typeof(SoundTutorial), typeof(DrawColorTutorial) };
        static readonly string[] hintImages = { "handImg", "zoomOutImg1", "zoomOutImg2", "zoomInImg1", "zoomInImg2", "movePointerImg", "zoomText", "moveText" };

        static void GameSceneUI(GameManager gm, LineSetting ls, Transform c) {
            GameUImanager ui = Build.UI("GameUImanager", c).AddComponent<GameUImanager>();
            ui.gameManager = gm;
            gm.successPanel.gameUIManager = ui;
            // The fill and X buttons are the controls' PadTouch buttons.
            foreach (PadTouch t in c.GetComponentsInChildren<PadTouch>(true)) {
                t.gameUIManager = ui;
                if (!t.isPenController && t.tileFillMode) ui.fillBtnImg = t.GetComponent<Image>();
                else if (!t.isPenController) ui.xBtnImg = t.GetComponent<Image>();
            }

            // The screen's controls sit under the success and fail panels.
            Transform s = Build.UI("GameUI", c, 0, 0, 1080, 1920).transform;
            s.SetSiblingIndex(gm.successPanel.transform.GetSiblingIndex());

            // The option button and the options bar, which OptionOnOffAni scales in and out with
            // its back and reset buttons; its pad controller opens with it in pad mode.
            Build.Btn("OptionButton", s, ui.OptionOnOff, -310, 860, 120, 120);
            RectTransform bar = Build.Img("OptionPanel", s, 0, 700, 1000, 140).rectTransform;
            bar.localScale = Vector3.zero;
            OptionOnOffAni opt = bar.gameObject.AddComponent<OptionOnOffAni>();
            opt.myRectTransform = bar;
            ui.optionPanel = opt;
            ui.bgmBtnImg = Build.Btn("BgmButton", bar, ui.BgmOnOff, -390, 0).image;
            ui.eftBtnImg = Build.Btn("EftButton", bar, ui.EftOnOff, -260, 0).image;
            ui.autoCheckBtnImg = Build.Btn("AutoCheckButton", bar, ui.AutoCheckOnOff, -130, 0).image;
            ui.autoFillBtnImg = Build.Btn("AutoFillButton", bar, ui.AutoFillOnOff, 0, 0).image;
            ui.controlModeBtnImgSet = new Image[Enum.GetValues(typeof(GameManager.CONTROLLERTYPE)).Length];
            for (int i = 0; i < ui.controlModeBtnImgSet.Length; i++) {
                int mode = i;
                ui.controlModeBtnImgSet[i] = Build.Btn("ControlMode_" + (GameManager.CONTROLLERTYPE)i, bar, () => ui.ControlModeSelect(mode), 130 + 130 * i, 0).image;
            }
            opt.padUIPositionChangeController = Build.Img("PadUIPositionChangeController", bar, 0, -150, 600, 120).rectTransform;
            opt.backBtn = Build.Btn("OptionBackButton", s, gm.BackButtonEvent, -440, 560).image.rectTransform;
            opt.resetBtn = Build.Btn("ResetButton", s, ui.ResetBoard, 440, 560).image.rectTransform;
            opt.backBtn.localScale = opt.resetBtn.localScale = Vector3.zero;

            // The pad's zoom and move hint over the board; it does not take touches.
            GameObject hint = Build.Hidden(Build.UI("TutorialObj", s, 0, 0, 400, 400));
            TutorialObj to = hint.AddComponent<TutorialObj>();
            to.gamePanel = ls.gamePanel;
            to.gameBoard = ls.gameBoard;
            to.gameManager = gm;
            to.objSet = (RectTransform)Build.UI("ObjSet", hint.transform).transform;
            foreach (string f in hintImages) {
                Image img = Build.Img(f, to.objSet);
                img.raycastTarget = false;
                Build.Set(to, f, img);
            }
            ui.tutorialObj = hint;

            // The option tutorial: a screen over the game with the options bar, the page's name
            // sliding in from a screen edge, its pages and the previous and next buttons.
            GameObject tut = Build.Hidden(Build.UI("OptionTutorial", c, 0, 0, 1080, 1920));
            OptionTutorialManager otm = tut.AddComponent<OptionTutorialManager>();
            otm.myBgImg = Build.Img("OptionTutorialBg", tut.transform, 0, 0, 1080, 1920);
            otm.optionBtnImg = Build.Img("OptionTutorialButton", tut.transform, -310, 860, 120, 120);
            otm.optionBarRect = Build.Img("OptionTutorialBar", tut.transform, 0, 700, 1000, 140).rectTransform;
            otm.tutorialNameImg = Build.Img("TutorialName", Build.UI("LeftEdge", tut.transform, -540, 960).transform, -230, -60, 300, 80);
            otm.tutorialNameImgRight = Build.Img("TutorialNameRight", Build.UI("RightEdge", tut.transform, 540, 960).transform, 230, -60, 300, 80);
            otm.tutorialNameRect = otm.tutorialNameImg.rectTransform;
            otm.tutorialNameRectRight = otm.tutorialNameImgRight.rectTransform;
            otm.tutorialNameSprSet = Placeholders.Sprites("tutorialName", optionPages.Length);
            otm.tutorialObjSet = new GameObject[optionPages.Length];
            for (int i = 0; i < optionPages.Length; i++) {
                otm.tutorialObjSet[i] = Build.Hidden(Build.UI(optionPages[i].Name, tut.transform, 0, 0, 800, 800));
                otm.tutorialObjSet[i].AddComponent(optionPages[i]);
            }
            ControlPadTutorial pad = otm.tutorialObjSet[3].GetComponent<ControlPadTutorial>();
            pad.fingerImg = Build.Img("Finger", pad.transform);
            pad.fingerRect = pad.fingerImg.rectTransform;
            pad.mapMoveSprSet = Placeholders.Sprites("mapMove", 4);
            pad.mapCheckSprSet = Placeholders.Sprites("mapCheck", 5);
            LifeTutorial life = otm.tutorialObjSet[4].GetComponent<LifeTutorial>();
            life.myFingerRect = (life.myFingerImg = Build.Img("Finger", life.transform)).rectTransform;
            life.myHeartRect = (life.myheartImg = Build.Img("Heart", life.transform, 94.5f, -34.5f)).rectTransform;
            life.myNumRect = (life.myNumImg = Build.Img("Number", life.transform)).rectTransform;
            GlassTutorial glass = otm.tutorialObjSet[5].GetComponent<GlassTutorial>();
            glass.fillAnimationSprSet = Placeholders.Sprites("glassFill", 3);
            glass.moveAnimationSprSet = Placeholders.Sprites("glassMove", 3);
            otm.prevBtnRect = Build.Btn("TutorialPrevButton", tut.transform, () => otm.TutorialPageMove(false), -300, -800, 160, 120).image.rectTransform;
            otm.nextBtnRect = Build.Btn("TutorialNextButton", tut.transform, () => otm.TutorialPageMove(true), 300, -800, 160, 120).image.rectTransform;
            ui.optionTutorialObj = tut;

            // The cancel tutorial prefab, closed by its button (or the back key).
            GameObject cancel = Build.UI("CancelTutorial", Build.Hidden(Build.UI("UIPrefabs", c)).transform);
            CancelTutorialObj ct = cancel.AddComponent<CancelTutorialObj>();
            ct.BgImg = Build.Img("CancelTutorialBg", cancel.transform, 0, 0, 1080, 1920).gameObject;
            Build.Btn("CancelTutorialClose", ct.BgImg.transform, null, 0, -700, 200, 120).onClick.AddPersistentListener(ct, "ExitPanel");
            otm.cancelTutorialObj = cancel;
        }
    }
}
