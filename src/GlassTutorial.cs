/*
 * Loops a two-stage disc demonstration. TutorialOn resets the images, fades the button in, pops
 * the disc open and starts AnimationCoroutine. The coroutine steps through the fill frames, then
 * switches the background and swaps the fill disc for the move disc, and then steps through the
 * move frames. After a 2 s hold it resets and starts itself again, keeping the handle in
 * myAnimationRoutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlassTutorial : MonoBehaviour, IOptionTutorial
{
    public Image myBtnImg;
    public RectTransform myDiscRect;

    public Image discBgImg;
    public Image fillDiscImg;
    public Image moveDiscImg;

    public Sprite fillBgSpr;
    public Sprite moveBgSpr;

    public Sprite[] fillAnimationSprSet;
    public Sprite[] moveAnimationSprSet;

    Coroutine myAnimationRoutine;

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
        if(myAnimationRoutine != null)
        {
            StopCoroutine(myAnimationRoutine);
            myAnimationRoutine = null;
        }
        myAnimationRoutine = StartCoroutine(AnimationCoroutine());

        AnimationAllKill();
        gameObject.SetActive(false);
    }

    void TutorialAnimation()
    {
        if (myAnimationRoutine != null)
        {
            StopCoroutine(myAnimationRoutine);
            myAnimationRoutine = null;
        }
        myAnimationRoutine = StartCoroutine(AnimationCoroutine());
    }

    IEnumerator AnimationCoroutine()
    {

        // Frame 0 is already set by the reset, so each frame, including the first, holds for 0.5
        // s.
        for (int a = 0; a < fillAnimationSprSet.Length; a++)
        {
            fillDiscImg.sprite = fillAnimationSprSet[a];
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(1f);
        // Switches from the fill view to the move view: the background changes, the fill disc is
        // hidden, and the move disc is shown at full opacity.
        discBgImg.sprite = moveBgSpr;

        fillDiscImg.color = new Color(1, 1, 1, 0);
        moveDiscImg.color = new Color(1, 1, 1, 1);

        for (int a = 0; a < moveAnimationSprSet.Length; a++)
        {
            moveDiscImg.sprite = moveAnimationSprSet[a];
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(2f);

        // Restores the fill view before the next pass, because the previous pass left the move
        // disc showing.
        TutorialObjReset();
        if (myAnimationRoutine != null)
        {
            myAnimationRoutine = null;
        }
        myAnimationRoutine = StartCoroutine(AnimationCoroutine());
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
        discBgImg.sprite = fillBgSpr;

        moveDiscImg.color = new Color(1, 1, 1, 0);

        fillDiscImg.color = Color.white;
        // Both sprite arrays need at least one entry, because the reset reads element 0 of each.
        moveDiscImg.sprite = moveAnimationSprSet[0];
        fillDiscImg.sprite = fillAnimationSprSet[0];
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill();
        myDiscRect.DOKill();
        moveDiscImg.DOKill();
        fillDiscImg.DOKill();
    }
}
