using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.Util
{
	/// <summary>
	/// Provides methods that allow to get a list of valid Xml descriptors from a list of xml files.
	/// </summary>
	public class MultipleDescriptors
	{
		static private readonly string XmlExtension = ".XML";
		static private readonly string separator = "/";
		static private string root;
		static private string detectInstall;
		static private string dependency;
		static private string filesElement;

		/// <summary>
		/// Makes sure the specified file is a valid xml descriptor
		/// </summary>
		/// <param name="file">The file to make sure if it is valid</param>
		/// <returns>
		/// True if the file is an xml descriptor, False otherwise
		/// </returns>
		static public bool IsValidXmlDescriptor(FileInfo file)
		{
			// The extension test ignores case, so ".xml" and ".Xml" both pass.
			if (file.Extension.ToUpper()!=XmlExtension)
			{
				return false;
			}
			else
			{
				FileInfo[] files = {file};
				// A one-element array is valid exactly when the single file survives the
				// descriptor check.
				return GetValidXmlDescriptors(files).Length == 1;
			}
		}
		/// <summary>
		/// Gets a list of xml files that are valid xml descriptors from a directory
		/// </summary>
		/// <param name="dir">A directory which contains xml descriptors</param>
		/// <returns>
		/// An array of FileInfo objects representing xml descriptors that the specified directory contains
		/// </returns>
		static public FileInfo[] GetValidXmlDescriptors(string dir)
		{
			// A null or empty path returns an empty array instead of throwing.
			if (dir==null || dir.Length==0)
			{
				return new FileInfo[0];
			}

			string[] xmlFiles = null;
			FileInfo[] xmlFileInfos=null;
			try
			{
				// The "*.xml" pattern is matched by the file system, which ignores case on
				// Windows.
				xmlFiles = System.IO.Directory.GetFiles(dir, "*.xml");
				xmlFileInfos = new FileInfo[xmlFiles.Length];
				int i=0;
				foreach(string s in xmlFiles)
				{
					xmlFileInfos[i] = new FileInfo(s);
					i++;
				}
			}
			catch(Exception ){ return new FileInfo[0];} // null or invalid directory - ignore

			return GetValidXmlDescriptors(xmlFileInfos);
		}

		/// <summary>
		/// Gets a list of valid xml descriptors from a list of files
		/// </summary>
		/// <param name="files">A list of files</param>
		/// <returns>
		/// An array of FileInfo objects representing xml descriptors 
		/// </returns>
		static public FileInfo[] GetValidXmlDescriptors(FileInfo[] files)
		{
			ArrayList list = new ArrayList();
			// The paths are rebuilt on every call from the element names, so a change to those
			// names is always picked up.
			CompileQueryString();

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Parse;
			// DTDs are parsed but no external entity or DTD is fetched, because there is no
			// resolver.
			settings.XmlResolver = null;

			foreach(FileInfo file in files)
			{
				XPathDocument doc;
				// A file that is not well-formed XML makes XmlReader throw, and that file is
				// skipped.
				try
				{
					using (XmlReader reader = XmlReader.Create(file.FullName, settings))
					{
						doc = new XPathDocument(reader);
					}
				}
				catch (XmlException)
				{
					continue;
				}
				XPathNavigator nav = doc.CreateNavigator();
				// A file is a descriptor only when the root and each of the three child elements
				// occur exactly once.
				if (QueryElement(nav, root) && QueryElement(nav, detectInstall) 
					&& QueryElement(nav, dependency) && QueryElement(nav, filesElement))
				{
					list.Add(file);
				}
			}
			if (list.Count==0)
			{
				return new FileInfo[0];
			}
			
			FileInfo[] theFiles = (FileInfo[]) list.ToArray(typeof(FileInfo));
			return theFiles;
		}

		/// <summary>
		/// Compiling queries
		/// </summary>
		static private void CompileQueryString()
		{
			string package = new PackageElement().ElementName;
			// Each path is absolute, for example "/" + root name + "/" + child name, so the
			// children must sit directly under the document element.
			root = separator+package; 
			string detect = new DetectInstallElement().ElementName;
			detectInstall = root+separator+detect;  
			string depend = new DependenciesElement().ElementName;
			dependency = root+separator+depend;
			string tabdata = new FilesElement().ElementName;
			filesElement = root+separator+tabdata;
		}

		static private bool QueryElement(XPathNavigator nav, string key)
		{
			XPathExpression expr= null;
			XPathNodeIterator iter = null;
			expr = nav.Compile(key);
			iter = nav.Select(expr);
			// Count walks the whole selection, so two matching elements make the file invalid.
			return iter!=null && iter.Count==1;

		}
	}
}
