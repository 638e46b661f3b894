/*
 * Shows a loading background and, after half a second, cycles a frame animation forever, with
 * frames 0.05 s apart and a 2 s pause after each cycle. CloseLoadingImg shrinks the object, then
 * hides it and the background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LoadingObj : MonoBehaviour
{
    public GameObject bgImgObj;
    public Image loadingImg;
    public Sprite[] loadingAnimationSet;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        bgImgObj.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(LoadingAniStart());
    }

    IEnumerator LoadingAniStart()
    {
        while (true)
        {
            for (int a = 0; a < loadingAnimationSet.Length; a++)
            {
                loadingImg.sprite = loadingAnimationSet[a];
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(2f);
        }
    }

    public void CloseLoadingImg()
    {
        // Deactivating this object in the callback also ends the animation coroutine, because that
        // coroutine runs on this object.
        this.gameObject.GetComponent<RectTransform>().DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(()=> { 
            this.gameObject.SetActive(false);
            bgImgObj.SetActive(false);
        });
    }
}
