/*
 * Plays another intro scene: both particle systems start, and the image fades in over 1 s while it
 * pans from x 50 to x 0 over 4 s, matching the default animationTime. AnimationEnd and
 * AnimationCancel both stop the tweens and snap the image to its final position at full opacity,
 * leaving the object active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IntroScene4 : MonoBehaviour, IIntroAnimation
{
    public ParticleSystem redParticle;
    public ParticleSystem blueParticle;
    public Image myImage;
    public RectTransform myRect;
    public float animationTime = 4.0f;

    public float AnimationPlayTimeCheck()
    {
        return animationTime;
    }

    public void AnimationStart()
    {
        gameObject.SetActive(true);
        redParticle.Play();
        blueParticle.Play();

        myImage.color = new Color(1, 1, 1, 0);
        myImage.DOKill();
        myImage.DOFade(1, 1.0f);

        myRect.DOKill();
        myRect.anchoredPosition = new Vector2(50, 513);
        myRect.DOAnchorPosX(0, 4.0f).SetEase(Ease.Linear);
    }

    public void AnimationEnd()
    {
        myImage.DOKill();
        myRect.DOKill();
        myRect.anchoredPosition = new Vector2(0, 513);
        myImage.color = Color.white;
    }

    public void AnimationCancel()
    {
        myImage.DOKill();
        myRect.DOKill();
        myRect.anchoredPosition = new Vector2(0, 513);
        myImage.color = Color.white;
    }
}
