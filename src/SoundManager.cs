/*
 * Plays music and sound effects through two AudioSources that the first Awake adds: a looping one
 * for background music and one for effects. Volumes are read from PlayerPrefs, and each defaults
 * to 1 on first run.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager> {

    AudioSource bgmOutput, eftOutput;

    //bgm
    public AudioClip bgm_Game;

    //eft
    public AudioClip eft_BtnClick, eft_GetCoin1, etf_GetCoin2,
        eft_PageMove, eft_HowTo_YelloLine, eft_List_ChangeIIlust, eft_Purchase_GetCoin, eft_List_GetTrophy, eft_list_PageFlip,
        eft_List_BigMapOpen, eft_CharacterSelect_CloseDoor, eft_Game_Clear, eft_Game_Fail;
    public AudioClip eft_Game_TileTouch1, eft_Game_TileTouch2, eft_Game_TileTouch3;

    public float eftVolume;
    public float bgmVolume;

    void Awake() {
        // Once music and effect sources exist on the instance, the setup is done and is not
        // repeated.
        if (SoundManager.GetInstance.bgmOutput != null) {
            return; 
        }

        SoundManager.GetInstance.bgmOutput = gameObject.AddComponent<AudioSource>();
        SoundManager.GetInstance.eftOutput = gameObject.AddComponent<AudioSource>();

        SoundManager.GetInstance.bgmOutput.loop = true;

        //사운드 볼륨
        SoundManager.GetInstance.bgmVolumeSetting();
        SoundManager.GetInstance.eftVolumeSetting();
    }

    /// <summary>
    /// The clip is compared with the current one, so asking for the track that is already playing
    /// does not restart it.
    /// </summary>
    public void playBGM(AudioClip source) {
        if(bgmOutput.clip != source) {
            bgmOutput.volume = bgmVolume;
            bgmOutput.clip = source;
            bgmOutput.Play();
        }
    }

    /// <summary>
    /// PlayOneShot lets overlapping effects play together instead of cutting each other off; the
    /// volume is reapplied on every call.
    /// </summary>
    public void playEFT(AudioClip source) {
        eftOutput.volume = eftVolume;
        eftOutput.PlayOneShot(source);
    }

    /// <summary>
    /// The stored int becomes the AudioSource volume, where 1 is full and 0 is silent. Both volume
    /// methods need the sources that Awake creates.
    /// </summary>
    public void bgmVolumeSetting() {
        if (!PlayerPrefs.HasKey("BgmVolume")) {
            PlayerPrefs.SetInt("BgmVolume", 1);
            bgmVolume = PlayerPrefs.GetInt("BgmVolume");
            bgmOutput.volume = bgmVolume;
        }
        else {
            bgmVolume = PlayerPrefs.GetInt("BgmVolume");
            bgmOutput.volume = bgmVolume;
        } 
    }

    public void eftVolumeSetting() {
        if (!PlayerPrefs.HasKey("EftVolume")) {
            PlayerPrefs.SetInt("EftVolume", 1);
            eftVolume = PlayerPrefs.GetInt("EftVolume");
            eftOutput.volume = eftVolume;
        }
        else { 
            eftVolume = PlayerPrefs.GetInt("EftVolume");
            eftOutput.volume = eftVolume;
        } 
    }

    public void ButtonClick() {
        playEFT(eft_BtnClick);
    }

}
