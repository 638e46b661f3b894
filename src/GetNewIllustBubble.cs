/*
 * Pops a bubble in from zero scale when it is enabled, then bobs and wiggles its gift box in an
 * endless loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetNewIllustBubble : MonoBehaviour
{
    public RectTransform myRect;
    public RectTransform giftBoxRect;

    private void OnEnable()
    {
        myRect.localScale = Vector2.zero;
        // Kills any running scale tween and the box's bob loop so re-enabling restarts the pop from
        // zero with one loop.
        myRect.DOKill();
        giftBoxRect.DOKill();
        giftBoxRect.localRotation = Quaternion.identity;
        myRect.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() => 
        {
            GiftBoxAnimation();
        });
    }

    /// <summary>
    /// Each cycle lasts 1.5 s: the box rises 7 units, drops back to 0, then a 0.5 s tween from 0 to
    /// 0 only waits before the method calls itself again. A 0.5 s rotation punch starts 0.25 s in,
    /// partway up the rise.
    /// </summary>
    void GiftBoxAnimation()
    {
        giftBoxRect.DOAnchorPosY(7f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            giftBoxRect.DOAnchorPosY(0f, 0.5f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                giftBoxRect.DOAnchorPosY(0f, 0.5f).OnComplete(() =>
                {
                   GiftBoxAnimation();
                });
            });
        });

        giftBoxRect.DOPunchRotation(new Vector3(0f, 0f, 10f),0.5f,10,1f).SetDelay(0.25f);
    }
}
