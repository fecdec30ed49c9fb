/*
 * Reads a local XML package database and turns each active package matching a machine type and
 * operating system into a Descriptor. getDescriptors parses the file and runs one XPath query
 * whose telrevex:equals function is resolved through a DatabaseCustomContext. It hands each match
 * to GetDescriptor, which copies the known child elements into the descriptor. Progress is
 * reported through the static DataEvent for each match before it is converted.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using Telrevex.Helpcenter.Quest;
using System.IO;
using System.Runtime.CompilerServices;

namespace Telrevex.LocalRepositoryDatabase {
	public class DatabaseProcessor
	{
		private const string DATABASE = "Database";
		private const string PACKAGE = "Package";
		private const string SYSTEM_COMPATIBILITY = "SystemCompatibility";
		private const string VERSION = "Version";
		private const string RELEASE_DATE = "ReleaseDate";
		private const string SIZE = "Size";
		private const string LOCAL_PATH = "LocalPath";
		private const string TRANSFER_MODE = "TransferMode";
		private const string SAVE_MODE = "Mode";
		private const string SYSTEM = "System";
		private const string FILE_NAME = "FileName";
		private const string DESCRIPTION = "description";
		private const string NAME = "name";
		private const string MTM = "mtm";
		private const string OS = "os";
		private const string OSLANG = "oslang";
		private const string EQUALS = "=";
		private const string AND = "and";

		/// <summary>
		/// Backing delegate for DataEvent; the synchronized add and remove accessors lock on the
		/// type, so subscriptions from several threads are serialized.
		/// </summary>
		private static DatabaseEvent dataEvent;

		//Query Constants
		private const String queryCandidatePackages = "/Database/Package[./Status='Active' and SystemCompatibility/System[telrevex:equals(@mtm,'{0}')] and SystemCompatibility/System/@os='{1}']";
		
		public static event DatabaseEvent DataEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				dataEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				dataEvent -= value;
			}
		}

		internal static Descriptor[] getDescriptors(string xmlPath, string mtm, string os, string agent) {
			StreamReader srd = null;
			XPathDocument xml = null;
			XPathNavigator nav = null;
			XPathExpression exp = null;
			XPathNodeIterator iterator = null;
			ArrayList list = new ArrayList(10);
			srd = new StreamReader(xmlPath, true);
			try {
				xml = new XPathDocument(srd);
			} finally {
				srd.Close();
			}
			nav = xml.CreateNavigator();
			DatabaseCustomContext context = new DatabaseCustomContext((NameTable) nav.NameTable);
			// The query calls telrevex:equals, so this prefix must be bound in the context before
			// the expression is evaluated.
			context.AddNamespace("telrevex","http://telrevex.local/");
			// mtm fills {0} and is compared through telrevex:equals; os fills {1} and is compared
			// literally with the @os attribute.
			string query = string.Format(queryCandidatePackages, mtm, os);
			exp = nav.Compile(query);
			exp.SetContext(context);
			iterator = nav.Select(exp);
			while (iterator.MoveNext()) {
				// CurrentPosition is 1-based after MoveNext, so three matches raise (3, 1), (3, 2)
				// and (3, 3).
				OnDataEvent(iterator.Count, iterator.CurrentPosition);
				// A clone is passed so GetDescriptor can move its current node among the children
				// while this loop keeps its own position.
				list.Add(GetDescriptor(iterator.Clone()));
			}
			return list.ToArray(typeof(Descriptor)) as Descriptor[];
		}

		private static Descriptor GetDescriptor(XPathNodeIterator iterator) {
			Descriptor descriptor = new Descriptor();
			if (iterator.Current.HasAttributes) {
				descriptor.FileDescription = iterator.Current.GetAttribute(DESCRIPTION, "");				
			}
			if (iterator.Current.MoveToFirstChild()) {
				do {
					// Children are matched by local name and unknown ones are ignored.
					// TransferMode and Mode both set Mode, so whichever comes later in document
					// order wins.
					switch (iterator.Current.LocalName) {
						case VERSION:
							descriptor.Version = iterator.Current.Value;
							break;
						case RELEASE_DATE:
							descriptor.ReleaseDate = iterator.Current.Value;
							break;
						case SIZE:
							// An empty Size becomes 0; otherwise the text is parsed as a long and
							// narrowed to int, so "2048" gives 2048.
							if (iterator.Current.Value != "") {
							descriptor.Size = (int) long.Parse(iterator.Current.Value);
							} else {
								descriptor.Size = 0;
							}
							break;
						case LOCAL_PATH:
							descriptor.Url = iterator.Current.Value;
							break;
						case TRANSFER_MODE:
							descriptor.Mode = iterator.Current.Value;
							break;
						case SAVE_MODE:
							descriptor.Mode = iterator.Current.Value;
							break;
						case FILE_NAME:
							descriptor.FileName = iterator.Current.Value;
							break;                              
					}
				} while (iterator.Current.MoveToNext());
			}
			return descriptor;
		}

		private static void OnDataEvent(int total, int current) {
			if (dataEvent != null) {
				dataEvent(total, current);
			}
		}

		public DatabaseProcessor()
		{}

	}
}
