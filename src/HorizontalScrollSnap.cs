using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Paged horizontal view. The pages are the children of its content, each as wide as the view.
/// The page is remembered per character, scene and level, and the view opens on it.
/// A horizontal swipe turns one page, as the buttons do.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    // Told the page number whenever the page changes.
    public delegate void ChangePosDelegate(int pageNum);
    public ChangePosDelegate changePosDelegate;

    /// <summary>
    /// Share of the remaining distance moved per second. Read every frame, so a speed set after
    /// NextOrBeforeBtnEvent still applies to that move.
    /// </summary>
    public float transitionSpeed = 7.5f;

    [SerializeField] RectTransform content;

    private int mainMaxScrollNum;
    public int MainMaxScrollNum
    {
        get { return mainMaxScrollNum; }
        set { mainMaxScrollNum = value; }
    }

    // Swipes within this many world units either way turn no page.
    public float eventStartNum = 0.2f;
    private float touchStartXPos;

    // -1 until the view opens, so the first page always counts as a change.
    int curPage = -1;
    bool isMoving = false;

    IEnumerator Start()
    {
        // Once every Start has run (curScene names this scene): lay out the pages, open the saved one.
        yield return new WaitForEndOfFrame();

        float pageWidth = PageWidth();
        for (int i = 0; i < content.childCount; i++)
        {
            RectTransform page = (RectTransform)content.GetChild(i);
            page.sizeDelta = new Vector2(pageWidth, page.sizeDelta.y);
            page.anchoredPosition = new Vector2(i * pageWidth, page.anchoredPosition.y);
        }

        ChangeTargetPosition(PlayerPrefs.GetInt(ScrollViewKey()));
    }

    private void Update()
    {
        if (isMoving == false)
            return;

        float targetX = -curPage * PageWidth();
        Vector2 pos = content.anchoredPosition;
        pos.x = Mathf.Lerp(pos.x, targetX, transitionSpeed * Time.deltaTime);

        // Close enough: snap onto the page and stop.
        if (Mathf.Abs(pos.x - targetX) < 0.5f)
        {
            pos.x = targetX;
            isMoving = false;
        }
        content.anchoredPosition = pos;
    }

    /// <summary>
    /// Shows that page at once.
    /// </summary>
    public void ChangeTargetPosition(int pageNum)
    {
        SetPage(pageNum);
        isMoving = false;
        content.anchoredPosition = new Vector2(-curPage * PageWidth(), content.anchoredPosition.y);
    }

    /// <summary>
    /// The same as ChangeTargetPosition, a frame later, once the view has laid out.
    /// </summary>
    public void ChangeTargetPositionRoutine(int pageNum)
    {
        StartCoroutine(ChangeTargetPositionLater(pageNum));
    }

    IEnumerator ChangeTargetPositionLater(int pageNum)
    {
        yield return null;
        ChangeTargetPosition(pageNum);
    }

    /// <summary>
    /// One page on or back; the content moves toward it at transitionSpeed.
    /// </summary>
    public void NextOrBeforeBtnEvent(bool isNext)
    {
        SetPage(isNext ? curPage + 1 : curPage - 1);
        isMoving = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        touchStartXPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Start minus end, so a swipe to the left is positive and turns one page on.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        float touchXDis = touchStartXPos - Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        if (Mathf.Abs(touchXDis) > eventStartNum)
            NextOrBeforeBtnEvent(touchXDis > 0);
    }

    /// <summary>
    /// Keeps the page within the pages (on the main screen within MainMaxScrollNum), remembers it
    /// and tells changePosDelegate when it changed.
    /// </summary>
    void SetPage(int pageNum)
    {
        int lastPage = content.childCount - 1;
        if (Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.Main)
            lastPage = Mathf.Min(lastPage, mainMaxScrollNum);

        pageNum = Mathf.Max(0, Mathf.Min(pageNum, lastPage));
        if (pageNum == curPage)
            return;

        curPage = pageNum;
        PlayerPrefs.SetInt(ScrollViewKey(), curPage);

        if (changePosDelegate != null)
            changePosDelegate(curPage);
    }

    float PageWidth()
    {
        return ((RectTransform)transform).sizeDelta.x;
    }

    string ScrollViewKey()
    {
        return Singleton<DataBase>.GetInstance.playChar.ToString() + "_" + Singleton<DataBase>.GetInstance.curScene.ToString() + "_" + Singleton<DataBase>.GetInstance.playLevel.ToString() + "_ScrollView";
    }
}
