namespace BugReporter
{
	/// <summary>
	/// Events of the application's main window.
	/// </summary>
	public interface IWindowsApplicationEvents
	{
		/// <summary>
		/// Raised when the main window is activated.
		/// </summary>
		event ActivateAppHandler ActivateAppEvent;
	}
}
