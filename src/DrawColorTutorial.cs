/*
 * Plays a one-shot intro. TutorialOn resets the images, fades the button in over 0.5 s, pops the
 * disc open with an OutBack overshoot, and then fades the disc image in, where it stays.
 * TutorialOff kills these tweens and deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class DrawColorTutorial : MonoBehaviour, IOptionTutorial
{
    public Image myBtnImg;
    public RectTransform myDiscRect;

    public Image discImg;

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
                TutorialAnimation();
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
        discImg.DOFade(1, 0.5f);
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

        // The disc image starts transparent so that TutorialAnimation has something to fade in.
        discImg.color = new Color(1, 1, 1, 0);
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill();
        myDiscRect.DOKill();
        discImg.DOKill();
    }
}
