using System;
using System.IO;
using System.Xml;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// ConfigScheduledTask reads the installation directory and the session folder once per
    /// process, so its tests share one installation.
    /// </summary>
    public class ConfigScheduledTaskTests : IClassFixture<TestInstallation>
    {
        private const string Ns = "http://schemas.microsoft.com/windows/2004/02/mit/task";
        private readonly TestInstallation install;
        private readonly string registered;

        public ConfigScheduledTaskTests(TestInstallation install)
        {
            this.install = install;
            Environment.CurrentDirectory = install.Dir;
            this.registered = Path.Combine(install.Dir, "system", "Tasks", "TELREVEX", "VELNELIXUpdateTask.xml");
        }

        private XmlDocument Update(params string[] args)
        {
            TestInstallation.RunMain("ConfigScheduledTask", "ConfigScheduledTask.ConfigScheduledTask", args);
            XmlDocument task = new XmlDocument();
            task.Load(this.registered);
            return task;
        }

        [Fact]
        public void UpdateMonthlyRegistersTheFilledTemplate()
        {
            XmlDocument task = Update("UPDATE", "2026-12-20T10:00:00", "15", "MONTHLY");

            Assert.Equal("2026-12-20T10:00:00", task.GetElementsByTagName("Date", Ns)[0].InnerText);
            Assert.Equal("2026-12-20T10:00:00", task.GetElementsByTagName("StartBoundary", Ns)[0].InnerText);
            Assert.Equal("15", task.GetElementsByTagName("Day", Ns)[0].InnerText);
            Assert.Equal("\"" + this.install.Dir + "UpdateRetriever.exe\"", task.GetElementsByTagName("Command", Ns)[0].InnerText);
            // The task runs the unattended run, as the scheduler's task key does.
            Assert.Equal("/SCHEDULER", task.GetElementsByTagName("Arguments", Ns)[0].InnerText);
        }

        [Fact]
        public void UpdateWeeklyKeepsOnlyTheGivenWeekday()
        {
            XmlDocument task = Update("UPDATE", "2026-12-18T09:00:00", "Friday", "WEEKLY");

            XmlNode days = task.GetElementsByTagName("DaysOfWeek", Ns)[0];
            Assert.Single(days.ChildNodes);
            Assert.Equal("Friday", days.FirstChild.LocalName);
            Assert.Empty(task.GetElementsByTagName("ScheduleByMonth", Ns));
            Assert.Equal("2026-12-18T09:00:00", task.GetElementsByTagName("StartBoundary", Ns)[0].InnerText);
        }

        [Fact]
        public void DeleteRemovesTheRegisteredTask()
        {
            Update("UPDATE", "2026-12-20T10:00:00", "15", "MONTHLY");

            TestInstallation.RunMain("ConfigScheduledTask", "ConfigScheduledTask.ConfigScheduledTask", "DELETE");

            Assert.False(File.Exists(this.registered));
        }
    }
}
