using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Mivoza.Gui;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using Velnelix.Mivoza.XmlPackageProjectModule.Elements;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// The package editor (Mivoza) on a copy of a descriptor: its sections are Windows Forms
    /// controls, so a display is started for them when the test run has none.
    /// </summary>
    public class EditorTests : IDisposable
    {
        readonly TestInstallation installation = new TestInstallation();
        readonly string folder = Path.Combine(Path.GetTempPath(), "ur-test-editor-" + Guid.NewGuid().ToString("N"));
        readonly string descriptor;
        static Process display;

        public EditorTests()
        {
            ProgramStart.LoadSettings();
            Directory.CreateDirectory(folder);
            descriptor = Path.Combine(folder, "pkg01_w7_2_.xml");
            File.Copy(Data("packages", "full.xml"), descriptor);
            File.WriteAllText(Path.Combine(folder, "setup.exe"), "installer");
            StartDisplay();
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
            installation.Dispose();
        }

        [Fact]
        public void ChangesInTheSectionsAreSavedToTheDescriptor()
        {
            Update update = new Update(descriptor);
            // As GuiManager.RunMainForm does, without showing the window.
            typeof(GuiManager).GetField("mainForm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new MainForm());
            ActionManager.OpenProject(update);
            Assert.Same(XmlPackageProject.Instance, GuiManager.ProjectModule);
            XmlPackageProject project = XmlPackageProject.Instance;
            Assert.True(project.Saved);
            Assert.Equal("PKG01", project.WorkArea.Identification.PackageName);

            project.WorkArea.Identification.PackageVersion = "1.01";
            SeverityElement severity = new SeverityElement();
            severity.Type = SeverityType.Critical;
            project.WorkArea.Severity.Severity = severity;
            DetectInstallElement detectInstall = project.WorkArea.DetectInstall.DetectInstall;
            ((AndElement)detectInstall.Rule).Rules.RemoveAt(0);
            project.WorkArea.DetectInstall.DetectInstall = detectInstall;
            ActionManager.ReportChange();
            Assert.False(project.Saved);
            project.Save();

            PackageElement saved = Load(descriptor);
            Assert.Equal("1.01", saved.Version);
            Assert.Equal("1.01", update.Package.Version);
            Assert.Equal(SeverityType.Critical, saved.Severity.Type);
            RuleList rules = ((AndElement)saved.DetectInstall.Rule).Rules;
            Assert.IsType<OrElement>(rules[0]);
            Assert.Equal(7, rules.Count);
            Assert.Equal("PKG01", saved.Name);
            Assert.Equal("pkg.exe /x", saved.ExtractCommand.Command);
            Assert.True(project.Saved);
            project.Close();
        }

        [Fact]
        public void OredFileExistsRulesAreEditedAsOneGroupAndWrittenBack()
        {
            IRule rule = Load(descriptor).DetectInstall.Rule;
            IRule original = Load(descriptor).DetectInstall.Rule;

            AndElement grouped = (AndElement)RuleEditor.GroupFileExists(rule);
            FileExistsGroup group = Assert.IsType<FileExistsGroup>(grouped.Rules[1]);
            Assert.Equal(2, group.Expression.Rules.Count);
            Assert.IsType<FileExistsGroup>(RuleEditor.GroupFileExists(new _FileExistsElement()));

            Assert.Equal(original, RuleEditor.UngroupFileExists(grouped));
        }

        [Fact]
        public void RefreshSetsCrcAndSizeAndDropsMissingFiles()
        {
            new XmlPackageProject(descriptor);
            FileListEditor editor = new FileListEditor();
            editor.Type = FileListType.Installer;
            FileElement missing = new FileElement();
            missing.Name = "gone.exe";
            editor.FileList = new FileList(FileListType.Installer, new FileElement[] { Load(descriptor).Files.Installers[0], missing });

            editor.RefreshFiles();

            FileList list = editor.FileList;
            Assert.Equal(1, list.Count);
            Assert.Equal("setup.exe", list[0].Name);
            Assert.Equal(9, list[0].Size);
            Assert.Equal("F9C6A6F4E3C4D0A0A44D5DB5F3E2C2B1F0B2C3D4".Length, list[0].CRC.Length);
            Assert.Equal(XmlPackageProject.Instance.FolderManager.GetFileCrc(Path.Combine(folder, "setup.exe")), list[0].CRC);
        }

        static PackageElement Load(string file)
        {
            PackageProcessor processor = new PackageProcessor();
            processor.Logger = Velnelix.Log.LogManager.Logger;
            processor.File = file;
            processor.LoadFromFile();
            return processor.Package;
        }

        /// <summary>
        /// Windows Forms under Mono needs an X display; one Xvfb serves the whole run and ends
        /// with it (-terminate: when its last client, this process, goes).
        /// </summary>
        static void StartDisplay()
        {
            if (display != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                return;
            }
            display = Process.Start(new ProcessStartInfo("Xvfb", ":87 -nolisten tcp -terminate") { UseShellExecute = false });
            Environment.SetEnvironmentVariable("DISPLAY", ":87");
            Thread.Sleep(1000);
        }

        static string Data(string folder, string file, [CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "..", "data", folder, file);
        }
    }
}
