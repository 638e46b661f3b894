/*
 * A list button for one finale map. BtnSetting binds it to a map key. If that key is stored in
 * PlayerPrefs or test mode is on, it shows the localized map name on a white sprite; otherwise it
 * shows a cleared-piece count "n / total" with a transparent sprite. ClearEvent replays that
 * switch as an animation that types the name in and fades the sprite up. OnClick parses the key as
 * the stage number, stores it and the key on the DataBase singleton, and asks the list manager to
 * open the big-map panel from this button's RectTransform.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FinaleStageBtn : MonoBehaviour
{
    [SerializeField]
    private FinaleListManager finaleListManager;
    public Text imageName;
    public Image btnImg;
    public DataBase.MapData mapData;
    private string mapKey;

    public void BtnSetting(string key, Sprite _clearSpr)
    {
        // Rebinding with the same key returns early, so repeated refreshes leave the current text
        // and sprite as they are.
        if (this.mapKey == key)
        {
            return;
        }
        mapData = Singleton<DataBase>.GetInstance.mapData[key];
        mapKey = key;
        btnImg.sprite = _clearSpr;

        if (PlayerPrefs.HasKey(key) || DataBase.testMode)
        {
            ClearButtonSetting(key);
        }
        else
        {
            NonClearButtonSetting(key);
        }
    }

    private void ClearButtonSetting(string key)
    {
        imageName.text = mapData.name[Singleton<DataBase>.GetInstance.CurrentLanguage];
        btnImg.color = Color.white;
    }

    private void NonClearButtonSetting(string key)
    {
        if (mapData.size == 0)
        {
            Debug.Log(mapKey + " 의 값이 잘못되었습니다. 이 키는 빅맵이 아닙니다.");
        }
        // The piece count is the map area over the area of one square piece; e.g. height 300,
        // width 200 and size 100 give 60000 / 10000 = 6, so keys key_1 through key_6 are checked.
        int maxMapSet = mapData.height * mapData.width / (mapData.size * mapData.size);
        int curMapSet = 0;
        StringBuilder sb = new StringBuilder();
        for (int i = 1; i <= maxMapSet; i++)
        {
            sb.Append(key + "_" + i.ToString());
            if (PlayerPrefs.HasKey(sb.ToString()))
            {
                curMapSet++;
            }
            // Emptying the builder lets it be reused for the next piece key.
            sb.Remove(0, sb.Length);
        }
        imageName.text = curMapSet.ToString() + " / " + maxMapSet.ToString();
        btnImg.color = Color.clear;
    }

    public void ClearEvent(float startTime)
    {
        StartCoroutine(ClearEventRoutine(startTime));
    }

    private IEnumerator ClearEventRoutine(float startTime)
    {
        NonClearButtonSetting(mapKey);
        // The cleared look appears only after startTime plus a fixed half second.
        yield return new WaitForSeconds(startTime);
        yield return new WaitForSeconds(0.5f);
        ClearButtonSetting(mapKey);
        string clueStr = imageName.text;
        imageName.text = string.Empty;
        imageName.DOText(clueStr, 0.5f);
        // Stopping any running tween on the image first lets the new fade start from alpha 0
        // without being overridden.
        btnImg.DOKill();
        btnImg.color = new Color(1, 1, 1, 0);
        btnImg.DOFade(1, 0.5f);
    }

    public void OnClick()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        // The parsed number is written straight into DataBase.curStageNum through out; on failure
        // the method returns before curStage is set, so the panel does not open.
        if (!int.TryParse(mapKey, out Singleton<DataBase>.GetInstance.curStageNum))
        {
            Debug.Log("잘못된 스테이지 넘버입니다. mapKey : " + mapKey);
            return;
        }
        Singleton<DataBase>.GetInstance.curStage = mapKey;
        finaleListManager.BigMapPanelOn(this.gameObject.GetComponent<RectTransform>());
    }


}
