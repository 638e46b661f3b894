/*
 * Runs an animated popup that demonstrates the cancel gesture. Start registers ExitPanel as the
 * shared popUpDelegate and scales the background in, and the demo loop starts only when that
 * scale-in completes. Each LoopCancel cycle resets the images and shows one finger for 1 s. It
 * then shows two fingers with a touch punch for 0.3 s, and over 1 s fades in the label while the
 * fills fade out and shrink to 0.8. ExitPanel stops the loop, unregisters itself, scales the
 * background out and destroys the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class CancelTutorialObj : MonoBehaviour
{
    public GameObject BgImg;

    public GameObject cancelSecondImgSet;
    public Image cancelChangeFingerImg;

    public Image cancelPointerImg;
    public Image cancelNameImg;
    public Image cancelFillImg1;
    public Image cancelFillImg2;

    public Image touchImg;

    public Sprite oneFingerSpr, twoFingerSpr;

    Coroutine cancelRoutine;
    void Start()
    {
        DataBase.GetInstance.popUpDelegate = ExitPanel;
        BgImg.transform.localScale = Vector2.zero;
        BgImg.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            cancelRoutine = StartCoroutine(LoopCancel());
        });
    }

    public void ExitPanel()
    {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        if (cancelRoutine != null)
        {
            StopCoroutine(cancelRoutine);
        }

        // Clearing the delegate means later popUpDelegate calls no longer reach this closing
        // panel.
        DataBase.GetInstance.popUpDelegate = null;
        BgImg.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
    IEnumerator LoopCancel()
    {
        touchImg.color = new Color(1, 1, 1, 0f);

        cancelNameImg.color = new Color(1f, 1f, 1f, 0f);
        cancelFillImg1.color = new Color(1f, 1f, 1f, 1f);
        cancelFillImg2.color = new Color(1f, 1f, 1f, 1f);

        cancelFillImg1.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
        cancelFillImg2.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);

        cancelChangeFingerImg.sprite = oneFingerSpr;
        yield return new WaitForSeconds(1f);

        cancelChangeFingerImg.sprite = twoFingerSpr;
        touchImg.color = new Color(1, 1, 1, 1f);
        touchImg.rectTransform.DOPunchScale(new Vector2(0.1f, 0.1f), 0.3f, 10, 1f);
        yield return new WaitForSeconds(0.3f);

        cancelNameImg.DOColor(new Color(1f, 1f, 1f, 1f), 0.2f);
        cancelFillImg1.DOColor(new Color(1f, 1f, 1f, 0f), 1f);
        cancelFillImg2.DOColor(new Color(1f, 1f, 1f, 0f), 1f);

        cancelFillImg1.GetComponent<RectTransform>().DOScale(new Vector2(0.8f, 0.8f), 1f);
        cancelFillImg2.GetComponent<RectTransform>().DOScale(new Vector2(0.8f, 0.8f), 1f);
        yield return new WaitForSeconds(1f);
        // Each cycle, about 2.3 s long, starts a fresh coroutine and stores it, so ExitPanel
        // always stops the one currently running.
        cancelRoutine = null;
        cancelRoutine = StartCoroutine(LoopCancel());
    }
}
