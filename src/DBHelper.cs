/*
 * Connects to a SQL Server database through SMO and offers two backups. Connect records the
 * instance and database names only after the connection succeeds; the size, space-usage,
 * schema-version and last-error queries all return 0.0 or an empty string while not connected.
 * BackupEventLogDB asks the event-log service client to write a backup to a share on the SQL
 * Server host and then moves it into the target folder. BackupConfiguration runs the external tool
 * that Helper names for a category and polls it every five seconds, killing it if the progress UI
 * reports a cancel. Failures are shown through uiServices, and the methods return false.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace BugReporter
{
	internal class DBHelper
	{
        ServerConnection dbConnection;
        Server dbServer;
        string sqlServerInstanceName;
        string dbName;
		bool bConnected;
		IDisplayProgressUI uiProgress;
		IUIServices uiServices;
        Process myProcess;
        bool bReportCancelled;
        /// <summary>
        /// Set to false when a configuration backup process starts and back to true by its Exited
        /// event; it starts as true.
        /// </summary>
        private bool eventHandled = true;

        private DBHelper()
		{

		}

		public DBHelper(IUIServices uiServ, IDisplayProgressUI uiDispProgress)
		{
			uiProgress = uiDispProgress;
			uiServices = uiServ;
		}

		public void DisConnect()
		{
			// The SMO objects are cleared only when dbConnection exists, and the connected flag is
			// reset in either case.
			if (bConnected == false) return;

            if (dbConnection != null)
            {
                dbServer.ConnectionContext.Disconnect();
                dbServer = null;
                dbConnection = null;
            }

			bConnected = false;
		}

		/// <summary>
		/// Only SqlException is caught and reported; other exceptions propagate to the caller.
		/// Calling it while connected drops the earlier connection first.
		/// </summary>
		public bool Connect(string SQlServerInstanceName, string dataBaseName, string userName, string password)
		{
			if(bConnected)
			{
				DisConnect();
			}

            try
            {
                dbConnection = new ServerConnection(SQlServerInstanceName, userName, password);
                dbConnection.TrustServerCertificate = false;
                // With encryption on and TrustServerCertificate off, the server's certificate must
                // validate or the connection attempt fails.
                dbConnection.EncryptConnection = true;
                dbServer = new Server(dbConnection);
                dbServer.ConnectionContext.Connect();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                uiServices.ShowInformationEx(string.Format(Resources.MSG_ERR_DBConnect_Failed, SQlServerInstanceName, dataBaseName), e);
                return false;
            }

            bConnected = true;

            // These names are kept only after a successful connect; the queries and backups below
            // read them.
            sqlServerInstanceName = SQlServerInstanceName;
            dbName = dataBaseName;
			
			return true;
		}
		
		public double GetDBFileSize()
		{
            if (bConnected == false)
                return 0.0;

            Database db = dbServer.Databases[dbName];
            if (db != null)
                return db.Size;

			return 0.0;
		}

		/// <summary>
		/// Any exception during the query returns an empty string, the same as an empty result.
		/// </summary>
		public string GetSchemaVersion()
		{
            if(bConnected == false)
				return string.Empty;
            try
            {
                Database db = dbServer.Databases[dbName];
				if(db!=null)
				{
					string strVersion = string.Empty;
                    DataSet ds = db.ExecuteWithResults("select Value from MetaAttributes where Name = 'SchemaVersion'");
					if(ds!= null)
					{
						foreach(DataTable tb in ds.Tables)
						{
							foreach(DataRow r in tb.Rows)
							{
								// When several rows or columns come back, the last non-null value
								// overwrites the earlier ones.
								foreach(DataColumn c in tb.Columns)
								{
									if(r[c] !=null)
									{
										strVersion = r[c].ToString();
									}
								}
							}
						}
						return strVersion;
					}
				}
			}
			catch(Exception)
			{
			}
			return string.Empty;
		}


		/// <summary>
		/// Reads the same MetaAttributes table as GetSchemaVersion, for the LastError entry, with
		/// the same last-value-wins and empty-on-error rules.
		/// </summary>
		public string GetLastError()
		{
			if(bConnected == false)
				return string.Empty;
			try
			{
                Database db = dbServer.Databases[dbName];
                if (db != null)
				{
					string lastError = string.Empty;
                    DataSet ds = db.ExecuteWithResults("select Value from MetaAttributes where Name = 'LastError'");
					if(ds!= null)
					{
						foreach(DataTable tb in ds.Tables)
						{
							foreach(DataRow r in tb.Rows)
							{
								foreach(DataColumn c in tb.Columns)
								{
									if(r[c] !=null)
									{
										lastError = r[c].ToString();
									}
								}
							}
						}
						return lastError;
					}
				}
			}
			catch(Exception)
			{
                
			}
			return string.Empty;
		}

		public double GetDBSizeUsage()
		{
            if (bConnected == false)
                return 0.0;

            Database db = dbServer.Databases[dbName];
            if (db != null)
                return db.DataSpaceUsage;

			return 0.0;
		}
		/// <summary>
		/// Does not check bConnected; if sqlServerInstanceName is unset, Split throws and the
		/// failure is reported through the catch.
		/// </summary>
		public bool BackupEventLogDB(string TargetFolder)
		{
			try
			{
                EventlogWcfClient.EventLogClientManager eventlogClient = EventlogWcfClient.EventLogClientManager.Instance();
                eventlogClient.Callback.BackupPercentCompleteHandler = PercentCompleteEventHandler;
                eventlogClient.CheckConnection();

                // When called eventlogClient.StartBackup(), we need to supply a path that can be accessible remotely. Because the
                // EventLog.exe service in DMS/EMS is running using the user "System", so it can save backups to \\<ComputerName>\MgTs\Temp
                // folder, which is a default admin share on Windows. It can't access a local folder (such as C:\IFI)
                string computerName = sqlServerInstanceName.Split(new char[] { '\\' })[0];  // Need to work with qualified SQl Server instance such as "ComputerAlias\BVMS"
                if (string.Compare(computerName, "localhost", true) == 0 || string.Compare(computerName, "(local)", true) == 0)
                    computerName = System.Environment.MachineName;

                string destPath = string.Format(@"\\{0}\MgTs\Temp\", computerName);

                Helper.CreateDirectoryEx(destPath);
                // A random file name keeps concurrent or leftover backups in the share from
                // clashing.
                string eventLogDBPath = Path.Combine(destPath, Path.GetRandomFileName());
                Helper.CreateDirectoryEx(TargetFolder);
                string targetFile = Path.Combine(TargetFolder, "EventLogBackup.bak");
                
                // A false result from the service returns false without showing a message.
                if (eventlogClient.StartBackup(eventLogDBPath, false) == false)
                {
                    return false;
                }

                // Move the EventLog DB Backup file to the final location that this program can access
                File.Move(eventLogDBPath, targetFile);
			}
			catch(Exception ex)
			{
				uiServices.ShowInformationEx(string.Format(Resources.MSG_ERR_DBBackup_Failed, sqlServerInstanceName, dbName), ex);
				return false;
			}

			return true;
		}
		public bool BackupConfiguration(ReportCategory category, string TargetPath)
		{

			string CommandLine = Helper.GetBackupApplicationPath(category, TargetPath);
			if (CommandLine == string.Empty)
			{
				return false;
			}

			// get application file first
			int nPosExe = CommandLine.IndexOf(".exe");
			// Expects a quoted path followed by a space; for "C:\a.exe" -x, nPosExe is 5, appFile
			// is the ten characters up to the closing quote and appArguments is -x.
			string appFile = CommandLine.Substring(0, nPosExe + ".exe\"" .Length);
			string appArguments = CommandLine.Substring(nPosExe + ".exe\" " .Length);

			Helper.CreateDirectoryEx(TargetPath);
            myProcess = new Process();

            // Reset before Start so that the Exited handler alone marks completion for this run.
            eventHandled = false;

            myProcess.StartInfo.Arguments = appArguments;
            // The file name is passed without its quotes: Mono does not find a quoted file name.
            myProcess.StartInfo.FileName = appFile.Trim('"');
            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.EnableRaisingEvents = true;
            myProcess.Exited += new EventHandler(myProcess_Exited);

            myProcess.Start();
            
        // WaitForExit returns false for each five-second wait while the tool still runs, giving a
        // cancel check at that interval.
        while(false == myProcess.WaitForExit(5000))
			{
				if(IsCancelled(uiProgress))
				{
					break;
				}
			}

            // If canceled, kill the other process
            if (eventHandled == false && bReportCancelled)
            {
                try
                {
                    if (!myProcess.HasExited)
                    {
                        myProcess.Kill();
                    }
                }
                catch
                {
                }

                myProcess.Dispose();
                return false;
            }

            myProcess.Dispose();
            // True once the Exited handler has run.
            return eventHandled;
        }

        /// <summary>
        /// With no progress UI, it returns true on every call; otherwise it returns false once
        /// Cancel is set and otherwise refreshes the status text, which has no percentage.
        /// </summary>
        private bool PercentCompleteEventHandler(int iPercent)
        {
            if (uiProgress == null)
                return true;

            if (uiProgress.Cancel)
                return false;

		    UpdateProgressArgs args = new UpdateProgressArgs(string.Format(Resources.MSG_INFO_DBBackup_Running, dbName), string.Empty, -1, -1);
			uiProgress.UpdateProgressDisplay(args);

            return true;
        }

		/// <summary>
		/// Once a cancel has been seen, it stays true for this instance, even if the UI's Cancel
		/// flag is later cleared.
		/// </summary>
		private bool IsCancelled(IDisplayProgressUI uiProgress)
		{
			if(bReportCancelled)
			{
				return true;
			}
			bReportCancelled = uiProgress.Cancel;
			if(bReportCancelled)
			{
				return true;
			}
			return false;
		}

        // This event handler will be called automatically when the spawn process exits.
        private void myProcess_Exited(object sender, System.EventArgs e)
        {
            eventHandled = true;
        }
	}
}
