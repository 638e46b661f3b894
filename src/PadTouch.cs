/*
 * Mode button: a press plays the click sound and, unless isPenController is set, applies
 * tileFillMode to GameManager and its UI image. In PAD mode it also ends the current touch,
 * applies a pending pad drag and keeps padClickOn true until release, when the UI pad mode is
 * refreshed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PadTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public GameManager gameManager;
	public GameUImanager gameUIManager;
	public bool isPenController = false;
	public bool tileFillMode = true;

	public void OnPointerDown(PointerEventData eventData) {
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

		if(!isPenController)
		{
			gameManager.ChangeFillMode(tileFillMode);
			gameUIManager.tileFillImgChange(tileFillMode);
		}

		if(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD) {
			gameManager.TouchEnd();

			if(gameManager.padDragOn)
				gameManager.UsePadDrag();

			gameManager.padClickOn = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		if(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD) {

			gameUIManager.PadModeSelect();

			gameManager.padClickOn = false;
		}
	}
}
