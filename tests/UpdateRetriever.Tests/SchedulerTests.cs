using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Telrevex.Commonscheduler;
using Velnelix.Commonscheduler;
using Velnelix.Gui.Screens;
using Velnelix.SettingsManager;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// The settings the user changes, the schedule handed to the vendor scheduler's task key,
    /// and the SMTP server that receives the scheduler run's mail.
    /// </summary>
    public class SchedulerTests : IDisposable
    {
        private readonly TestInstallation install = new TestInstallation();
        private readonly SettingsManager settings = ProgramStart.LoadSettings();

        private void SaveSchedule(string frequency, string runOn, string runAt)
        {
            this.settings.SchedulerAbility = "YES";
            this.settings.SchedulerFrecuency = frequency;
            this.settings.SchedulerRunOn = runOn;
            this.settings.SchedulerRunAt = runAt;
            // The manager keeps the settings object it first saw: one for each load here.
            typeof(SchedulerManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            SchedulerManager.Instance.Save();
        }

        private static object Task(string name)
        {
            using (RegistryKey task = Registry.LocalMachine.OpenSubKey(TestInstallation.TaskKey))
            {
                return task.GetValue(name);
            }
        }

        [Fact]
        public void WeeklyScheduleReachesTheTaskKey()
        {
            SaveSchedule("Weekly", "Friday", "3");

            Assert.Equal(4, Task("Mode"));
            Assert.Equal(5, Task("DayOfWeek"));
            Assert.Equal(0, Task("DayOfMonth"));
            Assert.Equal(3, Task("Hour"));
            Assert.Equal(SettingsManager.InstallDirectory + "UpdateRetriever.exe", Task("Task"));
            Assert.Equal("/SCHEDULER", Task("TaskParameters"));
            // The scheduler was reloaded: reloadsched recorded the new schedule.
            Assert.Contains("Mode=4 DayOfMonth=0 Hour=3", this.install.Read("schedule.txt"));
        }

        [Fact]
        public void MonthlyScheduleReachesTheTaskKey()
        {
            SaveSchedule("Monthly", "15", "22");

            Assert.Equal(8, Task("Mode"));
            Assert.Equal(15, Task("DayOfMonth"));
            Assert.Equal(0, Task("DayOfWeek"));
            Assert.Equal(22, Task("Hour"));
            Assert.Contains("Mode=8 DayOfMonth=15 Hour=22", this.install.Read("schedule.txt"));
        }

        [Theory]
        [InlineData("Monthly", "29", "11")]
        [InlineData("Monthly", "1", "24")]
        [InlineData("Weekly", "Someday", "11")]
        public void InvalidScheduleIsRefusedAndNotWritten(string frequency, string runOn, string runAt)
        {
            Assert.Throws<SchedulerException>(() => SaveSchedule(frequency, runOn, runAt));

            Assert.Null(Task("Mode"));
        }

        [Fact]
        public void TheScreenKeepsOnlyADayOfTheChosenFrequency()
        {
            EditorTests.StartDisplay();
            this.settings.SchedulerFrecuency = "Weekly";
            this.settings.SchedulerRunOn = "Wednesday";
            ScheduleUpdates screen = new ScheduleUpdates();
            ComboBox frequency = (ComboBox)screen.Controls["tcbFrequency"];
            ComboBox day = (ComboBox)screen.Controls["tcbDay"];
            Assert.Equal("Wednesday", day.Text);

            frequency.SelectedIndex = 1;
            Assert.Equal("", day.Text);
            day.Text = "Wednesday";
            Assert.Equal("", day.Text);
        }

        [Fact]
        public void ChangedSettingsAreThereAfterAReload()
        {
            this.settings.LocalRepositoryLocation = Path.Combine(this.install.Dir, "other repository");
            this.settings.AskBeforeRemove = "NO";
            this.settings.AdminEmailPassword = "secret";
            this.settings.Close();
            typeof(SettingsManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            SettingsManager reloaded;
            try
            {
                reloaded = SettingsManager.Instance;
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(Path.Combine(this.install.Dir, "other repository"), reloaded.LocalRepositoryLocation);
            Assert.Equal("NO", reloaded.AskBeforeRemove);
            Assert.Equal("secret", reloaded.AdminEmailPassword);
            Assert.Equal("false", reloaded.RecoveryFlag);
            Assert.Contains("AskBeforeRemove: NO", printed.ToString());
            Assert.DoesNotContain(Convert.ToBase64String(System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes("secret")), printed.ToString());
        }

        /// <summary>A minimal SMTP server: accepts every command and gives back the DATA.</summary>
        internal static string ReceiveOneMail(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream()))
            using (StreamWriter writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost");
                string data = "";
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    if (line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine("354 end with .");
                        for (line = reader.ReadLine(); line != null && line != "."; line = reader.ReadLine())
                        {
                            data += line + "\n";
                        }
                        writer.WriteLine("250 accepted");
                    }
                    else if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 ok");
                    }
                }
                return data;
            }
        }

        public void Dispose()
        {
            this.install.Dispose();
        }
    }
}
