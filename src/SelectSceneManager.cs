using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SelectSceneManager : MonoBehaviour
{
    enum SCENENUMBER
    {
        Deer, Wolf, After, Howto, Intro
    }

    // 컴포넌트 영역
    #region 컴포넌트 영역
    [SerializeField] BlinkEye blinkEyeScr;  // 눈깜박이
    [SerializeField] RectTransform
        selectWolfBtnRect,      // 늑대 시작
        selectDeerBtnRect,      // 사슴 시작
        tipBtnRect,             // 팁 버튼
        languageBtnRect,        // 언어 변경 버튼
        howtoBtnRect,           // 하우투 버튼
        achievemenetBtnRect,    // 업적 버튼
        afterStoryBtnRect,      // 이단어 시작 버튼
        lineRect;               // 중앙 경계선
    #endregion

    [SerializeField] Image fadeInOutImg; // 페이드 인 아웃을 시켜줄 이미지.
    [SerializeField] Text percent; // 로딩%
    [SerializeField] TipPanel tipPanel; // 팁 패널
    [SerializeField] MoreGamePopup moreGamePopup; // 다른 게임 고양이.
    [SerializeField] ChangeLanguagePanel languageSelectPanel;

    [SerializeField] RectTransform finishRect;  // 한번 눌러서 종료.
    public RectTransform
        wolfStageViewPanelRect, // 늑대 Stage View
        deerStageViewPanelRect; // 사슴 Stage View

    public RectTransform
        wolfStageSelectPanelRect, // 늑대 Stage Select
        deerStageSelectPanelRect; // 사슴 Stage Select

    bool 
        onNextSceneEvent, // 넘어가는 장면 연출 체크하는 변수
        exitReady;          // 한번 더누를경우 종료.

    float
        sceneChangeSpeed = 0.5f,
        loadingTime;
    [SerializeField] GameObject loadingImgSet;
    float currentWaitTime;

    #region 엔딩 컴포넌트 영역
    [SerializeField] GameObject finaleUnlockEventObj; // 피날레 해금 이벤트 오브젝트
    [SerializeField] RectTransform
        endingLineEftRect;                            // 엔딩에 나오는 경계선 이펙트.
    [SerializeField] GameObject endingImgObj;         // 엔딩 이벤트에 나오는 오브젝트
    [SerializeField] GameObject endingExitBtnObj;     // 엔딩 나가기 버튼
    [SerializeField] GameObject endingDoorObj;        // 엔딩 문
    [SerializeField] RectTransform
        rightDoorRect,
        leftDoorRect;

    [SerializeField] GameObject endingEventObj; // 엔딩 이벤트에 소환될 글씨 이벤트 프리팹
    GameObject endingEventPanelObj; // 엔딩이벤트에 소환되는 오브젝트를 담을 저장공간.
    #endregion

    void Start()
    {
        fadeInOutImg.gameObject.SetActive(true);

        if( Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.TITLE || // 현재 씬이 타이틀, 이 단어씬, 튜토리얼 씬, 스테이지 선택이라면
            Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.FinaleList ||
            Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.Tutorial||
            Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.BigmapList)
        {
            // 페이드 인 하지 않는다.
            fadeInOutImg.color = Color.white;
            fadeInOutImg.DOFade(0, 0.3f).OnComplete(()=> { fadeInOutImg.gameObject.SetActive(false); });
        }
        else
        {
            // 그게 아니라면
            fadeInOutImg.color = new Color(1, 1, 1, 0);
            fadeInOutImg.DOFade(0, 1f).OnComplete(() => { fadeInOutImg.gameObject.SetActive(false); });
        }

        if (PlayerPrefs.HasKey("FirstStart"))
        {
            // 0값은 최초 시작으로 봄.
            SceneStartAnimation();
        }
        else
        {
            // 만약 만들어진 적이 없는 키값이라면 강제로 만들어줌.
            ResetObjectPosition();

            FirstStartCheck();
        }

        // 씬의 대한것을 저장함.
        Singleton<DataBase>.GetInstance.prevScene = Singleton<DataBase>.GetInstance.curScene;
        Singleton<DataBase>.GetInstance.curScene = DataBase.SCENE.CharacterSelect;
        Singleton<DataBase>.GetInstance.backButtonClickDelegate = ExitGame;

        // 스테이지 셀렉트 BGM으로변경
        Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.bgm_Game);
    }

    void Update()
    {
        // 프로그램 강제종료
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(ExitEventReset());
        }

        //씬 연출을 넘어갈 때 마우스 클릭을 한다면
        if (onNextSceneEvent)
        {
            if (Input.GetMouseButtonDown(0))
            {
                loadingTime = 100;
            }
        }
    }

    #region 구글 서버 데이터 로딩
    void FirstStartCheck()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            GameDataLoadEnd(false);
            return;
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            loadingImgSet.SetActive(true);
            StartCoroutine(FirstGameDataLoad());
        }
        else
        {
            // 로컬 로딩함.
            GameDataLoadEnd(false);
        }
    }

    IEnumerator FirstGameDataLoad()
    {
        if (!Singleton<GPGSMng>.GetInstance.LoadFromCloud())
        {
            yield return new WaitForSeconds(0.1f);
            currentWaitTime += 0.1f;

            if (currentWaitTime < 30)
            {
                if (currentWaitTime > 5)
                {
                    if (!Singleton<GPGSMng>.GetInstance.CheckLogin())
                    {
                        GameDataLoadEnd(false);
                        yield break;
                    }
                }

                StartCoroutine(FirstGameDataLoad());
            }
            else
            {
                // 시간 초과하면 로컬 로딩함.
                GameDataLoadEnd(false);
            }
        }
        else
        {
            Singleton<GPGSMng>.GetInstance.loadSuccess = GameDataLoadEnd;
        }
    }

    void GameDataLoadEnd(bool success)
    {
        if (loadingImgSet.activeSelf)
            loadingImgSet.GetComponent<LoadingObj>().CloseLoadingImg();

        // 만약 저장된 게임 데이터가 없다면
        if (!PlayerPrefs.HasKey("FirstStart"))
        {
            // 기존 키값이 없어서 만들어줌.
            PlayerPrefs.SetInt("FirstStart", 0);
        }
        
        SceneStartAnimation();

        Singleton<DataBase>.GetInstance.adTimeCount = 0;
    }
    #endregion
    
    bool StartAllClearEvent()
    {
        int allClearCount = 0;
        bool activeEvent = false;

        for (int i = 0; i < Singleton<DataBase>.GetInstance.finaleBigMapData.mapKey.Length; i++)
        {
            if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.finaleBigMapData.mapKey[i]))
            {
                allClearCount++;
            }
        }

        if (allClearCount == Singleton<DataBase>.GetInstance.finaleBigMapData.mapKey.Length)
        {
            // 모든 맵을 클리어했으면,

            // 도전업적 달성!!
            Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

            // 엔딩 이벤트 재생유무
            if (!PlayerPrefs.HasKey("PlayEnding"))
            {
                activeEvent = true;
            }

        }

        return activeEvent;
    }

    bool IsFinaleSceneOpen()
    {
        if (DataBase.testMode) return true;

        bool result = false;

        int mapCount = 0;
        int clearCount = 0;
        #region 사슴
        // 예측지도
        for (int i = 0; i < Singleton<DataBase>.GetInstance.deerBigMapData.Length; i++)
        {
            mapCount += Singleton<DataBase>.GetInstance.deerBigMapData[i].mapKey.Length;
            for (int j = 0; j < Singleton<DataBase>.GetInstance.deerBigMapData[i].mapKey.Length; j++)
            {
                if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.deerBigMapData[i].mapKey[j]))
                {
                    // 해당 맵을 클리어했으면
                    clearCount++;
                }
            }
        }

        if (mapCount == clearCount)
        {
            result = true;
        }
        #endregion

        #region 늑대
        // 예측지도
        mapCount = 0;
        clearCount = 0;
        for (int i = 0; i < Singleton<DataBase>.GetInstance.wolfBigMapData.Length; i++)
        {
            mapCount += Singleton<DataBase>.GetInstance.wolfBigMapData[i].mapKey.Length;
            for (int j = 0; j < Singleton<DataBase>.GetInstance.wolfBigMapData[i].mapKey.Length; j++)
            {
                if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.wolfBigMapData[i].mapKey[j]))
                {
                    // 해당 맵을 클리어했으면
                    clearCount++;
                }
            }
        }

        if (mapCount == clearCount)
        {
            result = true;
        }
        #endregion

        if (result && !PlayerPrefs.HasKey("FinaleOpen"))
        {
            PlayerPrefs.SetInt("FinaleOpen",1); // 저장.
            Singleton<GPGSMng>.GetInstance.SaveToCloud();
            finaleUnlockEventObj.SetActive(true);   
            // 만약 오픈하지 않고 오픈해야하는 이벤트라면 false
            return false;
        }
        else
        {
            // 만약 다 클리어했는데 최초 오픈한 상태라면
            // 아니면 오픈하지 못해서
            return result;
        }
    }

    #region 장면 관련 메소드
    void AllKillAnimation()
    {
        deerStageViewPanelRect.DOKill();
        wolfStageViewPanelRect.DOKill();

        deerStageSelectPanelRect.DOKill();
        wolfStageSelectPanelRect.DOKill();

        selectWolfBtnRect.DOKill();
        selectDeerBtnRect.DOKill();

        tipBtnRect.DOKill();
        languageBtnRect.DOKill();
        howtoBtnRect.DOKill();
        achievemenetBtnRect.DOKill();
        afterStoryBtnRect.DOKill();
        lineRect.DOKill();
    }

    // 장면 시작 애니메이션 초기화 용
    void ResetObjectPosition()
    {
        deerStageViewPanelRect.anchoredPosition = new Vector2(-420, 0);
        wolfStageViewPanelRect.anchoredPosition = new Vector2(420, 0);
        selectWolfBtnRect.anchoredPosition = new Vector2(430, -322);
        selectDeerBtnRect.anchoredPosition = new Vector2(-430, -322);

        tipBtnRect.localScale = Vector2.zero;
        languageBtnRect.localScale = Vector2.zero;
        howtoBtnRect.localScale = Vector2.zero;
        achievemenetBtnRect.localScale = Vector2.zero;
        afterStoryBtnRect.localScale = Vector2.zero;
        lineRect.localScale = Vector2.zero;
    }

    void EndingEvent()
    {
        // 최초 구경함.
        PlayerPrefs.SetInt("PlayEnding", 1);

        Singleton<DataBase>.GetInstance.backButtonClickDelegate = null;
        Singleton<DataBase>.GetInstance.popUpDelegate = null;
        Singleton<DataBase>.GetInstance.doublePopUpDelegate = null;

        // 광고 끄기
        Singleton<GPGSMng>.GetInstance.AdmobOff();

        // 페이드 인 아웃 오브젝트 킴.
        fadeInOutImg.gameObject.SetActive(true);
        fadeInOutImg.color = new Color(1,1,1,0);

        // 엔딩의 이펙트 오브젝트를 킴.
        endingLineEftRect.gameObject.SetActive(true);
        endingLineEftRect.sizeDelta = new Vector2(0, 1360);

        // 결말 오브젝트를 소환해서 집어넣음.
        endingEventPanelObj = Instantiate(endingEventObj, endingImgObj.transform);
        EndingEvent endingEvent = endingEventPanelObj.GetComponent<EndingEvent>();
        endingEvent.selectSceneManager = this;
        endingEvent.transform.localScale = Vector3.one;
        endingEvent.transform.localPosition = Vector3.zero;

        // 사슴, 늑대 게임판을 흔듦.
        deerStageViewPanelRect.DOPunchAnchorPos(new Vector2(5, 5), 1, 10).SetEase(Ease.Linear);
        wolfStageViewPanelRect.DOPunchAnchorPos(new Vector2(5, 5), 1, 10).SetEase(Ease.Linear).OnComplete(()=> {

            // 사슴, 늑대 게임판을 더 오래 흔듦.
            deerStageViewPanelRect.DOPunchAnchorPos(new Vector2(5, 5), 8, 10).SetEase(Ease.Linear);
            wolfStageViewPanelRect.DOPunchAnchorPos(new Vector2(5, 5), 8, 10).SetEase(Ease.Linear);

            // 엔딩의 이펙트 오브젝트를 킴.
            // 커져서 엔딩 이펙트를 보여줬다가, 가운데의 엔딩 오브젝트를 띄움.
            endingLineEftRect.DOSizeDelta(new Vector2(1100, 1360), 3).SetDelay(1).SetEase(Ease.OutSine).OnComplete(() => {

            // 게임의 이펙트가 사라지고 가운데의 엔딩 오브젝트를 띄움.
            endingImgObj.SetActive(true);
                deerStageViewPanelRect.DOKill();
                wolfStageViewPanelRect.DOKill();

            // 늑대게임을 우측으로 이동
            // 사슴게임을 좌측으로 이동
            wolfStageViewPanelRect.DOAnchorPosX(430, 0.2f).SetEase(Ease.OutQuad);
            deerStageViewPanelRect.DOAnchorPosX(-430, 0.2f).SetEase(Ease.OutQuad);
            endingLineEftRect.DOSizeDelta(new Vector2(2500, 1360), 0.3f).OnComplete(()=> {
                    
                    // 엔딩이펙트가 계속 커지다가 엔딩의 문을 엶.
                    endingDoorObj.SetActive(true);

                    rightDoorRect.DOKill();
                    leftDoorRect.DOKill();

                    rightDoorRect.anchoredPosition = new Vector2(500, 0);
                    leftDoorRect.anchoredPosition = new Vector2(-500, 0);

                    // 문을 여는 속도
                    rightDoorRect.DOAnchorPosX(1500, 5).SetEase(Ease.Linear).SetDelay(0.3f).OnStart(() => { 
                    endingEvent.EndingEventPlay();
                    });

                    // 문을 여는 속도
                    leftDoorRect.DOAnchorPosX(-1500, 5).SetEase(Ease.Linear).SetDelay(0.3f).OnComplete(()=> { endingDoorObj.SetActive(false); });

                }); 

                // 엔딩의 이펙트 오브젝트를 사라짐.
                endingLineEftRect.GetComponent<Image>().DOFade(0, 3).SetDelay(0.3f);
            });
        });
    }

    public void EndingEventEndSetting()
    {
        // 엔딩 이벤트 종료시 나가버튼 킴
        Singleton<DataBase>.GetInstance.popUpDelegate = EndingEventEnd;

        endingLineEftRect.gameObject.SetActive(false);  // 라인
        endingExitBtnObj.SetActive(true);               // 나가기버튼
    }

    public void EndingEventEnd()
    {
        Singleton<DataBase>.GetInstance.popUpDelegate = null;

        endingExitBtnObj.SetActive(false);

        StartCoroutine(EndingEventEndCoroutine());
    }

    IEnumerator EndingEventEndCoroutine()
    {
        yield return null;

        Singleton<DataBase>.GetInstance.backButtonClickDelegate = ExitGame;

        // 광고 킴
        Singleton<GPGSMng>.GetInstance.AdmobOn();

        // 엔딩 오브젝트 사라지게 함.
        SceneStartAnimation();

        yield return new WaitForSeconds(1);

        if (endingEventPanelObj != null)
            Destroy(endingEventPanelObj);

        fadeInOutImg.gameObject.SetActive(false);
        endingImgObj.SetActive(false);
    }

    public void SceneStartAnimation() // 넘어가고 나서 다시 돌아왔을 때.
    {
        // 시작하기 전에 혹시 모를 트윈을 초기화 시킴.
        AllKillAnimation();
        // 트윈 초기화는 요 밑에 안에 있는것으로만 하기.

        // 시작하기 전에 스크린 옵젝들을 원래 위치로.
        // 강제 초기화
        ResetObjectPosition();

        float moveSpeed = sceneChangeSpeed;

        // 올클리어 이벤트가 발생하지 않는 경우
        if (!StartAllClearEvent())
        {
            selectWolfBtnRect.DOAnchorPosX(0, moveSpeed).SetEase(Ease.InQuad);
            selectDeerBtnRect.DOAnchorPosX(0, moveSpeed).SetEase(Ease.InQuad);
            #region 더 게임
            if (MoreGamePopupOn())
            {
                fadeInOutImg.DOKill();
                fadeInOutImg.gameObject.SetActive(true);
                fadeInOutImg.color = new Color(1, 1, 1, 0);

                fadeInOutImg.DOFade(0, 2.5f).OnComplete(() => {
                    PlayerPrefs.SetInt("MoreGamePopupOn", 1);
                    fadeInOutImg.gameObject.SetActive(false);
                    moreGamePopup.PopupOn();
                });
            }
            #endregion
        }

        deerStageViewPanelRect.DOAnchorPosX(0, moveSpeed).SetEase(Ease.InQuad);
        wolfStageViewPanelRect.DOAnchorPosX(0, moveSpeed).SetEase(Ease.InQuad).OnComplete(()=>
        {
            #region 올클리어 이벤트
            // 올 클리어 이벤트
            // 만약 다찾았다면
            if (StartAllClearEvent())
            {
                // 엔딩 이벤트 시작.
                EndingEvent();
            }
            #endregion
            else
            {
                float waitTime = 0;
                if (Singleton<DataBase>.GetInstance.prevScene == DataBase.SCENE.TITLE)
                {
                    deerStageViewPanelRect.DOPunchAnchorPos(new Vector2(5, 5), 1, 10).SetEase(Ease.Linear);
                    wolfStageViewPanelRect.DOPunchAnchorPos(new Vector2(5, 5), 1, 10).SetEase(Ease.Linear);

                    selectWolfBtnRect.DOPunchAnchorPos(new Vector2(5, 5), 1, 10).SetEase(Ease.Linear);
                    selectDeerBtnRect.DOPunchAnchorPos(new Vector2(5, 5), 1, 10).SetEase(Ease.Linear);
                    waitTime = 1;
                }

                lineRect.DOScale(1, 0.2f).SetDelay(waitTime).SetEase(Ease.InQuad);
                tipBtnRect.DOScale(1, 0.5f).SetDelay(waitTime).SetEase(Ease.OutBack);
                languageBtnRect.DOScale(1, 0.5f).SetDelay(waitTime).SetEase(Ease.OutBack);
                howtoBtnRect.DOScale(1, 0.5f).SetDelay(waitTime + 0.3f).SetEase(Ease.OutBack);
                achievemenetBtnRect.DOScale(1, 0.5f).SetDelay(waitTime + 0.3f).SetEase(Ease.OutBack);
                if (IsFinaleSceneOpen())
                {
                    // 정해진 목록의 스테이지 완전 클리어시 올 클리어에서 완전 클리어로 이동.
                    afterStoryBtnRect.DOScale(1, 0.5f).SetDelay(waitTime).SetEase(Ease.OutBack);
                }

                // 만약 튜토리얼이면
                if (PlayerPrefs.GetInt("FirstStart") == 0)
                {
                    howtoBtnRect.DOKill();
                    tipBtnRect.DOKill();
                    languageBtnRect.DOKill();
                    achievemenetBtnRect.DOKill();

                    selectWolfBtnRect.DOScale(1.05f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad).SetDelay(5);
                    selectDeerBtnRect.DOScale(1.05f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad).SetDelay(5);
                }
            }
        });
    }

    bool MoreGamePopupOn()
    {
        if (Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.TITLE && Singleton<DataBase>.GetInstance.prevScene == DataBase.SCENE.TITLE)
        {
            int count = PlayerPrefs.GetInt("ClearCount");
            if (count >= 13 && PlayerPrefs.GetInt("MoreGamePopupOn") == 0)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    IEnumerator ExitEventReset()
    {
        Singleton<DataBase>.GetInstance.BackButtonClickEvent();

        yield return null;

        Singleton<DataBase>.GetInstance.backButtonClickDelegate = ExitGame;
    }

    bool PossibleSceneChange()
    {
        if (onNextSceneEvent) return false;

        onNextSceneEvent = true;
        blinkEyeScr.StopBlink();
        return true;

    }

    void NextSceneEvent(SCENENUMBER nextScene)
    {
        AllKillAnimation();

        selectWolfBtnRect.DOAnchorPosX(430, sceneChangeSpeed).SetEase(Ease.InQuad);
        selectDeerBtnRect.DOAnchorPosX(-430, sceneChangeSpeed).SetEase(Ease.InQuad);

        tipBtnRect.DOScale(0, 0.3f).SetDelay(0.1f).SetEase(Ease.InBack);
        languageBtnRect.DOScale(0, 0.3f).SetDelay(0.1f).SetEase(Ease.InBack);
        howtoBtnRect.DOScale(0, 0.3f).SetDelay(0.2f).SetEase(Ease.InBack);
        achievemenetBtnRect.DOScale(0, 0.3f).SetDelay(0.2f).SetEase(Ease.InBack);

        afterStoryBtnRect.DOScale(0, 0.3f).SetEase(Ease.InBack);  // 만약 나가버린다면 함께하기 버튼 없앰.

        
        if (nextScene == SCENENUMBER.Deer)
        {
            lineRect.DOScale(0, sceneChangeSpeed);

            // 닫는 사운드 재생
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_CharacterSelect_CloseDoor);

            deerStageSelectPanelRect.DOAnchorPosX(0, sceneChangeSpeed).SetEase(Ease.InBack).OnComplete(()=> {
                
                deerStageSelectPanelRect.anchoredPosition = Vector2.zero;

                StartCoroutine(ChangeSceneCoroutine(nextScene)); 
            });
        }
        else if (nextScene == SCENENUMBER.Wolf)
        {
            lineRect.DOScale(0, sceneChangeSpeed);

            // 닫는 사운드 재생
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_CharacterSelect_CloseDoor);

            wolfStageSelectPanelRect.DOAnchorPosX(0, sceneChangeSpeed).SetEase(Ease.InBack).OnComplete(() =>
            {
                wolfStageSelectPanelRect.anchoredPosition = Vector2.zero;

                StartCoroutine(ChangeSceneCoroutine(nextScene));
            });
        }
        else
        {
            lineRect.DOScale(0, sceneChangeSpeed);
            lineRect.DOAnchorPosX(0, sceneChangeSpeed).SetEase(Ease.InQuad).OnComplete(() => StartCoroutine(ChangeSceneCoroutine(nextScene)));
        }
    }

    IEnumerator ChangeSceneCoroutine(SCENENUMBER nextScene)
    {
        loadingTime = 0;

        AsyncOperation myNextScene;

        // 최초 시작 상태에서 사슴이나 늑대를 골랐다면
        if (PlayerPrefs.GetInt("FirstStart") < 1 && (nextScene == SCENENUMBER.Deer || nextScene == SCENENUMBER.Wolf))
        {
            // 튜토리얼 씬 넘어감.
            // 다음 실행부터는 여기가 실행이 안됨.
            PlayerPrefs.SetInt("FirstStart", 1);

            if (nextScene == SCENENUMBER.Deer)
                Singleton<DataBase>.GetInstance.playChar = DataBase.CHARACTER.Deer;
            else
                Singleton<DataBase>.GetInstance.playChar = DataBase.CHARACTER.Wolf;

            nextScene = SCENENUMBER.Intro;
            myNextScene = SceneManager.LoadSceneAsync("IntroScene");

            fadeInOutImg.gameObject.SetActive(true);
            fadeInOutImg.DOKill();
            fadeInOutImg.DOFade(1, sceneChangeSpeed).SetDelay(1);
        }
        else
        {
            switch (nextScene)
            {
                case SCENENUMBER.Deer:

                    Singleton<DataBase>.GetInstance.playChar = DataBase.CHARACTER.Deer;
                    myNextScene = SceneManager.LoadSceneAsync("MainScene");

                    break;

                case SCENENUMBER.Wolf:

                    Singleton<DataBase>.GetInstance.playChar = DataBase.CHARACTER.Wolf;
                    myNextScene = SceneManager.LoadSceneAsync("MainScene");

                    break;

                case SCENENUMBER.After:

                    Singleton<DataBase>.GetInstance.playChar = DataBase.CHARACTER.Together;
                    Singleton<DataBase>.GetInstance.playLevel = DataBase.LEVEL.Hard;
                    Singleton<DataBase>.GetInstance.playMap = DataBase.MAP.Big;
                    myNextScene = SceneManager.LoadSceneAsync("FinaleScene");

                    fadeInOutImg.gameObject.SetActive(true);
                    fadeInOutImg.DOKill();
                    fadeInOutImg.DOFade(1, sceneChangeSpeed);

                    break;

                case SCENENUMBER.Howto:

                    myNextScene = SceneManager.LoadSceneAsync("Tutorial");

                    fadeInOutImg.gameObject.SetActive(true);
                    fadeInOutImg.DOKill();
                    fadeInOutImg.DOFade(1, sceneChangeSpeed);

                    break;

                default:
                    myNextScene = SceneManager.LoadSceneAsync("CharacterSelectScene");
                    break;
            }
        }

        myNextScene.allowSceneActivation = false;

        if (nextScene == SCENENUMBER.Deer || nextScene == SCENENUMBER.Wolf || nextScene == SCENENUMBER.Intro)
        {
            while (loadingTime < 2 || myNextScene.progress < 0.9f)
            {
                yield return null;
                loadingTime += Time.deltaTime;

                percent.text = (myNextScene.progress * 110).ToString();
            }
        }

        percent.text = 100.ToString();
        deerStageSelectPanelRect.DOKill();
        wolfStageSelectPanelRect.DOKill();

        wolfStageSelectPanelRect.DOAnchorPosX(-420, sceneChangeSpeed).SetEase(Ease.InQuad);
        deerStageSelectPanelRect.DOAnchorPosX(420, sceneChangeSpeed).SetEase(Ease.InQuad);

        deerStageViewPanelRect.DOAnchorPosX(-420, sceneChangeSpeed).SetEase(Ease.InQuad);
        wolfStageViewPanelRect.DOAnchorPosX(420, sceneChangeSpeed).SetEase(Ease.InQuad);

        yield return new WaitForSeconds(sceneChangeSpeed);

        // 팝업메소드 초기화
        Singleton<DataBase>.GetInstance.popUpDelegate = null;
        Singleton<DataBase>.GetInstance.doublePopUpDelegate = null;
        Singleton<DataBase>.GetInstance.backButtonClickDelegate = null;
        myNextScene.allowSceneActivation = true;
    }
    #endregion

    #region 버튼 이벤트 메소드
    public void ShowAchievementsEvent() // 업적 보이게.
    {
        if (onNextSceneEvent) return;

        Singleton<GPGSMng>.GetInstance.ShowAchievementPanel();
    }

    public void SelectWolfStageEvent()
    {
        if( PossibleSceneChange() )
        {  
            Singleton<SoundManager>.GetInstance.ButtonClick();
            NextSceneEvent(SCENENUMBER.Wolf);
        }
    }

    public void SelectDeerStageEvent()
    {
        if (PossibleSceneChange())
        {
            Singleton<SoundManager>.GetInstance.ButtonClick();
            NextSceneEvent(SCENENUMBER.Deer);
        }
    }

    public void SelectFinaleStoryEvent()
    {
        if (PossibleSceneChange())
        {
            Singleton<SoundManager>.GetInstance.ButtonClick();
            NextSceneEvent(SCENENUMBER.After);
        }
    }

    public void SelectHowToEvent()
    {
        if (PossibleSceneChange())
        {
            Singleton<SoundManager>.GetInstance.ButtonClick();
            NextSceneEvent(SCENENUMBER.Howto);
        }
    }

    public void SelectTipEvent()
    {
        if (onNextSceneEvent) return;

        tipPanel.gameObject.SetActive(true);
        tipPanel.OpenPanel();
    }

    public void SelectMoreGamePopupEvent()
    {
        if (onNextSceneEvent) return;

        moreGamePopup.PopupOn();
    }

    public void ShowChangeLanguagePopupEvent()
    {
        languageSelectPanel.PanelOn();
    }

    #region 테스트용
    public void DataReset()
    {
        Singleton<SoundManager>.GetInstance.ButtonClick();

        Singleton<DataBase>.GetInstance.DataReset();
        Singleton<GPGSMng>.GetInstance.SaveToCloud();
    }

    #endregion
    #endregion

    #region 나가기 이벤트
    public void ExitGame()
    {
        if(!exitReady)
        {
            exitReady = true;
            StartCoroutine(FinishAni());
        }
        else
        {
            Application.Quit();
        }
    }

    IEnumerator FinishAni()
    {
        finishRect.DOKill();
            finishRect.DOAnchorPosY(-260, 0.5f);

        yield return new WaitForSeconds(2.5f);

            finishRect.DOAnchorPosY(100, 0.5f);
        exitReady = false;
    }
    #endregion
}
