using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// UI of the Game scene: the fill and X buttons, the options panel and its settings, the option
/// tutorial of the first game, the pad's zoom hint and the ad clock.
/// </summary>
public class GameUImanager : MonoBehaviour {
	public GameManager gameManager;
	public OptionOnOffAni optionPanel;
	public GameObject optionTutorialObj;
	public GameObject tutorialObj;

	// The fill and X buttons: on while their mode is chosen.
	public Image fillBtnImg;
	public Image xBtnImg;
	public Sprite fillOnSpr;
	public Sprite fillOffSpr;
	public Sprite xOnSpr;
	public Sprite xOffSpr;

	// The options' buttons, each on or off; the control mode buttons by CONTROLLERTYPE.
	public Image bgmBtnImg;
	public Image eftBtnImg;
	public Image autoCheckBtnImg;
	public Image autoFillBtnImg;
	public Image[] controlModeBtnImgSet;
	public Sprite optionOnSpr;
	public Sprite optionOffSpr;

	private bool optionOn = false;
	private Coroutine adCountRoutine;

	void Start() {
		ControllerSetting();
		OptionImgSetting();
		adCountRoutine = StartCoroutine(AdCount());

		// The first game plays the option tutorial, once.
		if (!PlayerPrefs.HasKey("OptionTutorial")) {
			PlayerPrefs.SetInt("OptionTutorial", 1);
			optionTutorialObj.SetActive(true);
		}
	}

	// The ad clock counts the seconds a puzzle is played.
	IEnumerator AdCount() {
		while (true) {
			yield return new WaitForSeconds(1f);
			DataBase.GetInstance.adTimeCount++;
		}
	}

	public void StopAdCount() {
		if (adCountRoutine != null) {
			StopCoroutine(adCountRoutine);
			adCountRoutine = null;
		}
	}

	/// <summary>
	/// An ad is due after enough wins and play time, or after the longest play time, unless ads
	/// were removed.
	/// </summary>
	public bool CheckShowAds() {
		if (PlayerPrefs.HasKey("AdOff")) {
			return false;
		}

		DataBase db = DataBase.GetInstance;
		return (db.adClearCount >= DataBase.adViewMinClearCount && db.adTimeCount >= DataBase.adViewMinTime)
			|| db.adTimeCount >= DataBase.adViewMaxTime;
	}

	public void ShowAds() {
		if (CheckShowAds()) {
			GPGSMng.GetInstance.ShowInterstitialAd();
		}
	}

	public void tileFillImgChange(bool fillMode) {
		fillBtnImg.sprite = fillMode ? fillOnSpr : fillOffSpr;
		xBtnImg.sprite = fillMode ? xOffSpr : xOnSpr;
	}

	// The pad's buttons mark while held, so released they both show off.
	public void PadModeSelect() {
		fillBtnImg.sprite = fillOffSpr;
		xBtnImg.sprite = xOffSpr;
	}

	/// <summary>
	/// GameManager shows the chosen mode's controls; the zoom hint shows in pad mode.
	/// </summary>
	void ControllerSetting() {
		bool pad = gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD;
		tutorialObj.SetActive(pad);
		if (pad) {
			PadModeSelect();
		}
		else {
			tileFillImgChange(gameManager.tileFill);
		}
	}

	void OptionImgSetting() {
		bgmBtnImg.sprite = PlayerPrefs.GetInt("BgmVolume") == 1 ? optionOnSpr : optionOffSpr;
		eftBtnImg.sprite = PlayerPrefs.GetInt("EftVolume") == 1 ? optionOnSpr : optionOffSpr;
		autoCheckBtnImg.sprite = gameManager.partNumMark ? optionOnSpr : optionOffSpr;
		autoFillBtnImg.sprite = gameManager.autoFillCloss ? optionOnSpr : optionOffSpr;
		for (int i = 0; i < controlModeBtnImgSet.Length; i++) {
			controlModeBtnImgSet[i].sprite = i == (int)gameManager.controllerType ? optionOnSpr : optionOffSpr;
		}
	}

	// The option button opens and closes the panel; the back key closes it.
	public void OptionOnOff() {
		SoundManager.GetInstance.ButtonClick();
		optionOn = !optionOn;
		if (optionOn) {
			optionPanel.OptionOn();
			DataBase.GetInstance.popUpDelegate = OptionOnOff;
		}
		else {
			optionPanel.OptionOff();
			DataBase.GetInstance.popUpDelegate = null;
		}
	}

	public void BgmOnOff() {
		PlayerPrefs.SetInt("BgmVolume", PlayerPrefs.GetInt("BgmVolume") == 1 ? 0 : 1);
		SoundManager.GetInstance.bgmVolumeSetting();
		SoundManager.GetInstance.ButtonClick();
		OptionImgSetting();
	}

	public void EftOnOff() {
		PlayerPrefs.SetInt("EftVolume", PlayerPrefs.GetInt("EftVolume") == 1 ? 0 : 1);
		SoundManager.GetInstance.eftVolumeSetting();
		SoundManager.GetInstance.ButtonClick();
		OptionImgSetting();
	}

	public void ControlModeSelect(int mode) {
		SoundManager.GetInstance.ButtonClick();
		PlayerPrefs.SetInt("ControlMode", mode);
		gameManager.controllerType = (GameManager.CONTROLLERTYPE)mode;
		ControllerSetting();
		OptionImgSetting();

		// The panel's pad controller follows the mode while the panel is open.
		if (optionOn && mode == (int)GameManager.CONTROLLERTYPE.PAD) {
			optionPanel.PadControllerSetOn();
		}
		else if (optionOn) {
			optionPanel.PadControllerSetOff();
		}
	}

	// Auto check lights the runs marked; the clues show it at once.
	public void AutoCheckOnOff() {
		SoundManager.GetInstance.ButtonClick();
		gameManager.partNumMark = !gameManager.partNumMark;
		PlayerPrefs.SetInt("AutoCheck", gameManager.partNumMark ? 1 : 0);
		LineCheckAll();
		OptionImgSetting();
	}

	public void AutoFillOnOff() {
		SoundManager.GetInstance.ButtonClick();
		gameManager.autoFillCloss = !gameManager.autoFillCloss;
		PlayerPrefs.SetInt("AutoFill", gameManager.autoFillCloss ? 1 : 0);
		OptionImgSetting();
	}

	public void ResetBoard() {
		SoundManager.GetInstance.ButtonClick();
		gameManager.ResetNote();
		LineCheckAll();
	}

	void LineCheckAll() {
		for (int x = 0; x < gameManager.width; x++) {
			gameManager.lineSetting.AxisXCheck(x);
		}
		for (int y = 0; y < gameManager.height; y++) {
			gameManager.lineSetting.AxisYCheck(y);
		}
	}
}
