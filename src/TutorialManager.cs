/*
 * Runs an eight-step guided tutorial on a 5x5 board of tile images, then hands control to a scene
 * that was loaded in the background during Start. Start begins that scene load with activation
 * held back, copies each tile's inspector colour into a grid and paints the tile white.
 * TouchRoutine polls the pointer every frame; when it hits an unfilled tile, it marks the tile
 * filled and tweens it back to its stored colour. Each step coroutine polls the same fill grid,
 * and once its required cells are filled it swaps its panel and image set for the next step's and
 * starts the next step's coroutine. Step 5 has no tile check and moves on only through
 * Tutorial5SkipBtn; PrevStepBtn rewinds one step by clearing fills and text colours, and
 * GoMainScene fades to white before activating the loaded scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Tutorial state is held in the fields below and shared by the step coroutines, the touch poller
/// and the UI button handlers.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Shown again by PrevStepBtn when the player backs out of step 1, after the touch and step
	/// coroutines have been stopped.
	/// </summary>
	public GameObject firstTutorialObj;
	/// <summary>
	/// One panel per step, 1 to 8; each is switched on while its step is current and off when the
	/// step is left, always together with that step's image set.
	/// </summary>
	public GameObject noTouchPanel1;
	public GameObject noTouchPanel2;
	public GameObject noTouchPanel3;
	public GameObject noTouchPanel4;
	public GameObject noTouchPanel5;
	public GameObject noTouchPanel6;
	public GameObject noTouchPanel7;
	public GameObject noTouchPanel8;

	/// <summary>
	/// Step texts are reset to opaque black when a step is rewound and tweened to white when its
	/// check passes. Steps 5 and 8 have no pointer, so PointerStart and PointerStop switch six
	/// pointers.
	/// </summary>
	public GameObject tutorial1ImageSet;
	public GameObject tutorial1Pointer;
	public Text[] tutorial1Text;
	public GameObject tutorial2ImageSet;
	public GameObject tutorial2Pointer;
	public Text tutorial2Text;
	public GameObject tutorial3ImageSet;
	public GameObject tutorial3Pointer;
	public Text tutorial3Text;
	public Text tutorial3Text2;
	public GameObject tutorial4ImageSet;
	public GameObject tutorial4Pointer;
	public Text tutorial4Text;
	public GameObject tutorial5ImageSet;
	public GameObject tutorial6ImageSet;
	public GameObject tutorial6Pointer;
	public Text tutorial6Text;
	public GameObject tutorial7ImageSet;
	public GameObject tutorial7Pointer;
	public Text tutorial7Text;
	public Text tutorial7Text2;
	public GameObject tutorial8ImageSet;
	public Text tutorial8Text;
	public Text tutorial8Text2;

	/// <summary>
	/// These handles let PrevStepBtn and Tutorial5SkipBtn stop the polling coroutines; both
	/// routines replace their handle every frame because they restart themselves.
	/// </summary>
	private Coroutine touchRoutine;
	private Coroutine tutorialRoutine;

	/// <summary>
	/// The 25 tile images in inspector order; Start copies them into the grids below, where tile i
	/// is stored at [i % 5, i / 5].
	/// </summary>
	public Image[] tileImageSet = new Image[25];
	public Image[,] tileImageArr = new Image[5, 5];
	/// <summary>
	/// Colour each tile had in the inspector, restored with a tween when the tile is touched.
	/// </summary>
	public Color[,] tileColorArr = new Color[5, 5];
	/// <summary>
	/// True once a tile has been touched; the step coroutines read these cells and PrevStepBtn
	/// clears them.
	/// </summary>
	public bool[,] tileFillBool = new bool[5, 5];			

	public GameObject gameBoard;
	public GameObject btnSet;
	public GameObject pauseBtn;
	public GameObject exitBtn;
	public GameObject prevBtn;
	/// <summary>
	/// Shown when step 8 completes.
	/// </summary>
	public GameObject clrPupUp;

	/// <summary>
	/// Step number sprites indexed by step minus one; entering step 3, for example, shows
	/// numSpr[2].
	/// </summary>
	public Sprite[] numSpr = new Sprite[8];
	public Image curNumImg;
	private GameObject curStepObj;
	/// <summary>
	/// curStepNum is 0 until TutorialGameStart runs, then 1 to 8; PrevStepBtn branches on it.
	/// </summary>
	private int curStepNum;

	/// <summary>
	/// Tweened to black at alpha 200 of 255 when the tutorial is cleared.
	/// </summary>
	public Image fadeOutImg;
	/// <summary>
	/// Scene load started in Start with activation held back until GoMainScene's fade finishes.
	/// </summary>
	private AsyncOperation sceneLoadAsyncFunc;
	public Image fadeinImg;
	/// <summary>
	/// Set by the first GoMainScene call, so later presses do not start a second fade and
	/// activation.
	/// </summary>
	private bool isSceneEnd;
	
	IEnumerator Start()
	{
		// Waits a single frame when the instance is not yet available; there is no second check
		// before AdmobOff is called.
		if(GPGSMng.GetInstance == null)
        {
            yield return null;
        }

		GPGSMng.GetInstance.AdmobOff();

		StartFadeInOut(true);

		DataBase.GetInstance.returnMain = true;
		DataBase.GetInstance.bigMapZoneNum = 0;

		SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Game);
		
		// Picks the scene to return to: from Main, the Normal list scene for the Normal map and
		// the Bigmap list scene otherwise; from anywhere else, the character select scene.
		if(DataBase.GetInstance.curScene == DataBase.SCENE.Main)
		{
			if(DataBase.GetInstance.playMap == DataBase.MAP.Normal)
			{
				sceneLoadAsyncFunc = SceneManager.LoadSceneAsync("NormalListScene");
			}
			else
			{
				sceneLoadAsyncFunc = SceneManager.LoadSceneAsync("BigmapListScene");
			}
		}
		else
		{
			sceneLoadAsyncFunc = SceneManager.LoadSceneAsync("CharacterSelectScene");
		} 
		
		// With activation held back the scene keeps loading while the tutorial runs, and it only
		// switches in when GoMainScene sets this to true.
		sceneLoadAsyncFunc.allowSceneActivation = false;					

		// For i = 7: row = 1 and col = 2, so tile 7 is stored at [2, 1]. The colour is saved
		// before the tile is painted white, so touching it later reveals the inspector colour.
		for(int i = 0; i < tileImageSet.Length; i++)
		{
			int row = i / 5;
			int col = i % 5;

			tileImageArr[col, row] = tileImageSet[i];
			tileColorArr[col, row] = tileImageSet[i].color;
			tileFillBool[col, row] = false;
			tileImageSet[i].color = new Color(1f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// With true, the image starts opaque white, fades to transparent over 0.5 s and is then
	/// hidden; with false, it fades from transparent to opaque and stays shown.
	/// </summary>
	void StartFadeInOut(bool isFadeIn)
	{
		if (isFadeIn)
		{
			fadeinImg.gameObject.SetActive(true);
			fadeinImg.color = Color.white;
			// Killing first stops any earlier fade on the image, so two tweens do not fight over
			// its alpha.
			fadeinImg.DOKill();
			fadeinImg.DOFade(0f, 0.5f).OnComplete(() =>
			{
				fadeinImg.gameObject.SetActive(false);
			});
		}
		else
		{
			fadeinImg.gameObject.SetActive(true);
			fadeinImg.color = new Color(1f, 1f, 1f, 0f);
			fadeinImg.DOKill();
			fadeinImg.DOFade(1f, 0.5f).OnComplete(() =>
			{
			});
		}
	}

	/// <summary>
	/// Starts the pointer poller and step 1, showing step 1's panel and image set; PrevStepBtn on
	/// step 1 stops both coroutines so this can be called again.
	/// </summary>
	public void TutorialGameStart()
	{
		touchRoutine = StartCoroutine(TouchRoutine());

		if(!noTouchPanel1.activeSelf)
		{
			noTouchPanel1.SetActive(true);
		}

		if(!tutorial1ImageSet.activeSelf)
		{
			tutorial1ImageSet.SetActive(true);
		}

		curStepNum = 1;
		curStepObj = tutorial1ImageSet;

		tutorialRoutine = StartCoroutine(Tutorial1Start());
	}

	/// <summary>
	/// TouchRoutine calls this on every new fill, so the hints disappear once the player touches a
	/// tile; PointerStart brings them back on every step change.
	/// </summary>
	void PointerStop()
	{		
		tutorial1Pointer.SetActive(false);
		tutorial2Pointer.SetActive(false);
		tutorial3Pointer.SetActive(false);
		tutorial4Pointer.SetActive(false);
		tutorial6Pointer.SetActive(false);
		tutorial7Pointer.SetActive(false);
	}

	void PointerStart()
	{
		tutorial1Pointer.SetActive(true);
		tutorial2Pointer.SetActive(true);
		tutorial3Pointer.SetActive(true);
		tutorial4Pointer.SetActive(true);
		tutorial6Pointer.SetActive(true);
		tutorial7Pointer.SetActive(true);
	}

	/// <summary>
	/// Polls once per frame: when cells [0,0] to [0,4] (tiles 0, 5, 10, 15 and 20 by Start's
	/// mapping) are all filled, it advances to step 2; otherwise it starts a fresh copy of itself
	/// and this copy ends.
	/// </summary>
	IEnumerator Tutorial1Start()
	{
		yield return null;

		if(tileFillBool[0, 0] && tileFillBool[0, 1] && tileFillBool[0, 2] && tileFillBool[0, 3] && tileFillBool[0, 4])
		{						
			for(int i = 0; i < tutorial1Text.Length; i++)
			{
				tutorial1Text[i].DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);
			}

			curStepObj = null;

			// The half-second wait lets the text fade play before the step's image set is swapped
			// out.
			yield return new WaitForSeconds(0.5f);

			curStepNum = 2;
			curStepObj = tutorial2ImageSet;

			curNumImg.sprite = numSpr[1];
			curNumImg.transform.DOPunchScale(new Vector2(0.4f, 0.4f), 0.5f, 3, 1f);

			if(noTouchPanel1.activeSelf)
			{
				noTouchPanel1.SetActive(false);
			}

			if(tutorial1ImageSet.activeSelf)
			{
				tutorial1ImageSet.SetActive(false);
			}

			if(!noTouchPanel2.activeSelf)
			{
				noTouchPanel2.SetActive(true);
			}

			if(!tutorial2ImageSet.activeSelf)
			{
				tutorial2ImageSet.SetActive(true);
			}

			PointerStart();

			// The new handle is stored so PrevStepBtn can stop step 2's check.
			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial2Start());
		}
		
		else
		{
			tutorialRoutine = null;
			// Restarting rather than looping keeps tutorialRoutine pointing at the live coroutine,
			// which is what StopCoroutine needs.
			tutorialRoutine = StartCoroutine(Tutorial1Start());
		}
	}	

	IEnumerator Tutorial2Start()
	{
		yield return null;

		// [0,0] was already filled in step 1, so only [1,0] (tile 1) is new here.
		if(tileFillBool[0, 0] && tileFillBool[1, 0])
		{	
			tutorial2Text.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);

			curStepObj = null;

			yield return new WaitForSeconds(0.5f);

			curStepNum = 3;
			curStepObj = tutorial3ImageSet;

			curNumImg.sprite = numSpr[2];
			curNumImg.transform.DOPunchScale(new Vector2(0.4f, 0.4f), 0.5f, 3, 1f);

			if(noTouchPanel2.activeSelf)
			{
				noTouchPanel2.SetActive(false);
			}

			if(tutorial2ImageSet.activeSelf)
			{
				tutorial2ImageSet.SetActive(false);
			}

			if(!noTouchPanel3.activeSelf)
			{
				noTouchPanel3.SetActive(true);
			}

			if(!tutorial3ImageSet.activeSelf)
			{
				tutorial3ImageSet.SetActive(true);
			}

			PointerStart();

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial3Start());
		}
		
		else
		{
			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial2Start());
		}
	}

	IEnumerator Tutorial3Start()
	{
		yield return null;

		// [1,0] carries over from step 2; [1,1] and [2,1] (tiles 6 and 7) are new.
		if(tileFillBool[1, 0] && tileFillBool[1, 1] && tileFillBool[2, 1])
		{	
			tutorial3Text.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);
			tutorial3Text2.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);

			curStepObj = null;
			
			yield return new WaitForSeconds(0.5f);

			curStepNum = 4;
			curStepObj = tutorial4ImageSet;

			curNumImg.sprite = numSpr[3];
			curNumImg.transform.DOPunchScale(new Vector2(0.4f, 0.4f), 0.5f, 3, 1f);

			if(noTouchPanel3.activeSelf)
			{
				noTouchPanel3.SetActive(false);
			}

			if(tutorial3ImageSet.activeSelf)
			{
				tutorial3ImageSet.SetActive(false);
			}

			if(!noTouchPanel4.activeSelf)
			{
				noTouchPanel4.SetActive(true);
			}

			if(!tutorial4ImageSet.activeSelf)
			{
				tutorial4ImageSet.SetActive(true);
			}

			PointerStart();

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial4Start());
		}
		
		else
		{
			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial3Start());
		}
	}

	IEnumerator Tutorial4Start()
	{
		yield return null;

		// All three cells are new here: tiles 17, 18 and 19.
		if(tileFillBool[2, 3] && tileFillBool[3, 3] && tileFillBool[4, 3])
		{
			tutorial4Text.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);						

			curStepObj = null;

			yield return new WaitForSeconds(0.5f);		

			curStepNum = 5;
			curStepObj = tutorial5ImageSet;

			curNumImg.sprite = numSpr[4];
			curNumImg.transform.DOPunchScale(new Vector2(0.4f, 0.4f), 0.5f, 3, 1f);

			if(noTouchPanel4.activeSelf)
			{
				noTouchPanel4.SetActive(false);
			}

			if(tutorial4ImageSet.activeSelf)
			{
				tutorial4ImageSet.SetActive(false);
			}

			if(!noTouchPanel5.activeSelf)
			{
				noTouchPanel5.SetActive(true);
			}

			if(!tutorial5ImageSet.activeSelf)
			{
				tutorial5ImageSet.SetActive(true);
			}

			PointerStart();

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial5Start());
		}
		
		else
		{
			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial4Start());
		}
	}

	/// <summary>
	/// Step 5 has no tile check; this ends after one frame, and step 5 moves on only through
	/// Tutorial5SkipBtn.
	/// </summary>
	IEnumerator Tutorial5Start()
	{
		yield return null;		
	}

	IEnumerator Tutorial6Start()
	{
		yield return null;

		// [2,1] and [2,3] were filled in steps 3 and 4, so only [2,2] (tile 12) must be touched
		// here; this is why PrevStepBtn's step 6 branch clears only [2,2] as its own cell.
		if(tileFillBool[2, 1] && tileFillBool[2, 2] && tileFillBool[2, 3])
		{
			tutorial6Text.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);					

			curStepObj = null;

			// This step waits 0.1 s before swapping instead of the 0.5 s used elsewhere.
			yield return new WaitForSeconds(0.1f);		

			curStepNum = 7;
			curStepObj = tutorial7ImageSet;

			curNumImg.sprite = numSpr[6];
			curNumImg.transform.DOPunchScale(new Vector2(0.4f, 0.4f), 0.5f, 3, 1f);

			if(noTouchPanel6.activeSelf)
			{
				noTouchPanel6.SetActive(false);
			}

			if(tutorial6ImageSet.activeSelf)
			{
				tutorial6ImageSet.SetActive(false);
			}

			if(!noTouchPanel7.activeSelf)
			{
				noTouchPanel7.SetActive(true);
			}

			if(!tutorial7ImageSet.activeSelf)
			{
				tutorial7ImageSet.SetActive(true);
			}

			PointerStart();

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial7Start());
		}
		
		else
		{
			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial6Start());
		}
	}

	IEnumerator Tutorial7Start()
	{
		yield return null;
		
		// Needs tiles 23 and 24.
		if(tileFillBool[3, 4] && tileFillBool[4, 4])
		{
			tutorial7Text.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);
			tutorial7Text2.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);

			curStepObj = null;

			yield return new WaitForSeconds(0.5f);

			curStepNum = 8;
			curStepObj = tutorial8ImageSet;

			curNumImg.sprite = numSpr[7];
			curNumImg.transform.DOPunchScale(new Vector2(0.4f, 0.4f), 0.5f, 3, 1f);

			if(noTouchPanel7.activeSelf)
			{
				noTouchPanel7.SetActive(false);
			}

			if(tutorial7ImageSet.activeSelf)
			{
				tutorial7ImageSet.SetActive(false);
			}

			if(!noTouchPanel8.activeSelf)
			{
				noTouchPanel8.SetActive(true);
			}

			if(!tutorial8ImageSet.activeSelf)
			{
				tutorial8ImageSet.SetActive(true);
			}

			PointerStart();

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial8Start());
		}
		
		else
		{
			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial7Start());
		}
	}

	/// <summary>
	/// Final step, waiting on [3,2] (tile 13); on success it starts no further step coroutine and
	/// runs the clear sequence instead.
	/// </summary>
	IEnumerator Tutorial8Start()
	{
		yield return null;

		if(tileFillBool[3, 2])
		{
			tutorial8Text.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);
			tutorial8Text2.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);

			curStepObj = null;

			yield return new WaitForSeconds(0.5f);

			if(noTouchPanel8.activeSelf)
			{
				noTouchPanel8.SetActive(false);
			}

			if(tutorial8ImageSet.activeSelf)
			{
				tutorial8ImageSet.SetActive(false);
			}

			yield return new WaitForSeconds(0.5f);

			// The moves are relative to current positions over 1 s: pause and exit slide up 1000,
			// the button set slides down 1000 and the prev button slides right 500.
			pauseBtn.transform.DOLocalMove(new Vector2(0f, 1000f), 1f).SetRelative(true);
			btnSet.transform.DOLocalMove(new Vector2(0f, -1000f), 1f).SetRelative(true);
			exitBtn.transform.DOLocalMove(new Vector2(0f, 1000f), 1f).SetRelative(true);
			prevBtn.transform.DOLocalMove(new Vector2(500f, 0f), 1f).SetRelative(true);
			fadeOutImg.DOColor(new Color32(0, 0, 0, 200), 1f);

			SoundManager.GetInstance.playBGM(null);
			clrPupUp.SetActive(true);

			SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Game_Clear);
		}
		
		else
		{
			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial8Start());
		}
	}

	/// <summary>
	/// Performs the same swap as a completed step (step 6's panel, numSpr[5]), but it first stops
	/// the current step coroutine because it runs from the UI rather than from the coroutine chain.
	/// </summary>
	public void Tutorial5SkipBtn()
	{
		SoundManager.GetInstance.ButtonClick();

		curStepNum = 6;
		curStepObj = tutorial6ImageSet;

		curNumImg.sprite = numSpr[5];
		curNumImg.transform.DOPunchScale(new Vector2(0.4f, 0.4f), 0.5f, 3, 1f);
					
		if(noTouchPanel5.activeSelf)
		{
			noTouchPanel5.SetActive(false);
		}

		if(tutorial5ImageSet.activeSelf)
		{
			tutorial5ImageSet.SetActive(false);
		}

		if(!noTouchPanel6.activeSelf)
		{
			noTouchPanel6.SetActive(true);
		}

		if(!tutorial6ImageSet.activeSelf)
		{
			tutorial6ImageSet.SetActive(true);
		}

		PointerStart();

		if(tutorialRoutine != null)
		{
			StopCoroutine(tutorialRoutine);
		}

		tutorialRoutine = null;
		tutorialRoutine = StartCoroutine(Tutorial6Start());
	}

	public void GoMainScene()
	{
		// The scene that activates is whichever one Start chose, which is not necessarily the main
		// scene.
		if(isSceneEnd)
		{
			return;
		}

		isSceneEnd = true;

		SoundManager.GetInstance.ButtonClick();

		fadeinImg.gameObject.SetActive(true);
		fadeinImg.color = new Color(1f, 1f, 1f, 0f);

		// Killing the start-up fade-in keeps its completion callback from hiding the image during
		// this fade; by default, a DOTween kill does not run OnComplete.
		fadeinImg.DOKill();
		fadeinImg.DOFade(1f, 0.5f).OnComplete(() =>
		{
			GPGSMng.GetInstance.AdmobOn();
			// Activation happens only once the screen is fully covered.
			sceneLoadAsyncFunc.allowSceneActivation = true;
		});
	}

	/// <summary>
	/// Rewinds one step. For step n it hides that step, resets its texts and unfills the cells it
	/// added, then restores step n-1 the same way, so the restarted check for n-1 does not pass on
	/// its first frame and jump forward again. On step 1 it returns to the intro object instead.
	/// </summary>
	public void PrevStepBtn()
	{
		SoundManager.GetInstance.ButtonClick();

		// Nothing to rewind before TutorialGameStart has set a step.
		if(curStepNum == 0)
		{
			return;
		}

		if(curStepNum == 1)
		{
			noTouchPanel1.SetActive(true);
			tutorial1ImageSet.SetActive(false);

			// Stopping both routines freezes touching and step checks while the intro object is
			// shown; TutorialGameStart starts them again.
			if(touchRoutine != null)
			{
				StopCoroutine(touchRoutine);
				touchRoutine = null;
			}

			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
				tutorialRoutine = null;
			}

			curStepNum = 1;

			if(!firstTutorialObj.activeSelf)
			{
				firstTutorialObj.SetActive(true);
			}
		}

		else if(curStepNum == 2)
		{
			noTouchPanel2.SetActive(false);
			tutorial2ImageSet.SetActive(false);

			tutorial2Text.DOKill();
			tutorial2Text.color = new Color(0f, 0f, 0f, 1f);

			// Step 2's cells; [0,0] is cleared again below with the rest of step 1's cells.
			tileFillBool[0, 0] = false;
			tileImageArr[0, 0].DOKill();
			tileImageArr[0, 0].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[1, 0] = false;
			tileImageArr[1, 0].DOKill();
			tileImageArr[1, 0].color = new Color(1f, 1f, 1f, 1f);

			noTouchPanel1.SetActive(true);
			tutorial1ImageSet.SetActive(true);

			for(int i = 0; i < tutorial1Text.Length; i++)
			{
				tutorial1Text[i].DOKill();
				tutorial1Text[i].color = new Color(0f, 0f, 0f, 1f);
			}

			tileFillBool[0, 0] = false;
			tileImageArr[0, 0].DOKill();
			tileImageArr[0, 0].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[0, 1] = false;
			tileImageArr[0, 1].DOKill();
			tileImageArr[0, 1].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[0, 2] = false;
			tileImageArr[0, 2].DOKill();
			tileImageArr[0, 2].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[0, 3] = false;
			tileImageArr[0, 3].DOKill();
			tileImageArr[0, 3].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[0, 4] = false;
			tileImageArr[0, 4].DOKill();
			tileImageArr[0, 4].color = new Color(1f, 1f, 1f, 1f);

			curStepNum = 1;

			PointerStart();

			// Stopping before the restart leaves a single step coroutine polling.
			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
			}

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial1Start());

			// The number image goes back to scale 1 and the sprite for step 1.
			curNumImg.DOKill();
			curNumImg.transform.localScale = new Vector2(1f, 1f);
			curNumImg.sprite = numSpr[0];
		}

		else if(curStepNum == 3)
		{
			noTouchPanel3.SetActive(false);
			tutorial3ImageSet.SetActive(false);

			tutorial3Text.DOKill();
			tutorial3Text.color = new Color(0f, 0f, 0f, 1f);

			tutorial3Text2.DOKill();
			tutorial3Text2.color = new Color(0f, 0f, 0f, 1f);

			// [1,0] is left for the step 2 reset below, because it belongs to step 2's set.
			tileFillBool[1, 1] = false;
			tileImageArr[1, 1].DOKill();
			tileImageArr[1, 1].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[2, 1] = false;
			tileImageArr[2, 1].DOKill();
			tileImageArr[2, 1].color = new Color(1f, 1f, 1f, 1f);

			noTouchPanel2.SetActive(true);
			tutorial2ImageSet.SetActive(true);

			tutorial2Text.DOKill();
			tutorial2Text.color = new Color(0f, 0f, 0f, 1f);

			tileFillBool[1, 0] = false;
			tileImageArr[1, 0].DOKill();
			tileImageArr[1, 0].color = new Color(1f, 1f, 1f, 1f);

			curStepNum = 2;

			PointerStart();

			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
			}

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial2Start());

			curNumImg.DOKill();
			curNumImg.transform.localScale = new Vector2(1f, 1f);
			curNumImg.sprite = numSpr[1];
		}

		else if(curStepNum == 4)
		{
			noTouchPanel4.SetActive(false);
			tutorial4ImageSet.SetActive(false);

			tutorial4Text.DOKill();
			tutorial4Text.color = new Color(0f, 0f, 0f, 1f);

			tileFillBool[2, 3] = false;
			tileImageArr[2, 3].DOKill();
			tileImageArr[2, 3].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[3, 3] = false;
			tileImageArr[3, 3].DOKill();
			tileImageArr[3, 3].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[4, 3] = false;
			tileImageArr[4, 3].DOKill();
			tileImageArr[4, 3].color = new Color(1f, 1f, 1f, 1f);

			noTouchPanel3.SetActive(true);
			tutorial3ImageSet.SetActive(true);

			tutorial3Text.DOKill();
			tutorial3Text.color = new Color(0f, 0f, 0f, 1f);

			tutorial3Text2.DOKill();
			tutorial3Text2.color = new Color(0f, 0f, 0f, 1f);

			tileFillBool[1, 1] = false;
			tileImageArr[1, 1].DOKill();
			tileImageArr[1, 1].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[2, 1] = false;
			tileImageArr[2, 1].DOKill();
			tileImageArr[2, 1].color = new Color(1f, 1f, 1f, 1f);

			curStepNum = 3;

			PointerStart();

			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
			}

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial3Start());

			curNumImg.DOKill();
			curNumImg.transform.localScale = new Vector2(1f, 1f);
			curNumImg.sprite = numSpr[2];
		}

		else if(curStepNum == 5)
		{
			// Step 5 has no tiles or texts, so only its panel and set are hidden before step 4 is
			// rebuilt.
			noTouchPanel5.SetActive(false);
			tutorial5ImageSet.SetActive(false);

			noTouchPanel4.SetActive(true);
			tutorial4ImageSet.SetActive(true);

			tutorial4Text.DOKill();
			tutorial4Text.color = new Color(0f, 0f, 0f, 1f);

			tileFillBool[2, 3] = false;
			tileImageArr[2, 3].DOKill();
			tileImageArr[2, 3].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[3, 3] = false;
			tileImageArr[3, 3].DOKill();
			tileImageArr[3, 3].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[4, 3] = false;
			tileImageArr[4, 3].DOKill();
			tileImageArr[4, 3].color = new Color(1f, 1f, 1f, 1f);

			curStepNum = 4;

			PointerStart();

			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
			}

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial4Start());

			curNumImg.DOKill();
			curNumImg.transform.localScale = new Vector2(1f, 1f);
			curNumImg.sprite = numSpr[3];
		}

		else if(curStepNum == 6)
		{
			noTouchPanel6.SetActive(false);
			tutorial6ImageSet.SetActive(false);

			tutorial6Text.DOKill();
			tutorial6Text.color = new Color(0f, 0f, 0f, 1f);

			// Only [2,2] is step 6's own cell; [2,1] and [2,3] stay filled for steps 3 and 4.
			tileFillBool[2, 2] = false;
			tileImageArr[2, 2].DOKill();
			tileImageArr[2, 2].color = new Color(1f, 1f, 1f, 1f);

			noTouchPanel5.SetActive(true);
			tutorial5ImageSet.SetActive(true);

			curStepNum = 5;

			PointerStart();

			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
			}

			tutorialRoutine = null;
			// Tutorial5Start checks nothing, so step 5 again waits on the skip button.
			tutorialRoutine = StartCoroutine(Tutorial5Start());

			curNumImg.DOKill();
			curNumImg.transform.localScale = new Vector2(1f, 1f);
			curNumImg.sprite = numSpr[4];
		}

		else if(curStepNum == 7)
		{
			noTouchPanel7.SetActive(false);
			tutorial7ImageSet.SetActive(false);

			tutorial7Text.DOKill();
			tutorial7Text.color = new Color(0f, 0f, 0f, 1f);

			tutorial7Text2.DOKill();
			tutorial7Text2.color = new Color(0f, 0f, 0f, 1f);

			tileFillBool[3, 4] = false;
			tileImageArr[3, 4].DOKill();
			tileImageArr[3, 4].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[4, 4] = false;
			tileImageArr[4, 4].DOKill();
			tileImageArr[4, 4].color = new Color(1f, 1f, 1f, 1f);

			noTouchPanel6.SetActive(true);
			tutorial6ImageSet.SetActive(true);

			tutorial6Text.DOKill();
			tutorial6Text.color = new Color(0f, 0f, 0f, 1f);

			tileFillBool[2, 2] = false;
			tileImageArr[2, 2].DOKill();
			tileImageArr[2, 2].color = new Color(1f, 1f, 1f, 1f);

			curStepNum = 6;

			PointerStart();

			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
			}

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial6Start());

			curNumImg.DOKill();
			curNumImg.transform.localScale = new Vector2(1f, 1f);
			curNumImg.sprite = numSpr[5];
		}

		else if(curStepNum == 8)
		{
			noTouchPanel8.SetActive(false);
			tutorial8ImageSet.SetActive(false);

			tutorial8Text.DOKill();
			tutorial8Text.color = new Color(0f, 0f, 0f, 1f);

			tutorial8Text2.DOKill();
			tutorial8Text2.color = new Color(0f, 0f, 0f, 1f);

			// Step 8's single cell; steps 7's two cells are cleared below.
			tileFillBool[3, 2] = false;
			tileImageArr[3, 2].DOKill();
			tileImageArr[3, 2].color = new Color(1f, 1f, 1f, 1f);

			noTouchPanel7.SetActive(true);
			tutorial7ImageSet.SetActive(true);

			tutorial7Text.DOKill();
			tutorial7Text.color = new Color(0f, 0f, 0f, 1f);

			tutorial7Text2.DOKill();
			tutorial7Text2.color = new Color(0f, 0f, 0f, 1f);

			tileFillBool[3, 4] = false;
			tileImageArr[3, 4].DOKill();
			tileImageArr[3, 4].color = new Color(1f, 1f, 1f, 1f);

			tileFillBool[4, 4] = false;
			tileImageArr[4, 4].DOKill();
			tileImageArr[4, 4].color = new Color(1f, 1f, 1f, 1f);

			curStepNum = 7;

			PointerStart();

			if(tutorialRoutine != null)
			{
				StopCoroutine(tutorialRoutine);
			}

			tutorialRoutine = null;
			tutorialRoutine = StartCoroutine(Tutorial7Start());

			curNumImg.DOKill();
			curNumImg.transform.localScale = new Vector2(1f, 1f);
			curNumImg.sprite = numSpr[6];
		}
	}

	/// <summary>
	/// Runs every frame while mouse button 0 is held, so dragging across the board fills each tile
	/// the pointer passes over.
	/// </summary>
	IEnumerator TouchRoutine()
	{		
		if(Input.GetMouseButton(0))
		{	
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			
			pointer.position = Input.mousePosition;
			
			List<RaycastResult> raycastResults = new List<RaycastResult>();

			EventSystem.current.RaycastAll(pointer, raycastResults);
			
			if(raycastResults.Count > 0)
			{
				// Only the topmost hit counts, and only when it is on layer 8, so anything raycast
				// above a tile blocks the touch.
				if(raycastResults[0].gameObject.layer == 8)
				{
					// Walks all 25 cells and compares transforms, so the hit tile is found by
					// identity rather than by its list index.
					for(int j = 0; j < tileImageSet.Length; j++)
					{
						int col = j / 5;
						int row = j % 5;

						if (raycastResults[0].gameObject.transform == tileImageArr[col, row].transform)
						{
							// Filled tiles are skipped, so the tween and sound play once per tile
							// until PrevStepBtn clears it.
							if(!tileFillBool[col, row])
							{
								PointerStop();

								tileFillBool[col, row] = true;
								tileImageArr[col, row].DOColor(tileColorArr[col, row], 0.3f);
										
								SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Game_TileTouch1);
							}	
						}	
					}
				}
			}
		}

		// On Android, the back key leaves the tutorial the same way as the exit button.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
            {
				GoMainScene();				
			}        
		}
		
		// Waits one frame, then starts a fresh copy, keeping touchRoutine pointing at the live
		// instance for PrevStepBtn.
		yield return null;
		touchRoutine = null;
		touchRoutine = StartCoroutine(TouchRoutine());		
	}
}
