/*
 * Shows a language picker popup that scales and fades in, highlights the button for the current
 * language, and stores a new choice in PlayerPrefs. PanelOn registers ExitPopup as the shared
 * DataBase popup delegate, and ExitPopup clears it before hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeLanguagePanel : MonoBehaviour 
{
	[SerializeField]
	private RectTransform popupRect;
	[SerializeField]
	private Image bgImg;
	[SerializeField]
	private Image[] btnImgSet;
	[SerializeField]
	private Sprite selectSpr;
	[SerializeField]
	private Sprite nonSelectSpr;

	public void PanelOn()
	{
		gameObject.SetActive (true);
		Singleton<DataBase>.GetInstance.popUpDelegate = ExitPopup;
		popupRect.localScale = new Vector3 (0f, 0f, 1f);
		bgImg.color = new Color (0, 0, 0, 0);
		popupRect.DOScale (1f, 0.3f).SetEase (Ease.OutBack);
		bgImg.DOFade(0.5f, 0.3f);
		CurrentLanguageButtonColorSetting ();
	}


	private void CurrentLanguageButtonColorSetting()
	{
		// A button's array index is compared with the language number, so btnImgSet must be
		// ordered by that numbering.
		for (int i = 0; i < btnImgSet.Length; i++) 
		{
			if (i == Singleton<DataBase>.GetInstance.CurrentLanguage) 
			{
				btnImgSet [i].sprite = selectSpr;
			}
			else 
			{
				btnImgSet [i].sprite = nonSelectSpr;
			}

		}
	}

	public void LanguageChange(int changeNum)
	{
		PlayerPrefs.SetInt ("Language", changeNum);
		PlayerPrefs.Save ();
		Singleton<DataBase>.GetInstance.CurrentLanguageSetting ();
		CurrentLanguageButtonColorSetting ();
	}

	public void ExitPopup()
	{
		Singleton<DataBase>.GetInstance.popUpDelegate = null;
		popupRect.DOScale (0, 0.3f).SetEase (Ease.InBack);
		bgImg.DOFade (0, 0.35f).OnComplete (() => 
		{
			// Deactivation waits for the 0.35 s fade, which outlasts the 0.3 s scale-down.
			gameObject.SetActive(false);
		});
	}
}
