namespace BugReporter
{
	/// <summary>
	/// Define all string constant here-- no hard code string should be embedded in the code
	/// </summary>
	internal sealed class Declares
	{
		public Declares()
		{
		}

		internal static string COMPANY_NAME = "IXDALIN Sicherheitssysteme GmbH";
		internal static string TOOL_NAME = "BisConfigCollector";
		internal static string DEFAULT_OUTFILE_NAME = "BisConfigCollection";
		internal static string ZIP_FILE_EXTENSION = ".zip";
		internal static string CONFIG_FILE_NAME = "BisConfigCollector.xml";
		
		internal static string BugReporterHelpFile = "BugReporter.chm";
		
		internal static string DT_Format = "dd.MM.yyyy";
		/// <summary>
		/// Hyphens replace colons because colons are not allowed in Windows file names.
		/// </summary>
		internal static string TM_Format = "HH-mm-ss";

	}
}
