using System;
using System.Diagnostics;
using System.IO;

namespace BugReporter
{
	/// <summary>
	/// Exports entries of the Windows event logs.
	/// </summary>
	internal static class SystemEventLogHelper
	{
		/// <summary>
		/// Writes the time, source, id and message of each entry of logName whose type is
		/// entryType (for example "Error") into logName + "EventLog.txt" in targetDirectory.
		/// </summary>
		public static void ExportSysEventLog(string targetDirectory, string logName, string entryType)
		{
			EventLogEntryType type = (EventLogEntryType)Enum.Parse(typeof(EventLogEntryType), entryType, true);
			Helper.CreateDirectoryEx(targetDirectory);
			using (EventLog log = new EventLog(logName))
			using (StreamWriter writer = File.CreateText(Path.Combine(targetDirectory, logName + "EventLog.txt")))
			{
				foreach (EventLogEntry entry in log.Entries)
				{
					if (entry.EntryType == type)
						writer.WriteLine("{0}\t{1}\t{2}\t{3}", entry.TimeGenerated, entry.Source, entry.InstanceId, entry.Message);
				}
			}
		}
	}
}
