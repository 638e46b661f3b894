/*
 * Runs the stage-list screen for one character and difficulty. Start picks that level's button
 * sets, works out where the player came from, and does one of three things: a slide-in fade from
 * Main, a delayed clear animation after a stage, or reopening the big-map panel after a big-map
 * piece. It also preloads the Game scene with activation held back, so GameSceneOpen only has to
 * release it. The current page comes from the scroll view's StageOnOff callback, or lazily from
 * PlayerPrefs. Shared state on DataBase carries the chosen stage set between this scene and Game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class NormalListManager : MonoBehaviour
{
    [SerializeField]
    NormalBigmapManager normalBigmapManager;
    [SerializeField]
    GameObject[] stageScrollViewSet;
    [SerializeField]
    GameObject[] stageScrollBtnSet;
    [SerializeField]
    NormalStageButtonSetting[] easyStageButtonSetting;
    [SerializeField]
    NormalStageButtonSetting[] normalStageButtonSetting;
    [SerializeField]
    NormalStageButtonSetting[] hardStageButtonSetting;
    [SerializeField]
    Text clearNumberText;
    [SerializeField]
    Sprite[] curLevelDiscSprSet;
    [SerializeField]
    Image curLevelDiscImg;
    [SerializeField]
    Image fadeinImg;
    [SerializeField]
    Image backBtnImg;
    [SerializeField]
    Image noAdsBtnImg;
    [SerializeField]
    Sprite[] backBtnSprSet;
    [SerializeField]
    Sprite[] noAdsBtnSprSet;
    [SerializeField]
    GameObject ratePopupObj;

    public GameObject clearEftObj;

    /// <summary>
    /// Points at the easy, normal or hard array chosen in GetCurrentStageButtonSet, with one entry
    /// per scroll page. It stays null for any other level, and every page lookup below indexes it.
    /// </summary>
    NormalStageButtonSetting[] curStageButtonSetting;
    [SerializeField]
    Transform bgEftRect;
    [SerializeField]
    RectTransform bgImgRect;
    [SerializeField]
    RectTransform bgRect;
    [SerializeField]
    RectTransform backBtn;
    [SerializeField]
    RectTransform noAdBtn;
    [SerializeField]
    GameObject tutorialFingerObj;

    /// <summary>
    /// Page index of the current scroll view. -1 means not yet known, so GetCurrentScrollNumber
    /// loads the saved page on first use.
    /// </summary>
    int curScrollNum = -1;              //1스크롤뷰인 듯

    /// <summary>
    /// Set once the fade-out begins; after that StartFadeInOut ignores every further call, so the
    /// exit animation and its scene load run only once.
    /// </summary>
    bool endScene = false;              //끝났나?
    /// <summary>
    /// Game scene loading in the background; it stays inactive until GameSceneOpen sets
    /// allowSceneActivation.
    /// </summary>
    AsyncOperation gameSceneAsyncFunc;

    private void Start()
    {
        // Must run first, since ClearNumberSetting and both coroutines index
        // curStageButtonSetting.
        GetCurrentStageButtonSet();
        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Game);
        DataBase.GetInstance.prevScene = DataBase.GetInstance.curScene;
        DataBase.GetInstance.curScene = DataBase.SCENE.NormalList;

        DataBase.GetInstance.backButtonClickDelegate = ReturnMainScene;

        if (DataBase.GetInstance.prevScene == DataBase.SCENE.Main)
        {
            // Arriving from Main starts a fresh selection, so GameSceneOpen will capture a new
            // page and stage set.
            DataBase.GetInstance.curNormalPageNum = -1;
            StartFadeInOut(true);
        }
        else if (DataBase.GetInstance.prevScene == DataBase.SCENE.Game)
        {
            // A nonzero zone means the last stage played was part of a big map, so the big-map
            // panel may need to reopen; StageBtn.OnClick sets 0 for normal stages.
            if (DataBase.GetInstance.bigMapZoneNum != 0)
            {
                StartCoroutine(StartBigMapPanelSettingRoutine());
            }
            else
            {
                StartCoroutine(StartStageClearEventRoutine());
            }
        }

        // Drag threshold of half a centimetre in pixels: dpi / 2.54 gives pixels per cm, so at 320
        // dpi this is 0.5 * 320 / 2.54 ≈ 63, truncated to 62.
        EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);

        // Writing 3 makes the tutorial finger appear at most once per install, and only when that
        // first visit is on Easy.
        if (PlayerPrefs.GetInt("FirstStart") < 3)
        {
            PlayerPrefs.SetInt("FirstStart", 3);

            if (DataBase.GetInstance.playLevel == DataBase.LEVEL.Easy)
            {
                tutorialFingerObj.SetActive(true);
            }
        }

        if (PlayerPrefs.GetInt("ClearCount") >= DataBase.firstRatePopupOnNum)
        {
            if (PlayerPrefs.GetInt("RatePopupOn") == 0)
            {
                ratePopupObj.SetActive(true);
            }
        }

        StageSetting();
        ClearNumberSetting();

        gameSceneAsyncFunc = SceneManager.LoadSceneAsync("Game");
        gameSceneAsyncFunc.allowSceneActivation = false;
    }

    /// <summary>
    /// Hides the current page's buttons, then waits a frame so the button settings' Start has
    /// assigned curStageDataSet, which ClearNumberCheck reads. If the set is fully cleared and
    /// something was just cleared, it shows the page again and plays the clear event; otherwise it
    /// leaves the big-map panel open.
    /// </summary>
    IEnumerator StartBigMapPanelSettingRoutine()
    {
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.alpha = 0;

        yield return new WaitForEndOfFrame();

        if (curStageButtonSetting[GetCurrentScrollNumber()].ClearNumberCheck())
        {
            curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
            curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.alpha = 1;
            normalBigmapManager.gameObject.SetActive(false);

            StageClearEventStart();
        }
        else
        {
            normalBigmapManager.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The one-frame wait lets each NormalStageButtonSetting run Start and bind its buttons before
    /// their clear animation is triggered.
    /// </summary>
    IEnumerator StartStageClearEventRoutine()
    {
        yield return new WaitForEndOfFrame();
        StageClearEventStart();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DataBase.GetInstance.BackButtonClickEvent();
        }
    }

    void GetCurrentStageButtonSet()
    {
        curStageButtonSetting = null;

        switch (DataBase.GetInstance.playLevel)
        {
            case DataBase.LEVEL.Easy:
                curStageButtonSetting = easyStageButtonSetting;
                break;
            case DataBase.LEVEL.Normal:
                curStageButtonSetting = normalStageButtonSetting;
                break;
            case DataBase.LEVEL.Hard:
                curStageButtonSetting = hardStageButtonSetting;
                break;
        }
    }

    /// <summary>
    /// Only the scroll view and button row whose index equals the level enum value are active, and
    /// only that view reports page changes to StageOnOff. The arrays must therefore be ordered by
    /// LEVEL; the back and no-ads sprites are likewise indexed by CHARACTER.
    /// </summary>
    void StageSetting()
    {
        for(int i = 0; i < stageScrollViewSet.Length; i++)
        {
            stageScrollViewSet[i].SetActive(((int)DataBase.GetInstance.playLevel == i));
            stageScrollBtnSet[i].SetActive(((int)DataBase.GetInstance.playLevel == i));

            if ((int)DataBase.GetInstance.playLevel == i)
            {
                stageScrollViewSet[i].GetComponent<HorizontalScrollSnap>().changePosDelegate = StageOnOff;
            }
        }
        curLevelDiscImg.sprite = curLevelDiscSprSet[(int)DataBase.GetInstance.playLevel];                  //현재 레벨마크
        backBtnImg.sprite = backBtnSprSet[(int)DataBase.GetInstance.playChar];                             //뒤로가기 버튼
        noAdsBtnImg.sprite = noAdsBtnSprSet[(int)DataBase.GetInstance.playChar];                           //광고제거 버튼
    }

    /// <summary>
    /// Totals cleared and maximum stage counts over every page of the current level; a 2x2 big map
    /// counts as 4. Example: pages worth 5/6 and 2/6 show "7/12". These counts read stageDataSet
    /// directly, so they work before the button settings' Start has run.
    /// </summary>
    void ClearNumberSetting()
    {
        int clearNumber = 0;
        int maxNumber = 0;

        for(int i = 0; i< curStageButtonSetting.Length; i++)
        {
            clearNumber += curStageButtonSetting[i].ClearStageNumberCheck();
            maxNumber += curStageButtonSetting[i].MaxStageNumberCheck();
        }

        clearNumberText.text = clearNumber.ToString() + "/" + maxNumber.ToString();

        // The achievement fires every time the screen opens with everything cleared. Only Deer
        // and Wolf have IDs here.
        if(clearNumber == maxNumber)
        {
            if(DataBase.GetInstance.playChar == DataBase.CHARACTER.Deer)
            {
                if(DataBase.GetInstance.playLevel == DataBase.LEVEL.Easy)
                {
                    GPGSMng.GetInstance.PostAchievement("ACHIEVEMENT_ID_RABBIT_EASY");
                }
                else if(DataBase.GetInstance.playLevel == DataBase.LEVEL.Normal)
                {
                    GPGSMng.GetInstance.PostAchievement("ACHIEVEMENT_ID_RABBIT_NORMAL");
                }
                else if (DataBase.GetInstance.playLevel == DataBase.LEVEL.Hard)
                {
                    GPGSMng.GetInstance.PostAchievement("ACHIEVEMENT_ID_RABBIT_HARD");
                }
            }
            else if(DataBase.GetInstance.playChar == DataBase.CHARACTER.Wolf)
            {
                if (DataBase.GetInstance.playLevel == DataBase.LEVEL.Easy)
                {
                    GPGSMng.GetInstance.PostAchievement("ACHIEVEMENT_ID_WOLF_EASY");
                }
                else if (DataBase.GetInstance.playLevel == DataBase.LEVEL.Normal)
                {
                    GPGSMng.GetInstance.PostAchievement("ACHIEVEMENT_ID_WOLF_NORMAL");
                }
                else if (DataBase.GetInstance.playLevel == DataBase.LEVEL.Hard)
                {
                    GPGSMng.GetInstance.PostAchievement("ACHIEVEMENT_ID_WOLF_HARD");
                }
            }
        }
    }

    /// <summary>
    /// Fade-in slides the background up from y -1050 and pops the two buttons in with a staggered
    /// delay. Fade-out reverses this and calls goNextSceneFunc when the longest tween (0.51 s)
    /// finishes. DOKill first stops any running tweens, so the new ones start from the positions
    /// set here.
    /// </summary>
    void StartFadeInOut(bool isFadeIn, GoNextSceneFunc goNextSceneFunc = null)
    {
        if (endScene) return;

        bgEftRect.DOKill();
        bgImgRect.DOKill();
        bgRect.DOKill();
        backBtn.DOKill();
        noAdBtn.DOKill();

        if (isFadeIn)
        {
            bgEftRect.position = new Vector3(0, -6.5f, 13);
            bgImgRect.anchoredPosition = new Vector2(0, -1050);
            bgRect.anchoredPosition = new Vector2(0, -1050);
            backBtn.localScale = Vector2.zero;
            noAdBtn.localScale = Vector2.zero;

            bgEftRect.DOMove(new Vector3(0, -0.42f, 13), 0.5f).SetEase(Ease.OutQuad);
            bgImgRect.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutQuad);
            bgRect.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutQuad);

            backBtn.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetDelay(0.2f);
            noAdBtn.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetDelay(0.4f);
        }
        else
        {
            endScene = true;

            backBtn.DOScale(0, 0.4f).SetEase(Ease.InBack);
            noAdBtn.DOScale(0, 0.4f).SetEase(Ease.InBack).SetDelay(0.1f);

            bgEftRect.DOMove(new Vector3(0, -6.5f, 13), 0.5f).SetEase(Ease.InQuad);
            bgImgRect.DOAnchorPosY(-1050, 0.51f).SetEase(Ease.InQuad);
            bgRect.DOAnchorPosY(-1050, 0.51f).SetEase(Ease.InQuad).OnComplete(
                () => {
                    if(goNextSceneFunc != null)
                        goNextSceneFunc();
                });
        }
    }

    /// <summary>
    /// Keeps only the current page and its two neighbours active; for page 3, pages 2, 3 and 4 stay
    /// on and the rest are disabled. Out-of-range neighbours are simply never matched.
    /// </summary>
    public void StageOnOff(int pageNum)
    {
        curScrollNum = pageNum;

        for (int i = 0; i < curStageButtonSetting.Length; i++)
        {
            if ( i <= (pageNum + 1) && i >= (pageNum - 1))
            {
                curStageButtonSetting[i].btnSetObject.SetActive(true);
            }
            else
            {
                curStageButtonSetting[i].btnSetObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The page and its stage keys are captured only when curNormalPageNum is -1, along with a
    /// fresh all-false clear array of the same length. Later launches within the same selection
    /// keep the existing set.
    /// </summary>
    public void GameSceneOpen()
    {
        if(DataBase.GetInstance.curNormalPageNum == -1)
        {
            DataBase.GetInstance.curNormalPageNum = GetCurrentScrollNumber();
            DataBase.GetInstance.curNormalStageSet = curStageButtonSetting[GetCurrentScrollNumber()].GetCurrentStageData();
            DataBase.GetInstance.isClearNormalStageSet = new bool[DataBase.GetInstance.curNormalStageSet.Length];
        }

        SoundManager.GetInstance.ButtonClick();
        gameSceneAsyncFunc.allowSceneActivation = true;
    }

    /// <summary>
    /// Shared stage state is cleared only after the fade-out finishes, just before MainScene loads;
    /// the next visit then starts from -1.
    /// </summary>
    public void ReturnMainScene()
    {
        StartFadeInOut(false, () => {
            DataBase.GetInstance.curNormalStageSet = null;
            DataBase.GetInstance.isClearNormalStageSet = null;
            DataBase.GetInstance.curNormalPageNum = -1;
            SceneManager.LoadScene("MainScene");
        });
    }

    /// <summary>
    /// Fades the current page's buttons out and opens the big map, animating from the clicked
    /// button's world position.
    /// </summary>
    public void BigMapPanelOn(RectTransform startPos)
    {
        ButtonClickSound();
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOFade(0, 0.5f);

        normalBigmapManager.gameObject.SetActive(true);
        normalBigmapManager.OpenBigMapPanel(startPos.position);
    }

    public void BigMapPanelOff()
    {
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOFade(1, 0.5f);

        StageClearEventStart();
        normalBigmapManager.CloseBigMapPanel();
    }

    /// <summary>
    /// A delay of -1 means no clear animation ran, either because it already played or because
    /// nothing was cleared. The page is captured now so the coroutine can tell whether the player
    /// has scrolled away in the meantime.
    /// </summary>
    void StageClearEventStart()
    {
        float clearEventDelay = curStageButtonSetting[GetCurrentScrollNumber()].StartStageClearEvent();            //스테이지 클리어 이벤트 실행
        if(curStageButtonSetting[GetCurrentScrollNumber()].ClearNumberCheck())                                                    //StageBtn 으로 인한 클리어상황 체크
        {
            int curScroll = curScrollNum;
            if (clearEventDelay != -1)
            {
                StartCoroutine(ChangeStageScrollViewRoutine(curScroll, clearEventDelay));
            }
        }
    }

    /// <summary>
    /// Waits for the staggered clear effects plus 2.5 s, e.g. 0.6 + 2.5 = 3.1 s for three cleared
    /// stages. It advances to the next page only if the player is still on the same page.
    /// </summary>
    IEnumerator ChangeStageScrollViewRoutine(int curScroll, float delayTime)
    {
        yield return new WaitForSeconds(delayTime + 2.5f);
        if (curScrollNum == curScroll)
        {
            for (int i = 0; i < stageScrollViewSet.Length; i++)
            {
                if ((int)DataBase.GetInstance.playLevel == i)
                {
                    stageScrollViewSet[i].GetComponent<HorizontalScrollSnap>().NextOrBeforeBtnEvent(true);
                }
            }
        }
    }

    public void ButtonClickSound()
    {
        SoundManager.GetInstance.ButtonClick();
    }

    /// <summary>
    /// A missing key makes GetInt return 0, so the first visit opens on page 0. The key joins the
    /// character, scene and level names, e.g. Wolf_NormalList_Easy_ScrollView.
    /// </summary>
    int GetCurrentScrollNumber()
    {
        if(curScrollNum == -1)
        {
            curScrollNum = PlayerPrefs.GetInt(DataBase.GetInstance.playChar.ToString() + "_" + DataBase.SCENE.NormalList.ToString() + "_" + DataBase.GetInstance.playLevel.ToString() + "_ScrollView");
        }
        return curScrollNum;
    }

    public delegate void GoNextSceneFunc();
}
