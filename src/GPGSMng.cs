/*
 * Wraps Google Play Games sign-in, achievements and saved-game cloud storage, together with AdMob
 * banner and interstitial ads, in one shared object. InitializeGPGS must run before LoginGPGS, and
 * saving or loading needs an authenticated user. SaveToCloud turns the game data into saveData,
 * opens the "GameDB" slot and commits it. LoadFromCloud opens the same slot, reads the bytes back
 * into the game data and reports the outcome once through loadSuccess. While the PlayerPrefs key
 * "AdOff" exists, the banner and interstitial are suppressed, and bannerOn keeps banner show and
 * hide calls from repeating.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.UI;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class GPGSMng : Singleton<GPGSMng> {
    #region interface GoogleAds or 어드민
    BannerView bannerView;
    NativeExpressAdView nativeExpressAdView;
    RewardBasedVideoAd rewardBasedVideo;
    #endregion
    /// <summary>
    /// Created in AdmobStart only on Android or iPhone. ShowInterstitialAd and the reload handlers
    /// use it directly, so AdmobStart must have run on a device first.
    /// </summary>
    InterstitialAd interstitialAd;
    #region interface Stored cloud
    public delegate void LoadFunc(bool value);
    /// <summary>
    /// Set by the caller before LoadFromCloud. It is called once, with true after a successful read
    /// and decode or false on any failure, then reset to null, so each load needs it set again.
    /// </summary>
    public LoadFunc loadSuccess;
    /// <summary>
    /// Holds the serialized game string from SaveToCloud until the asynchronous open callback
    /// writes it, and afterwards the last string read from the cloud.
    /// </summary>
    public string saveData;
    /// <summary>
    /// Time.time of the previous successful open-for-save. It starts at 0, so the first save adds
    /// all seconds since startup to the stored playtime.
    /// </summary>
    float lastSaveTime;
    #endregion

    private bool bannerOn; //배너광고가 켜져있는지 확인하여 중복으로 켜지는 것을 확인
    #region Achievement
    /// <summary>
    /// Values stored per achievement key in PlayerPrefs. GetInt returns 0 for a key never set,
    /// which reads as LOCK.
    /// </summary>
    public enum AchievementState
    {
        LOCK = 0,
        UNLOCK = 1
    }
    #endregion
    #region Check Rewarded Ad is Ready
    /// <summary>
    /// Returns false until a rewarded video object exists, and otherwise whether it has finished
    /// loading.
    /// </summary>
    public bool GetRewardBasedVideoReady()
    {
        if (rewardBasedVideo == null)
        {
            return false;
        }

        return rewardBasedVideo.IsLoaded();
    }
    #endregion
    #region GPGS
    /// <summary>
    /// Set only from the sign-in callback and by LogoutGPGS, whereas CheckLogin reads the live
    /// Social state.
    /// </summary>
    public bool bLogin { get; set; }

    /// <summary>
    /// Must run before LoginGPGS or any saved-game call. The configuration enables saved games,
    /// which PlayGamesPlatform.Instance.SavedGame needs, and Activate makes Play Games the
    /// Social.Active platform used by the Social calls below.
    /// </summary>
    public void InitializeGPGS()
    {
        bLogin = false;
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
               .EnableSavedGames()
               .Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();
    }
    public void LoginGPGS()
    {
        // Skips the request when already signed in, so bLogin keeps its earlier value in that
        // case.
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate(LoginCallBackGPGS);
        }
    }
    public void LoginCallBackGPGS(bool result, string resultString)
    {
        bLogin = result;
    }

    // 로그아웃
    public void LogoutGPGS()
    {
        if (Social.localUser.authenticated == true)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            bLogin = false;
        }
    }

    // GPGS 이미지 가져오는 함수
    public Sprite GetImageGPGS()
    {
        // The profile image can still be null while it loads, which also yields null here.
        if (Social.localUser.authenticated == true && Social.localUser.image != null)
        {
            Texture2D tempProfilePic = Social.localUser.image;
            // Wraps the whole texture with a centred pivot: a 96x96 picture gives the rect
            // (0,0,96,96) and the pivot (0.5,0.5).
            Sprite spProfileSprite = Sprite.Create(tempProfilePic, new Rect(0, 0, tempProfilePic.width, tempProfilePic.height), new Vector2(0.5f, 0.5f));
            return spProfileSprite;
        }
        return null;
    }

    // GPGS 이름 가져오는 함수
    public string GetNameGPGS()
    {
        if (Social.localUser.authenticated == true)
        {
            return Social.localUser.userName;
        }
        return null;
    }
    #endregion
    #region AdBanner Admob
    /// <summary>
    /// Shows the banner once it has loaded, still subject to the AdOff key and the bannerOn guard
    /// in AdmobOn.
    /// </summary>
    public void BannerLoadSuccess(object sender, EventArgs args)
    {
        AdmobOn();        
    }
    /// <summary>
    /// Requests a new banner right after a failure on iPhone or Android, so loading repeats until
    /// one succeeds.
    /// </summary>
    public void FailBannerAd(object sender, AdFailedToLoadEventArgs args)
    {
        AdRequest request = new AdRequest.Builder()
        .Build();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            bannerView.LoadAd(request);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            bannerView.LoadAd(request);            
        }
    }
    /// <summary>
    /// Does nothing if AdOff is set or it runs in the Windows or macOS editor. Otherwise it builds
    /// a bottom banner and an interstitial with platform-specific unit ids, wires their events and
    /// starts loading both. The banner is not shown here but through BannerLoadSuccess.
    /// </summary>
    public void AdmobStart()
    {
        if (!PlayerPrefs.HasKey("AdOff"))
        {
            if(Application.platform == RuntimePlatform.WindowsEditor||Application.platform== RuntimePlatform.OSXEditor)
            {
                return;
            }
            AdRequest.Builder builder = new AdRequest.Builder();
            AdRequest request = builder.Build();
            if (Application.platform == RuntimePlatform.Android)
            {
                bannerView = new BannerView("YOUR_ANDROID_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                bannerView = new BannerView("YOUR_IOS_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
            }
            bannerView.OnAdLoaded += BannerLoadSuccess;
            bannerView.OnAdFailedToLoad += FailBannerAd;
            bannerView.LoadAd(request);
            if(Application.platform==RuntimePlatform.WindowsEditor)
            {
                return;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                interstitialAd = new InterstitialAd("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                interstitialAd = new InterstitialAd("YOUR_IOS_INTERSTITIAL_AD_UNIT_ID");
            }
            interstitialAd.OnAdClosed += EventAdClose;
            interstitialAd.OnAdFailedToLoad += FailAd;
            interstitialAd.OnAdLoaded += AdLoadSuccess;

            AdRequest interstitialRequest = new AdRequest.Builder()
            .Build();

            interstitialAd.LoadAd(interstitialRequest);
        }
    }
    public void NativeAdOn()
    {
        bool bAdOff = false;

        if (nativeExpressAdView != null && !bAdOff)
        {
            nativeExpressAdView.Show();
        }
        else if (bAdOff)
        {
            NativeAdOff();
        }
    }
    public void NativeAdOff()
    {
        if (nativeExpressAdView != null)
        {
            nativeExpressAdView.Hide();
        }
    }
    /// <summary>
    /// Shows the banner only once until AdmobOff clears bannerOn. If AdOff has been set, it hides
    /// any banner that is showing instead.
    /// </summary>
    public void AdmobOn()
    {
        bool bAdOff = PlayerPrefs.HasKey("AdOff");

        if (bannerView != null && !bAdOff)
        {
            if (!bannerOn)
            {
                bannerOn = true;
                bannerView.Show();
            }
        }
        else if (bAdOff)
        {
            AdmobOff();
        }
    }
    public void AdmobOff()
    {
        // Hides only a banner that AdmobOn has shown, keeping bannerOn in step with the view.
        if (bannerView != null && bannerOn)
        {
            bannerOn = false;
            bannerView.Hide();
        }
    }
    #endregion
    #region AdsTotal

    /// <summary>
    /// Loads the next interstitial as soon as the current one closes, so one is ready for the
    /// following ShowInterstitialAd.
    /// </summary>
    public void EventAdClose(object sender, EventArgs args)
    {
        AdRequest request = new AdRequest.Builder()
            .Build();

        interstitialAd.LoadAd(request);
    }
    private void InterstitialAdReloadStart()
    {
        AdRequest request = new AdRequest.Builder()
            .Build();

        interstitialAd.LoadAd(request);
    }
    public void FailAd(object sender, AdFailedToLoadEventArgs args)
    {
        
    }
    public void AdLoadSuccess(object sender, EventArgs args)
    {
        
    }
    /// <summary>
    /// Returns at once in the editor or once AdOff is set. When an ad is ready it resets the
    /// DataBase counters adClearCount and adTimeCount to 0 before showing it. When none is ready it
    /// starts another load and shows nothing, so the caller must try again later.
    /// </summary>
    public void ShowInterstitialAd()
    {   
        if(Application.platform== RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        if (PlayerPrefs.HasKey("AdOff"))
        {
            return;
        }
        if (interstitialAd.IsLoaded())
        {
            DataBase.GetInstance.adClearCount = 0;
            DataBase.GetInstance.adTimeCount = 0;
            interstitialAd.Show();
        }
        else
        {            
            InterstitialAdReloadStart();
        }
    }
    #endregion
    #region Ads Reward
    public void ShowRewardBasedVideo()
    {
        // Shows nothing when no rewarded video exists or it is still loading.
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }
    #region Rewarded Video Ads
    #region Handle Event
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {        
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }
    #endregion
    #endregion
    #endregion
    #region AdsTotal-Event
    public void HandleNativeExpressAdLoaded(object sender, EventArgs args)
    {
    }

    public void HandleNativeExpresseAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleNativeExpressAdOpened(object sender, EventArgs args)
    {
    }

    public void HandleNativeExpressAdClosed(object sender, EventArgs args)
    {
    }

    public void HandleNativeExpressAdLeftApplication(object sender, EventArgs args)
    {
    }
    #endregion
    #region Save-Load
    public bool CheckLogin()
    {
        // Reads the live sign-in state rather than bLogin.
        return Social.localUser.authenticated;        
    }
    public void SaveToCloud()
    {
        if (!CheckLogin()) // return if not authenticated
        {
            return;
        }
        // Takes the game data string now, while the write happens later when the open finishes.
        // The bytes written are whatever saveData holds at that moment.
        saveData = null;
        saveData = DataBase.GetInstance.GameDataToString();
        OpenSavedGame("GameDB", true);
    }
    void OpenSavedGame(string filename, bool bSave)    // filename 저장파일 이름
    {
        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;

        // Both branches use cached or network data and keep the copy with the longest playtime
        // when copies conflict. bSave only chooses which callback receives the opened metadata.
        if (bSave)
            saveGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
                                                ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave);
        else
            saveGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
                                                ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead);
    }

    // 로그인값 바탕으로 데이터를 Cloud에 저장하는 함수
    void OnSavedGameOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // The played time grows by the time since the last save, so the longest-playtime rule
            // keeps the newest progress.
            SaveGame(game, ConvertStringToByteArray(saveData), game.TotalTimePlayed + TimeSpan.FromSeconds(Time.time - lastSaveTime));
            // Moves the baseline so the next save adds only the seconds since this one. For
            // example, stored 600 s, lastSaveTime 100 and Time.time 160 give 660 s and a baseline
            // of 160.
            lastSaveTime = Time.time;
        }
    }

    /// <summary>
    /// Commits the bytes with the new playtime and a description stamped with the local time. It
    /// needs the metadata of a slot that was just opened.
    /// </summary>
    void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
    {
        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        builder = builder
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);
        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        saveGame.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }

    void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
    }

    // Cloud 에서 데이터를 가져오는 함수
    public bool LoadFromCloud()
    {
        // The return value says whether the read was started, not whether it succeeded. When
        // signed out it returns false without calling loadSuccess.
        if (!CheckLogin()) // return if not authenticated
        {
            return false;
        }
        OpenSavedGame("GameDB", false);
        return true;
    }

    void OnSavedGameOpenedToRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // On a failed open it reports false and clears the callback. On success the read
        // continues, and the callback waits for OnSavedGameDataRead.
        if (status == SavedGameRequestStatus.Success)
        {
            LoadGameData(game);
        }
        else
        {
            //네트워크 연결이 안되었거나 로그인 실패
            if(loadSuccess!=null)
            {
                loadSuccess(false);
            }
            loadSuccess = null;
        }
    }

    void LoadGameData(ISavedGameMetadata game)
    {
        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        saveGame.ReadBinaryData(game, OnSavedGameDataRead);
    }

    void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Decodes as UTF-8, matching the encoding used on save, then passes the string to
            // DataBase before reporting true.
            saveData = ConvertByteArrayToString(data);
            DataBase.GetInstance.StringToGameData(saveData);
            if(loadSuccess!=null)
            {
                loadSuccess(true);
            }
            loadSuccess = null;
        }
        else
        {
            // 클라우드에서 오는 데이터의 데이터 베이스 변환중 오류이거나 데이터베이스를 읽어오지 못한 경우
            if(loadSuccess!=null)
            {
                loadSuccess(false);
            }
            loadSuccess = null;
        }
    }

    // 스트링을 바이트 어레이로 바꾸어 주는 함수
    public byte[] ConvertStringToByteArray(string str)
    {
        // UTF-8 round-trips any string written here. Encoding.GetBytes throws
        // ArgumentNullException for null.
        return System.Text.Encoding.UTF8.GetBytes(str);
    }

    // 바이트 어레이를 스트링으로 바꾸어 주는 함수
    public string ConvertByteArrayToString(byte[] byteArray)
    {
        return System.Text.Encoding.UTF8.GetString(byteArray);
    }
    #endregion
    /// <summary>
    /// Reporting 100 progress unlocks the achievement. UNLOCK is cached under the same key only
    /// after the platform confirms, so a failed report is sent again on the next call. The method
    /// is skipped in the editor, when UNLOCK is already cached, or when signed out.
    /// </summary>
    public void PostAchievement(string key)
    {
        if (Application.platform==RuntimePlatform.WindowsEditor || Application.platform==RuntimePlatform.OSXEditor)
        {
            return;
        }
        if (PlayerPrefs.GetInt(key) == (int)AchievementState.UNLOCK)  //이미 업적이 달성되었다면 종료
        {
            return;
        }
        if (Social.localUser.authenticated == true)
        {
            Social.ReportProgress(key, 100.0f, (bool success) =>
            {
                if (success)
                {
                    PlayerPrefs.SetInt(key, (int)AchievementState.UNLOCK);
                }
            });
        }
    }
    public void ShowAchievementPanel()
    {
        // Opens the achievements UI only for a signed-in user and otherwise does nothing.
        if(Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }
}
