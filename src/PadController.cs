/*
 * On-screen direction button for the PAD controller: pressing it or sliding onto it starts
 * GameManager movement in dir, and releasing or leaving stops it. Its sprite switches between the
 * on and off arrays, which are both indexed by (int)dir - 1, so direction value 1 uses element 0
 * and a value of 0 would be out of range.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PadController : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler {
	public Image myImage;
	public GameManager gameManager;
	public GameManager.DIRECTION dir;
	public Sprite[] touchOnSprSet;
	public Sprite[] touchOffSprSet;

	public void OnPointerDown(PointerEventData eventData) {
		if(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD) {
			gameManager.StartPadMove(dir);
			myImage.sprite = touchOnSprSet[(int)dir - 1];
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {
		// In the Windows editor, entering with the left button held counts as a press, so a
		// dragged mouse changes direction.
		if(Application.platform == RuntimePlatform.WindowsEditor) {
			if(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD && Input.GetMouseButton(0)) {
				gameManager.StartPadMove(dir);
				myImage.sprite = touchOnSprSet[(int)dir - 1];
			}
			else
				myImage.sprite = touchOffSprSet[(int)dir - 1];
		}
		else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			// On Android and iOS a finger sliding in stops the previous movement and starts this
			// direction; on other platforms entering does nothing.
			if(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD && Input.touchCount > 0) {
				gameManager.StopPadMove();
				myImage.sprite = touchOffSprSet[(int)dir - 1];
				gameManager.StartPadMove(dir);
				myImage.sprite = touchOnSprSet[(int)dir - 1];
			}
			else
				myImage.sprite = touchOffSprSet[(int)dir - 1];
		}
	}

	/// <summary>
	/// Leaving stops movement even while the pointer is still held down.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData) {
		if(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD) {
			gameManager.StopPadMove();
			myImage.sprite = touchOffSprSet[(int)dir - 1];
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		if(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD) {
			gameManager.StopPadMove();
			myImage.sprite = touchOffSprSet[(int)dir - 1];
		}
	}
}
