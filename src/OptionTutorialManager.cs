/*
 * Drives a paged tutorial overlay. Start collects an IOptionTutorial from each page object and
 * plays an intro that opens page 0. TutorialPageMove turns the current page off and selects its
 * neighbour, and moving next from the last page ends the overlay. TutorialEnd is also registered
 * as DataBase's popUpDelegate and can only run once. It fades the overlay out, replaces it with
 * cancelTutorialObj under the same parent, and destroys this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class OptionTutorialManager : MonoBehaviour
{
    public Image myBgImg;
    public Image optionBtnImg;
    public RectTransform optionBarRect;
    public Image tutorialNameImg;
    public Image tutorialNameImgRight;
    public RectTransform tutorialNameRect;
    public RectTransform tutorialNameRectRight;
    public RectTransform prevBtnRect;
    public RectTransform nextBtnRect;
    public Sprite[] tutorialNameSprSet;
    public GameObject[] tutorialObjSet;

    IOptionTutorial[] tutorialSet;

    int curPage = 0;

    public GameObject cancelTutorialObj;

    Vector2 tutorialNameStartPosition = new Vector2(-230f, -60f);
    float tutorialNameEndXPosition = 95f;

    Vector2 tutorialNameStartPositionRight = new Vector2(230f, -60f);
    float tutorialNameEndXPositionRight = -95f;

    bool tutorialEnd = false;

    private void Start()
    {
        DataBase.GetInstance.popUpDelegate = TutorialEnd;

        // Every entry of tutorialObjSet needs a component that implements IOptionTutorial, since
        // the pages are called through this array.
        tutorialSet = new IOptionTutorial[tutorialObjSet.Length];

        for (int a = 0; a < tutorialObjSet.Length; a++)
        {
            tutorialSet[a] = tutorialObjSet[a].GetComponent<IOptionTutorial>();
        }

        myBgImg.color = Color.clear;
        prevBtnRect.localScale = Vector2.zero;
        nextBtnRect.localScale = Vector2.zero;

        optionBtnImg.color = new Color(1, 1, 1, 0);
        optionBarRect.localScale = Vector2.zero;

        tutorialNameRect.anchoredPosition = tutorialNameStartPosition;

        // The background waits 1.5 s, then fades to 0.8 alpha over 0.5 s. The bar then scales in
        // after a further 0.5 s delay, and page 0 opens once it finishes.
        myBgImg.DOFade(0.8f, 0.5f).SetDelay(1.5f).OnComplete(() =>
        {
            optionBtnImg.DOFade(1, 0.5f);
            optionBarRect.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(() =>
            {
                TutorialPageSelect(0);
            });
        });
    }

    public void TutorialPageMove(bool isNext)
    {
        // Going back on the first page, or any move once the tutorial is ending, does nothing, and no
        // click sound plays.
        if(tutorialEnd || (!isNext && curPage == 0))
        {
            return;
        }
        SoundManager.GetInstance.ButtonClick();

        // Next on the last page ends the overlay instead of selecting a page, so curPage never
        // goes past the last index.
        if (isNext && curPage == tutorialSet.Length - 1)
        {
            TutorialEnd();
            return;
        }

        tutorialSet[curPage].TutorialOff();

        if (isNext)
        {
            TutorialPageSelect(curPage + 1);

        }
        else
        {
            TutorialPageSelect(curPage - 1);
        }
    }

    /// <summary>
    /// The parameter shadows the field, so it is copied to this.curPage first.
    /// </summary>
    void TutorialPageSelect(int curPage)
    {
        this.curPage = curPage;
        tutorialNameImg.sprite = tutorialNameSprSet[curPage];
        tutorialNameImgRight.sprite = tutorialNameSprSet[curPage];

        tutorialNameRect.anchoredPosition = tutorialNameStartPosition;
        tutorialNameRectRight.anchoredPosition = tutorialNameStartPositionRight;

        tutorialNameRect.DOKill();
        tutorialNameRectRight.DOKill();

        // On pages 0 and 1, the right-hand label slides from x 230 to -95. On later pages, the
        // left label slides from -230 to 95. The label that does not slide stays at its off-screen
        // start position.
        if (curPage < 2)
        {
            tutorialNameRectRight.DOAnchorPosX(tutorialNameEndXPositionRight, 0.5f);
        }
        else
        {
            tutorialNameRect.DOAnchorPosX(tutorialNameEndXPosition, 0.5f);
        }

        tutorialSet[curPage].TutorialOn();

        // The previous button is hidden on the first page, matching the guard in TutorialPageMove.
        if (curPage == 0)
        {
            prevBtnRect.localScale = Vector2.zero;
            nextBtnRect.localScale = Vector2.one;
        }
        else
        {
            prevBtnRect.localScale = Vector2.one;
            nextBtnRect.localScale = Vector2.one;
        }
    }

    void TutorialEnd()
    {
        if (tutorialEnd)
            return;

        tutorialEnd = true;
        // Clearing the delegate and setting the flag keep a second call from running the fade-out
        // again.
        DataBase.GetInstance.popUpDelegate = null;

        myBgImg.DOKill();
        optionBtnImg.DOKill();
        optionBarRect.DOKill();
        tutorialNameRect.DOKill();
        tutorialSet[curPage].TutorialOff();

        myBgImg.DOFade(0, 0.5f);
        optionBtnImg.DOFade(0, 0.5f);
        optionBarRect.DOScale(0, 0.5f).SetEase(Ease.InBack);
        // This 0.51 s slide finishes just after the 0.5 s fades. The replacement object is created
        // only then, centred at scale 1, before this overlay is destroyed.
        tutorialNameRect.DOAnchorPosX(tutorialNameStartPosition.x, 0.51f).OnComplete(() =>
        {
            GameObject obj = Instantiate(cancelTutorialObj, this.gameObject.transform.parent);
            obj.transform.localPosition = Vector2.zero;
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(1, 1);
            obj.transform.localScale = new Vector2(1, 1);

            Destroy(this.gameObject);
        });

    }
}
