/*
 * Turns a repository share into an array of Descriptor objects. When the share holds database.xml,
 * that file and database.xsd are copied into the working directory, made writable, validated
 * against the schema and passed to DatabaseProcessor; otherwise the share's folders are searched.
 * The static counters totalDescriptors and currentDescriptor track progress: the parser's
 * DataEvent feeds them through _Progress, and Progress reads them. DatabaseCustomContext supplies
 * an XPath context whose equals function compares two strings without regard to case.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using Telrevex.Helpcenter.LocalRepository;
using Telrevex.Helpcenter.LocalRepositoryIndexProcessor;
using Telrevex.Helpcenter.Quest;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;


namespace Telrevex.LocalRepositoryDatabase
{
	public class LocalRepositoryDatabaseManager
	{
    	/// <summary>
    	/// These are relative names, so the local copies land in the process's current directory;
    	/// GetDescriptors' finally block removes them.
    	/// </summary>
    	const string DATABASE_FILE = "database.xml";
		const string SCHEMA_FILE = "database.xsd";

		/// <summary>
		/// Static and shared by every caller; GetDescriptors resets both to zero at the start of
		/// each run.
		/// </summary>
		static int totalDescriptors;
		static int currentDescriptor;

        /// <summary>
        /// Must be set through Logger before GetDescriptors runs, since that method writes to it on
        /// every path.
        /// </summary>
        static ILogger logger;


        private static void NormalizeFileAccess(string file)
        {
            try
            {
                if (!File.Exists(file)) return;
                FileInfo fi = new FileInfo(file);
                // Replacing all attributes with Archive alone clears ReadOnly, so a later Delete
                // or overwriting Copy is not refused.
                fi.Attributes = FileAttributes.Archive;
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, not rethrown.
                logger.Error("Unable to modify the file: " + file, e);
            }
        }

        private static void DeleteFile(string file)
        {
            try
            {
                if (!File.Exists(file)) return;
                // Attributes are normalized first because File.Delete fails on a read-only file.
                NormalizeFileAccess(file);
                File.Delete(file);
            }
            catch (Exception e)
            {
                logger.Error("Unable to delete the file: " + file, e);
            }
        }

        public static Descriptor[] GetDescriptors(string shareName, string mtm, string os, string agent)
        {
            return GetDescriptors(shareName, mtm, os, agent, false);
        }

		/// <summary>
		/// With bValidateLocalRepository true, database.xml is only checked against the schema and
		/// an empty array is returned; a share without database.xml is still searched folder by
		/// folder.
		/// </summary>
		public static Descriptor[] GetDescriptors(string shareName, string mtm, string os, string agent, bool bValidateLocalRepository)
		{
            if (bValidateLocalRepository)
                logger.Information("Validating the local repository structure in " + shareName);
            else
                logger.Information("Received data -> ShareName: " + shareName + ", OS: " + os + ", Agent: " + agent);

            Descriptor[] descriptors = new Descriptor[0];

            try
			{
                totalDescriptors = 0;
                currentDescriptor = 0;


                //check if the database file is in the share
                if (File.Exists(shareName + Path.DirectorySeparatorChar + DATABASE_FILE))
                {
                    logger.Information("The database.xml file was found in " + shareName);

                    //load de file
                    logger.Information("Processing the data base xml file");
                    // Any leftover local copy is removed before the share's file is copied over it
                    // and made writable.
                    DeleteFile(DATABASE_FILE);
                    File.Copy(shareName + Path.DirectorySeparatorChar + DATABASE_FILE, DATABASE_FILE, true);
                    NormalizeFileAccess(DATABASE_FILE);

                    logger.Information("Processing the data base schema file");
                    DeleteFile(SCHEMA_FILE);
                    File.Copy(shareName + Path.DirectorySeparatorChar + SCHEMA_FILE, SCHEMA_FILE, true);
                    NormalizeFileAccess(SCHEMA_FILE);

                    //validate the database file
                    XmlEngine.Logger = logger;
                    // LoadFile reads the local copy into a string, which is checked against the
                    // local schema copy.
                    if (!XmlEngine.Validate(LoadFile(DATABASE_FILE), SCHEMA_FILE))
                    {
                        logger.Warning("The database.xml file is not valid against the database.xsd schema");
                        throw new LocalRepositoryDatabaseException("Invalid XML file");
                    }

                    if (!bValidateLocalRepository)
                    {
                        // Hooks _Progress so each report from the parser updates the static
                        // counters that Progress reads.
                        DatabaseProcessor.DataEvent += new DatabaseEvent(_Progress);
                        descriptors = DatabaseProcessor.getDescriptors(DATABASE_FILE, mtm, os, agent);
                    }
                }
                else
                {
                    logger.Information("No database.xml file found. The application will start searching folders for updates.");
                    // The folder search reports no steps of its own, so the counters are set to
                    // two fixed steps; after the second assignment Progress returns 100 while the
                    // search runs.
                    totalDescriptors = 2;
                    currentDescriptor = 1;

                    RepositoryFolderSearch.Logger = logger;
                    currentDescriptor = 2;
                    descriptors = RepositoryFolderSearch.GetPackagesFromFolder(shareName);
                }
            }
			catch(Exception e)
			{
                // Every failure, a schema mismatch included, leaves as
                // LocalRepositoryDatabaseException with the original as its inner exception.
                throw new LocalRepositoryDatabaseException("The database file wasn't found, or is not valid", e);
			}
            finally
            {
                // Runs on success and failure alike, so the copied database and schema files do
                // not outlive the call.
                if (File.Exists(DATABASE_FILE))
                    File.Delete(DATABASE_FILE);
                if (File.Exists(SCHEMA_FILE))
                    File.Delete(SCHEMA_FILE);
            }
			return descriptors;
		}

		static string LoadFile(string file)
		{
			// The true argument lets the reader take the encoding from a byte order mark.
			TextReader textReader = new StreamReader(file,true);
			string strXml = textReader.ReadToEnd();
			textReader.Close();
			return strXml;
		}

        public static ILogger Logger
        {
            get { return LocalRepositoryDatabaseManager.logger; }
            set { LocalRepositoryDatabaseManager.logger = value; }
        }

		/// <summary>
		/// Returns a whole percentage: zero before any step, 100 when the counters match, else the
		/// truncated ratio; with total 3 and current 2 it returns 66.
		/// </summary>
		public static int Progress()
		{
			if(currentDescriptor == 0) 
				return 0;
			if(totalDescriptors == currentDescriptor) 
				return 100;
			return (int)(((double)currentDescriptor/(double)totalDescriptors)*100);
		}

		static private void _Progress(int total, int current)
		{
			// Called through DataEvent with the parser's running counts; it stores them and prints
			// the resulting percentage.
			Console.WriteLine("*******************************************************");
			LocalRepositoryDatabaseManager.totalDescriptors = total;
			LocalRepositoryDatabaseManager.currentDescriptor = current;
			Console.WriteLine("Progress: " + LocalRepositoryDatabaseManager.Progress() + " %");

		}

		/// <summary>
		/// Waits for one console line and returns; it uses no other member.
		/// </summary>
		static void Main()
		{
			Console.ReadLine();
		}
	}

	/// <summary>
	/// XPath context that makes a custom equals function available; whitespace is kept and every
	/// pair of documents compares as equal.
	/// </summary>
	internal class DatabaseCustomContext : XsltContext
	{
		public DatabaseCustomContext()
			: base()
		{
		}

		public DatabaseCustomContext(NameTable table)
			: base(table)
		{
		}

		public override bool Whitespace
		{
			get 
			{
				return true;
			}
		}

		public override int CompareDocument(string baseUri, string nextbaseUri)
		{
			return 0;
		}

		public override bool PreserveWhitespace(XPathNavigator node)
		{
			return true;
		}

		/// <summary>
		/// The prefix argument is not compared: the function resolves when any namespace in scope
		/// maps to the same URI as EqualsFunction.Namespace and the name is equals, and null is
		/// returned otherwise.
		/// </summary>
		public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] ArgTypes)
		{
			IXsltContextFunction retVal = null;
			bool found = false;
			foreach(string key in this)
			{
				if(LookupNamespace(key) == "http://telrevex.local/")
				{
					found = true;
					break;
				}
			}
			if(found)
			{
				if(name == "equals")
					retVal = new EqualsFunction();
			}
			return retVal;
		}

		public override IXsltContextVariable ResolveVariable(string prefix, string name)
		{
			return null;
		}


		private class EqualsFunction : IXsltContextFunction
		{
			public const string Namespace = "http://telrevex.local/";
			public const string FunctionName = "equals";

			private XPathResultType[] m_argTypes = new XPathResultType[] 
			{
				XPathResultType.Any,
				XPathResultType.Any
			};        
        
			public XPathResultType[] ArgTypes
			{
				get 
				{
					return m_argTypes;
				}
			}

			/// <summary>
			/// A string argument is used as is; a node set gives the string value of its first
			/// node, and an empty node set or any other type, such as a number, throws
			/// ArgumentException.
			/// </summary>
			private string GetStringFromInvokeArgument(object arg)
			{
				string value;
				if (arg is string)
				{
					value = (string)arg;
				}
				else if (arg is XPathNodeIterator)
				{
					XPathNodeIterator iterator = (XPathNodeIterator) arg;
					if (iterator.MoveNext())
					{
						XPathNavigator nav = iterator.Current;
						value = nav.ToString();
					}
					else
					{
						throw new ArgumentException("One of argument doesn't expand as string.");
					}
				}
				else
				{
					throw new ArgumentException("Equals() only support string or node path");
				}
				return value;
			}

			public object Invoke(XsltContext xsltContext, object[] args,  XPathNavigator docContext)
			{
				if (args.Length != 2)
				{
					throw new ArgumentException("Equals() only takes two arguments");
				}
				// Both sides are upper-cased with the invariant culture, so equals('Win7', 'WIN7')
				// is true.
				string item1 = GetStringFromInvokeArgument(args[0]).ToUpper(CultureInfo.InvariantCulture);
				string item2 = GetStringFromInvokeArgument(args[1]).ToUpper(CultureInfo.InvariantCulture);
				return (item1 == item2);
			}

			/// <summary>
			/// Minargs and Maxargs both return 2, the same count that Invoke checks.
			/// </summary>
			public int Maxargs
			{
				get
				{
					return 2;     
				}
			}

			public int Minargs
			{
				get
				{
					return 2;
				}
			}

			public XPathResultType ReturnType
			{
				get
				{
					return XPathResultType.Boolean;     
				}
			}
		} // Class EqualsFunction
	}
}
