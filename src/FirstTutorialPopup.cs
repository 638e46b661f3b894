/*
 * Runs a paged tutorial popup. Awake picks the text sprites for the current language; Start shows
 * the first page and begins TouchRoutine. PrevStage and NextStage swap pages and pause touch
 * handling for about two seconds through CoroutineStart. TouchRoutine polls the mouse every frame
 * by restarting itself, and a drag across tiles toggles them, with the first tile touched deciding
 * whether the rest are checked or removed. touchRoutine, curTransformList and isCurCheck are
 * shared between the touch loop and the page-change coroutines, and ClearStage fades the popup out
 * and passes control to the tutorial manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class FirstTutorialPopup : MonoBehaviour
{
    public TutorialManager tutorialManager;

    public GameObject[] tutorialObjSet;

    public RectTransform prevBtn;
    public RectTransform nextBtn;

    public int curStage;
    public FirstTutorialTile[] tileSet;

    /// <summary>
    /// Handle of the running touch loop; it is set to null when the loop stops, so CoroutineStart
    /// knows it must start a new one.
    /// </summary>
    Coroutine touchRoutine;

    /// <summary>
    /// Whether the first tile of the current drag ended up checked; later tiles in the drag change
    /// only when their state differs from it.
    /// </summary>
    bool isCurCheck;

    /// <summary>
    /// Tiles already visited in the current press, so each tile toggles at most once per drag.
    /// </summary>
    List<Transform> curTransformList = new List<Transform>();

    public Image[] fadeOutImg;
    public CanvasGroup fadeOutParticle;

    public GameObject pointerObj;

    public Image[] textImgSet;
    /// <summary>
    /// Sprites for the current language, chosen in Awake; entry a goes to textImgSet[a], so each
    /// language array needs at least as many entries as textImgSet.
    /// </summary>
    Sprite[] text_set;
    public Sprite[] text_set_de;
    public Sprite[] text_set_en;
    public Sprite[] text_set_es;
    public Sprite[] text_set_fr;
    public Sprite[] text_set_ja;
    public Sprite[] text_set_kr;
    public Sprite[] text_set_ru;

    private void Awake()
    {
        //언어 설정
        if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.French)
        {
            text_set = text_set_fr;
        }
        else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Spanish)
        {
            text_set = text_set_es;
        }
        else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.German)
        {
            text_set = text_set_de;
        }
        else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Russian)
        {
            text_set = text_set_ru;
        }
        else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Korean)
        {
            text_set = text_set_kr;
        }
        else if (Singleton<DataBase>.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Japanese)
        {
            text_set = text_set_ja;
        }
        else
        {
            // Any language not listed above falls back to the English set.
            text_set = text_set_en;
        }

        for (int a = 0; a < textImgSet.Length; a++)
        {
            textImgSet[a].sprite = text_set[a];
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        curTransformList.Clear();

        // With no pages, nothing is shown and the touch loop never starts.
        if(tutorialObjSet.Length != 0)
        {
            for (int a = 0; a < tutorialObjSet.Length; a++)
            {
                if (a == 0)
                {
                    tutorialObjSet[a].SetActive(true);
                    curStage = a;
                }
                else
                {
                    tutorialObjSet[a].SetActive(false);
                }
            }

            prevBtn.localScale = Vector3.zero;
            nextBtn.localScale = Vector3.zero;
            // The next button appears only when there is more than one page.
            nextBtn.DOScale(tutorialObjSet.Length > 1 ? 1f : 0f, 0.3f);
            // Clears the tiles instantly, so the first page starts blank.
            RemoveTileSet();

            // The pointer hint is shown only on the first page.
            if(curStage == 0 && !pointerObj.activeSelf)
            {
                pointerObj.SetActive(true);
            }
            else if (curStage != 0 && pointerObj.activeSelf)
            {
                pointerObj.SetActive(false);
            }

            touchRoutine = StartCoroutine(TouchRoutine());
        }
    }

    private void OnEnable()
    {
        // A zero-length fade restores full opacity, in case an earlier ClearStage faded them out.
        for (int a = 0; a < fadeOutImg.Length; a++)
        {
            fadeOutImg[a].DOKill();
            fadeOutImg[a].DOFade(1f, 0f);
        }
        fadeOutParticle.DOFade(1f, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        // The Android back key leaves the tutorial for the main scene.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            tutorialManager.GoMainScene();
        }
    }
    public void RemoveTileSet()
    {
        for (int a = 0; a < tileSet.Length; a++)
        {
            tileSet[a].RemoveTileQuick();
        }
    }

    public void PrevStage()
    {
        // On the first page this returns at once, without the click sound or a touch pause.
        if((curStage - 1) >= 0)
        {
            curStage--;
        }
        else
        {
            return;
        }

        // Pauses touch input while the page changes; see CoroutineStart.
        StartCoroutine(CoroutineStart());

        Singleton<SoundManager>.GetInstance.ButtonClick();

        RemoveTileSet();

        for (int a = 0; a < tutorialObjSet.Length; a++)
        {
            tutorialObjSet[a].SetActive(false);
        }
        tutorialObjSet[curStage].SetActive(true);
        // The prev button hides again on page 0, and next is always shown because a later page
        // exists.
        prevBtn.DOScale(curStage > 0 ? 1f : 0f, 0.3f);
        nextBtn.DOScale(1f, 0.3f);

        if (curStage == 0 && !pointerObj.activeSelf)
        {
            pointerObj.SetActive(true);
        }
        else if (curStage != 0 && pointerObj.activeSelf)
        {
            pointerObj.SetActive(false);
        }
    }

    public void NextStage()
    {
        StartCoroutine(_NextStage());
    }

    public void ClearStage()
    {
        Singleton<SoundManager>.GetInstance.ButtonClick();

        StartCoroutine(TutorialGameStart());
    }

    /// <summary>
    /// Hides the buttons at once and fades the images and particles over 1 s. It then waits 1.1 s,
    /// so the fade has finished before the manager starts the game and this popup deactivates;
    /// OnEnable restores full opacity if the popup is shown again.
    /// </summary>
    IEnumerator TutorialGameStart()
    {
        prevBtn.DOKill();
        nextBtn.DOKill();

        prevBtn.localScale = Vector3.zero;
        nextBtn.localScale = Vector3.zero;

        for(int a = 0; a < fadeOutImg.Length; a++)
        {
            fadeOutImg[a].DOKill();
            fadeOutImg[a].DOFade(0f, 1f);
        }

        fadeOutParticle.DOFade(0f, 1f);

        yield return new WaitForSeconds(1.1f);

        tutorialManager.TutorialGameStart();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the touch loop, waits 1.95 s, then restarts it with an empty drag state. If another
    /// call has already restarted the loop by then, the null check keeps a second loop from
    /// starting.
    /// </summary>
    IEnumerator CoroutineStart()
    {
        if (touchRoutine != null)
        {
            StopCoroutine(touchRoutine);
            touchRoutine = null;
        }

        yield return new WaitForSeconds(1.95f);

        if (touchRoutine == null)
        {
            curTransformList.Clear();
            isCurCheck = false;

            touchRoutine = StartCoroutine(TouchRoutine());
        }
    }

    IEnumerator _NextStage()
    {
        // For any non-negative curStage the first condition cannot match, so moving forward hides
        // the pointer if it is shown.
        if ((curStage + 1) == 0 && !pointerObj.activeSelf)
        {
            pointerObj.SetActive(true);
        }
        else if ((curStage + 1) != 0 && pointerObj.activeSelf)
        {
            pointerObj.SetActive(false);
        }

        StartCoroutine(CoroutineStart());

        // Waits 1 s before clearing the tiles and switching pages; touch stays paused for longer,
        // because CoroutineStart waits 1.95 s.
        yield return new WaitForSeconds(1f);

        RemoveTileSet();

        for (int a = 0; a < tutorialObjSet.Length; a++)
        {
            tutorialObjSet[a].SetActive(false);
        }
        // On the last page every page stays inactive and curStage is left unchanged.
        if((curStage + 1) < tutorialObjSet.Length)
        {
            tutorialObjSet[curStage + 1].SetActive(true);
            curStage++;
            prevBtn.DOScale(1f, 0.3f);
            // Next hides on the last page; for example, with 4 pages, reaching curStage 3 scales
            // it to 0.
            nextBtn.DOScale(curStage < tutorialObjSet.Length - 1 ? 1f : 0f, 0.3f);
        }
    }

    /// <summary>
    /// Handles one frame of input and then restarts itself after yield return null, so it acts as a
    /// per-frame loop that StopCoroutine on touchRoutine can end.
    /// </summary>
    IEnumerator TouchRoutine()
    {
        if (Input.GetMouseButton(0))
        {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            pointer.position = Input.mousePosition;

            List<RaycastResult> raycastResults = new List<RaycastResult>();
            // Raycasts the UI under the mouse; only the topmost hit, at index 0, is used.
            EventSystem.current.RaycastAll(pointer, raycastResults);

            if (raycastResults.Count > 0)
            {
                // Page index 3 ignores tile touches.
                if (curStage != 3)
                {
                    // Only hits on layer 8 are matched against the tiles.
                    if (raycastResults[0].gameObject.layer == 8)
                    {
                        for (int a = 0; a < tileSet.Length; a++)
                        {
                            if(raycastResults[0].gameObject.transform == tileSet[a].transform)
                            {
                                // A tile already handled in this drag is skipped until the next
                                // frame, so holding over it does not toggle it again.
                                for(int b = 0; b < curTransformList.Count; b++)
                                {
                                    if (curTransformList[b] == tileSet[a].transform)
                                    {
                                        yield return null;
                                        touchRoutine = null;
                                        touchRoutine = StartCoroutine(TouchRoutine());
                                        yield break;
                                    }
                                }
                                curTransformList.Add(tileSet[a].transform);

                                // The first tile flips its own state and stores the result in
                                // isCurCheck; for example, touching an unchecked tile checks it,
                                // and the rest of the drag then only checks unchecked tiles.
                                if (curTransformList.Count == 1)
                                {
                                    if (tileSet[a].isCheck)
                                    {
                                        tileSet[a].RemoveTile();
                                        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
                                    }
                                    else
                                    {
                                        tileSet[a].CheckTile();
                                        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
                                    }
                                    if (pointerObj.activeSelf)
                                    {
                                        pointerObj.SetActive(false);
                                    }
                                    isCurCheck = tileSet[a].isCheck;
                                }
                                else if (tileSet[a].isCheck && (isCurCheck != tileSet[a].isCheck))
                                {
                                    tileSet[a].RemoveTile();
                                    Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
                                }
                                else if (!tileSet[a].isCheck && (isCurCheck != tileSet[a].isCheck))
                                {
                                    tileSet[a].CheckTile();
                                    Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
                                }
                            }
                        }
                    }
                }
            }
        }
        else if(Input.GetMouseButtonUp(0))
        {
            // GetMouseButton is false on the release frame, so this branch runs and ends the drag;
            // the next press starts fresh.
            curTransformList.Clear();
            isCurCheck = false;
        }

        yield return null;
        touchRoutine = null;
        touchRoutine = StartCoroutine(TouchRoutine());
    }
}
