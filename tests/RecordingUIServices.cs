using System;
using System.Collections.Generic;

namespace BugReporter.Tests
{
	/// <summary>
	/// Test double of the main window's services and of the progress display: records messages and
	/// progress steps, answers questions with Answer, and cancels once a step shows CancelAtStep.
	/// </summary>
	internal class RecordingUIServices : IUIServices, IDisplayProgressUI
	{
		public readonly List<string> Messages = new List<string>();
		public readonly List<string> Questions = new List<string>();
		public readonly List<string> Steps = new List<string>();
		public UserAcknowledgmentResults Answer = UserAcknowledgmentResults.Yes;
		public string CancelAtStep;

		public bool Cancel { get; set; }

		public void ShowInformation(string title, string message)
		{
			Messages.Add(title + ": " + message);
		}

		public void ShowInformationEx(string message, Exception e)
		{
			Messages.Add(message + ": " + e.Message);
		}

		public UserAcknowledgmentResults ShowQuestion(string title, string message, UserAcknowledgmentOptions options)
		{
			Questions.Add(message);
			return Answer;
		}

		public IDisplayProgressUI CreateDisplayProgressUI()
		{
			return this;
		}

		public void UpdateProgressDisplay(UpdateProgressArgs progressData)
		{
			Steps.Add(progressData.StepString);
			if (progressData.StepString == CancelAtStep)
				Cancel = true;
		}

		public void StartAutoProgressBar(string CaptionString, string InfoString, int TimerInterval)
		{
		}

		public void FinishProgressBar()
		{
		}
	}
}
