/*
 * Plays a chain of intro panels, each an IIntroAnimation on an entry of introSceneSet and each
 * with a typed caption. Start fades in from white, caches the language pack and after one second
 * runs IntroAnimationRoutine for panel 0. The routine waits the panel's play time, fades the panel
 * out and restarts itself for the next one, while GoNextScene cancels the current panel and jumps
 * ahead. Both paths share curScene and introAnimationCoroutine, and each stops the stored routine
 * before starting another. After the last panel, IntroEndEventStart shows particles and the title
 * once, and GoPrevScene fades to white and picks a scene to load, also once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroManager : MonoBehaviour 
{
	public GameObject[] introSceneSet;
	Coroutine introAnimationCoroutine;
	int curScene = 0;
	public ParticleSystem flowerParticle;
	public ParticleSystem wingParticle;
	public Image titleImage;
	public RectTransform titleRect;
	public Text introText;
	public Image fadeInOutImg;
	bool introEnd = false;
	bool goNextScene = false;

	public IntroLanguage[] introLanguagePack;
	IntroLanguage currentLanguage;
		
	IEnumerator Start()
	{
		// GoPrevScene becomes DataBase's back-button delegate, and Update passes Escape on to
		// DataBase.BackButtonClickEvent.
		Singleton<DataBase>.GetInstance.backButtonClickDelegate = GoPrevScene;

		titleRect.gameObject.SetActive(false);
		fadeInOutImg.gameObject.SetActive(true);
		// The overlay starts fully opaque white and fades to transparent over 1 s, then hides so
		// it stops covering the panels.
		fadeInOutImg.color = Color.white;
		fadeInOutImg.DOFade(0, 1.0f).OnComplete(() => {
			fadeInOutImg.gameObject.SetActive(false);
		});

		LanguageSetting();

		// Cleared so no stale caption shows during the one-second wait.
		introText.text = string.Empty;

		yield return new WaitForSeconds(1.0f);

		// A skip during that second has already started the next scene.
		if (introAnimationCoroutine == null)
			introAnimationCoroutine = StartCoroutine(IntroAnimationRoutine(curScene));
	}

	/// <summary>
	/// Maps CurrentLanguage to a pack index: Korean→0, Japanese→1, German→2, French→3, Spanish→4,
	/// Russian→5, any other value→6.
	/// introLanguagePack therefore needs seven entries.
	/// </summary>
	void LanguageSetting() {
		// The chosen pack is cached in currentLanguage here, and this runs only from Start, so a
		// language change after that does not reach the captions.
		if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Korean)
			currentLanguage = introLanguagePack[0];
		else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Japanese)
			currentLanguage = introLanguagePack[1];
		else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.German)
			currentLanguage = introLanguagePack[2];
		else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.French)
			currentLanguage = introLanguagePack[3];
		else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Spanish)
			currentLanguage = introLanguagePack[4];
		else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Russian)
			currentLanguage = introLanguagePack[5];
		else
			currentLanguage = introLanguagePack[6];
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Singleton<DataBase>.GetInstance.BackButtonClickEvent();
		}
	}

	IEnumerator IntroAnimationRoutine(int sceneNum) {
		// Killing the previous typing tween first keeps a skipped caption from typing over the new
		// one; the new text then types over 2 s after a 1 s delay. Captions are indexed by panel
		// number, so each pack needs a string for every introSceneSet entry.
		introText.DOKill();
		introText.text = string.Empty;
		introText.DOText(currentLanguage.langaugeSet[sceneNum], 2).SetDelay(1.0f);

		IIntroAnimation introAnimation = introSceneSet[sceneNum].GetComponent<IIntroAnimation>();
		introAnimation.AnimationStart();

		// Waits the panel's own length, for example 5 s for an IntroScene1 left at its default.
		yield return new WaitForSeconds(introAnimation.AnimationPlayTimeCheck());

		// With three panels, panels 0 and 1 fade out and chain to the next one, while panel 2 ends
		// the intro instead.
		if (sceneNum < introSceneSet.Length - 1) {
			introAnimation.AnimationEnd();
			// Gives AnimationEnd's 1 s fade time to finish before the next panel starts.
			yield return new WaitForSeconds(1);
			curScene += 1;

			if (introAnimationCoroutine != null)
				StopCoroutine(introAnimationCoroutine);

			introAnimationCoroutine = null;
			introAnimationCoroutine = StartCoroutine(IntroAnimationRoutine(curScene));
		}
		else {
			IntroEndEventStart();
		}
	}

	public void GoNextScene() {
		// On the last panel, the first call shows the ending and a later call leaves the intro.
		// Earlier panels are cancelled at once without a fade, and the timed routine is replaced
		// so it cannot advance a second time.
		if (curScene >= introSceneSet.Length - 1) {
			if (!introEnd)
				IntroEndEventStart();
			else
				GoPrevScene();
		}
		else {
			introSceneSet[curScene].GetComponent<IIntroAnimation>().AnimationCancel();
			curScene += 1;

			if (introAnimationCoroutine != null)
				StopCoroutine(introAnimationCoroutine);
			introAnimationCoroutine = null;
			introAnimationCoroutine = StartCoroutine(IntroAnimationRoutine(curScene));
		}
	}

	private void IntroEndEventStart() {
		// The flag makes the ending run once, whether it is reached by the timed routine or by a
		// skip.
		if (introEnd == true)
			return;

		introEnd = true;
		introSceneSet[introSceneSet.Length - 1].GetComponent<IIntroAnimation>().AnimationCancel();

		flowerParticle.gameObject.SetActive(true);
		wingParticle.gameObject.SetActive(true);
		flowerParticle.Play();
		wingParticle.Play();
		titleRect.gameObject.SetActive(true);

		titleImage.DOKill();
		// Title alpha is reset to 0, then fades in over 1 s after a 2 s delay.
		titleImage.color = new Color(1, 1, 1, 0);
		titleImage.DOFade(1, 1).SetDelay(2.0f);
	}
	
	public void GoPrevScene() {
		// The flag stops repeated taps or Escape presses from restarting the fade or loading
		// twice.
		if (goNextScene)
			return;

		goNextScene = true;
		fadeInOutImg.gameObject.SetActive(true);
		fadeInOutImg.color = new Color(1, 1, 1, 0);
		flowerParticle.gameObject.SetActive(false);
		wingParticle.gameObject.SetActive(false);
		fadeInOutImg.DOFade(1, 1).OnComplete(() => {
			// From CharacterSelect (the first pick), curScene is set to Intro before MainScene
			// loads. From CollectionBook, CollectionScene loads. Any other value fades to white and
			// loads nothing.
			if (Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.CharacterSelect) {
				Singleton<DataBase>.GetInstance.curScene = DataBase.SCENE.Intro;
				SceneManager.LoadScene("MainScene");
			}
			else if (Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.CollectionBook)
				SceneManager.LoadScene("CollectionScene");
		});
	}

	public void ButtonClickSound() {
		Singleton<SoundManager>.GetInstance.ButtonClick();
	}

	[System.Serializable]
	public class IntroLanguage {
		public string[] langaugeSet = new string[4];
	}
}
