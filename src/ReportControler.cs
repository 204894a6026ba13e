using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using Microsoft.SqlServer.Management.Smo;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Resources;
using System.Data.SqlClient;

namespace BugReporter
{
	///<summary>
	///Provider report controler which creates a bug report.
	///</summary>
	public class ReportControler
	{
		private Process myProcess;
		private bool bReportCancelled;
		private bool eventHandled, bCanExit;
		private int elapsedTime, StepsSoFar;
		private const int iTotalSteps = 99;
		private IUIServices uiService = null;
		private IReportDescription uiBugDescr = null;
		private IReportAttachments uiBugAttachments = null;
		private IReportConfiguration uiBugConfiguration = null;

		//LCID for the Turkish language
		private const int TR_TR_LCID = 1055;

		///<summary>
		/// DoBugReport delegate
		///</summary>
		public delegate void DoBugReport(string TargetPath, string ZipFileName);

		///<summary>
		/// The constructor.
		///</summary>
		///<param name="uiServices">IUIServices interface</param>
		///<param name="uiDescription">IReportDescription interface</param>
		///<param name="uiAttachments">IReportAttachments interface</param>
		///<param name="uiConfiguration">IReportConfiguration interface</param>
		public ReportControler(IUIServices uiServices, IReportDescription uiDescription, IReportAttachments uiAttachments, IReportConfiguration uiConfiguration)
		{
			//Initializing local members
			uiService = uiServices;
			uiBugDescr = uiDescription;
			uiBugAttachments = uiAttachments;
			uiBugConfiguration = uiConfiguration;
		}

		///<summary>
		/// Controls an app exit a ReportGenerator.
		///</summary>
		///<returns>True on exit command. Flase otherwise.</returns>
		public bool CanExit()
		{
			// If the user attempts to exit before the bug report is done, display a cancel msg box.
			if (bCanExit == false && uiService != null)
			{
				// Before the report is done, the user decides whether to exit. After it is done,
				// exit is allowed without asking.
				UserAcknowledgmentResults result = uiService.ShowQuestion(Resources.MSG_BOX_TITLE, Resources.MSG_App_Exit, UserAcknowledgmentOptions.YesNo);
				return result == UserAcknowledgmentResults.Yes;
			}

			return bCanExit;
		}

		///<summary>
		/// To read the current configuration.
		///</summary>
		///<param name="ConfigFileName">Full file name with path to read.</param>
		///<returns>DSConfig object of the specified configuration.</returns>
		public DSConfig ReadConfig(string ConfigFileName)
		{
			uiBugConfiguration.AddInfo(string.Format(Resources.INFO_ReadingConfigurationFile, ConfigFileName));
			DSConfig CurrentConfig = new DSConfig();
			// AcceptChanges marks the loaded rows as unchanged, so later edits are tracked against
			// the file contents.
			CurrentConfig.ReadXml(ConfigFileName);
			CurrentConfig.AcceptChanges();
			return CurrentConfig;
		}

		#region File Name and Path Methods

		///<summary>
		/// Build the file name for the ZIP file and check if needed to update the TargetPath.
		///</summary>
		///<param name="TargetPath">Path where files will be create</param>
		///<param name="ZipFileName">File Name of the ZIP archive to create</param>
		public void BuildAndShowZIPName(string TargetPath, string ZipFileName)
		{
			string TempZipFileName = uiBugConfiguration.BugReportPathFileName;
			FileInfo Ex = new FileInfo(TempZipFileName);
			// The name is rebuilt only when the configured path has no file name or no extension.
			// A complete path is kept as the user gave it.
			if (TempZipFileName == string.Empty || Ex.Name == string.Empty || Ex.Extension == string.Empty)
			{
				if (Ex.DirectoryName != null && Ex.DirectoryName != string.Empty)
				{
					// This reassignment only changes the local copy, which is passed on to
					// SetAndShowZIPName.
					TargetPath = Ex.DirectoryName;
				}
				else if (Ex.Directory == null && Directory.Exists(TempZipFileName))
				{
					TargetPath = TempZipFileName;
				}
				SetAndShowZIPName(TargetPath, ZipFileName);
			}
		}
		/// <summary>
		/// Set and show the file name for the ZIP file.
		/// </summary>
		/// <param name="TargetPath">Path where files will be create</param>
		/// <param name="ZipFileName">File Name of the ZIP archive to create</param>
		public void SetAndShowZIPName(string TargetPath, string ZipFileName)
		{
			string strDate = uiBugDescr.BugDate;
			strDate = strDate.Replace(".", "_");
			string BugTime = uiBugDescr.BugTime;
			// Dots in the date become underscores. The archive name is base name, "_", date, "_",
			// time, then the ZIP extension. Example: base "Report", date "a.b", time "t" gives
			// "Report_a_b_t" plus the extension.
			string TargetFilePathName = Path.Combine(TargetPath, ZipFileName + "_" + strDate + "_" + BugTime + Declares.ZIP_FILE_EXTENSION);
			uiBugConfiguration.BugReportPathFileName = TargetFilePathName;
		}
		#endregion

