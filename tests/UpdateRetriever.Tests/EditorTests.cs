using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Gui.CustomControls;
using Velnelix.Localrepository;
using Velnelix.Mivoza.DetectionMethods;
using Velnelix.Mivoza.Gui;
using Velnelix.Mivoza.Util;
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
        readonly string folder;
        readonly string descriptor;
        static Process display;

        public EditorTests()
        {
            ProgramStart.LoadSettings();
            // The package folder in the repository, as the package view opens it.
            folder = Path.Combine(installation.Dir, "repository", "pkg01_w7");
            Directory.CreateDirectory(folder);
            descriptor = Path.Combine(folder, "pkg01_w7_2_.xml");
            File.Copy(TestInstallation.Data("packages", "full.xml"), descriptor);
            File.WriteAllText(Path.Combine(folder, "setup.exe"), "installer");
            StartDisplay();
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
            installation.Dispose();
        }

        [Fact]
        public void ChangesInTheSectionsAreSavedToTheDescriptorAndTheRepository()
        {
            // The repository keeps a package only with the files its descriptor lists.
            foreach (string file in new[] { "readme.txt", "license.txt", "a.bin", "b.bin", "c.bin", "d.bin" })
            {
                File.WriteAllText(Path.Combine(folder, file), file);
            }
            Update update = new Update(descriptor);
            update.Status = UpdateStatus.Test;
            update.Triplets.Add(new Triplet { MTM = "1234", OS = "WIN7" });
            XmlDocument database = new XmlDocument();
            database.LoadXml("<Database version=\"301\" />");
            update.GetElement(database);
            string databaseFile = Path.Combine(installation.Dir, "repository", "database.xml");
            database.Save(databaseFile);
            File.Copy(Path.Combine(installation.Dir, "default", "database.xsd"), Path.Combine(installation.Dir, "repository", "database.xsd"));
            typeof(LocalRepository).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            update = LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Test)[0];
            // As GuiManager.RunMainForm does, without showing the window.
            typeof(GuiManager).GetField("mainForm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new MainForm());
            ActionManager.OpenProject(update);
            Assert.Same(XmlPackageProject.Instance, GuiManager.ProjectModule);
            XmlPackageProject project = XmlPackageProject.Instance;
            Assert.True(project.Saved);
            Assert.Equal("PKG01", project.WorkArea.Identification.PackageName);

            project.WorkArea.Identification.PackageVersion = "1.01";
            TitleElement title = project.WorkArea.Identification.Title;
            title.Descs[0].Value = "Sample Driver 2";
            project.WorkArea.Identification.Title = title;
            SeverityElement severity = new SeverityElement();
            severity.Type = SeverityType.Critical;
            project.WorkArea.Severity.Severity = severity;
            DetectInstallElement detectInstall = project.WorkArea.DetectInstall.DetectInstall;
            ((AndElement)detectInstall.Rule).Rules.RemoveAt(0);
            ((AndElement)detectInstall.Rule).Rules.OfType<_HDDElement>().Single().Model = "ST500TEST";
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
            // The rule editors' values are remembered for the drop-downs; a list without a default
            // is written without one.
            Assert.Contains("ST500TEST", ApplicationSettings.HDDMs);
            Assert.Contains("ACME", ApplicationSettings.Vendors);
            XmlDocument written = new XmlDocument();
            written.Load(descriptor);
            Assert.Null(written.SelectSingleNode("/Package/Files/Installer/@default"));

            // The repository's entry takes the new values and keeps its status, systems and path.
            database.Load(databaseFile);
            XmlNode entry = Assert.Single(database.SelectNodes("/Database/Package[@id='pkg01_w7']").Cast<XmlNode>());
            Assert.Equal("1.01", entry["Version"].InnerText);
            Assert.Equal("Sample Driver 2", entry.Attributes["description"].Value);
            Assert.Equal("Critical", entry["Severity"].InnerText);
            Assert.Equal("Test", entry["Status"].InnerText);
            Assert.Equal("1234", entry.SelectSingleNode("SystemCompatibility/System/@mtm").Value);
            Assert.Equal(@"\pkg01_w7\pkg01_w7_2_.xml", entry["LocalPath"].InnerText);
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

        /// <summary>A rule with one value, another, and a copy of that other to compare with.</summary>
        static object[] Given(Func<string, IRule> rule)
        {
            return new object[] { rule("a1"), rule("b2"), rule("b2") };
        }

        public static IEnumerable<object[]> RulesGivenTwice()
        {
            yield return Given(v => new _SystemVendorElement { Name = new[] { v } });
            yield return Given(v => new _SupportedSystemsElement { System = new[] { v } });
            yield return Given(v => new _EmbeddedControllerVersionElement { Level = new[] { v } });
            yield return Given(v => new _OpticalDriveDetectionElement { DeviceName = new[] { v } });
            yield return Given(v => new _IoctlElement { Devices = new[] { new DeviceElement { Type = DeviceType.SMBIOS, Index = -1, Parameter = v } } });
            yield return Given(v => RuleEditor.GroupFileExists(new _FileExistsElement { File = v + ".exe" }));
        }

        [Theory]
        [MemberData(nameof(RulesGivenTwice))]
        public void RuleEditorsGivenAnotherRuleHoldOnlyThatRule(IRule first, IRule second, IRule expected)
        {
            IDetectionMethodEditor editor = RuleEditor.CreateEditor(first);
            editor.Rule = first;
            editor.Rule = second;

            Assert.Equal(RuleEditor.UngroupFileExists(expected).ToString(), RuleEditor.UngroupFileExists(editor.Rule).ToString());
        }

        [Fact]
        public void InfCommandsGivenAgainReplaceTheListedOnes()
        {
            Func<string, INFCmdElement> inf = file => new INFCmdElement { Id = Language.EN, INFfile = file, MFG = "ACME", DeviceDesc = new[] { "Device" } };
            InfCmdEditor editor = new InfCmdEditor();
            editor.InfCmd = new[] { inf("a.inf") };
            editor.InfCmd = new[] { inf("b.inf") };

            Assert.Equal(new[] { inf("b.inf") }, editor.InfCmd);
        }

        [Fact]
        public void ListWithSortingOffKeepsItsOrderWhenAColumnIsClicked()
        {
            VelnelixListView list = new VelnelixListView();
            list.SorterEnable = false;
            list.Columns.Add("Title");
            list.CreateControl();
            list.Items.Add("a");
            list.Items.Add("b");

            list.SortByColumn(0);

            Assert.Equal("a b", string.Join(" ", list.Items.Cast<ListViewItem>().Select(item => item.Text)));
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
        internal static void StartDisplay()
        {
            if (display != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                return;
            }
            display = Process.Start(new ProcessStartInfo("Xvfb", ":87 -nolisten tcp -terminate") { UseShellExecute = false });
            Environment.SetEnvironmentVariable("DISPLAY", ":87");
            Thread.Sleep(1000);
        }
    }
}
