/*
 * Plays one intro scene: the image fades in over 1 s while it pans from x 50 to x -50 over 6 s.
 * The caller reads animationTime through AnimationPlayTimeCheck. AnimationEnd fades the image out
 * and then deactivates the scene, while AnimationCancel stops both tweens and hides it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IntroScene3 : MonoBehaviour, IIntroAnimation
{
    public Image myImage;
    public RectTransform myRect;
    public float animationTime = 5.0f;

    public float AnimationPlayTimeCheck()
    {
        return animationTime;
    }

    public void AnimationStart()
    {
        gameObject.SetActive(true);

        myImage.color = new Color(1, 1, 1, 0);
        myImage.DOKill();
        myImage.DOFade(1, 1.0f);

        myRect.DOKill();
        myRect.anchoredPosition = new Vector2(50, 20);
        myRect.DOAnchorPosX(-50, 6).SetEase(Ease.Linear);
    }

    public void AnimationEnd()
    {
        myImage.DOKill();
        myImage.DOFade(0, 1.0f).OnComplete(() =>
        {
            myRect.DOKill();
            gameObject.SetActive(false);
        });
    }

    public void AnimationCancel()
    {
        if (!gameObject.activeSelf) {
            return;
        }

        myRect.DOKill();
        myImage.DOKill();
        gameObject.SetActive(false);
    }
}
