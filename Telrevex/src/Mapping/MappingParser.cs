using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

namespace Telrevex.Mapping
{
	/// <summary>
	/// This class parses the xml file that stores the driver mapping definitions and provides accessors
	/// to the mapping collections
	/// </summary>
	public class MappingParser
	{
		#region Mapping parser attributes

		/// <summary>
		/// All fields are filled once by parse() in the constructor.
		/// </summary>
		private string file  =  null;
		private OSs oss = null;
		private Languages languages = null;

		#endregion

		#region Mapping parser constructor

		/// <summary>
		/// Creates an instance of the class
		/// </summary>
		/// <param name="file">Xml file with the mapping inforamtion</param>
		/// <exception cref="NullReferenceException">If file null</exception>
		public MappingParser(string file)
		{
			// Check the incoming params
			if(file == null)
			{
				throw new NullReferenceException("The mapping interface path file is null");
			}

			// Initialize the params
			this.file = file;
			this.parse();
		}

		#endregion

		#region Mapping parser accessors

		/// <summary>
		/// Gets the operating system mapping portion of the file with key as an OSeGatherer object
		/// and value as an OS object.
		/// 
		/// NOTE: OS.OSeGatherer.OSTvtia has only a value if the relative
		/// node appears in the portion of the mapping file.
		/// </summary>
		public OSs OSs
		{
			get
			{
				return this.oss;
			}
		}

