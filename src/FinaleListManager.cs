/*
 * Runs the finale map list scene. Start fills one stage button per finale map. It then either
 * plays the intro or, when returning from the game, reopens the map that was just played. It also
 * preloads the Game scene with activation held back until GameSceneOpen releases it. Opening a map
 * goes through BigMapOpen to FinaleBigmapManager.MapSetting, and goToBackScene guards the fade-out
 * exits so only one of them can start a load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class FinaleListManager : MonoBehaviour {

    //게임 시작 화면

    [SerializeField] private RectTransform[] btnRectSet;
    [SerializeField] private FinaleStageBtn[] finaleStageBtnSet;
    [SerializeField] private Image finaleTextImg;
    [SerializeField] private CanvasGroup btnImageGroup;
    [SerializeField] private FinaleBigmapManager finaleBigmapManager;
    [SerializeField] private Image fadeinImg;
    private DataBase.BigMapData finaleMapData;
    private bool goToBackScene;
    private AsyncOperation gameSceneAsyncFunc;


    void Start() {
        if (DataBase.GetInstance.curScene == DataBase.SCENE.CollectionBook) {
            DataBase.GetInstance.curScene = DataBase.SCENE.CharacterSelect;
        }
        DataBase.GetInstance.backButtonClickDelegate = CharacterSelectSceneOpen;

        finaleMapData = DataBase.GetInstance.finaleBigMapData;
        // Assumes finaleStageBtnSet has at least as many entries as there are map keys.
        for (int i = 0; i < finaleMapData.mapKey.Length; i++) {
            finaleStageBtnSet[i].BtnSetting(finaleMapData.mapKey[i], finaleMapData.illustSpr[i]);
        }

        if (DataBase.GetInstance.curScene != DataBase.SCENE.Game) {
            StartAnimation();
        } else {                                                                            //게임 씬으로 돌아왔다면
            btnImageGroup.DOKill();
            btnImageGroup.alpha = 0;
            // Opens straight to the map in curStage with the list buttons hidden and without the
            // panel's opening tween.
            BigMapOpen();
        }

        // prevScene must be recorded before curScene is overwritten.
        DataBase.GetInstance.prevScene = DataBase.GetInstance.curScene;
        DataBase.GetInstance.curScene = DataBase.SCENE.FinaleList;

        // Loading starts at once, but the scene stays inactive until GameSceneOpen sets
        // allowSceneActivation.
        gameSceneAsyncFunc = SceneManager.LoadSceneAsync("Game");
        gameSceneAsyncFunc.allowSceneActivation = false;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            DataBase.GetInstance.BackButtonClickEvent();
        }
    }

    private void StartAnimation() {
        StartFadeInOut(true);

        finaleTextImg.color = new Color(1, 1, 1, 0);
        finaleTextImg.DOFade(1, 1);

        for (int i = 0; i < btnRectSet.Length; i++) {
            btnRectSet[i].localScale = new Vector3(0, 1, 1);
            // Buttons widen one after another, 0.5 seconds apart, so the third starts at 1 second.
            btnRectSet[i].DOScaleX(1, 0.5f).SetDelay(0.5f * i);
        }
    }

    private void BigMapOpen() {                                 //빅맵을 엶
        finaleBigmapManager.gameObject.SetActive(true);

        // Falls back to the first illustration when curStage matches no finale key; curStage must
        // already name the map to show.
        int tmpArrIndex = 0;
        for (int i = 0; i < finaleMapData.mapKey.Length; i++) {
            if (finaleMapData.mapKey[i] == DataBase.GetInstance.curStage) {
                tmpArrIndex = i;
                break;
            }
        }

        finaleBigmapManager.MapSetting(DataBase.GetInstance.curStage, finaleMapData.illustSpr[tmpArrIndex]);
    }

    /// <summary>
    /// Fades out to the character select scene once every finale map key is saved, unless
    /// PlayEnding is already stored; both the panel close and BigMapPanelOff call it, and the
    /// goToBackScene guard limits the exit to one.
    /// </summary>
    public void EndingCheck() {
        if (finaleMapData == null) {
            return;
        }
        int completeCount = 0;

        for (int i = 0; i < finaleMapData.mapKey.Length; i++) {
            if (PlayerPrefs.HasKey(finaleMapData.mapKey[i])) {
                completeCount += 1;
            }
        }

        if (completeCount == finaleMapData.mapKey.Length) {       //모든 맵을 클리어했다면
            if (!PlayerPrefs.HasKey("PlayEnding")) {
                StartFadeInOut(false);
            }
        }
    }

    public void BigMapPanelOn(RectTransform targetRect) {
        BigMapOpen();
        btnImageGroup.DOKill();
        btnImageGroup.DOFade(0, 0.5f);
        finaleBigmapManager.OpenBigMapPanel(targetRect.position);
    }

    public void GameSceneOpen() {                           //게임 씬 열기

        // The zone count is rows times columns with integer division, so height 400, width 600 and
        // size 200 give 2 * 3 = 6 flags.
        int arrCount = DataBase.GetInstance.curStageData.height / DataBase.GetInstance.curStageData.size * (DataBase.GetInstance.curStageData.width / DataBase.GetInstance.curStageData.size);

        // A fresh all-false array, read by BtnSetting to pick the zones that get a clear effect.
        DataBase.GetInstance.isClearBigmapStageSet = new bool[arrCount];
        gameSceneAsyncFunc.allowSceneActivation = true;
    }

    /// <summary>
    /// Registered as DataBase.popUpDelegate by MapSetting.
    /// </summary>
    public void BigMapPanelOff() {
        finaleBigmapManager.CloseBigMapPanel();
        SoundManager.GetInstance.ButtonClick();
        btnImageGroup.DOKill();
        btnImageGroup.DOFade(1, 0.5f).OnComplete(() => {
            EndingCheck();
        });
    }

    public void CharacterSelectSceneOpen() {    //캐릭터 셀렉트 씬 열기

        SoundManager.GetInstance.ButtonClick();

        StartFadeInOut(false);
    }

    public void CollectionSceneOpen() {

        // Shares the goToBackScene guard with StartFadeInOut so a second tap or a back press
        // cannot start another load.
        if (goToBackScene) {
            return;
        }
        SoundManager.GetInstance.ButtonClick();

        goToBackScene = true;

        fadeinImg.gameObject.SetActive(true);
        fadeinImg.color = new Color(1, 1, 1, 0);
        fadeinImg.DOKill();
        fadeinImg.DOFade(1, 0.5f).OnComplete(() => {
            SceneManager.LoadScene("CollectionScene");
        });
    }

    /// <summary>
    /// true fades a white cover out at scene start; false fades it in and then loads the character
    /// select scene.
    /// </summary>
    private void StartFadeInOut(bool isFadeIn) {
        if (isFadeIn == true) {          //씬 시작 페이드인
            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = Color.white;
            fadeinImg.DOKill();
            fadeinImg.DOFade(0, 0.5f).OnComplete(() => {
                fadeinImg.gameObject.SetActive(false);
            });
        } else {                                    //씬 종료 페이드아웃
            if (goToBackScene) {
                return;
            }
            goToBackScene = true;
            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = new Color(1, 1, 1, 0);
            fadeinImg.DOKill();

            fadeinImg.DOFade(1, 0.5f).OnComplete(() => {
                SceneManager.LoadScene("CharacterSelectScene");
            });
        }
    }
}
