// Stands in for the client of the platform's event log service (EventlogWcfClient), which backs
// up the logbook database; here the logbook is a PostgreSQL database and pg_dump backs it up.
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Npgsql;
using Stubs;

namespace EventlogWcfClient
{
	/// <summary>
	/// Client of the event log service. The logbook database is the one the platform registry
	/// names (HKLM\SOFTWARE\Security Systems\Platform: SQLServerInstanceName, whose part before
	/// the backslash is the host, and LogbookDatabaseName); the service connects to it as the
	/// PostgreSQL user "postgres".
	/// </summary>
	public class EventLogClientManager
	{
		const string PlatformKey = @"SOFTWARE\Security Systems\Platform";
		const string ServiceUser = "postgres";
		// Progress is reported each time this many more bytes of the backup are written.
		const int ReportEveryBytes = 1024 * 1024;

		static readonly object instanceLock = new object();
		static EventLogClientManager instance;

		EventLogClientManager()
		{
			Callback = new EventLogClientCallback();
		}

		/// <summary>
		/// The one client of this process.
		/// </summary>
		public static EventLogClientManager Instance()
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					instance = new EventLogClientManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Receives the service's progress reports.
		/// </summary>
		public EventLogClientCallback Callback { get; private set; }

		/// <summary>
		/// Connects to the logbook database and disconnects again. Throws when the registry names
		/// no logbook database or the database can't be reached (what Npgsql throws).
		/// </summary>
		public void CheckConnection()
		{
			string host;
			string databaseName;
			ReadPlatformSettings(out host, out databaseName);
			using (NpgsqlConnection connection = new NpgsqlConnection(PostgresHost.GetConnectionString(host, ServiceUser, null, databaseName)))
			{
				connection.Open();
			}
		}

		/// <summary>
		/// Writes a backup of the logbook database (pg_dump's custom format) to
		/// <paramref name="path"/>, reporting progress through <see cref="Callback"/>. Returns
		/// false, with no file left behind, when pg_dump fails or when the callback answers false
		/// (pg_dump is then stopped). Throws, as <see cref="CheckConnection"/> does, when the
		/// logbook database can't be reached.
		/// </summary>
		/// <param name="path">The backup file; a Windows-style path is mapped by Mono (MONO_IOMAP).</param>
		/// <param name="overwrite">True replaces an existing file at <paramref name="path"/>; false throws an IOException if there is one.</param>
		public bool StartBackup(string path, bool overwrite)
		{
			string host;
			string databaseName;
			ReadPlatformSettings(out host, out databaseName);

			// The size only scales the reported percentage; a compressed dump stays well below it,
			// so the reports run low until the final 100.
			double databaseBytes;
			using (NpgsqlConnection connection = new NpgsqlConnection(PostgresHost.GetConnectionString(host, ServiceUser, null, databaseName)))
			using (NpgsqlCommand command = new NpgsqlCommand("select pg_database_size(current_database())", connection))
			{
				connection.Open();
				databaseBytes = Convert.ToDouble(command.ExecuteScalar());
			}

			bool completed = false;
			FileStream file = new FileStream(path, overwrite ? FileMode.Create : FileMode.CreateNew);
			Process dump = null;
			try
			{
				if (!ReportProgress(0))
				{
					return false;
				}

				ProcessStartInfo startInfo = new ProcessStartInfo("pg_dump");
				startInfo.Arguments = string.Format("--format=custom --no-password --host=\"{0}\" --username={1} --dbname=\"{2}\"", host, ServiceUser, databaseName);
				startInfo.UseShellExecute = false;
				startInfo.CreateNoWindow = true;
				startInfo.RedirectStandardOutput = true;
				startInfo.RedirectStandardError = true;
				dump = Process.Start(startInfo);
				// Its messages are read only so that pg_dump never blocks on a full pipe.
				dump.BeginErrorReadLine();

				Stream output = dump.StandardOutput.BaseStream;
				byte[] buffer = new byte[81920];
				long written = 0;
				long nextReport = ReportEveryBytes;
				int read;
				while ((read = output.Read(buffer, 0, buffer.Length)) > 0)
				{
					file.Write(buffer, 0, read);
					written += read;
					if (written >= nextReport)
					{
						nextReport += ReportEveryBytes;
						int percent = (int)Math.Min(99, written * 100 / databaseBytes);
						if (!ReportProgress(percent))
						{
							return false;
						}
					}
				}

				dump.WaitForExit();
				if (dump.ExitCode != 0)
				{
					return false;
				}
				completed = ReportProgress(100);
				return completed;
			}
			finally
			{
				if (dump != null)
				{
					if (!dump.HasExited)
					{
						dump.Kill();
						dump.WaitForExit();
					}
					dump.Dispose();
				}
				file.Dispose();
				if (!completed)
				{
					File.Delete(path);
				}
			}
		}

		/// <summary>
		/// Passes the percentage to the callback's handler; true (go on) when there is none.
		/// </summary>
		bool ReportProgress(int percent)
		{
			Func<int, bool> handler = Callback.BackupPercentCompleteHandler;
			return handler == null || handler(percent);
		}

		/// <summary>
		/// Reads the logbook's host and database name from the platform registry; throws when
		/// either is missing.
		/// </summary>
		static void ReadPlatformSettings(out string host, out string databaseName)
		{
			string instanceName = null;
			databaseName = null;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PlatformKey))
			{
				if (key != null)
				{
					instanceName = key.GetValue("SQLServerInstanceName") as string;
					databaseName = key.GetValue("LogbookDatabaseName") as string;
				}
			}
			if (string.IsNullOrEmpty(instanceName) || string.IsNullOrEmpty(databaseName))
			{
				throw new InvalidOperationException(string.Format(@"HKEY_LOCAL_MACHINE\{0} names no logbook database (SQLServerInstanceName, LogbookDatabaseName).", PlatformKey));
			}
			host = PostgresHost.FromInstanceName(instanceName);
		}
	}
}
