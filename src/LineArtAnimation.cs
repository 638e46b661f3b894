/*
 * Plays two looping intro animations whenever the object is enabled. CycleAnimationRoutine slides
 * a sprite in from the right while cycling run frames, plays stop frames, tilts and slides it out
 * to the left, then waits and restarts itself. TextAnimationStart bobs each word up and back in a
 * staggered order, and the last word's tween restarts the whole sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;


public class LineArtAnimation : MonoBehaviour
{
    [SerializeField]
    private RectTransform cycleRect;
    [SerializeField]
    private Image cycleImg;
    [SerializeField]
    private Sprite[] cycleStopSprSet;
    [SerializeField]
    private Sprite[] cycleRunSprSet;

    [SerializeField]
    private RectTransform[] wordRectSet;
    [SerializeField]
    private Color[] textColorSet;

    int currentColorNum = -1;

    /// <summary>
    /// Seconds before the first word moves; each later word starts animationDelayTime after the one
    /// before, so word 3 starts at 2 + 3 × 0.2 = 2.6 s.
    /// </summary>
    float animationStartDelayTime = 2f;
    float animationSpeed = 0.5f;
    float animationDelayTime = 0.2f;


    void OnEnable()
    {
        TextAnimationStart();

        StartCoroutine(CycleAnimationRoutine());
    }

    IEnumerator CycleAnimationRoutine()
    {
        // Kills the previous pass's tweens and resets position and rotation, so each loop starts
        // from the same place.
        cycleRect.DOKill();
        cycleRect.localRotation = Quaternion.Euler(0, 0, 0);
        cycleRect.anchoredPosition = new Vector2(370f, -40f);
        cycleRect.DOAnchorPosX(30f, 3f).SetEase(Ease.OutQuad);

        int curSprNum = 0;
        for(int a = 0; a < 20; a++)
        {
            // Advances the frame index and wraps to 0 after the last frame; frame 0 appears only
            // after a wrap.
            if(curSprNum >= (cycleRunSprSet.Length - 1))
            {
                curSprNum = 0;
            }
            else
            {
                curSprNum++;
            }

            cycleImg.sprite = cycleRunSprSet[curSprNum];
            // 20 frames at 0.15 s take about 3 s, matching the slide-in tween.
            yield return new WaitForSeconds(0.15f);
        }
        curSprNum = 0;
        for (int a = 0; a < 15; a++)
        {
            if (curSprNum >= (cycleStopSprSet.Length - 1))
            {
                curSprNum = 0;
            }
            else
            {
                curSprNum++;
            }

            cycleImg.sprite = cycleStopSprSet[curSprNum];
            yield return new WaitForSeconds(0.15f);
        }
        cycleRect.DOKill();
        // Tilts to -20° over 1 s, then after a 0.5 s pause eases back upright over 1.5 s, while
        // the 3 s slide-out runs.
        cycleRect.DOLocalRotate(new Vector3(0, 0, -20f), 1f).SetEase(Ease.OutQuad).OnComplete(()=> {
            cycleRect.DOLocalRotate(new Vector3(0, 0, 0), 1.5f).SetEase(Ease.InQuad).SetDelay(0.5f);
        });
        cycleRect.DOAnchorPosX(-340f, 3f).SetEase(Ease.InQuad);

        curSprNum = 0;
        for (int a = 0; a < 20; a++)
        {
            if (curSprNum >= (cycleRunSprSet.Length - 1))
            {
                curSprNum = 0;
            }
            else
            {
                curSprNum++;
            }

            cycleImg.sprite = cycleRunSprSet[curSprNum];
            yield return new WaitForSeconds(0.15f);
        }

        // One pass takes about 3 + 2.25 + 3 + 4 ≈ 12 s before it restarts.
        yield return new WaitForSeconds(4f);

        StartCoroutine(CycleAnimationRoutine());
    }

    void TextAnimationStart()
    {
        for (int a = 0; a < wordRectSet.Length; a++)
        {
            wordRectSet[a].DOKill();
            // Y is reset to -50 before it is read below, so each word rises to -47 and comes back
            // (two Yoyo loops).
            wordRectSet[a].anchoredPosition = new Vector2(wordRectSet[a].anchoredPosition.x, -50f);

            if (a < (wordRectSet.Length - 1))
            {
                wordRectSet[a].DOAnchorPosY(wordRectSet[a].anchoredPosition.y + 3f, animationSpeed).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).SetDelay(animationStartDelayTime + (a * animationDelayTime));
            }
            else
            {
                // Only the last word's completion restarts the sequence; it has the longest delay
                // and the same duration, so the other words have finished by then.
                wordRectSet[a].DOAnchorPosY(wordRectSet[a].anchoredPosition.y + 3f, animationSpeed).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).SetDelay(animationStartDelayTime + (a * animationDelayTime)).OnComplete(()=> {
                    TextAnimationStart();
                });
            }
            
        }
    }
}
