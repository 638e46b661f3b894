/*
 * One piece button in the normal big-map grid. The manager places it with BtnPositionSetting,
 * gives it a cropped sprite in clearImgSpr, then calls one of the state setters. Each setter
 * stores the 1-based piece number, sets the save marker and image, and rebinds the click so it
 * forwards that number to the manager's OnClick. ClearEventSetting fades the image in from
 * transparent, InvisableSetting and ClearSetting show the cropped sprite, and NonClearSetting
 * keeps the current sprite and shows the save marker when asked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NormalBigMapBtn : MonoBehaviour
{
    public Button myBtn;
    public RectTransform myObjPos;
    public Image myImg;
    public Image saveImg;
    private int stageNum;

    [HideInInspector]
    public NormalBigmapManager bigMapSetting;
    [HideInInspector]
    public Sprite clearImgSpr;

    public void DestroyObj()
    {
        Destroy(gameObject);
    }

    public void ClearEventSetting(int _stageNum)
    {
        stageNum = _stageNum;
        saveImg.enabled = false;
        myImg.DOKill();
        myImg.color = new Color(1, 1, 1, 0);
        myImg.DOFade(1, 1f);
        myBtn.interactable = true;
        // Removing listeners first keeps exactly one handler after repeated setup calls.
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() => { OnClick(); });
    }

    public void InvisableSetting(int _stageNum)
    {
        stageNum = _stageNum;
        saveImg.enabled = false;
        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;
        myBtn.interactable = true;
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() => { OnClick(); });
    }

    public void NonClearSetting(bool _isSave, int _stageNum)
    {
        stageNum = _stageNum;
        saveImg.enabled = _isSave;
        myImg.color = Color.white;
    
        myBtn.interactable = true;
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() => { OnClick(); });
    }

    public void ClearSetting(int _stageNum)
    {
        stageNum = _stageNum;
        saveImg.enabled = false;
        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;
        myBtn.interactable = true;
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() => { OnClick(); });
    }

    /// <summary>
    /// widthPos, heightPos 는 0부터 시작
    /// </summary>
    public void BtnPositionSetting(int widthPos, int heightPos, NormalBigmapManager _bigMapSetting)
    {
        bigMapSetting = _bigMapSetting;

        myObjPos.transform.localScale = Vector3.one;
        myObjPos.sizeDelta = new Vector2(100, 100);
        // Cells are 100 units square and run rightward and downward from the anchor, shifted by
        // one unit; e.g. widthPos 2, heightPos 1 gives (201, -101).
        myObjPos.anchoredPosition = new Vector2(
            (100 * widthPos) + 1
            , (-(100 * heightPos)) - 1
        );
    }

    public void OnClick()
    {
        // Until BtnPositionSetting has supplied a manager, clicks do nothing.
        if (bigMapSetting != null)
        {
            bigMapSetting.OnClick(stageNum);
        }
    }

}
