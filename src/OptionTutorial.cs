/*
 * Three option-screen tutorials share one IOptionTutorial pattern. TutorialOn activates the object
 * and hides every element, fades in the button, pops the description panel, then starts
 * TutorialAnimation. AutoCheck and AutoFill chain tweens through OnComplete callbacks, and their
 * last step resets and calls TutorialAnimation again, so the demo loops until switched off.
 * BgmTutorial has no demo step. TutorialOff kills tweens without completing them before
 * deactivating, so no pending callback restarts the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//1.3 Edit
#region AutoCheckTutorial
public class AutoCheckTutorial : MonoBehaviour, IOptionTutorial {

    public Image myBtnImg;
    public RectTransform myDiscRect;
    public Image myFinger1;
    public Image myFinger2;
    public Image myNum1;
    public Image myNum2;
    public Image myFillImg1;
    public Image myFillImg2;
    public Image myCircle1;
    public Image myCircle2;

    public void TutorialOn()
    {
        if(this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive( true );
        }

        TutorialObjAllReset();

        myBtnImg.DOFade( 1f , 0.5f ).OnComplete( () =>
        {
            myDiscRect.DOScale( 1f , 0.5f ).SetEase(Ease.OutBack).OnComplete(() =>
            {
                TutorialAnimation();
            });
        });
    }

    public void TutorialOff()
    {
        AnimationAllKill();

        this.gameObject.SetActive( false );
    }

    private void TutorialAnimation()
    {
        // Finger and fill fade in together after 1 s; the rest waits on the fill's completion.
        myFinger1.DOFade(1f, 0.5f).SetDelay(1f);

        myFillImg1.DOFade(1f, 0.5f).SetDelay(1f).OnComplete( () =>
        {
            myCircle1.DOFillAmount( 1f , 0.5f );

            myNum1.DOColor(Color.white, 0.5f).OnComplete( () =>
            {
                myFinger1.DOFade(0f, 0.5f).OnComplete( () =>
                {
                    myCircle1.DOFade(0f, 0.5f);
                });

                // The second finger and fill start 2 s after the first number turns white, while
                // the first finger fades out.
                myFinger2.DOFade(1f, 0.5f).SetDelay( 2f );

                myFillImg2.DOFade(1f, 0.5f).SetDelay(2f).OnComplete(() =>
                {
                    myCircle2.DOFillAmount(1f, 0.5f);

                    myNum2.DOColor(Color.white, 0.5f).OnComplete( () =>
                    {
                        // A white-to-white tween that only acts as a 2 s hold before the loop
                        // repeats.
                        myNum2.DOColor( Color.white , 2f ).OnComplete( () =>
                        {
                            // The reset kills every tween on these elements, so a new pass never
                            // overlaps the old one.
                            TutorialObjReset();
                            TutorialAnimation();
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Also hides the button and panel, which the loop reset leaves alone so they stay visible
    /// between passes.
    /// </summary>
    void TutorialObjAllReset()
    {
        myBtnImg.color = new Color(1f, 1f, 1f, 0f);
        myDiscRect.localScale = Vector2.zero;

        TutorialObjReset();
    }

    void TutorialObjReset()
    {
        AnimationAllKill();

        Color tmpCol = new Color( 1f , 1f , 1f , 0f );

        myFillImg1.color = tmpCol;
        myFillImg2.color = tmpCol;

        myFinger1.color = tmpCol;
        myFinger2.color = tmpCol;

        // Numbers start black; turning white is the highlight.
        myNum1.color = new Color(0, 0, 0, 1f);
        myNum2.color = new Color(0, 0, 0, 1f);

        myCircle1.fillAmount = 0f;
        // Circle 1's colour is restored because the loop fades it out. Circle 2 is never faded, so
        // only its fill is reset.
        myCircle1.color = Color.white;

        myCircle2.fillAmount = 0f;
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill(false);
        myDiscRect.DOKill(false);

        myFillImg1.DOKill(false);
        myFillImg2.DOKill(false);

        myFinger1.DOKill(false);
        myFinger2.DOKill(false);

        myNum1.DOKill(false);
        myNum2.DOKill(false);

        myCircle1.DOKill(false);
        myCircle2.DOKill(false);
    }
}
#endregion

#region AutoFillTutorial
public class AutoFillTutorial : MonoBehaviour, IOptionTutorial {

    public Image myBtnImg;
    public RectTransform myDiscRect;
    public Image fingerImg;
    public Image numberImg;
    public Image fillImg;
    public Image xMark1Img;
    public Image xMark2Img;

    public void TutorialOn()
    {
        if(this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive( true );
        }

        TutorialObjAllReset();

        myBtnImg.DOFade( 1f , 0.5f ).OnComplete( () =>
        {
            myDiscRect.DOScale( 1f , 0.5f ).SetEase(Ease.OutBack).OnComplete(() =>
            {
                TutorialAnimation();
            });
        });
    }

    public void TutorialOff()
    {
        AnimationAllKill();

        this.gameObject.SetActive( false );
    }

    private void TutorialAnimation()
    {
        fingerImg.DOFade(1f, 0.5f).SetDelay(0.5f);

        // OnStart fires when the 0.5 s delay ends, so the number turns white during the fill fade,
        // not after it.
        fillImg.DOFade(1f, 0.5f).SetDelay(0.5f).OnStart( () =>
        {
            numberImg.DOColor(Color.white, 0.5f).OnComplete( () =>
            {
                xMark1Img.DOFade(1f, 0.5f);

                xMark2Img.DOFade(1f, 0.5f).SetDelay(0.2f).OnComplete(() =>
                {
                    // A 2 s hold with no visible change before the reset and replay.
                    xMark2Img.DOFade(1f, 2f).OnComplete(() =>
                    {
                        TutorialObjReset();
                        TutorialAnimation();
                    });
                });
            });
        });
    }

    void TutorialObjAllReset()
    {
        myBtnImg.color = new Color(1f, 1f, 1f, 0f);
        myDiscRect.localScale = Vector2.zero;

        TutorialObjReset();
    }

    void TutorialObjReset()
    {
        AnimationAllKill();

        Color tmpCol = new Color( 1f , 1f , 1f , 0f );

        fingerImg.color = tmpCol;
        xMark1Img.color = tmpCol;
        xMark2Img.color = tmpCol;

        fillImg.color = tmpCol;

        numberImg.color = Color.black;
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill(false);
        myDiscRect.DOKill(false);
        fillImg.DOKill(false);
        fingerImg.DOKill(false);
        xMark1Img.DOKill(false);
        xMark2Img.DOKill(false);
        numberImg.DOKill(false);
    }
}
#endregion

#region BgmTutorial
public class BgmTutorial : MonoBehaviour, IOptionTutorial {

    public Image myBtnImg;
    public RectTransform myDiscRect;

    public void TutorialOn()
    {
        if(this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive( true );
        }

        TutorialObjAllReset();

        myBtnImg.DOFade( 1f , 0.5f ).OnComplete( () =>
        {
            myDiscRect.DOScale( 1f , 0.5f ).SetEase(Ease.OutBack).OnComplete(() =>
            {
                TutorialAnimation();
            });
        });
    }

    public void TutorialOff()
    {
        AnimationAllKill();

        this.gameObject.SetActive( false );
    }

    /// <summary>
    /// Empty: this tutorial only shows the button and panel, with no looping demo.
    /// </summary>
    private void TutorialAnimation()
    {
    }

    void TutorialObjAllReset()
    {
        myBtnImg.color = new Color(1f, 1f, 1f, 0f);
        myDiscRect.localScale = Vector2.zero;

        TutorialObjReset();
    }

    void TutorialObjReset()
    {
        // Only kills tweens; there are no demo elements to restore.
        AnimationAllKill();
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill(false);
        myDiscRect.DOKill(false);
    }
}
#endregion
