/*
 * Holds the game's shared state on one scene object that other scripts reach through Singleton:
 * map metadata parsed from an XML resource, the current character, level and stage selection,
 * back-button handler slots and the chosen language. The first Awake parses the XML into mapData,
 * keyed by image key, and picks the language from saved prefs or from the system language; Start
 * then initialises GPGSMng one frame later. Progress lives in PlayerPrefs. GameDataToString
 * gathers the known progress keys into a "key,value|" string, and StringToGameData writes such a
 * string back into PlayerPrefs. Map names and contents are arrays indexed by the LANGUAGE value
 * that CurrentLanguage returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Xml;

public class DataBase : Singleton<DataBase> {

    public static bool testMode = false;
    public static bool gameSkipMode;

    //data
    [Serializable]
    public class BigMapData {
        public Sprite[] illustSpr;
        public string[] mapKey;

        public BigMapData() { }
    }
    public BigMapData finaleBigMapData;
    public BigMapData[] deerBigMapData = new BigMapData[4];
    public BigMapData[] wolfBigMapData = new BigMapData[4];

    [Serializable]
    public class NormalMapData {
        public string[] mapKey;

        public NormalMapData() { }
    }
    public NormalMapData[] deerNormalMapData = new NormalMapData[3];
    public NormalMapData[] wolfNormalMapData = new NormalMapData[3];

    //ingame data
    public enum CHARACTER { Deer, Wolf, Together }
    public enum LEVEL { Easy, Normal, Hard, Prologue = 10 }
    public enum MAP { Normal, Big }
    public enum LANGUAGE { French, Spanish, German, Russian, Korean, Japanese, English }
    public enum SCENE { CharacterSelect, Main, NormalList, BigmapList, FinaleList, Game, Tutorial, Intro, CollectionBook, TITLE, NON }

    /// <summary>
    /// Holds the last string that was parsed or built; parseData is discarded and rebuilt on every
    /// parse or export.
    /// </summary>
    private string data;
    private Dictionary<string, int> parseData;
    
    /// <summary>
    /// One image entry from the XML. name and content hold one string per LANGUAGE index. content
    /// is null for atlas code 2 entries, and completeDivision is null for entries without
    /// area_size. For big maps, width * height / size gives the number of divisions, which are
    /// saved as key_1, key_2 and so on.
    /// </summary>
    public class MapData {
        public bool bigMap;
        public string[] name;
        public string[] content;
        public int width, height, xPos, yPos, size;
        public List<int> completeDivision = new List<int>();

        public MapData(bool _bigMap, string[] _name, string[] _content, 
            int _width, int _height, int _xPos, int _yPos, int _size, List<int> division) {
            bigMap = _bigMap;
            name = _name;
            content = _content;
            width = _width; height = _height;
            xPos = _xPos; yPos = _yPos;
            size = _size;
            completeDivision = division;
        }
    }

    public Dictionary<string, MapData> mapData;

    public CHARACTER playChar = CHARACTER.Wolf;
    public MAP playMap;
    public LEVEL playLevel;
    public SCENE prevScene = SCENE.Main;
    public SCENE curScene = SCENE.Main;

    public MapData curStageData;
    public int curChapter = 1;
    public int curPartNum = -1;
    public int curStageNum = 1;
    public string curStage = "1001";
    public int curNormalPageNum = -1;
    public string[] curNormalStageSet;
    public bool[] isClearNormalStageSet;
    public bool[] isClearBigmapStageSet;

    private bool _stageClr;
    public bool stageClr {
        get { return _stageClr; }
        set { _stageClr = value; }
    }
    public bool chapterClr;
    public bool returnMain;
    public int bigMapZoneNum;

    public Texture2D normalMapAtlas;
    public Texture2D bigMapAtlas;
    public GameObject curUiObj;

    public const int firstRatePopupOnNum = 13;
    public const int secondRatePopupOnNum = 150;

    //back button
    public delegate void BackButtonClickDelegate();
    public BackButtonClickDelegate backButtonClickDelegate;
    public BackButtonClickDelegate popUpDelegate;
    public BackButtonClickDelegate doublePopUpDelegate;

    //ad
    public const int adViewMinTime = 60;
    public const int adViewMaxTime = 600;
    public const int adViewMinClearCount = 4;
    public const int adViewMaxClearCount = 4;
    public int adClearCount;
    public int adTimeCount = 540;

    public Vector3 bigMapAnimationStartPos;
    public bool mainTutorialOn = true;

    //language
    private int languageNum = 7;
    /// <summary>
    /// Sizes every per-language array; it has to equal the seven LANGUAGE values and the seven
    /// name_ attributes read in XmlMapFileLoad.
    /// </summary>
    public int LanguageNum {
        get { return languageNum; }
    }
    private LANGUAGE currentLanguage = LANGUAGE.English;
    /// <summary>
    /// Returned as an int so callers can index MapData.name and MapData.content directly, for
    /// example English gives 6.
    /// </summary>
    public int CurrentLanguage {
        get { return (int)currentLanguage; }
    }

    /// <summary>
    /// Shared by XmlMapFileLoad, GameDataToString and DataBoxing, and each of them clears it before
    /// use, so none of them may call another while it is still building.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// If the instance found through GetInstance already has map data, setup has already run, so
    /// this copy skips it and the XML is not parsed a second time.
    /// </summary>
    void Awake() {
        if (Singleton<DataBase>.GetInstance.mapData != null) {
            return;
        }

        PlayerPrefs.SetInt("ReturnMain", 0);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // vSync is turned off because Unity ignores targetFrameRate while vSyncCount is above
        // zero.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        XmlMapFileLoad();
        CurrentLanguageSetting();
    }

    /// <summary>
    /// Waits one frame so that GPGSMng's calls run after every object's Awake in the scene.
    /// </summary>
    IEnumerator Start() {
        yield return null;

        Singleton<GPGSMng>.GetInstance.InitializeGPGS();
        Singleton<GPGSMng>.GetInstance.LoginGPGS();
        Singleton<GPGSMng>.GetInstance.AdmobStart();
    }

    /// <summary>
    /// The stored int is cast straight to LANGUAGE, so it has to be one of the values 0 to 6. With
    /// no stored key, the system language decides and is then persisted.
    /// </summary>
    public void CurrentLanguageSetting() {
        if (!PlayerPrefs.HasKey("Language")) {
            FirstLanguageSetting();
            return;
        }

        int languageIndex = PlayerPrefs.GetInt("Language");
        currentLanguage = (LANGUAGE)languageIndex;
    }

    /// <summary>
    /// Maps the six supported system languages onto LANGUAGE and stores the choice; any other
    /// system language falls back to English.
    /// </summary>
    void FirstLanguageSetting() {
        if (Application.systemLanguage == SystemLanguage.French) {
            PlayerPrefs.SetInt("Language", (int)LANGUAGE.French);
            currentLanguage = LANGUAGE.French;
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish) {
            PlayerPrefs.SetInt("Language", (int)LANGUAGE.Spanish);
            currentLanguage = LANGUAGE.Spanish;
        }
        else if (Application.systemLanguage == SystemLanguage.German) {
            PlayerPrefs.SetInt("Language", (int)LANGUAGE.German);
            currentLanguage = LANGUAGE.German;
        }
        else if (Application.systemLanguage == SystemLanguage.Russian) {
            PlayerPrefs.SetInt("Language", (int)LANGUAGE.Russian);
            currentLanguage = LANGUAGE.Russian;
        }
        else if (Application.systemLanguage == SystemLanguage.Korean) {
            PlayerPrefs.SetInt("Language", (int)LANGUAGE.Korean);
            currentLanguage = LANGUAGE.Korean;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese) {
            PlayerPrefs.SetInt("Language", (int)LANGUAGE.Japanese);
            currentLanguage = LANGUAGE.Japanese;
        }
        else {
            PlayerPrefs.SetInt("Language", (int)LANGUAGE.English);
            currentLanguage = LANGUAGE.English;
        }
    }

    /// <summary>
    /// Only the topmost layer closes per press: double popup, then popup, then the screen handler.
    /// Each delegate is cleared before it runs, so a handler must re-register to handle the next
    /// press.
    /// </summary>
    public void BackButtonClickEvent() {
        BackButtonClickDelegate handler;
        if (doublePopUpDelegate != null) {
            handler = doublePopUpDelegate;
            doublePopUpDelegate = null;
            handler();
        }
        else if (popUpDelegate != null) {
            handler = popUpDelegate;
            popUpDelegate = null;
            handler();
        }
        else if (backButtonClickDelegate != null) {
            handler = backButtonClickDelegate;
            backButtonClickDelegate = null;
            handler();
        }
    }

    /// <summary>
    /// Rebuilds mapData from Resources/Xml/imgInfo. Only img_atlas elements with atlasCode "2" or
    /// "3" are read, and any other code is ignored. Each entry uses Dictionary.Add, so a key
    /// repeated anywhere in the file throws and stops the load.
    /// </summary>
    void XmlMapFileLoad() {
        int width = 0;
        int height = 0;
        int xPos = 0;
        int yPos = 0;
        int size = 0;
        List<int> divisionList = new List<int>();

        mapData = null;
        mapData = new Dictionary<string, MapData>();

        TextAsset textAsset = Resources.Load("Xml/imgInfo", typeof(TextAsset)) as TextAsset;
        XmlDocument xmlDoc = new XmlDocument();
        // With a null resolver, external references in the XML are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textAsset.text);

        XmlElement root = xmlDoc["data"];
        XmlNodeList atlasList = root.GetElementsByTagName("img_atlas");

        for (int i = 0; i < atlasList.Count; i++) {
            XmlNode atlas = atlasList[i];
            string atlasCode = atlas.Attributes["atlasCode"].Value;

            // Atlas 2 entries carry names and no contents; the presence of area_size decides
            // whether an entry is a big map.
            if (atlasCode == "2") {
                XmlNodeList imgList = atlas.ChildNodes;
                for (int j = 0; j < imgList.Count; j++) {
                    XmlNode img = imgList[j];
                    string[] names = new string[LanguageNum];

                    // Child nodes can include non-element nodes such as comments, so only img
                    // elements are parsed here.
                    if (img.LocalName != "img") {
                        continue;
                    }

                    string key = img.Attributes["key"].Value;
                    names[0] = img.Attributes["name_fr"].Value;
                    names[1] = img.Attributes["name_es"].Value;
                    names[2] = img.Attributes["name_de"].Value;
                    names[3] = img.Attributes["name_ru"].Value;
                    names[4] = img.Attributes["name_kr"].Value;
                    names[5] = img.Attributes["name_ja"].Value;
                    names[6] = img.Attributes["name_en"].Value;
                    width = int.Parse(img.Attributes["w"].Value);
                    height = int.Parse(img.Attributes["h"].Value);
                    xPos = int.Parse(img.Attributes["x"].Value);
                    yPos = int.Parse(img.Attributes["y"].Value);

                    // Without area_size the entry is a normal map, so it gets size 0 and no
                    // division list; GameDataToString then skips its division keys.
                    if (img.Attributes["area_size"] == null) {
                        size = 0;
                        mapData.Add(key, new MapData(false, names, null, width, height, xPos, yPos, 0, null));
                    }
                    else {
                        size = int.Parse(img.Attributes["area_size"].Value);
                        divisionList = new List<int>();

                        // On a big map completeDivision is optional; when it is absent the entry
                        // keeps an empty list rather than null.
                        if (img.Attributes["completeDivision"] != null) {
                            string divisionText = img.Attributes["completeDivision"].Value;
                            string number = null;

                            // Splits a comma list by hand. For example, "3,7,12" adds 3 at the
                            // first comma and 7 at the second, and the last-character check adds
                            // 12, giving [3, 7, 12].
                            for (int k = 0; k < divisionText.Length; k++) {
                                if (divisionText[k] != ',') {
                                    number += divisionText[k];
                                }
                                else {
                                    divisionList.Add(int.Parse(number));
                                    number = null;
                                }

                                if (k == divisionText.Length - 1) {
                                    divisionList.Add(int.Parse(number));
                                    number = null;
                                }
                            }
                        }

                        mapData.Add(key, new MapData(true, names, null, width, height, xPos, yPos, size, divisionList));
                    }
                }
            }
            else if (atlasCode == "3") {
                XmlNodeList imgList = atlas.ChildNodes;
                for (int j = 0; j < imgList.Count; j++) {
                    XmlNode img = imgList[j];
                    string[] names = new string[LanguageNum];
                    string[] contents = new string[LanguageNum];

                    string key = img.Attributes["key"].Value;
                    names[0] = img.Attributes["name_fr"].Value;
                    names[1] = img.Attributes["name_es"].Value;
                    names[2] = img.Attributes["name_de"].Value;
                    names[3] = img.Attributes["name_ru"].Value;
                    names[4] = img.Attributes["name_kr"].Value;
                    names[5] = img.Attributes["name_ja"].Value;
                    names[6] = img.Attributes["name_en"].Value;
                    contents[0] = img.SelectSingleNode("contents_fr").InnerText;
                    contents[1] = img.SelectSingleNode("contents_es").InnerText;
                    contents[2] = img.SelectSingleNode("contents_de").InnerText;
                    contents[3] = img.SelectSingleNode("contents_ru").InnerText;
                    contents[4] = img.SelectSingleNode("contents_kr").InnerText;
                    contents[5] = img.SelectSingleNode("contents_ja").InnerText;
                    contents[6] = img.SelectSingleNode("contents_en").InnerText;
                    width = int.Parse(img.Attributes["w"].Value);
                    height = int.Parse(img.Attributes["h"].Value);
                    xPos = int.Parse(img.Attributes["x"].Value);
                    yPos = int.Parse(img.Attributes["y"].Value);
                    size = int.Parse(img.Attributes["area_size"].Value);

                    string divisionText = img.Attributes["completeDivision"].Value;
                    // Same splitting as the atlas 2 branch, but it builds digits in the shared
                    // stringBuilder, so it is cleared before each entry.
                    stringBuilder.Remove(0, stringBuilder.Length);
                    divisionList = new List<int>();

                    for (int k = 0; k < divisionText.Length; k++) {
                        if (divisionText[k] != ',') {
                            stringBuilder.Append(divisionText[k]);
                        }
                        else {
                            divisionList.Add(int.Parse(stringBuilder.ToString()));
                            stringBuilder.Remove(0, stringBuilder.Length);
                        }

                        if (k == divisionText.Length - 1) {
                            divisionList.Add(int.Parse(stringBuilder.ToString()));
                            stringBuilder.Remove(0, stringBuilder.Length);
                        }
                    }

                    mapData.Add(key, new MapData(true, names, contents, width, height, xPos, yPos, size, divisionList));
                }
            }
        }
    }

    /// <summary>
    /// Parses "key,value|key,value|" and writes each pair into PlayerPrefs. For example,
    /// "1001,1|AdOff,1|" sets 1001 to 1 and AdOff to 1. Keys not in the string are left as they
    /// are. A null string only logs a message.
    /// </summary>
    public void StringToGameData(string _data) {
        data = _data;

        if (data == null) {
            Debug.Log("data is Empty");
            return;
        }

        bool isValue = false;
        StringBuilder keyBuilder = new StringBuilder();
        StringBuilder valueBuilder = new StringBuilder();

        parseData = null;
        parseData = new Dictionary<string, int>();

        // Text before a comma builds the key and text after it builds the value; each '|' commits
        // the pair. Anything after the last '|' is dropped.
        for (int i = 0; i < data.Length; i++) {
            if (data[i] == '|') {
                int value = int.Parse(valueBuilder.ToString());
                // A repeated key or a non-numeric value throws here, before any PlayerPrefs write,
                // so stored prefs are left untouched.
                parseData.Add(keyBuilder.ToString(), value);
                isValue = false;
                keyBuilder.Remove(0, keyBuilder.Length);
                valueBuilder.Remove(0, valueBuilder.Length);
            }
            else if (data[i] == ',') {
                isValue = true;
            }
            else if (!isValue) {
                keyBuilder.Append(data[i]);
            }
            else {
                valueBuilder.Append(data[i]);
            }
        }

        // Keys and Values of the same dictionary are enumerated in matching order, so keys[i]
        // pairs with values[i].
        string[] keys = new string[parseData.Count];
        int[] values = new int[parseData.Count];
        parseData.Keys.CopyTo(keys, 0);
        parseData.Values.CopyTo(values, 0);

        for (int i = 0; i < parseData.Count; i++) {
            PlayerPrefs.SetInt(keys[i], values[i]);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deletes every saved key, including Language, BgmVolume and EftVolume, which are recreated
    /// with defaults the next time their setup runs.
    /// </summary>
    public void DataReset() {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Exports progress as a string that StringToGameData can read back. Every flag is recorded as
    /// 1 because only its presence is checked. FirstStart is the exception and keeps its stored
    /// value.
    /// </summary>
    public string GameDataToString() {
        parseData = null;
        parseData = new Dictionary<string, int>();
        data = null;

        string[] keys = new string[mapData.Count];
        MapData[] values = new MapData[mapData.Count];
        mapData.Keys.CopyTo(keys, 0);
        mapData.Values.CopyTo(values, 0);

        // A map key present in PlayerPrefs marks that stage as cleared. Only big maps go on to
        // record their divisions.
        for (int i = 0; i < mapData.Count; i++) {
            if (PlayerPrefs.HasKey(keys[i])) {
                parseData.Add(keys[i], 1);
            }

            if (!values[i].bigMap) {
                continue;
            }

            // For example, width 20, height 20 and size 25 give 16 divisions, so the keys checked
            // are key_1 through key_16.
            int divisionCount = values[i].height * values[i].width / values[i].size;
            for (int division = 1; division <= divisionCount; division++) {
                stringBuilder.Remove(0, stringBuilder.Length);
                stringBuilder.Append(keys[i] + "_" + division.ToString());
                if (PlayerPrefs.HasKey(stringBuilder.ToString())) {
                    parseData.Add(stringBuilder.ToString(), 1);
                }
            }
        }

        // Checks DeerLevel_0 to DeerLevel_5 and WolfLevel_0 to WolfLevel_5; CHARACTER.ToString
        // yields the enum member name.
        for (int level = 0; level < 6; level++) {
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append(CHARACTER.Deer.ToString() + "Level_" + level.ToString());
            if (PlayerPrefs.HasKey(stringBuilder.ToString())) {
                parseData.Add(stringBuilder.ToString(), 1);
            }

            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append(CHARACTER.Wolf.ToString() + "Level_" + level.ToString());
            if (PlayerPrefs.HasKey(stringBuilder.ToString())) {
                parseData.Add(stringBuilder.ToString(), 1);
            }
        }

        if (PlayerPrefs.HasKey("AdOff")) {
            parseData.Add("AdOff", 1);
        }
        if (PlayerPrefs.HasKey("FinaleOpen")) {
            parseData.Add("FinaleOpen", 1);
        }
        if (PlayerPrefs.HasKey("PlayEnding")) {
            parseData.Add("PlayEnding", 1);
        }
        if (PlayerPrefs.HasKey("FirstStart")) {
            parseData.Add("FirstStart", PlayerPrefs.GetInt("FirstStart"));
        }
        if (PlayerPrefs.HasKey("10x10Puzzle100_Deer")) {
            parseData.Add("10x10Puzzle100_Deer", 1);
        }
        if (PlayerPrefs.HasKey("10x10Puzzle100_Wolf")) {
            parseData.Add("10x10Puzzle100_Wolf", 1);
        }
        if (PlayerPrefs.HasKey("15x15Puzzle70_Deer")) {
            parseData.Add("15x15Puzzle70_Deer", 1);
        }
        if (PlayerPrefs.HasKey("15x15Puzzle70_Wolf")) {
            parseData.Add("15x15Puzzle70_Wolf", 1);
        }

        return DataBoxing();
    }

    /// <summary>
    /// Serialises parseData as "key,value|" per pair, ending every pair with '|' so that
    /// StringToGameData commits the last one too. An empty dictionary gives an empty string.
    /// </summary>
    string DataBoxing() {
        stringBuilder.Remove(0, stringBuilder.Length);

        string[] keys = new string[parseData.Count];
        int[] values = new int[parseData.Count];
        parseData.Keys.CopyTo(keys, 0);
        parseData.Values.CopyTo(values, 0);

        for (int i = 0; i < parseData.Count; i++) {
            stringBuilder.Append(keys[i] + "," + values[i].ToString() + "|");
        }

        data = null;
        data = stringBuilder.ToString();
        return data;
    }
}
