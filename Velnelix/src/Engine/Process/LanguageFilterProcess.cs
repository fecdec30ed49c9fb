/*
 * A step that copies to the session's response each requested update with at least one triplet,
 * counting handled requests so progress can report a percentage, and stopping early once
 * cancelled. Helper methods build per-language tables from _OSLang nodes of an XML descriptor:
 * every Language name maps to a flag, flags are inverted for nodes under a Not element, and
 * several tables can be merged into one.
 */
using System;
using System.Collections;
using System.Xml;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Engine.Event;
using Velnelix.Localrepository;
using Velnelix.Log;

namespace Velnelix.Engine.Process
{
	/// <summary>
	/// Summary description for LanguageFilterProcess.
	/// </summary>
	public class LanguageFilterProcess : AbstractDownloaderProcess
	{
		readonly string ProcessName = "LanguageFilterProcess";
		readonly string groupProcessName = "DownloaderGroup";

		/// <summary>
		/// Requests Start has gone through, the numerator of the progress percentage.
		/// </summary>
		private int updateModified = 0;
		/// <summary>
		/// Set by Cancel and checked by Start before each update.
		/// </summary>
		private bool cancel=false;
		private ILogger ILogger = LogManager.Logger;
		private LocalRepository localRepository =LocalRepository.Instance;
		private string descriptorPath; 
		private XmlDocument xmlDocument; 
		private Hashtable osLanguagesElements;

		public LanguageFilterProcess()
		{
		}
		#region --> private methods <--
		/// <summary>
		/// Walks the whole subtree depth first and records each _OSLang node with whether its
		/// direct parent is named Not; osLanguagesElements must be created before the call, since
		/// the field starts null.
		/// </summary>
		private void GetOSLangNodes(XmlNode rootNode)
		{
			foreach(XmlNode node in rootNode.ChildNodes)
			{
				if(node.Name=="_OSLang")
				{
					bool isParentNot=node.ParentNode.Name=="Not"?true:false;
					osLanguagesElements.Add(node,isParentNot);
				}
				GetOSLangNodes(node);
			}
		}
		/// <summary>
		/// Returns one entry per Language enum name, all set to the given flag.
		/// </summary>
		private Hashtable InitializeLanguageTable(bool isParentNot)
		{
			Hashtable table=new Hashtable();

			foreach(string value in Enum.GetNames(typeof(Telrevex.XmlPackageProcessor.Language)))
			{
				table.Add(value,isParentNot);
			}
			return table;
		}
		private Hashtable GetReversedValueTable(Hashtable hashtable)
		{
			Hashtable result=new Hashtable();
			bool newValue;
			foreach(DictionaryEntry entry in hashtable)
			{
				newValue=!(bool) entry.Value;
				result.Add(entry.Key,newValue);
			}
			return result;
		}
		/// <summary>
		/// Starts with every language false and sets true the language of each Lang child; a Lang
		/// of * sets all true and ignores later children. Lang text is parsed case-insensitively,
		/// and text that names no Language makes Enum.Parse throw. Under a Not parent every flag is
		/// inverted, so a single Lang there leaves that language false and all others true.
		/// </summary>
		private Hashtable GetSupportLanguagesTable(XmlNode osLang)
		{
			Hashtable table=InitializeLanguageTable(false);
			foreach(XmlNode node in osLang.ChildNodes)
			{
				if(string.Compare(node.Name,"Lang",true)==0)
				{
					if(string.Compare(node.InnerText,"*")==0)
					{
						table=InitializeLanguageTable(true);
						break;
					}
					Language lang=(Language) Enum.Parse(typeof(Language),node.InnerText,true);
					table[lang.ToString()]=true;

				}
			}
			if(string.Compare(osLang.ParentNode.Name,"Not",true)==0)
			{
				return GetReversedValueTable(table);
			}

			return table;
		}
		private void MergeTable(Hashtable target,Hashtable source)
		{
			// Keys are collected first because a Hashtable cannot be changed while it is
			// enumerated.
			ArrayList list=new ArrayList();
			foreach(DictionaryEntry existingEntry in target)
			{
				// Where the two flags differ, one of them is true, so setting the target true
				// makes the merge a per-language OR.
				if((bool)target[existingEntry.Key]!=(bool)source[existingEntry.Key])
				{
					list.Add(existingEntry.Key.ToString());
				}
			}
			foreach(object key in list)
			{
				target[key]=true;
			}
		}
		/// <summary>
		/// hashtable: key:OsLangNode, value: HashTable(in all these hashtables present the Languages code in the package)
		/// </summary>
		/// <param name="hashtable"></param>
		/// <returns></returns>
		private Hashtable FinalizeSupportLanguagesTable(Hashtable hashtable)
		{
			// The first node's table seeds the result and each later one is OR-merged into it, so
			// Hashtable order does not change the outcome. Only the keys, the _OSLang nodes, are
			// used, and an empty input returns null.
			Hashtable table=null;
			XmlNode node=null;
			foreach(DictionaryEntry entry in hashtable)
			{
				node=entry.Key as XmlNode;
				if(table==null)
				{
					table=GetSupportLanguagesTable(node);
				}
				else
				{
					MergeTable(table,GetSupportLanguagesTable(node));
				}
			}
			return table;
		}
		#endregion
		#region --> public attributes <--
			public override IEvent progress 
			{
				get
				{
					CommonProcessEvent processEvent = new CommonProcessEvent();
					processEvent.ProcessName = ProcessName;
					processEvent.GroupProcessName = groupProcessName;
					if(session == null || session.UpdateRequest.Count == 0) 
					{
						//It is not initiated
						processEvent.Progress = 100;
					}
					else
					{
						// The percent of the requests handled so far, e.g. 3 of 10 gives 30.
						processEvent.Progress = updateModified * 100 / session.UpdateRequest.Count;
					}
					return processEvent;
				}
			}
		public override string  processName
		{
			get
			{
				return this.ProcessName;
			}
		}
		public override string GroupProcessName
		{
			get
			{
				return this.groupProcessName;
			}
		}
		#endregion
		#region --> public methods <--
		public override void PreProcess()
		{
			// Each preparation starts with a new empty document.
			xmlDocument=new XmlDocument();
		}
		public override void PostProcess(){}
		public override void Start()
		{
			// Updates with no triplets are left out of the response.
			foreach(Update update in this.session.UpdateRequest)
			{
				if( cancel == true)
				{
					ILogger.Information("LanguageFilterProcess has been cancelled.");
					break;
				}
				if(update.Triplets.Count > 0)
				{
					session.UpdateResponse.Add(update);		
				}
				// Counted whether kept or dropped, so after a full pass progress reaches 100.
				updateModified++;
			}
		}

		/// <summary>
		/// Start stops before the next update.
		/// </summary>
		public override void Cancel()
		{
			cancel = true;
		}
		#endregion
	}
}
