using System.Collections.Generic;
using System.IO;
using Npgsql;
using Xunit;

namespace BugReporter.Tests
{
	/// <summary>
	/// The database actions: the event log database, against the PostgreSQL database that the
	/// platform registry names, and the backup program that an engine's registry names (see README).
	/// </summary>
	public class DatabaseTests
	{
		private const string Database = "bisconfigcollector_test";
		private const string PlatformKey = @"SOFTWARE\Security Systems\Platform";

		private static void Execute(NpgsqlConnection connection, string sql)
		{
			using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
				command.ExecuteNonQuery();
		}

		[Fact]
		public void EventLogDatabaseActionWritesItsFactsAndABackup()
		{
			using (NpgsqlConnection server = new NpgsqlConnection("Host=localhost;Username=postgres;Database=postgres;Pooling=false"))
			{
				server.Open();
				// The database is dropped first so each run starts empty; names are spliced in
				// because identifiers can't be query parameters, and the role is quoted because
				// PostgreSQL folds unquoted names to lower case.
				Execute(server, "drop database if exists " + Database);
				Execute(server, "create database " + Database + " owner \"LogbuchWriter\"");
			}
			// Connecting as the owning role makes it the owner of the table created below.
			using (NpgsqlConnection logbook = new NpgsqlConnection("Host=localhost;Username=LogbuchWriter;Database=" + Database + ";Pooling=false"))
			{
				logbook.Open();
				Execute(logbook, "create table MetaAttributes (Name varchar(100), Value varchar(1000))");
				// One command inserts both rows; only the parameter values change between
				// executions.
				using (NpgsqlCommand insert = new NpgsqlCommand("insert into MetaAttributes (Name, Value) values (@name, @value)", logbook))
				{
					insert.Parameters.AddWithValue("name", "SchemaVersion");
					insert.Parameters.AddWithValue("value", "4.2.0");
					insert.ExecuteNonQuery();
					insert.Parameters["name"].Value = "LastError";
					insert.Parameters["value"].Value = "Disk full";
					insert.ExecuteNonQuery();
				}
			}
			TestEnvironment.Init();
			TestEnvironment.SetLocalMachineValue(PlatformKey, "SQLServerInstanceName", @"localhost\BVMS");
			TestEnvironment.SetLocalMachineValue(PlatformKey, "LogbookDatabaseName", Database);

			ReportRun run = new ReportRun(ReportRun.WriteConfig(new[] { "Event Log|Event log database|DB|||false|true|false|true" }));
			run.Attach(TestEnvironment.WriteFile(TestEnvironment.NewFolder("attachments"), "notes.txt", "my notes"));
			Dictionary<string, string> files = ReportRun.ReadZip(run.Generate());

			string info = files["EventLogInfo.txt"];
			// Size in MB and fill state in KB must start with a nonzero digit; either decimal
			// separator is accepted, so the current culture doesn't matter.
			Assert.Matches(@"DB Size:\s+[1-9][0-9.,]* MB", info);
			Assert.Matches(@"Fill state:\s+[1-9][0-9.,]* KB", info);
			Assert.Contains("Schema version:".PadRight(30) + "4.2.0", info);
			Assert.Contains("Last error:".PadRight(30) + "Disk full", info);
			// pg_dump's custom format starts with the bytes PGDMP, so this proves a real dump and
			// not an empty file.
			Assert.StartsWith("PGDMP", files["EventLogBackup.bak"]);
		}

		[Fact]
		public void BackupProgramThatTheRegistryNamesWritesEachBackupToItsTargetFolder()
		{
			TestEnvironment.Init();
			// {0} is filled with each engine's configuration folder; %TARGETPATH% is left for
			// Helper to replace with the action's target folder.
			string command = "\"" + Path.Combine(TestEnvironment.RepositoryFolder, "stubs", "ConfigBackup.exe") + "\" /config \"{0}\" /target \"%TARGETPATH%\"";
			string security = TestEnvironment.NewFolder("security");
			TestEnvironment.WriteFile(security, "Security.xml", "<security/>");
			// Security Engine gets an installation path so its category is available; the General
			// row uses the BIS command and counts as available without one.
			TestEnvironment.SetLocalMachineValue(@"SOFTWARE\Security Systems\Security Engine", "InstallationPath", security);
			TestEnvironment.SetLocalMachineValue(@"SOFTWARE\Security Systems\Security Engine\PlatformPlugins\Manager", "Backup", string.Format(command, security));
			string bis = TestEnvironment.NewFolder("bis");
			TestEnvironment.WriteFile(bis, "Platform.xml", "<platform/>");
			TestEnvironment.SetLocalMachineValue(@"SOFTWARE\Security Systems\BIS\PlatformPlugins\Manager", "Backup", string.Format(command, bis));

			ReportRun run = new ReportRun(ReportRun.WriteConfig(new[] {
				"Security Engine|Configuration backup|EXTERNAL_BACKUP_APP||SecurityBackup|false|true|false|true",
				"General|Platform database|DB||PlatformBackup|false|true|false|true" }));
			run.Attach(TestEnvironment.WriteFile(TestEnvironment.NewFolder("attachments"), "notes.txt", "my notes"));
			Dictionary<string, string> files = ReportRun.ReadZip(run.Generate());

			Assert.Contains("<security/>", files["SecurityBackup/ConfigBackup.tar"]);
			Assert.Contains("<platform/>", files["PlatformBackup/ConfigBackup.tar"]);
		}
	}
}
