/*
 * Carries one progress update to the display: step text, caption, total and completed step counts,
 * and a Cancel flag that starts false.
 */
using System;

namespace BugReporter
{
	public class UpdateProgressArgs : EventArgs
	{
		public string StepString;
		public int TotalSteps;
		public int StepsSoFar;
		public string CaptionString;
		public bool Cancel = false;

		public UpdateProgressArgs(
			string stepString,
			string captionString,
			int totalSteps,
			int stepsSoFar)
		{
			StepString = stepString;
			TotalSteps = totalSteps;
			StepsSoFar = stepsSoFar;
			CaptionString = captionString;
		}

	}

}
