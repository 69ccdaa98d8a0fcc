/*
 * Checks small helpers by building each input directly and comparing the result: array traversal
 * order, identity-only comparison, move-command setup, text-to-vector parsing, in-place shuffling,
 * saving and loading under the persistent data path, and audio sample parsing and clip building.
 * None of these tests starts the scene.
 */
using System;
using System.ArrayExtensions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Script.Audio;
using Assets.Script.Libraries;
using Assets.Script.Variables;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Every instance claims equality with any object and shares one hash, so only a comparer
        /// that ignores Equals and GetHashCode can tell two of them apart.
        /// </summary>
        class AlwaysEqual
        {
            public override bool Equals(object obj) { return true; }
            public override int GetHashCode() { return 1; }
        }

        [Fact]
        public void ArrayForEach_VisitsEveryIndexWithTheFirstDimensionFastest()
        {
            var lstSeen = new List<string>();
            new int[2, 3].ForEach((a, pos) => lstSeen.Add(pos[0] + "," + pos[1]));
            // There are six visits for the 2 by 3 cells: index 0 runs through 0 and 1 before index
            // 1 moves on, giving 0,0 then 1,0 then 0,1.
            Assert.Equal(new[] { "0,0", "1,0", "0,1", "1,1", "0,2", "1,2" }, lstSeen);
            // An empty array has no positions, so the callback never runs and the count stays at
            // 6.
            new int[0].ForEach((a, pos) => lstSeen.Add("none"));
            Assert.Equal(6, lstSeen.Count);
        }

        [Fact]
        public void ReferenceEqualityComparer_KeepsEqualObjectsApart()
        {
            var cmp = new System.ReferenceEqualityComparer();
            var a = new AlwaysEqual();
            Assert.False(cmp.Equals(a, new AlwaysEqual()));
            Assert.True(cmp.Equals(a, a));
            // A null key hashes to 0 instead of throwing.
            Assert.Equal(0, cmp.GetHashCode(null));
        }

        [Fact]
        public void ObjectMoveCommand_Init_GivesDirectionAndSpeedFromTheDuration()
        {
            var cmd = new ObjectMoveCommand() { vStartPosition = new Vector3(1, 0, 0), vEndPosition = new Vector3(3, 0, 0), iDuration = 2500 };
            cmd.Init();
            // The direction is end minus start and is not normalised: 3 − 1 = 2 on x.
            Assert.Equal(2f, cmd.vDirection.x);
            Assert.Equal(0.625f, cmd.fSpeed);
        }

        [Fact]
        public void StringToVec_ReadsThreeParts_AndGivesOneForAnyOtherCount()
        {
            Vector3 v = HelperFunctions.stringToVec("1.5,-2,3");
            Assert.Equal((1.5f, -2f, 3f), (v.x, v.y, v.z));
            // A count of parts other than three gives a vector whose x is 1, while a non-number
            // among three parts throws.
            Assert.Equal(1f, HelperFunctions.stringToVec("4,5").x);
            Assert.Throws<FormatException>(() => HelperFunctions.stringToVec("1,a,2"));
        }

        [Fact]
        public void Shuffle_ReordersTheSameListInPlace()
        {
            var lst = new List<int>() { 1, 2, 3, 4, 5 };
            var lstBack = lst.Shuffle();
            Assert.Same(lst, lstBack);
            // Sorting the result back gives the original values, so nothing was added or lost.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, lstBack.OrderBy(x => x));
        }

        [Fact]
        public void DataSaver_RoundTripsPublicFields_AndGivesDefaultWithoutAFile()
        {
            // A new folder for each run means no file from an earlier run can satisfy the load.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GamePlayerTests", Guid.NewGuid().ToString());
            DataSaver.saveData(new GameSave() { iGameID = 7, sDox = "abc", iVersion = 3, bUpdate = true }, "gamedata");
            GameSave gs = DataSaver.loadData<GameSave>("gamedata");
            Assert.Equal((7, "abc", 3, true), (gs.iGameID, gs.sDox, gs.iVersion, gs.bUpdate));
            Assert.Null(DataSaver.loadData<GameSave>("other"));
        }

        [Fact]
        public void AudioLoader_ParsesSamplesInvariantly_AndGivesZeroForBadText()
        {
            Assert.Equal(0.25f, Assets.Script.Audio.Loader.ParseWithError("0.25"));
            Assert.Equal(-1f, Assets.Script.Audio.Loader.ParseWithError("-1"));
            // Text that doesn't parse gives 0 rather than an exception.
            Assert.Equal(0f, Assets.Script.Audio.Loader.ParseWithError("x1"));
        }

        [Fact]
        public void AudioLoader_MakesAClipHoldingTheSamples()
        {
            AudioClip clip = Assets.Script.Audio.Loader.LoadMp3File(new float[] { 0.1f, 0.2f, 0.3f, 0.4f }, 1, 2, 8000, "BEEP");
            var fzBack = new float[4];
            clip.GetData(fzBack, 0);
            // samples counts frames per channel: 4 values over 2 channels gives 2.
            Assert.Equal(("BEEP", 2, 2, 8000), (clip.name, clip.samples, clip.channels, clip.frequency));
            Assert.Equal(new float[] { 0.1f, 0.2f, 0.3f, 0.4f }, fzBack);
        }
    }
}
