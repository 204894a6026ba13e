/*
 * Runs whole reports that end without a ZIP and checks what the user was shown. RunWith writes a
 * configuration from the given action lines, with none by default, and attaches one notes file.
 * The run's output folder starts empty, so an empty folder afterwards means no archive was
 * written.
 */
using System.IO;
using Xunit;

namespace BugReporter.Tests
{
	/// <summary>
	/// The ways a report ends without a ZIP: cancelled, the database question answered No, a step
	/// that fails.
	/// </summary>
	public class ReportPathTests
	{
		private static ReportRun RunWith(params string[] actions)
		{
			ReportRun run = new ReportRun(ReportRun.WriteConfig(actions));
			run.Attach(TestEnvironment.WriteFile(TestEnvironment.NewFolder("attachments"), "notes.txt", "my notes"));
			return run;
		}

		[Fact]
		public void CancelShowsTheStepsSoFarThenStopsAndRemovesTheWorkFolder()
		{
			ReportRun run = RunWith();
			// RecordingUIServices sets Cancel once the step string equals this value, so the run
			// stops at the system-information step.
			run.UI.CancelAtStep = Resources.INFO_CollectingSystemInfo;
			run.Generate();

			Assert.Equal(new[] { Resources.INFO_CleaningTargetFolder, Resources.INFO_CollectingBaseInfo, Resources.INFO_CollectingSystemInfo }, run.UI.Steps);
			Assert.False(Directory.Exists(run.WorkFolder));
			Assert.Empty(Directory.GetFiles(run.OutputFolder));
		}

		[Fact]
		public void DatabaseQuestionAnsweredNoCreatesNothing()
		{
			// The fields give an enabled, visible, unlocked General action named Database of type
			// DB, with an empty path, target folder Database and no recursion.
			ReportRun run = RunWith("General|Database|DB||Database|false|true|false|true");
			run.UI.Answer = UserAcknowledgmentResults.No;
			run.Generate();

			Assert.Equal(new[] { Resources.MSG_StopBugReport }, run.UI.Questions);
			// Answering No stops the run before any progress step is reported.
			Assert.Empty(run.UI.Steps);
			Assert.Empty(Directory.GetFiles(run.OutputFolder));
		}

		[Fact]
		public void FailingStepIsShownAndNoSuccessFollows()
		{
			ReportRun run = RunWith();
			// Points the report at a folder that does not exist, so creating the ZIP fails.
			run.Configuration.BugReportPathFileName = Path.Combine(run.OutputFolder, "missing") + @"\";
			run.Generate();

			// Exactly one message must begin with the error title followed by the create-ZIP
			// message formatted with an empty argument.
			string failure = Assert.Single(run.UI.Messages, message => message.StartsWith(Resources.MSG_ERR_TITLE + ": " + string.Format(Resources.MSG_ERR_CREATE_ZIP, "")));
			Assert.Contains("missing", failure);
			Assert.DoesNotContain(run.UI.Messages, message => message.StartsWith(Resources.MSG_INFO_TITLE));
		}
	}
}
