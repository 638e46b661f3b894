/*
 * Shows a rating request whose background, message and two buttons fade in one after another, and
 * records in PlayerPrefs a raised ClearCount and that the popup was shown. Both buttons lead to
 * ClosePopupEvent, which isPopupOn limits to a single run; NextTimeBtn is also registered as
 * DataBase.doublePopUpDelegate until closing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RatePopUP : MonoBehaviour {

	public GameObject rateObj;
	[SerializeField]
	private Image myImg;
	[SerializeField]
	private Image bgImg;
	[SerializeField]
	private Image rateBtnImage;
	[SerializeField]
	private Image nextTimeBtnImage;
	private RectTransform myTransform;
	[SerializeField]
	private string[] discText;
	[SerializeField]
	private Text myText;
	private bool isPopupOn = true;

	void Start()
	{
		Singleton<DataBase>.GetInstance.doublePopUpDelegate = NextTimeBtn;
		bgImg.color = new Color (0, 0, 0, 0);
		myImg.color = new Color (1f, 1f, 1f, 0);
		myText.color = new Color (myText.color.r, myText.color.g, myText.color.b, 0);
		rateBtnImage.color = new Color (1f, 1f, 1f, 0);
		nextTimeBtnImage.color = new Color (1f, 1f, 1f, 0);
		// Background reaches 0.8 at 1 s, image and text fade in from 1 s to 2 s, the rate button
		// from 2 s and the other button from 3 s.
		bgImg.DOFade(0.8f, 1f);
		myImg.DOFade(1, 1f).SetEase(Ease.OutQuad).SetDelay(1f);
		myText.DOFade(1, 1f).SetEase(Ease.OutQuad).SetDelay(1f);
		rateBtnImage.DOFade(1, 1f).SetEase(Ease.OutQuad).SetDelay(2f);
		nextTimeBtnImage.DOFade(1, 1f).SetEase(Ease.OutQuad).SetDelay(3f);

		// GetInt gives 0 for a missing key, so the first time this stores 1.
		int curCount = PlayerPrefs.GetInt("ClearCount");
		curCount++;
		PlayerPrefs.SetInt("ClearCount", curCount);
		PlayerPrefs.SetInt("RatePopupOn", 1);

		// discText needs seven entries: these six languages in order, then the fallback at index
		// 6.
		if (Application.systemLanguage == SystemLanguage.French)
		{
			myText.text = discText[0];
		}
		else if (Application.systemLanguage == SystemLanguage.Spanish)
		{
			myText.text = discText[1];
		}
		else if (Application.systemLanguage == SystemLanguage.German)
		{
			myText.text = discText[2];
		}
		else if (Application.systemLanguage == SystemLanguage.Russian)
		{
			myText.text = discText[3];
		}
		else if (Application.systemLanguage == SystemLanguage.Korean)
		{
			myText.text = discText[4];
		}
		else if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			myText.text = discText[5];
		}
		else
		{
			myText.text = discText[6];
		}


	}


	public void GoRateBtn()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID");
		ClosePopupEvent ();
	}


	public void NextTimeBtn()
	{
		ClosePopupEvent ();
	}


	private void ClosePopupEvent()
	{
		if (isPopupOn) 
		{
			Singleton<DataBase>.GetInstance.doublePopUpDelegate = null;
			// Kills the fade-ins so they cannot fight the fade-outs when closed early.
			DOTween.Kill (myText);
			DOTween.Kill (rateBtnImage);
			DOTween.Kill (nextTimeBtnImage);
			DOTween.Kill (bgImg);
			DOTween.Kill (myImg);
			isPopupOn = false;
			myText.DOFade(0, 0.9f);
			rateBtnImage.DOFade(0, 0.9f);
			nextTimeBtnImage.DOFade(0, 0.9f);
			bgImg.DOFade(0, 0.9f);
			// This fade runs 0.1 s longer than the others, so rateObj is hidden after everything
			// has faded.
			myImg.DOFade(0, 1f).OnComplete(() => 
			{
				rateObj.SetActive(false);
			});
		}
	}
}
