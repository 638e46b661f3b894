/*
 * Plays only the shared intro: the button fades in over 0.5 s and the disc pops open with an
 * OutBack overshoot. TutorialOff kills both tweens and deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class SoundTutorial : MonoBehaviour, IOptionTutorial
{
    public Image myBtnImg;
    public RectTransform myDiscRect;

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

    /// <summary>
    /// Left empty, so nothing more animates after the disc opens.
    /// </summary>
    void TutorialAnimation()
    {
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
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill();
        myDiscRect.DOKill();
    }
}
