using System.IO;
using Microsoft.Win32;
using Xunit;

namespace UpdateRetriever.Tests
{
    public class DetectSchedulerSettingTests
    {
        private static int Detect()
        {
            return TestInstallation.RunMain("DetectSchedulerSetting", "DetectSchedulerSetting.DetectSchedulerUR");
        }

        private static void StoreSchedule(string runOn, string runAt, string frequency)
        {
            TestInstallation.SetValue(TestInstallation.SchedulerKey, "RunOn", runOn);
            TestInstallation.SetValue(TestInstallation.SchedulerKey, "RunAt", runAt);
            TestInstallation.SetValue(TestInstallation.SchedulerKey, "Frequency", frequency);
        }

        [Fact]
        public void FirstInstallRandomisesTheSchedulerAndWritesDefaultAndStartReg()
        {
            using (TestInstallation install = new TestInstallation())
            {
                Assert.Equal(99, Detect());

                RegistryKey task = Registry.LocalMachine.OpenSubKey(TestInstallation.TaskKey);
                int day = (int)task.GetValue("DayOfMonth");
                int hour = (int)task.GetValue("Hour");
                TestInstallation.AssertDayFromToday(day);
                Assert.InRange(hour, 1, 22);
                string reg = install.Read(@"default/default.reg");
                Assert.Contains("\"RunOn\"=\"" + day + "\"", reg);
                Assert.Contains("\"RunAt\"=\"" + hour + "\"", reg);
                Assert.Equal(reg, install.Read("start.reg"));
                Assert.Contains("DayOfMonth=" + day + " Hour=" + hour, install.Read("schedule.txt"));
            }
        }

        [Fact]
        public void StoredDefaultsLeaveEverythingAsItIs()
        {
            using (TestInstallation install = new TestInstallation())
            {
                StoreSchedule("1", "11", "Monthly");
                string before = install.Read(@"default/default.reg");

                Assert.Equal(0, Detect());

                Assert.Equal(before, install.Read(@"default/default.reg"));
                Assert.False(File.Exists(Path.Combine(install.Dir, "start.reg")));
            }
        }

        [Fact]
        public void StoredScheduleIsWrittenIntoDefaultReg()
        {
            using (TestInstallation install = new TestInstallation())
            {
                StoreSchedule("11", "5", "Monthly");

                Assert.Equal(99, Detect());

                string reg = install.Read(@"default/default.reg");
                Assert.Contains("\"RunOn\"=\"11\"", reg);
                Assert.Contains("\"RunAt\"=\"5\"", reg);
                Assert.Contains("\"Frequency\"=\"Monthly\"", reg);
            }
        }
    }
}
