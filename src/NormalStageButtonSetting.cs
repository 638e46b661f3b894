/*
 * Holds the buttons of one scroll page and, for each character, the stage keys those buttons show.
 * Start binds button i to key i of the current character's set. The remaining methods count
 * cleared and total stages from PlayerPrefs keys, decide whether the whole set is done, and
 * stagger the clear animation over the stages flagged in DataBase.isClearNormalStageSet.
 */
using UnityEngine;

public class NormalStageButtonSetting : MonoBehaviour
{
    [System.Serializable]
    public class StageDataSet
    {
        public string[] stageNumSet;
    }

    /// <summary>
    /// Indexed by the CHARACTER enum value, so entry order must match that enum.
    /// </summary>
    public StageDataSet[] stageDataSet = new StageDataSet[2];
    StageDataSet curStageDataSet;

    public StageBtn[] stageButtonSet;

    public CanvasGroup stageButtonCanvasGroup;

    public GameObject btnSetObject;

    /// <summary>
    /// Makes StartStageClearEvent run at most once per instance.
    /// </summary>
    bool isClearEventPlay = false;

    public StageDataSet CurStageDataSet
    {
        get
        {
            return curStageDataSet;
        }
    }

    private void Start()
    {
        int curCharacter = (int)DataBase.GetInstance.playChar;
        curStageDataSet = stageDataSet[curCharacter];
        StageBtnSetting();
    }

    /// <summary>
    /// Each stageNumSet needs at least as many keys as there are buttons, since button i reads key
    /// i.
    /// </summary>
    public void StageBtnSetting()
    {
        for(int i = 0; i < stageButtonSet.Length; i++)
        {
            stageButtonSet[i].BtnSetting(CurStageDataSet.stageNumSet[i]);
        }
    }

    /// <summary>
    /// True only if every key of the set exists in PlayerPrefs and at least one flag in
    /// DataBase.isClearNormalStageSet is set. That means the page is complete and something was
    /// cleared in this round, not just at some earlier time.
    /// </summary>
    public bool ClearNumberCheck()
    {
        bool isClear = true;
        for (int i = 0; i < curStageDataSet.stageNumSet.Length; i++)
        {
            if (!PlayerPrefs.HasKey(curStageDataSet.stageNumSet[i]))
            {
                isClear = false;
            }
        }

        if (isClear && DataBase.GetInstance.isClearNormalStageSet != null)
        {
            for (int i = 0; i < DataBase.GetInstance.isClearNormalStageSet.Length; i++)
            {
                if (DataBase.GetInstance.isClearNormalStageSet[i])
                {
                    return true;
                }
            }
        }

       return false;
    }

    /// <summary>
    /// Starts each flagged button's clear effect 0.2 s after the previous one and returns the total
    /// stagger. For flags at 1, 4 and 5, the delays are 0, 0.2 and 0.4 and it returns 0.6. It
    /// returns -1 on a repeat call, with no flag array, or with no flags set. The flag is raised
    /// before the null check, so a -1 still uses up the single run.
    /// </summary>
    public float StartStageClearEvent()
    {
        if (isClearEventPlay)
        {
            return -1;
        }
        isClearEventPlay = true;

        // Resets the page so the next GameSceneOpen captures a new stage set.
        DataBase.GetInstance.curNormalPageNum = -1;

        int count = 0;
        float clearDelayTime = 0.2f;

        if(DataBase.GetInstance.isClearNormalStageSet == null)
        {
            return -1;
        }

        for (int i = 0; i < DataBase.GetInstance.isClearNormalStageSet.Length; i++)
        {
            if (DataBase.GetInstance.isClearNormalStageSet[i])
            {
                stageButtonSet[i].ClearEvent(count * clearDelayTime);
                count++;
            }
        }

        if (count != 0)
        {
            return count * clearDelayTime;
        }
        else
        {
            return -1;
        }
    }

    public int MaxStageNumberCheck()
    {
        int Maxcount = 0;
        for(int i = 0; i < stageDataSet[(int)DataBase.GetInstance.playChar].stageNumSet.Length; i++)
        {
            Maxcount += (int)stageButtonSet[i].mySize;
        }
        return Maxcount;
    }

    public int ClearStageNumberCheck()
    {
        int count = 0;
        for (int i = 0; i < stageDataSet[(int)DataBase.GetInstance.playChar].stageNumSet.Length; i++)
        {
            count += ClearStageCheck(stageButtonSet[i].mySize, stageDataSet[(int)DataBase.GetInstance.playChar].stageNumSet[i]);
        }
        return count;
    }

    public string[] GetCurrentStageData()
    {
        if(curStageDataSet == null)
        {
            return null;
        }

        return curStageDataSet.stageNumSet;
    }

    /// <summary>
    /// A fully cleared key counts its whole size. Otherwise each piece key key_1 to key_size found
    /// counts one, so a 2x2 map with key_1 and key_3 saved gives 2. Normal-size stages give 1 or 0.
    /// </summary>
    int ClearStageCheck(StageBtn.SIZE btnSize, string mapKey)
    {
        int size = (int)btnSize;
        if (PlayerPrefs.HasKey(mapKey))
        {
            return size;
        }

        if (size > 1)
        {
            int returnClear = 0;
            for (int i = 1; i < 1 + size; i++)
            {
                if (PlayerPrefs.HasKey(mapKey + "_" + i.ToString()))
                {
                    returnClear++;
                }
            }
            return returnClear;
        }
        return 0;
    }
}
