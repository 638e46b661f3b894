/*
 * Drives one illustration button in the collection scene. ButtonSetting stores the button's index,
 * character, chapter, stage and clear state and shows its sprite. A click then pushes that
 * selection into CollectionSceneManager and its popup manager: IllustPanelOn opens the popup, and
 * IllustImageChange switches the picture while the popup is already open.
 */
using UnityEngine;
using UnityEngine.UI;

public class IllustBtn : MonoBehaviour {

    public CollectionSceneManager collectionSceneManager;
    public Image btnImg;
    public RectTransform btnRect;
    public int myBtnNum;

    bool isClear;
    public DataBase.CHARACTER myChar;
    public int chapterNum;
    public int stageNum;

    /// <summary>
    /// SetNativeSize runs before the width test, so the test sees the new sprite's own width.
    /// Cleared buttons get a small offset, for example (3.5, -6.5) for a sprite 150 wide; uncleared
    /// buttons keep their current position.
    /// </summary>
    public void ButtonSetting(int btnNum, 
        int chapterNum, int stageNum, bool isClear, 
        Sprite btnImgSpr, DataBase.CHARACTER myChar) {

        myBtnNum = btnNum;
        btnImg.sprite = btnImgSpr;
        btnImg.SetNativeSize();

        this.myChar = myChar;
        this.chapterNum = chapterNum;
        this.stageNum = stageNum;
        this.isClear = isClear;

        if (isClear) {
            if(btnRect.sizeDelta.x < 200) {
                btnRect.anchoredPosition = new Vector2(3.5f, -6.5f);
            }
            else {
                btnRect.anchoredPosition = new Vector2(6f, -6f);
            }
        }
    }

    /// <summary>
    /// Sets both startPopupChar and curPopupChar to this button's character. The popup object is
    /// activated before it is asked to show the picture.
    /// </summary>
    public void IllustPanelOn() {
        Singleton<SoundManager>.GetInstance.ButtonClick();

        collectionSceneManager.curPopupNum = myBtnNum;
        collectionSceneManager.startPopupChar = myChar;
        collectionSceneManager.curPopupChar = myChar;
        collectionSceneManager.collectionPopupManager.gameObject.SetActive(true);
        collectionSceneManager.collectionPopupManager.IllustPopupOn(myChar, chapterNum, stageNum, isClear); //본 스테이지

        collectionSceneManager.IllustNumberChange();
    }

    /// <summary>
    /// Changes only curPopupChar, so startPopupChar still holds the character that opened the
    /// popup.
    /// </summary>
    public void IllustImageChange() {
        collectionSceneManager.curPopupNum = myBtnNum;
        collectionSceneManager.curPopupChar = myChar;
        collectionSceneManager.collectionPopupManager.IllustChange(myChar, chapterNum, stageNum, isClear); //본 스테이지

        collectionSceneManager.IllustNumberChange();
    }
}