		///<summary>
		/// Main report creater method.
		///</summary>
		///<param name="TargetPath">Path where files will be create</param>
		///<param name="ZipFileName">File Name of the ZIP archive to create</param>
		public void GenerateBugReport(string TargetPath, string ZipFileName)
		{
			CultureInfo ci = ApplicationInfo.GetUiCulture();
			// Only the Turkish UI culture is applied to this thread. Any other culture leaves the
			// thread's UI culture unchanged.
			if (ci.LCID == TR_TR_LCID)
			{
				System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
			}

			//For DataBase backup confirmation, after this confirmation the steps are not able to be canceled.
			if (uiBugConfiguration.IsDataBaseActionSelected())
			{
				// Answering No leaves before the progress dialog is created. Once a database
				// backup is running, it cannot be cancelled.
				UserAcknowledgmentResults result = uiService.ShowQuestion(Resources.MSG_BOX_TITLE, Resources.MSG_StopBugReport, UserAcknowledgmentOptions.YesNo);
				if (result == UserAcknowledgmentResults.No)
				{
					uiBugConfiguration.AddInfo(Resources.MSG_ReportCancelled);
					return;
				}
			}

			bool bDone = false;
			IDisplayProgressUI uiProgress = uiService.CreateDisplayProgressUI();
			try
			{
				// The cancel and exit flags are reset here, so a new report after a cancelled one
				// can run again.
				bCanExit = bReportCancelled = false;
				elapsedTime = StepsSoFar = 0;

				StartProgress(uiProgress, Resources.INFO_CreatingReport, "starting....", 1000);
				uiBugConfiguration.AddInfo(Resources.INFO_CreatingReport);

				//Create target directory
				UpdateProgress(uiProgress, string.Empty, Resources.INFO_CleaningTargetFolder);

				Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);

				Hlp.ClearAndCreateDirectory(TargetPath);
				BuildAndShowZIPName(TargetPath, ZipFileName);
				// From here on ZipFileName holds the full archive path from the configuration, not
				// the base name passed in.
				ZipFileName = uiBugConfiguration.BugReportPathFileName;

				//Are we done?
				if (IsCancelled(uiBugConfiguration, uiProgress))
				{
					// Each cancel check between steps throws, so the shared catch below deletes
					// the partial target folder.
					throw new CancelException();
				}

				UpdateProgress(uiProgress, string.Empty, Resources.INFO_CollectingBaseInfo);
				uiBugConfiguration.AddInfo(Resources.INFO_CollectingBaseInfo, " ...");

				SaveBasicBugInformation(uiBugDescr, TargetPath, "BasicInfo.txt", uiProgress);

				if (IsCancelled(uiBugConfiguration, uiProgress))
				{
					throw new CancelException();
				}

				UpdateProgress(uiProgress, string.Empty, Resources.INFO_CollectingSystemInfo);
				uiBugConfiguration.AddInfo(Resources.INFO_CollectingSystemInfo, " ...");

				SaveSystemInformation(TargetPath, uiProgress);

				if (IsCancelled(uiBugConfiguration, uiProgress))
				{
					throw new CancelException();
				}

				SaveAttachments(TargetPath, uiProgress);

				if (IsCancelled(uiBugConfiguration, uiProgress))
				{
					throw new CancelException();
				}

				//Save the matching steps
				DoSaveActions(TargetPath, uiProgress);

				if (IsCancelled(uiBugConfiguration, uiProgress))
				{
					throw new CancelException();
				}

				UpdateProgress(uiProgress, string.Empty, Resources.INFO_CreatingZIPArchive);

				//Generating the ZIP archive
				ZipArchive.CreateZipWithPassword(ZipFileName, TargetPath, uiBugDescr.FilePassword, Declares.DEFAULT_OUTFILE_NAME, true);

				//Deleing the target folder
				Hlp.DeleteDirectory(TargetPath, true, 0);

				uiBugConfiguration.AddInfo(Resources.INFO_ZIPArchiveCreated, ZipFileName);
				bCanExit = bDone = true;

			}
			catch (FileNotFoundException eFileException)
			{
				// Errors are logged and shown, then the code falls through to StopProgress. bDone
				// stays false, so no success message is shown.
				HandleExceptionInfo(eFileException.Message);
			}
			catch (CancelException)
			{
				//Cleanup
				Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);
				Hlp.DeleteDirectory(TargetPath, true, 0);
				return;
			}
			catch (Exception eGeneralException)
			{
				HandleExceptionInfo(eGeneralException.Message);
			}

			//End the dialog dialog and re-enable button events
			StopProgress(uiProgress);

			uiBugConfiguration.AddInfo("-------------------------- End creating ZIP ----------------------------------");

