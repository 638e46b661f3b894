// The start, the map data, the cloud-save string and the back key's layers.
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    /// <summary>
    /// Checks the host's start and DataBase's shared services. A fresh start lands on character
    /// select with map data loaded, and map names follow the chosen language. The cloud-save string
    /// restores the prefs it was made from, and the back key's delegates close one layer per press.
    /// Each test starts its own host on a new data folder.
    /// </summary>
    public class StartTests {
        [Fact]
        public void HostStartsIntoCharacterSelectWithDataBaseLoaded() {
            using (TestHost h = new TestHost()) {
                string shown = h.Run("wait 3", "show");
                Assert.Contains("scene: CharacterSelectScene", shown);
                Assert.Equal(DataBase.SCENE.CharacterSelect, TestHost.Db.curScene);
                Assert.Equal(58, TestHost.Db.mapData.Count);
                Assert.NotNull(TestHost.Db.normalMapAtlas);
                // On a new data folder, FirstStart reads 0.
                Assert.Contains("FirstStart = 0", h.Run("prefs"));
                Assert.Empty(Engine.errors);
            }
        }

        [Fact]
        public void MapDataHasNamesInTheCurrentLanguageAndCompleteDivisions() {
            // Started in French, the names and content are indexed by CurrentLanguage.
            using (TestHost h = new TestHost("French")) {
                DataBase db = TestHost.Db;
                Assert.Equal((int)DataBase.LANGUAGE.French, db.CurrentLanguage);
                Assert.Equal("Gland", db.mapData["1001"].name[db.CurrentLanguage]);
                Assert.False(db.mapData["1001"].bigMap);
                Assert.Equal(new[] { 1, 3 }, db.mapData["1402"].completeDivision);
                Assert.Equal("Étang", db.mapData["1402"].name[db.CurrentLanguage]);
                Assert.NotEmpty(db.mapData["1402"].content[db.CurrentLanguage]);
            }
        }

        [Fact]
        public void SaveStringCarriesClearedKeysLevelsAndFirstStart() {
            using (TestHost h = new TestHost()) {
                DataBase db = TestHost.Db;
                PlayerPrefs.SetInt("1001", 1);
                PlayerPrefs.SetInt("1402_2", 1);
                PlayerPrefs.SetInt("DeerLevel_3", 1);
                PlayerPrefs.SetInt("FirstStart", 2);
                // Writes the save string, wipes all prefs and restores from the string; a key that
                // was not set before, such as 1002, must stay absent.
                string save = db.GameDataToString();

                PlayerPrefs.DeleteAll();
                db.StringToGameData(save);
                Assert.True(PlayerPrefs.HasKey("1001"));
                Assert.True(PlayerPrefs.HasKey("1402_2"));
                Assert.True(PlayerPrefs.HasKey("DeerLevel_3"));
                Assert.Equal(2, PlayerPrefs.GetInt("FirstStart"));
                Assert.False(PlayerPrefs.HasKey("1002"));

                // A pair whose value is not a number throws FormatException, and the valid pair
                // before it in the same string is not written either.
                Assert.Throws<FormatException>(() => db.StringToGameData("1002,1|1003,x|"));
                Assert.False(PlayerPrefs.HasKey("1002"));
            }
        }

        [Fact]
        public void BackKeyClosesOnlyTheTopmostLayerThenTheNext() {
            using (TestHost h = new TestHost()) {
                DataBase db = TestHost.Db;
                string closed = "";
                db.backButtonClickDelegate = () => closed += "screen ";
                db.popUpDelegate = () => closed += "popup ";
                db.doublePopUpDelegate = () => closed += "double ";
                // Each press calls only the topmost delegate that is set, in the order double
                // popup, then popup, then screen, so three presses close the three layers in that
                // order.
                db.BackButtonClickEvent();
                Assert.Equal("double ", closed);
                db.BackButtonClickEvent();
                Assert.Equal("double popup ", closed);
                db.BackButtonClickEvent();
                Assert.Equal("double popup screen ", closed);

                // A handler that registers itself again while it runs handles the next press too.
                DataBase.BackButtonClickDelegate again = null;
                // The handler puts itself back as the popup delegate while it runs, so the next
                // press finds it set and calls it again.
                again = () => { closed += "again "; db.popUpDelegate = again; };
                db.popUpDelegate = again;
                db.BackButtonClickEvent();
                db.BackButtonClickEvent();
                Assert.Equal("double popup screen again again ", closed);
            }
        }
    }
}
