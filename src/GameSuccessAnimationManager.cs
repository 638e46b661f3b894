/*
 * Plays the stage-clear sequence each time its object is enabled. Buttons may be locked while ads
 * can show. The solved picture is rebuilt into a sprite from the game's color grid. Background,
 * clue frame, picture, glow, label and buttons are then revealed in timed DOTween steps. The label
 * shows either the clue name or a "cleared / total" piece count read from PlayerPrefs, chosen by
 * zone, previous scene and clear state. SuccessImageSetting fills clueImg and clueStr and must run
 * before they are read. With no GameManager the picture keeps its current sprite and the name
 * falls back to a fixed per-language string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class GameSuccessAnimationManager : MonoBehaviour {

    /// <summary>
    /// Source of the solved picture (width, height, colorSet, imageName). When null, no sprite is
    /// built and the name comes from the language fallback.
    /// </summary>
    public GameManager gameManager;
    /// <summary>
    /// Optional. When present it stops the ad counter, decides whether the buttons start locked,
    /// and shows ads near the end.
    /// </summary>
    public GameUImanager gameUIManager;

    //reference to UI object
    public GameObject listBtn;
    public GameObject nextBtn;
    public Image bgImg;
    public RectTransform panelObj;
    public Image clueImgObj;
    public Text clueTextObj;
    public Image clueBgImg;
    public Image lightEftImg;
    /// <summary>
    /// Filled by SuccessImageSetting and read later in the coroutine, so Inspector values are never
    /// used.
    /// </summary>
    [HideInInspector] public Sprite clueImg;
    [HideInInspector] public string clueStr;

	/// <summary>
	/// Runs on every enable, so showing the panel again replays the whole sequence from the reset
	/// state.
	/// </summary>
	void OnEnable () 
    {
        StartCoroutine(SuccessAniStart());	
	}
	
    /// <summary>
    /// The waits add up to 1 + 1 + 0.5 + 0.3 + 0.85 + 0.25 = 3.9 s, plus one frame, before the
    /// buttons become usable.
    /// </summary>
    private IEnumerator SuccessAniStart()
    {
        if( gameUIManager != null )
        {
            gameUIManager.StopAdCount();

            if( gameUIManager.CheckShowAds() )
            {
                //4+ Target App Store Policy - Check Ad or not
                listBtn.GetComponent<Button>().interactable = false;
                // nextBtn is optional throughout, while listBtn is used without a null check.
                if (nextBtn != null)
                {
                    nextBtn.GetComponent<Button>().interactable = false;
                }
            }
        }


        SuccessImageSetting();

        // Hidden start state: transparent, empty or zero-scaled, so the tweens below grow from
        // nothing. The picture is squashed only on X so it opens horizontally.
        bgImg.color = new Color(1f, 1f, 1f, 0f);
        lightEftImg.color = new Color(1f, 1f, 1f, 0f);

        clueBgImg.fillAmount = 0f;
        clueImgObj.gameObject.transform.localScale = new Vector3(0f, 1f, 1f);

        listBtn.transform.localScale = Vector2.zero;
        if (nextBtn != null)
        {
            nextBtn.transform.localScale = Vector2.zero;
        }
        // Yields one frame between the reset and the first tween.
        yield return null;

        if( gameManager != null )
        {
            clueImgObj.sprite = clueImg;
        }
        // Cleared so that DOText types in from empty.
        clueTextObj.text = string.Empty;

        //ImageSetting
        bgImg.DOFade(1f, 1f);
        yield return new WaitForSeconds(1.0f);

        clueBgImg.DOFillAmount(1f, 1f);
        yield return new WaitForSeconds(1f);

        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Game_Clear);
        clueImgObj.gameObject.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        lightEftImg.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // Zone 0 always shows the name. Otherwise, coming from NormalList, the name shows only if
        // the stage key exists, else progress. From elsewhere, the name shows when the stage key
        // exists and stageClr is false, else progress.
        if( DataBase.GetInstance.bigMapZoneNum == 0 )
        {
            clueTextObj.DOText(clueStr, 0.5f, true);
        } // big map zone - num == 0
        else
        {
            // "NormalList" 의 경우에는 -> 클리어 한 경우에만 나오는 String / 진행사항
            if( DataBase.GetInstance.prevScene == DataBase.SCENE.NormalList )
            {
                if( PlayerPrefs.HasKey(DataBase.GetInstance.curStage) )
                {
                    clueTextObj.DOText(clueStr, 0.5f, true);
                }
                else
                {
                    // Width, Height 로 정원을 구하고 -> 클리어한 정원 수(map data에 있음) 를 빼면 -> 진행사항
                    DataBase.MapData tmpData = DataBase.GetInstance.mapData[DataBase.GetInstance.curStage];
                    int total = 0;
                    int clearCount = 0;

                    // Piece count, e.g. a 20×20 map with size 5 gives 400 / 25 = 16 pieces,
                    // numbered 1 to 16. Integer division drops any remainder, and size must be
                    // nonzero.
                    int wholePeice = (tmpData.height * tmpData.width) / (tmpData.size * tmpData.size);

                    // 조작불가 를 연산에서 제외
                    for ( int i = 1; i <= wholePeice; i++ )
                    {
                        bool isLocked = false;
                        // Pieces listed in completeDivision count toward neither total nor
                        // cleared.
                        for ( int j = 0; j < tmpData.completeDivision.Count; j++ )
                        {
                            if( i == tmpData.completeDivision[j] )
                            {
                                isLocked = true;
                                break;
                            }
                        }

                        if( isLocked )
                            continue;

                        total++;

                        // A piece counts as cleared when the key "<curStage>_<n>" exists; the
                        // stored value is never read.
                        string tmpID = DataBase.GetInstance.curStage + "_" + i.ToString();
                        if( PlayerPrefs.HasKey(tmpID) )
                            clearCount++;
                    }

                    // Example: 16 pieces with 2 locked and 5 saved keys gives "5 / 14".
                    string resultStr = clearCount.ToString() + " / " + total.ToString();
                    clueTextObj.DOText(resultStr, 0.5f, true);
                }
            }
            else if( PlayerPrefs.HasKey(DataBase.GetInstance.curStage) && DataBase.GetInstance.stageClr == false )
                //get stage key value and don't have stage clear data
            {
                clueTextObj.DOText(clueStr, 0.5f, true);
            }
            else
            {
                // Width, Height 로 정원을 구하고 -> 클리어한 정원 수(map data에 있음) 를 빼면 -> 진행사항
                DataBase.MapData tmpData = DataBase.GetInstance.mapData[DataBase.GetInstance.curStage];
                int total = 0;
                int clearCount = 0;

                // Same piece count and lock filter as the NormalList branch.
                int wholePeice = (tmpData.height * tmpData.width) / (tmpData.size * tmpData.size);

                // 조작불가 를 연산에서 제외
                for ( int i = 1; i <= wholePeice; i++ )
                {
                    bool isLocked = false;
                    for ( int j = 0; j < tmpData.completeDivision.Count; j++ )
                    {
                        if( i == tmpData.completeDivision[j] )
                        {
                            isLocked = true;
                            break;
                        }
                    }

                    if( isLocked )
                        continue;

                    total++;

                    string tmpID = DataBase.GetInstance.curStage + "_" + i.ToString();
                    if( PlayerPrefs.HasKey(tmpID) )
                        clearCount++;
                }

                string resultStr = clearCount.ToString() + " / " + total.ToString();
                clueTextObj.DOText(resultStr, 0.5f, true);
            }
        }

        yield return new WaitForSeconds(0.3f);
        
        // The list button takes 0.5 s; the next button ends at 0.3 + 0.5 = 0.8 s, both within the
        // 0.85 s wait.
        listBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        if (nextBtn != null)
        {
            nextBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
        }

        yield return new WaitForSeconds(0.85f);


        if( gameUIManager != null )
        {
            // Ads are requested only after both buttons have finished scaling in.
            gameUIManager.ShowAds();
        }

        yield return new WaitForSeconds(0.25f);

        //3.1.1 target OS - Animation skip
        listBtn.GetComponent<Button>().interactable = true;
        if (nextBtn != null)
        {
            nextBtn.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Turns the GameManager's color grid into the clue sprite and takes its name, or picks a
    /// localized fallback name.
    /// </summary>
    private void SuccessImageSetting()
    {
        if (gameManager != null)
        {
            // One pixel per grid cell. Point filtering and clamp keep the cells as sharp squares
            // when scaled up.
            Texture2D tmpTex = new Texture2D(gameManager.width, gameManager.height);
            tmpTex.wrapMode = TextureWrapMode.Clamp;
            tmpTex.filterMode = FilterMode.Point;

            Rect imgRect = new Rect(0, 0, tmpTex.width, tmpTex.height);

            // Pixels-per-unit equals the width, so the sprite is one unit wide. Pixels are written
            // after creation, and Apply uploads them into the same texture.
            clueImg = Sprite.Create(tmpTex, imgRect, new Vector2(0.5f, 0.5f), tmpTex.width);

            for (int i = 0; i < tmpTex.width; i++)
            {
                for (int j = 0; j < tmpTex.height; j++)
                {
                    // colorSet is indexed [x, y] and must be at least width by height.
                    tmpTex.SetPixel(i, j, gameManager.colorSet[i, j]);
                }
            }
            tmpTex.Apply();
            clueStr = gameManager.imageName;
        }
        else
        {
			// Used only without a GameManager; any language not matched gets the English text.
			if( DataBase.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.French )
			{
				clueStr = "talon haut";
			}
			else if( DataBase.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.German)
			{
				clueStr = "hoher Absatz";
			}
			else if( DataBase.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Spanish )
			{
				clueStr = "tacón alto";
			}
			else if( DataBase.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Japanese )
			{
				clueStr = "ハイヒール";
			}
			else if( DataBase.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Korean )
			{
				clueStr = "하이힐";
			}
			else if( DataBase.GetInstance.CurrentLanguage == (int)DataBase.LANGUAGE.Russian )
			{
				clueStr = "Высокие каблуки";
			}
			else
			{
				clueStr = "high heel";
			}
        }
    }
}
