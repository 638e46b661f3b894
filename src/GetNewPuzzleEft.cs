/*
 * A shorter variant of the reveal effect. The image fades in over 0.5 s and, after a 0.4 s hold,
 * fades out while one effect prefab spawns in front of it and is destroyed after 2 s. Meanwhile
 * the rect scales to 1.2 and back over 1.4 s, and then the object destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetNewPuzzleEft : MonoBehaviour
{
    public RectTransform myRect;
    public Image myImg;
    public GameObject eftObj;

    private void OnEnable()
    {
        myImg.color = new Color(1, 1, 1, 0);
        myRect.localScale = Vector2.one;
        myImg.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            myImg.DOFade(0, 0.5f).SetEase(Ease.Linear).SetDelay(0.4f).OnStart(() =>
            {
                GameObject EffectObj = Instantiate(eftObj); //소멸될 오브젝트
                EffectObj.transform.position = gameObject.transform.position + new Vector3(0, 0, -1);
                Destroy(EffectObj, 2);
            });
        });
        myRect.DOScale(1.2f, 0.7f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            myRect.DOScale(1f, 0.7f).SetEase(Ease.InOutQuad).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        });
    }

}
