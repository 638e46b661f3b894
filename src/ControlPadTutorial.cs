/*
 * Plays a looping demonstration of a control pad. TutorialOn resets every image, fades the button
 * in, pops the disc open and then starts AnimationCoroutine. The coroutine moves a finger over the
 * right button, scroll pad, left button and check button while swapping map and button sprites. At
 * the end of each pass it resets the images and starts itself again, keeping the handle in
 * myAnimationRoutine. TutorialAnimation and TutorialOff use that handle to stop it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlPadTutorial : MonoBehaviour, IOptionTutorial
{
    public Image myBtnImg;
    public RectTransform myDiscRect;
    public Image fingerImg;
    public RectTransform fingerRect;
    public Image mapImg;
    public Image rightBtnImg;
    public Image leftBtnImg;
    public Image checkBtnImg;
    public Image scrollPadImg;

    public Sprite[] mapMoveSprSet;
    public Sprite[] mapCheckSprSet;

    public Sprite RightBtnOnSpr;
    public Sprite RightBtnOffSpr;

    public Sprite LeftBtnOnSpr;
    public Sprite LeftBtnOffSpr;

    public Sprite scrollPadOnSpr;
    public Sprite scrollPadOffSpr;

    public Sprite checkBtnOnSpr;
    public Sprite checkBtnOffSpr;

    Coroutine myAnimationRoutine;

    public void TutorialOn()
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // The reset comes first because it leaves the button transparent and the disc at scale
        // zero, which the tweens below animate from. It also kills tweens left over from an
        // earlier call.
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
        if (myAnimationRoutine != null)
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
        myAnimationRoutine =  StartCoroutine(AnimationCoroutine());
    }

    IEnumerator AnimationCoroutine()
    {
        yield return new WaitForSeconds(1f);

        FingerAnimation(rightBtnImg.gameObject.GetComponent<RectTransform>().anchoredPosition, 1.5f);
        rightBtnImg.sprite = RightBtnOnSpr;

        // The loop starts at index 1 because TutorialObjReset already shows frame 0. With 5 move
        // frames, the right button stays pressed for 4 × 0.5 = 2 s.
        for (int a = 1; a < mapMoveSprSet.Length; a++)
        {
            mapImg.sprite = mapMoveSprSet[a];
            yield return new WaitForSeconds(0.5f);
        }
        rightBtnImg.sprite = RightBtnOffSpr;

        yield return new WaitForSeconds(1f);
        FingerAnimation(scrollPadImg.gameObject.GetComponent<RectTransform>().anchoredPosition, 0.5f);
        scrollPadImg.sprite = scrollPadOnSpr;

        yield return new WaitForSeconds(1f);
        FingerAnimation(leftBtnImg.gameObject.GetComponent<RectTransform>().anchoredPosition, 1.5f);
        leftBtnImg.sprite = LeftBtnOnSpr;

        // Only check frames 1 to 3 are shown here, so mapCheckSprSet needs at least four entries.
        // Its last entry appears after the check tap.
        for (int a = 1; a < 4; a++)
        {
            mapImg.sprite = mapCheckSprSet[a];
            yield return new WaitForSeconds(0.5f);
        }
        leftBtnImg.sprite = LeftBtnOffSpr;

        yield return new WaitForSeconds(0.5f);
        FingerAnimation(checkBtnImg.gameObject.GetComponent<RectTransform>().anchoredPosition, 0.5f);
        checkBtnImg.sprite = checkBtnOnSpr;

        // The final map frame and the scroll pad release come 0.2 s after the check tap. The check
        // button is released 0.1 s after that.
        yield return new WaitForSeconds(0.2f);
        mapImg.sprite = mapCheckSprSet[mapCheckSprSet.Length - 1];
        scrollPadImg.sprite = scrollPadOffSpr;

        yield return new WaitForSeconds(0.1f);
        checkBtnImg.sprite = checkBtnOffSpr;

        yield return new WaitForSeconds(1f);

        TutorialObjReset();
        if (myAnimationRoutine != null)
        {
            myAnimationRoutine = null;
        }
        // Each pass ends by starting a new coroutine and storing its handle, so a later
        // StopCoroutine targets the pass that is running.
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

        fingerRect.localScale = Vector2.one;
        fingerImg.color = new Color(1, 1, 1, 0);

        rightBtnImg.sprite = RightBtnOffSpr;
        leftBtnImg.sprite = LeftBtnOffSpr;
        mapImg.sprite = mapMoveSprSet[0];
        checkBtnImg.sprite = checkBtnOffSpr;
        scrollPadImg.sprite = scrollPadOffSpr;
    }

    /// <summary>
    /// Puts the finger on a button's anchored position and shrinks it to 0.8 over 0.3 s as a press.
    /// It fades in over 0.1 s, then fades out after playTime - 0.3 s. For playTime 1.5, the
    /// fade-out runs from 1.3 s to 1.4 s.
    /// </summary>
    void FingerAnimation(Vector3 position, float playTime)
    {
        // Killing first stops a fade-out from an earlier tap from hiding the finger during this
        // one.
        fingerRect.DOKill();
        fingerImg.DOKill();


        fingerImg.color = new Color(1, 1, 1, 0);
        fingerRect.anchoredPosition = position;
        fingerRect.localScale = Vector2.one;
        fingerRect.DOScale(0.8f, 0.3f);

        fingerImg.DOFade(1, 0.1f).OnComplete(() =>
        {
            fingerImg.DOFade(0, 0.1f).SetDelay(playTime - 0.3f);
        });
    }

    void AnimationAllKill()
    {
        myBtnImg.DOKill();
        myDiscRect.DOKill();

        fingerImg.DOKill();
        fingerRect.DOKill();
    }
}
