/*
 * Turns an XML package descriptor into a PackageElement tree. It loads the stream into an
 * XmlDocument and walks the root element's children. Load wraps the whole walk, and loadPackage
 * picks the top-level sections by their fixed positions in packageElements; each section has its
 * own loader that returns null when its element is absent. Detection, dependency and
 * severity-override conditions go through loadRule, which recurses through And, Or and Not and
 * sends each method element by name to its own loader. All state is static: the logger must be set
 * before Load is called, and pcd is refreshed at the start of each loadPackage and then read by
 * later loaders, so every load shares these fields.
 */
using System;
using System.Xml;
using Telrevex.XmlPackageProcessor;
using Telrevex.XmlPackageProcessor.Util;
using Telrevex.Util;
using Telrevex.Log;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This class is responsible for loading a xml descriptor
	/// in the current descriptor model.
	/// </summary>
	internal class XmlPackageReader
	{
        /// <summary>
        /// DescriptorVersionValue's singleton class instance.
        /// Descriptor versions can be 120, 200, 220 X(x), etc.
        /// Note: versions for 2.30 are now strings!
        /// </summary>
        private static PCDDescriptorVersionValue pcd;

        /// <summary>
        /// Shared by every loader in this class. Load and the section loaders write to it without a
        /// null check, so the Logger property must be assigned before the first call to Load.
        /// </summary>
        static Telrevex.Log.ILogger logger;
        public static Telrevex.Log.ILogger Logger
        {
            get
            {
                return logger;
            }
            set
            {
                // Null is rejected so that, once a value has been set, later writes through logger
                // always find an instance. Until the first set, the field itself is still null.
                if (value == null)
                {
                    throw new System.NullReferenceException("The logger can not be null");
                }
                logger = value;
            }
        }

        /// <summary>
        /// Full language table returned by getOsLanguages when an OSLang entry is "*". It holds 24
        /// entries, and getOsLanguages hands back this same array instance, not a copy, so a caller
        /// that changes the result changes this table.
        /// </summary>
        internal static Language[] languages = {
                                           Language.AR,
                                           Language.CHS,
                                           Language.CHT,
                                           Language.CS,
                                           Language.DA,
                                           Language.DE,
                                           Language.EL,
                                           Language.EN,
                                           Language.ES,
                                           Language.FI,
                                           Language.FR,
                                           Language.HE,
                                           Language.HU,
                                           Language.IT,
                                           Language.JP,
                                           Language.KO,
                                           Language.NL,
                                           Language.NO,
                                           Language.PL,
                                           Language.PTB,
                                           Language.PTG,
                                           Language.RU,
                                           Language.SV,
                                           Language.TR
                                           };

        /// <summary>
        /// Positions in this array are the indexes that loadPackage uses on the result of
        /// getElementsList: Title is 0, Summary 16, URL 17, DetectVersion 18, ManualInstall 19 and
        /// ImageFiles 20. Inserting or reordering a name shifts every later index, and loadPackage
        /// would then hand the wrong element to each loader.
        /// </summary>
        static string[] packageElements = { "Title",
											  "Severity",
                                              "SeverityOverride", 
											  "Vendor",
											  "ExtractCommand",
											  "ReleaseDate",
											  "DiskSpaceNeeded",
											  "Reboot",
											  "TargetApps",
											  "Preload",
											  "Install",
											  "Uninstall",
											  "DetectInstall",
											  "Dependencies",
											  "Files",
											  "PublishingInfo",
                                              "Summary",
                                              "URL",
											  "DetectVersion",
                                              "ManualInstall",
                                              "ImageFiles"};

        /// <summary>
        /// Names treated as logical enclosures by isLogicalEnclosureName. loadLogicalEnclosure
        /// handles And and Or by name and treats any other name from this table as Not.
        /// </summary>
        static string[] logicalEncNames = { "Or",
                                              "And",
											  "Not" };

        /// <summary>
        /// Method element names accepted by isMethodName. Each of the 24 entries has a matching
        /// case in loadMethod's switch. A new method needs both an entry here and a case there:
        /// without the entry its element is skipped by isRuleName, and without the case loadMethod
        /// turns it into a null rule.
        /// </summary>
        static string[] methodsNames = { "_AddRemovePrograms",
											"_Bios",
											"_BiosDate",
											"_Coreq",
                                            "_CPUAddressWidth",
											"_Driver",
											"_EmbeddedControllerVersion",
											"_ExternalDetection",
											"_FileDate",
											"_FileVersion",
											"_FileExists",
											"_FreeSpace",
											"_HDD",
											"_Ioctl",
											"_MemDetect",
                                            "_OpticalDriveDetection",
											"_OS",
											"_OSLang",
											"_OSNLang",
											"_PnPID",
											"_RegistryKey",
											"_RegistryKeyValue",
											"_SupportedSystems",
                                            "_SystemVendor"};

        /// <summary>
        /// Loads a package object with data from a xml stream document.
        /// Returns a package object with the parsed data.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static PackageElement Load(XmlTextReader reader)
        {
            PackageElement pkg = new PackageElement();

            try
            {
                logger.Information("Loading Document");
                XmlDocument xmlDocument = new XmlDocument();
                // XmlDocument.Load reads the whole stream first, so malformed XML throws here and
                // is handled by the catch below like any loader failure.
                xmlDocument.Load(reader);
                XmlNode packageNode = xmlDocument.DocumentElement;
                // loadPackage receives the root element whatever its name; the root's element name
                // is not checked anywhere on this path.
                pkg = loadPackage(packageNode);

            }
            catch (System.Exception e)
            {
                logger.Error("An error ocurred while loading the XML Descriptor", e);
                // Every failure is logged and rethrown as a PackageConversionException, whether it
                // comes from XML parsing or from a loader (for example a root without a name
                // attribute). The original exception is kept as the inner exception and its
                // message is appended to the new one.
                throw new PackageConversionException("Package could not be loaded: " + e.Message, e);
            }

            return pkg;
        }

        /// <summary>
        /// Loads a package object from a xml node.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static PackageElement loadPackage(XmlNode node)
        {
            //Get PCD descriptor
            pcd = PCDDescriptorVersionValue.Instance;

            // pcd has just been read, before any section loader runs. loadOS later depends on that
            // same static value to decide whether to expand OS names.
            logger.Information("Loading Package Elements");
            PackageElement pkg = new PackageElement();
            // A null root yields an empty PackageElement with none of its fields set.
            if (node == null) return pkg;
            // These are the comment nodes directly before the root element, collected in document
            // order.
            pkg.Comment = getNodeCommentList(node);
            // elements[k] corresponds to packageElements[k]. An entry is null for a section the
            // descriptor lacks, and each loader below turns that null into a null field.
            XmlNode[] elements = getElementsList(node, packageElements);
            // name, id and version are trimmed without a null check, so a root missing any of them
            // throws a NullReferenceException, which Load reports as a PackageConversionException.
            // priority, by contrast, is optional and falls back to "5", untrimmed.
            pkg.Name = getAttribute(node, "name").Trim();
            pkg.Id = getAttribute(node, "id").Trim();
            pkg.Priority = getAttribute(node, "priority");
            if (pkg.Priority == null)
                pkg.Priority = "5";
            pkg.Version = getAttribute(node, "version").Trim();
            // Hide is set only when the attribute exists. ToLower makes the comparison ignore
            // case, so "True" and "TRUE" give true and any other text gives false.
            if (getAttribute(node, "hide") != null)
            {
                pkg.Hide = (getAttribute(node, "hide").ToLower() == "true") ? true : false;
            }
            pkg.Title = loadTitle(elements[0]);

            // Summary is read only for descriptor versions "230", "230X" and "230x". For any other
            // version pkg.Summary stays unset even when a Summary element is present.
            if (pcd.PCDDescriptorVersion == "230" || pcd.PCDDescriptorVersion == "230X"
                || pcd.PCDDescriptorVersion == "230x") pkg.Summary = loadSummary(elements[16]);

            pkg.Severity = loadSeverity(elements[1]);
            pkg.SeverityOverride = loadSeverityOverride(elements[2]);
            pkg.Vendor = loadVendor(elements[3]);
            pkg.ReleaseDate = loadReleaseDate(elements[5]);


            //Elements that only exist in descriptor versions 200, 229 and 230
            if (pcd.PCDDescriptorVersion == "230" || pcd.PCDDescriptorVersion == "229" ||
                pcd.PCDDescriptorVersion == "200")
            {
                // These three sections are loaded only for versions "230", "229" and "200". "230X"
                // and "230x" do not pass this check, so for them DiskSpaceNeeded, Install and
                // ManualInstall stay unset.
                pkg.DiskSpaceNeeded = loadDiskSpaceNeeded(elements[6]);
                pkg.Install = loadInstall(elements[10]);
                pkg.ManualInstall = loadManualInstall(elements[19]);
                
            }

            // The sections from here to PublishingInfo are loaded for every descriptor version.
            pkg.ExtractCommand = loadExtractCommand(elements[4]);
            pkg.Reboot = loadReboot(elements[7]);
            pkg.TargetApps = loadTargetApps(elements[8]);
            pkg.Preload = loadPreload(elements[9]);
            pkg.Uninstall = loadUnistall(elements[11]);
            pkg.DetectInstall = loadDetectInstall(elements[12]);
            pkg.Dependencies = loadDependencies(elements[13]);
            pkg.Files = loadFiles(elements[14]);
            pkg.PublishingInfo = loadPublishingInfo(elements[15]);

            if (pcd.PCDDescriptorVersion == "230" || pcd.PCDDescriptorVersion == "229" ||
                pcd.PCDDescriptorVersion == "200")
            {
                // Same version gate as DiskSpaceNeeded and Install: only "230", "229" and "200".
                pkg.DetectVersion = loadDetectVersion(elements[18]);
            }

            //Elements that only exist in descriptor versions 230 X
            if (pcd.PCDDescriptorVersion == "230X" || pcd.PCDDescriptorVersion == "230x") 
            {
                // URL and ImageFiles are read only for "230X" and "230x", the reverse of the gate
                // used for Install and DetectVersion.
                pkg.Url = loadURL(elements[17]);
                pkg.ExtrasImages = loadImagesFiles(elements[20]);
            }

            return pkg;
        }

        /// <summary>
        /// Builds the Title section from two parts: the default language, and one DescElement per
        /// Desc child in document order.
        /// </summary>
        private static TitleElement loadTitle(XmlNode node)
        {
            TitleElement title = null;

            if (node == null) return null;

            logger.Information("Loading Title Element");
            title = new TitleElement();

            try
            {
                // Enum.Parse throws ArgumentNullException when the default attribute is missing
                // and ArgumentException when the text names no Language member. Both derive from
                // ArgumentException, so both land in the catch that picks English. Matching
                // ignores case, so "fr" gives Language.FR.
                title.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
            }
            catch (ArgumentException)
            {
                //set English as default
                title.Default = Language.EN;
            }

            XmlNodeList childs = node.ChildNodes;
            // The scratch array is sized to all child nodes, comments and other non-Desc nodes
            // included, so it can always hold every Desc; cont counts how many slots were filled.
            DescElement[] descs = new DescElement[childs.Count];
            int cont = 0;

            foreach (XmlNode child in childs)
            {
                if (child.Name.Equals("Desc"))
                    descs[cont++] = loadDesc(child);
            }

            // When every child was a Desc, the scratch array is used as it is. Otherwise an array
            // of exactly cont entries is made and passed with the scratch array to Misc.CopyArray.
            // For three children where one is a comment, cont is 2 and Descs gets length 2.
            if (cont == childs.Count)
                title.Descs = descs;
            else
            {
                title.Descs = new DescElement[cont];
                Misc.CopyArray(descs, title.Descs);
            }

            return title;
        }

        /// <summary>
        /// Reads the DetectVersion section. Its type attribute decides which one of three child
        /// kinds is collected: File, _PnPID or Registry.
        /// </summary>
        private static DetectVersionElement loadDetectVersion(XmlNode node)
        {
            DetectVersionElement detectVersion = null;
            XmlNodeList childs;


            if (node == null) return null;

            logger.Information("Loading DetectVersion Element");
            detectVersion = new DetectVersionElement();

            DetectVersionType methodtype;

            try
            {
                // A missing or unrecognised type is logged as an error and falls back to File. The
                // match ignores case, so "registry" selects Registry.
                methodtype = (DetectVersionType)Enum.Parse(DetectVersionType.File.GetType(),
                    getAttribute(node, "type"), true);
                detectVersion.Type = (DetectVersionType)methodtype;
                logger.Information("Loading DetectVersion type: " + detectVersion.Type);
            }
            catch (ArgumentException e)
            {
                logger.Error("Loading DetectVersion type failed", e);
                detectVersion.Type = DetectVersionType.File; //Default value
            }

            childs = node.ChildNodes;

            switch (detectVersion.Type)
            {
                case (DetectVersionType.File):
                    // Unlike the compacted lists elsewhere, entries are stored at the child's own
                    // position i. The array keeps childs.Count slots, and slots at positions held
                    // by non-matching children (for example a comment at position 0) are left as
                    // the allocation made them.
                    detectVersion.DetectFileVersion = new DetectVersionElement.FileVersion[childs.Count];
                    for (int i = 0; i < childs.Count; i++)
                    {
                        if (childs[i].Name.Equals("File"))
                        {
                            // redirect is optional and null when absent; the file path is the
                            // element's full text.
                            detectVersion.DetectFileVersion[i].Redirect = getAttribute(childs[i], "redirect");
                            detectVersion.DetectFileVersion[i].FilePath = childs[i].InnerText;
                            logger.Information("Load Version String, type: File, Value: " + childs[i].InnerText);
                        }
                    }
                    break;
                case (DetectVersionType.Inf):
                    detectVersion.DetectInfVersion = new DetectVersionElement.InfVersion[childs.Count];
                    for (int i = 0; i < childs.Count; i++)
                    {
                        // For the Inf type only _PnPID children count, and their text is stored as
                        // the PnP identifier.
                        if (childs[i].Name.Equals("_PnPID"))
                        {
                            detectVersion.DetectInfVersion[i].PnPID = childs[i].InnerText;
                            logger.Information("Load Version String, type: Inf, Value: " + childs[i].InnerText);
                        }
                    }
                    break;
                case (DetectVersionType.Registry):
                    detectVersion.DetectRegistryVersion = new DetectVersionElement.RegistryVersion[childs.Count];
                    for (int i = 0; i < childs.Count; i++)
                    {
                        if (childs[i].Name.Equals("Registry"))
                        {
                            detectVersion.DetectRegistryVersion[i].Redirect = getAttribute(childs[i], "redirect");
                            // Key and ValueName come from the first child of each name inside this
                            // Registry element. Either one is null when its child is missing.
                            XmlNode[] elements = getElementsList(childs[i], new string[] { "Key", "ValueName" });
                            detectVersion.DetectRegistryVersion[i].Key = (elements[0] == null) ? null : elements[0].InnerText;
                            detectVersion.DetectRegistryVersion[i].ValueName = (elements[1] == null) ? null : elements[1].InnerText;
                            logger.Information("Load Version String, type: RegistryKey, Key =  " + detectVersion.DetectRegistryVersion[i].Key + ", Value = " + detectVersion.DetectRegistryVersion[i].ValueName);
                        }
                    }
                    break;
            }

            return detectVersion;
        }

        /// <summary>
        /// Builds the Summary section the same way loadTitle builds Title, with English as the
        /// fallback default. Its entries are TextElement objects produced by loadText.
        /// </summary>
        private static SummaryElement loadSummary(XmlNode node)
        {
            SummaryElement summary = null;

            if (node == null) return null;

            logger.Information("Loading Summary Element");
            summary=new SummaryElement();
            
            try
            {
                summary.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
            }
            catch (ArgumentException)
            {
                //set English as default
                summary.Default = Language.EN;
            }

            XmlNodeList childs = node.ChildNodes;
            TextElement[] Summarydesc = new TextElement[childs.Count];
            int cont = 0;

            foreach (XmlNode child in childs)
            {
                if (child.Name.Equals("Desc"))
                    Summarydesc[cont++] = loadText(child);
            }

            // Same compaction as in loadTitle: the scratch array is kept only when every child is
            // a Desc, otherwise an array of cont entries replaces it.
            if (cont == childs.Count)
                summary.Descs = Summarydesc;
            else
            {
                summary.Descs = new TextElement[cont];
                Misc.CopyArray(Summarydesc, summary.Descs);
            }

            return summary;
        }

        /// <summary>
        /// Reads Severity's numeric type attribute and the comments that follow the Severity
        /// element.
        /// </summary>
        private static SeverityElement loadSeverity(XmlNode node)
        {
            SeverityElement serverity = null;
           
            if (node == null) return null;

            logger.Information("Loading Severity Element");
            serverity = new SeverityElement();

            try
            {
                // The text is parsed as an int and cast to SeverityType without checking that it
                // is a defined member, so "2" becomes whatever member has value 2. A missing
                // attribute makes int.Parse throw ArgumentNullException, which is caught here to
                // give Optional. Other parse failures, such as non-numeric text, are not caught
                // here and reach Load's handler.
                serverity.Type = (SeverityType)int.Parse(getAttribute(node, "type"));
            }
            catch (ArgumentException)
            {
                //set Optional as default
                serverity.Type = SeverityType.Optional;
            }

            // The comments collected are the ones after Severity, not before it;
            // getSeverityOverrideCommentList decides where that run stops.
            serverity.SeverityOverridecomment=getSeverityOverrideCommentList(node);

            return serverity;
        }

        /// <summary>
        /// Reads SeverityOverride: a numeric type with Recommended as the fallback, plus one rule.
        /// </summary>
        private static SeverityOverrideElement loadSeverityOverride(XmlNode node)
        {
            SeverityOverrideElement severityOverride = null;

            if (node == null) return null;

            logger.Information("Loading SeverityOverride Element");
            severityOverride = new SeverityOverrideElement();

            try
            {
                // Parsed the same way as in loadSeverity: a missing attribute gives the fallback,
                // and other parse failures propagate to Load.
                severityOverride.Type = (SeverityType)int.Parse(getAttribute(node, "type"));
            }
            catch (ArgumentException)
            {
                //set Recommended as default
                severityOverride.Type = SeverityType.Recommended;
            }

            // Only the first rule-named child is loaded and later siblings are ignored, so several
            // conditions must be wrapped in And or Or.
            severityOverride.Rule = loadRule(node.ChildNodes);
           
            return severityOverride;
        }

        private static VendorElement loadVendor(XmlNode node)
        {
            VendorElement vendor = null;
            if (node == null) return null;
            logger.Information("Loading Vendor Element");
            vendor = new VendorElement();
            // InnerText includes the text of any nested elements as well as direct text.
            vendor.VendorValue = node.InnerText;
            return vendor;
        }

        private static ExtractCommandElement loadExtractCommand(XmlNode node)
        {
            ExtractCommandElement extractCommand = null;
            if (node == null) return null;
            logger.Information("Loading ExtractCommand Element");
            extractCommand= new ExtractCommandElement();
            extractCommand.Command = node.InnerText;
            return extractCommand;
        }

        private static ReleaseDateElement loadReleaseDate(XmlNode node)
        {
            ReleaseDateElement releaseDate = null;
            if (node == null) return null;
            logger.Information("Loading ReleaseDate Element");
            releaseDate = new ReleaseDateElement();
            // An empty or unparseable date becomes the default DateTime rather than raising an
            // error; see parseDateString.
            releaseDate.Date = parseDateString(node.InnerText);
            return releaseDate;
        }

        private static DiskSpaceNeededElement loadDiskSpaceNeeded(XmlNode node)
        {
            DiskSpaceNeededElement diskSpaceNeeded = null;

            if (node == null) return null;

            logger.Information("Loading DiskSpaceNeeded Element");
            diskSpaceNeeded = new DiskSpaceNeededElement();
            try
            {
                // Any parse failure stores -1 instead of throwing. This covers empty text,
                // non-numeric text and a number beyond the long range.
                diskSpaceNeeded.Space = long.Parse(node.InnerText);
            }
            catch (Exception)
            {
                //sets a NON convertible value -1
                diskSpaceNeeded.Space = -1;
            } 
            return diskSpaceNeeded;
        }
        

        private static RebootElement loadReboot(XmlNode node)
        {
            RebootElement reboot = null;
            
            if (node == null) return null;

            logger.Information("Loading Reboot Element");
            reboot = new RebootElement();
            try
            {
                // Any failure, whether a missing attribute or non-numeric text, falls back to
                // NoReboot. A parsed number is cast to RebootType without a range check.
                int resetType=int.Parse(getAttribute(node, "type"));
                reboot.Type = (RebootType)resetType;
            }
            catch (Exception)
            {
                //set the default value
                reboot.Type = RebootType.NoReboot;
            } 
            
            return reboot;
        }

        private static TargetAppsElement loadTargetApps(XmlNode node)
        {
            TargetAppsElement targetApps = null;
            if (node == null) return null;
            logger.Information("Loading TargetApp Element");
            targetApps = new TargetAppsElement();
            // Names holds the text of every direct Name child, in order, and is an empty array
            // when there are none.
            targetApps.Names = getTextFromElements(node.ChildNodes, "Name");
            return targetApps;
        }

        private static PreloadElement loadPreload(XmlNode node)
        {
            PreloadElement preload = null;
            if (node == null)
                return null;
            preload = new PreloadElement();
            // The raw inner markup is kept in Comment instead of being parsed; nothing is logged
            // for this section.
            preload.Comment = node.InnerXml;
            return preload;
        }

        /// <summary>
        /// Returns null when the ImageFiles element is missing. Otherwise it returns an element
        /// holding a default language and one FileElement per element child.
        /// </summary>
        private static ExtrasImagesElement loadImagesFiles(XmlNode node)
        {
            ExtrasImagesElement extrasImages = null;

            System.Collections.ArrayList imagesFiles = new System.Collections.ArrayList();

            if (node != null)
            {
                logger.Information("Loading Extras Images element");
                extrasImages = new ExtrasImagesElement();

                try
                {
                    extrasImages.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
                }
                catch (ArgumentException)
                {
                    //set English as default
                    extrasImages.Default = Language.EN;
                }

                // Every element child is passed to loadFile whatever its name, so other elements
                // also become entries.
                foreach (XmlNode child in node.ChildNodes)
                {
                    // The node-type filter keeps comments and text nodes out of the image list.
                    if (child.NodeType == XmlNodeType.Element)
                        imagesFiles.Add(loadFile(child));
                }
            }

            // extrasImages is non-null exactly when node was non-null, so the file list is
            // attached only in that case.
            if (extrasImages != null)
                extrasImages.ImageFiles = imagesFiles.ToArray(typeof(FileElement)) as FileElement[];

            return extrasImages;
        }

        private static URLElement loadURL(XmlNode node)
        {
            URLElement url = null;

            if (node == null) return null;

            logger.Information("Loading URL Element");
            url = new URLElement();

            try
            {
                url.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
            }
            catch (ArgumentException)
            {
                //set English as default
                url.Default = Language.EN;
            }

            // The descriptions come from the Desc children; the default language falls back to
            // English.
            url.Descs = loadURLList(node.ChildNodes);

            return url;
        }

        /// <summary>
        /// Returns null for a null list. Otherwise it returns one UrlTextElement per Desc child,
        /// compacted the same way as the Title descriptions.
        /// </summary>
        private static UrlTextElement[] loadURLList(XmlNodeList childs)
        {
            UrlTextElement[] urls = null;
            if (childs != null)
            {
                UrlTextElement[] temp = new UrlTextElement[childs.Count];
                int cont = 0;
                foreach (XmlNode child in childs)
                {
                    if (child.Name.Equals("Desc"))
                        temp[cont++] = loadURLs(child);
                }
                if (cont == childs.Count)
                    urls = temp;
                else
                {
                    urls = new UrlTextElement[cont];
                    Misc.CopyArray(temp, urls);
                }
            }
            return urls;
        }

        private static UrlTextElement loadURLs(XmlNode node)
        {
            UrlTextElement UrlText = null;

            if (node == null) return null;

            UrlText = new UrlTextElement();

            try
            {
                // A missing or unknown id falls back to English; the URL text itself is the
                // element's full text.
                UrlText.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
            }
            catch (ArgumentException)
            {
                //set English as default
                UrlText.Id = Language.EN;
            }

            UrlText.Desc = node.InnerText;

            return UrlText;
        }

        /// <summary>
        /// ManualInstall follows the Install layout: a type with cmd as fallback, a default
        /// language with English as fallback, and the Cmdline children.
        /// </summary>
        private static ManualInstallElement loadManualInstall(XmlNode node)
        {
            ManualInstallElement manualInstall = null;
            if (node == null) return null;

            logger.Information("Loading ManualInstall Element");

            manualInstall = new ManualInstallElement();
            try
            {
                manualInstall.Type = (ManualInstallType)Enum.Parse(ManualInstallType.cmd.GetType(),
                    getAttribute(node, "type"), true);
            }
            catch (ArgumentException)
            {
                manualInstall.Type = ManualInstallType.cmd;
            }

            try
            {
                manualInstall.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
            }
            catch (ArgumentException)
            {
                //set English as default
                manualInstall.Default = Language.EN;
            }

            manualInstall.Cmdline = loadCmdlineList(node.ChildNodes);
            return manualInstall;
        }

        private static InstallElement loadInstall(XmlNode node)
        {
            InstallElement install = null;
            if (node == null) return null;
            logger.Information("Loading Install element");
            install = new InstallElement();
            try
            {
                // Both type and default fall back on a missing or unknown value, to cmd and to
                // English.
                install.Type = (InstallType)Enum.Parse(InstallType.cmd.GetType(), getAttribute(node, "type"), true);
            }
            catch (ArgumentException)
            {
                install.Type = InstallType.cmd;
            }

            try
            {
                install.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
            }
            catch (ArgumentException)
            {
                //set English as default
                install.Default = Language.EN;
            }

           

            // rc takes precedence. When both rc and rcfailure are present, only rc is stored and
            // ReturnType is rc. When neither is present, ReturnType keeps the value a new
            // InstallElement starts with.
            if (getAttribute(node,"rc")!=null) 
            {
                try
                {
                    install.RC = getAttribute(node, "rc");
                    install.ReturnType = ReturnCodeType.rc;
                }
                catch (ArgumentException)
                {
                }
            }

            else if(getAttribute(node, "rcfailure") != null)
            {
                try
                {
                    install.RCfailure = getAttribute(node, "rcfailure");
                    install.ReturnType = ReturnCodeType.rcfailure;
                }
                catch (ArgumentException)
                {
                }
            }

            // For inf installs only INFCmd children are read and Cmdline stays unset. Every other
            // type reads Cmdline children instead.
            if (install.Type == InstallType.inf)
            {
                XmlNodeList childs = node.ChildNodes;
                INFCmdElement[] infCmds = new INFCmdElement[childs.Count];
                int cont = 0;
                foreach (XmlNode child in childs)
                {
                    if (child.Name.Equals("INFCmd"))
                        infCmds[cont++] = loadINFCmd(child);
                }
                // Same compaction rule as the Desc lists: the scratch array is kept only when
                // every child is an INFCmd.
                if (cont == childs.Count)
                    install.INFCmd = infCmds;
                else
                {
                    install.INFCmd = new INFCmdElement[cont];
                    Misc.CopyArray(infCmds, install.INFCmd);
                }

            }
            else
                install.Cmdline = loadCmdlineList(node.ChildNodes);

            return install;
        }
        
        /// <summary>
        /// Reads the Uninstall section. Unlike Install, its type is only overwritten when the
        /// attribute is present and recognised.
        /// </summary>
        private static UninstallElement loadUnistall(XmlNode node)
        {
            UninstallElement uninstall = null;
           
            if (node == null) return null;

            logger.Information("Loading Uninstall Element");
            
            uninstall = new UninstallElement();

            try
            {
            // When type is absent or unknown, Type keeps the value a new UninstallElement starts
            // with, and that value then picks the branch at the end of this method.
            if (getAttribute(node,"type")!=null){
                uninstall.Type = (UninstallType)Enum.Parse(UninstallType.cmd.GetType(),
                    getAttribute(node, "type"), true);}
            }
            catch (ArgumentException)
            {
            }

            try
            {
                // A missing or unknown default becomes NULLTYPE rather than English, unlike the
                // other sections.
                if (getAttribute(node, "default") != null)
                {
                    uninstall.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
                }
                else 
                {
                    uninstall.Default = Language.NULLTYPE;
                }
            }
            catch (ArgumentException)
            {
                //set NULLTYPE as default
                uninstall.Default = Language.NULLTYPE;
            }

            try
            {
                // RC is null when the rc attribute is absent.
                uninstall.RC = getAttribute(node, "rc");
            }
            catch (ArgumentException)
            {
            }


             
            // inf reads the PnPID child texts and arp reads the Command child texts. Every other
            // type, including the initial one, reads Cmdline children.
            if (uninstall.Type == UninstallType.inf)
                uninstall.PNPID = getTextFromElements(node.ChildNodes, "PnPID");
            else if (uninstall.Type == UninstallType.arp)
                uninstall.Command = getTextFromElements(node.ChildNodes, "Command");
            else
                uninstall.Cmdline = loadCmdlineList(node.ChildNodes);
            return uninstall;
        }

        /// <summary>
        /// DetectInstall keeps two things: its first rule child, and the comments placed just
        /// before the DetectInstall element itself.
        /// </summary>
        private static DetectInstallElement loadDetectInstall(XmlNode node)
        {
            DetectInstallElement detectInstall = null;
            if (node == null) return null;
            logger.Information("Loading DetectInstall Element");
            detectInstall = new DetectInstallElement();
            detectInstall.Rule = loadRule(node.ChildNodes);
            detectInstall.Comment = getNodeCommentList(node);
            return detectInstall;
        }

        /// <summary>
        /// Same shape as DetectInstall: the first rule child, plus the comments directly before the
        /// Dependencies element.
        /// </summary>
        private static DependenciesElement loadDependencies(XmlNode node)
        {
            DependenciesElement dependencies = null;
            if (node == null) return null;
            logger.Information("Loading Dependencies Element");
            dependencies = new DependenciesElement();
            dependencies.Rule = loadRule(node.ChildNodes);
            dependencies.Comment = getNodeCommentList(node);
            return dependencies;
        }

        private static FilesElement loadFiles(XmlNode node)
        {
            FilesElement files = null;
            
            if (node == null) return null;
            
            logger.Information("Loading Files element");
            files = new FilesElement();
            
            // Each of the four lists comes from the first child with that name. A missing child
            // gives a null list, not an empty one.
            XmlNode[] elements = getElementsList(node, new string[]{"Installer", "Readme", "License", "External"});
            
            files.Installers = loadFileList(elements[0],FileListType.Installer);
            files.Readmes = loadFileList(elements[1],FileListType.Readme);
            files.Licenses = loadFileList(elements[2],FileListType.License);
            files.Externals = loadFileList(elements[3],FileListType.External);
            
            return files;
        }

        private static PublishingInfoElement loadPublishingInfo(XmlNode node)
        {
            PublishingInfoElement publishingInfo = null;
            if (node == null) return null;
            logger.Information("Loading PublishingInfo Element");
            publishingInfo= new PublishingInfoElement();
            // MTM and OS values are kept as plain strings. OSLang values are parsed into Language,
            // and unrecognised ones are dropped.
            XmlNode[] elements = getElementsList(node,new string[] {"MTMs", "OSs", "OSLangs"});
            if (elements != null)
            {
                if (elements[0] != null)
                    publishingInfo.MTMs = getTextFromElements(elements[0].ChildNodes, "MTM");
                if (elements[1] != null)
                    publishingInfo.OSs = getTextFromElements(elements[1].ChildNodes, "OS");
                if (elements[2] != null)
                    publishingInfo.OSLangs = getLanguageFromElements(elements[2].ChildNodes, "OSLang");
            }
            return publishingInfo;
        }

        /// <summary>
        /// Each method loader from here on returns one rule element and attaches the comments
        /// directly before the method element.
        /// </summary>
        private static _AddRemoveProgramsElement loadAddRemovePrograms(XmlNode node)
        {
            _AddRemoveProgramsElement ARP = null;
            if (node == null) return null;
            ARP = new _AddRemoveProgramsElement();
            ARP.Id = getTextFromElements(node.ChildNodes, "Id");
            ARP.Comment = getNodeCommentList(node);
            return ARP;
        }

        private static _BiosElement loadBios(XmlNode node)
        {
            _BiosElement bios = null;
            if (node == null) return null;
            bios = new _BiosElement();
            bios.Level = getTextFromElements(node.ChildNodes, "Level");
            bios.Comment = getNodeCommentList(node);
            return bios;
        }

        private static _BiosDateElement loadBiosDate(XmlNode node)
        {
            _BiosDateElement biosDate = null;
            if (node == null) return null;
            biosDate = new _BiosDateElement();
            // Each Date text is parsed on its own, so one bad date becomes the default DateTime
            // without affecting the others.
            string[] datesStr = getTextFromElements(node.ChildNodes, "Date");
            DateTime[] dates = new DateTime[datesStr.Length];

            for (int i = 0; i < dates.Length; i++)
            {
                dates[i] = parseDateString(datesStr[i]);
            }

            biosDate.Date = dates;
            biosDate.Comment = getNodeCommentList(node);

            return biosDate;

        }

        private static _CoreqElement loadCoreq(XmlNode node)
        {
            _CoreqElement coreq = null;
            if (node == null) return null;
            coreq = new _CoreqElement();

            // Level wins over Version: Version is read only when no Level child exists, so at most
            // one of the two is set.
            XmlNode[] elements = getElementsList(node, new string[] { "Level", "Version" });
            // The name attribute is null when absent.
            coreq.Name = getAttribute(node, "name");

            if (elements[0] != null)
            {
                coreq.Level = elements[0].InnerText;
            }
            else if (elements[1] != null)
            {
                coreq.Version = elements[1].InnerText;
            }

            coreq.Comment = getNodeCommentList(node);

            return coreq;
        }

        private static _DriverElement loadDriver(XmlNode node)
        {
            _DriverElement driver = null;

            if (node == null) return null;

            driver = new _DriverElement();

            // The order of names fixes the indexes used below: File 0, ServiceName 1, Date 2,
            // Level 3, Version 4.
            XmlNode[] elements = getElementsList(node, new string[] { "File", "ServiceName",
                "Date", "Level", "Version" });
            driver.File = (elements[0] == null) ? null : elements[0].InnerText;
            driver.ServiceName = (elements[1] == null) ? null : elements[1].InnerText;

            // HasDate records whether a Date child was present at all. A present but unparseable
            // date still sets HasDate and stores the default DateTime.
            if (elements[2] != null)
            {
                driver.Date = parseDateString(elements[2].InnerText);
                driver.HasDate = true;
            }
            else
            {
                driver.HasDate = false;
            }

            // As in loadCoreq, Level wins and Version is read only without a Level child.
            if (elements[3] != null)
            {
                driver.Level = elements[3].InnerText;
            }
            else if (elements[4] != null)
            {
                driver.Version = elements[4].InnerText;
            }
            driver.Comment = getNodeCommentList(node);

            return driver;

        }

        private static _EmbeddedControllerVersionElement loadEmbeddedControllerVersion(XmlNode node)
        {
            _EmbeddedControllerVersionElement ecVersion = null;
            if (node == null) return null;
            ecVersion = new _EmbeddedControllerVersionElement();
            string[] textResults;
            textResults = getTextFromElements(node.ChildNodes, "Level");
            // Level and Version are assigned only when at least one child of that name exists. An
            // absent one keeps the element's initial value rather than becoming an empty array.
            if (textResults != null && textResults.Length > 0)
            {
                ecVersion.Level = textResults;
            }
            
            textResults = getTextFromElements(node.ChildNodes, "Version");
            if (textResults != null && textResults.Length > 0)
            {
                ecVersion.Version = textResults;
            }
            ecVersion.Comment = getNodeCommentList(node);

            return ecVersion;
        }

        private static _ExternalDetectionElement loadExternalDetection(XmlNode node)
        {
            _ExternalDetectionElement externalDetection = null;

            if (node == null) return null;
            externalDetection = new _ExternalDetectionElement();

            try
            {
                // RC is null when the attribute is missing; Value is the element's full text.
                externalDetection.RC = getAttribute(node, "rc");
            }
            catch (ArgumentException)
            {
            }

            externalDetection.Value = node.InnerText;
            externalDetection.Comment = getNodeCommentList(node);

            return externalDetection;
        }

        private static _FileDateElement loadFileDate(XmlNode node)
        {
            _FileDateElement fileDate = null;

            if (node == null) return null;
            fileDate = new _FileDateElement();

            // Indexes follow this order: File 0, Date 1, Operator 2.
            XmlNode[] elements = getElementsList(node, new string[] { "File", "Date",
                "Operator" });

            fileDate.File = (elements[0] == null) ? null : elements[0].InnerText;

            fileDate.OperatorDT = (elements[2] == null) ? null : elements[2].InnerText;

            // Any operator other than BT stores one date and one time zone. BT stores a pair of
            // each, read from comma-separated text.
            if (!StringUtilities.Compare(fileDate.OperatorDT, "BT", true))
            {
                if (elements[1] != null)
                {
                    DateTime[] dates = new DateTime[1];
                    short[] timeZones = new short[1];
                    dates[0] = parseDateString(elements[1].InnerText);
                    fileDate.Date = dates;
                    try
                    {
                        // A missing TimeZone attribute makes short.Parse throw
                        // ArgumentNullException, which is caught here to give zone 0. The date
                        // array is stored in either case.
                        timeZones[0] = short.Parse(getAttribute(elements[1], "TimeZone"));
                        fileDate.TimeZone = timeZones;
                    }
                    catch (ArgumentException)
                    {
                        timeZones[0] = 0;
                        fileDate.TimeZone = timeZones;
                    }
                }
            }
            else
            {
                if (elements[1] != null)
                {

                    // For BT the Date text holds two comma-separated dates; each part is trimmed
                    // and parsed. Fewer than two parts leaves Date unset, and parts after the
                    // second are ignored.
                    string[] dateStrings = elements[1].InnerText.Split(new char[] { ',' });
                    if (dateStrings.Length >= 2)
                    {
                        DateTime[] dates = new DateTime[2];
                        dates[0] = parseDateString(dateStrings[0].Trim());
                        dates[1] = parseDateString(dateStrings[1].Trim());
                        fileDate.Date = dates;
                    }

                    // A missing TimeZone attribute becomes empty text, which splits into one part,
                    // so TimeZone stays unset. A value of "-5,0" gives the pair -5 and 0.
                    string[] tzStrings = (getAttribute(elements[1], "TimeZone") ?? "").Split(new char[] { ',' });
                    if (tzStrings.Length >= 2)
                    {
                        short[] timeZones = new short[2];
                        try
                        {
                            timeZones[0] = short.Parse(tzStrings[0].Trim());
                            timeZones[1] = short.Parse(tzStrings[1].Trim());
                        }
                        catch (ArgumentException)
                        {
                            timeZones[0] = 0;
                            timeZones[1] = 0;
                            fileDate.TimeZone = timeZones;
                        }
                        fileDate.TimeZone = timeZones;
                    }
                }
            }

            fileDate.Comment = getNodeCommentList(node);

            return fileDate;

        }

        private static _FileVersionElement loadFileVersion(XmlNode node)
        {
            _FileVersionElement fileVersion = null;

            if (node == null) return null;
            fileVersion = new _FileVersionElement();

            // Level wins over Version here too; File is read independently of both.
            XmlNode[] elements = getElementsList(node,
                new string[] { "File", "Level", "Version" });
            fileVersion.File = (elements[0] == null) ? null : elements[0].InnerText;
            if (elements[1] != null)
            {
                fileVersion.Level = elements[1].InnerText;
            }
            else if (elements[2] != null)
            {
                fileVersion.Version = elements[2].InnerText;
            }

            fileVersion.Comment = getNodeCommentList(node);

            return fileVersion;
        }

        private static _FileExistsElement loadFileExists(XmlNode node)
        {
            _FileExistsElement fileExists = null;

            if (node == null) return null;
            fileExists = new _FileExistsElement();
            fileExists.File = node.InnerText;
            fileExists.Comment = getNodeCommentList(node);
            // OrComment is filled only when hasOrNode accepts the enclosing Or. It then holds the
            // comments directly before that Or element.
            if (hasOrNode(node))
                fileExists.OrComment = getOrNodeCommentList(node);
            return fileExists;
        }

        private static _FreeSpaceElement loadFreeSpace(XmlNode node)
        {
            _FreeSpaceElement freeSpace = null;

            if (node == null) return null;

            freeSpace = new _FreeSpaceElement();

            // Space and Operator are kept as raw strings; no numeric parsing happens here.
            XmlNode[] elements = getElementsList(node, new string[] { "Space", "Operator" });
            freeSpace.DiskSpace = (elements[0] == null) ? null : elements[0].InnerText;
            freeSpace.OperatorFS = (elements[1] == null) ? null : elements[1].InnerText;

            freeSpace.Comment = getNodeCommentList(node);

            return freeSpace;
        }

        private static _HDDElement loadHDD(XmlNode node)
        {
            _HDDElement hdd = null;

            if (node == null) return null;

            hdd = new _HDDElement();

            XmlNode[] elements = getElementsList(node, new string[] { "Model", "Level",
                "Version" });

            hdd.Model = (elements[0] == null) ? null : elements[0].InnerText;
            if (elements[1] != null)
            {
                hdd.Level = elements[1].InnerText;
            }
            else if (elements[2] != null)
            {
                hdd.Version = elements[2].InnerText;
            }

            hdd.Comment = getNodeCommentList(node);

            return hdd;
        }

        private static _IoctlElement loadIoctl(XmlNode node)
        {
            _IoctlElement ioctl = null;
            if (node == null) return null;

            logger.Information("Loading Ioctl Element...");
            ioctl = new _IoctlElement();

            XmlNodeList childs = node.ChildNodes;
            DeviceElement[] devices = new DeviceElement[childs.Count];
            int cont = 0;

            foreach (XmlNode child in childs)
            {
                if (child.Name.Equals("Device"))
                    devices[cont++] = loadDevice(child);
            }

            // Same compaction as elsewhere: the scratch array is kept only when every child is a
            // Device.
            if (cont == childs.Count)
                ioctl.Devices = devices;
            else
            {
                ioctl.Devices = new DeviceElement[cont];
                Misc.CopyArray(devices, ioctl.Devices);
            }

            ioctl.Comment = getNodeCommentList(node);

            return ioctl;
        }

        private static DeviceElement loadDevice(XmlNode node)
        {
            DeviceElement device = null;

            if (node == null) return null;

            device = new DeviceElement();

            try
            {
                // A missing or unknown type leaves Type as a new DeviceElement has it.
                device.Type = (DeviceType)Enum.Parse(typeof(DeviceType), getAttribute(node, "type"), true);
            }
            catch (ArgumentException)
            {
            }
            // index is -1 when absent. Otherwise it goes through Convert.ToInt32, which throws on
            // non-numeric text and so ends the load through Load's handler.
            device.Index = getAttribute(node, "index") != null ?
                Convert.ToInt32(getAttribute(node, "index")) : -1;
            device.Parameter = node.InnerText;

            return device;
        }

        private static _MemDetectElement loadMemDetect(XmlNode node)
        {

            _MemDetectElement memDetect = null;

            if (node == null) return null;

            memDetect = new _MemDetectElement();

            // Size and Operator are stored as raw strings.
            XmlNode[] elements = getElementsList(node,
                new string[] { "Size", "Operator" });
            memDetect.Memory = (elements[0] == null) ? null : elements[0].InnerText;
            memDetect.OperatorMD = (elements[1] == null) ? null : elements[1].InnerText;

            memDetect.Comment = getNodeCommentList(node);

            return memDetect;

        }
        
        private static _OpticalDriveDetectionElement loadOpticalDriveDetection(XmlNode node)
        {
            _OpticalDriveDetectionElement opticalDrive = null;

            if (node == null) return null;
            opticalDrive = new _OpticalDriveDetectionElement();

            // Type and DeviceName are collected as independent lists, so their lengths need not
            // match.
            opticalDrive.DriveType = getTextFromElements(node.ChildNodes, "Type");
            opticalDrive.DeviceName = getTextFromElements(node.ChildNodes, "DeviceName");

            opticalDrive.Comment = getNodeCommentList(node);

            return opticalDrive;
        }

        private static _OSElement loadOS(XmlNode node)
        {
            _OSElement os = null;

            int i;

            if (node == null) return null;

            os = new _OSElement();

            // All names are uppercased first, so the comparisons below ignore case: "xp.sp2"
            // matches "XP.SP2".
            os.OsNames = getTextFromElements(node.ChildNodes, "OS");

            for (i = 0; i < os.OsNames.Length; i++)
            {
                if (os.OsNames[i] != os.OsNames[i].ToUpper())
                    os.OsNames[i] = os.OsNames[i].ToUpper();
            }

            System.Collections.ArrayList aux = new System.Collections.ArrayList();

            // For versions "229" and "200", short names are expanded into edition names that
            // replace the list, and any name not in the table is dropped, including names already
            // in expanded form such as "WXP-PRO". For example, ["XP", "2K.SP4"] becomes the two XP
            // editions followed by the three 2K.SP4 editions, five names in all. Other versions
            // keep the uppercased list as read.
            if (pcd.PCDDescriptorVersion == "229" || pcd.PCDDescriptorVersion == "200")
            {
                for (i = 0; i < os.OsNames.Length; i++)
                {
                    if (os.OsNames[i].CompareTo("2K") == 0)
                    {
                        aux.Add("W2K-ADVSRV");
                        aux.Add("W2K-SRV");
                        aux.Add("W2K-PRO");
                    }
                    else
                        if (os.OsNames[i].CompareTo("2K.SP1") == 0)
                        {
                            aux.Add("W2K-ADVSRV.SP1");
                            aux.Add("W2K-SRV.SP1");
                            aux.Add("W2K-PRO.SP1");
                        }
                        else
                            if (os.OsNames[i].CompareTo("2K.SP2") == 0)
                            {
                                aux.Add("W2K-ADVSRV.SP2");
                                aux.Add("W2K-SRV.SP2");
                                aux.Add("W2K-PRO.SP2");
                            }
                            else
                                if (os.OsNames[i].CompareTo("2K.SP3") == 0)
                                {
                                    aux.Add("W2K-ADVSRV.SP3");
                                    aux.Add("W2K-SRV.SP3");
                                    aux.Add("W2K-PRO.SP3");
                                }
                                else
                                    if (os.OsNames[i].CompareTo("2K.SP4") == 0)
                                    {
                                        aux.Add("W2K-ADVSRV.SP4");
                                        aux.Add("W2K-SRV.SP4");
                                        aux.Add("W2K-PRO.SP4");
                                    }
                                    else
                                        if (os.OsNames[i].CompareTo("2K.*") == 0 || os.OsNames[i].CompareTo("2K*") == 0)
                                        {
                                            aux.Add("W2K-ADVSRV.*");
                                            aux.Add("W2K-SRV.*");
                                            aux.Add("W2K-PRO.*");
                                        }
                                        else
                                            if (os.OsNames[i].CompareTo("XP") == 0)
                                            {
                                                aux.Add("WXP-HOME");
                                                aux.Add("WXP-PRO");
                                            }
                                            else
                                                if (os.OsNames[i].CompareTo("XP.SP1") == 0)
                                                {
                                                    aux.Add("WXP-HOME.SP1");
                                                    aux.Add("WXP-PRO.SP1");
                                                }
                                                else
                                                    if (os.OsNames[i].CompareTo("XP.SP2") == 0)
                                                    {
                                                        aux.Add("WXP-HOME.SP2");
                                                        aux.Add("WXP-PRO.SP2");
                                                    }
                                                    else
                                                        if (os.OsNames[i].CompareTo("XP.SP3") == 0)
                                                        {
                                                            aux.Add("WXP-HOME.SP3");
                                                            aux.Add("WXP-PRO.SP3");
                                                        }
                                                        else
                                                            if (os.OsNames[i].CompareTo("XP.*") == 0 || os.OsNames[i].CompareTo("XP*") == 0)
                                                            {
                                                                aux.Add("WXP-HOME.*");
                                                                aux.Add("WXP-PRO.*");
                                                            }
                }

                // The expanded list replaces OsNames entirely, keeping the order in which the
                // expansions were added.
                os.OsNames = null;
                os.OsNames = new string[aux.Count];

                for (i = 0; i < aux.Count; i++)
                    os.OsNames[i] = aux[i].ToString();
            }

            os.Comment = getNodeCommentList(node);

            return os;
        }

        private static _CPUElement loadCPUAddressWidth(XmlNode node)
        {
            System.Collections.ArrayList aux = new System.Collections.ArrayList();
            _CPUElement CPU = null;
            if (node == null) return null;
            
            CPU = new _CPUElement();
            // Only the exact strings "32" and "64" are kept, and the text is not trimmed. For
            // example, ["32", "x86", " 64"] becomes ["32"].
            CPU.CPUTypes = getTextFromElements(node.ChildNodes, "AddressWidth");
            
            if (CPU.CPUTypes.Length > 0)
            {
                for (int i = 0; i < CPU.CPUTypes.Length; i++)
                {
                    if (CPU.CPUTypes[i] == "32" || CPU.CPUTypes[i] == "64")
                        aux.Add(CPU.CPUTypes[i]);
                }

                CPU.CPUTypes = null;
                CPU.CPUTypes = new string[aux.Count];

                for (int i = 0; i < aux.Count; i++)
                    CPU.CPUTypes[i] = aux[i].ToString();
            }
            CPU.Comment = getNodeCommentList(node);
            return CPU;
        }
        
        private static _OSLangElement loadOSLang(XmlNode node)
        {
            _OSLangElement osLang = null;
            if (node == null) return null;
            osLang = new _OSLangElement();
            // A "*" entry yields every language in the static table (see getOsLanguages).
            osLang.Langs = getOsLanguages(node.ChildNodes);
            osLang.Comment = getNodeCommentList(node);
            return osLang;
        }

        private static _OSNLangElement loadOSNLang(XmlNode node)
        {
            _OSNLangElement osnLang = null;
            if (node == null) return null;
            osnLang = new _OSNLangElement();
            // OSNLang keeps the Lang texts as plain strings, whereas OSLang parses them into
            // Language values.
            osnLang.Langs = getTextFromElements(node.ChildNodes, "Lang");
            osnLang.Comment = getNodeCommentList(node);
            return osnLang;
        }
        
        private static _PnPIDElement loadPnPID(XmlNode node)
        {
            _PnPIDElement pnpID = null;

            if (node == null) return null;
            pnpID = new _PnPIDElement();
            pnpID.PnPId = node.InnerText;
            pnpID.Comment = getNodeCommentList(node);
            // Same Or handling as loadFileExists: OrComment is set only when the enclosing Or
            // passes hasOrNode.
            if(hasOrNode(node))
                pnpID.OrComment = getOrNodeCommentList(node);

            return pnpID;
        }

        private static _RegistryKeyElement loadRegistryKey(XmlNode node)
        {
            _RegistryKeyElement regKey = null;
            if (node == null) return null;
            regKey = new _RegistryKeyElement();
            // Key holds the text of every Key child, in order.
            regKey.Key = getTextFromElements(node.ChildNodes, "Key");
            regKey.Comment = getNodeCommentList(node);
            return regKey;
        }

        private static _RegistryKeyValueElement loadRegistryKeyValue(XmlNode node)
        {
            _RegistryKeyValueElement regKeyValue = null;

            if (node == null) return null;
            regKeyValue = new _RegistryKeyValueElement();

            try
            {
                // A missing or unknown type leaves Type as a new element has it; the match ignores
                // case.
                regKeyValue.Type = (KeyType)Enum.Parse(KeyType.REG_BINARY.GetType(),
                    getAttribute(node, "type"), true);
            }
            catch (ArgumentException)
            {
            }
            
            XmlNode[] elements = getElementsList(node,
                new string[] { "Key", "KeyName", "KeyValue", "Level", "Version" });

            regKeyValue.Key = (elements[0] == null) ? null : elements[0].InnerText;
            regKeyValue.KeyName = (elements[1] == null) ? null : elements[1].InnerText;

            // Only one of KeyValue, Level and Version is stored, checked in that priority order.
            if (elements[2] != null)
            {
                regKeyValue.KeyValue = elements[2].InnerText;
            }
            else if (elements[3] != null)
            {
                regKeyValue.Level = elements[3].InnerText;
            }
            else if (elements[4] != null)
            {
                regKeyValue.Version = elements[4].InnerText;
            }

            regKeyValue.Comment = getNodeCommentList(node);

            return regKeyValue;
        }

       
        private static _SupportedSystemsElement loadSupportedSystems(XmlNode node)
        {
            _SupportedSystemsElement supportedSystems = null;
            if (node == null) return null;
            supportedSystems = new _SupportedSystemsElement();
            supportedSystems.System = getTextFromElements(node.ChildNodes, "System");
            supportedSystems.Comment = getNodeCommentList(node);
            return supportedSystems;
        }

        private static _SystemVendorElement loadSystemVendor(XmlNode node)
        {
            _SystemVendorElement systemVendor = null;
            if (node == null) return null;
            systemVendor = new _SystemVendorElement();
            systemVendor.Name = getTextFromElements(node.ChildNodes, "Name");
            systemVendor.Comment = getNodeCommentList(node);
            return systemVendor;
        }

        private static RuleList loadRuleList(XmlNodeList nodeList)
        {
            // Every rule-named child is loaded, in order, into one RuleList. Non-rule children
            // such as comments or unknown elements are skipped. null is returned only for a null
            // list.
            if (nodeList != null)
            {
                System.Collections.ArrayList ruleListArray = new System.Collections.ArrayList();

                foreach (XmlNode node in nodeList)
                    if (isRuleName(node.Name))
                        ruleListArray.Add(loadRule(node));

                    IRule[] ruleArray = (IRule[])ruleListArray.ToArray(typeof(IRule));

                return new RuleList(ruleArray);
            }

            return null;
        }  

        /// <summary>
        /// This method takes a list of nodes and returns the first
        /// node which has a method element. Can be called in SeverityOverride
        /// and in Conditionals with a single element.
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        private static IRule loadRule(XmlNodeList nodeList)
        {
            // Stops at the first rule-named child, so an element with two method children yields
            // only the first.
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    if (isRuleName(node.Name))
                        return loadRule(node);
                }
            }
            return null;
        }
       

        private static IRule loadRule(XmlNode node)
        {
            // Logical names go to loadLogicalEnclosure and every other name to loadMethod.
            if (node == null) return null;

            if (isLogicalEnclosureName(node.Name))
                return loadLogicalEnclosure(node);
           

            return loadMethod(node);
        }

        private static IRule loadLogicalEnclosure(XmlNode node)
        {
            // And and Or take every rule child through loadRuleList, and keep the comments
            // directly before the enclosure.
            if (node.Name.Equals("And"))
            {
                AndElement and = new AndElement();
                and.Rules = loadRuleList(node.ChildNodes);
                and.Comment = getNodeCommentList(node);
                return and;
            }
            else
                if (node.Name.Equals("Or"))
                {
                    OrElement or = new OrElement();
                    or.Rules = loadRuleList(node.ChildNodes);
                    or.Comment = getNodeCommentList(node);
                    return or;
                }

            // The Not element
            NotElement not = new NotElement();
            // Not wraps a single rule: only its first rule child is taken, and an empty Not gets
            // no rule added.
            IRule rule = loadRule(node.ChildNodes);
            not.Comment = getNodeCommentList(node);
            if (rule != null) not.Rules.Add(rule);
            return not;
        }

        private static IRule loadMethod(XmlNode node)
        {
            // Dispatches on the exact, case-sensitive element name; the cases mirror the
            // methodsNames table.
            switch (node.Name)
            {
                case "_AddRemovePrograms":
                    return loadAddRemovePrograms(node);
                case "_Bios":
                    return loadBios(node);
                case "_BiosDate":
                    return loadBiosDate(node);
                case "_Coreq":
                    return loadCoreq(node);
                case "_Driver":
                    return loadDriver(node);
                case "_EmbeddedControllerVersion":
                    return loadEmbeddedControllerVersion(node);
                case "_ExternalDetection":
                    return loadExternalDetection(node);
                case "_FileDate":
                    return loadFileDate(node);
                case "_FileVersion":
                    return loadFileVersion(node);
                case "_FileExists":
                    return loadFileExists(node);
                case "_FreeSpace":
                    return loadFreeSpace(node);
                case "_HDD":
                    return loadHDD(node);
                case "_Ioctl":
                    return loadIoctl(node);
                case "_MemDetect":
                    return loadMemDetect(node);
                case "_OpticalDriveDetection":
                    return loadOpticalDriveDetection(node);
                case "_OS":
                    return loadOS(node);
                case "_OSLang":
                    return loadOSLang(node);
                case "_OSNLang":
                    return loadOSNLang(node);
                case "_PnPID":
                    return loadPnPID(node);
                case "_RegistryKey":
                    return loadRegistryKey(node);
                case "_RegistryKeyValue":
                    return loadRegistryKeyValue(node);
                case "_SupportedSystems":
                    return loadSupportedSystems(node);
                case "_CPUAddressWidth":
                    return loadCPUAddressWidth(node);
                case "_SystemVendor":
                    return loadSystemVendor(node);
            }

            // An unknown name gives null. Both callers check isRuleName first, so a name that
            // reaches here is always in methodsNames.
            return null;
        }		


        private static DescElement loadDesc(XmlNode node)
        {
            DescElement desc = null;
            if (node == null) return null;
            desc = new DescElement();
            try
            {
                // No English fallback applies here: a missing or unknown id leaves Id as a new
                // DescElement has it.
                desc.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
            }
            catch (ArgumentException)
            {
            }

            desc.Value = node.InnerText;
            return desc;
        }


        private static TextElement loadText(XmlNode node)
        {
            TextElement desc = null;
            if (node == null) return null;
            desc = new TextElement();
            try
            {
                // As in loadDesc, a missing or unknown id is left unset rather than defaulted; the
                // text goes to Desc.
                desc.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
            }
            catch (ArgumentException)
            {
            }
            desc.Desc = node.InnerText;

            return desc;
        }

        /// <summary>
        /// Loads a array of cmlines with all the cmdlines array elements in the node paramater.
        /// </summary>
        /// <param name="childs"></param>
        /// <returns></returns>
        private static CmdlineElement[] loadCmdlineList(XmlNodeList childs)
        {
            CmdlineElement[] cmdlines = null;
            // Returns null only for a null list. Otherwise it returns the Cmdline entries,
            // compacted like the Desc lists.
            if (childs != null)
            {
                CmdlineElement[] temp = new CmdlineElement[childs.Count];
                int cont = 0;
                foreach (XmlNode child in childs)
                {
                    if (child.Name.Equals("Cmdline"))
                        temp[cont++] = loadCmdline(child);
                }
                if (cont == childs.Count)
                    cmdlines = temp;
                else
                {
                    cmdlines = new CmdlineElement[cont];
                    Misc.CopyArray(temp, cmdlines);
                }
            }
            return cmdlines;

        }

        private static CmdlineElement loadCmdline(XmlNode node)
        {
            CmdlineElement cmd = null;
            if (node == null) return null;
            cmd = new CmdlineElement();

            try
            {
                // Unlike loadDesc and loadText, a missing or unknown id falls back to English
                // here.
                cmd.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
            }
            catch (ArgumentException)
            {
                //Set English as default
                cmd.Id = Language.EN;
            }

            //check for null objects
            string userContext = getAttribute(node, "context");
            // A context of "user" in any letter case marks the command to run in user context. A
            // missing attribute or any other value gives false.
            if (userContext != null && userContext.ToUpper().CompareTo("USER") == 0)
            {
                cmd.UserContext = true;
            }
            else
            {
                cmd.UserContext = false;
            }

            cmd.Commad = node.InnerText;
            return cmd;
        }

        private static INFCmdElement loadINFCmd(XmlNode node)
        {
            INFCmdElement infCmd = null;
            if (node == null) return null;
            infCmd = new INFCmdElement();

            XmlNode[] elements = getElementsList(node,
                new string[] { "INFfile", "Mfg" });

            // Unlike the other loaders, id is parsed without a fallback. A missing or unknown id
            // on an INFCmd therefore throws and ends the whole load through Load's handler.
            infCmd.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);

            if (elements != null)
            {
                infCmd.INFfile = (elements[0] == null) ? null : elements[0].InnerText;
                infCmd.MFG = (elements[1] == null) ? null : elements[1].InnerText;
            }

            System.Collections.ArrayList devArray = new System.Collections.ArrayList();

            // Every DeviceDesc child is kept as plain text, in document order.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name.Equals("DeviceDesc"))
                    devArray.Add(child.InnerText);
            }


            string[] aux = new string[devArray.Count];
            for (int i = 0; i < aux.Length; i++)
                aux[i] = devArray[i] as string;

            infCmd.DeviceDesc = aux;

            return infCmd;
        }

        /// <summary>
        /// Returns a FileList object with all the file entries in node parameter.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static FileList loadFileList(XmlNode node, FileListType type)
        {
            FileList fileList = null;
            // Returns null when the list element is absent. Default is set only when the attribute
            // is present and names a known language.
            if (node != null)
            {
                fileList = new FileList(type);
                try
                {
                    if (getAttribute(node, "default") != null)
                    {
                        fileList.Default =
                            (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
                    }
                }
                catch (ArgumentException)
                {
                }

                int cont = 0;
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Entries are stored through the FileList indexer at consecutive positions 0,
                    // 1, 2 and so on, counting only the children named File.
                    if (String.Compare(child.Name, "File") == 0) fileList[cont++] = loadFile(child);
                }
            }
            return fileList;
        }

        private static FileElement loadFile(XmlNode node)
        {
            FileElement file = null;
            if (node != null)
            {
                file = new FileElement();

                // Indexes follow this order: Name 0, CRC 1, Size 2.
                XmlNode[] elements = getElementsList(node, new string[]{"Name", "CRC", "Size"});

                try
                {
                    if (getAttribute(node, "id") != null)
                    {
                        file.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
                    }
                }
                catch (ArgumentException)
                {
                }

                // Without a Name child only Id can be set, and IsExist keeps the value a new
                // FileElement starts with.
                file.Name = (elements[0] == null) ? null : elements[0].InnerText;
                if (elements[0] != null)
                {
                    //there are three flows
                    // 1) <Name>, <CRC> and <Size>
                    // 2) <Name> and <Size>
                    // 3) <Name>, <CRC> and no <Size>    <- Compatibility

                    if (elements[1] != null && elements[2] != null)// Exists Name, CRC and Size
                    {
                        file.CRC = elements[1].InnerText;
                        // An empty Size text gives -1. Any other text goes through Int64.Parse,
                        // which throws on non-numeric text and ends the load through Load's
                        // handler.
                        file.Size = ((elements[2].InnerText) == "") ? -1 : Int64.Parse(elements[2].InnerText);
                        file.IsExist = RMLicenseCRCSizeType.Exist;
                    }
                    else
                        if (elements[1] == null && elements[2] != null)// only exist Name and Size
                        {
                            file.Size = ((elements[2].InnerText) == "") ? -1 : Int64.Parse(elements[2].InnerText);
                            file.IsExist = RMLicenseCRCSizeType.SizeExist;
                        }
                        else
                            if (elements[1] != null && elements[2] == null)// only exist Name and CRC
                            {
                                file.CRC = elements[1].InnerText;
                                file.IsExist = RMLicenseCRCSizeType.CRCExist;
                            }
                            else
                            {
                                file.IsExist = RMLicenseCRCSizeType.None;// only exists File name
                            }
                }
            }
            return file;
        }

        /// <summary>
        /// Returns an array with elements of the child nodes of the node parameter
        /// which are in the elementsName array. 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="elementNames"></param>
        /// <returns></returns>
        private static XmlNode[] getElementsList(XmlNode node, string[] elementNames)
        {

            // The result runs parallel to elementNames: for each name, the first direct child with
            // exactly that name, or null. Later duplicates are ignored. For names Key and
            // ValueName with only ValueName present, the result is [null, that node].
            XmlNode[] elements = new XmlNode[elementNames.Length];
            XmlNodeList childs = node.ChildNodes;

            for (int i = 0; i < elementNames.Length; i++)
            {
                for (int j = 0; j < childs.Count; j++)
                {
                    if (elementNames[i].Equals(childs[j].Name))
                    {
                        elements[i] = childs[j];
                        break;
                    }
                }
            }

            return elements;
        }

        private static string[] getSeverityOverrideCommentList(XmlNode node)
        {
            // Walks forward over the following siblings, collecting comment text until the first
            // non-comment. If that node is an element other than SeverityOverride, the comments
            // are discarded; otherwise they are kept. For Severity, comment a, comment b,
            // SeverityOverride the result is ["a", "b"]; for Severity, comment a, Vendor it is
            // empty.
            string[] list = new string[0];

            System.Collections.ArrayList listArray = new System.Collections.ArrayList();

            if (node != null)
            {
                while (node.NextSibling != null)
                {
                    node = node.NextSibling;
                    if (node.NodeType == XmlNodeType.Comment)
                    {
                        listArray.Add(node.Value);
                    }
                    else
                    {
                        if (node.NodeType == XmlNodeType.Element && node.Name != "SeverityOverride")
                        {
                            listArray = new System.Collections.ArrayList();
                        }
                        break;
                    }
                }
                list = listArray.ToArray(typeof(string)) as string[];
            }
            return list;
        }

        /// <summary>
        /// Returns the comments that precede the node.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static string[] getNodeCommentList(XmlNode node)
        {
            // Walks backward over the preceding siblings while they are comments, then reverses
            // the list so it is in document order. Comment a, comment b, then the node gives ["a",
            // "b"]. Any non-comment sibling ends the run, so only the comments directly adjacent
            // to the node are taken.
            string[] list = new string[0];

            System.Collections.ArrayList listArray = new System.Collections.ArrayList();

            if (node != null)
            {
                while (node.PreviousSibling != null)
                {
                    node = node.PreviousSibling;
                    if (node.NodeType == XmlNodeType.Comment)
                    {
                        listArray.Add(node.Value);
                    }
                    else
                    {
                        break;
                    }
                }
                listArray.Reverse();
                list = listArray.ToArray(typeof(string)) as string[];
            }
            return list;
        }
        /// <summary>
        /// Returns true only when the parent is an Or whose element children are all _PnPID or all
        /// _FileExists. Mixed children, any other element, a non-Or parent or a missing parent all
        /// give false.
        /// </summary>
        public static bool hasOrNode(XmlNode node)
        {
            bool flag = true;
            string currentNodeType = "";
            if (node != null)
            {
                if (node.ParentNode != null)
                {
                    XmlNode parentNode = node.ParentNode;
                    if (parentNode.Name == "Or")
                    {
                        foreach (XmlNode child in parentNode.ChildNodes)
                        {
                            if (child.NodeType == XmlNodeType.Element)
                            {
                                currentNodeType = child.Name;
                                if (child.Name != "_PnPID" && child.Name != "_FileExists")
                                {
                                    flag = false;
                                    break;
                                }
                            }
                        }
                        // currentNodeType holds the name of the last element the first loop
                        // checked. When it is _PnPID, every element must be _PnPID; otherwise no
                        // element may be _PnPID. An Or with _FileExists then _PnPID ends on _PnPID
                        // and fails here on the _FileExists.
                        if (currentNodeType == "_PnPID")
                        {
                            foreach (XmlNode child in parentNode.ChildNodes)
                            {
                                if (child.Name != "_PnPID" && child.NodeType == XmlNodeType.Element)
                                {
                                    flag = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (XmlNode child in parentNode.ChildNodes)
                                if (child.Name == "_PnPID" && child.NodeType == XmlNodeType.Element)
                                {
                                    flag = false;
                                    break;
                                }
                        }
                    }
                    else
                        flag = false;
                }
                else
                    flag = false;
            }

            return flag;
        }

        private static string[] getOrNodeCommentList(XmlNode node)
        {
            // Returns the comments directly before the parent element, that is before the
            // enclosing Or. The result is empty when either the node or its parent is null.
            string[] list = new string[0];
            if (node != null)
            {
                XmlNode parentNode = node.ParentNode;
                System.Collections.ArrayList listArray = new System.Collections.ArrayList();
                if (parentNode != null)
                    list = getNodeCommentList(parentNode);
            }
            return list;

        }

        /// <summary>
        /// Gets the value of a node attribute.
        /// Return null if the atribute does not exist.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        private static string getAttribute(XmlNode node, string attributeName)
        {
            // Lookup is by exact attribute name. node.Attributes is read without a check, so the
            // node is expected to be an element.
            XmlAttributeCollection attributes = node.Attributes;
            if (attributes.GetNamedItem(attributeName) != null)
            {
                return attributes.GetNamedItem(attributeName).Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets an attribute with language value.
        /// Language.EN is the default value.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        private static Language getLanguageAttribute(XmlNode node, string attributeName)
        {
            // Returns English when the attribute is missing or names no Language member; matching
            // ignores case.
            string attributeValue = getAttribute(node, attributeName);
            Language language = Language.EN;
            if (attributeValue != null)
            {
                try
                {
                    language = (Language)Enum.Parse(language.GetType(), attributeValue, true);
                }
                catch (ArgumentException)
                {
                }
            }
            return language;
        }

        private static bool isRuleName(string elementName)
        {
            // Both name tables are compared exactly and case-sensitively.
            return isLogicalEnclosureName(elementName) || isMethodName(elementName);
        }

        private static bool isLogicalEnclosureName(string elementName)
        {
            foreach (string name in logicalEncNames)
            {
                if (elementName.Equals(name))
                    return true;
            }
            return false;
        }

        private static bool isMethodName(string elementName)
        {
            foreach (string name in methodsNames)
            {
                if (elementName.Equals(name))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a DateTime object from a string "YYYY-MM-DD" format
        /// </summary>
        /// <param name="dateStr"></param>
        /// <returns></returns>
        private static DateTime parseDateString(string dateStr)
        {
            DateTime date = new DateTime();
            try
            {
                // DateTime.Parse follows the current culture's rules. Null or unparseable text is
                // swallowed and the default DateTime (DateTime.MinValue) comes back, so a bad date
                // cannot be told apart by value from a date that was never read.
                date = DateTime.Parse(dateStr);
            }
            catch (System.Exception)
            {
            }
            return date;
        }

        /// <summary>
        /// Gets the text array from a list with
        /// elements with a same name.
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private static string[] getTextFromElements(XmlNodeList nodeList, string elementName)
        {
            string[] childValues = null;
            // Returns null for a null list or name. Otherwise it returns the texts of the children
            // whose name compares equal, compacted, as an empty array when none match.
            if (nodeList != null && elementName != null)
            {
                string[] tmp = new string[nodeList.Count];
                int count = 0;
                foreach (XmlNode node in nodeList)
                {
                    if (node.Name.CompareTo(elementName) == 0)
                    {
                        tmp[count++] = node.InnerText;
                    }
                }
                // The scratch array is reused only when every node matched. Otherwise Array.Copy
                // moves the first count texts into an exact-size array.
                if (count == nodeList.Count)
                    childValues = tmp;
                else
                {
                    childValues = new string[count];
                    Array.Copy(tmp, 0, childValues, 0, count);
                }
            }
            return childValues;

        }

        private static string getTextFromElement(XmlNode node)
        {
            string childValues = null;
            // Returns the node's full text, or null for a null node.
            if (node != null)
            {
                childValues = node.InnerText;
            }
            return childValues;

        }

        /// <summary>
        /// Gets the language list of child nodes with element a name.
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private static Language[] getLanguageFromElements(XmlNodeList nodeList, string elementName)
        {
            Language[] languages = null;
            // Each matching child's text is parsed ignoring case, and unrecognised values are
            // skipped. The result can therefore be shorter than the number of matching children:
            // "EN", "xx", "FR" gives [EN, FR].
            if (nodeList != null && elementName != null)
            {
                Language[] tmp = new Language[nodeList.Count];
                int count = 0;
                foreach (XmlNode node in nodeList)
                {
                    if (node.Name.Equals(elementName))
                    {
                        try
                        {
                            Language lang = (Language)Enum.Parse(Language.EN.GetType(), node.InnerText, true);
                            tmp[count++] = lang;
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }

                // Same compaction pattern as getTextFromElements, copying the first count entries
                // by hand.
                if (count == nodeList.Count)
                    languages = tmp;
                else
                {
                    languages = new Language[count];
                    for (int i = 0; i < languages.Length; i++)
                    {
                        languages[i] = tmp[i];
                    }
                }

            }
            return languages;

        }

        private static Language[] getOsLanguages(XmlNodeList nodeList)
        {
            string elementName = "Lang";
            Language[] languages = null;
            // Lang children are parsed ignoring case, and unparseable ones are dropped. A "*" text
            // returns the static languages table at once, discarding entries already collected and
            // ignoring the ones after it.
            if (nodeList != null)
            {
                System.Collections.ArrayList osLanguages = new
                    System.Collections.ArrayList();
                foreach (XmlNode node in nodeList)
                {
                    if (String.Compare(node.Name, elementName) == 0)
                    {
                        try
                        {
                            if (String.Compare(node.InnerText, "*") == 0)
                                return XmlPackageReader.languages;
                            else
                            {
                                Language lang = (Language)Enum.Parse
                                    (Language.EN.GetType(), node.InnerText, true);
                                osLanguages.Add(lang);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
                // ToArray with the Language type produces a typed Language array. It is empty when
                // no entry parsed, and null only when the node list itself was null.
                languages = osLanguages.ToArray(Language.EN.GetType())
                    as Language[];
            }
            return languages;

        }


	}
}
