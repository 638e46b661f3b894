/*
 * Builds and animates the pop-up for one finale map. MapSetting sizes the panel to the map's grid
 * of cells. BtnSetting then spawns one button per cell, gives each its slice of the shared big-map
 * atlas, and picks the cleared, just-cleared or in-progress display from PlayerPrefs keys.
 * Unfinished maps also get grid lines from LineSetting. When every zone counts as done,
 * MapClearEvent stores the map key so later openings take the cleared path. OnClick hands the
 * chosen zone to DataBase and asks FinaleListManager to start the game scene, while
 * OpenBigMapPanel and CloseBigMapPanel tween the panel out of and back into the tapped position
 * stored in DataBase.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinaleBigmapManager : MonoBehaviour {

    [SerializeField] private FinaleListManager finaleListManager;
    public RectTransform myObjPos;
    private string key;
    private DataBase.MapData mapData;

    public RectTransform myRect;
    public Image myImg;
    public RectTransform myBtnBgObjRect;                                //버튼이 들어갈 부모 오브젝트
    public RectTransform myLineObjRect;                                 //선이 들어갈 부모 오브젝트
    public CanvasGroup myGroup;
    public CanvasGroup textBoxGroup;
    public Image bigMapClearIllustImg;
    public RectTransform bigMapClearIllustRect;

    public Text mapName;
    public Text mapContent;
    public Text clearNumText;

    public GameObject bigMapBtnObj;
    public GameObject bigMapLineObj_H;
    public GameObject bigMapLineObj_W;
    private GameObject eftObj;
    public GameObject getBigmapEft;
    public GameObject illustChangeBtn;

    private string nameText;
    private string contentText;

    /// <summary>
    /// Filled row by row, so the button for column k of row j sits at index j * columns + k and
    /// carries zone number index + 1.
    /// </summary>
    [HideInInspector] public List<FinaleBigmapBtn> btnObjSet = new List<FinaleBigmapBtn>();           //편 수 만큼의 버튼 오브젝트
    /// <summary>
    /// Holds the vertical divider lines, each placed along x and spanning the full height;
    /// widthLineSet holds the horizontal ones.
    /// </summary>
    private List<RectTransform> heightLineSet = new List<RectTransform>();          //높이 선 셋
    private List<RectTransform> widthLineSet = new List<RectTransform>();           //가로 선 셋
    /// <summary>
    /// Length of the panel's longer side; the shorter side is scaled from it by the map's cell
    /// ratio.
    /// </summary>
    private float bgPanelSize = 400;                                                //배경 판넬 사이즈

    private bool isClearStage;
    /// <summary>
    /// True while the illustration is faded out and the per-zone pieces are shown; BtnSetting
    /// resets it to false on every opening.
    /// </summary>
    private bool onDotmap;

    void OnEnable() {
    }

    public void BigMapSettingStart() {
        if (DataBase.GetInstance == null) {   //제작모드에서 데이터베이스가 없을 시 처리하지 않도록 함
            return;
        }
    }

    public void MapSetting(string mapKey, Sprite clearIllustSpr) {
        // While the panel is open the shared pop-up hook closes it through FinaleListManager;
        // CloseBigMapPanel clears it again.
        DataBase.GetInstance.popUpDelegate = finaleListManager.BigMapPanelOff;

        mapData = DataBase.GetInstance.mapData[mapKey];
        key = mapKey;

        bigMapClearIllustImg.sprite = clearIllustSpr;
        bigMapClearIllustImg.DOKill();
        // The illustration starts fully transparent and BtnSetting decides when and how it fades
        // in.
        bigMapClearIllustImg.color = new Color(1, 1, 1, 0);

        // An effect left from an earlier just-cleared opening is removed so it cannot play over
        // another map.
        if (eftObj != null) {
            Destroy(eftObj);
        }

        myRect.anchoredPosition = Vector2.zero;

        // The ratios are whole cell counts, because LineSetting stores the same quotients in ints,
        // so the division is integral before the float conversion; a map 600 wide and 400 high
        // with size 200 gives 3 and 2.
        float widthRatio = mapData.width / mapData.size;           //가로 / 세로 비율
        float heightRatio = mapData.height / mapData.size;

        float targetDelta = widthRatio > heightRatio ? widthRatio : heightRatio;       //어느 비율이 더 큰지 확인

        // The longer side gets bgPanelSize and the shorter side is scaled by the ratio, with 5
        // extra units on the panel but not on the illustration.
        if (widthRatio < heightRatio) {
            myRect.sizeDelta = new Vector2(widthRatio / heightRatio * bgPanelSize + 5, bgPanelSize + 5);    //+5 적용되는 마스크와, 아웃라인의 자연스러운 처리를 위한 여백 크기.
            bigMapClearIllustRect.sizeDelta = new Vector2(widthRatio / heightRatio * bgPanelSize, bgPanelSize);
        } else if (widthRatio > heightRatio) {
            myRect.sizeDelta = new Vector2(bgPanelSize + 5, heightRatio / widthRatio * bgPanelSize + 5);
            bigMapClearIllustRect.sizeDelta = new Vector2(bgPanelSize, heightRatio / widthRatio * bgPanelSize);
        } else {
            myRect.sizeDelta = new Vector2(bgPanelSize + 5, bgPanelSize + 5);
            bigMapClearIllustRect.sizeDelta = new Vector2(bgPanelSize, bgPanelSize);
        }

        float targetSize = myBtnBgObjRect.sizeDelta.x > myBtnBgObjRect.sizeDelta.y ? myBtnBgObjRect.sizeDelta.x : myBtnBgObjRect.sizeDelta.y;

        // Cell edge length is the larger side divided by the larger cell count, so if that side is
        // 400 with 3 columns, each button is about 133.3.
        float btnSize = targetSize / targetDelta;    //버튼 오브젝트가 각 칸에 들어갈 사이즈
        
        // The casts lose nothing because the ratios are already whole numbers.
        BtnSetting((int)widthRatio, (int)heightRatio, btnSize);

        // This is reset only after BtnSetting has read it, so the per-zone clear effects play only
        // on the first opening after GameSceneOpen allocated the array.
        DataBase.GetInstance.isClearBigmapStageSet = null;
    }

    /// <summary>
    /// Rebuilds the cell buttons for a _width by _height grid and chooses the display state of the
    /// whole panel; it reads mapData and key, so MapSetting must set them first.
    /// </summary>
    private void BtnSetting(int _width, int _height, float _size) {
        for (int i = 0; i < btnObjSet.Count; i++) {
            if(btnObjSet[i] != null) {
                btnObjSet[i].DestroyObj();
            }
        }

        btnObjSet.Clear();                                  //이전 버튼 오브젝트들 제거

        DestroyLineObj();                                   //선 오브젝트들 파괴

        // Removes the 5-unit margin added in MapSetting so the cells cover exactly the
        // illustration area; LineSetting later copies this size.
        Vector2 targetVec = new Vector2(myRect.sizeDelta.x - 5, myRect.sizeDelta.y - 5);   //여백은 제외한 사이즈

        myBtnBgObjRect.sizeDelta = targetVec;

        int bigMapAtlasHeight = DataBase.GetInstance.bigMapAtlas.height;        //주의: 여러 맵들에 적용될 수 있으므로 Bigmap.PNG의 크기는 고정시키는 것이 좋다.

        for (int j = 0; j < _height; j++) {
            for (int k = 0; k < _width; k++) {
                GameObject tmpObj = Instantiate(bigMapBtnObj, myBtnBgObjRect);
                tmpObj.transform.localScale = Vector3.one;
                btnObjSet.Add(tmpObj.GetComponent<FinaleBigmapBtn>());                       //맵의 칸 수 만큼 버튼 오브젝트 생성
                btnObjSet[btnObjSet.Count - 1].BtnPositionSetting(_size, k, j, this);
                // Cuts cell (k, j) from the atlas, and because yPos counts from the top but
                // texture rects count from the bottom, the row is flipped: with atlas height 1024,
                // yPos 0 and size 200, row 0 starts at y 824 and covers the top 200 pixels.
                Rect tmpRect = new Rect(new Vector2(mapData.xPos + (mapData.size * k), bigMapAtlasHeight - mapData.yPos - (mapData.size * (j + 1))), new Vector2(mapData.size, mapData.size));
                btnObjSet[btnObjSet.Count - 1].clearImgSpr = Sprite.Create(DataBase.GetInstance.bigMapAtlas, tmpRect, new Vector2(.5f, .5f), 1f);
            }
        }

        onDotmap = false;

        // The last key in the finale map list gets centered content text.
        if (key == DataBase.GetInstance.finaleBigMapData.mapKey[DataBase.GetInstance.finaleBigMapData.mapKey.Length - 1]) {      //마지막 맵일 시
            mapContent.alignment = TextAnchor.MiddleCenter;
        } else {
            mapContent.alignment = TextAnchor.MiddleLeft;
        }

        // Cleared maps draw no grid lines, because DestroyLineObj already removed them and
        // LineSetting runs only in the else branch.
        if (PlayerPrefs.HasKey(key) || DataBase.testMode) {     //클리어한 맵이거나, 테스트 모드일 시
            isClearStage = true;
            illustChangeBtn.SetActive(true);

            // stageClr is consumed here so the reveal plays once; the texts are kept in nameText
            // and contentText and are typed in later by MapNameSetting.
            if (DataBase.GetInstance.stageClr == true && DataBase.GetInstance.curStage == key) {           //클리어한 직후라면
                DataBase.GetInstance.stageClr = false;
                mapName.DOKill();
                mapName.text = string.Empty;
                mapContent.DOKill();
                mapContent.text = string.Empty;

                nameText = mapData.name[DataBase.GetInstance.CurrentLanguage];
                contentText = mapData.content[DataBase.GetInstance.CurrentLanguage];

                bigMapClearIllustImg.DOKill();
                bigMapClearIllustImg.color = new Color(1, 1, 1, 0);
                // The illustration waits 1.5 seconds, then fades in over 0.5 seconds.
                bigMapClearIllustImg.DOFade(1, 0.5f).SetDelay(1.5f);

                for (int i = 0; i < btnObjSet.Count; i++) {                                         //모든 버튼에 이펙트 효과를 적용함.
                    // Buttons receive 1-based zone numbers here and in the other setting calls.
                    btnObjSet[i].ClearInvisableSetting(i + 1);
                }

                eftObj = Instantiate(getBigmapEft, myRect);
                RectTransform tmpEftRect = eftObj.GetComponent<RectTransform>();
                // The effect is 20 units larger than the panel, 10 on each side, and is centered
                // on it.
                tmpEftRect.sizeDelta = myRect.sizeDelta + new Vector2(20, 20);

                tmpEftRect.anchoredPosition = Vector2.zero;
                // The name and content are typed in only when the effect calls back
                // MapNameSetting, so nameText and contentText must already be set above.
                tmpEftRect.gameObject.GetComponent<GetNewFinalemapEft>().getNewIllustEventOn = MapNameSetting;

            } else {
                mapName.DOKill();
                mapName.text = mapData.name[DataBase.GetInstance.CurrentLanguage];
                mapContent.DOKill();
                mapContent.text = mapData.content[DataBase.GetInstance.CurrentLanguage];

                bigMapClearIllustImg.DOKill();
                bigMapClearIllustImg.DOFade(1, 1);

                for (int i = 0; i < btnObjSet.Count; i++) {
                    btnObjSet[i].InvisableSetting(i + 1);
                }
            }

            int overlapCount = 0;                                   //일러스트 잠그기 버튼으로 CompleteDivision에 리스트가 추가되어 카운팅이 되지 않도록 함.

            // Counts the zone numbers from 1 to the button count that appear in completeDivision,
            // and the break counts a zone once even if it is listed twice.
            for (int i = 1; i <= btnObjSet.Count; i++) {
                for (int j = 0; j < mapData.completeDivision.Count; j++) {
                    if (i == mapData.completeDivision[j]) {
                        overlapCount += 1;
                        break;
                    }
                }
            }
            // With 6 zones and completeDivision {2, 5} this reads 4 / 4.
            clearNumText.text = (btnObjSet.Count - overlapCount).ToString() + " / " + (btnObjSet.Count - overlapCount).ToString();
        } else {                    //클리어하지 않은 맵일 시
            isClearStage = false;
            illustChangeBtn.SetActive(false);
            LineSetting();
            int clearCount = 0;
            int overlapCount = 0;
            int effectCount = 0;

            for (int i = 1; i <= btnObjSet.Count; i++) {        //버튼 1개 당 1개 진행
                bool isEmptyDivision = false;

                // Zones listed in completeDivision are shown empty and count as both cleared and
                // excluded, so they never block the full-clear check.
                for (int j = 0; j < mapData.completeDivision.Count; j++) {
                    if (i == mapData.completeDivision[j]) {
                        btnObjSet[i - 1].EmptySetting(i);
                        clearCount += 1;
                        overlapCount += 1;
                        isEmptyDivision = true;
                        break;
                    }
                }

                if (isEmptyDivision) {
                    continue;
                }

                string tmpKey = key + "_" + i.ToString();       //각 버튼 별 키 값. "맵 키스트링" + 숫자

                if (PlayerPrefs.HasKey(tmpKey)) {   //(key + _구역) 이 클리어한 적 있을 시

                    btnObjSet[i - 1].ClearSetting(i);
                    clearCount += 1;

                    if (DataBase.GetInstance.isClearBigmapStageSet != null && i - 1 < DataBase.GetInstance.isClearBigmapStageSet.Length) {       //버튼이 클리어했을 때의 이펙트. 방금 클리어한 버튼만 체크
                        if (DataBase.GetInstance.isClearBigmapStageSet[i - 1] == true) {
                            // If zones 2 and 4 were just flagged, their effects start at 0 and 0.2
                            // seconds.
                            btnObjSet[i - 1].ClearEventSetting(i, effectCount * 0.2f);    //0.2씩 딜레이. 차례대로 효과 나타남
                            effectCount += 1;
                        }
                    }

                    // Consumes stageClr when the zone just played is already saved as cleared.
                    if (DataBase.GetInstance.curStage == key && DataBase.GetInstance.bigMapZoneNum == i) {          //보스스테이지 진행도와 연동되는 문제를 막기 위함.
                        if (DataBase.GetInstance.stageClr == true) {
                            DataBase.GetInstance.stageClr = false;
                        }
                    }
                } else if (PlayerPrefs.HasKey("Save_" + tmpKey)) {     //save가 붙은 경우 이어서 도전하기를 가능하게 함.
                    btnObjSet[i - 1].NonClearSetting(true, i);
                } else {   //이거 말고도 찜해둔 스테이지나 스토리로 고양이를 발견한 빠른 년도 _ 번째를 진행해서 처음부터 진행하는 스테이지의 경우에도 여기서 처리된다.
                    btnObjSet[i - 1].NonClearSetting(false, i);
                }
            }

            if (clearCount == btnObjSet.Count) {   //만약 한 맵을 모두 클리어했지만 직후에 클리어했던 맵이 아닐 시(클리어 맵을 다시 열어봤을 때)

                clearNumText.text = (clearCount - overlapCount).ToString() + " / " + (btnObjSet.Count - overlapCount).ToString();
                // MapClearEvent writes the map key to PlayerPrefs, so the next opening takes the
                // cleared branch above.
                MapClearEvent();
            } else {

                mapContent.DOKill();
                mapName.DOKill();

                clearNumText.text = (clearCount - overlapCount).ToString() + " / " + (btnObjSet.Count - overlapCount).ToString();
                // Unfinished maps hide their name behind a question mark and show no description.
                mapName.text = "?";
                mapContent.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Draws the interior grid lines, widthRatio - 1 vertical and heightRatio - 1 horizontal, so a
    /// 3 by 2 grid gets vertical lines at btnSize and 2 * btnSize and one horizontal line; it must
    /// run after BtnSetting has sized myBtnBgObjRect, whose size it copies.
    /// </summary>
    private void LineSetting() {

        myLineObjRect.sizeDelta = myBtnBgObjRect.sizeDelta;

        int widthRatio = mapData.width / mapData.size;           //가로 / 세로 비율
        int heightRatio = mapData.height / mapData.size;

        float targetDelta = widthRatio > heightRatio ? widthRatio : heightRatio;       //어느 비율이 더 큰지 확인

        float targetSize = myBtnBgObjRect.sizeDelta.x > myBtnBgObjRect.sizeDelta.y ? myBtnBgObjRect.sizeDelta.x : myBtnBgObjRect.sizeDelta.y;

        float btnSize = targetSize / targetDelta;    //버튼 오브젝트가 각 칸에 들어갈 사이즈

        // Line thickness in canvas units scales with the screen width, so a screen 1920 pixels
        // wide gives 1280 / 1920, about 0.67.
        float screenPixelSize = 1280 / (float)Screen.width;                         //선 굵기를 픽셀 기준 1로 맞추기위해.

        for (int i = 1; i < widthRatio; i++) {          //높이에 생길 선 개수
            heightLineSet.Add(Instantiate(bigMapLineObj_H, myLineObjRect.transform).GetComponent<RectTransform>());
            heightLineSet[i - 1].anchoredPosition = new Vector2(btnSize * i, 0f);
            heightLineSet[i - 1].sizeDelta = new Vector2(screenPixelSize, myLineObjRect.sizeDelta.y);
        }

        // Horizontal lines measure against the screen height and 1920 instead.
        screenPixelSize = 1920 / (float)Screen.height;                         //선 굵기를 픽셀 기준 1로 맞추기위해.

        for (int j = 1; j < heightRatio; j++) {          //가로에 생길 선 개수
            widthLineSet.Add(Instantiate(bigMapLineObj_W, myLineObjRect.transform).GetComponent<RectTransform>());
            widthLineSet[j - 1].anchoredPosition = new Vector2(0f, btnSize * j);
            widthLineSet[j - 1].sizeDelta = new Vector2(myLineObjRect.sizeDelta.x, screenPixelSize);
        }
    }

    /// <summary>
    /// Called at the start of every BtnSetting so lines never pile up across openings; the lists
    /// are emptied and reused, not replaced.
    /// </summary>
    private void DestroyLineObj() {                     //생성했던 선 오브젝트들 제거
        if (heightLineSet != null) {
            foreach (RectTransform tmp in heightLineSet) {
                Destroy(tmp.gameObject);
            }
            heightLineSet.Clear();
        }
        if (widthLineSet != null) {
            foreach (RectTransform tmp in widthLineSet) {
                Destroy(tmp.gameObject);
            }
            widthLineSet.Clear();
        }
    }

    /// <summary>
    /// Runs when every zone counts as done: it stores the map key as the clear flag that
    /// EndingCheck and BtnSetting read, types the name over 1 second and the description over 5
    /// seconds after a 2-second delay, and starts the clear effect on all buttons at once.
    /// </summary>
    private void MapClearEvent() {
        mapName.DOKill();
        mapName.text = string.Empty;
        mapContent.DOKill();
        mapContent.text = string.Empty;

        PlayerPrefs.SetInt(key, 1);

        mapName.DOText(mapData.name[DataBase.GetInstance.CurrentLanguage], 1f);
        mapContent.DOText(mapData.content[DataBase.GetInstance.CurrentLanguage], 5f).SetDelay(2);

        for (int i = 0; i < btnObjSet.Count; i++) {
            btnObjSet[i].ClearEventSetting(i + 1, 0f);
        }
    }

    /// <summary>
    /// num is the 1-based zone number; curStage, curStageData and bigMapZoneNum are all set before
    /// GameSceneOpen, which reads curStageData to size the clear-flag array and then activates the
    /// preloaded scene.
    /// </summary>
    public void OnClick(int num) {                                     //버튼 클릭 함수
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);

        DataBase.GetInstance.curStage = key;
        DataBase.GetInstance.curStageData = mapData;
        DataBase.GetInstance.bigMapZoneNum = num;

        finaleListManager.GameSceneOpen();
    }

    public void IllustVisibleSetting() {                      //일러스트 잠금을 위한 회색 오브젝트 처리
        if (isClearStage == false) {                        //클리어하지 않은 맵은 제외
            return;
        }
        // Each call flips the state, fading the illustration out over 1 second when the pieces are
        // shown and back in when they are hidden, and passes the new state with each zero-based
        // index to every button.
        onDotmap = !onDotmap;
        bigMapClearIllustImg.DOKill();
        if (onDotmap == false) {
            bigMapClearIllustImg.DOFade(1, 1);
        } else {
            bigMapClearIllustImg.DOFade(0, 1);
        }

        for (int i = 0; i < btnObjSet.Count; i++) {
            btnObjSet[i].VisibleSetting(onDotmap, i);
        }
    }

    /// <summary>
    /// Stores the tapped position so CloseBigMapPanel can shrink back to it; the panel grows from
    /// scale 0 there to full size while moving to anchored position (0, 140) over 0.5 seconds, and
    /// the backdrop fades to half opacity.
    /// </summary>
    public void OpenBigMapPanel(Vector3 startPosition) {
        DataBase.GetInstance.bigMapAnimationStartPos = startPosition;

        myImg.DOKill();
        myImg.color = Color.clear;
        myImg.DOFade(.5f, .8f);

        myObjPos.localScale = Vector2.zero;
        myObjPos.position = startPosition;
        myGroup.alpha = 0f;
        myGroup.DOKill();
        myGroup.DOFade(1, .4f).SetDelay(.1f).SetEase(Ease.OutCubic);
        textBoxGroup.alpha = 0f;
        textBoxGroup.DOKill();
        textBoxGroup.DOFade(1, .8f).SetEase(Ease.OutCubic);

        Sequence sequenceScale = DOTween.Sequence();
        sequenceScale.Append(myObjPos.DOAnchorPos(new Vector2(0, 140), .5f).SetEase(Ease.InQuad));
        sequenceScale.Insert(0, myObjPos.DOScale(1, .5f).SetEase(Ease.Linear));
    }

    /// <summary>
    /// Reverses the opening tween and clears the pop-up hook set in MapSetting; only when the tween
    /// completes does it run EndingCheck and deactivate the panel.
    /// </summary>
    public void CloseBigMapPanel() {
        myGroup.DOKill();
        myGroup.DOFade(0, .4f).SetEase(Ease.InCubic);
        textBoxGroup.DOKill();
        textBoxGroup.DOFade(0, .4f).SetEase(Ease.InCubic);
        myImg.DOKill();
        myImg.DOFade(0, .4f);

        DataBase.GetInstance.popUpDelegate = null;

        Sequence sequenceScale = DOTween.Sequence();
        sequenceScale.Append(myObjPos.DOMove(DataBase.GetInstance.bigMapAnimationStartPos, .5f).SetEase(Ease.OutQuad));
        sequenceScale.Insert(0, myObjPos.DOScale(0, .5f).SetEase(Ease.Linear)).OnComplete(() => {
            finaleListManager.EndingCheck();
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Callback handed to the new-map effect: typing starts only when the effect invokes it, using
    /// the texts saved in BtnSetting.
    /// </summary>
    public void MapNameSetting() {
        mapName.DOKill();
        mapName.DOText(nameText, 1.5f);
        mapContent.DOKill();
        mapContent.DOText(contentText, 5f).SetDelay(2);
    }
}
