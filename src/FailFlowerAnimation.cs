/*
 * Animates a drifting, fading image in an endless cycle. After a random start delay of 1 to 4 s,
 * each cycle picks a random position, rotation and scale, then moves and spins the image linearly
 * for 4 to 6 s. The fade-out finishes when the movement does, and the next cycle begins.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class FailFlowerAnimation : MonoBehaviour
{
    public Image myImg;
    public RectTransform myRect;
    IEnumerator Start()
    {
        myImg.color = new Color(1, 1, 1, 0f);
        float startDelay = Random.Range(1f, 4f);
        yield return new WaitForSeconds(startDelay);
        AnimationStart();
    }

    void AnimationStart()
    {
        float animationTime = Random.Range(4f, 6f);
        myRect.DOKill();
        myRect.anchoredPosition = new Vector2(Random.Range(-300f, 300f), Random.Range(-30f, 30f));
        myRect.rotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
        float randomScale = Random.Range(0.3f, 0.7f);
        myRect.localScale = new Vector3(randomScale, randomScale, randomScale);
        myRect.DOAnchorPosY(Random.Range(-290f, -380f), animationTime).SetEase(Ease.Linear);
        // SetRelative makes this X value an offset of up to ±300 from the start position, not an
        // absolute target.
        myRect.DOAnchorPosX(Random.Range(-300, 300), animationTime).SetEase(Ease.Linear).SetRelative();
        myRect.DORotate(new Vector3(0, 0, Random.Range(-360, 360)), animationTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetRelative();
        myImg.DOFade(0.5f, 1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // With animationTime 5, the image fades in over 0 to 1 s, holds for 3 s, and fades out
            // over 4 to 5 s.
            myImg.DOFade(0f, 1f).SetDelay(animationTime - 2f).OnComplete(() =>
            {
                AnimationStart();
            });
        });
    }
}
