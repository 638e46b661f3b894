/*
 * Runs the main stage-selection screen for the character picked earlier. Start records where the
 * player came from, plays the matching opening fade, and registers the back action. It then calls
 * StageSettingBySelectedCharacter, which switches on that character's visual set, counts cleared
 * stages from PlayerPrefs keys into the big-map and normal-mode texts, and passes the big-map
 * total to LevelBarSetting. LevelBarSetting turns that total into a level, locks or unlocks the
 * scroll buttons, and may open the new-illustration panel and post achievements. Each scene-load
 * method stores the chosen level and map in DataBase, then runs AnimationObject's exit animation,
 * which loads the next scene when it completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Text;

public class MainSceneManager : MonoBehaviour
{
    /// <summary>
    /// Scene images shared by both characters; whichever ChangedObjSetting is switched on
    /// overwrites their sprites and the shadow color.
    /// </summary>
    [System.Serializable]
    public class ChangedImgSet
    {
        public Image bgForest;
        public Image line;
        public Image lineShadow;
        public Image backBtn;
        public Image collectionBookBtn;
        public Image buyNoAdBtn;
        public Image levelBarBg;
        public Image levelBar;
    }

    /// <summary>
    /// One entry per character, holding that character's objects to show and the sprites and color
    /// to put on the shared images.
    /// </summary>
    [System.Serializable]
    public class ChangedObjSetting
    {
        public GameObject upDecoImg;
        public GameObject illustScrollView;
        public GameObject illustSelectBtn;

        public Sprite bgForestSpr;
        public Sprite lineSpr;
        public Color lineShadowColor;
        public Sprite backBtnSpr;
        public Sprite collectionBookBtnSpr;
        public Sprite buyNoAdBtnSpr;
        public Sprite levelBarBgSpr;
        public Sprite levelBarSpr;

        /// <summary>
        /// 오브젝트들을 온오프 하는 함수
        /// </summary>
        /// <param name="isOn"></param>
        public void ObjectChangeOnOff(bool isOn, ChangedImgSet changedImgSet)
        {
            // 이미지, 버튼 등 오브젝트 온오프
            this.upDecoImg.SetActive(isOn);
            this.illustScrollView.SetActive(isOn);
            this.illustSelectBtn.SetActive(isOn);

            // 이미지 변경하기
            if(isOn == true)
            {
                // Sprites are written only when isOn is true, so a set being switched off leaves
                // the shared images alone. With one set on per pass, the shared images end up in
                // that character's look whatever the loop order.
                changedImgSet.bgForest.sprite = this.bgForestSpr;
                changedImgSet.line.sprite = this.lineSpr;
                changedImgSet.lineShadow.color = this.lineShadowColor;
                changedImgSet.backBtn.sprite = this.backBtnSpr;
                changedImgSet.collectionBookBtn.sprite = this.collectionBookBtnSpr;
                changedImgSet.buyNoAdBtn.sprite = this.buyNoAdBtnSpr;
                changedImgSet.levelBarBg.sprite = this.levelBarBgSpr;
                changedImgSet.levelBar.sprite = this.levelBarSpr;
            }
        }
    }

    /// <summary>
    /// Scene entry and exit tweens; both characters' decorations are referenced here, and only the
    /// selected one is moved on exit.
    /// </summary>
    [System.Serializable]
    public class AnimationObject
    {
        // 정리기록 장식용

        // 사슴 밑에 나뭇잎
        public RectTransform deerDecoLeaf1;
        public RectTransform deerDecoLeaf2;
        public RectTransform deerDecoLeaf3;

        // 늑대 깃발
        public RectTransform wolfDecoFlag1;
        public RectTransform wolfDecoFlag2;

        // 맵 고르는 판
        public RectTransform selectStagePanel;

        // 광고제거
        public RectTransform noAdBtn;

        // 튜토리얼 손가락 이미지
        public GameObject tutorialFingerObj;

        // 페이드 인아웃 이미지
        public Image fadeInOutImg;

        /// <summary>
        /// Callback run once the exit animation finishes; the scene-load methods pass a lambda that
        /// calls SceneManager.LoadScene.
        /// </summary>
        public delegate void GoNextSceneFunc();

        public void FadeIn()
        {
            // 테스트 및 빌드용
            fadeInOutImg.gameObject.SetActive(true);
            // Starts transparent so the fade goes from alpha 0 to 1 over 0.55 s; the overlay stays
            // active and opaque afterwards.
            fadeInOutImg.color = new Color(1, 1, 1, 0);

            // Stops any fade still running on the overlay so two tweens don't fight over its
            // alpha.
            fadeInOutImg.DOKill();
            fadeInOutImg.DOFade(1, 0.55f);
        }

        /// <summary>
        /// 씬이 넘어갈 때 실행할 애니메이션
        /// </summary>
        public void PlaySceneEndAnimation(DataBase.CHARACTER curPlayCharacter, GoNextSceneFunc nextSceneFunc)
        {
            // 캐릭터에 따라 다른 장식 움직여주기
            if (curPlayCharacter == DataBase.CHARACTER.Deer)
            {
                // Tweens started by the DOTweenAnimation components are killed first, then those
                // on the transforms, so the exit moves below start from the current positions and
                // nothing overrides them.
                deerDecoLeaf1.gameObject.GetComponent<DOTweenAnimation>().DOKill();
                deerDecoLeaf2.gameObject.GetComponent<DOTweenAnimation>().DOKill();
                deerDecoLeaf3.gameObject.GetComponent<DOTweenAnimation>().DOKill();

                deerDecoLeaf1.DOKill();
                deerDecoLeaf2.DOKill();
                deerDecoLeaf3.DOKill();

                // Staggered start: leaf 1 at 0 s, leaf 3 at 0.1 s, leaf 2 at 0.2 s. Each lasts 0.3
                // s, so all finish by 0.5 s, before the panel's 0.55 s tween that triggers the
                // scene load.
                deerDecoLeaf1.DOAnchorPosY(250, 0.3f).SetEase(Ease.InQuad);
                deerDecoLeaf2.DOAnchorPosY(250, 0.3f).SetEase(Ease.InQuad).SetDelay(0.2f);
                deerDecoLeaf3.DOAnchorPosY(370, 0.3f).SetEase(Ease.InQuad).SetDelay(0.1f);
            }
            else
            {
                // Any character other than Deer takes this branch.
                wolfDecoFlag1.gameObject.GetComponent<DOTweenAnimation>().DOKill();
                wolfDecoFlag2.gameObject.GetComponent<DOTweenAnimation>().DOKill();

                wolfDecoFlag1.DOKill();
                wolfDecoFlag2.DOKill();

                // Flag 2 moves at once and flag 1 after 0.2 s; both end by 0.5 s.
                wolfDecoFlag1.DOAnchorPosY(400, 0.3f).SetEase(Ease.InQuad).SetDelay(0.2f);
                wolfDecoFlag2.DOAnchorPosY(400, 0.3f).SetEase(Ease.InQuad);
            }

            // 맵 고르는 판과 광고제거 버튼은 둘다 움직여주기
            noAdBtn.gameObject.GetComponent<DOTweenAnimation>().DOKill();
            noAdBtn.DOScale(0, 0.3f).SetEase(Ease.InBack);
            // Only this tween drives the callback: the next scene loads when the panel finishes
            // its 0.55 s drop to y -1180, whatever state the decoration tweens are in.
            selectStagePanel.DOAnchorPosY(-1180, 0.55f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                nextSceneFunc();
            });
        }

        /// <summary>
        /// 페이드 인아웃하는 함수
        /// </summary>
        public void PlaySceneOpenAnimationByNoColor()
        {
            // 테스트 및 실제 빌드용
            fadeInOutImg.gameObject.SetActive(true);
            // Starting at alpha 0 and fading to 0 keeps the overlay transparent; it stays active
            // for the 0.55 s tween and is then switched off.
            fadeInOutImg.color = new Color(1, 1, 1, 0);

            fadeInOutImg.DOKill();
            fadeInOutImg.DOFade(0, 0.55f).OnComplete(() =>
            {
                fadeInOutImg.gameObject.SetActive(false);
            });
        }


        /// <summary>
        /// 원하는 스테이지 선택시 시작하는 애니메이션
        /// </summary>
        public void PlaySceneOpenAnimation()
        {
            // GetInt gives 0 for a missing key, so the finger shows until LoadNormalScene or
            // LoadBigMapScene stores 2.
            if(PlayerPrefs.GetInt("FirstStart") < 2)
                tutorialFingerObj.SetActive(true);

            // 테스트 및 실제 빌드용
            fadeInOutImg.gameObject.SetActive(true);
            // Starts fully opaque white and fades out over 0.55 s, then the overlay is switched
            // off.
            fadeInOutImg.color = Color.white;

            fadeInOutImg.DOKill();
            fadeInOutImg.DOFade(0, 0.55f).OnComplete(() =>
            {
                fadeInOutImg.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Turns the total number of big-map clears into a level, updates the level icon, bar and
    /// scroll buttons, and handles the first arrival at a level.
    /// </summary>
    [System.Serializable]
    public class LevelBarSetting
    {
        /// <summary>
        /// Per-level amounts that are subtracted in order from the clear count. The leading 0 means
        /// the first step never stops the loop for a non-negative count.
        /// </summary>
        private static int[] levelUpExp = new int[] { 0, 1, 6, 7, 4, 100 };
        [SerializeField] Image bigMapLevelImg;
        /// <summary>
        /// Indexed from 0 to levelUpExp.Length - 1, so it needs at least six sprites.
        /// </summary>
        [SerializeField] Sprite[] bigMapLevelSprSet;
        [SerializeField] Image bigMapLevelBarImg;

        /// <summary>
        /// Indexed by (int)playChar, as are the lock and unlock sprite arrays, so their order must
        /// follow the CHARACTER enum.
        /// </summary>
        [SerializeField] HorizontalScrollSnap[] myHorizontalScrollSnap;
        [SerializeField] Image[] deerScrollBtnImgSet;
        [SerializeField] Image[] wolfScrollBtnImgSet;
        [SerializeField] Sprite[] lockButtonImgSet;
        [SerializeField] Sprite[] unLockButtonImgSet;

        [SerializeField] Sprite[] getDeerIllustImageSet;
        [SerializeField] Sprite[] getWolfIllustImageSet;
        [SerializeField] GetNewIllustPanel getNewIllustPanel;

        [SerializeField] RectTransform backBtnRect;

        /// <summary>
        /// 레벨바 보여주기
        /// </summary>
        /// <param name="curClearNum"></param>
        public void LevelBarSettingStart(int curClearNum)
        {
            // 레벨달성번호와 레벨에 필요한 경험치양 배열 비교해서 현재 레벨 계산
            for (int i = 0; i < LevelBarSetting.levelUpExp.Length; i++)
            {
                // Example with 3 clears: step 0 leaves 3, step 1 leaves 2, and at step 2 the check
                // 2 - 6 < 0 stops the loop. The code then uses sprite 1, fill 2/6,
                // ScrollButtonSetting(1) and GetNewIllustCheck(2).
                if (curClearNum - LevelBarSetting.levelUpExp[i] < 0)
                {
                    bigMapLevelImg.sprite = bigMapLevelSprSet[(i - 1)];
                    // The fill uses the remainder left after earlier steps, so it shows progress
                    // inside the current level only.
                    bigMapLevelBarImg.fillAmount = (float)curClearNum / (float)LevelBarSetting.levelUpExp[i];
                    ScrollButtonSetting(i - 1);

                    // The level index i is passed, not the clear count. The check runs from the
                    // third step on.
                    if (i > 1)
                        GetNewIllustCheck(i);

                    return;
                }
                else
                {
                    curClearNum -= LevelBarSetting.levelUpExp[i];
                }
            }

            // 모두 다 클리어 했을 때 레벨 표시
            bigMapLevelImg.sprite = bigMapLevelSprSet[LevelBarSetting.levelUpExp.Length - 1];
            bigMapLevelBarImg.fillAmount = 0;
            ScrollButtonSetting(LevelBarSetting.levelUpExp.Length - 1);
        }

        /// <summary>
        /// 새로운 일러스트를 획득했는지 확인
        /// </summary>
        /// <param name="curClearNum"></param>
        private void GetNewIllustCheck(int curClearNum)
        {
            // Every earlier level already stored for this character is posted as an achievement
            // again. This repeats on each scene start.
            for (int i = 1; i < curClearNum; i++)
            {
                if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.playChar.ToString() + "Level_" + i.ToString()))
                    AchievementCheck(Singleton<DataBase>.GetInstance.playChar, i);
            }

            // 현재 레벨에 처음 도착한 경우
            if (!PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.playChar.ToString() + "Level_" + (curClearNum - 1).ToString()))
            {
                // First arrival at this level. For example, level 3 finds no "Level_2" key, so it
                // writes Level_0 to Level_2, scrolls to position 1 and shows illustration 2.
                for (int i = 0; i < curClearNum; i++)
                {
                    // 현재 레벨에 도착했을때의 상황들을 모두 저장한다.
                    PlayerPrefs.SetInt(Singleton<DataBase>.GetInstance.playChar.ToString() + "Level_" + i.ToString(), 1);
                }

                // Moves the snap one position before the new illustration. GetNewIllustEndEvent
                // later moves it onto the illustration.
                myHorizontalScrollSnap[(int)Singleton<DataBase>.GetInstance.playChar].ChangeTargetPositionRoutine(curClearNum - 2);
                getNewIllustPanel.gameObject.SetActive(true);

                // 캐릭터 확인
                if (Singleton<DataBase>.GetInstance.playChar == DataBase.CHARACTER.Deer)
                    getNewIllustPanel.newObjImg.sprite = getDeerIllustImageSet[curClearNum - 1];
                else
                    getNewIllustPanel.newObjImg.sprite = getWolfIllustImageSet[curClearNum - 1];

                // The panel keeps the image number; the two delegates below receive an int from
                // the panel when they are called.
                getNewIllustPanel.curImageNum = curClearNum - 1;

                // 이벤트에 업적 관련 이벤트와 판넬 활성 종료 이벤트를 등록해준다.
                getNewIllustPanel.getNewIllustDelegate = (int clearNum) => { AchievementCheck(Singleton<DataBase>.GetInstance.playChar, clearNum); };
                // The achievement lambda reads playChar when it runs, not when it is assigned.
                getNewIllustPanel.eventEndDelegate = GetNewIllustEndEvent;
            }
        }

        /// <summary>
        /// Panel end handler: it targets position curClearNum - 1, steps the snap forward, and sets
        /// its transition speed to 1.5.
        /// </summary>
        public void GetNewIllustEndEvent(int curClearNum)
        {
            myHorizontalScrollSnap[(int)Singleton<DataBase>.GetInstance.playChar].ChangeTargetPosition(curClearNum - 1);
            myHorizontalScrollSnap[(int)Singleton<DataBase>.GetInstance.playChar].NextOrBeforeBtnEvent(true);
            myHorizontalScrollSnap[(int)Singleton<DataBase>.GetInstance.playChar].transitionSpeed = 1.5f;

            // At 4 with no "FinaleOpen" key, the back button pulses between scale 1 and 1.1
            // without end (loop count -1, yoyo), starting after 1 s.
            if (curClearNum == 4 && PlayerPrefs.HasKey("FinaleOpen") == false)
                backBtnRect.DOScale(1.1f, 1f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetDelay(1f);
        }
        /// <summary>
        /// 업적 체크하기
        /// </summary>
        /// <param name="curPlayCharacter"></param>
        /// <param name="clearLevel"></param>
        private void AchievementCheck(DataBase.CHARACTER curPlayCharacter, int clearLevel)
        {
            // Only levels 1 to 4 for Deer or Wolf post anything; other values do nothing. No local
            // record stops a repeated post.
            if (curPlayCharacter == DataBase.CHARACTER.Deer)
            {
                // 각 캐릭터의 별 갯수에 따른 업적 확인하고 트로피주기
                if (clearLevel == 1)
                {
                    // 사슴 두기적을 사용한 1번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement ("ACHIEVEMENT_ID_DEER_1");
                }
                else if (clearLevel == 2)
                {
                    // 사슴 두기적을 사용한 2번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_DEER_2");

                }
                else if (clearLevel == 3)
                {
                    // 사슴 두기적을 사용한 3번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_DEER_3");

                }
                else if (clearLevel == 4)
                {
                    // 사슴 두기적을 사용한 4번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_DEER_4");

                }
            }
            else if (curPlayCharacter == DataBase.CHARACTER.Wolf)
            {
                // 각 캐릭터의 별 갯수에 따른 업적 확인하고 트로피주기
                if (clearLevel == 1)
                {
                    // 늑대 두기적을 사용한 1번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_WOLF_1");

                }
                else if (clearLevel == 2)
                {
                    // 늑대 두기적을 사용한 2번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_WOLF_2");

                }
                else if (clearLevel == 3)
                {
                    // 늑대 두기적을 사용한 3번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_WOLF_3");

                }
                else if (clearLevel == 4)
                {
                    // 늑대 두기적을 사용한 4번째 업적
                    Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_WOLF_4");

                }
            }
        }

        /// <summary>
        /// 획득 단계에 따른 스크롤 버튼 설정
        /// </summary>
        /// <param name="curLevel"></param>
        private void ScrollButtonSetting(int curLevel)
        {
            // Example with curLevel 1: buttons 0 and 1 get the unlock sprite, and buttons 2 and up
            // get the lock sprite and stop taking clicks.
            Image[] curButtonImageSet;

            if (Singleton<DataBase>.GetInstance.playChar == DataBase.CHARACTER.Deer)
                curButtonImageSet = deerScrollBtnImgSet;
            else
                curButtonImageSet = wolfScrollBtnImgSet;

            // 사슴 및 늑대에 따른 이미지 변경
            for (int i = 0; i < curButtonImageSet.Length; i++)
            {
                if (i <= curLevel)
                {
                    curButtonImageSet[i].sprite = unLockButtonImgSet[(int)Singleton<DataBase>.GetInstance.playChar];
                }
                else
                {
                    curButtonImageSet[i].sprite = lockButtonImgSet[(int)Singleton<DataBase>.GetInstance.playChar];
                    // Unlocked buttons never have raycastTarget set back to true, so they keep the
                    // value set in the scene.
                    curButtonImageSet[i].raycastTarget = false;
                }
            }

            // Also limits how far the main scroll can go, using the same level index.
            myHorizontalScrollSnap[(int)Singleton<DataBase>.GetInstance.playChar].MainMaxScrollNum = curLevel;
        }
    }

    [SerializeField] private ChangedImgSet changedImgSet;
    /// <summary>
    /// Index i must match (int)CHARACTER, because StageSettingBySelectedCharacter switches on only
    /// the entry equal to playChar.
    /// </summary>
    [SerializeField] private ChangedObjSetting[] characterChangedObjectSet = new ChangedObjSetting[2];
    [SerializeField] private AnimationObject sceneChangeAnimation;
    [SerializeField] private LevelBarSetting levelBarSetting;

    // 맵 레벨 텍스트들
    [SerializeField] private Text[] bigmapClearNum;
    /// <summary>
    /// Indexed by normal chapter, so it needs at least as many entries as the character's normal
    /// map data; bigmapClearNum likewise for big-map data.
    /// </summary>
    [SerializeField] private Text[] normalClearNum;

    /// <summary>
    /// "New puzzle" effects for normal chapters 0 and 1, shown by CheckNewPuzzleOn.
    /// </summary>
    [SerializeField] private RectTransform normal10x10NewPuzzleEft;
    [SerializeField] private RectTransform normal15x15NewPuzzleEft;

    /// <summary>
    /// Coming from a list scene or NON gives a transparent overlay pass, Intro or CollectionBook
    /// gives the white fade-out, and any other scene plays no opening animation.
    /// </summary>
    void Start()
    {
        // 노멀 모드와 빅맵 모드에서 넘어왔는지 확인한다
        if (Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.NormalList || Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.BigmapList || Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.NON)
            sceneChangeAnimation.PlaySceneOpenAnimationByNoColor();
        else if (Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.Intro || Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.CollectionBook)
        {
            // Overwritten before the copy below, so prevScene becomes CharacterSelect rather than
            // Intro or CollectionBook.
            Singleton<DataBase>.GetInstance.curScene = DataBase.SCENE.CharacterSelect;
            sceneChangeAnimation.PlaySceneOpenAnimation();
        }

       // The game BGM request is made on every entry, whichever scene was left.
       Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.bgm_Game);

        // Must come before curScene is set to Main, or the previous scene would be lost.
        Singleton<DataBase>.GetInstance.prevScene = Singleton<DataBase>.GetInstance.curScene;
        Singleton<DataBase>.GetInstance.curScene = DataBase.SCENE.Main;

        // 안드로이드 백버튼 연결
        Singleton<DataBase>.GetInstance.backButtonClickDelegate = LoadCharacterSelectSceneEvent;

        // 캐릭터에 따른 식물 이미지, 레벨바 셋팅
        StageSettingBySelectedCharacter();
    }

    /// <summary>
    /// On Android the back key arrives as KeyCode.Escape, so the hardware button and Escape both go
    /// through DataBase, where Start registered LoadCharacterSelectSceneEvent.
    /// </summary>
    private void Update()
    {
        // ESC key detected
        if (Input.GetKeyDown(KeyCode.Escape))
            Singleton<DataBase>.GetInstance.BackButtonClickEvent();

    }

    /// <summary>
    /// 캐릭터에 따른 식물 이미지, 레벨바 셋팅
    /// </summary>
    private void StageSettingBySelectedCharacter()
    {
        // The enum value is used as an index into characterChangedObjectSet.
        int curPlayChar = (int)Singleton<DataBase>.GetInstance.playChar;

        // Every set is called, so the other character's objects are switched off and only the
        // matching set writes the shared images.
        for (int i = 0; i < characterChangedObjectSet.Length; i++)
            characterChangedObjectSet[i].ObjectChangeOnOff(i == curPlayChar, changedImgSet);

        DataBase.BigMapData[] bigMapDataSet;
        DataBase.NormalMapData[] normalMapDataSet;

        // 캐릭터 등급에 맞는 데이터 셋을 가져온다.
        if (Singleton<DataBase>.GetInstance.playChar == DataBase.CHARACTER.Deer)
        {
            bigMapDataSet = Singleton<DataBase>.GetInstance.deerBigMapData;
            normalMapDataSet = Singleton<DataBase>.GetInstance.deerNormalMapData;
        }
        else
        {
            bigMapDataSet = Singleton<DataBase>.GetInstance.wolfBigMapData;
            normalMapDataSet = Singleton<DataBase>.GetInstance.wolfNormalMapData;
        }

        int maxStageLevel;
        int curStageClearLevel;
        int curPlayerTotalClearNum = 0;
        StringBuilder tempStringBuilder = new StringBuilder();


        // 빅맵 모드 클리어 상황 보여주기
        for (int i = 0; i < bigMapDataSet.Length; i++)
        {
            // A big-map stage's size is its number of keys, and each key present in PlayerPrefs
            // counts as one clear.
            maxStageLevel = bigMapDataSet[i].mapKey.Length;
            curStageClearLevel = 0;

            // 데이터 셋안의 클리어 여부 확인
            for (int j = 0; j < bigMapDataSet[i].mapKey.Length; j++)
            {
                if (PlayerPrefs.HasKey(bigMapDataSet[i].mapKey[j]))
                {
                    curStageClearLevel++;
                    // Only big-map clears feed the level bar; normal-mode clears are never added
                    // to this total.
                    curPlayerTotalClearNum++;
                }
            }

            // Shown as "cleared/total", for example "3/8".
            bigmapClearNum[i].text = curStageClearLevel + "/" + maxStageLevel;
        }

        // 레벨바 셋팅
        levelBarSetting.LevelBarSettingStart(curPlayerTotalClearNum);

        // 노멀 모드 클리어 상황 보여주기
        for (int i = 0; i < normalMapDataSet.Length; i++)
        {
            maxStageLevel = 0;
            curStageClearLevel = 0;

            for (int j = 0; j < normalMapDataSet[i].mapKey.Length; j++)
            {
                // Bigmap으로 되어 있는 맵인 경우
                if (Singleton<DataBase>.GetInstance.mapData[normalMapDataSet[i].mapKey[j]].bigMap)
                {
                    DataBase.MapData curMapData = Singleton<DataBase>.GetInstance.mapData[normalMapDataSet[i].mapKey[j]];
                    // Integer division gives whole pieces. For example, height 20, width 30 and
                    // size 10 give 2 × 3 = 6 pieces; size must not be 0.
                    int largePuzzleCount = (curMapData.height / curMapData.size) * (curMapData.width / curMapData.size);
                    maxStageLevel += largePuzzleCount;

                    // A saved full-map key counts every piece without checking each one.
                    if (PlayerPrefs.HasKey(normalMapDataSet[i].mapKey[j]))
                    {
                        // 스테이지가 저장이 되어있다는 뜻이므로 모든 조각들을 클리어로 변경
                        curStageClearLevel += largePuzzleCount;
                    }
                    else
                    {
                        // 하나하나 스테이지를 확인한다
                        for (int w = 0; w < largePuzzleCount; w++)
                        {
                            // 특정 스테이지의 해당 빅맵 영역이 체크가 되어 있지 않다는 뜻이므로 패스함
                            tempStringBuilder.Append(normalMapDataSet[i].mapKey[j] + "_" + (w + 1));
                            // Piece keys are the map key plus "_1", "_2" and so on, up to the
                            // piece count.
                            if (PlayerPrefs.HasKey(tempStringBuilder.ToString()))
                                curStageClearLevel++;
                            // The builder is cleared each pass so the next key doesn't add on to
                            // the last one.
                            tempStringBuilder.Remove(0, tempStringBuilder.Length);
                        }
                    }
                }
                else
                {
                    // A map without the big-map flag counts as one step.
                    maxStageLevel += 1;

                    if (PlayerPrefs.HasKey(normalMapDataSet[i].mapKey[j]))
                    {
                        curStageClearLevel += 1;
                    }   
                }
            }
            // 최대 단계의 수와 클리어한 단계 수를 표시한다
            normalClearNum[i].text = curStageClearLevel + "/" + maxStageLevel;

            // 새로운 퍼즐 활성여부 확인
            CheckNewPuzzleOn(i, curStageClearLevel);
        }
    }

    /// <summary>
    /// Only chapters 0 and 1 have an effect; other chapter numbers do nothing. The flag is stored
    /// on the first visit even with zero clears, so a first visit with nothing cleared means the
    /// effect never appears later.
    /// </summary>
    private void CheckNewPuzzleOn(int chapterNum, int curClearNum)
    {
        // 노멀 - 기초 챕터
        if (chapterNum == 0)
        {
            if (Singleton<DataBase>.GetInstance.playChar == DataBase.CHARACTER.Deer)
            {
                // 만약 처음으로 들어온 씬인 것을 아직 확인 하지 못했다면
                if (PlayerPrefs.HasKey("10x10Puzzle100_Deer") == false)
                {
                    // 이후 들어올 때를 대비해 기록해둔다.
                    PlayerPrefs.SetInt("10x10Puzzle100_Deer", 1);

                    // Shown only if something in the chapter is cleared: it pops from scale 0 to 1
                    // over 0.5 s after a 1 s delay.
                    if (curClearNum != 0)
                    {
                        // 씬 실행하고 1초후에 나오게 셋팅
                        normal10x10NewPuzzleEft.gameObject.SetActive(true);
                        normal10x10NewPuzzleEft.localScale = Vector3.zero;
                        normal10x10NewPuzzleEft.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(1f);
                    }
                }
            }
            else if (Singleton<DataBase>.GetInstance.playChar == DataBase.CHARACTER.Wolf)
            {
                // 만약 처음으로 들어온 씬인 것을 아직 확인 하지 못했다면
                if (PlayerPrefs.HasKey("10x10Puzzle100_Wolf") == false)
                {
                    // 이후 들어올 때를 대비해 기록해둔다.
                    PlayerPrefs.SetInt("10x10Puzzle100_Wolf", 1);

                    if (curClearNum != 0)
                    {
                        // 씬 실행하고 1초후에 나오게 셋팅
                        normal10x10NewPuzzleEft.gameObject.SetActive(true);
                        normal10x10NewPuzzleEft.localScale = Vector3.zero;
                        normal10x10NewPuzzleEft.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(1f);
                    }
                }
            }
        }
        // 노멀 - 중급 챕터
        else if (chapterNum == 1)
        {
            if (Singleton<DataBase>.GetInstance.playChar == DataBase.CHARACTER.Deer)
            {
                // 만약 처음으로 들어온 씬인 것을 아직 확인 하지 못했다면
                if (PlayerPrefs.HasKey("15x15Puzzle70_Deer") == false)
                {
                    // 이후 들어올 때를 대비해 기록해둔다.
                    PlayerPrefs.SetInt("15x15Puzzle70_Deer", 1);

                    if (curClearNum != 0)
                    {
                        // 씬 실행하고 1초후에 나오게 셋팅
                        normal15x15NewPuzzleEft.gameObject.SetActive(true);
                        normal15x15NewPuzzleEft.localScale = Vector3.zero;
                        normal15x15NewPuzzleEft.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(1f);
                    }
                }
            }
            else if (Singleton<DataBase>.GetInstance.playChar == DataBase.CHARACTER.Wolf)
            {
                // 만약 처음으로 들어온 씬인 것을 아직 확인 하지 못했다면
                if (PlayerPrefs.HasKey("15x15Puzzle70_Wolf") == false)
                {
                    // 이후 들어올 때를 대비해 기록해둔다.
                    PlayerPrefs.SetInt("15x15Puzzle70_Wolf", 1);

                    if (curClearNum != 0)
                    {
                        // 씬 실행하고 1초후에 나오게 셋팅
                        normal15x15NewPuzzleEft.gameObject.SetActive(true);
                        normal15x15NewPuzzleEft.localScale = Vector3.zero;
                        normal15x15NewPuzzleEft.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(1f);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 노멀 모드 씬으로 전환
    /// </summary>
    /// <param name="selectedLevel"></param>
    public void LoadNormalScene(int selectedLevel)
    {
        // 버튼 사운드
        ButtonClickSound();

        // The button's int is cast straight to LEVEL, so it must match an enum value.
        Singleton<DataBase>.GetInstance.playLevel = (DataBase.LEVEL)selectedLevel;
        Singleton<DataBase>.GetInstance.playMap = DataBase.MAP.Normal;

        // 만약 튜토리얼 씬을 보지 않았다면 
        if (PlayerPrefs.GetInt("FirstStart") < 2)
        {
            // Stored before the exit animation starts, so the tutorial is chosen only once, and
            // later entries skip the tutorial finger.
            PlayerPrefs.SetInt("FirstStart", 2);
            sceneChangeAnimation.PlaySceneEndAnimation(Singleton<DataBase>.GetInstance.playChar, () =>
            {
                SceneManager.LoadScene("Tutorial");
            });
        }
        else
        {
            sceneChangeAnimation.PlaySceneEndAnimation(Singleton<DataBase>.GetInstance.playChar, () =>
            {
                SceneManager.LoadScene("NormalListScene");
            });
        }
    }

    /// <summary>
    /// 빅맵 모드씬으로 전환
    /// </summary>
    /// <param name="selectedLevel"></param>
    public void LoadBigMapScene(int selectedLevel)
    {
        // 버튼 사운드
        ButtonClickSound();

        // Same flow as LoadNormalScene, except it uses the big map and BigmapListScene.
        Singleton<DataBase>.GetInstance.playLevel = (DataBase.LEVEL)selectedLevel;
        Singleton<DataBase>.GetInstance.playMap = DataBase.MAP.Big;


        // 만약 튜토리얼 씬을 보지 않았다면 
        if (PlayerPrefs.GetInt("FirstStart") < 2)
        {
            PlayerPrefs.SetInt("FirstStart", 2);
            sceneChangeAnimation.PlaySceneEndAnimation(Singleton<DataBase>.GetInstance.playChar, () =>
            {
                SceneManager.LoadScene("Tutorial");
            });
        }
        else
        {
            sceneChangeAnimation.PlaySceneEndAnimation(Singleton<DataBase>.GetInstance.playChar, () =>
            {
                SceneManager.LoadScene("BigmapListScene");
            });
        }
    }

    /// <summary>
    /// 캐릭터 선택씬으로 돌아가는 함수
    /// </summary>
    public void LoadCharacterSelectSceneEvent()
    {
        // 버튼 사운드
        ButtonClickSound();

        // This is also the method Start registers as the back-button action.
        sceneChangeAnimation.PlaySceneEndAnimation(Singleton<DataBase>.GetInstance.playChar, () =>
        {
            SceneManager.LoadScene("CharacterSelectScene");
        });
    }

    /// <summary>
    ///  일러스트 도감(collection)씬으로 이동함
    /// </summary>
    public void LoadCollectionSceneEvent()
    {
        // 버튼 사운드
        ButtonClickSound();

        // The white fade-in and the exit animation run together; both take 0.55 s, so the screen
        // is opaque when CollectionScene loads.
        sceneChangeAnimation.FadeIn();

        sceneChangeAnimation.PlaySceneEndAnimation(Singleton<DataBase>.GetInstance.playChar, () =>
        {
            SceneManager.LoadScene("CollectionScene");
        });
    }

    /// <summary>
    /// 버튼 클릭 사운드
    /// </summary>
    public void ButtonClickSound()
    {
        // 버튼 사운드
        Singleton<SoundManager>.GetInstance.ButtonClick();
    }
}