			if (bDone)
			{
				string sInfo = string.Format(Resources.INFO_ZIPArchiveCreated, ZipFileName);
				uiService.ShowInformation(Resources.MSG_INFO_TITLE, sInfo);
			}
		}

		private void HandleExceptionInfo(string sExceptionMessage)
		{
			uiBugConfiguration.AddInfo(Resources.MSG_ERR_CREATE_ZIP, sExceptionMessage);
			string message = string.Format(Resources.MSG_ERR_CREATE_ZIP, Environment.NewLine + " '" + sExceptionMessage + "'");
			uiService.ShowInformation(Resources.MSG_ERR_TITLE, message);
		}
		/// <summary>
		/// Once set, the cancel flag stays true until GenerateBugReport resets it. StopProgress
		/// runs only on the first detection, because later calls return early.
		/// </summary>
		private bool IsCancelled(IReportConfiguration uiBugConfiguration, IDisplayProgressUI uiProgress)
		{
			//Should we continue?
			if (bReportCancelled)
			{
				return true;
			}

			bReportCancelled = uiProgress.Cancel;
			if (bReportCancelled)
			{
				uiBugConfiguration.AddInfo(Resources.MSG_ReportCancelled);
				StopProgress(uiProgress);
				return true;
			}
			return false;
		}
		#region DoSaveActions methods

		/// <summary>
		/// Saves the given general information about a bug
		/// </summary>
		/// <param name="uiBugDescr">Object containing the base info for the bugreport</param>
		/// <param name="TargetPath">Path under which the base info will be stored</param>
		/// <param name="InfoFile">Name of the file which will receive the infos</param>
		/// <param name="uiProgress">Interface to indicate the progress</param>
		private void SaveBasicBugInformation(IReportDescription uiBugDescr, string TargetPath, string InfoFile, IDisplayProgressUI uiProgress)
		{
			string TargetFile = Path.Combine(TargetPath, InfoFile);
			WriteToInfoFile(TargetFile, "Title", uiBugDescr.BugTitle);
			WriteToInfoFile(TargetFile, "User", uiBugDescr.ReporterUserName);
			WriteToInfoFile(TargetFile, "Customer", uiBugDescr.ClientName);
			WriteToInfoFile(TargetFile, "Error date", uiBugDescr.BugDate);
			WriteToInfoFile(TargetFile, "Error time", uiBugDescr.BugTime);
			WriteToInfoFile(TargetFile, "Description", "------------------");
			WriteToInfoFile(TargetFile, "", uiBugDescr.BugDescription);
		}

		/// <summary>
		/// Saves the current state of the registry in a textfile
		/// </summary>
		/// <param name="targetDirectory">Directory to which the registry state should be stored</param>
		/// <param name="sRegistryKey">Current registry key</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void SaveRegistryInformation(string targetDirectory, string sRegistryKey, IDisplayProgressUI uiProgress)
		{
			myProcess = new Process();
			elapsedTime = 0;
			eventHandled = false;

			UpdateProgress(uiProgress, string.Empty, string.Format(Resources.INFO_ExportingRegistry, sRegistryKey));

			//Build the name
			string TargetFile = sRegistryKey + ".txt";

			// Backslashes and spaces in the key become underscores in the file name. Example:
			// "HKLM\SOFTWARE\My App" gives "HKLM_SOFTWARE_My_App.txt".
			TargetFile = TargetFile.Replace('\\', '_');
			TargetFile = TargetFile.Replace(' ', '_');
			TargetFile = Path.Combine(targetDirectory, TargetFile);

			//Using the regedit.exe tool:
			Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);

			Hlp.CreateDirectory(targetDirectory);
			//regedit.exe Command Line

			//REGEDIT [/L:system] [/S] regkey value
			//REGEDIT [/L:system] [/S] [/E file] [regkey]
			//REGEDIT [/L:system] [/S] /C [file]
			//REGEDIT [/L:system] [/S] /D regkey

			//  /E  file    : Export registry to file
			//  regkey      : Starting key name (REQUIRED for /D, otherwise optional)
			//                Sub-keys of regkey will also be processed.
			//  /D  regkey  : Delete specified regkey and all Sub-keys.

			string strArgument = "/e \"" + TargetFile + "\" \"" + sRegistryKey + "\"";
			uiBugConfiguration.AddInfo(Resources.INFO_ExportingRegistry, sRegistryKey);

			myProcess.StartInfo.Arguments = strArgument;
			myProcess.StartInfo.FileName = "regedit.exe";
			myProcess.StartInfo.CreateNoWindow = true;
			myProcess.EnableRaisingEvents = true;
			myProcess.Exited += new EventHandler(myProcess_Exited);
			myProcess.Start();

			// Cancellation latches here before the first wait, so a cancel pressed during an
			// earlier step ends this export at once.
			IsCancelled(uiBugConfiguration, uiProgress);
			// This loop polls every 500 ms and gives regedit at most 30 seconds. At 30500 ms the
			// check breaks, after 60 sleeps (30000 ms). When the loop ends on timeout the process
			// may still be running.
			while (!eventHandled && !bReportCancelled)
			{
				elapsedTime += 500;

				if (elapsedTime > 30000)
				{
					break;
				}

				System.Threading.Thread.Sleep(500);
				IsCancelled(uiBugConfiguration, uiProgress);
			}

			//Break pressed?
			if (bReportCancelled == true)
			{
				try
				{
					// Kill is wrapped in a try because the process can exit between the HasExited
					// check and the kill.
					if (!myProcess.HasExited)
					{
						myProcess.Kill();
					}
				}
				catch { }
				return;
			}

			//Write all into the list of actions
			if (uiBugConfiguration != null)
			{
				// On timeout the process has not exited, so the current time and an exit code of 0
				// are logged instead of real exit values.
				string strEndTime = !myProcess.HasExited ? DateTime.Now.ToString(Declares.TM_Format) : myProcess.ExitTime.ToString(Declares.TM_Format);
				string strExitCode = !myProcess.HasExited ? "0" : myProcess.ExitCode.ToString();
				uiBugConfiguration.AddInfo(Resources.INFO_ProcessInfo, myProcess.StartInfo.FileName, strEndTime, strExitCode, elapsedTime);
			}
		}

		/// <summary>
		/// Saves the current hardware and software configuration of the System in a textfile
		/// </summary>
		/// <param name="targetDirectory">Directory to which the configuration should be stored</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void SaveSystemInformation(string targetDirectory, IDisplayProgressUI uiProgress)
		{
			myProcess = new Process();
			elapsedTime = 0;
			eventHandled = false;

			//Build the name
			string strTargetDirectory = Path.Combine(targetDirectory, "SystemInfo");
			string TargetFile = Path.Combine(strTargetDirectory, "SystemInfo" + ".txt");

			Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);
			Hlp.ClearAndCreateDirectory(strTargetDirectory);

			//Using the defaultview of msinfo32.exe tool:
			// /report -> saves msinfo32 information as a textfile

			string strArgument = "/report \"" + TargetFile + "\"";

			myProcess.StartInfo.Arguments = strArgument;
			myProcess.StartInfo.FileName = "msinfo32.exe";
			myProcess.StartInfo.CreateNoWindow = true;
			myProcess.EnableRaisingEvents = true;
			myProcess.Exited += new EventHandler(myProcess_Exited);
			myProcess.Start();

			IsCancelled(uiBugConfiguration, uiProgress);
			// This loop polls every 1500 ms and gives msinfo32 at most 90 seconds. At 91500 ms the
			// check breaks, after 60 sleeps (90000 ms).
			while (!eventHandled && !bReportCancelled)
			{
				elapsedTime += 1500;

				if (elapsedTime > 90000)
				{
					break;
				}

				System.Threading.Thread.Sleep(1500);
				IsCancelled(uiBugConfiguration, uiProgress);
			}
			//Break pressed?
			if (bReportCancelled == true)
			{
				try
				{
					if (!myProcess.HasExited)
					{
						myProcess.Kill();
					}
				}
				catch { }
				return;
			}

			//Write all into the list of actions
			if (uiBugConfiguration != null)
			{
				// On timeout the current time and an exit code of 0 are logged, the same as for
				// the registry export.
				string strEndTime = !myProcess.HasExited ? DateTime.Now.ToString(Declares.TM_Format) : myProcess.ExitTime.ToString(Declares.TM_Format);
				string strExitCode = !myProcess.HasExited ? "0" : myProcess.ExitCode.ToString();
				uiBugConfiguration.AddInfo(Resources.INFO_ProcessInfo, myProcess.StartInfo.FileName, strEndTime, strExitCode, elapsedTime);
			}
		}

		/// <summary>
		/// Eventhandler which ends the process
		/// </summary>
		/// <param name="sender">object which issues the call</param>
		/// <param name="e">Parameter</param>
		private void myProcess_Exited(object sender, EventArgs e)
		{
			// The Exited event fires on a thread-pool thread. This flag is the only signal the
			// polling loops in SaveRegistryInformation and SaveSystemInformation wait on, so both
			// reset it before starting their process.
			eventHandled = true;
		}

		#endregion

		#region Display Progress Methods

		/// <summary>
		/// Method to start the progress dialog
		/// </summary>
		/// <param name="sTitle">Title to display on the dialog</param>
		/// <param name="sMessage">Message to display on the dialog</param>
		/// <param name="iIntervall">Interval for the progress</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void StartProgress(IDisplayProgressUI uiProgress, string sTitle, string sMessage, int iIntervall)
		{
			if (uiProgress != null)
			{
				uiProgress.StartAutoProgressBar(sTitle, sMessage, iIntervall);
			}
		}

		/// <summary>
		/// Method to stop the progress dialog
		/// </summary>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void StopProgress(IDisplayProgressUI uiProgress)
		{
			if (uiProgress != null)
			{
				uiProgress.FinishProgressBar();
			}
		}

		/// <summary>
		/// Method to update the progress dialog
		/// </summary>
		/// <param name="sTitle">Title to display on the dialog</param>
		/// <param name="sMessage">Message to display on the dialog</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void UpdateProgress(IDisplayProgressUI uiProgress, string sTitle, string sMessage)
		{
			if (uiProgress != null)
			{
				// StepsSoFar grows by one on every update, out of 99. The count is never capped,
				// so more than 99 updates push it past the total.
				UpdateProgressArgs Args = new UpdateProgressArgs(sMessage, sTitle, iTotalSteps, ++StepsSoFar);
				uiProgress.UpdateProgressDisplay(Args);
			}

		}
		#endregion

		/// <summary>
		/// Method to export the configuration by calling the external app
		/// </summary>
		/// <param name="TargetPath">Directory to which the aconfiguration should be stored</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		/// <param name="reportCategory">Report Category</param>
		/// <param name="TargetFolder">Subfolder of the target directory for the backup</param>
		private void CallExternalBackupApp(string TargetPath, IDisplayProgressUI uiProgress, ReportCategory reportCategory, string TargetFolder)
		{
			UpdateProgress(uiProgress, string.Empty, string.Format(Resources.MSG_INFO_DBBackup_Configuration, Helper.GetReportCategoryName(reportCategory)));

			DBHelper dbHelper = new DBHelper(uiService, uiProgress);
			if (!dbHelper.BackupConfiguration(reportCategory, Path.Combine(TargetPath, TargetFolder)))
			{
				if (!IsCancelled(uiBugConfiguration, uiProgress))
				{
					// The failure message is suppressed when the backup failed because the user
					// cancelled.
					uiService.ShowInformation(Resources.MSG_ERR_TITLE, string.Format(Resources.MSG_ERR_DBBackup_Failed, Helper.GetReportCategoryName(reportCategory), string.Empty));
				}
			}
			else
			{
				UpdateProgress(uiProgress, string.Empty, Resources.MSG_INFO_DBBackup_Successful);
			}
		}

		/// <summary>
		/// Method which performs the actions defined in the config-xml-file
		/// </summary>
		/// <param name="TargetPath">Directory to which all info should be written</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void DoSaveActions(string TargetPath, IDisplayProgressUI uiProgress)
		{
			// get the active actions from the config file annd execute them
			DSConfig CurrentConfig = uiBugConfiguration.GetCurrentConfiguration();
			foreach (DSConfig.ActionsRow curAction in CurrentConfig.Actions)
			{
				// Disabled actions, and actions whose category is not available or has no event
				// log installed, are skipped before the cancel check.
				if (!curAction.Enabled || !Helper.IsReportCategoryAvailable(curAction.Category) || !Helper.IsEventLogInstalled(curAction.Category))
				{
					continue;
				}

				if (IsCancelled(uiBugConfiguration, uiProgress))
				{
					return;
				}

				ReportCategory reportCategory = Helper.GetReportCategory(curAction.Category);
				string TargetDirectory = Path.Combine(TargetPath, curAction.TargetFolder);

				// Actions are picked by name before their type. A name with "iis", "log" and
				// "files" is always handled as an IIS copy, whatever its configured type.
				if (IsActionForIISLogfiles(curAction.ActionName))
				{
					ArrayList IISFilesPath = IISHelper.GetIISLogFilePath();

					// Check existence of the IIS Log path in IIS Inetmgr
					if (IISFilesPath.Count <= 0)
					{
						// If no IIS log path is found, this action is skipped silently.
						continue;
					}
					UpdateProgress(uiProgress, string.Empty, Resources.INFO_Copy_IIS_LogFiles);
					Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);

					//There can be many sites and many log file path
					foreach (string strFilePath in IISFilesPath)
					{
						Hlp.CopyDirectory(strFilePath, TargetDirectory, true, uiBugDescr.MaxDays);
					}
				}
				else if (IsActionForVideoEngineLogfiles(reportCategory, curAction.ActionName))
				{
					UpdateProgress(uiProgress, string.Empty, Resources.INFO_Copy_VE_LogFiles);

					Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);
					Hlp.CreateDirectory(TargetDirectory);

					string video_engine_installation_dir = Path.Combine(Helper.getVideoEngineInstallationPath(), "IISRoot\\VideoEngineWeb");

					//copy VE log file
					Hlp.CopyFile(Path.Combine(video_engine_installation_dir, "Data\\VideoEngineServer.log"), TargetDirectory);

					//copy VE license file for info only 
					Hlp.CopyFile(Path.Combine(video_engine_installation_dir, "App_Data\\License30.xml"), TargetDirectory);

					//get file info
					ActionListVideoEngineFileInfo(TargetDirectory, uiProgress);
				}
				else if (!IsActionForEventLogBasicInformation(reportCategory, curAction.ActionName))
				{
					// get our type
					string sType = curAction.Type.ToUpper(new CultureInfo(1033, false));
					switch (sType)
					{
						// The continue statements in each case skip the unknown-type message
						// below. A type that matches no case falls through to that message.
						case "DYNAMIC":
							continue;
						case "SYSTEMEVENTLOG":
							UpdateProgress(uiProgress, string.Empty, Resources.INFO_Copy_SystemEventLog);
							try
							{
								// copy system eventlog
								SystemEventLogHelper.ExportSysEventLog(TargetDirectory, "Application", "Error");
								SystemEventLogHelper.ExportSysEventLog(TargetDirectory, "System", "Error");
							}
							catch (Exception)
							{
							}
							continue;
						case "DB":
							// Only the EventLog category connects to the database directly. Every
							// other category uses the external backup app.
							if (reportCategory == ReportCategory.EventLog)
							{
								//First we will save the DB basic information in separate file
								DBHelper dbHelper = new DBHelper(uiService, uiProgress);
								string sServer = Helper.GetEventLog_SqlServerInstanceName();
								string sDB = Helper.GetEventLog_DataBaseName();

								// If no database name is configured, the database step for this
								// action is skipped.
								if (String.IsNullOrEmpty(sDB))
								{
									continue;
								}

								// The second element of the returned array is used as the
								// password.
								string sPassword = BisBase.Core.BISDBUserHelper.GetDBUserInfoFromFile("LogbuchWriter", new string[] { Bis.SecureInfo.Declares.BIS_CRYPTO_DBUSER_PWHASH(), Bis.SecureInfo.Declares.BIS_CRYPTO_DBUSER_VIKEY() })[1];
								bool connected = dbHelper.Connect(sServer, sDB, BisBase.Core.BISEventLogDeclares.BISEventLog_WriterUserName, sPassword);
								if (!connected)
								{
									// If the connection fails, this action is skipped without a
									// message.
									continue;
								}
								double DBFileSize = dbHelper.GetDBFileSize();
								double DBSizeUsagePercentage = dbHelper.GetDBSizeUsage();
								string DBSchemaVersion = dbHelper.GetSchemaVersion();
								string DBLastError = dbHelper.GetLastError();

								// Write basic information to file
								string TargetFile = Path.Combine(TargetDirectory, "EventLogInfo.txt");
								WriteToInfoFile(TargetFile, "DB Size", DBFileSize.ToString() + " MB");
								WriteToInfoFile(TargetFile, "Fill state", DBSizeUsagePercentage.ToString() + " KB");
								WriteToInfoFile(TargetFile, "Schema version", DBSchemaVersion);
								WriteToInfoFile(TargetFile, "Last error", DBLastError);
								WriteToInfoFile(TargetFile, "Days to keep", "Not yet implemented");

								//Second we will take the BackUp of the DB
								bool backup_OK = dbHelper.BackupEventLogDB(TargetDirectory);
								if (!backup_OK)
								{
									uiService.ShowInformation(Resources.MSG_ERR_TITLE, string.Format(Resources.MSG_ERR_DBBackup_Failed, sServer, sDB));
								}

								dbHelper.DisConnect();
							}
							else
							{
								CallExternalBackupApp(TargetPath, uiProgress, reportCategory, curAction.TargetFolder);
							}
							continue;
						case "EXTERNAL_BACKUP_APP":
							CallExternalBackupApp(TargetPath, uiProgress, reportCategory, curAction.TargetFolder);
							continue;
						case "FILECOPY":
							ActionCopyFiles(curAction, TargetPath, uiProgress);
							continue;
						case "REGEXPORT":
							//Check for symbols in the registry path
							string sRegEntry = ReplaceSymbols(curAction.Path);

							//Export the registries
							SaveRegistryInformation(TargetDirectory, sRegEntry, uiProgress);
							continue;
						case "LISTFILES":
							ActionListFiles(curAction, TargetPath, uiProgress);
							continue;
					}

					// error, unknown type, notify user
					if (uiService != null)
					{
						uiService.ShowInformation(Resources.MSG_ERR_TITLE, string.Format(Resources.MSG_ERR_ActionNotSupported, sType));
					}
				}
			}
		}

		#region supporting methods for DoSaveAction()

		#region Supporting methods to check for special keyword $ProgramFiles$, %ProgramData%  et, al
		/// <summary>
		/// Helper to suppor the replacement of special keyword based path.
		/// </summary>
		/// <param name="strStringWithSymbol"></param>
		/// <returns>string, one of the kwnown, special folder</returns>
		public string CheckForSpecialKeywords(string strStringWithSymbol)
		{
			// The whole string is uppercased. When a keyword is found, the returned path is
			// uppercase apart from the folder inserted. $ProgramFiles$ is checked first, and only
			// one keyword kind is replaced.
			string strStringWithSymbol_up = strStringWithSymbol.ToUpper();
			string ProgramFilesIndicator = "$ProgramFiles$".ToUpper();
			string ProgramDataIndicator = "%programdata%".ToUpper();

			if (strStringWithSymbol_up.IndexOf(ProgramFilesIndicator) != -1)
			{
				return strStringWithSymbol_up.Replace(ProgramFilesIndicator, System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
			}
			if (strStringWithSymbol_up.IndexOf(ProgramDataIndicator) != -1)
			{
				return strStringWithSymbol_up.Replace(ProgramDataIndicator, System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
			}


			// An empty result means that neither keyword is present. ReplaceSymbols relies on
			// this.
			return string.Empty;
		}
		#endregion

		/// <summary>
		/// Replaces all symbols in the given string based on the given configuration
		/// </summary>
		/// <param name="strStringWithSymbol"></param>
		/// <returns>Symbol replaced string</returns>
		private string ReplaceSymbols(string strStringWithSymbol)
		{
			string specialKeyword = CheckForSpecialKeywords(strStringWithSymbol);
			if (specialKeyword != string.Empty)
			{
				return specialKeyword;
			}

			DSConfig CurrentConfig = uiBugConfiguration.GetCurrentConfiguration();
			// Strings with no "$" are returned unchanged, without looking at the configured
			// symbols.
			if (strStringWithSymbol.IndexOf("$") < 0)
			{
				return strStringWithSymbol;
			}
			foreach (DSConfig.ReplaceSymbolsRow curRepl in CurrentConfig.ReplaceSymbols)
			{
				string strSymbolKey = curRepl.SymbolKey;
				string strRegSectionPath = curRepl.RegPath;

				// RegPath must start with a hive name and a backslash. Entries with no backslash
				// are skipped.
				int index = strRegSectionPath.IndexOf("\\");
				if (index >= 0)
				{
					string strRegType = strRegSectionPath.Substring(0, index);
					strRegSectionPath = strRegSectionPath.Substring(index + 1);

					string strReplaceString = "";
					switch (strRegType)
					{
						case "HKEY_LOCAL_MACHINE":
						case "HKLM":
							// For HKLM, the key is opened only when this symbol occurs in the
							// string.
							if (!strStringWithSymbol.Contains(strSymbolKey))
							{
								continue;
							}
							using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(strRegSectionPath))
							{
								if (regKey == null)
								{
									uiBugConfiguration.AddInfo("*** Registry path '{0}' not found", strRegType + "\\" + strRegSectionPath);
									continue;
								}
								// The cast assumes that the registry value, if present, is a
								// string.
								strReplaceString = (string)regKey.GetValue(curRepl.RegValueName);
							}

							break;
						case "HKEY_CURRENT_USER":
						case "HKCU":
							using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(strRegSectionPath))
							{
								if (regKey == null)
								{
									uiBugConfiguration.AddInfo("*** Registry path '{0}' not found", strRegType + "\\" + strRegSectionPath);
									continue;
								}
								// The continue here skips the collapsing of doubled backslashes
								// below.
								strReplaceString = (string)regKey.GetValue(curRepl.RegValueName);
							}
							strStringWithSymbol = strStringWithSymbol.Replace(strSymbolKey, strReplaceString);
							continue;
						default:
							// An unknown hive name is reported in a message box, and the entry is
							// skipped.
							MessageBox.Show("Reading config file, invalid reg type: " + strRegType);
							continue;
					}

					strStringWithSymbol = strStringWithSymbol.Replace(strSymbolKey, strReplaceString);
					// Doubled backslashes left by the substitution are collapsed to single ones.
					strStringWithSymbol = strStringWithSymbol.Replace(@"\\", @"\");

				}
			}
			return strStringWithSymbol;
		}
		/// <summary>
		/// Copies the files to the report folder as defined in the DSConfig structure
		/// </summary>
		/// <param name="row">Configuration part which discribes the action</param>
		/// <param name="targetDirectory">Directory to which all info should be written</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void ActionCopyFiles(DSConfig.ActionsRow row, string targetDirectory, IDisplayProgressUI uiProgress)
		{
			Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);
			string inPathString = ReplaceSymbols(row.Path);
			string strTargetDirectory = Path.Combine(targetDirectory, row.TargetFolder);
			bool bRecurse = row.Recurse;

			UpdateProgress(uiProgress, string.Empty, Resources.INFO_CopyFiles);

			// AccessEngine log actions copy only "*.log*" files, limited by MaxDays.
			if (IsActionForACELogfiles(Helper.GetReportCategory(row.Category), row.ActionName))
			{
				Hlp.CopyDirectory(inPathString, strTargetDirectory, bRecurse, uiBugDescr.MaxDays, "*.log*");
			}
			else if (Helper.FileNameHasWildcards(inPathString))
			{
				//The path includes a file or at least a "*" which indicates multiple files.
				Hlp.CopyFilesEx(inPathString, strTargetDirectory);
			}
			else
			{
				//Check for the existence of the path
				DirectoryInfo CheckDirInfo = new DirectoryInfo(inPathString);

				// A path that is neither a wildcard pattern nor an existing directory is treated
				// as a single file.
				if (CheckDirInfo.Exists)
				{
					Hlp.CopyDirectory(inPathString, strTargetDirectory, bRecurse, uiBugDescr.MaxDays);
				}
				else
				{
					// must be a single file
					Hlp.CopyFile(inPathString, strTargetDirectory);
				}
			}
		}

		/// <summary>
		/// Copies the files to the report folder as defined in the DSConfig structure
		/// </summary>
		/// <param name="targetDirectory">Directory to which all info should be written</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void ActionListVideoEngineFileInfo(string targetDirectory, IDisplayProgressUI uiProgress)
		{
			Helper.CreateDirectoryEx(targetDirectory);
			// create file to collect version info
			StreamWriter VersionInfoStreamWriter = File.AppendText(Path.Combine(targetDirectory, "VersionInfo.TXT"));
			Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);

			//Check for the existence of the path
			string directory = Path.Combine(System.Environment.GetFolderPath(
			  Environment.SpecialFolder.CommonProgramFilesX86), @"Ixdalin Security Systems");

			Hlp.DumpFileInfo(VersionInfoStreamWriter, Path.Combine(directory, "DivarSDK.DLL"), true);
			directory = Path.Combine(System.Environment.GetFolderPath(
			  Environment.SpecialFolder.CommonProgramFilesX86), @"Dibos7");
			Hlp.DumpFileInfo(VersionInfoStreamWriter, Path.Combine(directory, "JpegViewer.ocx"), true);
			directory = Path.Combine(System.Environment.GetFolderPath(
			  Environment.SpecialFolder.CommonProgramFilesX86), @"Dibos8");
			Hlp.DumpFileInfo(VersionInfoStreamWriter, Path.Combine(directory, "ImageDecoder.dll"), true);
			directory = System.Environment.GetFolderPath(
			  Environment.SpecialFolder.CommonProgramFilesX86);
			Hlp.DumpAllFileInfos(VersionInfoStreamWriter, Path.Combine(directory, "VideoEngine"), true);
			directory = System.Environment.GetFolderPath(
			  Environment.SpecialFolder.CommonProgramFilesX86);
			Hlp.DumpAllFileInfos(VersionInfoStreamWriter, Path.Combine(directory, "PanaWJ"), true);
			directory = Path.Combine(System.Environment.GetFolderPath(
			  Environment.SpecialFolder.CommonProgramFilesX86), @"VideoEngine\HikVision");
			Hlp.DumpFileInfo(VersionInfoStreamWriter, Path.Combine(directory, "HikVision.ocx"), true);

			directory = Path.Combine(System.Environment.GetFolderPath(
			  Environment.SpecialFolder.ProgramFilesX86), @"Ixdalin\VideoSDK6\bin\Ixdalin.VideoSDK5.Core");
			Hlp.DumpFileInfo(VersionInfoStreamWriter, Path.Combine(directory, "GCA2.dll"), true);

			directory = Path.Combine(Helper.getVideoEngineInstallationPath(), @"IISRoot\VideoEngineWeb");
			Hlp.DumpAllFileInfos(VersionInfoStreamWriter, Path.Combine(directory, "bin"), true);
			directory = Path.Combine(Helper.getVideoEngineInstallationPath(), @"IISRoot\VideoEngineWeb");
			Hlp.DumpAllFileInfos(VersionInfoStreamWriter, Path.Combine(directory, "VSDK"), true);
			directory = Path.Combine(Helper.getVideoEngineInstallationPath(), @"IISRoot\VideoEngineWeb");
			Hlp.DumpAllFileInfos(VersionInfoStreamWriter, Path.Combine(directory, "VRE"), true);

			VersionInfoStreamWriter.Close();
		}

		/// <summary>
		/// Dumps the file list. Specical version to handel *.log* files
		/// </summary>
		/// <param name="row">Configuration part which discribes the action</param>
		/// <param name="targetDirectory">Directory to which all info should be written</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void ActionListFiles(DSConfig.ActionsRow row, string targetDirectory, IDisplayProgressUI uiProgress)
		{
			// get string with resolved symbols for file info list
			string strPath = ReplaceSymbols(row.Path);
			UpdateProgress(uiProgress, string.Empty, string.Format(Resources.INFO_FileInfo, strPath));

			// update target path with subfolder specified in cfg file
			string strTargetDirectory = Path.Combine(targetDirectory, row.TargetFolder);

			//Create the directory
			Helper.CreateDirectoryEx(strTargetDirectory);

			// create file tio collect file info
			string strInfoTargetFile = "FileInfo.TXT";
			// TargetFile may be DBNull or empty. In that case "FileInfo.TXT" is used.
			if (!DBNull.Value.Equals(row.TargetFile) && row.TargetFile != string.Empty)
			{
				// has a specified file name
				strInfoTargetFile = row.TargetFile;
			}
			StreamWriter stream = File.AppendText(Path.Combine(strTargetDirectory, strInfoTargetFile));

			// get the file infos
			Helper Hlp = new Helper(uiService, uiBugConfiguration, uiProgress);
			Hlp.DumpAllFileInfos(stream, strPath, true);
			stream.Close();
		}

		/// <summary>
		/// Saves the selected attachments in the target directory
		/// </summary>
		/// <param name="targetDirectory">Directory in which the selected attachments should be stored</param>
		/// <param name="uiProgress">Interface to display the process state</param>
		private void SaveAttachments(string targetDirectory, IDisplayProgressUI uiProgress)
		{
			//Get attachments info
			uiBugAttachments.CopyAttachments(Path.Combine(targetDirectory, "Attachments"), uiBugConfiguration, uiProgress);
		}
		#endregion

		#region Common report functions

		/// <summary>
		/// Method to write a string to a textfile
		/// </summary>
		/// <param name="key">First part of the string i.e.: ErrorDate:</param>
		/// <param name="strValue">Actual report value</param>
		/// <param name="TargetFile">Infofile to which the information should be written</param>
		private void WriteToInfoFile(string TargetFile, string key, string strValue)
		{
			// The file is opened and closed for each line, and lines are appended to any existing
			// content.
			StreamWriter FileStreamInfo = File.AppendText(TargetFile);

			if (key != string.Empty)
			{
				// A key with an empty value gets no colon. A non-empty key is padded to 30
				// characters, so "Title" becomes "Title:" followed by 24 spaces and then the
				// value.
				if (strValue != string.Empty)
				{
					key += ":";
				}
				key = key.PadRight(30, ' ');
			}

			// write value
			FileStreamInfo.WriteLine(key + strValue);
			FileStreamInfo.Close();
		}


		/// <summary>
		/// Method to identify if the current action is handling iis logfiles
		/// </summary>
		/// <param name="strActionName">name of the action</param>
		/// <returns>flag if it is log action</returns>
		bool IsActionForIISLogfiles(string strActionName)
		{
			const string iis = "iis";
			const string log = "log";
			const string files = "files";
			// The match is a case-insensitive substring test, so "Copy IIS Log Files" matches.
			string strLower_ActionName = strActionName.ToLowerInvariant();
			if (strLower_ActionName.IndexOf(iis) != -1
			  && strLower_ActionName.IndexOf(log) != -1
			  && strLower_ActionName.IndexOf(files) != -1)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Method to identify if the current action is handling video engine logfiles
		/// </summary>
		/// <param name="eCategory">type if of the report category</param>
		/// <param name="strActionName">name of the action</param>
		/// <returns>flag if it is log action</returns>
		bool IsActionForVideoEngineLogfiles(ReportCategory eCategory, string ActionName)
		{
			const string log = "log";
			const string files = "files";
			string strLower_ActionName = ActionName.ToLowerInvariant();
			return (ReportCategory.VideoEngine == eCategory) && (strLower_ActionName.IndexOf(log) != -1) && (strLower_ActionName.IndexOf(files) != -1);
		}
		/// <summary>
		/// Method to identify if the current action is handling BisPlatform logfiles
		/// </summary>
		/// <param name="eCategory">type if of the report category</param>
		/// <param name="strActionName">name of the action</param>
		/// <returns>flag if it is log action</returns>
		bool IsActionForPlatformConfiguration(ReportCategory eCategory, string ActionName)
		{
			const string configuration = "configuration";
			string strLower_ActionName = ActionName.ToLowerInvariant();
			return (ReportCategory.BisPlatform == eCategory) && (strLower_ActionName.IndexOf(configuration) != -1);
		}

		/// <summary>
		/// Method to identify if the current action is handling event log logfiles
		/// </summary>
		/// <param name="eCategory">type if of the report category</param>
		/// <param name="strActionName">name of the action</param>
		/// <returns>flag if it is log action</returns>
		bool IsActionForEventLogLogfiles(ReportCategory eCategory, string ActionName)
		{
			const string log = "log";
			const string files = "files";
			string strLower_ActionName = ActionName.ToLowerInvariant();
			return (ReportCategory.EventLog == eCategory) && (strLower_ActionName.IndexOf(log) != -1) && (strLower_ActionName.IndexOf(files) != -1);
		}
		bool IsActionForEventLogBasicInformation(ReportCategory eCategory, string ActionName)
		{
			const string basic = "basic";
			const string information = "information";
			string strLower_ActionName = ActionName.ToLowerInvariant();
			return (ReportCategory.EventLog == eCategory) && (strLower_ActionName.IndexOf(basic) != -1) && (strLower_ActionName.IndexOf(information) != -1);
		}

		bool IsActionForACELogfiles(ReportCategory eCategory, string ActionName)
		{
			const string log = "log";
			const string files = "files";
			string strLower_ActionName = ActionName.ToLowerInvariant();
			return (ReportCategory.AccessEngine == eCategory) && (strLower_ActionName.IndexOf(log) != -1) && (strLower_ActionName.IndexOf(files) != -1);
		}
		#endregion
	}
}
