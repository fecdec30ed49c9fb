/*
 * Loads, saves and validates package descriptors as XML and tracks the descriptor version written
 * in a processing instruction. LoadPackage reads the version from the file before parsing it with
 * XmlPackageReader. SavePackage writes with XmlPackageWriter and then reopens the file to insert
 * the version instruction. All members are static and share the logger, the version singleton and
 * the validation flag. Logger must be set first because error paths write to it.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Telrevex.Log;
using System.IO;

namespace Telrevex.XmlPackageProcessor {
	class XmlEngine{

		#region attributes
		/// <summary>
		/// Shared by both Validate overloads and ValidationHandler, so it reflects only the most
		/// recent validation.
		/// </summary>
		private static bool validationErrors=false;
		private static ILogger logger;
		/// <summary>
		/// Shared singleton whose PCDDescriptorVersion is set by LoadPackage and written out by
		/// SavePackage.
		/// </summary>
		private static PCDDescriptorVersionValue pcd = PCDDescriptorVersionValue.Instance;
		#endregion

		#region properties
		/// <summary>
		/// Must be set before other members run, since their error and warning paths call logger;
		/// null is rejected.
		/// </summary>
		public static ILogger Logger {
			get { return logger; }
			set {
				if(value==null)
				{
					throw new NullReferenceException("The logger can not be null");
				}
				logger = value;
			}
		}
		#endregion
		// for pcd 2.3 version
		private static void writeVersion(string file)
		{
			XmlDocument xmldoc = new XmlDocument();
			// A null resolver keeps loading from fetching external DTDs or entities.
			xmldoc.XmlResolver = null;
			xmldoc.Load(file);

			XmlTextReader reader = new XmlTextReader(file);
			reader.XmlResolver = null;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.XmlDeclaration)
				{
					// Older versions 229 and 200 are upgraded to 230 on write.
					if (pcd.PCDDescriptorVersion == "229" || pcd.PCDDescriptorVersion == "200")
					{

						pcd.PCDDescriptorVersion = "230";
					}

					// For example, 230 becomes version="0230", which getVersion later reads back
					// as 230.
					string verionNum = "version=\"0" + pcd.PCDDescriptorVersion + "\"";

					XmlProcessingInstruction PI = xmldoc.CreateProcessingInstruction("pcdDescriptor", verionNum);

					// FirstChild is the declaration just found, so the instruction follows it; if
					// the file has no declaration, it is saved without one.
					xmldoc.InsertAfter(PI, xmldoc.FirstChild);

					break;

				}
			}

			// Closed before Save because this reader still holds the same file open.
			reader.Close();
			xmldoc.Save(file);

		}

		
		private static void getVersion(string path)
		{
			string file = path;
			string version = null;

			// None means an unversioned file, taken as 229; a read failure returns 10, so the
			// branch below also marks it invalid and logs a warning.
			int number = versionNumber(file);
			if (number == 0)
			{
				pcd.PCDDescriptorVersion = "229";
				return;
			}

			if (number == 1)
			{

				XmlTextReader reader = new XmlTextReader(file);
				reader.XmlResolver = null;
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.ProcessingInstruction)
					{
						version = reader.Value;
						// Removes spaces and tabs, so version = "0230" becomes version="0230";
						// Substring(10, length - 11) then drops the ten characters version="0 and
						// the closing quote, giving 230.
						version = rearrangeVersion(version);
						if (isValidVersion(version))
						{
							version = version.ToUpper();
							
							setVersion(version.Substring(10, version.Length - 1 - 10));
						}
						else
						{
							// An unrecognised value is still stored, uppercased, alongside the
							// warning.
							pcd.PCDDescriptorVersion = version.Substring(10, version.Length - 1 - 10).ToUpper();					
							logger.Warning("version = " + pcd.PCDDescriptorVersion + ", It is not a valid version string");
						}

					}

				}

				reader.Close();

				return;
			}

			if (number > 1)
			{
				pcd.PCDDescriptorVersion = "InvalidVersion";
				logger.Warning("more than one version description");
			}
		}
		
		/// <summary>
		/// Any value other than these four leaves the stored version unchanged.
		/// </summary>
		private static void setVersion(string version)
		{
			if (version == "200")
			{
				pcd.PCDDescriptorVersion = "200";
				return;
			}

			if (version == "229")
			{
				pcd.PCDDescriptorVersion = "229";
				return;
			}

			if (version == "230")
			{
				pcd.PCDDescriptorVersion = "230";
				return;
			}

			else if (version == ("230X") || version == ("230x"))
			{

				pcd.PCDDescriptorVersion = "230X";
			}
		}

		private static string rearrangeVersion(string version)
		{
			string temp = version;
			string[] arraystring = temp.Split(new char[] { ' ', '\t' });
			version = null;
			

			for (int j = 0; j < arraystring.Length; j++)
			{
				arraystring[j] = arraystring[j].Trim();
				version += arraystring[j];
			}

			return version;
		}
		
		private static int versionNumber(string file)
		{
			int i = 0;
			XmlTextReader reader = new XmlTextReader(file);
			reader.XmlResolver = null;

			try
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.ProcessingInstruction)
					{
						++i;
					}

				}
				reader.Close();
			}
			catch(Exception exc)
			{
				logger.Error("The file: " + file + "is invalid, the version sets to invalid version",exc);
				pcd.PCDDescriptorVersion = "InvalidVersion";
				return 10;
			}
			
			return i;
		}

		private static bool isValidVersion(string version)
		{

			bool isvalidversion = false;
			// Lowercasing lets both 0230x and 0230X pass.
			version = version.ToLower();
			if (version == ("version=\"0229\"") || version == ("version=\"0230\"") || version == ("version=\"0230x\"") || version == ("version=\"0200\""))
			{
				isvalidversion = true;
			}

			return isvalidversion;

		}

		private static void ValidationHandler(object sender, ValidationEventArgs args) {
			logger.Warning("Error validating XML descriptor: Severity: " + args.Severity + " Message : " + args.Message);
			validationErrors=true;
		}


		/// <summary>
		/// Any failure is logged and rethrown as PackageConversionException with the original as
		/// inner exception.
		/// </summary>
		public static void SavePackage(PackageElement package,string fileName) {
			try {
				
				if (pcd.PCDDescriptorVersion == "229" || pcd.PCDDescriptorVersion == "200")
				{

					pcd.PCDDescriptorVersion = "230";
				}
				XmlTextWriter writer = new XmlTextWriter(
					fileName,System.Text.Encoding.UTF8);

				writer.Formatting=Formatting.Indented;
                // writeVersion then reopens the saved file to add the version instruction after
                // the declaration.
                XmlPackageWriter.Write(package,writer);
                writer.Flush();
				writer.Close();
				//rewrite the version after save the pcd.xml
				writeVersion(fileName);
			}
			catch(Exception exc) {
				logger.Error("An error ocurred while saving the XML Descriptor in file "+fileName,exc);
				throw new PackageConversionException("The package could not be saved, error message: "+exc.Message,exc);
			}
		}

		public static PackageElement LoadPackageFromXml(string xml) {
			XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(xml));
			reader.XmlResolver = null;
			return XmlPackageReader.Load(reader);
		}

		public static PackageElement LoadPackage(string file) {
              // Runs first to set the version from the file's instructions; the whole file is then
              // read into a string and parsed.
              getVersion(file);
			  string xml;
			  System.IO.TextReader tr = new System.IO.StreamReader(file);
			  xml = tr.ReadToEnd();
			  tr.Close();
			  return LoadPackageFromXml(xml);
			}

	    public static bool Validate(string xml,string schemaPath) {
			logger.Information("Validating XML");
			XmlTextReader schemaReader=null;
			XmlSchemaCollection schema = null;
			XmlValidatingReader reader = null;
			try {
				schemaReader = new XmlTextReader(schemaPath);
				schema=new XmlSchemaCollection();
				schema.Add(null,schemaReader);
				// The string is parsed as document content, not as a path.
				reader = new XmlValidatingReader(xml, XmlNodeType.Document, null);
				reader.Schemas.Add(schema);
				reader.ValidationType = ValidationType.Schema;
				reader.ValidationEventHandler += new ValidationEventHandler(ValidationHandler);				
				// Reset only after the schema loads; the empty loop reads to the end so every
				// validation event fires through ValidationHandler.
				validationErrors=false;
				while (reader.Read()) ;
				reader.Close();
			}
			catch(Exception ) {
				// Any exception, such as an unreadable schema or malformed XML, counts as invalid
				// and is not logged here, unlike the other overload.
				validationErrors=true;
			}
			finally {
				if (schemaReader!=null) {
					schemaReader.Close();
				}
			}
            
			return !validationErrors;
	    }


		public static bool Validate(XmlReader reader, string schemaPath) {
			XmlTextReader schemaReader = null;
            XmlSchemaCollection schema = null;
            XmlValidatingReader vr = null;
			try {
				schemaReader = new XmlTextReader(schemaPath);
				schema=new XmlSchemaCollection();
				schema.Add(null,schemaReader);	
				vr = new XmlValidatingReader(reader);
				vr.Schemas.Add(schema);
				vr.ValidationType = ValidationType.Schema;
				vr.ValidationEventHandler+=new ValidationEventHandler(ValidationHandler);
				validationErrors=false;
				while (vr.Read()) ;
				vr.Close();
			}
			catch(Exception exc) {
				logger.Error("An error ocurred while validating the XML Descriptor",exc);
				validationErrors=true;
			}
			finally {
				if (schemaReader!=null) {
					schemaReader.Close();
				}
			}            

			return !validationErrors;
		}

		public static string GetXml(IElement element) {
			string xml=null;
			try {
				StringBuilder sb = new StringBuilder();
                XmlTextWriter writer = 
					new XmlTextWriter(new StringWriter(sb));
				//
				// Since Write(PackageElement, ...) writes the whole package,
				// we call here the method that writes elements
				XmlPackageWriter.writeElement(element, writer );
				writer.Close();
				xml = sb.ToString();
			}
			catch(Exception exc) {
				throw new PackageConversionException("An error ocurred while converting the element to xml: "+exc.Message,exc);
			}
			return xml;
		}

	}// end of XmlEngine
}
