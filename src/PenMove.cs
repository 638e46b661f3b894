/*
 * Lets the player drag a pen handle in screen pixels. penObj follows the pointer while keeping the
 * grab offset, clamped to the rectangle between minPos and maxPos as seen by the main camera. On
 * release it snaps to the last object in GameManager.dragList.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PenMove : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler {
	public GameManager gameManager;
	public GameObject penObj;
	public Transform minPos;
	public Transform maxPos;
	private Vector2 offSet = Vector2.zero;

	public void OnPointerDown(PointerEventData eventData) {
		if(Application.platform == RuntimePlatform.WindowsEditor) {
			// The offset is the pointer minus this object's position, so the handle keeps its
			// place under the finger instead of jumping to it.
			offSet = Input.mousePosition - gameObject.transform.position;
		}
		else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			offSet = Input.GetTouch(0).position - (Vector2)gameObject.transform.position;
		}
	}

	public void OnDrag(PointerEventData eventData) {
		Vector2 curPos = Vector2.zero;

		if(Application.platform == RuntimePlatform.WindowsEditor) {
			curPos = Input.mousePosition;
		}
		else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			curPos = Input.GetTouch(0).position;
		}

		// Adds the fixed gap from this object to penObj. For example, pointer (500,300), offset
		// (10,0) and gap (0,20) give (490,320).
		Vector2 pos = curPos + ((Vector2)penObj.transform.position - (Vector2)gameObject.transform.position) - offSet;
		
		// The bounds are projected on every drag, so they follow the camera.
		Vector3 minPoint = Camera.main.WorldToScreenPoint(minPos.position);
		Vector3 maxPoint = Camera.main.WorldToScreenPoint(maxPos.position);

		// Each axis is clamped on its own, so the handle slides along an edge.
		if(pos.x <= minPoint.x)
			pos = new Vector2(minPoint.x, pos.y);
		else if(pos.x >= maxPoint.x)
			pos = new Vector2(maxPoint.x, pos.y);

		if(pos.y <= minPoint.y)
			pos = new Vector2(pos.x, minPoint.y);
		else if(pos.y >= maxPoint.y)
			pos = new Vector2(pos.x, maxPoint.y);

		penObj.transform.position = pos;
	}

	public void OnEndDrag(PointerEventData eventData) {
		if(gameManager.dragList == null)
			return;

		// Takes the last entry, so a non-null list must hold at least one element.
		Vector2 end = gameManager.dragList[gameManager.dragList.Count - 1].transform.position;
		Vector2 targetPos = Camera.main.WorldToScreenPoint(end);

		penObj.transform.position = targetPos;

		offSet = Vector3.zero;
	}
}
