using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Writes the descriptor model as XML, in the form XmlPackageReader reads.
	/// Null members are left out.
	/// </summary>
	internal class XmlPackageWriter
	{
		#region attributes

		private static ILogger logger;

		/// <summary>
		/// The date form the reader parses.
		/// </summary>
		private const string dateFormat = "yyyy-MM-dd";

		#endregion

		#region properties

		public static ILogger Logger
		{
			set
			{
				if (value == null)
				{
					throw new NullReferenceException("The logger can not be null");
				}
				logger = value;
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Writes the XML declaration and the whole package. The version processing
		/// instruction is left to XmlEngine.
		/// </summary>
		public static void Write(PackageElement package, XmlTextWriter writer)
		{
			if (package == null)
			{
				throw new NullReferenceException("The package is null");
			}
			log("Writing Document");
			writer.WriteStartDocument();
			writePackage(package, writer);
			writer.WriteEndDocument();
		}

		/// <summary>
		/// Writes any element, with the comments the reader keeps for it.
		/// </summary>
		internal static void writeElement(IElement element, XmlTextWriter writer)
		{
			if (element == null)
				return;

			if (element is IRule)
			{
				writeRule((IRule)element, writer);
				return;
			}

			switch (element)
			{
				case PackageElement package: writePackage(package, writer); break;
				case TitleElement title: writeTitle(title, writer); break;
				case SummaryElement summary: writeSummary(summary, writer); break;
				case URLElement url: writeURL(url, writer); break;
				case DetectVersionElement detectVersion: writeDetectVersion(detectVersion, writer); break;
				case SeverityElement severity: writeSeverity(severity, writer); break;
				case SeverityOverrideElement severityOverride: writeSeverityOverride(severityOverride, writer); break;
				case VendorElement vendor: writeText("Vendor", vendor.VendorValue, writer); break;
				case ExtractCommandElement extractCommand: writeText("ExtractCommand", extractCommand.Command, writer); break;
				case ReleaseDateElement releaseDate: writeText("ReleaseDate", formatDate(releaseDate.Date), writer); break;
				case DiskSpaceNeededElement diskSpace:
					writeText("DiskSpaceNeeded", diskSpace.Space.ToString(CultureInfo.InvariantCulture), writer); break;
				case RebootElement reboot: writeReboot(reboot, writer); break;
				case TargetAppsElement targetApps: writeTargetApps(targetApps, writer); break;
				case PreloadElement preload: writePreload(preload, writer); break;
				case InstallElement install: writeInstall(install, writer); break;
				case ManualInstallElement manualInstall: writeManualInstall(manualInstall, writer); break;
				case UninstallElement uninstall: writeUninstall(uninstall, writer); break;
				case DetectInstallElement detectInstall:
					writeRuleHolder("DetectInstall", detectInstall.Comment, detectInstall.Rule, writer); break;
				case DependenciesElement dependencies:
					writeRuleHolder("Dependencies", dependencies.Comment, dependencies.Rule, writer); break;
				case FilesElement files: writeFiles(files, writer); break;
				case ExtrasImagesElement images: writeImageFiles(images, writer); break;
				case PublishingInfoElement publishingInfo: writePublishingInfo(publishingInfo, writer); break;
				case DescElement desc: writeDesc(desc.Id, desc.Value, writer); break;
				case TextElement text: writeDesc(text.Id, text.Desc, writer); break;
				case UrlTextElement urlText: writeDesc(urlText.Id, urlText.Desc, writer); break;
				case CmdlineElement cmdline: writeCmdline(cmdline, writer); break;
				case INFCmdElement infCmd: writeINFCmd(infCmd, writer); break;
				case FileElement file: writeFile(file, writer); break;
				case DeviceElement device: writeDevice(device, writer); break;
				default:
					throw new PackageConversionException("Unknown element: " + element.ElementName);
			}
		}

		#endregion

		#region package

		/// <summary>
		/// Writes only the elements the current descriptor version reads; an unknown
		/// version writes them all.
		/// </summary>
		private static void writePackage(PackageElement package, XmlTextWriter writer)
		{
			string version = PCDDescriptorVersionValue.Instance.PCDDescriptorVersion;
			bool is230X = version == "230X" || version == "230x";
			bool known = is230X || version == "230" || version == "229" || version == "200";
			bool withSummary = !known || is230X || version == "230";
			bool withInstall = !known || !is230X;
			bool withExtras = !known || is230X;

			log("Writing Package Elements");
			writeComments(package.Comment, writer);
			writer.WriteStartElement("Package");
			writeAttribute("name", package.Name, writer);
			writeAttribute("id", package.Id, writer);
			writeAttribute("version", package.Version, writer);
			writeAttribute("priority", package.Priority, writer);
			writer.WriteAttributeString("hide", package.Hide ? "true" : "false");

			writeElement(package.Title, writer);
			if (withSummary) writeElement(package.Summary, writer);
			if (withExtras) writeElement(package.Url, writer);
			if (withInstall) writeElement(package.DetectVersion, writer);
			writeElement(package.Severity, writer);
			writeElement(package.SeverityOverride, writer);
			writeElement(package.Vendor, writer);
			writeElement(package.ReleaseDate, writer);
			if (withInstall) writeElement(package.DiskSpaceNeeded, writer);
			writeElement(package.Reboot, writer);
			writeElement(package.TargetApps, writer);
			writeElement(package.Preload, writer);
			if (withInstall) writeElement(package.Install, writer);
			if (withInstall) writeElement(package.ManualInstall, writer);
			writeElement(package.Uninstall, writer);
			writeElement(package.ExtractCommand, writer);
			writeElement(package.DetectInstall, writer);
			writeElement(package.Dependencies, writer);
			writeElement(package.Files, writer);
			if (withExtras) writeElement(package.ExtrasImages, writer);
			writeElement(package.PublishingInfo, writer);

			writer.WriteEndElement();
		}

		private static void writeTitle(TitleElement title, XmlTextWriter writer)
		{
			writer.WriteStartElement("Title");
			writer.WriteAttributeString("default", title.Default.ToString());
			if (title.Descs != null)
				foreach (DescElement desc in title.Descs)
					writeElement(desc, writer);
			writer.WriteEndElement();
		}

		private static void writeSummary(SummaryElement summary, XmlTextWriter writer)
		{
			writer.WriteStartElement("Summary");
			writer.WriteAttributeString("default", summary.Default.ToString());
			if (summary.Descs != null)
				foreach (TextElement desc in summary.Descs)
					writeElement(desc, writer);
			writer.WriteEndElement();
		}

		private static void writeURL(URLElement url, XmlTextWriter writer)
		{
			writer.WriteStartElement("URL");
			writer.WriteAttributeString("default", url.Default.ToString());
			if (url.Descs != null)
				foreach (UrlTextElement desc in url.Descs)
					writeElement(desc, writer);
			writer.WriteEndElement();
		}

		private static void writeDesc(Language id, string text, XmlTextWriter writer)
		{
			writer.WriteStartElement("Desc");
			writer.WriteAttributeString("id", id.ToString());
			writer.WriteString(text ?? "");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the entries of the array that matches the type, as the reader reads only that one.
		/// </summary>
		private static void writeDetectVersion(DetectVersionElement detectVersion, XmlTextWriter writer)
		{
			writer.WriteStartElement("DetectVersion");
			writer.WriteAttributeString("type", detectVersion.Type.ToString());
			switch (detectVersion.Type)
			{
				case DetectVersionType.File:
					foreach (DetectVersionElement.FileVersion file in detectVersion.DetectFileVersion)
					{
						writer.WriteStartElement("File");
						writeAttribute("redirect", file.Redirect, writer);
						writer.WriteString(file.FilePath ?? "");
						writer.WriteEndElement();
					}
					break;
				case DetectVersionType.Inf:
					foreach (DetectVersionElement.InfVersion inf in detectVersion.DetectInfVersion)
						writer.WriteElementString("_PnPID", inf.PnPID ?? "");
					break;
				case DetectVersionType.Registry:
					foreach (DetectVersionElement.RegistryVersion registry in detectVersion.DetectRegistryVersion)
					{
						writer.WriteStartElement("Registry");
						writeAttribute("redirect", registry.Redirect, writer);
						writeText("Key", registry.Key, writer);
						writeText("ValueName", registry.ValueName, writer);
						writer.WriteEndElement();
					}
					break;
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The comments kept after Severity follow it, before SeverityOverride.
		/// </summary>
		private static void writeSeverity(SeverityElement severity, XmlTextWriter writer)
		{
			writer.WriteStartElement("Severity");
			writer.WriteAttributeString("type", ((int)severity.Type).ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
			writeComments(severity.SeverityOverridecomment, writer);
		}

		private static void writeSeverityOverride(SeverityOverrideElement severityOverride, XmlTextWriter writer)
		{
			writer.WriteStartElement("SeverityOverride");
			writer.WriteAttributeString("type", ((int)severityOverride.Type).ToString(CultureInfo.InvariantCulture));
			writeElement(severityOverride.Rule, writer);
			writer.WriteEndElement();
		}

		private static void writeReboot(RebootElement reboot, XmlTextWriter writer)
		{
			writer.WriteStartElement("Reboot");
			writer.WriteAttributeString("type", ((int)reboot.Type).ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}

		private static void writeTargetApps(TargetAppsElement targetApps, XmlTextWriter writer)
		{
			writer.WriteStartElement("TargetApps");
			writeTextList("Name", targetApps.Names, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The kept inner XML is written back as it is.
		/// </summary>
		private static void writePreload(PreloadElement preload, XmlTextWriter writer)
		{
			writer.WriteStartElement("Preload");
			if (preload.Comment != null)
				writer.WriteRaw(preload.Comment);
			writer.WriteEndElement();
		}

		#endregion

		#region install and uninstall

		/// <summary>
		/// rc is written when set, else rcfailure; inf writes INFCmd children, the other types Cmdline.
		/// </summary>
		private static void writeInstall(InstallElement install, XmlTextWriter writer)
		{
			writer.WriteStartElement("Install");
			writer.WriteAttributeString("type", install.Type.ToString());
			writer.WriteAttributeString("default", install.Default.ToString());
			if (install.RC != null)
				writer.WriteAttributeString("rc", install.RC);
			else
				writeAttribute("rcfailure", install.RCfailure, writer);

			if (install.Type == InstallType.inf)
			{
				if (install.INFCmd != null)
					foreach (INFCmdElement infCmd in install.INFCmd)
						writeElement(infCmd, writer);
			}
			else
				writeCmdlineList(install.Cmdline, writer);
			writer.WriteEndElement();
		}

		private static void writeManualInstall(ManualInstallElement manualInstall, XmlTextWriter writer)
		{
			writer.WriteStartElement("ManualInstall");
			writer.WriteAttributeString("type", manualInstall.Type.ToString());
			writer.WriteAttributeString("default", manualInstall.Default.ToString());
			writeCmdlineList(manualInstall.Cmdline, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// A NULLTYPE default is written as no default attribute.
		/// </summary>
		private static void writeUninstall(UninstallElement uninstall, XmlTextWriter writer)
		{
			writer.WriteStartElement("Uninstall");
			writer.WriteAttributeString("type", uninstall.Type.ToString());
			if (uninstall.Default != Language.NULLTYPE)
				writer.WriteAttributeString("default", uninstall.Default.ToString());
			writeAttribute("rc", uninstall.RC, writer);

			if (uninstall.Type == UninstallType.inf)
				writeTextList("PnPID", uninstall.PNPID, writer);
			else if (uninstall.Type == UninstallType.arp)
				writeTextList("Command", uninstall.Command, writer);
			else
				writeCmdlineList(uninstall.Cmdline, writer);
			writer.WriteEndElement();
		}

		private static void writeCmdlineList(CmdlineElement[] cmdlines, XmlTextWriter writer)
		{
			if (cmdlines != null)
				foreach (CmdlineElement cmdline in cmdlines)
					writeElement(cmdline, writer);
		}

		private static void writeCmdline(CmdlineElement cmdline, XmlTextWriter writer)
		{
			writer.WriteStartElement("Cmdline");
			writer.WriteAttributeString("id", cmdline.Id.ToString());
			if (cmdline.UserContext)
				writer.WriteAttributeString("context", "user");
			writer.WriteString(cmdline.Commad ?? "");
			writer.WriteEndElement();
		}

		private static void writeINFCmd(INFCmdElement infCmd, XmlTextWriter writer)
		{
			writer.WriteStartElement("INFCmd");
			writer.WriteAttributeString("id", infCmd.Id.ToString());
			writeText("INFfile", infCmd.INFfile, writer);
			writeText("Mfg", infCmd.MFG, writer);
			writeTextList("DeviceDesc", infCmd.DeviceDesc, writer);
			writer.WriteEndElement();
		}

		#endregion

		#region files and publishing

		private static void writeFiles(FilesElement files, XmlTextWriter writer)
		{
			writer.WriteStartElement("Files");
			writeFileList("Installer", files.Installers, writer);
			writeFileList("Readme", files.Readmes, writer);
			writeFileList("License", files.Licenses, writer);
			writeFileList("External", files.Externals, writer);
			writer.WriteEndElement();
		}

		private static void writeFileList(string name, FileList list, XmlTextWriter writer)
		{
			if (list == null)
				return;
			writer.WriteStartElement(name);
			if (list.Default != Language.NULLTYPE)
				writer.WriteAttributeString("default", list.Default.ToString());
			foreach (FileElement file in list)
				writeElement(file, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only File children, since the reader takes every child of ImageFiles as a File.
		/// </summary>
		private static void writeImageFiles(ExtrasImagesElement images, XmlTextWriter writer)
		{
			writer.WriteStartElement("ImageFiles");
			writer.WriteAttributeString("default", images.Default.ToString());
			if (images.ImageFiles != null)
				foreach (FileElement file in images.ImageFiles)
					writeElement(file, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// IsExist picks the CRC and Size children; a Size of -1 is written empty.
		/// Without a Name neither is written, as the reader then reads neither.
		/// </summary>
		private static void writeFile(FileElement file, XmlTextWriter writer)
		{
			writer.WriteStartElement("File");
			writer.WriteAttributeString("id", file.Id.ToString());
			if (file.Name != null)
			{
				writer.WriteElementString("Name", file.Name);
				bool crc = file.IsExist == RMLicenseCRCSizeType.Exist || file.IsExist == RMLicenseCRCSizeType.CRCExist;
				bool size = file.IsExist == RMLicenseCRCSizeType.Exist || file.IsExist == RMLicenseCRCSizeType.SizeExist;
				if (crc)
					writer.WriteElementString("CRC", file.CRC ?? "");
				if (size)
					writer.WriteElementString("Size", file.Size == -1 ? "" : file.Size.ToString(CultureInfo.InvariantCulture));
			}
			writer.WriteEndElement();
		}

		private static void writePublishingInfo(PublishingInfoElement publishingInfo, XmlTextWriter writer)
		{
			writer.WriteStartElement("PublishingInfo");
			if (publishingInfo.MTMs != null)
			{
				writer.WriteStartElement("MTMs");
				writeTextList("MTM", publishingInfo.MTMs, writer);
				writer.WriteEndElement();
			}
			if (publishingInfo.OSs != null)
			{
				writer.WriteStartElement("OSs");
				writeTextList("OS", publishingInfo.OSs, writer);
				writer.WriteEndElement();
			}
			if (publishingInfo.OSLangs != null)
			{
				writer.WriteStartElement("OSLangs");
				foreach (Language lang in publishingInfo.OSLangs)
					writer.WriteElementString("OSLang", lang.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		#endregion

		#region rules

		private static void writeRuleHolder(string name, string[] comment, IRule rule, XmlTextWriter writer)
		{
			writeComments(comment, writer);
			writer.WriteStartElement(name);
			writeElement(rule, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a rule preceded by its comments.
		/// </summary>
		private static void writeRule(IRule rule, XmlTextWriter writer)
		{
			switch (rule)
			{
				case AndElement and:
					writeComments(and.Comment, writer);
					writeEnclosure("And", and.Rules, writer);
					break;
				case OrElement or:
					writeComments(orComments(or), writer);
					writeEnclosure("Or", or.Rules, writer);
					break;
				case NotElement not:
					writeComments(not.Comment, writer);
					writer.WriteStartElement("Not");
					if (not.Rules != null && not.Rules.Count > 0)
						writeElement(not.Rules[0], writer);
					writer.WriteEndElement();
					break;
				case _AddRemoveProgramsElement arp:
					writeListRule("_AddRemovePrograms", arp.Comment, "Id", arp.Id, writer);
					break;
				case _BiosElement bios:
					writeListRule("_Bios", bios.Comment, "Level", bios.Level, writer);
					break;
				case _BiosDateElement biosDate:
					writeComments(biosDate.Comment, writer);
					writer.WriteStartElement("_BiosDate");
					if (biosDate.Date != null)
						foreach (DateTime date in biosDate.Date)
							writer.WriteElementString("Date", formatDate(date));
					writer.WriteEndElement();
					break;
				case _CoreqElement coreq:
					writeComments(coreq.Comment, writer);
					writer.WriteStartElement("_Coreq");
					writeAttribute("name", coreq.Name, writer);
					writeLevelOrVersion(coreq.Level, coreq.Version, writer);
					writer.WriteEndElement();
					break;
				case _CPUElement cpu:
					writeListRule("_CPUAddressWidth", cpu.Comment, "AddressWidth", cpu.CPUTypes, writer);
					break;
				case _DriverElement driver:
					writeComments(driver.Comment, writer);
					writer.WriteStartElement("_Driver");
					writeText("File", driver.File, writer);
					writeText("ServiceName", driver.ServiceName, writer);
					if (driver.HasDate)
						writer.WriteElementString("Date", formatDate(driver.Date));
					writeLevelOrVersion(driver.Level, driver.Version, writer);
					writer.WriteEndElement();
					break;
				case _EmbeddedControllerVersionElement ecVersion:
					writeComments(ecVersion.Comment, writer);
					writer.WriteStartElement("_EmbeddedControllerVersion");
					writeTextList("Level", ecVersion.Level, writer);
					writeTextList("Version", ecVersion.Version, writer);
					writer.WriteEndElement();
					break;
				case _ExternalDetectionElement external:
					writeComments(external.Comment, writer);
					writer.WriteStartElement("_ExternalDetection");
					writeAttribute("rc", external.RC, writer);
					writer.WriteString(external.Value ?? "");
					writer.WriteEndElement();
					break;
				case _FileDateElement fileDate:
					writeFileDate(fileDate, writer);
					break;
				case _FileVersionElement fileVersion:
					writeComments(fileVersion.Comment, writer);
					writer.WriteStartElement("_FileVersion");
					writeText("File", fileVersion.File, writer);
					writeLevelOrVersion(fileVersion.Level, fileVersion.Version, writer);
					writer.WriteEndElement();
					break;
				case _FileExistsElement fileExists:
					writeComments(fileExists.Comment, writer);
					writer.WriteElementString("_FileExists", fileExists.File ?? "");
					break;
				case _FreeSpaceElement freeSpace:
					writeComments(freeSpace.Comment, writer);
					writer.WriteStartElement("_FreeSpace");
					writeText("Space", freeSpace.DiskSpace, writer);
					writeText("Operator", freeSpace.OperatorFS, writer);
					writer.WriteEndElement();
					break;
				case _HDDElement hdd:
					writeComments(hdd.Comment, writer);
					writer.WriteStartElement("_HDD");
					writeText("Model", hdd.Model, writer);
					writeLevelOrVersion(hdd.Level, hdd.Version, writer);
					writer.WriteEndElement();
					break;
				case _IoctlElement ioctl:
					writeComments(ioctl.Comment, writer);
					writer.WriteStartElement("_Ioctl");
					if (ioctl.Devices != null)
						foreach (DeviceElement device in ioctl.Devices)
							writeElement(device, writer);
					writer.WriteEndElement();
					break;
				case _MemDetectElement memDetect:
					writeComments(memDetect.Comment, writer);
					writer.WriteStartElement("_MemDetect");
					writeText("Size", memDetect.Memory, writer);
					writeText("Operator", memDetect.OperatorMD, writer);
					writer.WriteEndElement();
					break;
				case _OpticalDriveDetectionElement opticalDrive:
					writeComments(opticalDrive.Comment, writer);
					writer.WriteStartElement("_OpticalDriveDetection");
					writeTextList("Type", opticalDrive.DriveType, writer);
					writeTextList("DeviceName", opticalDrive.DeviceName, writer);
					writer.WriteEndElement();
					break;
				case _OSElement os:
					writeListRule("_OS", os.Comment, "OS", os.OsNames, writer);
					break;
				case _OSLangElement osLang:
					writeOSLang(osLang, writer);
					break;
				case _OSNLangElement osnLang:
					writeListRule("_OSNLang", osnLang.Comment, "Lang", osnLang.Langs, writer);
					break;
				case _PnPIDElement pnpID:
					writeComments(pnpID.Comment, writer);
					writer.WriteElementString("_PnPID", pnpID.PnPId ?? "");
					break;
				case _RegistryKeyElement regKey:
					writeListRule("_RegistryKey", regKey.Comment, "Key", regKey.Key, writer);
					break;
				case _RegistryKeyValueElement regKeyValue:
					writeRegistryKeyValue(regKeyValue, writer);
					break;
				case _SupportedSystemsElement supportedSystems:
					writeListRule("_SupportedSystems", supportedSystems.Comment, "System", supportedSystems.System, writer);
					break;
				case _SystemVendorElement systemVendor:
					writeListRule("_SystemVendor", systemVendor.Comment, "Name", systemVendor.Name, writer);
					break;
				default:
					throw new PackageConversionException("Unknown rule: " + rule.ElementName);
			}
		}

		private static void writeEnclosure(string name, RuleList rules, XmlTextWriter writer)
		{
			writer.WriteStartElement(name);
			if (rules != null)
				foreach (IRule rule in rules)
					writeElement(rule, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The reader copies the comments before an Or into the OrComment of its _FileExists
		/// or _PnPID children, so an Or without comments of its own takes its first child's.
		/// </summary>
		private static string[] orComments(OrElement or)
		{
			if (or.Comment != null && or.Comment.Length > 0)
				return or.Comment;
			if (or.Rules != null && or.Rules.Count > 0)
			{
				if (or.Rules[0] is _FileExistsElement)
					return ((_FileExistsElement)or.Rules[0]).OrComment;
				if (or.Rules[0] is _PnPIDElement)
					return ((_PnPIDElement)or.Rules[0]).OrComment;
			}
			return or.Comment;
		}

		private static void writeListRule(string name, string[] comment, string itemName, string[] items, XmlTextWriter writer)
		{
			writeComments(comment, writer);
			writer.WriteStartElement(name);
			writeTextList(itemName, items, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The reader reads Level before Version, so Version is written only without Level.
		/// </summary>
		private static void writeLevelOrVersion(string level, string version, XmlTextWriter writer)
		{
			if (level != null)
				writer.WriteElementString("Level", level);
			else
				writeText("Version", version, writer);
		}

		/// <summary>
		/// Operator BT takes "d1,d2" and TimeZone "a,b"; an empty value stands for an unset pair.
		/// Other operators take one date and one TimeZone.
		/// </summary>
		private static void writeFileDate(_FileDateElement fileDate, XmlTextWriter writer)
		{
			writeComments(fileDate.Comment, writer);
			writer.WriteStartElement("_FileDate");
			writeText("File", fileDate.File, writer);
			bool between = fileDate.OperatorDT != null &&
				String.Compare(fileDate.OperatorDT, "BT", true, CultureInfo.InvariantCulture) == 0;
			if (between)
			{
				if (fileDate.Date != null || fileDate.TimeZone != null)
				{
					writer.WriteStartElement("Date");
					writer.WriteAttributeString("TimeZone",
						(fileDate.TimeZone != null && fileDate.TimeZone.Length >= 2) ?
						fileDate.TimeZone[0].ToString(CultureInfo.InvariantCulture) + "," +
						fileDate.TimeZone[1].ToString(CultureInfo.InvariantCulture) : "");
					if (fileDate.Date != null && fileDate.Date.Length >= 2)
						writer.WriteString(formatDate(fileDate.Date[0]) + "," + formatDate(fileDate.Date[1]));
					writer.WriteEndElement();
				}
			}
			else if (fileDate.Date != null && fileDate.Date.Length > 0)
			{
				writer.WriteStartElement("Date");
				if (fileDate.TimeZone != null && fileDate.TimeZone.Length > 0)
					writer.WriteAttributeString("TimeZone", fileDate.TimeZone[0].ToString(CultureInfo.InvariantCulture));
				writer.WriteString(formatDate(fileDate.Date[0]));
				writer.WriteEndElement();
			}
			writeText("Operator", fileDate.OperatorDT, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The full language list, as XmlPackageReader returns it for "*", is written as "*".
		/// </summary>
		private static void writeOSLang(_OSLangElement osLang, XmlTextWriter writer)
		{
			writeComments(osLang.Comment, writer);
			writer.WriteStartElement("_OSLang");
			if (osLang.Langs != null)
			{
				if (Misc.CompareArrays(osLang.Langs.Cast<object>().ToArray(), XmlPackageReader.languages.Cast<object>().ToArray()))
					writer.WriteElementString("Lang", "*");
				else
					foreach (Language lang in osLang.Langs)
						writer.WriteElementString("Lang", lang.ToString());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only one of KeyValue, Level and Version, in the order the reader prefers them.
		/// </summary>
		private static void writeRegistryKeyValue(_RegistryKeyValueElement regKeyValue, XmlTextWriter writer)
		{
			writeComments(regKeyValue.Comment, writer);
			writer.WriteStartElement("_RegistryKeyValue");
			writer.WriteAttributeString("type", regKeyValue.Type.ToString());
			writeText("Key", regKeyValue.Key, writer);
			writeText("KeyName", regKeyValue.KeyName, writer);
			if (regKeyValue.KeyValue != null)
				writer.WriteElementString("KeyValue", regKeyValue.KeyValue);
			else
				writeLevelOrVersion(regKeyValue.Level, regKeyValue.Version, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// index is written only when the device has one.
		/// </summary>
		private static void writeDevice(DeviceElement device, XmlTextWriter writer)
		{
			writer.WriteStartElement("Device");
			writer.WriteAttributeString("type", device.Type.ToString());
			if (device.HasIndex)
				writer.WriteAttributeString("index", device.Index.ToString(CultureInfo.InvariantCulture));
			writer.WriteString(device.Parameter ?? "");
			writer.WriteEndElement();
		}

		#endregion

		#region helpers

		private static void writeText(string name, string value, XmlTextWriter writer)
		{
			if (value != null)
				writer.WriteElementString(name, value);
		}

		private static void writeTextList(string name, string[] values, XmlTextWriter writer)
		{
			if (values != null)
				foreach (string value in values)
					writer.WriteElementString(name, value ?? "");
		}

		private static void writeAttribute(string name, string value, XmlTextWriter writer)
		{
			if (value != null)
				writer.WriteAttributeString(name, value);
		}

		private static void writeComments(string[] comments, XmlTextWriter writer)
		{
			if (comments != null)
				foreach (string comment in comments)
					if (comment != null)
						writer.WriteComment(comment);
		}

		private static string formatDate(DateTime date)
		{
			return date.ToString(dateFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The logger is optional here: ToString() writes without one.
		/// </summary>
		private static void log(string message)
		{
			if (logger != null)
				logger.Information(message);
		}

		#endregion
	}
}
