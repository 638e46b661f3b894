using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Big-map list of a chapter: one page per map with its page indicators, opens the Game scene for
/// a chosen piece and shows the bubble for a newly won illustration.
/// </summary>
public class BigmapListManager : MonoBehaviour
{
    [SerializeField]
    HorizontalScrollSnap horizontalScrollSnap;
    [SerializeField]
    BigmapStageSetting[] bigmapStageSettingSet;
    [SerializeField]
    BigmapToggleManager bigmapToggleManager;
    [SerializeField]
    GameObject getNewIllustBubbleObj;
    [SerializeField]
    Image fadeinImg;

    DataBase.BigMapData curMapData;

    // Shared with the toggle manager, so an unlock here shows on its next ToggleImageMove.
    bool[] isUnlock;

    // -1 until the page is known; then the saved page or the one the view reports.
    int curScrollNum = -1;

    bool endScene = false;
    AsyncOperation gameSceneAsyncFunc;

    private void Start()
    {
        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Game);
        DataBase.GetInstance.prevScene = DataBase.GetInstance.curScene;
        DataBase.GetInstance.curScene = DataBase.SCENE.BigmapList;

        DataBase.GetInstance.backButtonClickDelegate = ReturnMainScene;

        // playLevel holds the chapter, 0 to 3.
        if (DataBase.GetInstance.playChar == DataBase.CHARACTER.Deer)
        {
            curMapData = DataBase.GetInstance.deerBigMapData[(int)DataBase.GetInstance.playLevel];
        }
        else
        {
            curMapData = DataBase.GetInstance.wolfBigMapData[(int)DataBase.GetInstance.playLevel];
        }

        int playedNum = -1;
        if (DataBase.GetInstance.prevScene == DataBase.SCENE.Game)
        {
            playedNum = System.Array.IndexOf(curMapData.mapKey, DataBase.GetInstance.curStage);
        }

        isUnlock = new bool[curMapData.mapKey.Length];
        for (int i = 0; i < curMapData.mapKey.Length; i++)
        {
            // A map won just now stays locked until its reveal ends in GetNewIllustCheck.
            isUnlock[i] = PlayerPrefs.HasKey(curMapData.mapKey[i]) && !(i == playedNum && DataBase.GetInstance.stageClr);
        }

        // The played map is set first: MapSetting consumes the pieces' clear flags.
        if (playedNum != -1)
        {
            bigmapStageSettingSet[playedNum].MapSetting(curMapData.mapKey[playedNum], curMapData.illustSpr[playedNum]);
            curScrollNum = playedNum;
            horizontalScrollSnap.ChangeTargetPositionRoutine(playedNum);
        }

        for (int i = 0; i < curMapData.mapKey.Length; i++)
        {
            if (i != playedNum)
            {
                bigmapStageSettingSet[i].MapSetting(curMapData.mapKey[i], curMapData.illustSpr[i]);
            }
        }

        bigmapToggleManager.ToggleImageSetting(isUnlock);
        bigmapToggleManager.ToggleImageMove(GetCurrentScrollNumber());
        horizontalScrollSnap.changePosDelegate = PageChange;

        StartFadeInOut(true);

        // Starts loading Game now but holds activation; GameSceneOpen releases it.
        gameSceneAsyncFunc = SceneManager.LoadSceneAsync("Game");
        gameSceneAsyncFunc.allowSceneActivation = false;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DataBase.GetInstance.BackButtonClickEvent();
        }
    }

    public void PageChange(int pageNum)
    {
        curScrollNum = pageNum;
        bigmapToggleManager.ToggleImageMove(pageNum);
    }

    public void GameSceneOpen()
    {
        // One flag per piece, indexed as piece number - 1, sized as BigmapStageSetting cuts them.
        int arrCount = DataBase.GetInstance.curStageData.height / DataBase.GetInstance.curStageData.size * (DataBase.GetInstance.curStageData.width / DataBase.GetInstance.curStageData.size);

        DataBase.GetInstance.isClearBigmapStageSet = new bool[arrCount];
        gameSceneAsyncFunc.allowSceneActivation = true;
    }

    /// <summary>
    /// The played map's illustration is now in the collection: its indicator unlocks and the
    /// bubble toward the book shows.
    /// </summary>
    public void GetNewIllustCheck()
    {
        for (int i = 0; i < curMapData.mapKey.Length; i++)
        {
            if (curMapData.mapKey[i] == DataBase.GetInstance.curStage)
            {
                isUnlock[i] = true;
            }
        }
        bigmapToggleManager.ToggleImageMove(GetCurrentScrollNumber());

        getNewIllustBubbleObj.SetActive(true);
    }

    public void ReturnMainScene()
    {
        SoundManager.GetInstance.ButtonClick();
        StartFadeInOut(false);
    }

    void StartFadeInOut(bool isFadeIn)
    {
        if (isFadeIn)
        {
            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = Color.white;
            fadeinImg.DOKill();
            fadeinImg.DOFade(0, 0.5f).OnComplete(() => {
                fadeinImg.gameObject.SetActive(false);
            });
        }
        else
        {
            // Only the first exit counts, so repeated presses cannot queue a second load.
            if (endScene) return;
            endScene = true;

            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = new Color(1, 1, 1, 0);
            fadeinImg.DOKill();
            fadeinImg.DOFade(1, 0.5f).OnComplete(() => {
                SceneManager.LoadScene("MainScene");
            });
        }
    }

    /// <summary>
    /// Lazily reads the saved page, keyed as the paged view keeps it. A missing key gives page 0.
    /// </summary>
    int GetCurrentScrollNumber()
    {
        if (curScrollNum == -1)
        {
            curScrollNum = PlayerPrefs.GetInt(DataBase.GetInstance.playChar.ToString() + "_" + DataBase.SCENE.BigmapList.ToString() + "_" + DataBase.GetInstance.playLevel.ToString() + "_ScrollView");
        }
        return curScrollNum;
    }
}
