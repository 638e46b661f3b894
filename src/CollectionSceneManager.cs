/*
 * Runs the collection book scene. On Start it records the scene the book was opened from, fades in
 * and sets up each illustration button from saved clear records. On exit it fades out and loads
 * the earlier scene. The shown illustration is tracked in curPopupChar and curPopupNum, which
 * swipes and arrow buttons use to step through the deer or wolf set and on into the finale set,
 * updating the page counter and arrow visibility.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CollectionSceneManager : MonoBehaviour {

    public IllustBtn[] deerBtnSet;
    public IllustBtn[] wolfBtnSet;
    public IllustBtn[] finaleBtnSet;

    public Sprite[] deerBtnSprSet;
    public Sprite[] wolfBtnSprSet;
    public Sprite[] finaleBtnSprSet;

    public Sprite deerLockSpr;
    public Sprite wolfLockSpr;
    public Sprite finaleLockSpr;

    public Image fadeinImg;
    public CollectionPopupManager collectionPopupManager;
    // =========================
    private bool goSceneChange;

    /// <summary>
    /// Index of the shown illustration within its character's button array, read by the navigation
    /// and counter methods.
    /// </summary>
    public int curPopupNum;
    public DataBase.CHARACTER startPopupChar;
    public DataBase.CHARACTER curPopupChar;

    public Text curIllustNumText;
    public GameObject nextBtnObj;
    public GameObject prevBtnObj;

    private void Start() {
        // Recorded before curScene is overwritten so the exit fade can choose between FinaleScene
        // and MainScene; coming back from the intro keeps the screen the book was opened from.
        if (Singleton<DataBase>.GetInstance.curScene != DataBase.SCENE.CollectionBook)
            Singleton<DataBase>.GetInstance.prevScene = Singleton<DataBase>.GetInstance.curScene;
        Singleton<DataBase>.GetInstance.curScene = DataBase.SCENE.CollectionBook;
        Singleton<DataBase>.GetInstance.backButtonClickDelegate = ReturnMenu;

        // Drag threshold of half a centimetre in pixels, since dpi / 2.54 is pixels per
        // centimetre; at 320 dpi, 0.5 * 320 / 2.54 ≈ 62.99, truncated to 62.
        EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
        StartFadeInOut(true);
        IllustBtnSetting();
    }

    private void Update() {
        // Escape goes to DataBase.BackButtonClickEvent; Start registered ReturnMenu as the
        // back-button delegate.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Singleton<DataBase>.GetInstance.BackButtonClickEvent();
        }
    }

    /// <summary>
    /// btnCnt runs over every stage of every chapter, so buttons are numbered across chapters: with
    /// chapters of 3 and 4 stages, the second chapter's first stage gets button 3. A stage counts
    /// as cleared when PlayerPrefs holds its map key; cleared buttons get the sprite at the same
    /// index, others the lock sprite.
    /// </summary>
    private void IllustBtnSetting() {

        // 순록 일러스트 버튼
        int btnCnt = 0;

        for (int i = 0; i < Singleton<DataBase>.GetInstance.deerBigMapData.Length; i++) {
            for (int j = 0; j < Singleton<DataBase>.GetInstance.deerBigMapData[i].mapKey.Length; j++) {

                if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.deerBigMapData[i].mapKey[j])) {
                    // 클리어 여부를 전달 ( true일 경우 일러스트 ON )
                    deerBtnSet[btnCnt].ButtonSetting(btnCnt, i, j, true, deerBtnSprSet[btnCnt], DataBase.CHARACTER.Deer);
                }
                else {
                    deerBtnSet[btnCnt].ButtonSetting(btnCnt, i, j, false, deerLockSpr, DataBase.CHARACTER.Deer);
                }

                btnCnt++;
            }
        }

        // 늑대 일러스트 버튼
        btnCnt = 0;

        for (int i = 0; i < Singleton<DataBase>.GetInstance.wolfBigMapData.Length; i++) {
            for (int j = 0; j < Singleton<DataBase>.GetInstance.wolfBigMapData[i].mapKey.Length; j++) {

                if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.wolfBigMapData[i].mapKey[j])) {
                    wolfBtnSet[btnCnt].ButtonSetting(btnCnt, i, j, true, wolfBtnSprSet[btnCnt], DataBase.CHARACTER.Wolf);
                }
                else {
                    wolfBtnSet[btnCnt].ButtonSetting(btnCnt, i, j, false, wolfLockSpr, DataBase.CHARACTER.Wolf);
                }

                btnCnt++;
            }
        }

        // 피날레 일러스트 버튼
        btnCnt = 0;

        for (int i = 0; i < Singleton<DataBase>.GetInstance.finaleBigMapData.mapKey.Length; i++) {
            if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.finaleBigMapData.mapKey[i])) {
                // Finale buttons pass chapter 0 because the finale data has a single chapter.
                finaleBtnSet[btnCnt].ButtonSetting(btnCnt, 0, i, true, finaleBtnSprSet[btnCnt], DataBase.CHARACTER.Together);
            }
            else {
                finaleBtnSet[btnCnt].ButtonSetting(btnCnt, 0, i, false, finaleLockSpr, DataBase.CHARACTER.Together);
            }

            btnCnt++;
        }
    }

    public void ReturnMenu() {
        Singleton<SoundManager>.GetInstance.ButtonClick();
        StartFadeInOut(false);
    }

    public void GoIntroScene() {
        if (goSceneChange) {
            return;
        }
        else {
            Singleton<SoundManager>.GetInstance.ButtonClick();
            goSceneChange = true;
            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = new Color(1f, 1f, 1f, 0f);
            fadeinImg.DOKill();
            fadeinImg.DOFade(1f, 0.5f).OnComplete(() => {
                SceneManager.LoadScene("IntroScene");
            });
        }
    }

    /// <summary>
    /// true hides the white overlay by fading it out; false fades it in, then loads FinaleScene if
    /// the book was opened from FinaleList and MainScene otherwise.
    /// </summary>
    private void StartFadeInOut(bool isFadeIn) {

        if (isFadeIn) {
            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = Color.white;
            fadeinImg.DOKill();
            fadeinImg.DOFade(0f, 0.5f).OnComplete(() => {
                fadeinImg.gameObject.SetActive(false);
            });
        }
        else {
            if (goSceneChange) {
                return;
            }
            goSceneChange = true;
            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = new Color(1f, 1f, 1f, 0f);
            fadeinImg.DOKill();
            fadeinImg.DOFade(1f, 0.5f).OnComplete(() => {
                if (Singleton<DataBase>.GetInstance.prevScene == DataBase.SCENE.FinaleList) {             // 일러스트 메뉴일 경우
                    SceneManager.LoadScene("FinaleScene");  
                }
                else {
                    SceneManager.LoadScene("MainScene");                                // 인게임 진입시
                }
            });
        }
    }

    /// <summary>
    /// The first deer or wolf illustration hides Previous, the last finale illustration hides Next,
    /// and other positions show both. At finale index 0 the arrows are left unchanged.
    /// </summary>
    public void IllustBtnChange() {

        // 첫 순록 이미지 진입                       첫 늑대 진입
        if (curPopupNum == 0) {
            if (curPopupChar == DataBase.CHARACTER.Deer || curPopupChar == DataBase.CHARACTER.Wolf) {
                prevBtnObj.SetActive(false);
                nextBtnObj.SetActive(true);
            }
        }
        // 마지막 피날레에 진입했을 경우
        else if (curPopupNum == finaleBtnSet.Length - 1 && curPopupChar == DataBase.CHARACTER.Together) {
            nextBtnObj.SetActive(false);
            prevBtnObj.SetActive(true);
        }
        else {
            nextBtnObj.SetActive(true);
            prevBtnObj.SetActive(true);
        }
    }

    public void IllustNumberChange() {
        // The total is the deer count plus the finale count, whichever character is shown; finale
        // positions are offset by the deer count, so with 12 deer and 3 finale, finale index 1
        // shows 14 / 15.
        int maxNum = deerBtnSet.Length + finaleBtnSet.Length;       // 총 갯수

        int illstNum = 0;
        if (curPopupChar == DataBase.CHARACTER.Together) {
            illstNum = deerBtnSet.Length + curPopupNum;
        }
        else {
            illstNum = curPopupNum;
        }

        illstNum++;

        curIllustNumText.text = illstNum.ToString() + " / " + maxNum.ToString();

        IllustBtnChange();
    }

    /// <summary>
    /// Steps one illustration by calling IllustImageChange on the neighbouring button. Deer and
    /// wolf each continue into the finale after their last entry, and stepping back from the first
    /// finale uses startPopupChar to pick the set to return to.
    /// </summary>
    public void IllustChangeBtn(bool isNext) {

        // Going back from index 0 is ignored for deer and wolf, which have no earlier entry.
        if (curPopupNum == 0 && isNext == false) {

            if (curPopupChar == DataBase.CHARACTER.Deer || curPopupChar == DataBase.CHARACTER.Wolf) {
                return;
            }

            else {
                // A popup opened from a finale button has no deer or wolf origin, so it steps back
                // into the deer set and records Deer as the start.
                if (startPopupChar == DataBase.CHARACTER.Together) {
                    startPopupChar = DataBase.CHARACTER.Deer;
                    deerBtnSet[deerBtnSet.Length - 1].IllustImageChange();
                }

                else if (startPopupChar == DataBase.CHARACTER.Wolf) {
                    wolfBtnSet[deerBtnSet.Length - 1].IllustImageChange();
                }
                else {
                    deerBtnSet[deerBtnSet.Length - 1].IllustImageChange();
                }
            }
        }

        // 순록일 때
        else if (curPopupChar == DataBase.CHARACTER.Deer) {
            if (curPopupNum == deerBtnSet.Length - 1 && isNext == true) {
                finaleBtnSet[0].IllustImageChange();
            }
            else if (isNext == true) {
                deerBtnSet[curPopupNum + 1].IllustImageChange();
            }
            else {
                deerBtnSet[curPopupNum - 1].IllustImageChange();
            }
        }

        else if (curPopupChar == DataBase.CHARACTER.Wolf) {
            if (curPopupNum == wolfBtnSet.Length - 1 && isNext == true) {
                finaleBtnSet[0].IllustImageChange();
            }
            else if (isNext == true) {
                wolfBtnSet[curPopupNum + 1].IllustImageChange();
            }
            else {
                wolfBtnSet[curPopupNum - 1].IllustImageChange();
            }
        }

        else if (curPopupChar == DataBase.CHARACTER.Together) {
            // The last finale illustration has no next entry, so the request is ignored.
            if (curPopupNum == finaleBtnSet.Length - 1 && isNext == true) {
                return;
            }

            if (isNext == true) {
                finaleBtnSet[curPopupNum + 1].IllustImageChange();
            }
            else {
                finaleBtnSet[curPopupNum - 1].IllustImageChange();
            }

        }
    }

}
