// Character select's jobs: launch and cloud load, picks, tip panel, language, more
// games, achievements and sign-in, back key, data reset and the banner.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
    public class CharacterSelectTests {
        // A data folder as an earlier launch left it: ints in PlayerPrefs, and a cloud save.
        internal static System.Action<string> Before(string cloud, params string[] intPrefs) {
            // The returned action receives a data folder path and fills it with the prefs file
            // and, if given, the cloud save.
            return dir => {
                // Each "Key=Value" becomes a line of "int", tab, key, tab, value, so
                // "FirstStart=2" gives "int\tFirstStart\t2"; with no prefs the file is empty.
                File.WriteAllText(Path.Combine(dir, PlayerPrefs.FileName), string.Concat(intPrefs.Select(p => "int\t" + p.Replace("=", "\t") + "\n")));
                // A null cloud creates no cloud folder at all, so there is no cloud save to load.
                if (cloud == null) return;
                Directory.CreateDirectory(Path.Combine(dir, "cloud"));
                // The cloud save is key,value pairs, each ended by "|", as in
                // "1001,1|DeerLevel_1,1|"; the first test sees both keys arrive in PlayerPrefs.
                File.WriteAllText(Path.Combine(dir, "cloud", "GameDB"), cloud);
            };
        }
        /// <summary>
        /// Looked up on each call, so it finds the manager of the currently loaded select scene.
        /// </summary>
        static SelectSceneManager M { get { return Object.FindObjectOfType<SelectSceneManager>(); } }
        /// <summary>
        /// Reads the named field of o as T through Build.Get.
        /// </summary>
        static T F<T>(object o, string field) { return (T)Build.Get(o, field); }
        static RectTransform R(string field) { return F<RectTransform>(M, field); }

        [Fact]
        public void FirstLaunchLoadsTheCloudSaveBehindTheOverlayThenTheButtonsPulse() {
            // No FirstStart pref, and a cloud save holding 1001 and DeerLevel_1.
            using (TestHost h = new TestHost(null, Before("1001,1|DeerLevel_1,1|"))) {
                GameObject loading = F<GameObject>(M, "loadingImgSet");
                // At 0.1 s the loading overlay is up and FirstStart is not yet written; by 2.6 s
                // the overlay is gone, FirstStart is 0 and both cloud keys are in PlayerPrefs.
                h.Run("wait 0.1");
                Assert.True(loading.activeSelf);
                Assert.False(PlayerPrefs.HasKey("FirstStart"));
                h.Run("wait 2.5");
                Assert.False(loading.activeSelf);
                Assert.True(F<float>(M, "currentWaitTime") > 0);   // retried until signed in
                Assert.Equal(0, PlayerPrefs.GetInt("FirstStart"));
                Assert.True(PlayerPrefs.HasKey("1001") && PlayerPrefs.HasKey("DeerLevel_1"));
                // After the load the deer button sits at x 0 and the line is at full x scale.
                Assert.Equal(0, R("selectDeerBtnRect").anchoredPosition.x);
                Assert.Equal(1, R("lineRect").localScale.x);
                Assert.Equal(0, R("tipBtnRect").localScale.x);   // the first run shows only the characters
                // After 4 s more, 100 samples 0.02 s apart keep each button's largest x scale;
                // both must pass 1.04 at some point, which is the pulse.
                h.Run("wait 4");
                float deer = 0, wolf = 0;
                for (int i = 0; i < 100; i++) {
                    h.Run("wait 0.02");
                    deer = Mathf.Max(deer, R("selectDeerBtnRect").localScale.x);
                    wolf = Mathf.Max(wolf, R("selectWolfBtnRect").localScale.x);
                }
                Assert.True(deer > 1.04f && wolf > 1.04f);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void LaterLaunchSkipsTheLoadAndShakesThePanelsOnce() {
            // FirstStart 2 and no cloud save.
            using (TestHost h = new TestHost(null, Before(null, "FirstStart=2"))) {
                GameObject loading = F<GameObject>(M, "loadingImgSet");
                RectTransform deer = R("deerStageViewPanelRect");
                bool shook = false;
                // For 1.8 s in 0.02 s steps the overlay must never appear, and any frame with the
                // deer panel off y 0 counts as the shake; the panel must end back at zero.
                for (int i = 0; i < 90; i++) {
                    h.Run("wait 0.02");
                    Assert.False(loading.activeSelf);
                    if (deer.anchoredPosition.y != 0) shook = true;
                }
                Assert.True(shook);
                Assert.Equal(Vector2.zero, deer.anchoredPosition);
                h.Run("wait 1");
                // After another second the tip and deer buttons are at full scale.
                Assert.Equal(1, R("tipBtnRect").localScale.x);
                Assert.Equal(1, R("selectDeerBtnRect").localScale.x);

                // Coming back from another screen: no shake.
                SceneManager.LoadScene("CharacterSelectScene");
                // Reloading the scene in the same host run stands for coming back from another
                // screen; sampled the same way, the panel must never move.
                shook = false;
                for (int i = 0; i < 90; i++) {
                    h.Run("wait 0.02");
                    if (R("deerStageViewPanelRect").anchoredPosition.y != 0) shook = true;
                }
                Assert.False(shook);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void FirstPickClosesTheDoorAndLoadsTheIntroLaterPicksLoadMain() {
            using (TestHost h = new TestHost()) {
                // The default host writes no prefs, so this is a first launch; the 3 s wait comes
                // before the deer click.
                h.Run("wait 3", "click DeerButton");
                Text percent = F<Text>(M, "percent");
                List<string> shown = new List<string>();
                // Up to 300 steps of 0.02 s, or 6 s, until the intro scene loads.
                for (int i = 0; i < 300 && !h.Output.Contains("scene IntroScene"); i++) {
                    h.Run("wait 0.02");
                    // About 0.6 s after the click, the deer door panel has closed to x 0.
                    if (i == 30) Assert.Equal(0, R("deerStageSelectPanelRect").anchoredPosition.x);
                    // Each change of the percent text is recorded once; a null percent field
                    // records nothing.
                    if (percent != null && shown.LastOrDefault() != percent.text) shown.Add(percent.text);
                }
                // Empty texts are skipped and the rest are parsed as numbers.
                float[] rise = shown.Where(t => t != "").Select(float.Parse).ToArray();
                // At least three readings, the first below 50 and the last exactly 100, and each
                // reading higher than the one before.
                Assert.True(rise.Length >= 3 && rise[0] < 50 && rise.Last() == 100);
                Assert.True(rise.Zip(rise.Skip(1), (x, y) => x < y).All(up => up));
                Assert.Contains("scene IntroScene", h.Output);
                // The first pick sets FirstStart to 1 and puts the picked character in playChar.
                Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
                Assert.Equal(DataBase.CHARACTER.Deer, TestHost.Db.playChar);

                SceneManager.LoadScene("CharacterSelectScene");
                // A later pick, with FirstStart already 1, closes the wolf door within 0.6 s and
                // then loads the main scene instead of the intro, leaving FirstStart at 1.
                h.Run("wait 3", "click WolfButton", "wait 0.6");
                Assert.Equal(0, R("wolfStageSelectPanelRect").anchoredPosition.x);
                Assert.Contains("scene MainScene", h.Run("wait 3.5"));
                Assert.Equal(DataBase.CHARACTER.Wolf, TestHost.Db.playChar);
                Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void HowToLoadsTutorialAndTheFinaleButtonOnlyComesOnceTheFinaleIsOpen() {
            using (TestHost h = new TestHost(null, Before(null, "FirstStart=2"))) {
                // Without FinaleOpen the finale button stays at scale 0, the host reports the
                // click as hitting a hidden button, and the scene stays.
                h.Run("wait 3");
                Assert.Equal(0, R("afterStoryBtnRect").localScale.x);
                Assert.Contains("error: FinaleButton is hidden at scale 0", h.Run("click FinaleButton", "wait 2"));
                Assert.Equal("CharacterSelectScene", SceneManager.GetActiveScene().name);
                // How-to loads the Tutorial scene.
                Assert.Contains("scene Tutorial", h.Run("click HowToButton", "wait 2"));
            }
            // Every wolf big-map key as "key=1", so the wolf has won all its maps.
            string[] wolfMaps = MapLists.wolfBig.SelectMany(k => k).Select(k => k + "=1").ToArray();
            // With those wins and FinaleOpen, the finale button is at full scale and loads the
            // finale scene with playChar Together.
            using (TestHost h = new TestHost(null, Before(null, wolfMaps.Concat(new[] { "FirstStart=2", "FinaleOpen=1" }).ToArray()))) {
                h.Run("wait 3");
                Assert.Equal(1, R("afterStoryBtnRect").localScale.x);
                Assert.Contains("scene FinaleScene", h.Run("click FinaleButton", "wait 2"));
                Assert.Equal(DataBase.CHARACTER.Together, TestHost.Db.playChar);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void TipPanelPlaysBothDemosAndClosesByButtonAndBackKey() {
            using (TestHost h = new TestHost(null, Before(null, "FirstStart=2"))) {
                // Within 0.6 s the tip panel has scaled to 1, showing both demo buttons.
                h.Run("wait 3", "click TipButton", "wait 0.6");
                TipPanel tip = Object.FindObjectOfType<TipPanel>();
                Assert.Equal(1, tip.transform.localScale.x);
                Assert.True(tip.cancelBtn.activeSelf && tip.autofillBtn.activeSelf);

                // Starting the auto-fill demo hides its own button and keeps the cancel one.
                h.Run("click AutoFillTipButton");
                Assert.False(tip.autofillBtn.activeSelf);
                Assert.True(tip.cancelBtn.activeSelf);
                // By 2.6 s the demo's second image set is fully shown, with the third image in the
                // auto-fill colour; by 4.9 s the first check image is shown too.
                h.Run("wait 2.6");
                Assert.Equal(1, tip.autoFillSecondImgSet.GetComponent<Image>().color.a);
                Assert.Equal(tip.autoFillColor, tip.autoFillImg3.color);
                h.Run("wait 2.3");
                Assert.Equal(1, tip.autoFillCheckImg1.color.a);

                // Switching to the cancel demo swaps the buttons back and hides the auto-fill
                // demo's second image set at once.
                h.Run("click CancelTipButton");
                Assert.True(tip.autofillBtn.activeSelf);
                Assert.False(tip.cancelBtn.activeSelf);
                Assert.Equal(0, tip.autoFillSecondImgSet.GetComponent<Image>().color.a);
                // By 3.2 s the cancel demo's second image set is up, with the two-finger sprite.
                h.Run("wait 3.2");
                Assert.Equal(1, tip.cancelSecondImgSet.GetComponent<Image>().color.a);
                Assert.Equal("twoFingerSpr", tip.cancelChangeFingerImg.sprite.name);

                // The close button and the back key both close the panel.
                h.Run("click TipCloseButton", "wait 0.6");
                Assert.False(tip.gameObject.activeSelf);
                h.Run("click TipButton", "wait 0.6", "key escape", "wait 0.6");
                Assert.False(tip.gameObject.activeSelf);
                // finishRect at y 100 is the hidden exit notice, so here the back key only closed
                // the panel.
                Assert.Equal(100, R("finishRect").anchoredPosition.y);   // no exit notice
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void FirstLaunchTakesThePhoneLanguageAndThePanelChangesIt() {
            // Japanese phone language with FirstStart 2 but no Language pref.
            using (TestHost h = new TestHost("Japanese", Before(null, "FirstStart=2"))) {
                h.Run("wait 3");
                // The phone language is stored as Language 5, and button 5 of the seven is the
                // selected one.
                Assert.Equal(5, PlayerPrefs.GetInt("Language"));
                h.Run("click LanguageButton", "wait 0.5");
                ChangeLanguagePanel panel = Object.FindObjectOfType<ChangeLanguagePanel>();
                Image[] buttons = F<Image[]>(panel, "btnImgSet");
                Assert.Equal(7, buttons.Length);
                Assert.Equal("selectSpr", buttons[5].sprite.name);
                Assert.Equal("nonSelectSpr", buttons[0].sprite.name);

                // Picking French stores Language 0, moves the selection to button 0 and switches
                // map text, so 1001's French name is "Gland".
                h.Run("click FrenchButton");
                Assert.Equal(0, PlayerPrefs.GetInt("Language"));
                Assert.Equal((int)DataBase.LANGUAGE.French, TestHost.Db.CurrentLanguage);
                Assert.Equal("Gland", TestHost.Db.mapData["1001"].name[TestHost.Db.CurrentLanguage]);
                Assert.Equal("selectSpr", buttons[0].sprite.name);
                Assert.Equal("nonSelectSpr", buttons[5].sprite.name);

                // The back key closes the language panel without the exit notice.
                h.Run("key escape", "wait 0.5");
                Assert.False(panel.gameObject.activeSelf);
                Assert.Equal(100, R("finishRect").anchoredPosition.y);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void MoreGamesPopupOpensTheStorePagesAndTheLightStopsOnceSeen() {
            using (TestHost h = new TestHost()) {
                // By 3 s the more-games light has played, leaving its scale away from one.
                h.Run("wait 3");
                MoreGameLightEft light = Object.FindObjectOfType<MoreGameLightEft>();
                Assert.NotEqual(Vector3.one, light.transform.localScale);   // the light played
                // Each game button prints the store page it opens, and seeing the popup sets
                // MoreGamePopupOn to 1.
                string shown = h.Run("click MoreGameButton", "wait 0.6", "click bigBlockButton", "click survivalButton");
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.alnodex.bigblock", shown);
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.jaldaza.picrosssurvival", shown);
                Assert.Equal(1, PlayerPrefs.GetInt("MoreGamePopupOn"));
                // In the default language the crossword button is hidden; under Korean it is shown
                // and opens its store page.
                Assert.False(F<RectTransform>(Object.FindObjectOfType<MoreGamePopup>(), "crosswordBtnRect").gameObject.activeSelf);
                h.Run("click MoreGameCloseButton", "wait 0.6");
                // Closing removes the popup from the scene.
                Assert.False(Object.FindObjectOfType<MoreGamePopup>() != null);

                // On a later visit, with the popup seen, the light stays at scale one.
                SceneManager.LoadScene("CharacterSelectScene");
                h.Run("wait 4");
                Assert.Equal(Vector3.one, Object.FindObjectOfType<MoreGameLightEft>().transform.localScale);
                Assert.Empty(Engine.errors);
            }
            using (TestHost h = new TestHost("Korean")) {
                string shown = h.Run("wait 3", "click MoreGameButton", "wait 0.6", "click crosswordButton");
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.alnodex.crosswordclassic", shown);
            }
        }

        [Theory]
        [InlineData("ClearCount=13", true)]
        [InlineData("ClearCount=12", false)]
        [InlineData("ClearCount=20|MoreGamePopupOn=1", false)]
        public void MoreGamesPopupComesByItselfOnceOnALaunchAtThirteenClears(string prefs, bool comes) {
            // The case's prefs, split at "|", plus FirstStart 2.
            using (TestHost h = new TestHost(null, Before(null, prefs.Split('|').Concat(new[] { "FirstStart=2" }).ToArray()))) {
                h.Run("wait 3.5");
                // The popup comes by itself at 13 clears but not at 12, nor at 20 when it has been
                // seen; MoreGamePopupOn is 1 after it comes or if it was already set.
                Assert.Equal(comes, Object.FindObjectOfType<MoreGamePopup>() != null);
                Assert.Equal(comes || prefs.Contains("MoreGamePopupOn"), PlayerPrefs.GetInt("MoreGamePopupOn") == 1);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void AchievementsShowWhatWasReportedAndSignInAnswersNamePictureAndSignOut() {
            using (TestHost h = new TestHost(null, Before(null, "FirstStart=2"))) {
                h.Run("wait 3");
                // The host's GPGSMng singleton; an achievement posted through it is printed by the
                // achievement button.
                GPGSMng gpgs = Singleton<GPGSMng>.GetInstance;
                gpgs.PostAchievement("CgkI_first");
                Assert.Contains("achievements: CgkI_first", h.Run("wait 0.1", "click AchievementButton"));
                // While signed in, the player is "Local Player" with a picture; after signing out
                // there is no name and the achievement button prints nothing.
                Assert.Equal("Local Player", gpgs.GetNameGPGS());
                Assert.NotNull(gpgs.GetImageGPGS());
                gpgs.LogoutGPGS();
                Assert.False(gpgs.CheckLogin());
                Assert.Null(gpgs.GetNameGPGS());
                Assert.DoesNotContain("achievements", h.Run("click AchievementButton"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BackKeyShowsTheExitNoticeThenQuitsWithinTwoAndAHalfSeconds() {
            using (TestHost h = new TestHost()) {
                // The back key slides the exit notice to y -260, and 2.5 s later it is back at
                // 100.
                h.Run("wait 3", "key escape", "wait 0.6");
                Assert.Equal(-260, R("finishRect").anchoredPosition.y);
                h.Run("wait 2.5");
                Assert.Equal(100, R("finishRect").anchoredPosition.y);
                // With the more-games popup open, the back key only closes the popup.
                h.Run("click MoreGameButton", "wait 0.6", "key escape", "wait 0.6");
                Assert.Null(Object.FindObjectOfType<MoreGamePopup>());
                Assert.Equal(100, R("finishRect").anchoredPosition.y);
                // A first press shows the notice and the app has not ended 2 s later; a second
                // press while the notice is up quits.
                h.Run("key escape", "wait 2");
                Assert.False(HostApp.Ended);
                h.Run("key escape");
                Assert.True(HostApp.Ended);
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void DataResetClearsPrefsAndSavesTheEmptyStateToTheCloud() {
            using (TestHost h = new TestHost(null, Before("1001,1|"))) {
                h.Run("wait 3");
                Assert.True(PlayerPrefs.HasKey("1001"));
                // The reset removes the saved keys, FirstStart among them, and writes an empty
                // cloud save.
                h.Run("click DataResetButton", "wait 0.1");
                Assert.False(PlayerPrefs.HasKey("1001") || PlayerPrefs.HasKey("FirstStart"));
                Assert.Equal("", File.ReadAllText(Path.Combine(h.dataDir, "cloud", "GameDB")));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void BannerShowsAfterLaunchUnlessAdsAreOff() {
            using (TestHost h = new TestHost()) {
                // The banner is shown within a second of launch.
                Assert.Contains("ad: banner shown", h.Run("wait 1"));
            }
            // With AdOff set, nothing ad-related prints at all.
            using (TestHost h = new TestHost(null, Before(null, "AdOff=1"))) {
                h.Run("wait 3");
                Assert.DoesNotContain("ad: ", h.Output);
                Assert.Empty(Engine.errors);
            }
        }
    }
}
