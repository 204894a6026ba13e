namespace BugReporter
{
	/// <summary>
	/// The description of the problem that goes into the report's BasicInfo.txt.
	/// </summary>
	public interface IReportDescription
	{
		string BugTitle { get; }

		string BugDescription { get; }

		string ReporterUserName { get; }

		string ClientName { get; }

		/// <summary>
		/// Formatted with Declares.DT_Format.
		/// </summary>
		string BugDate { get; }

		/// <summary>
		/// Formatted with Declares.TM_Format.
		/// </summary>
		string BugTime { get; }

		/// <summary>
		/// Password of the ZIP archive; empty for none.
		/// </summary>
		string FilePassword { get; }

		/// <summary>
		/// Age limit in days of the log files to collect.
		/// </summary>
		int MaxDays { get; }
	}
}
