using System;
using System.IO;
using Microsoft.Win32;
using RandomizeSetting;
using Xunit;

namespace UpdateRetriever.Tests
{
    public class RandomizeSettingTests
    {
        [Fact]
        public void MainWritesTheRandomScheduleEverywhereAndReloadsTheScheduler()
        {
            using (TestInstallation install = new TestInstallation())
            {
                TestInstallation.SetValue(TestInstallation.SchedulerKey, null, null);

                TestInstallation.RunMain("RandomizeSetting", "RandomizeSetting.ApplyPatchUR");

                RegistryKey scheduler = Registry.LocalMachine.OpenSubKey(TestInstallation.SchedulerKey);
                RegistryKey task = Registry.LocalMachine.OpenSubKey(TestInstallation.TaskKey);
                int day = (int)task.GetValue("DayOfMonth");
                int hour = (int)task.GetValue("Hour");
                Assert.Equal(8, task.GetValue("Mode"));
                Assert.Equal(day.ToString(), scheduler.GetValue("RunOn"));
                Assert.Equal(hour.ToString(), scheduler.GetValue("RunAt"));
                TestInstallation.AssertDayFromToday(day);
                Assert.InRange(hour, 1, 22);
                string reg = install.Read(@"default/default.reg");
                Assert.Contains("\"RunOn\"=\"" + day + "\"", reg);
                Assert.Contains("\"RunAt\"=\"" + hour + "\"", reg);
                Assert.Contains("Mode=8 DayOfMonth=" + day + " Hour=" + hour, install.Read("schedule.txt"));
                Assert.Contains("The default.reg has been updated", install.Read("SetSchedulerUR.txt"));
            }
        }

        [Fact]
        public void DefaultRegTakesADayOfElevenWithoutLosingTheHour()
        {
            using (TestInstallation install = new TestInstallation())
            {
                ApplyPatchUR patch = new ApplyPatchUR();
                TestInstallation.Set(patch, "day", 11);
                TestInstallation.Set(patch, "hour", 5);

                TestInstallation.Call(patch, "UpdateDefaultReg");
                TestInstallation.Call(patch, "CleanUp");

                string reg = install.Read(@"default/default.reg");
                Assert.Contains("\"RunOn\"=\"11\"", reg);
                Assert.Contains("\"RunAt\"=\"5\"", reg);
            }
        }

        [Fact]
        public void RandomDayFollowsTodayAndHourStaysInRange()
        {
            using (TestInstallation install = new TestInstallation())
            {
                ApplyPatchUR patch = new ApplyPatchUR();
                for (int i = 0; i < 200; i++)
                {
                    TestInstallation.AssertDayFromToday((int)TestInstallation.Call(patch, "RandomGenerator", "day"));
                    Assert.InRange((int)TestInstallation.Call(patch, "RandomGenerator", "hour"), 1, 22);
                }
                Assert.Equal(0, TestInstallation.Call(patch, "RandomGenerator", "minute"));
                TestInstallation.Call(patch, "CleanUp");
            }
        }
    }
}
