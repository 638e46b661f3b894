/*
 * Plays a gift-box reveal for a newly obtained illustration each time the object is enabled.
 * OnEnable kills leftover tweens and resets every animated element, then starts a coroutine that
 * grows the box, shakes it through its sprite frames, bursts it open with particles and lights,
 * and shows the new image. The coroutine passes curImageNum to getNewIllustDelegate at the reveal
 * and to eventEndDelegate after fading out, then deactivates the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GetNewIllustPanel : MonoBehaviour {

	public RectTransform myRect;
	public Image myImg;
	public RectTransform giftBoxRect;
	public Image giftBoxImg;
	public Sprite[] giftBoxAnimationSprSet;
	public RectTransform getNewItemSetRect;
	public Image whiteLightImg;
	public RectTransform yellowLightRect;
	public Image newObjImg;
	public RectTransform newObjRect;
	public Transform getNewItemParticle;
	public CanvasGroup myCanvasGroup;
	public int curImageNum;
	public delegate void EventDelegate(int num);
	public EventDelegate eventEndDelegate;
	public EventDelegate getNewIllustDelegate;

	void OnEnable()
	{
		// Killing tweens first keeps an interrupted earlier run, including the endless light
		// loops, from overwriting these reset values.
		myCanvasGroup.DOKill();
		myCanvasGroup.alpha = 1;
		myRect.DOKill();
		myImg.DOKill();
		myImg.color = new Color (0, 0, 0, 0);
		giftBoxRect.DOKill();
		giftBoxRect.localScale = Vector3.zero;
		giftBoxImg.DOKill();
		giftBoxImg.color = Color.white;
		giftBoxImg.sprite = giftBoxAnimationSprSet [0];
		getNewItemSetRect.DOKill();
		getNewItemSetRect.localScale = Vector3.zero;
		whiteLightImg.DOKill();
		whiteLightImg.color = new Color (1f, 1f, 1f, 0);
		yellowLightRect.DOKill ();
		yellowLightRect.localScale = Vector2.zero;
		yellowLightRect.localRotation = Quaternion.Euler (0f, 0f, 0f);
		newObjRect.DOKill ();
		newObjRect.anchoredPosition = giftBoxRect.anchoredPosition;
		newObjRect.localScale = Vector2.zero;
		Singleton<DataBase>.GetInstance.popUpDelegate = null;
		// ClosePopup is empty, so the shared back action does nothing during the animation.
		Singleton<DataBase>.GetInstance.popUpDelegate = ClosePopup;
		StartCoroutine (GetNewItemAnimation ());
	}

	IEnumerator GetNewItemAnimation()
	{
		yield return null;
		myImg.DOFade (0.3f, 0.5f);
		giftBoxRect.DOScale (1f, 0.5f).SetEase(Ease.OutBack);
		newObjImg.SetNativeSize ();
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_List_GetTrophy);
		yield return new WaitForSeconds (0.5f);
		giftBoxRect.DOPunchRotation (new Vector3 (0, 0, 10), 5f, 10, 0.5f).SetEase (Ease.Linear);
		// Shows every frame but the last for 0.4 s each; with 5 sprites that is 4 frames over 1.6
		// s while the punch rotation runs.
		for (int i = 0; i < giftBoxAnimationSprSet.Length-1; i++) 
		{
			giftBoxImg.sprite = giftBoxAnimationSprSet [i];
			yield return new WaitForSeconds (0.4f);
		}
		yield return new WaitForSeconds (0.7f);
		// Stops the 5 s punch rotation early so the rotation reset sticks.
		giftBoxRect.DOKill ();
		giftBoxRect.localRotation = Quaternion.Euler (0f, 0f, 0f);
		giftBoxImg.sprite = giftBoxAnimationSprSet [giftBoxAnimationSprSet.Length-1];
		giftBoxRect.localScale = new Vector3 (0.3f, 0.3f, 1f);
		giftBoxRect.DOScale (1.5f, 1f);
		giftBoxImg.DOFade(0, 1f);
		getNewItemParticle.position = giftBoxRect.position - new Vector3 (0, 0, 1);
		getNewItemParticle.GetComponent<ParticleSystem> ().Play ();
		getNewItemSetRect.DOScale (1f, 0.5f).SetEase(Ease.OutBack);
		// Loops endlessly until the fade-out kills it.
		whiteLightImg.DOFade (0.7f, 0.3f).SetLoops (-1, LoopType.Yoyo);
		yellowLightRect.DOScale (1f, 0.3f);
		yellowLightRect.DORotate (new Vector3 (0, 0, -360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
		newObjRect.DOScale (1, 0.5f).SetEase (Ease.OutBack);

		if (getNewIllustDelegate != null) {
			getNewIllustDelegate (curImageNum);
		}
		yield return new WaitForSeconds (3f);
		myCanvasGroup.DOKill ();
		myCanvasGroup.DOFade (0, 1f);
		getNewItemSetRect.DOScale (0,0.2f);
		yellowLightRect.DOKill();
		yellowLightRect.DOScale (0, 0.2f);
		whiteLightImg.DOKill();
		whiteLightImg.DOFade (0, 0.2f);
		myImg.DOFade (0, 0.2f);
		// Overshoot 10 swings the image well past y 150 before it settles.
		newObjRect.DOAnchorPosY (150, 1f).SetEase(Ease.OutBack, 10f);
		newObjRect.DOScale (0, 0.7f);

		yield return new WaitForSeconds (1f);
		// Cleared before eventEndDelegate runs, so a popup delegate set by that callback is not
		// wiped.
		Singleton<DataBase>.GetInstance.popUpDelegate = null;
		if (eventEndDelegate != null) {
			eventEndDelegate (curImageNum);
		}
		gameObject.SetActive (false);
	}

	public void ClosePopup()
	{
	}
}
