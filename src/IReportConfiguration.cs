namespace BugReporter
{
	/// <summary>
	/// The chosen actions, the archive's path and the report's info log.
	/// </summary>
	public interface IReportConfiguration
	{
		/// <summary>
		/// Appends a line to the info log; Info is a composite format string for oArray.
		/// </summary>
		void AddInfo(string Info, params object[] oArray);

		/// <summary>
		/// Folder (ending in a backslash) or full file name of the ZIP archive.
		/// </summary>
		string BugReportPathFileName { get; set; }

		bool IsDataBaseActionSelected();

		DSConfig GetCurrentConfiguration();
	}
}
