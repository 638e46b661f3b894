using UnityEngine;

/// <summary>
/// Paged horizontal scroll view that snaps to a page. Declarations only for now.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour
{
    // Told the page number whenever the page changes.
    public delegate void ChangePosDelegate(int pageNum);
    public ChangePosDelegate changePosDelegate;

    public float transitionSpeed;

    private int mainMaxScrollNum;
    public int MainMaxScrollNum
    {
        get { return mainMaxScrollNum; }
        set { mainMaxScrollNum = value; }
    }

    public void ChangeTargetPosition(int pageNum)
    {
    }

    public void ChangeTargetPositionRoutine(int pageNum)
    {
    }

    public void NextOrBeforeBtnEvent(bool isNext)
    {
    }
}
