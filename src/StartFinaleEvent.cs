/*
 * Plays a reveal whenever the object is enabled: after 1 s the image scales up and fades in, holds
 * for a moment, then fades out while it zooms to 15×. Two effect prefabs spawn at that point and
 * are destroyed after 2 s. When the fade-out starts, the finale button appears and begins a
 * looping pulse, and when the fade ends the parent object is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartFinaleEvent : MonoBehaviour
{
    public delegate void GetNewIllustEventOn();

    public GameObject parentObj;

    public RectTransform finaleBtnRect;

    public RectTransform myRect;
    public Image myImg;

    float animationStartDelayTime = 1f;

    public GameObject eftObj1;
    public GameObject eftObj2;

    public GetNewIllustEventOn getNewIllustEventOn;

    void OnEnable()
    {
        // Hides the button until the fade-out starts, and kills any pulse left from an earlier
        // run.
        finaleBtnRect.gameObject.SetActive(false);
        finaleBtnRect.DOKill();

        myImg.color = new Color(1f, 1f, 1f, 0f);
        myRect.localScale = Vector2.zero;
        myRect.DOScale(1f, 1.5f).SetEase(Ease.OutQuad).SetDelay(animationStartDelayTime);
        myImg.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetDelay(animationStartDelayTime + 0.5f).OnComplete(()=> {
            myImg.DOFade(0f, 0.8f).SetEase(Ease.Linear).SetDelay(1f).OnStart(()=> {
                finaleBtnRect.gameObject.SetActive(true);
                finaleBtnRect.localScale = Vector2.one;
                finaleBtnRect.DOKill();
                // The pulse between 1 and 1.05 scale begins after 5 s and repeats until it is
                // killed.
                finaleBtnRect.DOScale(1.05f, 1f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetDelay(5f);
                myRect.DOScale(15f, 0.8f).SetEase(Ease.OutQuad);

                GameObject go1 = Instantiate(eftObj1);
                // The effect is placed at this object's position, offset by -1 on z.
                go1.transform.position = this.gameObject.transform.position + new Vector3(0f, 0f, -1f);
                Destroy(go1, 2f);

                GameObject go2 = Instantiate(eftObj2);
                go2.transform.position = this.gameObject.transform.position + new Vector3(0f, 0f, -1f);
                Destroy(go2, 2f);
                }).OnComplete(()=> {
                    parentObj.SetActive(false);
                });
        });
    }

}
