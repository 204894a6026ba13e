namespace BugReporter
{
	/// <summary>
	/// The files that the user attached to the report.
	/// </summary>
	public interface IReportAttachments
	{
		void CopyAttachments(string TargetPath, IReportConfiguration uiBugConfiguration, IDisplayProgressUI uiProgress);
	}
}
