/*
 * Plays a one-shot reveal each time the object is enabled. It plays a sound, fades a picture in
 * and out, spawns two effect objects as the fade-out starts, and pulses the scale. When the scale
 * chain ends, it calls getNewIllustEventOn if one is set and destroys its own object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetNewBigmapEft : MonoBehaviour
{
    public RectTransform myRect;
    public Image myImg;

    public GameObject eftObj1;
    public GameObject eftObj2;

    public delegate void GetNewIllustEventOn();
    /// <summary>
    /// Called once at the end of the animation, just before the object is destroyed, so subscribers
    /// must be added before then.
    /// </summary>
    public GetNewIllustEventOn getNewIllustEventOn;



    private void OnEnable()
    {        
        // Starts transparent at normal scale, so every enable replays from the same state.
        myImg.color = new Color(1f, 1f, 1f, 0f);
        myRect.localScale = Vector2.one; 

        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_List_ChangeIIlust);

        myImg.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() =>
        {
            myImg.DOFade(0f, 0.8f).SetEase(Ease.Linear).SetDelay(0.7f).OnStart(() =>
            {
                // Both effects are placed at -1 on z relative to this object, and each is
                // destroyed after 2 s.
                GameObject eftObj = Instantiate(eftObj1);
                eftObj.transform.position = this.gameObject.transform.position + new Vector3(0f,0f,-1f);
                Destroy(eftObj, 2f);

                GameObject secondEftObj = Instantiate(eftObj2);
                secondEftObj.transform.position = this.gameObject.transform.position + new Vector3(0f, 0f, -1f);
                Destroy(secondEftObj, 2f);
            });
        });

        // The scale chain runs 0.5 + 0.8 + 0.3 + 0.95 = 2.55 s, longer than the fade chain's
        // 0.5 + 0.5 + 0.7 + 0.8 = 2.5 s, so the picture is already transparent when this object
        // is destroyed.
        myRect.DOScale(1.1f, 0.8f).SetEase(Ease.InOutQuad).SetDelay(0.5f).OnComplete(() =>
        {
            myRect.DOScale(1f, 0.95f).SetEase(Ease.InOutQuad).SetDelay(0.3f).OnComplete(() => 
            {
                if (getNewIllustEventOn != null) getNewIllustEventOn();

                Destroy(this.gameObject); // 끝나면 리워드 이펙트 삭제
            });
        });
    }
}
