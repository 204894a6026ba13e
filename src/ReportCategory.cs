namespace BugReporter
{
	/// <summary>
	/// The product category of an action; Helper.GetReportCategory maps the configured names.
	/// </summary>
	public enum ReportCategory
	{
		Unknown,
		BisGeneral,
		VideoEngine,
		AccessEngine,
		AutomationEngine,
		SecurtiyEngine,
		EventLog,
		BisPlatform,
		MultiBIS,
		eLicensing
	}
}
