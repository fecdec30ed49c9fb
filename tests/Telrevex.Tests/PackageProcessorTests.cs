using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Telrevex.XmlPackageProcessor;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// Loads and saves descriptors through PackageProcessor. The descriptor version is a
    /// process-wide value (PCDDescriptorVersionValue.Instance) that every load sets.
    /// </summary>
    public class PackageProcessorTests : IDisposable
    {
        private readonly List<string> tempFiles = new List<string>();

        public void Dispose()
        {
            foreach (string file in tempFiles)
                File.Delete(file);
        }

        [Theory]
        [InlineData("0230")]
        [InlineData("0230X")]
        public void SavedDescriptorLoadsEqual(string version)
        {
            string source = FullDescriptor(version);
            PackageElement loaded = Load(source);
            string saved = TempFile();
            PackageProcessor processor = Processor(saved);
            processor.Package = loaded;
            processor.SaveToFile();

            PackageElement reloaded = Load(saved);

            Assert.Equal(loaded, reloaded);
            // PackageElement.Equals leaves these out.
            Assert.Equal(loaded.ManualInstall, reloaded.ManualInstall);
            Assert.Equal(loaded.ExtrasImages, reloaded.ExtrasImages);
            Assert.Equal(loaded.ToString(), reloaded.ToString());
            Assert.Equal(Comments(source), Comments(saved));
            Assert.Equal(new[] { "pcdDescriptor version=\"" + version + "\"" },
                Document(saved).ChildNodes.OfType<XmlProcessingInstruction>().Select(pi => pi.Name + " " + pi.Data));
        }

        [Theory]
        [InlineData("0229", "229", false, true, false)]
        [InlineData("0230", "230", true, true, false)]
        [InlineData("0230X", "230X", true, false, true)]
        public void VersionSelectsTheElementsLoaded(string version, string loadedAs, bool summary, bool install, bool url)
        {
            PackageElement package = Load(FullDescriptor(version));

            Assert.Equal(loadedAs, PCDDescriptorVersionValue.Instance.PCDDescriptorVersion);
            Assert.Equal(summary, package.Summary != null);
            Assert.Equal(new[] { install, install, install, install },
                new[] { package.Install != null, package.ManualInstall != null, package.DiskSpaceNeeded != null, package.DetectVersion != null });
            Assert.Equal(new[] { url, url }, new[] { package.Url != null, package.ExtrasImages != null });
            Assert.NotNull(package.Files);
        }

        [Theory]
        [InlineData(0, RMLicenseCRCSizeType.Exist)]     // Name, CRC, Size
        [InlineData(1, RMLicenseCRCSizeType.SizeExist)] // Name, Size
        [InlineData(2, RMLicenseCRCSizeType.CRCExist)]  // Name, CRC
        [InlineData(3, RMLicenseCRCSizeType.None)]      // Name
        public void FileIsExistTellsWhichOfCrcAndSizeAreGiven(int index, RMLicenseCRCSizeType expected)
        {
            Assert.Equal(expected, Load(TestInstallation.Data("packages", "full.xml")).Files.Externals[index].IsExist);
        }

        [Theory]
        [InlineData("0230")]
        [InlineData("0230X")]
        public void ValuesThatDoNotParseGetTheirDefaultsAndTheDescriptorStillLoads(string version)
        {
            string file = FullDescriptor(version);
            File.WriteAllText(file, File.ReadAllText(file)
                .Replace("<DiskSpaceNeeded>1048576<", "<DiskSpaceNeeded>lots<")
                .Replace("<Reboot type=\"3\"/>", "<Reboot type=\"soon\"/>")
                .Replace("<ImageFiles default=\"EN\">", "<ImageFiles default=\"EN\"><!-- shots -->")
                .Replace("<Date TimeZone=\"0,1\">", "<Date>"));

            PackageElement package = Load(file);

            Assert.Equal(RebootType.NoReboot, package.Reboot.Type);
            if (version == "0230")
                Assert.Equal(-1, package.DiskSpaceNeeded.Space);
            else
                Assert.Single(package.ExtrasImages.ImageFiles);
        }

        private static XmlDocument Document(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            return document;
        }

        private static string[] Comments(string file)
        {
            return Document(file).SelectNodes("//comment()").Cast<XmlNode>().Select(c => c.Value).ToArray();
        }

        /// <summary>
        /// A copy of full.xml (version 0230) under another version instruction.
        /// </summary>
        private string FullDescriptor(string version)
        {
            string file = TempFile();
            File.WriteAllText(file, File.ReadAllText(TestInstallation.Data("packages", "full.xml"))
                .Replace("<?pcdDescriptor version=\"0230\"?>", "<?pcdDescriptor version=\"" + version + "\"?>"));
            return file;
        }

        private string TempFile()
        {
            string file = Path.GetTempFileName();
            tempFiles.Add(file);
            return file;
        }

        private static PackageProcessor Processor(string file)
        {
            PackageProcessor processor = new PackageProcessor();
            processor.Logger = new TestLogger();
            processor.File = file;
            return processor;
        }

        private static PackageElement Load(string file)
        {
            PackageProcessor processor = Processor(file);
            TestLogger logger = (TestLogger)processor.Logger;
            processor.LoadFromFile();
            Assert.True(processor.Package != null, string.Join("; ", logger.Errors));
            return processor.Package;
        }
    }
}
