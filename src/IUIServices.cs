using System;

namespace BugReporter
{
	/// <summary>
	/// Messages, questions and the progress display that the report logic asks of the user
	/// interface; a report runs off the UI thread, so each call may come from another thread.
	/// </summary>
	public interface IUIServices
	{
		void ShowInformation(string title, string message);

		void ShowInformationEx(string message, Exception e);

		UserAcknowledgmentResults ShowQuestion(string title, string message, UserAcknowledgmentOptions options);

		IDisplayProgressUI CreateDisplayProgressUI();
	}
}
