/*
 * Drives a tip popup with two animated demonstrations, an auto-fill one and a cancel one, built
 * from DOTween color and scale tweens and sequenced by coroutines. Each demo fades its first image
 * group in, then a pointer, then its second group, and then hands off to a loop coroutine that
 * replays a short gesture by restarting itself. Starting either demo first calls ResetPanel, which
 * stops both coroutine chains, kills the demo tweens and restores the starting colors, sprites and
 * scales, so only one demo plays at a time. OpenPanel and ClosePanel scale the whole panel in and
 * out, and enabling the object resets it and registers ClosePanel in DataBase's popUpDelegate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TipPanel : MonoBehaviour
{  
    /// <summary>
    /// Handle of the cancel demo step now running. Each LoopCancel pass replaces it with its
    /// successor, so StopMyCoroutine stops the live pass rather than one that has already ended.
    /// </summary>
    private Coroutine cancelRoutine;
    /// <summary>
    /// Same role for the auto-fill chain: StartAutoFill, then repeated LoopAutoFill passes.
    /// </summary>
    private Coroutine autoFillRoutine;
    public GameObject cancelBtn;
    public GameObject autofillBtn;
    
    /// <summary>
    /// Groups whose own Image and direct children's Image or Text are faded together. First sets
    /// rest at 0.4 alpha, and second sets stay at 0 until their demo reveals them.
    /// </summary>
    public GameObject cancelFirstImgSet;
    public GameObject cancelSecondImgSet;
    public Image cancelChangeFingerImg;
    public Image cancelPointerImg;
    public Image cancelNameImg;
    public Image cancelFillImg1;
    public Image cancelFillImg2;
    public Image touchImg;
    /// <summary>
    /// LoopCancel swaps cancelChangeFingerImg between these two sprites on each pass: one finger at
    /// rest, two fingers on the touch.
    /// </summary>
    public Sprite oneFingerSpr;
    public Sprite twoFingerSpr;

    

    public GameObject autoFillFirstImgSet;
    public GameObject autoFillSecondImgSet;
    public Image autoFillPointerImg;
    public Image autoFillImg1;
    public Image autoFillImg2;
    public Image autoFillImg3;
    public Image autoFillImg4;
    public Image autoFillCheckImg1;
    public Image autoFillCheckImg2;
    public Image autoFillFingerImg;
    public Image autoFillClickImg;
    public Text autoFillCheckText;
    public Text autoFillCheckText2;
    /// <summary>
    /// Highlight color tweened onto autoFillImg1 to 4 and autoFillClickImg. autoFillFadeOutColor is
    /// the resting color ResetPanel gives them.
    /// </summary>
    public Color autoFillColor;
    public Color autoFillFadeOutColor;
    public RectTransform tipPopupSize;
  
    

    /// <summary>
    /// Runs when an inactive object is activated, for example by OpenPanel's SetActive(true) before
    /// its scale tween starts, so each opening shows both demo buttons and no demo playing.
    /// </summary>
    private void OnEnable()
    {
        ResetPanel();
        cancelBtn.SetActive(true);
        autofillBtn.SetActive(true);
		// Registers ClosePanel in DataBase's shared delegate field. ClosePanel clears it again.
		DataBase.GetInstance.popUpDelegate = ClosePanel;

    }

    /// <summary>
    /// Stopping coroutines leaves their DOColor and DOScale tweens running, so they are killed
    /// here. Otherwise a half-done fade would keep writing over the colors ResetPanel sets.
    /// </summary>
    private void ResetDoTween(){
            


            DOTween.Kill(autoFillImg1);
            DOTween.Kill(autoFillImg2);
            DOTween.Kill(autoFillImg3);
            DOTween.Kill(autoFillImg4);

            DOTween.Kill(autoFillCheckText);
            DOTween.Kill(autoFillCheckText2);
            DOTween.Kill(autoFillPointerImg);
            DOTween.Kill(autoFillCheckImg1);
            DOTween.Kill(autoFillCheckImg2);
            DOTween.Kill(autoFillFingerImg);
            DOTween.Kill(autoFillClickImg);

            // DOTween.Kill matches a tween's target, which for these shortcuts is the Image, Text
            // or RectTransform being animated. That is why each group's root and its children are
            // killed one by one.
            DOTween.Kill(autoFillFirstImgSet.GetComponent<Image>());
            // Only direct children are visited. A child with an Image is treated as an Image even
            // if it also has Text, and a child with neither is skipped. The group loops below
            // follow the same rule.
            for (int i = 0; i < autoFillFirstImgSet.transform.childCount; i++)
            {      
                Image img = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                    
                    DOTween.Kill(img);
        
                }else if (txt != null)
                {
                    
                    DOTween.Kill(txt);
                }
            }
            DOTween.Kill(autoFillSecondImgSet.GetComponent<Image>());
            for (int i = 0; i < autoFillSecondImgSet.transform.childCount; i++)
            {      
                Image img = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                   
                    DOTween.Kill(img);
        
                }else if (txt != null)
                {
                    DOTween.Kill(txt);
                }
            }
            DOTween.Kill(cancelPointerImg);
            DOTween.Kill(cancelNameImg);
            DOTween.Kill(touchImg);
            // The punch-scale tween targets the RectTransform, not the Image, so it needs its own
            // kill. The fill images' scale tweens below are handled the same way.
            DOTween.Kill(touchImg.rectTransform);
            DOTween.Kill(cancelFillImg1);
            DOTween.Kill(cancelFillImg2);
            DOTween.Kill(cancelFillImg1.GetComponent<RectTransform>());
            DOTween.Kill(cancelFillImg2.GetComponent<RectTransform>());
            DOTween.Kill(cancelFirstImgSet.GetComponent<Image>());
            for (int i = 0; i < cancelFirstImgSet.transform.childCount; i++)
            {      

                Image img = cancelFirstImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = cancelFirstImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                    DOTween.Kill(img);
        
                }else if (txt != null)
                {
                    DOTween.Kill(txt);
                }
            }
            DOTween.Kill(cancelSecondImgSet.GetComponent<Image>());
            for (int i = 0; i < cancelSecondImgSet.transform.childCount; i++)
            {      
                Image img = cancelSecondImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = cancelSecondImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                    DOTween.Kill(img);
        
                }else if (txt != null)
                {
                    DOTween.Kill(txt);
                }
            }
    }

    /// <summary>
    /// Order matters. Coroutines are stopped first so no pending step starts new tweens, and tweens
    /// are killed next so none overwrite the values set below.
    /// </summary>
    private void ResetPanel()
    {  
        StopMyCoroutine();
        
        ResetDoTween();

            // White with zero alpha, that is, fully transparent.
            autoFillCheckImg1.color = new Color(1f,1f,1f,0f) ;
            autoFillCheckImg2.color = new Color(1f,1f,1f,0f) ;
            autoFillFingerImg.color = new Color(1f,1f,1f,0f) ;
            autoFillClickImg.color = new Color(1f,1f,1f,0f) ;
            autoFillCheckText.color = new Color(0f,0f,0f,1f) ;
            autoFillSecondImgSet.GetComponent<Image>().color = new Color(1f,1f,1f,0f) ;
            for (int i = 0; i < autoFillSecondImgSet.transform.childCount; i++)
            {      
                Image img = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                    img.color = new Color(1f,1f,1f,0f);
        
                }else if (txt != null)
                {
                    txt.color = new Color(1f,1f,1f,0f);
                }
            }
            autoFillPointerImg.color = new Color(1f,1f,1f,0f);
            autoFillImg3.color = autoFillFadeOutColor ;
            autoFillImg4.color = autoFillFadeOutColor;

            // First groups start dimmed at alpha 0.4 and second groups hidden, so the demo fades
            // the first up to full and then reveals the second.
            autoFillFirstImgSet.GetComponent<Image>().color = new Color(1f,1f,1f,0.4f);
            for (int i = 0; i < autoFillFirstImgSet.transform.childCount; i++)
            {      
                Image img = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                    img.color = new Color(1f,1f,1f,0.4f);
        
                }else if (txt != null)
                {
                    txt.color = new Color(1f,1f,1f,0.4f);
                }
            }

            // Color addition works per channel, so this raises only the alpha by 0.4. For example,
            // a fade-out alpha of 0.2 becomes 0.6.
            autoFillImg1.color = autoFillFadeOutColor + new Color(0,0,0,0.4f) ;
            autoFillImg2.color = autoFillFadeOutColor + new Color(0,0,0,0.4f) ;

            cancelNameImg.color = new Color(1f,1f,1f,0f);
            touchImg.color = new Color(1f,1f,1f,0f);
            cancelFillImg1.color = new Color(1f,1f,1f,1f);
            cancelFillImg2.color = new Color(1f,1f,1f,1f);
            cancelFillImg1.GetComponent<RectTransform>().localScale = new Vector2(1,1);
            cancelFillImg2.GetComponent<RectTransform>().localScale = new Vector2(1,1);
            // Restores the same starting frame that LoopCancel sets at the top of each pass.
            cancelChangeFingerImg.sprite = oneFingerSpr;
            cancelSecondImgSet.GetComponent<Image>().color = new Color(1f,1f,1f,0f);
            for (int i = 0; i < cancelSecondImgSet.transform.childCount; i++)
            {      
                Image img = cancelSecondImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = cancelSecondImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                    img.color = new Color(1f,1f,1f,0f);
        
                }else if (txt != null)
                {
                    txt.color = new Color(1f,1f,1f,0f);
                }
            }
            cancelPointerImg.color = new Color(1f,1f,1f,0f);
            cancelFirstImgSet.GetComponent<Image>().color = new Color(1f,1f,1f,0.4f);
            for (int i = 0; i < cancelFirstImgSet.transform.childCount; i++)
            {      
                Image img = cancelFirstImgSet.transform.GetChild(i).GetComponent<Image>();
                Text txt = cancelFirstImgSet.transform.GetChild(i).GetComponent<Text>();
                if (img != null )
                {   
                    img.color = new Color(1f,1f,1f,0.4f);
        
                }else if (txt != null)
                {
                    txt.color = new Color(1f,1f,1f,0.4f);
                }
            }
    }

    /// <summary>
    /// Both fields are nulled so the checks above skip them on the next call.
    /// </summary>
    private void StopMyCoroutine()
    {
        if (cancelRoutine!=null) StopCoroutine(cancelRoutine);
        if (autoFillRoutine!=null) StopCoroutine(autoFillRoutine);
        cancelRoutine = null;
        autoFillRoutine = null;
    }


    /// <summary>
    /// Shows cancelBtn and hides autofillBtn, the reverse of StartCancelTip, then plays the
    /// auto-fill demo from its start.
    /// </summary>
    public void StartAutoFillTip()
    {   
        ResetPanel();
        cancelBtn.SetActive(true);
        autofillBtn.SetActive(false);
        SoundManager.GetInstance.ButtonClick();
        autoFillRoutine = StartCoroutine(StartAutoFill());
       
    }

    /// <summary>
    /// The intro runs once and takes about 2.5 s (1 + 1 + 0.5 s of waits), then hands over to
    /// LoopAutoFill.
    /// </summary>
    IEnumerator StartAutoFill()
    {   
       
        
        
        autoFillFirstImgSet.GetComponent<Image>().DOColor(new Color(1f,1f,1f,1f), 0.5f);
        for (int i = 0; i < autoFillFirstImgSet.transform.childCount; i++)
        {      
            Image img = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Image>();
            Text txt = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null )
            {   
                img.DOColor(new Color(1f,1f,1f,1f), 0.5f);
    
            }else if (txt != null)
            {
                txt.DOColor(new Color(1f,1f,1f,1f), 0.5f);
            }
        }
        
        // Killed before retweening so the new 0.5 s fade is the only tween driving these images.
        DOTween.Kill(autoFillImg1);
        DOTween.Kill(autoFillImg2);
      
        autoFillImg1.DOColor(autoFillColor, 0.5f);
        autoFillImg2.DOColor(autoFillColor, 0.5f);

            // Killed before snapping to black, so no earlier tween can change it back afterwards.
            DOTween.Kill(autoFillCheckText2);

       
        autoFillCheckText2.color = Color.black;
        
        

        // Lets the 0.5 s fade finish and then holds for half a second before the pointer appears.
        yield return new WaitForSeconds(1f);

        autoFillPointerImg.color = new Color(1f,1f,1f,0f);
        
        autoFillPointerImg.DOColor(new Color(1f,1f,1f,1f), 0.5f);

        yield return new WaitForSeconds(1f);

        autoFillSecondImgSet.GetComponent<Image>().DOColor(new Color(1f,1f,1f,1f), 0.5f);

        for (int i = 0; i < autoFillSecondImgSet.transform.childCount; i++)
        {      
            Image img = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Image>();
            Text txt = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null )
            {   
                img.DOColor(new Color(1f,1f,1f,1f), 0.5f);
    
            }else if (txt != null)
            {
                txt.DOColor(new Color(1f,1f,1f,1f), 0.5f);
            }
        }
        
        DOTween.Kill(autoFillImg3);
        DOTween.Kill(autoFillImg4);
        DOTween.Kill(autoFillCheckText);
        DOTween.Kill(autoFillCheckImg1);
        DOTween.Kill(autoFillCheckImg2);
        DOTween.Kill(autoFillFingerImg);

        autoFillImg3.DOColor(autoFillColor, 0.5f);
        autoFillImg4.DOColor(autoFillColor, 0.5f);
        autoFillCheckText.DOColor(new Color(0f,0f,0f,1f), 0.5f);
       
        DOTween.Kill(autoFillClickImg);
        // The click marker is hidden here and again at the top of each loop pass.
        autoFillClickImg.color = new Color(1f,1f,1f,0f);
        yield return new WaitForSeconds(0.5f);
        // The new handle is stored so StopMyCoroutine can stop the loop.
        autoFillRoutine = null;
        autoFillRoutine = StartCoroutine(LoopAutoFill());
       
    }

    /// <summary>
    /// One pass lasts about 4.3 s (1 + 1 + 0.3 + 2 s). It starts with black text and hidden checks.
    /// Then the text turns white while the finger and click marker fade in, the two checks appear
    /// 0.3 s apart, a 2 s hold follows, and the pass restarts itself.
    /// </summary>
    IEnumerator LoopAutoFill()
    {
        autoFillCheckText.color = new Color(0f,0f,0f,1f);
        autoFillCheckImg1.color = new Color(1f,1f,1f,0f);
        autoFillCheckImg2.color = new Color(1f,1f,1f,0f);
        autoFillFingerImg.color = new Color(1f,1f,1f,0f);
        autoFillClickImg.color = new Color(1f,1f,1f,0f);
        yield return new WaitForSeconds(1f);
        // These 0.2 s tweens finish well inside the 1 s wait that follows, so the snaps at the top
        // of the next pass never cut one short.
        autoFillCheckText.DOColor(new Color(1f,1f,1f,1f), 0.2f);
        autoFillFingerImg.DOColor(new Color(1f,1f,1f,1f), 0.2f);
        autoFillClickImg.DOColor(autoFillColor, 0.2f);
        yield return new WaitForSeconds(1f);
        autoFillCheckImg1.DOColor(new Color(1f,1f,1f,1f), 0.2f);
        yield return new WaitForSeconds(0.3f);
        autoFillCheckImg2.DOColor(new Color(1f,1f,1f,1f), 0.2f);
        yield return new WaitForSeconds(2f);
        autoFillRoutine = null;
        autoFillRoutine = StartCoroutine(LoopAutoFill());
    }

    /// <summary>
    /// Mirror of StartAutoFillTip: hides cancelBtn, shows autofillBtn and plays the cancel demo.
    /// </summary>
    public void StartCancelTip()
    {   
        ResetPanel();
        cancelBtn.SetActive(false);
        autofillBtn.SetActive(true);
        SoundManager.GetInstance.ButtonClick();
        cancelRoutine = StartCoroutine(StartCancel());
    }

    /// <summary>
    /// Same reveal as StartAutoFill. The first group goes to full, the pointer follows after 1 s
    /// and the second group after another 1 s, then LoopCancel starts without a further wait.
    /// </summary>
    IEnumerator StartCancel()
    {
        cancelFirstImgSet.GetComponent<Image>().DOColor(new Color(1f,1f,1f,1f), 0.5f);

        for (int i = 0; i < cancelFirstImgSet.transform.childCount; i++)
        {      
            Image img = cancelFirstImgSet.transform.GetChild(i).GetComponent<Image>();
            Text txt = cancelFirstImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null )
            {   
                img.DOColor(new Color(1f,1f,1f,1f), 0.5f);
    
            }else if (txt != null)
            {
                txt.DOColor(new Color(1f,1f,1f,1f), 0.5f);
            }
        }
        
        yield return new WaitForSeconds(1f);

        cancelPointerImg.color = new Color(1f,1f,1f,0f);
        
        cancelPointerImg.DOColor(new Color(1f,1f,1f,1f), 0.5f);

        yield return new WaitForSeconds(1f);

        cancelSecondImgSet.GetComponent<Image>().DOColor(new Color(1f,1f,1f,1f), 0.5f);
        for (int i = 0; i < cancelSecondImgSet.transform.childCount; i++)
        {      
            Image img = cancelSecondImgSet.transform.GetChild(i).GetComponent<Image>();
            Text txt = cancelSecondImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null )
            {   
                img.DOColor(new Color(1f,1f,1f,1f), 0.5f);
    
            }else if (txt != null)
            {
                txt.DOColor(new Color(1f,1f,1f,1f), 0.5f);
            }
        }

        // Killed and hidden so LoopCancel's first pass starts from a clear frame.
        DOTween.Kill(cancelNameImg);
        cancelNameImg.color = new Color(1f,1f,1f,0f);
        DOTween.Kill(touchImg);
        touchImg.color = new Color(1f,1f,1f,0f);
 
        cancelRoutine = null;
        cancelRoutine = StartCoroutine(LoopCancel());

    }

    /// <summary>
    /// One pass lasts about 3.3 s. The one-finger frame shows for 1 s, then two fingers with the
    /// touch mark punching. Next the name fades in while both fill images fade out and shrink to
    /// 0.8 over 1 s, a hold follows, and the next pass snaps everything back.
    /// </summary>
    IEnumerator LoopCancel()
    {
        touchImg.color = new Color(1f,1f,1f,0f);
        cancelNameImg.color = new Color(1f,1f,1f,0f);
        cancelFillImg1.color = new Color(1f,1f,1f,1f);
        cancelFillImg2.color = new Color(1f,1f,1f,1f);
        cancelFillImg1.GetComponent<RectTransform>().localScale = new Vector2(1,1);
        cancelFillImg2.GetComponent<RectTransform>().localScale = new Vector2(1,1);
        cancelChangeFingerImg.sprite = oneFingerSpr;
        yield return new WaitForSeconds(1f);

        cancelChangeFingerImg.sprite = twoFingerSpr;
        touchImg.color = new Color(1f,1f,1f,1f);
        // Punch of 0.1 on each axis for 0.3 s, with 10 vibrations and elasticity 1. The 0.3 s wait
        // below lets it finish before the next step.
        touchImg.rectTransform.DOPunchScale(new Vector2(0.1f,0.1f),0.3f,10,1);
        yield return new WaitForSeconds(0.3f);
        cancelNameImg.DOColor(new Color(1f,1f,1f,1f), 0.2f);
        cancelFillImg1.DOColor(new Color(1f,1f,1f,0f), 1f);
        cancelFillImg2.DOColor(new Color(1f,1f,1f,0f), 1f);
        cancelFillImg1.GetComponent<RectTransform>().DOScale(new Vector2(0.8f,0.8f), 1f);
        cancelFillImg2.GetComponent<RectTransform>().DOScale(new Vector2(0.8f,0.8f), 1f);
        
        // Covers the 1 s fill tweens plus a 1 s hold before the reset.
        yield return new WaitForSeconds(2f);
        cancelRoutine = null; 
        cancelRoutine = StartCoroutine(LoopCancel());
    }

    /// <summary>
    /// Clears the delegate so it no longer points at this panel. Killing transform tweens first
    /// stops an opening scale from fighting the closing one. Deactivation waits for the 0.5 s
    /// shrink to complete, and deactivating the GameObject also stops its coroutines.
    /// </summary>
    public void ClosePanel()
    {   
        SoundManager.GetInstance.ButtonClick();
        DataBase.GetInstance.popUpDelegate = null;

        DOTween.Kill(gameObject.transform);
        gameObject.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(()=>{
            gameObject.SetActive(false);
        });       
    }

    /// <summary>
    /// If the object was inactive, SetActive(true) runs OnEnable first, so the panel is reset
    /// before it grows from zero scale to 1 over 0.5 s with an overshooting OutBack ease.
    /// </summary>
    public void OpenPanel(){
        gameObject.SetActive(true);
        SoundManager.GetInstance.ButtonClick();
        DOTween.Kill(gameObject.transform);
        gameObject.transform.localScale = new Vector3(0f,0f,0f);
        gameObject.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }
}
