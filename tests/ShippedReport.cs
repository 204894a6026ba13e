/*
 * Builds an installation and runs one report over it inside the constructor, so the ZIP and its
 * text exist before any ReportTests test reads them. Three installation folders are created under
 * the test root and registered by their InstallationPath values. Each folder is filled with files
 * that an action should take and files it should skip. Two event log entries and one attachment
 * are added, then Generate writes the ZIP and ReadZip reads it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace BugReporter.Tests
{
	/// <summary>
	/// One report with the shipped configuration, on an installation that the registry points at:
	/// the platform, the Video Engine and the Access Engine, each with files of its own.
	/// </summary>
	public class ShippedReport
	{
		internal readonly ReportRun Run = new ReportRun(null);
		internal readonly string ZipFile;
		internal readonly Dictionary<string, string> Files;
		/// <summary>
		/// The SharpZipLib assembly serves as a file with version information; its location is
		/// known and its product version is checked in the tables.
		/// </summary>
		internal readonly string VersionedDll = typeof(ICSharpCode.SharpZipLib.Zip.ZipFile).Assembly.Location;

		public ShippedReport()
		{
			string bis = TestEnvironment.NewFolder("bis");
			TestEnvironment.WriteFile(bis, "Logs/app.log", "platform log");
			TestEnvironment.WriteFile(bis, "Logs/old/older.log", "older platform log");
			TestEnvironment.WriteFile(bis, "Config/a.xml", "<a/>");
			TestEnvironment.WriteFile(bis, "Config/b.txt", "not matched");
			TestEnvironment.WriteFile(bis, "Config/Settings.ini", "[settings]");
			Directory.CreateDirectory(Path.Combine(bis, "bin"));
			File.Copy(VersionedDll, Path.Combine(bis, "bin", Path.GetFileName(VersionedDll)));
			// The registry value points the platform's actions at this folder.
			TestEnvironment.SetLocalMachineValue(@"SOFTWARE\Security Systems\Platform", "InstallationPath", bis);

			string ve = TestEnvironment.NewFolder("ve");
			TestEnvironment.WriteFile(ve, "IISRoot/VideoEngineWeb/Data/VideoEngineServer.log", "video engine log");
			TestEnvironment.WriteFile(ve, "IISRoot/VideoEngineWeb/App_Data/License30.xml", "<license/>");
			Directory.CreateDirectory(Path.Combine(ve, "IISRoot/VideoEngineWeb/bin"));
			File.Copy(VersionedDll, Path.Combine(ve, "IISRoot/VideoEngineWeb/bin", Path.GetFileName(VersionedDll)));
			TestEnvironment.SetLocalMachineValue(@"SOFTWARE\Security Systems\Video Engine", "InstallationPath", ve);

			string ace = TestEnvironment.NewFolder("ace");
			TestEnvironment.WriteFile(ace, "Logs/ace.log", "access engine log");
			TestEnvironment.WriteFile(ace, "Logs/ace.log.1", "rotated access engine log");
			TestEnvironment.WriteFile(ace, "Logs/notes.txt", "no log");
			// The write time is set thirty days back, so an age-based selection leaves this log
			// out, as ReportTests expects.
			File.SetLastWriteTime(TestEnvironment.WriteFile(ace, "Logs/aged.log", "aged log"), DateTime.Now.AddDays(-30));
			TestEnvironment.SetLocalMachineValue(@"SOFTWARE\Security Systems\Access Engine", "InstallationPath", ace);

			// Creating an event source that already exists throws, so it is created only when
			// missing.
			if (!EventLog.SourceExists("BisConfigCollectorTest"))
				EventLog.CreateEventSource("BisConfigCollectorTest", "Application");
			// One Error and one Warning entry let the event log test show that only errors are
			// taken.
			EventLog.WriteEntry("BisConfigCollectorTest", "Disk failure", EventLogEntryType.Error);
			EventLog.WriteEntry("BisConfigCollectorTest", "Low memory", EventLogEntryType.Warning);

			Run.Attach(TestEnvironment.WriteFile(TestEnvironment.NewFolder("attachments"), "notes.txt", "my notes"));
			ZipFile = Run.Generate();
			Files = ReportRun.ReadZip(ZipFile);
		}
	}
}
