/*
 * Checks one report built once by the ShippedReport fixture, which xUnit shares across all tests
 * of this class through IClassFixture. Files maps each archive path below the root folder to its
 * text. Most tests look at the output of one action. The exit test also builds a fresh run to
 * compare against a run that has made no report.
 */
using System.Diagnostics;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace BugReporter.Tests
{
	/// <summary>
	/// What one report with the shipped configuration holds, part by part.
	/// </summary>
	public class ReportTests : IClassFixture<ShippedReport>
	{
		private readonly ShippedReport report;

		public ReportTests(ShippedReport report)
		{
			this.report = report;
		}

		[Fact]
		public void CreatesTheNamedPasswordProtectedZipAndRemovesTheWorkFolder()
		{
			DescriptionPage description = report.Run.Description;
			// Dots in BugDate become underscores, and BugTime is used as it stands.
			string name = "BisConfigCollection_" + description.BugDate.Replace(".", "_") + "_" + description.BugTime + ".zip";
			Assert.Equal(Path.Combine(report.Run.OutputFolder, name), report.ZipFile);
			using (ZipFile zip = new ZipFile(report.ZipFile))
			{
				// Every entry must be encrypted, which is also why ReadZip sets the password
				// before reading.
				foreach (ZipEntry entry in zip)
					Assert.True(entry.IsCrypted, entry.Name);
			}
			// The title label is padded with spaces to a fixed column in BasicInfo.txt.
			Assert.Contains("Title:                        Crash at start", report.Files["BasicInfo.txt"]);
			Assert.Contains("OS Name", report.Files["SystemInfo/SystemInfo.txt"]);
			Assert.Equal("my notes", report.Files["Attachments/notes.txt"]);
			Assert.False(Directory.Exists(report.Run.WorkFolder));
			Assert.Contains(Resources.MSG_INFO_TITLE + ": " + string.Format(Resources.INFO_ZIPArchiveCreated, report.ZipFile), report.Run.UI.Messages);
		}

		[Fact]
		public void ExitIsAskedOnlyUntilAReportIsDone()
		{
			// After the fixture's report, CanExit returns true without asking anything.
			Assert.True(report.Run.Controler.CanExit());
			Assert.Empty(report.Run.UI.Questions);

			// A run that has made no report asks MSG_App_Exit, and answering No keeps the program
			// open.
			ReportRun fresh = new ReportRun(null);
			fresh.UI.Answer = UserAcknowledgmentResults.No;
			Assert.False(fresh.Controler.CanExit());
			Assert.Equal(new[] { Resources.MSG_App_Exit }, fresh.UI.Questions);
		}

		[Fact]
		public void FileCopyTakesFoldersPatternsSingleFilesAndRecentAccessEngineLogs()
		{
			// The files come from the fixture's setup. Logs is taken with its subfolder old, the
			// Config pattern takes a.xml but not b.txt, and Settings.ini is taken on its own.
			Assert.Equal("platform log", report.Files["Logs/app.log"]);
			Assert.Equal("older platform log", report.Files["Logs/old/older.log"]);
			Assert.True(report.Files.ContainsKey("Config/a.xml"));
			Assert.False(report.Files.ContainsKey("Config/b.txt"));
			Assert.Equal("[settings]", report.Files["Config/Settings.ini"]);
			// In the Access Engine logs, ace.log and its rotated ace.log.1 are taken. notes.txt is
			// not a log, and aged.log was dated thirty days back, so both are left out.
			Assert.True(report.Files.ContainsKey("AccessEngine/ace.log"));
			Assert.True(report.Files.ContainsKey("AccessEngine/ace.log.1"));
			Assert.False(report.Files.ContainsKey("AccessEngine/notes.txt"));
			Assert.False(report.Files.ContainsKey("AccessEngine/aged.log"));
		}

		[Fact]
		public void RegExportWritesTheKeyAsRegeditText()
		{
			// The exported key's path becomes the file name, with backslashes and spaces turned
			// into underscores.
			string export = report.Files["Registry/HKEY_LOCAL_MACHINE_SOFTWARE_Security_Systems.txt"];
			Assert.StartsWith("Windows Registry Editor Version 5.00", export);
			Assert.Contains("\"InstallationPath\"=", export);
		}

		[Fact]
		public void ListFilesTablesTheVersionedFiles()
		{
			// The fixture copies the SharpZipLib assembly into bin, so the table must list its
			// name and product version.
			string table = report.Files["FileInfo/FileInfo.TXT"];
			Assert.Contains(Path.GetFileName(report.VersionedDll), table);
			Assert.Contains(FileVersionInfo.GetVersionInfo(report.VersionedDll).ProductVersion, table);
		}

		[Fact]
		public void SystemEventLogTakesTheErrorEntries()
		{
			// The fixture writes one Error and one Warning entry, and only the Error entry may
			// appear.
			string log = report.Files["EventLog/ApplicationEventLog.txt"];
			Assert.Contains("Disk failure", log);
			Assert.DoesNotContain("Low memory", log);
		}

		[Fact]
		public void VideoEngineLogFilesTakeItsLogLicenceAndVersionTable()
		{
			Assert.Equal("video engine log", report.Files["VideoEngine/VideoEngineServer.log"]);
			Assert.Equal("<license/>", report.Files["VideoEngine/License30.xml"]);
			Assert.Contains(Path.GetFileName(report.VersionedDll), report.Files["VideoEngine/VersionInfo.TXT"]);
		}
	}
}
