/*
 * Loops an animation built entirely from chained DOTween callbacks, with no coroutine. After the
 * intro, a finger presses, an X fades in, the number changes and pops, and the heart fades out
 * while rising. The heart then reappears at its rest position. After a 2 s hold, the pass resets
 * the images and calls TutorialAnimation again. TutorialOff stops the chain by killing the tweens
 * on every image and rect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class LifeTutorial : MonoBehaviour, IOptionTutorial
{
    public Image myBtnImg;
    public RectTransform myDiscRect;

    public Image myFingerImg;
    public RectTransform myFingerRect;
    public Image myheartImg;
    public RectTransform myHeartRect;

    public Image xImg;
    public Image myNumImg;
    public RectTransform myNumRect;

    public Sprite heartOnSpr;
    public Sprite heartOffSpr;

    public Sprite number2Spr;
    public Sprite nomber3Spr;

    public void TutorialOn()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        TutorialObjAllReset();

        myBtnImg.DOFade(1, 0.5f).OnComplete(() =>
        {
            myDiscRect.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                // Scaling to 1 when the disc is already at 1 changes nothing, so this acts as a
                // 0.5 s pause before the loop starts.
                myDiscRect.DOScale(1, 0.5f).OnComplete(() =>
                {
                    TutorialAnimation();
                });
            });
        });
    }

    public void TutorialOff()
    {
        AnimationAllKill();
        gameObject.SetActive(false);
    }

    void TutorialAnimation()
    {
        // The press begins when the fade starts, not when it ends. The X fades in only after the 1
        // s press.
        myFingerImg.DOFade(1, 0.5f).OnStart(() =>
        {
            myFingerRect.DOScale(0.8f, 1f).OnComplete(() =>
            {
                xImg.DOFade(1, 0.5f).OnComplete(() =>
                {
                    myNumImg.sprite = number2Spr;

                    myNumRect.localScale = Vector2.zero;
                    myNumRect.DOScale(1f, 0.3f);

                    myheartImg.sprite = heartOffSpr;
                    // The heart switches to its off sprite and fades out over 1 s while rising 5
                    // units. When the fade ends, it gets its on sprite and full opacity back.
                    myheartImg.DOFade(0f, 1f).OnComplete(() =>
                    {
                        myheartImg.sprite = heartOnSpr;
                        myheartImg.color = Color.white;
                    });

                    myHeartRect.DOAnchorPosY(5f, 1f).SetRelative(true).OnComplete(() =>
                    {
                        // Snaps the heart back to the same position the reset uses, then grows it
                        // from zero so it reappears in place.
                        myHeartRect.anchoredPosition = new Vector2(94.5f, -34.5f);
                        myHeartRect.localScale = Vector2.zero;

                        myHeartRect.DOScale(1f, 0.3f).OnComplete(() =>
                        {
                            // Scaling to the scale the heart already has acts as a 2 s hold before
                            // the pass resets and restarts.
                            myHeartRect.DOScale(1f, 2f).OnComplete(() =>
                            {
                                TutorialObjReset();
                                TutorialAnimation();
                            });
                        });
                    });
                });
            });
        });
    }

    void TutorialObjAllReset()
    {
        myBtnImg.color = new Color(1, 1, 1, 0);
        myDiscRect.localScale = Vector2.zero;

        TutorialObjReset();
    }

    void TutorialObjReset()
    {
        AnimationAllKill();

        xImg.color = new Color(1,1,1,0);
        myNumImg.sprite = nomber3Spr;
        myNumRect.localScale = Vector2.one;

        myheartImg.sprite = heartOnSpr;
        myheartImg.color = Color.white;
        myHeartRect.anchoredPosition = new Vector2(94.5f, -34.5f);

        myFingerImg.color = new Color(1, 1, 1, 0);
        myFingerRect.localScale = Vector3.one;
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill();
        myDiscRect.DOKill();
        xImg.DOKill();
        myFingerImg.DOKill();
        myFingerRect.DOKill();
        myheartImg.DOKill();
        myHeartRect.DOKill();
        myNumImg.DOKill();
        myNumRect.DOKill();
    }
}
