using System.Globalization;

namespace BugReporter
{
	/// <summary>
	/// Facts about the running application.
	/// </summary>
	internal static class ApplicationInfo
	{
		/// <summary>
		/// The culture of the application's user interface.
		/// </summary>
		public static CultureInfo GetUiCulture()
		{
			return CultureInfo.CurrentUICulture;
		}
	}
}
