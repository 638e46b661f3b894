/*
 * Animated hint for the PAD controller that teaches zooming, then moving, the game board. OnEnable
 * pops it in and starts two coroutines: myRoutine loops the current hint's image sequence, and
 * ChangeTutorial re-runs itself once a frame while watching gameBoard. tutorialNum tracks the
 * hint. A scale above 1.05 switches to the move hint, a scale back to 1.01 or less returns to
 * zoom, and moving the board more than 0.05 from its recorded spot fades the panel away. Any
 * controller type other than PAD hides it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialObj : MonoBehaviour {
	public GameObject gamePanel;
	public GameObject gameBoard;
	public GameManager gameManager;
	public RectTransform objSet;
	public Vector2 movePos;
	public Image handImg;
	public Sprite zoomOutHand;
	public Sprite zoomInHand;
	public Image zoomOutImg1;
	public Image zoomOutImg2;
	public Image zoomInImg1;
	public Image zoomInImg2;
	public Image movePointerImg;
	public Image zoomText;
	public Image moveText;

	private Coroutine myRoutine;
	private Coroutine changeTutorialRoutine;
	private int tutorialNum = 0;

	private void OnEnable() {
		// Grows from zero to full size over 1 s, overshooting slightly with OutBack.
		transform.localScale = new Vector3(0, 0, 0);
		transform.DOScale(new Vector3(1, 1, 1), 1.0f).SetEase(Ease.OutBack);

		myRoutine = StartCoroutine(ZoomTutorialStart());
		changeTutorialRoutine = StartCoroutine(ChangeTutorial());
	}

	IEnumerator ChangeTutorial() {
		// Each pass waits one frame, so the checks below run once per frame.
		yield return null;

		// Keeps the panel over gamePanel's screen position.
		transform.position = Camera.main.WorldToScreenPoint(gamePanel.transform.position);

		if(gameManager.controllerType != GameManager.CONTROLLERTYPE.PAD)
			gameObject.SetActive(false);

		if(tutorialNum == 0 && gameBoard.transform.localScale.x > 1.05f) {
			tutorialNum = 1;

			if(myRoutine != null)
				StopCoroutine(myRoutine);

			myRoutine = null;
			myRoutine = StartCoroutine(MoveTutorialStart());

			// No checks run during this wait; the board position 3 s after the switch becomes the
			// reference for movement.
			yield return new WaitForSeconds(3.0f);
			movePos = gameBoard.transform.localPosition;
		}
		else if(tutorialNum == 1) {
			Vector3 processPos = gameBoard.transform.localPosition;

			// For example, with movePos (0,0), a board at (0.06,0) closes the hint, while
			// (0.04,-0.04) keeps it.
			if(processPos.x > movePos.x + 0.05f || processPos.x < movePos.x - 0.05f || processPos.y > movePos.y + 0.05f || processPos.y < movePos.y - 0.05f) {
				StopAllCoroutines();
				TutorialClose();
				yield break;
			}

			// Between 1.01 and 1.05 neither switch fires; at 1.03, for example, the current hint
			// stays.
			if(gameBoard.transform.localScale.x <= 1.01f) {
				tutorialNum = 0;

				if(myRoutine != null)
					StopCoroutine(myRoutine);

				// The move hint's slide stops and objSet goes back, as MoveTutorialStart resets it.
				objSet.DOKill();
				objSet.anchoredPosition = new Vector2(0, 0);
				myRoutine = null;
				myRoutine = StartCoroutine(ZoomTutorialStart());
			}
		}

		// A hidden panel starts no further pass.
		if(gameObject.activeSelf) {
			changeTutorialRoutine = null;
			changeTutorialRoutine = StartCoroutine(ChangeTutorial());
		}
	}

	void TutorialClose() {
		// Each Image or Text child fades to transparent white over 0.5 s. The panel deactivates
		// when an Image fade finishes, so objSet needs an Image child for the panel to hide.
		for(int i = 0; i < objSet.transform.childCount; i++) {
			Image myImg = objSet.transform.GetChild(i).GetComponent<Image>();
			Text myText = objSet.transform.GetChild(i).GetComponent<Text>();

			if(myImg != null) {
				myImg.DOColor(new Color(1, 1, 1, 0), 0.5f).OnComplete(() => {
					gameObject.SetActive(false);
				});
			}
			else if(myText != null) {
				myText.DOColor(new Color(1, 1, 1, 0), 0.5f);
			}
		}
	}

	IEnumerator MoveTutorialStart() {
		// The first 1.5 s match ZoomTutorialStart; then the move text and pointer appear while
		// objSet slides to (-80,80) over 2 s. After 2.1 s it resets and restarts, making a 3.6 s
		// loop.
		handImg.enabled = true;
		handImg.sprite = zoomOutHand;
		zoomOutImg1.enabled = false;
		zoomOutImg2.enabled = false;
		zoomInImg1.enabled = false;
		zoomInImg2.enabled = false;
		movePointerImg.enabled = false;
		zoomText.enabled = false;
		moveText.enabled = false;
		yield return new WaitForSeconds(0.5f);

		zoomOutImg1.enabled = true;
		zoomOutImg2.enabled = false;
		zoomInImg1.enabled = false;
		zoomInImg2.enabled = false;
		yield return new WaitForSeconds(0.5f);

		zoomOutImg2.enabled = true;
		yield return new WaitForSeconds(0.5f);

		moveText.enabled = true;
		movePointerImg.enabled = true;
		objSet.DOLocalMove(new Vector2(-80, 80), 2.0f);
		yield return new WaitForSeconds(2.1f);

		objSet.DOKill();
		objSet.anchoredPosition = new Vector2(0, 0);
		myRoutine = null;
		// Restarting through myRoutine keeps the handle current so ChangeTutorial can stop this
		// loop.
		myRoutine = StartCoroutine(MoveTutorialStart());
	}

	IEnumerator ZoomTutorialStart() {
		// A 2.5 s loop: the zoom-out marks appear in two half-second steps, then the hand and
		// marks switch to zoom-in with the text for 1 s.
		handImg.enabled = true;
		handImg.sprite = zoomOutHand;
		zoomOutImg1.enabled = false;
		zoomOutImg2.enabled = false;
		zoomInImg1.enabled = false;
		zoomInImg2.enabled = false;
		movePointerImg.enabled = false;
		zoomText.enabled = false;
		moveText.enabled = false;
		yield return new WaitForSeconds(0.5f);

		zoomOutImg1.enabled = true;
		zoomOutImg2.enabled = false;
		zoomInImg1.enabled = false;
		zoomInImg2.enabled = false;
		yield return new WaitForSeconds(0.5f);

		zoomOutImg2.enabled = true;
		yield return new WaitForSeconds(0.5f);

		handImg.sprite = zoomInHand;
		zoomOutImg1.enabled = false;
		zoomOutImg2.enabled = false;
		zoomInImg1.enabled = true;
		zoomInImg2.enabled = true;
		zoomText.enabled = true;
		yield return new WaitForSeconds(1.0f);

		myRoutine = null;
		myRoutine = StartCoroutine(ZoomTutorialStart());
	}
}