		/// <summary>
		/// Gets the language mapping portion of the file with key as a TLA|"string" and value as a Language
		/// </summary>
		public Languages Languages
		{
			get
			{
				return this.languages;
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Parse the whole mapping file.
		/// </summary>
		private void parse() 
		{
			// This reader is never used or closed, but constructing it keeps a handle on the file
			// open.
			new XmlTextReader(this.file);
			XmlDataDocument doc = new XmlDataDocument();
			// A null resolver stops DTDs and external entities from being fetched while the file
			// loads.
			doc.XmlResolver = null;
			doc.Load(this.file);

			
			// Loading the OSs
			this.loadOSs(doc.GetElementsByTagName(OSTag));
			// Loading the languages
			this.loadLanguages(doc.GetElementsByTagName(LanguageTag));

		}

		/// <summary>
		/// If the list is empty, oss is left as an empty OSs; it is never null after parse.
		/// </summary>
		private void loadOSs(XmlNodeList list)
		{
			if(list != null)
			{
				IDictionary aux = new Hashtable();
				foreach(XmlNode n in list) 
				{
					OS os = new OS();
					XPathNavigator navigator = n.CreateNavigator();
					// When the child is absent, the key is an OSeGatherer holding a null value.
					string osTVTIA = this.getChildValue(navigator, OsTvtiaTag);
					OSeGatherer ts = new OSeGatherer(osTVTIA);
					os.OSeGatherer = ts;
					os.OSPCDPackSpec = this.getChildValue(navigator, OSPCDPackTag);
					os.OSQuest = this.getChildValue(navigator, OSQuestTag);

					// Keys compare by struct value equality on the wrapped string. The first OS
					// with a given value wins, and later duplicates are dropped.
					if(!aux.Contains(os.OSeGatherer))
					{
						aux.Add(os.OSeGatherer, os);
					}
				}
				this.oss = new OSs(aux);
			}

			return;
		}

		private void loadLanguages(XmlNodeList list)
		{
			if(list != null)
			{
				IDictionary aux = new Hashtable();
				foreach(XmlNode n in list) 
				{
					Language language = new Language();
					XPathNavigator navigator = n.CreateNavigator();
					language.TLA = this.getChildValue(navigator, LanguageTlaTag);
					language.StrippedTLa = this.getChildValue(navigator, StripLanguageTlaTag);
					language.ModTLA = this.getChildValue(navigator, ModLanguageTlaTag);
					language.Quest = this.getChildValue(navigator, QuestLanguageTag);
					language.NLS = this.getChildValue(navigator, NLSLanguageTag);
					language.LPS = this.getChildValue(navigator, LpsLanguageTag);
					
					// The first entry for a TLA wins. A Language without a TLA child would use
					// null as the key, and Hashtable.Add throws on a null key.
					if(!aux.Contains(language.TLA))
					{
						aux.Add(language.TLA, language);
					}
				}
				this.languages = new Languages(aux);
			}
		}

		/// <summary>
		/// Gets the child of a XmlNode as a XPathNavigator
		/// </summary>
		/// <param name="nav">The parent node</param>
		/// <param name="tag">The child node tag</param>
		/// <returns>XPathNavigator that represents the child of a XmlNode when the
		/// look up by tag match, otherwise null</returns>
		private XPathNavigator getChild(XPathNavigator nav, string tag)
		{
			XPathNavigator res = null;
			if(nav != null && tag != null)
			{
				// The match is on local name in the empty namespace, so children in a default
				// namespace are not found. Only the first matching child is used.
				XPathNodeIterator iter = nav.SelectChildren(tag, "");
				if(iter.MoveNext())
				{
					res = iter.Current;
				}
			}

			return res;
		}

		/// <summary>
		/// Gets the value of a child of a XmlNode
		/// </summary>
		/// <param name="nav">The parent node</param>
		/// <param name="tag">The child node tag</param>
		/// <returns>The value of the child of a XmlNode when the
		/// look up by tag match, otherwise null</returns>
		private string getChildValue(XPathNavigator nav, string tag)
		{
			XPathNavigator child = this.getChild(nav, tag);
			string res = null;
			if(child != null)
			{
				// Value is the concatenated text of the child and all of its descendants.
				res = child.Value;
			}

			return res;
		}

		#endregion

		#region Mapping parser internal constants

		private static string OSTag = "OS";
		/// <summary>
		/// The element name is OSTVIA, which differs from the field and property name used for it.
		/// </summary>
		private static string OsTvtiaTag = "OSTVIA";
		private static string OSPCDPackTag = "OSPCDPackSpec";
		private static string OSQuestTag = "OSQuest";

		private static string LanguageTag = "Language";
		private static string NLSLanguageTag = "NLS";
		private static string LanguageTlaTag = "TLA";
		private static string StripLanguageTlaTag = "StrippedTLA";
		private static string ModLanguageTlaTag = "ModTLA";
		private static string QuestLanguageTag = "QuestLang";
		private static string LpsLanguageTag = "LPS";

		#endregion
	}

	/// <summary>
	/// Collection of OS objects
	/// </summary>
	public class OSs
	{
		#region OSs attributes
		/// <summary>
		/// Collection of OS
		/// </summary>
		private IDictionary table;
		#endregion

		#region OSs constructor
		/// <summary>
		/// Creates an instance of the OSs class
		/// </summary>
		/// <param name="table">Collection of OS objects</param>
		public OSs(IDictionary table)
		{
			this.table = table;
		}
		#endregion

		#region OSs accessors
		/// <summary>
		/// Gets a customized OS
		/// </summary>
		public OS this[OSeGatherer k]
		{
			get
			{
				// An unknown key throws NullReferenceException instead of returning a default.
				if(table.Contains(k))
				{
					return (OS)table[k];
				}
				throw new System.NullReferenceException("There is not entry for key " + k);
			}
		}
		#endregion
	}

	/// <summary>
	/// Collection of Language objects
	/// </summary>
	public class Languages
	{
		#region Languages attributes
		/// <summary>
		/// Collection of Languages
		/// </summary>
		private IDictionary table;
		#endregion

		#region Languages Constructor
		/// <summary>
		/// Creates an instance of the Languages class
		/// </summary>
		/// <param name="table">Collection of Language objects</param>
		public Languages(IDictionary table)
		{	
			this.table = table;
		}
		#endregion

		#region Languages accessors
		/// <summary>
		/// Gets a customized Language
		/// </summary>
		public Language this[string tla]
		{
			get
			{
				// A TLA lookup is case-sensitive, because the keys are stored in a plain
				// Hashtable.
				if(table.Contains(tla))
				{
					return (Language)table[tla];
				}
				throw new System.NullReferenceException("There is not entry for the key " + tla);
			}
		}
		#endregion
	}

	/// <summary>
	/// This class represents an entire section of OS element in the mapping
	/// xml file
	/// </summary>
	public struct OS
	{
		
		#region private OS fields

		private OSeGatherer oseg;
		private string ospcds;
		private string osq;

		#endregion

		#region Public OS accessors/mutators

		public string OSPCDPackSpec
		{
			get 
			{
				return this.ospcds;
			}
			set
			{
				this.ospcds = value;
			}
		}


		public string OSQuest
		{
			get 
			{
				return this.osq;
			}
			set
			{
				this.osq = value;
			}
		}

		public OSeGatherer OSeGatherer
		{
			get 
			{
				return this.oseg;
			}
			set
			{
				this.oseg = value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Class that represents the mapping of OS for HelpCentre and TVTIA packages
	/// </summary>
	public struct OSeGatherer
	{
		/// <summary>
		/// Equality and hashing for this struct use the default value-type comparison of this
		/// single string, which is what lets it serve as a Hashtable key.
		/// </summary>
		private string osTvtia;

		public OSeGatherer(string osTvtia)
		{
			this.osTvtia = osTvtia;
		}

		#region Public accessors/mutators

		public string OSTvtia
		{
			get
			{
				return this.osTvtia;
			}
			set
			{
				this.osTvtia = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Class that represents an entire section of Language element in the mapping
	/// xml file
	/// </summary>
	public struct Language
	{

		#region private Language fields

		private string tla;
		private string stla;
		private string mtla;
		private string quest;
		private string nls;
		private string lps;

		#endregion


		#region Public Language accessors/mutators

		public string TLA
		{
			get 
			{
				return this.tla;
			}
			set
			{
				this.tla = value;
			}
		}

		public string StrippedTLa
		{
			get 
			{
				return this.stla;
			}
			set
			{
				this.stla = value;
			}
		}


		public string ModTLA
		{
			get 
			{
				return this.mtla;
			}
			set
			{
				this.mtla = value;
			}
		}


		public string Quest
		{
			get 
			{
				return this.quest;
			}
			set
			{
				this.quest = value;
			}
		}


		public string NLS
		{
			get 
			{
				return this.nls;
			}
			set
			{
				this.nls = value;
			}
		}

	
		public string LPS
		{
			get 
			{
				return this.lps;
			}
			set
			{
				this.lps = value;
			}
		}

		#endregion

	}
}
