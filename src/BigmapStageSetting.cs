/*
 * Builds and controls one big-map panel: a grid of BigMapBtn cells cut from a shared atlas,
 * separator lines, a clear illustration, and the map's name and description. MapSetting reads the
 * map's entry from DataBase, sizes the panel to the map's aspect ratio and calls BtnSetting.
 * BtnSetting destroys the old cells and lines, creates one cell per grid square with its sprite
 * slice, then picks each cell's state from PlayerPrefs keys and DataBase flags. A fully cleared
 * map shows the illustration, and a partly cleared one shows lines and per-cell states. Cell
 * clicks return to OnClick, which stores the choice in DataBase and asks the list manager to open
 * the game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigmapStageSetting : MonoBehaviour
{
    [SerializeField] BigmapListManager bigmapListManager;

    /// <summary>
    /// Map key; it is also the PlayerPrefs key for a cleared map, with "_N" suffixes for cleared
    /// cells and a "Save_" prefix for saved ones.
    /// </summary>
    string key;
    DataBase.MapData mapData;
    public RectTransform myRect;
    public RectTransform myBtnBgObjRect;
    public RectTransform myLineObjRect;
    public CanvasGroup myGroup;
    [HideInInspector] public List<BigMapBtn> btnObjSet = new List<BigMapBtn>();
    List<RectTransform> heightLineSet = new List<RectTransform>();
    List<RectTransform> widthLineSet = new List<RectTransform>();
    /// <summary>
    /// Length of the panel's longer side; MapSetting scales the shorter side from it by the map's
    /// aspect ratio.
    /// </summary>
    float bgPanelSize = 400.0f;
    public Image bigMapClearIllustImg;
    public RectTransform bigMapClearIllustRect; 
    public Text mapName;
    public Text mapContent;

    public Text clearNumText;

    public GameObject bigMapBtnObj;
    public GameObject getBigmapEft;
    public GameObject illustChangeBtn;
    public GameObject bigMapLineObj_H;
    public GameObject bigMapLineObj_W;
    /// <summary>
    /// Reveal effect spawned when a just-cleared map is first shown; it is destroyed on the next
    /// MapSetting.
    /// </summary>
    GameObject eftObj;

    /// <summary>
    /// Name and description held back until the effect's event calls MapNameSetting.
    /// </summary>
    string nameText;
    string contentText;

    bool isClearStage = false;
    /// <summary>
    /// Whether the cell grid is shown over the illustration; it is reset on each rebuild and
    /// flipped by IllustVisibleSetting.
    /// </summary>
    bool onDotmap = false;

    void OnEnable()
    {
        
    }
    
    public void BigMapSettingStart()
    {
        if (DataBase.GetInstance == null) {
            return;
        }
    }

    public void MapSetting(string mapKey, Sprite clearIllustSpr)
    {
        // The dictionary indexer throws if mapKey is missing, before any panel state changes.
        mapData = DataBase.GetInstance.mapData[mapKey];
        key = mapKey;
        bigMapClearIllustImg.sprite = clearIllustSpr;
        bigMapClearIllustImg.DOKill();
        bigMapClearIllustImg.color = new Color(1, 1, 1, 0);
        
        mapName.DOKill();
        mapContent.DOKill();

        // A leftover effect gets the same list-manager check its event would have made, and is
        // then destroyed.
        if(eftObj != null) {
            bigmapListManager.GetNewIllustCheck();
            Destroy(eftObj);
        }

        myRect.anchoredPosition = new Vector2(0, 15);
        float btnData_W = mapData.width / mapData.size;
        float btnData_H = mapData.height / mapData.size;
        float maxData = btnData_W > btnData_H ? btnData_W : btnData_H;

        // The longer side gets bgPanelSize and the other is scaled to match; 3 columns by 4 rows
        // gives 300 x 400 for the illustration and 305 x 405 for the panel. BtnSetting subtracts
        // the extra 5 for the cell area.
        if (btnData_W < btnData_H) {
            myRect.sizeDelta = new Vector2(btnData_W / btnData_H * bgPanelSize + 5.0f, bgPanelSize + 5.0f);
            bigMapClearIllustRect.sizeDelta = new Vector2(btnData_W / btnData_H * bgPanelSize, bgPanelSize);
        }
        else if (btnData_W > btnData_H) {
            myRect.sizeDelta = new Vector2(bgPanelSize + 5.0f, btnData_H / btnData_W * bgPanelSize + 5.0f);
            bigMapClearIllustRect.sizeDelta = new Vector2(bgPanelSize, btnData_H / btnData_W * bgPanelSize);
        }
        else {
            myRect.sizeDelta = new Vector2(bgPanelSize + 5.0f, bgPanelSize + 5.0f);
            bigMapClearIllustRect.sizeDelta = new Vector2(bgPanelSize, bgPanelSize);
        }

        float bgObjSizeMax = myBtnBgObjRect.sizeDelta.x > myBtnBgObjRect.sizeDelta.y ? myBtnBgObjRect.sizeDelta.x : myBtnBgObjRect.sizeDelta.y;        
        
        // The cell size divides the cell area's longer side by the larger grid dimension so the
        // whole grid fits; for example, 400 across 4 rows gives 100.
        float size = bgObjSizeMax / maxData;

        BtnSetting((int)btnData_W, (int)btnData_H, size);
        // The per-cell clear flags have been read by BtnSetting, so they are dropped here and the
        // clear animations play only once.
        DataBase.GetInstance.isClearBigmapStageSet = null;
    }

    void BtnSetting(int _width, int _height, float _size)
    {
        // Old cells and lines are torn down first so a rebuild leaves no extra children.
        for(int i = 0; i < btnObjSet.Count; ++i) {   
            if (btnObjSet[i] != null) {
                btnObjSet[i].DestroyObj();
            }         
        }
        btnObjSet.Clear();
        DestroyLineObj();

        // 스테이지 버튼 서클 사이즈 설정
        Vector2 bgSize = new Vector2(myRect.sizeDelta.x - 5.0f, myRect.sizeDelta.y - 5.0f);
        myBtnBgObjRect.sizeDelta = bgSize;

        // 스테이지 버튼의 자르기 시작 지점 설정
        int atlasHeight = DataBase.GetInstance.bigMapAtlas.height;
        
        for(int heightPos = 0; heightPos < _height; ++heightPos){
            for(int widthPos = 0; widthPos < _width; ++widthPos){
                GameObject obj = Instantiate(bigMapBtnObj, myBtnBgObjRect);
                obj.transform.localScale = Vector3.one;
                BigMapBtn button = obj.GetComponent<BigMapBtn>();
                btnObjSet.Add(button);
                btnObjSet[btnObjSet.Count - 1].BtnPositionSetting(_size, widthPos, heightPos, this);
                // For example, atlas height 1024, yPos 0, size 64 and row 0 give y 960, the top
                // slice.
                Rect rectData = new Rect(new Vector2((float)(mapData.xPos + mapData.size * widthPos), (float)(atlasHeight - mapData.yPos - mapData.size * (heightPos + 1)))
                                        , new Vector2((float)mapData.size, (float)mapData.size));
                btnObjSet[btnObjSet.Count - 1].clearImgSpr = Sprite.Create(DataBase.GetInstance.bigMapAtlas, rectData, new Vector2(0.5f, 0.5f), 1);
            }
        }   
        
        onDotmap = false;

        // A map-level key in PlayerPrefs, or test mode, means the whole map is cleared.
        if(PlayerPrefs.HasKey(key) || DataBase.testMode) {
            isClearStage = true;
            illustChangeBtn.SetActive(true);
            // The map just cleared in the game scene gets a one-time reveal; resetting stageClr
            // makes later openings show the plain cleared view.
            if (DataBase.GetInstance.stageClr && DataBase.GetInstance.curStage == key) {
                // 스테이지를 클리어했었는데 연출을 아직 하지 못했을 때
                DataBase.GetInstance.stageClr = false;

                mapName.DOKill();
                mapContent.DOKill();
                mapName.text = string.Empty;
                mapContent.text = string.Empty;
                nameText = mapData.name[DataBase.GetInstance.CurrentLanguage];
                contentText = mapData.content[DataBase.GetInstance.CurrentLanguage];              
                
                bigMapClearIllustImg.DOKill();
                bigMapClearIllustImg.color = new Color(1, 1, 1, 0);
                bigMapClearIllustImg.DOFade(1, 0.5f).SetDelay(1.5f);
                
                for (int i = 0; i < btnObjSet.Count; ++i) {
                    // Cell numbers are 1-based to match completeDivision and the per-cell keys.
                    btnObjSet[i].ClearInvisableSetting(i + 1);
                }

                eftObj = Instantiate(getBigmapEft, this.transform);

                RectTransform rect = eftObj.GetComponent<RectTransform>();                
                rect.sizeDelta = myRect.sizeDelta + new Vector2(20.0f, 20.0f);
                rect.anchoredPosition = Vector2.zero;
                // Plain assignment replaces any earlier subscribers before MapNameSetting is
                // added, so the effect triggers the list check and then the typed name.
                eftObj.GetComponent<GetNewBigmapEft>().getNewIllustEventOn = bigmapListManager.GetNewIllustCheck;
                eftObj.GetComponent<GetNewBigmapEft>().getNewIllustEventOn += MapNameSetting;
            }
            else {
                mapName.DOKill();
                mapName.text = mapData.name[DataBase.GetInstance.CurrentLanguage];
                mapContent.text = mapData.content[DataBase.GetInstance.CurrentLanguage];

                bigMapClearIllustImg.DOKill();
                bigMapClearIllustImg.DOFade(1, 1.0f);
                
                for (int i = 0; i < btnObjSet.Count; ++i) {
                    btnObjSet[i].InvisableSetting(i + 1);
                }
            }
            
            int clearNum = 0;
            // The break counts a cell once even if completeDivision lists it twice.
            for (int i = 1; i <= btnObjSet.Count; ++i) {
                for (int j = 0; j < mapData.completeDivision.Count; ++j) {
                    if (i == mapData.completeDivision[j]) {
                        clearNum++;
                        break;
                    }
                }
            }            
            // Both sides show the number of non-empty cells; 12 cells with 2 empty gives "10 /
            // 10".
            clearNumText.text = (btnObjSet.Count - clearNum).ToString() + " / " + (btnObjSet.Count - clearNum).ToString();
        }
        else {
            isClearStage = false;
            illustChangeBtn.SetActive(false);

            // Separator lines are drawn only for maps that are not yet fully cleared.
            LineSetting();
            int clearNum = 0;
            int emptyZoneNum = 0;
            int delayCount = 0;

            for (int i = 1; i <= btnObjSet.Count; ++i) {
                bool isEmptyZone = false;
                for (int j = 0; j < mapData.completeDivision.Count; ++j) {
                    if (i == mapData.completeDivision[j]) {
                        // Cells listed in completeDivision are empty tiles and count toward
                        // clearNum, so a map with only empty and cleared cells is complete.
                        btnObjSet[i - 1].EmptySetting(i);
                        clearNum++;
                        emptyZoneNum++;
                        isEmptyZone = true;
                        break;
                    }
                }
                if (isEmptyZone) {
                    continue;
                }
                
                // The per-cell key is the map key plus "_" and the cell number; map "A", cell 3
                // gives "A_3".
                string _key = key + "_" + i.ToString();
                if(PlayerPrefs.HasKey(_key)) {
                    btnObjSet[i - 1].ClearSetting(i);
                    clearNum++;

                    // 작은 맵 클리어 연출
                    if (DataBase.GetInstance.isClearBigmapStageSet != null &&
                        i - 1 < DataBase.GetInstance.isClearBigmapStageSet.Length &&
                        DataBase.GetInstance.isClearBigmapStageSet[i - 1] == true) {
                            btnObjSet[i - 1].ClearEventSetting(i, delayCount * 0.2f);
                            delayCount += 1;
                    }

                    // 스테이지 자동 클리어
                    if (DataBase.GetInstance.curStage == key &&
                        DataBase.GetInstance.bigMapZoneNum == i) {
                        if (DataBase.GetInstance.stageClr) {
                            DataBase.GetInstance.stageClr = false;
                        }
                    }
                }    
                else if (PlayerPrefs.HasKey("Save_" + _key)) {
                    btnObjSet[i - 1].NonClearSetting(true, i);
                }        
                else {
                    btnObjSet[i - 1].NonClearSetting(false, i);
                }           
            }
            
            // Every cell is cleared or empty, so the map is completed right away.
            if (clearNum == btnObjSet.Count) {
                clearNumText.text = (clearNum - emptyZoneNum).ToString() + " / " + (btnObjSet.Count - emptyZoneNum).ToString();
                MapClearEvent();
            }
            else {
                clearNumText.text = (clearNum - emptyZoneNum).ToString() + " / " + (btnObjSet.Count - emptyZoneNum).ToString();            
                mapName.DOKill();
                // The name stays "?" until the map is cleared.
                mapName.text = "?";                
                mapContent.DOKill();
                mapContent.text = string.Empty;
            }
        }        
    }

    void LineSetting()
    {
        myLineObjRect.sizeDelta = myBtnBgObjRect.sizeDelta;
        // Recomputes the grid and cell size the same way MapSetting does, here with integer
        // columns and rows.
        int btnData_W = mapData.width / mapData.size;
        int btnData_H = mapData.height / mapData.size;
        float maxData = btnData_W > btnData_H ? (float)btnData_W : (float)btnData_H;
        float bgObjSizeMax = myBtnBgObjRect.sizeDelta.x > myBtnBgObjRect.sizeDelta.y ? myBtnBgObjRect.sizeDelta.x : myBtnBgObjRect.sizeDelta.y;
        float size = bgObjSizeMax / maxData;
        // Line thickness shrinks as the screen grows; a screen 2560 pixels wide gives 0.5.
        float lineThickness = 1280.0f / Screen.width;
        // 기준 러인 설정
        for (int i = 1; i < btnData_W; ++i) {
            GameObject obj = Instantiate(bigMapLineObj_H, myLineObjRect.transform);
            heightLineSet.Add(obj.GetComponent<RectTransform>());
            // Index i-1 relies on DestroyLineObj having emptied the list during BtnSetting.
            heightLineSet[i - 1].anchoredPosition = new Vector2(size * i, 0);
            heightLineSet[i - 1].sizeDelta = new Vector2(lineThickness, myLineObjRect.sizeDelta.y);
        }

        lineThickness = 1920.0f / Screen.height;

        for (int i = 1; i < btnData_H; ++i) {
            GameObject obj = Instantiate(bigMapLineObj_W, myLineObjRect.transform);
            widthLineSet.Add(obj.GetComponent<RectTransform>());
            widthLineSet[i - 1].anchoredPosition = new Vector2(0, size * i);
            widthLineSet[i - 1].sizeDelta = new Vector2(myLineObjRect.sizeDelta.x, lineThickness);
        }
    }

    void DestroyLineObj()
    {
        if (heightLineSet != null) {
            foreach (var line in heightLineSet) {
                Destroy(line.gameObject);
            }
            heightLineSet.Clear();
        }

        if (widthLineSet != null) {
            foreach (var line in widthLineSet) {
                Destroy(line.gameObject);
            }
            widthLineSet.Clear();
        }
    }

    void MapClearEvent()
    {
        mapName.DOKill();
        mapName.text = string.Empty;
        mapContent.DOKill();
        mapContent.text = string.Empty;

        // Marks the map as cleared so later rebuilds take the fully cleared branch.
        PlayerPrefs.SetInt(key, 1);

        // The name types out over 1 s, then the description over the following 1 s.
        mapName.DOText(mapData.name[DataBase.GetInstance.CurrentLanguage], 1.0f);
        mapContent.DOText(mapData.content[DataBase.GetInstance.CurrentLanguage], 1.0f).SetDelay(1.0f);

        for (int i = 0; i < btnObjSet.Count; ++i) {
            btnObjSet[i].ClearEventSetting(i + 1, 0);
        }
    }    
    
    public void OnClick(int num)
    {        
        // Stores the map key, its data and the 1-based cell number in DataBase before the game
        // scene opens.
        SoundManager.GetInstance.ButtonClick();
        DataBase.GetInstance.curStage = key;
        DataBase.GetInstance.curStageData = mapData;
        DataBase.GetInstance.bigMapZoneNum = num;
        bigmapListManager.GameSceneOpen();        
    }

    public void MapNameSetting()
    {
        mapName.DOKill();
        // The name types over 1.5 s, and the description starts after 2 s and types over 5 s.
        mapName.DOText(nameText, 1.5f);
        mapContent.DOKill();
        mapContent.DOText(contentText, 5.0f).SetDelay(2.0f);
    }

    public void IllustVisibleSetting()
    {
        if (!isClearStage) {
            return;
        }

        // Each call flips between the illustration and the cell grid; cells fade in when onDotmap
        // becomes true.
        onDotmap = !onDotmap;
        
        bigMapClearIllustImg.DOKill();
        if (!onDotmap) {            
            bigMapClearIllustImg.DOFade(1, 1.0f);
        }
        else {
            bigMapClearIllustImg.DOFade(0, 1.0f);
        }
        
        for (int i = 0; i < btnObjSet.Count; ++i) {
            btnObjSet[i].VisibleSetting(onDotmap, i);
        }
    }

    public void OpenBigMapPanel(Vector3 startPosition)
    {
        // The panel fades in from transparent over 0.4 s after a 0.1 s delay, easing out.
        DataBase.GetInstance.bigMapAnimationStartPos = startPosition;
        
        myGroup.alpha = 0;
        myGroup.DOKill();
        myGroup.DOFade(1.0f, 0.4f).SetDelay(0.1f).SetEase(Ease.OutCubic);
    }

    public void CloseBigMapPanel()
    {
        myGroup.DOKill();
        myGroup.DOFade(0, 0.4f).SetEase(Ease.InCubic);
    }
}
