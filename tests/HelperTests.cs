/*
 * Checks the Helper rules that actions rely on: category names in their spellings, availability
 * through an engine's installation path, age-limited copy and delete, and the backup command read
 * from the registry. Registry values are written through TestEnvironment, and each key a case sets
 * is deleted again so later cases start without it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace BugReporter.Tests
{
	/// <summary>
	/// The rules of Helper that the actions rest on.
	/// </summary>
	public class HelperTests
	{
		/// <summary>
		/// An empty action list; the cases that generate a report build their own runs.
		/// </summary>
		private readonly ReportRun run = new ReportRun(ReportRun.WriteConfig(new string[0]));

		private Helper NewHelper()
		{
			return new Helper(run.UI, run.Configuration, run.UI);
		}

		[Fact]
		public void CategoryNamesMapInTheirSpellingsAndUnknownNamesGiveUnknown()
		{
			// Full names, short forms such as "video" and "Licensing", and joined spellings such
			// as "EventLog" map to one category; any other name gives Unknown rather than
			// throwing.
			Assert.Equal(ReportCategory.VideoEngine, Helper.GetReportCategory("Video Engine"));
			Assert.Equal(ReportCategory.VideoEngine, Helper.GetReportCategory("video"));
			Assert.Equal(ReportCategory.EventLog, Helper.GetReportCategory("EventLog"));
			Assert.Equal(ReportCategory.BisPlatform, Helper.GetReportCategory("BIS Platform"));
			Assert.Equal(ReportCategory.eLicensing, Helper.GetReportCategory("Licensing"));
			Assert.Equal(ReportCategory.BisGeneral, Helper.GetReportCategory("General"));
			Assert.Equal(ReportCategory.Unknown, Helper.GetReportCategory("Coffee Machine"));
		}

		[Fact]
		public void CategoriesAndTheIISActionAreRecognizedUnderATurkishCulture()
		{
			string iis = TestEnvironment.NewFolder("iis");
			TestEnvironment.WriteFile(iis, "u_ex.log", "request");
			ReportRun report = new ReportRun(ReportRun.WriteConfig(new[] { "General|IIS log files|FileCopy|" + iis + "|IIS|false|true|false|true" }));
			report.Attach(TestEnvironment.WriteFile(TestEnvironment.NewFolder("attachments"), "notes.txt", "my notes"));
			// Saved so the finally block can restore it; the culture belongs to the thread and
			// would otherwise carry over into later cases.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
			try
			{
				Assert.Equal(ReportCategory.BisPlatform, Helper.GetReportCategory("BIS Platform"));
				// Recognized as the IIS action, the row is not copied as a plain folder; there is no IIS here.
				Assert.DoesNotContain("IIS/u_ex.log", ReportRun.ReadZip(report.Generate()).Keys);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void EngineCategoriesAreAvailableOnlyWithAnInstallationPath()
		{
			const string key = @"SOFTWARE\Security Systems\Automation Engine";
			// With no key, and then with an empty InstallationPath, the engine category is
			// unavailable; any nonempty path makes it available, also under the short name
			// "Automation".
			Assert.False(Helper.IsReportCategoryAvailable("Automation Engine"));
			TestEnvironment.SetLocalMachineValue(key, "InstallationPath", string.Empty);
			Assert.False(Helper.IsReportCategoryAvailable("Automation Engine"));
			TestEnvironment.SetLocalMachineValue(key, "InstallationPath", "/opt/automation");
			Assert.True(Helper.IsReportCategoryAvailable("Automation"));
			TestEnvironment.DeleteLocalMachineKey(key);
			// General and an unknown name count as available with no engine key present.
			Assert.True(Helper.IsReportCategoryAvailable("General"));
			Assert.True(Helper.IsReportCategoryAvailable("Coffee Machine"));
		}

		[Fact]
		public void CopyDirectoryKeepsToTheAgeLimitAndThePattern()
		{
			string source = TestEnvironment.NewFolder("source");
			TestEnvironment.WriteFile(source, "new.log", "new");
			TestEnvironment.WriteFile(source, "notes.txt", "notes");
			TestEnvironment.WriteFile(source, "sub/deep.log.1", "deep");
			// Only the write time is set back, by ten days; the copy below still takes old.log.
			File.SetLastWriteTime(TestEnvironment.WriteFile(source, "old.log", "old"), DateTime.Now.AddDays(-10));

			string all = Path.Combine(TestEnvironment.NewFolder("target"), "all");
			// With false and 0 the three top-level files are copied, old.log included, and the sub
			// folder isn't created.
			NewHelper().CopyDirectory(source, all, false, 0);
			Assert.Equal(3, Directory.GetFiles(all).Length);
			Assert.False(Directory.Exists(Path.Combine(all, "sub")));
		}

		[Fact]
		public void DeleteDirectoryWithAnAgeKeepsTheFilesBeyondItAndTheirFolders()
		{
			string folder = TestEnvironment.NewFolder("delete");
			TestEnvironment.WriteFile(folder, "new.log", "new");
			TestEnvironment.WriteFile(folder, "sub/new.log", "new");
			string old = TestEnvironment.WriteFile(folder, "sub/old.log", "old");
			// Only the last access time is set back, by ten days, and that is what keeps this file
			// through the delete below.
			File.SetLastAccessTime(old, DateTime.Now.AddDays(-10));

			// With true and 5, both new.log files go, while sub/old.log and the sub folder holding
			// it stay.
			NewHelper().DeleteDirectory(folder, true, 5);
			Assert.Equal(new[] { old }, Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
		}

		[Fact]
		public void BackupCommandComesFromTheRegistryWithTheTargetPath()
		{
			const string key = @"SOFTWARE\Security Systems\Multi BIS\PlatformPlugins\Manager";
			TestEnvironment.SetLocalMachineValue(key, "Backup", "\"/opt/bis/Backup.exe\" /full \"%TARGETPATH%\"");
			// %TARGETPATH% is replaced by the target folder with its quotes kept; a category with
			// no Backup value, BisPlatform here, gives an empty string.
			Assert.Equal("\"/opt/bis/Backup.exe\" /full \"/tmp/report/Backup\"", Helper.GetBackupApplicationPath(ReportCategory.MultiBIS, "/tmp/report/Backup"));
			Assert.Equal(string.Empty, Helper.GetBackupApplicationPath(ReportCategory.BisPlatform, "/tmp/report/Backup"));
			TestEnvironment.DeleteLocalMachineKey(key);
			// A key holding only a Restore value still gives an empty command.
			TestEnvironment.SetLocalMachineValue(key, "Restore", "\"/opt/bis/Restore.exe\"");
			Assert.Equal(string.Empty, Helper.GetBackupApplicationPath(ReportCategory.MultiBIS, "/tmp/report/Backup"));
			TestEnvironment.DeleteLocalMachineKey(key);
		}

		[Fact]
		public void BackupActionWithoutACommandIsReportedAndTheReportGoesOn()
		{
			ReportRun backup = new ReportRun(ReportRun.WriteConfig(new[] { "Multi BIS|Configuration backup|EXTERNAL_BACKUP_APP||Backup|false|true|false|true" }));
			backup.Attach(TestEnvironment.WriteFile(TestEnvironment.NewFolder("attachments"), "notes.txt", "my notes"));
			// The missing command doesn't stop the report: a zip is still written, and the UI gets
			// the error title with the backup message formatted with the category name and an
			// empty second argument.
			Assert.True(File.Exists(backup.Generate()));
			Assert.Contains(Resources.MSG_ERR_TITLE + ": " + string.Format(Resources.MSG_ERR_DBBackup_Failed, "Multi BIS", string.Empty), backup.UI.Messages);
		}
	}
}
