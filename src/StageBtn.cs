/*
 * Drives one stage button on the list. BtnSetting loads the map data for its key and shows either
 * the cleared look (localized name and an atlas thumbnail) or the uncleared look (a save marker,
 * or piece progress for big maps). ClearEvent animates from the uncleared to the cleared look
 * after a delay. OnClick hands the stage to NormalListManager, which either launches the game or
 * opens the big-map panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using DG.Tweening;

public class StageBtn : MonoBehaviour
{
    /// <summary>
    /// Values equal the number of pieces the button covers, and callers cast them straight to
    /// counts.
    /// </summary>
    public enum SIZE
    {
        Normal = 1,
        Size1x2 = 2,
        Size3x1 = 3,
        Size2x2 = 4
    }

    public Text imageName;
    public Image btnImg;
    public Image saveImg;
    public Image clrImg;
    public DataBase.MapData mapData;

    /// <summary>
    /// Reused for every key lookup and emptied before and after each use.
    /// </summary>
    StringBuilder stringBuilder = new StringBuilder();

    public Sprite nonClearSpr;
    public Sprite clearSpr;

    string mapKey;

    public SIZE mySize = SIZE.Normal;

    [SerializeField]
    NormalListManager normalListManager;

    public void BtnSetting(string key)                                  //StageMap 오브젝트가 주는 key기값으로 세팅함
    {
        // Rebinding to the same key does nothing; ClearEventRoutine later rebuilds the look
        // itself, without going through here.
        if (mapKey == key)
        {
            return;
        }
        mapData = DataBase.GetInstance.mapData[key];
        mapKey = key;

        // In test mode every stage shows as cleared.
        if (PlayerPrefs.HasKey(key) || DataBase.testMode)
        {
            ClearButtonSetting(key);
        }
        else
        {
            NonClearButtonSetting(key);
        }
    }

    void ClearButtonSetting(string key)     //클리어한 스테이지
    {
        imageName.text = mapData.name[DataBase.GetInstance.CurrentLanguage];
        imageName.color = new Color32(50, 50, 50, 255);

        if (mySize == SIZE.Normal)
        {
            saveImg.enabled = false;
        }
        btnImg.sprite = clearSpr;
        clrImg.enabled = true;
        int heightTotal = DataBase.GetInstance.normalMapAtlas.height;
        // Flips y from a top-down offset into the texture's bottom-up coordinates. For a 1024-high
        // atlas, yPos 100 and height 200 give a rect starting at y 724.
        Rect normalMapRect = new Rect(new Vector2(mapData.xPos, heightTotal - mapData.yPos - mapData.height), new Vector2(mapData.width, mapData.height));
        clrImg.sprite = Sprite.Create(DataBase.GetInstance.normalMapAtlas, normalMapRect, new Vector2(0.5f, 0.5f), 1f);       //마지막은 픽셀 퍼 유닛 시방
        DataBase.GetInstance.stageClr = false;             //컨트롤러의 이벤트를 끄자
    }

    void NonClearButtonSetting(string key)  //클리어하지 못한 스테이지
    {
        if (mySize == SIZE.Normal)
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            imageName.text = "";
            stringBuilder.Append("Save_" + key);
            if (PlayerPrefs.HasKey(stringBuilder.ToString()))
            {
                saveImg.enabled = true;
            }
            else
            {
                saveImg.enabled = false;
            }
            stringBuilder.Remove(0, stringBuilder.Length);
        }
        else
        {
            if (mapData.size == 0)
            {
                Debug.Log(mapKey + " 의 값이 잘못되었습니다. 이 키는 빅맵이 아닙니다.");
            }
            // Piece count is the map area divided by the piece area, e.g. 200x200 with size 100
            // gives 4, checked as key_1 to key_4. The text then reads like "2 / 4".
            int pieceCount = (mapData.height * mapData.width) / (mapData.size * mapData.size);
            int clearCount = 0;
            for (int i = 1; i <= pieceCount; i++)
            {
                stringBuilder.Remove(0, stringBuilder.Length);
                stringBuilder.Append(key + "_" + i.ToString());
                if (PlayerPrefs.HasKey(stringBuilder.ToString()))
                {
                    clearCount++;
                }
            }
            stringBuilder.Remove(0, stringBuilder.Length);
            imageName.text = clearCount.ToString() + " / " + pieceCount.ToString();
        }

        btnImg.sprite = nonClearSpr;
        clrImg.enabled = false;
    }

    public void ClearEvent(float startTime)
    {
        StartCoroutine(ClearEventRoutine(startTime));
    }

    /// <summary>
    /// Shows the uncleared state first, with white text on big maps. After its stagger it spawns
    /// the shared clear effect sized to this button, then 0.5 s later switches to the cleared look,
    /// types the name back in and pops the thumbnail in.
    /// </summary>
    IEnumerator ClearEventRoutine(float startTime)
    {
        NonClearButtonSetting(mapKey);

        if (mySize != SIZE.Normal)
        {
            imageName.color = Color.white;
        }

        yield return new WaitForSeconds(startTime);

        GameObject clearEftObj = Instantiate(normalListManager.clearEftObj, transform);
        RectTransform clearEftObjRect = clearEftObj.GetComponent<RectTransform>();
        clearEftObjRect.sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;
        clearEftObjRect.anchoredPosition = Vector2.zero;

        yield return new WaitForSeconds(0.5f);

        ClearButtonSetting(mapKey);

        string clueStr = imageName.text;
        imageName.text = "";
        imageName.color = new Color32(50, 50, 50, 255);
        imageName.DOText(clueStr, 0.5f);
        clrImg.gameObject.transform.localScale = Vector3.zero;
        clrImg.gameObject.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }

    // =========================================================== 버튼 이벤트

    public void OnClick()
    {
        // Stage keys must be numeric; for anything else the click only logs and nothing opens.
        if (!int.TryParse(mapKey, out DataBase.GetInstance.curStageNum))
        {
            Debug.Log("잘못된 스테이지 넘버입니다. mapKey : " + mapKey);
            return;
        }

        DataBase.GetInstance.curStage = mapKey;

        if (mySize == SIZE.Normal)
        {
            DataBase.GetInstance.curStageData = mapData;
            // Zone 0 tells NormalListManager.Start, on return from Game, to play the clear event
            // directly instead of reopening the big map.
            DataBase.GetInstance.bigMapZoneNum = 0;
            normalListManager.GameSceneOpen();
        }
        else
        {
            normalListManager.BigMapPanelOn(gameObject.GetComponent<RectTransform>());
        }
    }
}
