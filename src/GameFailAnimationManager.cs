/*
 * Replays the fail screen sequence each time the object is enabled. Everything starts hidden, and
 * the background fades in over 1 s. The text then fades in after 0.5 s while sliding from x 100 to
 * 0. The buttons pop in afterwards, with retry 0.2 s behind list.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class GameFailAnimationManager : MonoBehaviour
{
    public GameObject listBtn;
    public GameObject retryBtn;
    public Image bgImg;
    public RectTransform failTextRect;
    public Image failTextImg;

    private void OnEnable()
    {
        StartCoroutine(FailAniStart());
    }

    IEnumerator FailAniStart()
    {
        bgImg.color = new Color(1f, 1f, 1f, 0f);
        failTextImg.color = new Color(1f, 1f, 1f, 0f);
        listBtn.transform.localScale = Vector2.zero;
        retryBtn.transform.localScale = Vector2.zero;

        failTextRect.anchoredPosition = new Vector2(100, 10);

        bgImg.DOFade(1f, 1f);
        yield return new WaitForSeconds(1f);
        failTextImg.DOFade(1f, 1.5f).SetEase(Ease.Linear).SetDelay(0.5f);
        failTextRect.DOAnchorPosX(0, 1.5f).SetEase(Ease.OutSine);
        // The buttons start growing at 2 s, while the text is still sliding until 2.5 s.
        yield return new WaitForSeconds(1f);
        listBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        retryBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }
}
