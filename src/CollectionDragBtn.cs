/*
 * Turns a horizontal swipe into a page turn in the collection book. The pointer's world-space x is
 * stored when the drag begins and compared when it ends, and a distance past eventStartNum calls
 * IllustChangeBtn forward or back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CollectionDragBtn : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

    public CollectionSceneManager collectionSceneManager;
    // ======================
    public float eventStartNum = 0.2f;
    private float touchStartXPos;

    public void OnBeginDrag(PointerEventData eventData) {
        touchStartXPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
    }
    public void OnDrag(PointerEventData eventData) {

    }
    public void OnEndDrag(PointerEventData eventData) {
        float touchEndXPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        // Start minus end, so a leftward drag is positive and moves forward; for example 1.0 to
        // 0.7 gives 0.3, which is above 0.2.
        float touchXDis = touchStartXPos - touchEndXPos;

        if (touchXDis > eventStartNum) {
            collectionSceneManager.IllustChangeBtn(true);
        }

        else if (touchXDis < -eventStartNum) {
            collectionSceneManager.IllustChangeBtn(false);
        }
    }
}
