using System;

namespace BugReporter
{
	/// <summary>
	/// Thrown when the user cancelled the report, so that its partial work folder is removed.
	/// </summary>
	public class CancelException : Exception
	{
	}
}
