/*
 * Shows and hides the enlarged illustration popup with DOTween animations. IllustPopupOn resets
 * the popup, registers IllustPopupOff as the DataBase popup delegate and plays the opening tweens.
 * IllustChange fills the image and localized texts, and is called again on page turns.
 * IllustPopupOff plays the closing tweens and deactivates the object once the background fade
 * ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectionPopupManager : MonoBehaviour {

    public Image bgImage;
    public Image illustImg;
    public Image nextBtnImg;
    public Image prevBtnImg;

    public Sprite illustLockSpr;

    public CanvasGroup illustBoxCanvasGroup;
    public RectTransform exitBtn;
    public RectTransform textBoxRect;

    public Text nameText;
    public Text discText;

    // 맵의 키값이 필요하므로
    private string mapKey;
    /// <summary>
    /// Set while the close animation runs, so IllustChange and IllustPopupOff return early;
    /// IllustPopupOn clears it.
    /// </summary>
    private bool popupClose;

    public void IllustPopupOn(DataBase.CHARACTER myChar, int chapterNum, int stageNum, bool isClear) {

        popupClose = false;

        // The delegate points at IllustPopupOff until the popup closes, when IllustPopupOff sets
        // it back to null.
        Singleton<DataBase>.GetInstance.popUpDelegate = IllustPopupOff;     // 도넛 버튼        
        IllustChange(myChar, chapterNum, stageNum, isClear);              // 일러스트 변경

        // Each target is killed and reset to its start value before animating, so reopening during
        // a close starts from a known state instead of a half-faded one.
        bgImage.DOKill();
        bgImage.color = Color.clear;
        bgImage.DOFade(0.5f, 0.5f);

        nextBtnImg.DOKill();
        nextBtnImg.color = new Color(1f, 1f, 1f, 0f);
        nextBtnImg.DOFade(1f, 0.5f);

        prevBtnImg.DOKill();
        prevBtnImg.color = new Color(1f, 1f, 1f, 0f);
        prevBtnImg.DOFade(1f, 0.5f);

        exitBtn.DOKill();
        exitBtn.localScale = Vector2.zero;
        exitBtn.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        textBoxRect.DOKill();
        textBoxRect.anchoredPosition = new Vector2(0, -220f);
        textBoxRect.DOAnchorPosY(100f, 0.3f).SetEase(Ease.OutQuad);
    }

    public void IllustChange(DataBase.CHARACTER myChar, int chapterNum, int stageNum, bool isClear) {

        if (popupClose) {
            return;
        }

        if (isClear) {
            if (myChar == DataBase.CHARACTER.Deer) {
                // chapterNum picks the chapter entry and stageNum the stage within it; the map key
                // found here is then used to look up the localized name and text.
                illustImg.sprite = Singleton<DataBase>.GetInstance.deerBigMapData[chapterNum].illustSpr[stageNum];
                mapKey = Singleton<DataBase>.GetInstance.deerBigMapData[chapterNum].mapKey[stageNum];
            }

            else if (myChar == DataBase.CHARACTER.Wolf) {
                illustImg.sprite = Singleton<DataBase>.GetInstance.wolfBigMapData[chapterNum].illustSpr[stageNum];
                mapKey = Singleton<DataBase>.GetInstance.wolfBigMapData[chapterNum].mapKey[stageNum];
            }

            else if (myChar == DataBase.CHARACTER.Together) {
                // The finale data is a single entry, so chapterNum is not used here.
                illustImg.sprite = Singleton<DataBase>.GetInstance.finaleBigMapData.illustSpr[stageNum];
                mapKey = Singleton<DataBase>.GetInstance.finaleBigMapData.mapKey[stageNum];
            }

            // mapKey is the key set by the branch above; if myChar matched no branch, the previous
            // key is used.
            nameText.text = Singleton<DataBase>.GetInstance.mapData[mapKey].name[Singleton<DataBase>.GetInstance.CurrentLanguage];
            discText.text = Singleton<DataBase>.GetInstance.mapData[mapKey].content[Singleton<DataBase>.GetInstance.CurrentLanguage];
        }

        // 아직 진행하지 않았을 경우 잠그기
        else {
            illustImg.sprite = illustLockSpr;
            nameText.text = "< ? >";
            discText.text = string.Empty;
        }

        illustBoxCanvasGroup.DOKill();
        illustBoxCanvasGroup.alpha = 0f;
        illustBoxCanvasGroup.DOFade(1f, 0.5f);
    }

    public void IllustPopupOff() {

        if (popupClose) {
            return;
        }

        popupClose = true;

        Singleton<DataBase>.GetInstance.popUpDelegate = null;
        Singleton<SoundManager>.GetInstance.ButtonClick();

        bgImage.DOKill();

        nextBtnImg.DOKill();
        nextBtnImg.DOFade(0f, 0.4f);

        prevBtnImg.DOKill();
        prevBtnImg.DOFade(0f, 0.4f);

        // Only the background fade deactivates the popup, so the object stays active for the full
        // 0.4 s, past the 0.3 s scale and slide tweens.
        bgImage.DOFade(0f, 0.4f).OnComplete(() => {
            gameObject.SetActive(false);
        });


        illustBoxCanvasGroup.DOKill();
        illustBoxCanvasGroup.DOFade(0f, 0.4f);

        exitBtn.DOKill();
        exitBtn.DOScale(0f, 0.3f).SetEase(Ease.InBack);

        textBoxRect.DOKill();
        textBoxRect.DOAnchorPosY(-220f, 0.3f).SetEase(Ease.InQuad);
    }
}
