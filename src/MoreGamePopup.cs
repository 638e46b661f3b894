/*
 * Opens and closes a popup listing other games, with a background fade and a tween that grows the
 * popup out of a button. PopupOn records in PlayerPrefs that it was shown, arranges the buttons by
 * language, and registers PopupOff as the shared popup delegate. PopupOff reverses the tweens and
 * clears the delegate once the fade ends. isPopupOn makes repeated open or close calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MoreGamePopup : MonoBehaviour
{
    [SerializeField]
    private Image fadeInOutImg;
    [SerializeField]
    private RectTransform firstStartTargetRect;
    [SerializeField]
    private RectTransform moreGamePopupRect;

    [SerializeField]
    private RectTransform bigBlockBtnRect;
    [SerializeField]
    private RectTransform survivalBtnRect;
    [SerializeField]
    private RectTransform crosswordBtnRect;

    private bool isPopupOn;

    public void PopupOn()
    {
        if (isPopupOn) return;

        gameObject.SetActive(true);

        isPopupOn = true;

        // Once this is set, MoreGameLightEft no longer plays on its own in later Start calls.
        PlayerPrefs.SetInt("MoreGamePopupOn", 1);

        ButtonSetting();

        fadeInOutImg.DOKill();
        moreGamePopupRect.DOKill();

        // Registers the close callback on DataBase; PopupOff clears it after the fade-out.
        Singleton<DataBase>.GetInstance.popUpDelegate = PopupOff;

        fadeInOutImg.color = Color.clear;
        fadeInOutImg.DOFade(0.7f, 0.5f);

        moreGamePopupRect.localScale = Vector2.zero;
        // Starts at the target button's world position, then moves to anchored (0,0) while it
        // scales up from zero.
        moreGamePopupRect.position = firstStartTargetRect.position;
        moreGamePopupRect.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.OutBack);
        moreGamePopupRect.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBack);
    }

    void ButtonSetting()
    {
        // Korean shows a third button, with three buttons 140 apart; other languages centre
        // two buttons ±90 apart.
        if(Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Korean)
        {
            crosswordBtnRect.gameObject.SetActive(true);

            bigBlockBtnRect.anchoredPosition = new Vector2(0, -125f);
            survivalBtnRect.anchoredPosition = new Vector2(-140f, -125f);
            crosswordBtnRect.anchoredPosition = new Vector2(140f, -125f);
        }
        else
        {
            crosswordBtnRect.gameObject.SetActive(false);

            bigBlockBtnRect.anchoredPosition = new Vector2(90f, -125f);
            survivalBtnRect.anchoredPosition = new Vector2(-90f, -125f);
        }
    }

    /// <summary>
    /// addNum selects which store page to open; values outside 0 to 3 do nothing.
    /// </summary>
    public void AdClickEvent(int addNum)
    {
        switch (addNum)
        {
            case 0:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.alnodex.lineart");
                break;
            case 1:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.alnodex.bigblock");
                break;
            case 2:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.jaldaza.picrosssurvival");
                break;
            case 3:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.alnodex.crosswordclassic");
                break;
        }
    }

    public void PopupOff()
    {
        if (!isPopupOn) return;

        isPopupOn = false;

        fadeInOutImg.DOKill();
        moreGamePopupRect.DOKill();

        moreGamePopupRect.DOMove(firstStartTargetRect.position, 0.5f).SetEase(Ease.InBack);
        moreGamePopupRect.DOScale(Vector2.zero, 0.5f).SetEase(Ease.InBack);
        // The fade runs 0.05 s longer than the move and scale, so the object deactivates after
        // both have finished.
        fadeInOutImg.DOFade(0f, 0.55f).OnComplete(()=> { 
            Singleton<DataBase>.GetInstance.popUpDelegate = null;
            gameObject.SetActive(false);
        });
    }
}
