// Stands in for the callback object of the platform's event log service client
// (EventlogWcfClient), through which the service reports back.
using System;

namespace EventlogWcfClient
{
	/// <summary>
	/// What the event log service calls back while it works.
	/// </summary>
	public class EventLogClientCallback
	{
		/// <summary>
		/// Called with the percentage done while a backup runs; answering false stops the backup.
		/// Null means nobody listens and the backup goes on.
		/// </summary>
		public Func<int, bool> BackupPercentCompleteHandler { get; set; }
	}
}
