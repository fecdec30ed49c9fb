/*
 * Keeps four in-memory Hashtables of entered values, each keyed by its trimmed upper-case text,
 * and reads the current lists from ApplicationSettings. AddValues replaces one table's contents,
 * and SaveValues then merges each of the four tables with the list already stored in
 * ApplicationSettings and writes the result back. New entries therefore persist only when
 * SaveValues runs after AddValues.
 */
using System;
using System.Collections;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.Util;

namespace Velnelix.Mivoza.Gui
{
	/// <summary>
	/// Summary description for ValuesProvider.
	/// </summary>
	public class ValuesProvider : IValuesProvider
	{
		#region Public Fields
		public IDictionary Vendors
		{
			get
			{
				return this.vendors;
			}
			set
			{
				vendors = value;
			}
		}

		public string[] GetValues(ValueName valueName)
		{
			switch (valueName)
			{
				case ValueName.Vendor :
				{
					return ApplicationSettings.Vendors;
				}
				case ValueName.HDDM :
				{
					return ApplicationSettings.HDDMs;
				}
				case ValueName.MTM :
				{
					return ApplicationSettings.MTMs;
				}
				case ValueName.OS :
				{
					return ApplicationSettings.OSs;
				}
			}
			return ApplicationSettings.Names;
		}

		public void AddValues(ValueName valueName, string[] values)
		{
			IDictionary table = this.getTable(valueName);
			// Clearing first leaves only this call's values in the table. Null entries are
			// skipped, and duplicates collapse case-insensitively with the first spelling kept, so
			// " Acme" then "ACME" leave one entry ACME -> Acme.
			table.Clear();
			foreach(string val in values)
			{
				if (val == null)
				{
					continue;
				}
				string newVal = val.Trim();
				string newValKey = newVal.ToUpper();
				if (!table.Contains(newValKey))
				{
					table.Add(newValKey, newVal);
				}
			}
		}

		public void SaveValues()
		{
			ApplicationSettings.Vendors = this.getValuesToSave(this.vendors, ApplicationSettings.Vendors);
			ApplicationSettings.HDDMs = this.getValuesToSave(this.hddms, ApplicationSettings.HDDMs);
			ApplicationSettings.MTMs = this.getValuesToSave(this.mtms, ApplicationSettings.MTMs);
			ApplicationSettings.Names = this.getValuesToSave(this.names, ApplicationSettings.Names);
		}

		#endregion

		#region Auxiliar Methods
		private string[] getValuesToSave(IDictionary table, string[] savedValues)
		{
			// newTable is the same dictionary as table, so stored values merged here also stay in
			// the provider's table. A stored value is added only when no entry has its trimmed
			// upper-case key, and it keeps its untrimmed spelling.
			IDictionary newTable = table;
			foreach(string savValue in savedValues)
			{
				string newVal = savValue.Trim().ToUpper();
				if (!newTable.Contains(newVal))
				{
					newTable.Add(newVal, savValue);
				}
			}

			string[] res = new string[newTable.Count];
			int i = 0;
			foreach(string val in newTable.Values)
			{
				res[i++] = val.ToString();
			}
			return res;
		}

		private IDictionary getTable(ValueName valueName)
		{
			switch (valueName)
			{
				case ValueName.Vendor :
				{
					return this.vendors;
				}
				case ValueName.HDDM :
				{
					return this.hddms;
				}
				case ValueName.MTM :
				{
					return this.mtms;
				}
				
			}
			return this.names;
		}

		private IDictionary 
			vendors = new Hashtable(), 
			names = new Hashtable(), 
			mtms = new Hashtable(), 
			hddms = new Hashtable();

		#endregion
	}
}
