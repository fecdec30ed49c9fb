/*
 * Wraps a package descriptor for loading, validating, filling in file metadata and saving, and
 * passes the XML work to XmlEngine. Setting File also records its directory, which FillFileInfo
 * uses to find each listed file and store its SHA1 and size. The logger must be set before
 * loading, saving or validating, since those methods log without checking it. Setting the logger
 * also hands it to the XML engine, reader and writer.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Telrevex.Util;
using Telrevex.XmlPackageProcessor.Util;
using Telrevex.Log;
using System.IO;

namespace Telrevex.XmlPackageProcessor
{
	public class PackageProcessor : System.ComponentModel.Component
	{

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		private string file, path, schema;
		private PackageElement package;
		private ILogger logger;
		
		public PackageProcessor(System.ComponentModel.IContainer container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();

		}

		public PackageProcessor() {
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion
		
		public ILogger Logger {
			get { return logger; }
			set { 
				if (value == null) {
					throw new NullReferenceException("The logger can not be null");
				}
				logger = value;
				XmlEngine.Logger = logger;
				XmlPackageReader.Logger = logger;
				XmlPackageWriter.Logger = logger;
			}
		}
		
		public PackageElement Package {
			// Both the getter and the setter route the value through Misc.Clone instead of
			// returning or storing the given reference directly.
			get { return (PackageElement) Misc.Clone(package); }
			set { 
				if (value == null) {
					throw new NullReferenceException("The package value is null");
				}
				package = (PackageElement) Misc.Clone(value);
			}
		}
		
		public string File {
			get { return file; }
			set { 
				if (value == null) {
					throw new NullReferenceException("The file name is null");
				}
				file = value;
				// Keeps path in step with file; for "C:\pkg\desc.xml", FileInfo.Directory.FullName
				// gives "C:\pkg".
				extractPathFromFile();
			}
		}

		public string Schema {
			get { return schema; }
			set { 
				if (value == null) {
					throw new NullReferenceException("The schema path file is null");
				}
				schema = value;
			}
		}

		/// <summary>
		/// Validation runs again on each read. The package is serialized with ToString and checked
		/// against the schema, and a null package gives false.
		/// </summary>
		public bool Valid {
			get { return validate(); }
		}
		
		/// <summary>
		/// Reading this fills CRC and size on each listed file as a side effect.
		/// </summary>
		public bool HasRequireFiles {
			get { return fillFilesInfo(); }
		}
		
		private bool validate() {
			if (package == null)
				new NullReferenceException("The package is null");
			if (schema == null)
				new NullReferenceException("The file name is null");

			logger.Information("Validating the XML Descriptor " + file + " against the schema " + schema);
			bool result = false;
			if (package != null) {
				result = XmlEngine.Validate(package.ToString(), schema);
			}
			return result;
		}
		
		private void extractPathFromFile() {
			if (file != null) {
				FileInfo fi = new FileInfo(file);
				path = fi.Directory.FullName;
			}
		}

		private bool fillFilesInfo() {
			bool result = true;
			if (package.Files != null) {
				// The && short-circuits, so no file after the first missing one is filled. The
				// result is true when Files is null or all lists are empty.
				result = result && fillFileInfoFromList(package.Files.Installers);
				result = result && fillFileInfoFromList(package.Files.Readmes);
				result = result && fillFileInfoFromList(package.Files.Licenses);
				result = result && fillFileInfoFromList(package.Files.Externals);
			}
			return result;
		}

		private bool fillFileInfoFromList(FileList list) {
			bool result = true;
			if (list != null)
				foreach (FileElement f in list)
					result = result && FillFileInfo(f);
			return result;
		}

		public void LoadFromFile() {
			if (file == null) {
				new NullReferenceException("The file name is null");
			}
			logger.Information("Loading XML Descriptor from " + file);
			try {
				package = XmlEngine.LoadPackage(file);
				logger.Information("XML Descriptor loaded");
			} catch (Exception e) {
				package = null;
				logger.Error("Error loading the XML Descriptor", e);
			}
		}

		
		public void SaveToFile() {
			if (file == null) {
				new NullReferenceException("The file name is null");
			}
			logger.Information("Saving XML Descriptor to " + file);
			// Unlike LoadFromFile, exceptions from saving reach the caller.
			XmlEngine.SavePackage(package, file);
			logger.Information("XML Descriptor saved");
		}
		
		public bool FillFileInfo(FileElement fileElement) {
			if (fileElement != null && fileElement.Name != null) {
				// Joins with a backslash; path "C:\pkg" and name "setup.exe" give
				// "C:\pkg\setup.exe". path is null until File is set.
				string fileName = path + "\\" + fileElement.Name;
				// Returns false, leaving the element unchanged, for a null element, a null name or
				// a file that does not exist.
				if (FileManager.FileExists(fileName)) {
					fileElement.CRC = FileManager.GetSHA1(fileName);
					fileElement.Size = FileManager.GetSize(fileName);
					return true;
				} 
			}
			return false;
		}
		
		public static bool ValidateDescriptor(string descriptorPath, string schemaPath)
		{
			XmlTextReader reader = new XmlTextReader (descriptorPath);
			return XmlEngine.Validate(reader, schemaPath);
		}
	}
}
