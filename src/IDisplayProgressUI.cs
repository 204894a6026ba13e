namespace BugReporter
{
	/// <summary>
	/// Shows the progress of a report and tells whether the user cancelled it.
	/// </summary>
	public interface IDisplayProgressUI
	{
		bool Cancel { get; }

		void UpdateProgressDisplay(UpdateProgressArgs progressData);

		void StartAutoProgressBar(string CaptionString, string InfoString, int TimerInterval);

		void FinishProgressBar();
	}
}
