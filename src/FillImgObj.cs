/*
 * Reveals a filled UI Image by growing its fill amount from 0 to 1 each time the object is
 * enabled, and can fade it out afterwards. OnEnable resets the colour and fill and starts
 * FillDelay. FillDelay waits, plays a sound for horizontal or vertical fills on all but one named
 * sprite, then hands off to FillStart. FillStart adds to the fill once per frame by restarting
 * itself until the image is full.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class FillImgObj : MonoBehaviour
{
    public float fillSpeed = 1f;
    private Image myImage;
    public float fillDelayTime;
    public float removeDelayTime;
    public bool remove;

    private void OnEnable()
    {
        myImage = this.gameObject.GetComponent<Image>();
        // Kills any fade left over from an earlier enable, so the reset colour below is not
        // overwritten.
        myImage.DOKill();
        myImage.color = new Color(1f, 1f, 1f, 1f);
        if (myImage.type == Image.Type.Filled)
        {
            myImage.fillAmount = 0f;
            StartCoroutine(FillDelay());
        }
    }

    IEnumerator FillDelay()
    {
        yield return new WaitForSeconds(fillDelayTime);
        if(myImage.sprite.name != "howto(spacing)")
        {
            if(myImage.fillMethod == Image.FillMethod.Horizontal || myImage.fillMethod == Image.FillMethod.Vertical)
            {
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_HowTo_YelloLine);
            }
        }
        StartCoroutine(FillStart());
    }

    IEnumerator FillStart()
    {
        yield return null;
        if (myImage.fillAmount < 1f)
        {
            // Image clamps fillAmount to 0..1, so the last step lands on exactly 1 and the check
            // below can match; for example, a fillSpeed of 1 fills in about one second.
            myImage.fillAmount += Time.deltaTime * fillSpeed;
            StartCoroutine(FillStart());
        }

        if (myImage.fillAmount == 1f)
        {
            if (remove)
            {
                yield return new WaitForSeconds(removeDelayTime);
                myImage.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
            }
            else
            {
                yield break;
            }
        }
    }
}
