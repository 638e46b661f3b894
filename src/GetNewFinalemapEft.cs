/*
 * Plays a one-shot reveal on enable. The image fades in after 0.5 s, then after a 0.7 s hold fades
 * out while two effect prefabs spawn one unit toward the camera and are destroyed after 2 s. In
 * parallel the rect scales to 1.1 and back. When that second scale tween finishes, the optional
 * getNewIllustEventOn callback runs and the object destroys itself.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GetNewFinalemapEft : MonoBehaviour
{
    #region Delegate
    public delegate void GetNewIllustEventOn();
    #endregion
    public RectTransform myRect;
    public Image myImg;
    public GameObject eftObj1;
    public GameObject eftObj2;
    public GetNewIllustEventOn getNewIllustEventOn;

    private void OnEnable()
    {
        // Alpha and scale are reset here so the animation starts from the same state each time the
        // object is enabled.
        myImg.color = new Color(1, 1, 1, 0);
        myRect.localScale = Vector2.one;
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_List_ChangeIIlust);
        myImg.DOFade(1, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() =>
        {
            myImg.DOFade(0, 0.8f).SetEase(Ease.Linear).SetDelay(0.7f).OnStart(() =>
            {
                GameObject obj = Instantiate(eftObj1);
                obj.transform.position = gameObject.transform.position + new Vector3(0, 0, -1);
                Destroy(obj, 2);

                GameObject effect = Instantiate(eftObj2);
                effect.transform.position = gameObject.transform.position + new Vector3(0, 0, -1);
                Destroy(effect, 2);
            });
        });
        myRect.DOScale(1.1f, 0.8f).SetEase(Ease.InOutQuad).SetDelay(0.5f).OnComplete(() =>
        {
            myRect.DOScale(1f, 0.95f).SetEase(Ease.InOutQuad).SetDelay(0.3f).OnComplete(() =>
            {
                // The callback runs before Destroy, so a listener still sees this object alive
                // when it is called.
                if (getNewIllustEventOn != null)
                {
                    getNewIllustEventOn();
                }
                Destroy(gameObject);
            });
        });
    }
}
