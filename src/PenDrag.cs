/*
 * Any press on this object is passed to GameManager.UsePenDrag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PenDrag : MonoBehaviour, IPointerDownHandler {
	public GameManager gameManager;

	public void OnPointerDown(PointerEventData eventData) {
		gameManager.UsePenDrag();
	}
}
