/*
 * Opens the Windows event log source for this program's entries and applies the size and overflow
 * settings from SettingsManager. Each setting is parsed and range-checked, and a fixed default
 * replaces any value that is missing or unparsable. Log then writes one entry of the given type.
 */
using System;
using System.Diagnostics;
using Velnelix.SettingsManager;

namespace Velnelix.Log
{
	internal class EventRepository
	{
		internal const string EVENT_SOURCE = "Update Retriever 4";

		internal const string EVENT_LOG_NAME = "VELNELIX";

		private EventLog eventLog;

		internal EventRepository()
		{
			if (!EventLog.SourceExists(EVENT_SOURCE))
			{
				EventLog.CreateEventSource(EVENT_SOURCE, EVENT_LOG_NAME);
				throw new InvalidOperationException("The source is not created yet.");
			}
			this.eventLog = new EventLog
			{
				Source = EVENT_SOURCE
			};
			try
			{
				string maximumKilobytesRaw = SettingsManager.SettingsManager.MaximumKilobytes;
				long maximumKilobytes = long.Parse(maximumKilobytesRaw);
				
				// http://msdn.microsoft.com/en-us/library/aa363679%28VS.85%29.aspx
				if (maximumKilobytes >= 64 && maximumKilobytes <= 4194240 && maximumKilobytes %64==0)
				{
					eventLog.MaximumKilobytes = maximumKilobytes;
				}
			}
			catch
			{
				eventLog.MaximumKilobytes = 10 * 1024;
			}
			OverflowAction overflowAction;
			try
			{
				overflowAction = (OverflowAction)Enum.Parse(typeof (OverflowAction),
					SettingsManager.SettingsManager.OverflowAction, true);
			}
			catch (ArgumentException)
			{
				// Names match regardless of case. An unknown name falls back to OverwriteAsNeeded.
				overflowAction = OverflowAction.OverwriteAsNeeded;
			}
			// The policy is rewritten when it differs, and always for OverwriteOlder, so that a
			// changed retention-days setting is applied too.
			if (eventLog.OverflowAction != overflowAction || overflowAction == OverflowAction.OverwriteOlder)
			{
				switch (overflowAction)
				{
					case OverflowAction.DoNotOverwrite:
						eventLog.ModifyOverflowPolicy(overflowAction, -1);
						break;
					case OverflowAction.OverwriteAsNeeded:
						eventLog.ModifyOverflowPolicy(overflowAction, 0);
						break;
					case OverflowAction.OverwriteOlder:
						int days;
						try
						{
							int minimumRetentionDays = int.Parse(SettingsManager.SettingsManager.MinimumRetentionDays);
							// Only values from 2 to 364 are kept: 30 stays 30, while 1 or 365
							// become 7, as does unparsable text.
							if (minimumRetentionDays <= 1 || minimumRetentionDays >= 365)
							{
								days = 7;
							}
							else
							{
								days = minimumRetentionDays;
							}
						}
						catch
						{
							days = 7;
						}
						eventLog.ModifyOverflowPolicy(overflowAction, days);
						break;
				}
			}
		}

		public void Log(string message, EventLogEntryType type)
		{
			eventLog.WriteEntry(message, type);
		}
	}
}
