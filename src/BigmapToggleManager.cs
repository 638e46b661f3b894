/*
 * Builds a row of page indicator images under a parent rect and swaps their sprites to show which
 * pages are unlocked and which one is current. ToggleImageSetting must run first: it stores the
 * unlock flags and creates the images that ToggleImageMove later restyles by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class BigmapToggleManager : MonoBehaviour
{
    [SerializeField]
    private RectTransform toggleParentRect;
    [SerializeField]
    private GameObject toggleImgObj;

    private Image[] myToggleImg;

    private bool[] isUnlock;

    [SerializeField]
    private Sprite lockImg, unlockImg;
    [SerializeField]
    private Sprite lockForcusImg, unlockForcusImg;

    /// <summary>
    /// Horizontal distance between indicator positions; it also sets the parent's width.
    /// </summary>
    float toggleSpacing = 35f;
    
    public void ToggleImageSetting(bool[] isUnlock)
    {
        this.isUnlock = isUnlock;

        int pageNum = isUnlock.Length;

        // The width spans the first to the last indicator position: 4 pages give 3 * 35 = 105, and
        // one page gives 0.
        toggleParentRect.sizeDelta = new Vector2((pageNum -1) * toggleSpacing, 0);

        myToggleImg = new Image[pageNum];
        for (int i = 0; i < pageNum; i++)
        {
            RectTransform toggleRect = Instantiate(toggleImgObj, toggleParentRect).GetComponent<RectTransform>();
            toggleRect.localScale = Vector3.one;
            // Indicator i sits at x = i * 35, so with 4 pages the last lands at 105, the parent's
            // full width.
            toggleRect.anchoredPosition = new Vector2(i * toggleSpacing, 0f);

            myToggleImg[i] = toggleRect.gameObject.GetComponent<Image>();
            if(isUnlock[i])
            {
                myToggleImg[i].sprite = unlockImg;
            }
            else
            {
                myToggleImg[i].sprite = lockImg;
            }
        }
    }

    /// <summary>
    /// Resets every indicator to its lock or unlock sprite and gives the focus sprite only to
    /// curPageNum. An index outside the array leaves all of them unfocused. It relies on the arrays
    /// that ToggleImageSetting built.
    /// </summary>
    public void ToggleImageMove(int curPageNum)
    {
        for (int i = 0; i < isUnlock.Length; i++)
        {
            if (i != curPageNum)
            {
                if (isUnlock[i])
                {
                    myToggleImg[i].sprite = unlockImg;
                }
                else
                {
                    myToggleImg[i].sprite = lockImg;
                }
                continue;
            }
            else
            {
                if (isUnlock[i])
                {
                    myToggleImg[i].sprite = unlockForcusImg;
                }
                else
                {
                    myToggleImg[i].sprite = lockForcusImg;
                }
                continue;
            }
        }
    }
}
