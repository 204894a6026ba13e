using System;

namespace BugReporter
{
	/// <summary>
	/// Handles the activation of the main window; returns true when handled.
	/// </summary>
	public delegate bool ActivateAppHandler(object sender, EventArgs e);
}
