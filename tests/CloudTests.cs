/*
 * Exercises the cloud save end to end. Each test starts a Run, waits out startup, drives
 * DataBaseManager and UserProfile directly, then reads state back from the local profile or the
 * cloud table. Finish writes a level result into the local profile and returns the object that the
 * upload takes. ReadFromCloud loads that object again by user id and level number. The sync test
 * points two Runs, one after the other, at a shared cloud folder so they act as two devices. The
 * error test renames the level table so that the sync takes its failure path.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class CloudTests
    {
        static LevelData Finish(int levelNo, int score, int stars)
        {
            LevelData level = UserProfile.instance.GetLevelData(levelNo, "");
            level.LevelScore = score;
            level.LevelStar = stars;
            // The profile's own LevelData object is changed and saved, and the same object is
            // returned, so the cloud upload sends exactly what was stored locally.
            UserProfile.instance.UpdateLevelData(level, true, "");
            return level;
        }

        static LevelData ReadFromCloud(Run run, int levelNo)
        {
            LevelData stored = null;
            // The load finishes through its callback, so two frames are run before returning. If
            // the callback has not fired by then, null comes back and the caller's NotNull assert
            // fails.
            DataBaseManager.Instance.Context.LoadAsync<LevelData>(UserProfile.uniqueId, levelNo, r => stored = r.Result);
            run.Do("frames 2");
            return stored;
        }

        [Fact]
        public void FinishedLevelIsSavedToTheCloudAndReadBack()
        {
            using var run = new Run();
            run.Do("wait 2.5");
            // Startup must have finished with the live user type before any cloud call is made.
            Assert.Equal(IpAddressManager.GameUser.Live, IpAddressManager.Instance.gameUserType);

            DataBaseManager.Instance.UpdateUserLevelData(Finish(1, 777, 3));
            run.Do("wait 1");

            LevelData stored = ReadFromCloud(run, 1);
            Assert.NotNull(stored);
            Assert.Equal(777, stored.LevelScore);
            Assert.Equal(3, stored.LevelStar);
        }

        [Fact]
        public void LoginSyncKeepsTheBetterScoreAndTakesLevelsOnlyTheServerHas()
        {
            string cloud = Path.Combine(Path.GetTempPath(), "match3-cloud-" + Guid.NewGuid().ToString("N"));
            // Both Runs below read this variable, so the second device sees what the first one
            // uploaded. A fresh GUID folder keeps this data apart from other tests.
            Environment.SetEnvironmentVariable("CLOUD_DATA_FOLDER", cloud);
            try
            {
                using (var firstDevice = new Run())
                {
                    firstDevice.Do("wait 2.5");
                    FacebookHelper.instance.MeId = "fb-42";
                    UserProfile.SetLastUnlokedLevel(3);
                    DataBaseManager.Instance.UpdateUserLevelData(Finish(1, 500, 2));
                    DataBaseManager.Instance.UpdateUserLevelData(Finish(2, 300, 1));
                    firstDevice.Do("wait 1");
                    DataBaseManager.Instance.UpdateUserProfileData();
                    firstDevice.Do("wait 1");
                }
                using var secondDevice = new Run();
                secondDevice.Do("wait 2.5");
                // Locally, level 1 now scores 900, which beats the cloud's 500. Level 2 exists
                // only in the cloud, with 300.
                Finish(1, 900, 3);
                Assert.Null(UserProfile.instance.GetLevelData(2, ""));

                FacebookHelper.instance.MeId = "fb-42";
                DataBaseManager.Instance.CheckIfUserProfileExist("fb-42", "1111111");
                secondDevice.Do("wait 3");

                // After the sync, the better local score survives (900), the server-only level
                // arrives (300), the unlocked level rises to the first device's 3, and the better
                // score is written back to the cloud.
                Assert.True(DataBaseManager.Instance.isSyncBefore);
                Assert.Equal(3, UserProfile.LastUnlokedLevel);
                Assert.Equal(900, UserProfile.instance.GetLevelData(1, "").LevelScore);
                Assert.Equal(300, UserProfile.instance.GetLevelData(2, "").LevelScore);
                Assert.Equal(900, ReadFromCloud(secondDevice, 1).LevelScore);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CLOUD_DATA_FOLDER", null);
                // An IOException during deletion is swallowed so that cleanup cannot replace the
                // test's own result.
                try { Directory.Delete(cloud, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void MissingLevelTableEndsTheSyncThroughItsErrorPath()
        {
            using var run = new Run();
            run.Do("wait 2.5");
            var database = DataBaseManager.Instance;
            // UserLevelTableName is a non-public instance field, so it is set by reflection. A
            // table name that does not exist makes the level query fail.
            typeof(DataBaseManager).GetField("UserLevelTableName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(database, "cc_no_such_table");
            database.isSyncBefore = false;
            // This turns the sync overlay on, so the test can see the error path hide it again.
            database.EnableCommonSync(false);
            Assert.True(database.CommonSync.activeSelf);

            database.GetUserLevelsData("someone");
            run.Do("wait 1");

            // The error path must hide the overlay, release the input loading flag and leave the
            // sync marked as not yet done.
            Assert.False(database.CommonSync.activeSelf);
            Assert.False(LannoLin.Controllers.InputController.isLoading);
            Assert.False(database.isSyncBefore);
        }
    }
}
