/*
 * Checks that starting against the example games loads a complete game into the static
 * GlobalObjects, Loader and TempObject state and writes a local copy. It also checks that later
 * starts fall back to that copy, both when the service has nothing newer and when it cannot be
 * reached. AssertExampleGameLoaded is the shared check run after every start, so each path must
 * pass the same checks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using Xunit;

namespace Tests
{
    public class LoadTests
    {
        /// <summary>
        /// The counts and names come from the example game files, so changing those files means
        /// updating these expectations.
        /// </summary>
        static void AssertExampleGameLoaded()
        {
            Assert.Equal("ExampleGame", GlobalObjects.sGameFolder);
            Assert.Equal(8, GlobalObjects.lstClasses.Count);
            GameClass clsShip = GlobalObjects.lstClasses.Single(x => x.sClassCode == "UNITS_SHIP");
            Assert.Equal("UNITS", clsShip.clsParent.sClassCode);
            Assert.Equal("SHIP", clsShip.lstAttributes.Single(x => x.clsAttrClass.sClassCode == "[SPRITE].[2D]").fValue);
            Assert.Equal("A ship costs 5 gold", clsShip.clsCosts.clsOtherCosts[0].sMsg);
            Assert.Equal("ON_VAR_CREATE", clsShip.lstActions[0].lstActions2Call[0].sVarType);
            // The first sprite's texture size comes from the image data loaded with the game.
            Assert.Equal((4, 2), (GlobalObjects.lstSprites[0].tex.width, GlobalObjects.lstSprites[0].tex.height));
            Assert.Equal("A boat", GlobalObjects.lstQuizes.Single().sA2);
            Assert.Equal(new[] { "NOTIFICATION_TR", "PlayerViewBase", "PlayerGameEnd", "GAME_OVER" }, GlobalObjects.lstBasicTemplates.Select(x => x.sTemplateID));
            Assert.Equal((8, 1, 8), (GlobalObjects.lstAudio[0].clip.samples, GlobalObjects.lstAudio[0].clip.channels, GlobalObjects.lstAudio[0].clip.frequency));
            Assert.Equal("Trident_Space_Fighter1", GlobalObjects.lstModels.Single().lstScripts.Single(x => x.bHasFile).sCubeName);
            Assert.Equal("MAIN", GlobalObjects.lstGamePlanes.Single().sRef);
            Assert.Equal(new[] { "UNITS_SHIP", "UNITS_FIGHTER" }, GlobalObjects.lst2DPlanes.Single().lstColorMap.Select(x => x.clsObject.sClassCode));
            Assert.Equal(0.5f, GlobalObjects.lst2DPlanes.Single().vPixelModifier.x);
            Assert.Single(GlobalObjects.SystemPlayers.lstPlayers);
            Assert.Equal("UNITS_FIGHTER", Loader.lstObjects.Single().lstChildUnits.Single().objClass.sClassCode);
            Assert.Equal("Guest", TempObject.GetTempObject("__USER__UserName"));
        }

        [Fact]
        public void FirstRun_LoadsTheGameFromTheService_AndSavesIt_InAnyLocale()
        {
            string sData = Scene.NewDataFolder();
            CultureInfo ciBefore = CultureInfo.CurrentCulture;
            // German culture writes decimals with a comma, so loading under it shows that number
            // parsing does not follow the current culture. The finally block restores the culture
            // even if Start throws, which keeps later tests unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Scene.Start(Scene.sExampleGames, sData);
            }
            finally
            {
                CultureInfo.CurrentCulture = ciBefore;
            }

            AssertExampleGameLoaded();
            Assert.Contains("\"iVersion\":1", File.ReadAllText(Path.Combine(sData, "gamedata.json")));
        }

        [Fact]
        public void SecondRun_LoadsTheSavedCopy_WhenTheServiceHasNothingNewer_OrCannotBeReached()
        {
            string sData = Scene.NewDataFolder();
            Scene.Start(Scene.sExampleGames, sData);
            string sLog = Scene.CaptureLog(() =>
            {
                Scene.Start(Scene.sExampleGames, sData);
                AssertExampleGameLoaded();
                // Passing false points the loader at an address where nothing answers.
                Scene.Start(Scene.sExampleGames, sData, false);
                AssertExampleGameLoaded();
            });
            // Splitting on the message and subtracting one counts its occurrences: two means both
            // starts ended on the saved copy.
            Assert.Equal(2, sLog.Split("No Update Ended").Length - 1);
            Assert.Contains("Game service not reached", sLog);
        }
    }
}
