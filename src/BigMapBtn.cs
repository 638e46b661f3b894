/*
 * Drives one cell of a big-map grid, a button whose image shows a slice of a cleared illustration
 * or an empty tile, plus a saved-progress marker. The grid owner first calls BtnPositionSetting to
 * size and place the cell and attach itself, then assigns clearImgSpr and calls one of the state
 * setters. Each setter records the stage number, sets saveImg, sets the sprite or starts a fade,
 * and sets the button. A click forwards the stored stage number to the owner's OnClick. Several
 * setters kill earlier tweens on myImg before starting new DOTween fades.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigMapBtn : MonoBehaviour
{
    public Button myBtn;
    public RectTransform myObjPos;
    public RectTransform saveObjPos;
    public Image myImg;
    public Image saveImg;
    /// <summary>
    /// 1-based cell index, set by every state setter and handed back to the owner through OnClick.
    /// </summary>
    int stageNum;
    [HideInInspector] public BigmapStageSetting bigMapSetting;
    [HideInInspector] public Sprite clearImgSpr;
    
    public Sprite emptyImgSpr;
    public GameObject bigmapPartClearEft;
    /// <summary>
    /// The clear effect is spawned under the parent rather than under this cell, so DestroyObj must
    /// remove it separately.
    /// </summary>
    GameObject myClearEftObj;

    public void DestroyObj() 
    {
        if (myClearEftObj != null) {
            Destroy(myClearEftObj);
        }
        Destroy(this.gameObject);
    }

    public void ClearEventSetting(int _stageNum, float delayTime) 
    {
        stageNum = _stageNum;
                
        // 저장된 스테이지 Off
        saveImg.enabled = false;

        // 클리어 스테이지 이미지 설정
        myImg.DOKill();
        myImg.sprite = clearImgSpr;
        // The image starts transparent and fades in over 1 s, 0.7 s after delayTime; for example,
        // delayTime 0.4 starts the fade at 1.1 s.
        myImg.color = new Color(1, 1, 1, 0);
        myImg.DOFade(1, 1.0f).SetDelay(delayTime + 0.7f);  

        // 클리어 연출 애니메이션
        myObjPos.DOScale(1, delayTime).OnComplete(() => {
            myClearEftObj = Instantiate(bigmapPartClearEft, this.gameObject.transform.parent);
            RectTransform rect = myClearEftObj.GetComponent<RectTransform>();            
            rect.localScale = Vector3.one;
            // Shifts the effect by half the cell's width to the right and half its height down;
            // for example, a 100-wide cell at (200, -100) puts it at (250, -150).
            rect.anchoredPosition = myObjPos.anchoredPosition + new Vector2(myObjPos.sizeDelta.x * 0.5f,  myObjPos.sizeDelta.y * -0.5f);
            rect.sizeDelta = myObjPos.sizeDelta;
        });

        // 버튼 동작 설정
        myBtn.interactable = true;       
        // Listeners are removed first so repeated setup of the same cell does not stack duplicate
        // OnClick calls.
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();        
        });
    }

    public void InvisableSetting(int _stageNum) 
    {
        stageNum = _stageNum;

        // 기존 저장된 스테이지 Off
        saveImg.enabled = false;

        // 계속 진행중인 스테이지 이미지 설정
        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;
        myImg.DOKill();
        // The fade-out is staggered by stage number; stage 10 waits 0.3 s, so cells vanish one
        // after another across the grid.
        myImg.DOFade(0, 1.0f).SetDelay(0.03f * _stageNum);        

        // 버튼 동작 설정  
        myBtn.interactable = false;
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();        
        });
    }

    public void ClearInvisableSetting(int _stageNum) 
    {
        stageNum = _stageNum;

        // 기존 저장된 스테이지 Off
        saveImg.enabled = false;

        // 계속 진행중인 스테이지 이미지 설정
        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;
        myImg.DOKill();
        // All cells fade together after a fixed 1 s delay instead of a staggered one.
        myImg.DOFade(0, 0.5f).SetDelay(1.0f);        

        // 버튼 동작 설정  
        myBtn.interactable = false;
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(() =>
        {
            OnClick();        
        });
    }

    public void NonClearSetting(bool _isSave, int _stageNum) 
    {
        stageNum = _stageNum;

        // 기존 저장된 스테이지 On
        saveImg.enabled = _isSave;

        // 계속 진행중인 스테이지 이미지 설정
        myImg.color = Color.white;
               
        // 버튼 동작 설정    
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
                
        // 저장된 스테이지 Off
        saveImg.enabled = false;

        // 클리어 스테이지 이미지 설정
        myImg.color = Color.white;
        myImg.sprite = clearImgSpr;
        
        // 버튼 동작 설정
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

        // 저장된 스테이지 Off
        saveImg.enabled = false;

        // 빈 이미지 스테이지 설정
        myImg.color = Color.white;
        myImg.sprite = emptyImgSpr;  
        
        // 버튼 동작 설정
        myBtn.interactable = false;
    }

    public void BtnPositionSetting(float _size, int widthPos, int heightPos, BigmapStageSetting _bigMapSetting)
    {
        bigMapSetting = _bigMapSetting;
        myObjPos.transform.localScale = Vector3.one;
        myObjPos.sizeDelta = new Vector2(_size, _size);
        saveObjPos.sizeDelta = new Vector2(_size, _size);
        // Places the cell on a grid with steps of _size, and y is negated so rows go downward;
        // size 50, column 2 and row 3 give (100, -150).
        myObjPos.anchoredPosition = new Vector2(_size * widthPos, -(_size * heightPos));
    }

    public void VisibleSetting(bool isVisible, int _stageNum) 
    {        
        myImg.DOKill();

        // 감출 스테이지 설정
        if (!isVisible) {
            myBtn.interactable = false;
            myImg.DOFade(0, 1.0f).SetDelay(0.03f * _stageNum);        
        }

        // 표시할 스테이지 설정
        else {
            myBtn.interactable = true;
            myImg.DOFade(1, 1.0f).SetDelay(0.03f * _stageNum);
        }
    }
    
    public void OnClick()
    {
        // A cell never passed to BtnPositionSetting has no owner, so its clicks do nothing.
        if (bigMapSetting != null) {
            bigMapSetting.OnClick(stageNum);
        }
    }
}
