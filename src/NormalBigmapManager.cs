/*
 * Builds and animates the big-map panel for the stage stored in DataBase.curStage. Each enable
 * reads that map's data, picks a background sprite by grid shape, and rebuilds a width-by-height
 * grid of NormalBigMapBtn pieces, each with a square crop of the shared atlas. Piece states come
 * from PlayerPrefs: a cleared map shows its name, while an unfinished one marks pieces from key_n
 * and Save_key_n, draws divider lines and shows a count. When every piece is cleared, the map key
 * is saved and its name is revealed. Clicking a piece records it on DataBase and opens the game
 * scene, and the open and close methods tween the panel between the tapped position and the
 * center.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NormalBigmapManager : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
    private NormalListManager normalListManager;
    #endregion

    #region Private
    private string key;
    private DataBase.MapData mapData;

    #endregion

    #region Public
    public RectTransform myObjPos;
    public Image myBtnBgImg;
    public RectTransform myBtnBgObjPos;
    public RectTransform myLineObjRect;
    public CanvasGroup myGroup;
    public Text mapName;
    public GameObject bigMapBtnObj;
    public int mapNum;
    public Sprite[] btnBgSprSet;
    public GameObject bigMapLineObj_H;
    public GameObject bigMapLineObj_W;
    /// <summary>
    /// Buttons are added row by row, so index i holds piece number i + 1.
    /// </summary>
    public List<NormalBigMapBtn> btnObjSet = new List<NormalBigMapBtn>();
    /// <summary>
    /// Divider lines are kept here so the next rebuild can destroy them.
    /// </summary>
    private List<RectTransform> heightLineSet = new List<RectTransform>();
    private List<RectTransform> widthLineSet = new List<RectTransform>();

    private void OnEnable()
    {
        BigMapSettingStart();
    }

    #endregion

    public void BigMapSettingStart()
    {
        // Without a DataBase instance the method returns and the previous grid stays as it is.
        if (Singleton<DataBase>.GetInstance == null) { return; }

        mapData = Singleton<DataBase>.GetInstance.mapData[Singleton<DataBase>.GetInstance.curStage];
        key = Singleton<DataBase>.GetInstance.curStage;

        // The list manager's panel-close routine is registered as DataBase.popUpDelegate while
        // this panel is open; CloseBigMapPanel clears it again.
        Singleton<DataBase>.GetInstance.popUpDelegate = normalListManager.BigMapPanelOff;
        MapSetting();
    }

    private void MapSetting()
    {
        // These are piece counts per row and column; the integer division happens before the float
        // conversion, so a 300-wide map with size 100 gives 3.
        float widthRatio = mapData.width / mapData.size;
        float heightRatio = mapData.height / mapData.size;

        // A single-column map uses sprite 1 and a single-row map uses sprite 2; a map that is one
        // piece both ways gets sprite 1 because width is tested first.
        if (widthRatio == 1)
        {
            // width 만 1 지역
            myBtnBgImg.sprite = btnBgSprSet[1];
        }
        else if (heightRatio == 1)
        {
            // height 만 1 지역
            myBtnBgImg.sprite = btnBgSprSet[2];
        }
        else
        {
            // 정방형 지역
            myBtnBgImg.sprite = btnBgSprSet[0];
        }
        myBtnBgImg.SetNativeSize();

        BtnSetting((int)widthRatio, (int)heightRatio);
    }

    private void BtnSetting(int _width, int _height)
    {
        // Old buttons and lines are destroyed first, so rebuilding does not stack grids.
        for (int i = 0; i < btnObjSet.Count; i++)
        {
            if (btnObjSet[i] != null)
            {
                btnObjSet[i].DestroyObj();
            }
        }
        btnObjSet.Clear();
        DestroyLineObj();

        GameObject loadGo;
        // The atlas height turns yPos, which counts down from the top, into rect coordinates that
        // count up from the bottom.
        int srcHeight = Singleton<DataBase>.GetInstance.normalMapAtlas.height;
        
        for (int heightPos = 0; heightPos < _height; heightPos++)
        {
            for (int widthPos = 0; widthPos < _width; widthPos++)
            {
                loadGo = Instantiate(bigMapBtnObj, myBtnBgObjPos);
                loadGo.transform.localScale = Vector3.one;
                btnObjSet.Add(loadGo.GetComponent<NormalBigMapBtn>());
                btnObjSet[btnObjSet.Count - 1].BtnPositionSetting(widthPos, heightPos, this);
                // Example: xPos 0, yPos 0, size 100 and an atlas 1024 high give piece (widthPos 1,
                // heightPos 0) the rect (100, 924, 100, 100), so row 0 is the atlas's top strip of
                // the map.
                Rect rec = new Rect(
                    new Vector2(
                    mapData.xPos + (mapData.size * widthPos)
                    , srcHeight - mapData.yPos - (mapData.size * (heightPos + 1))
                    )
                    , new Vector2(
                    mapData.size
                    , mapData.size));
                // Pivot is the center and one pixel maps to one unit.
                btnObjSet[btnObjSet.Count - 1].clearImgSpr
                    = Sprite.Create(Singleton<DataBase>.GetInstance.normalMapAtlas
                    , rec
                    , new Vector2(0.5f, 0.5f)
                    , 1f);
            }
        }

        // A cleared map, or test mode, shows every piece with its crop and skips the lines and
        // per-piece keys.
        if (PlayerPrefs.HasKey(key) || DataBase.testMode)
        {
            // 지역이 클리어 되어있을 경우
            mapName.text = mapData.name[Singleton<DataBase>.GetInstance.CurrentLanguage];
            for (int i = 0; i < btnObjSet.Count; i++)
            {
                btnObjSet[i].InvisableSetting(i + 1);
            }
            return;
        }

        // Divider lines are drawn only for an unfinished map.
        LineSetting();
        // 지역이 클리어 되어있지 않을 경우
        int clearCount = 0;
        for (int i = 1; i <= btnObjSet.Count; i++)
        {
            string clearKey = key + "_" + i;
            if (PlayerPrefs.HasKey(clearKey))
            {
                btnObjSet[i - 1].ClearSetting(i);
                clearCount++;

                // When the piece recorded as last played (bigMapZoneNum equals i) is now cleared,
                // DataBase.stageClr is reset to false.
                if(Singleton<DataBase>.GetInstance.curStage == key
                  && Singleton<DataBase>.GetInstance.bigMapZoneNum == i
                  && Singleton<DataBase>.GetInstance.stageClr)
                {
                    Singleton<DataBase>.GetInstance.stageClr = false;
                }

            }
            else if(PlayerPrefs.HasKey("Save_" + clearKey))
            {
                btnObjSet[i - 1].NonClearSetting(true, i);
            }
            else
            {
                btnObjSet[i - 1].NonClearSetting(false, i);
            }
        }

        // With no buttons, clearCount 0 equals the count 0 and this branch also runs.
        if (clearCount == btnObjSet.Count)
        {
            // 지역을 클리어(싹 다 클리어) 했을 경우
            MapClearEvent();
        }
        else
        {
            mapName.text = clearCount.ToString() + " / " + btnObjSet.Count.ToString();
        }
    }

    private void LineSetting()
    {
        myLineObjRect.sizeDelta = myBtnBgObjPos.sizeDelta;
        myLineObjRect.anchoredPosition = myBtnBgObjPos.anchoredPosition;

        int width = mapData.width / mapData.size;
        int height = mapData.height / mapData.size;
        // Line spacing is the longer background side over the larger piece count; e.g. a 400x200
        // background with 4x2 pieces gives 100, so vertical lines sit at x 100, 200 and 300 and
        // one horizontal line sits at y 100.
        float lineMax = width > height ? width : height;
        float btnBgMax = myBtnBgObjPos.sizeDelta.x > myBtnBgObjPos.sizeDelta.y ? myBtnBgObjPos.sizeDelta.x : myBtnBgObjPos.sizeDelta.y;
        float ratio = btnBgMax / lineMax;
        // Vertical line thickness is 1280 over screen width, e.g. 1 unit on a 1280-wide screen;
        // horizontal lines use 1920 over screen height below.
        float pixcel = 1280f / Screen.width;

        for (int i = 1; i < width; i++)
        {
            heightLineSet.Add(Instantiate(bigMapLineObj_H, myLineObjRect.transform)
                .GetComponent<RectTransform>());
            heightLineSet[i - 1].anchoredPosition = new Vector2(ratio * i, 0);
            heightLineSet[i - 1].sizeDelta = new Vector2(pixcel, myLineObjRect.sizeDelta.y);
            
            heightLineSet[i - 1].gameObject.GetComponent<Image>().color = Color.white;
        }

        pixcel = 1920f / Screen.height;

        for (int i = 1; i < height; i++)
        {
            widthLineSet.Add(Instantiate(bigMapLineObj_W, myLineObjRect.transform)
                .GetComponent<RectTransform>());
            widthLineSet[i - 1].anchoredPosition = new Vector2(0, ratio * i);
            widthLineSet[i - 1].sizeDelta = new Vector2(myLineObjRect.sizeDelta.x, pixcel);
            widthLineSet[i - 1].gameObject.GetComponent<Image>().color = Color.white;
        }

    }

    private void DestroyLineObj()
    {
        if (heightLineSet != null)
        {
            foreach (RectTransform r in heightLineSet)
            {
                Destroy(r.gameObject);
            }
            heightLineSet.Clear();
        }
        if (widthLineSet != null)
        {
            foreach (RectTransform r in widthLineSet)
            {
                Destroy(r.gameObject);
            }
            widthLineSet.Clear();
        }
    }

    private void MapClearEvent()
    {
        mapName.text = string.Empty;
        // Saving the map key makes later opens take the cleared branch in BtnSetting.
        PlayerPrefs.SetInt(key, 1);
        mapName.DOText(mapData.name[Singleton<DataBase>.GetInstance.CurrentLanguage], 1f);

        for (int i = 0; i < btnObjSet.Count; i++)
        {
            btnObjSet[i].ClearEventSetting(i + 1);
        }
    }

    public void OnClick(int num)
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        Singleton<DataBase>.GetInstance.curStage = key;
        Singleton<DataBase>.GetInstance.curStageData = mapData;
        // The zone number is kept for the game scene and is compared with i on the next rebuild to
        // reset stageClr.
        Singleton<DataBase>.GetInstance.bigMapZoneNum = num;

        normalListManager.GameSceneOpen();
    }

    public void OpenBigMapPanel(Vector3 startPosition)
    {
        // The start position is stored on DataBase so CloseBigMapPanel can shrink the panel back
        // to the same spot.
        Singleton<DataBase>.GetInstance.bigMapAnimationStartPos = startPosition;
        myObjPos.localScale = Vector2.zero;
        myObjPos.position = startPosition;
        myGroup.alpha = 0;

        myGroup.DOKill();
        myGroup.DOFade(1, 0.4f).SetDelay(0.1f).SetEase(Ease.OutCubic);
        // The scale tween is inserted at time 0, so it runs alongside the move instead of after
        // it.
        Sequence s = DOTween.Sequence();
        s.Append(myObjPos.DOAnchorPos(new Vector2(0, 0), 0.5f).SetEase(Ease.InQuad));
        s.Insert(0f, myObjPos.DOScale(1, 0.5f).SetEase(Ease.Linear));
    }

    public void CloseBigMapPanel()
    {
        myGroup.DOKill();
        myGroup.DOFade(0, 0.4f).SetEase(Ease.InCubic);
        Singleton<DataBase>.GetInstance.popUpDelegate = null;

        Sequence s = DOTween.Sequence();
        s.Append(myObjPos.DOMove(Singleton<DataBase>.GetInstance.bigMapAnimationStartPos, 0.5f).SetEase(Ease.OutQuad));
        s.Insert(0f, myObjPos.DOScale(0, 0.5f).SetEase(Ease.Linear));
        // The panel is deactivated only after the shrink finishes, so it stays visible while it
        // animates; the next enable rebuilds the grid.
        s.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
