/*
 * A single tile of a big map grid: a button with a picture and a save marker. BtnPositionSetting
 * sizes and places it, and then one of several methods sets how it is shown. Most of these methods
 * store the stage number and rebind the click so that OnClick forwards that number to the owning
 * FinaleBigmapManager. ClearEventSetting plays a reveal: the clear picture fades in after a delay,
 * and an effect object is spawned beside the tile. DestroyObj removes that effect together with
 * the tile.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FinaleBigmapBtn : MonoBehaviour
{    
    public Button myBtn;
    public RectTransform myObjPos;
    public RectTransform saveObjPos;

    public Image myImg;
    public Image saveImg;

    private int stageNum;

    [HideInInspector]
    public FinaleBigmapManager bigMapSetting;

    [HideInInspector]
    public Sprite clearImgSpr;

    public Sprite emptyImgSpr;

    public GameObject bigmapPartClearEft;
    /// <summary>
    /// ClearEventSetting spawns this under the tile's parent, not under the tile. Destroying the
    /// tile alone would leave it behind, so DestroyObj removes both.
    /// </summary>
    private GameObject myClearEftObj;

    public void DestroyObj()
    {
        if(myClearEftObj != null)
        {
            Destroy(myClearEftObj);
        }
        Destroy(this.gameObject);
    }

    public void ClearEventSetting(int _stageNum, float delayTime)
    {
        stageNum = _stageNum;
        saveImg.enabled = false;

        // Stops any fade still running from another method before the picture is made transparent.
        myImg.DOKill();
        myImg.sprite = clearImgSpr;

        myImg.color = new Color(1f,1f,1f,0f);
        // The fade begins 0.7 s after delayTime. With delayTime 1, the scale tween ends at 1 s and
        // the picture fades in from 1.7 s to 2.7 s.
        myImg.DOFade(1f, 1f).SetDelay(delayTime + 0.7f);

        
        // The scale tween to 1 acts as a timer: the effect is placed when it completes after
        // delayTime.
        myObjPos.DOScale(1f, delayTime).OnComplete(()=>
        {
            myClearEftObj = Instantiate(bigmapPartClearEft, this.gameObject.transform.parent);

            RectTransform eftRect = myClearEftObj.GetComponent<RectTransform>();
            eftRect.localScale = Vector3.one;
            // Offsets the effect by half the width to the right and half the height down. A
            // 100-unit tile at (200, -100) gives (250, -150).
            eftRect.anchoredPosition = myObjPos.anchoredPosition + new Vector2(myObjPos.sizeDelta.x * 0.5f, myObjPos.sizeDelta.y * -0.5f);
            eftRect.sizeDelta = myObjPos.sizeDelta;
        });

        myBtn.interactable = true;

        // Removing the old listeners before adding one keeps repeated calls from stacking
        // duplicate OnClick calls.
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    /// <summary>
    /// The picture fades out over 1 s and the button is not interactable, but a listener is still
    /// bound.
    /// </summary>
    public void InvisableSetting(int _stageNum) // 보이지 않으며 클릭 에니메이션만 구현
    {
        stageNum = _stageNum;
        saveImg.enabled = false;

        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;
        myImg.DOFade(0f, 1f);

        myBtn.interactable = false; 

        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    public void ClearInvisableSetting(int _stageNum) // 보이지 않으며 클릭 에니메이션만 구현
    {
        stageNum = _stageNum;
        saveImg.enabled = false;

        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;

        myImg.DOKill();
        // Unlike InvisableSetting, this kills running tweens first and keeps the clear picture
        // visible for 1 s before a 0.5 s fade.
        myImg.DOFade(0f, 0.5f).SetDelay(1f);

        myBtn.interactable = false;

        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();
        });
    } 

    /// <summary>
    /// Leaves the sprite as it was; the save marker shows only when _isSave is true.
    /// </summary>
    public void NonClearSetting(bool _isSave, int _stageNum)
    {
        stageNum = _stageNum;
        saveImg.enabled = _isSave;

        myImg.color = Color.white;
        myBtn.interactable = true;

        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    public void ClearSetting(int _stageNum)
    {
        stageNum = _stageNum;
        saveImg.enabled = false;

        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;
        myBtn.interactable = true;

        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    public void EmptySetting(int _stageNum)
    {
        stageNum = _stageNum;
        saveImg.enabled = false;

        myImg.color = Color.white;
        myImg.sprite = emptyImgSpr;
        myBtn.interactable = false;
    }

    public void VisibleSetting(bool isVisible, int _stageNum)
    {
        myImg.DOKill();

        // The start is staggered by stage number: stage 10 waits 0.3 s, so the tiles fade one
        // after another.
        if (!isVisible)
        {
            myBtn.interactable = false;
            
            myImg.DOFade(0f, 1f).SetDelay(0.03f * _stageNum);
        }
        else
        {
            myBtn.interactable = true;
            
            myImg.DOFade(1f, 1f).SetDelay(0.03f * _stageNum);
        }
    }

    public void BtnPositionSetting(float _size, int widthPos, int heightPos, FinaleBigmapManager _bigMapSetting)
    {
        bigMapSetting = _bigMapSetting;

        myObjPos.transform.localScale = Vector3.one;
        myObjPos.sizeDelta = new Vector2(_size, _size);
        saveObjPos.sizeDelta = new Vector2(_size, _size);

        // Column widthPos goes right and row heightPos goes down. Size 100 at (2, 1) lands at
        // (200, -100).
        myObjPos.anchoredPosition = new Vector2(_size * widthPos, -(_size * heightPos));
    }

    public void OnClick()
    {
        if(bigMapSetting != null)
        {
            bigMapSetting.OnClick(stageNum);
        }
    }
}
