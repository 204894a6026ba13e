/*
 * Gathers files and machine facts for a report. It copies folders and files with optional age and
 * pattern filters, deletes or recreates folders, writes a per-folder table of file versions, and
 * reads install paths and report-category settings from the local machine registry. Instance
 * methods share one progress sink, one report log and a sticky cancel flag. The copy and dump
 * loops call IsCancelled around every item and stop for good once a cancel is seen. In the copy
 * methods, a failure on a single file is logged through the report configuration and the loop goes
 * on. The directory-creating helpers report errors through the UI services or, without them, a
 * message box. Static members need no instance, and most of them read the registry or map category
 * names.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Collections;
using System.IO;






namespace BugReporter
{
	class Helper
	{
		#region DLL-Import SHFileOperation
		/// <summary>
		/// Operation codes for the wFunc field of the shell file-operation struct; CopyFiles uses
		/// only the copy code.
		/// </summary>
		private enum FO_Operations : uint
		{
			FO_MOVE = 0x0001,
			FO_COPY = 0x0002,
			FO_DELETE = 0x0003,
			FO_RENAME = 0x0004
		}

		/// <summary>
		/// Flag bits for fFlags; they are cast to ushort to match that field's width.
		/// </summary>
		private enum FO_Flags : ushort
		{
			FOF_MULTIDESTFILES = 0x0001,
			FOF_ALLOWUNDO = 0x0040
		}

		/// <summary>
		/// Laid out in field order with Unicode strings so it matches the shell's wide-character
		/// file-operation struct; the three string fields marshal as pointers to wide strings.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		private struct  SHFILEOPSTRUCT  
		{
			public IntPtr hwnd;       // Handle to a parent window
			public FO_Operations wFunc;   // Operation that you want to act
			[MarshalAs(UnmanagedType.LPWStr)]	// You have to do this!
			public String pFrom;      // Source (null-terminated list)
			[MarshalAs(UnmanagedType.LPWStr)]	// You have to do this!
			public String pTo;     // Destination (null-terminated list, if you want many files to copy)
			public ushort fFlags;     
			/// <summary>
			/// A .NET Boolean inside a struct marshals by default as a four-byte Win32 BOOL.
			/// </summary>
			public Boolean fAnyOperationsAborted; 
			public IntPtr hNameMappings; 
			[MarshalAs(UnmanagedType.LPWStr)]	// You have to do this!
			public String lpszProgressTitle; 
		} 

		
		// SHFileOperation
		// Carries out file operation tasks on the files that you pass in the parameter
		[DllImport("shell32.dll", CharSet=CharSet.Unicode)]
		private static extern int SHFileOperation([In] ref SHFILEOPSTRUCT lpFileOp);
		#endregion

		/// <summary>
		/// Reset by DumpAllFileInfos for each folder that has files and cleared by DumpFileInfo once
		/// it has written the table header, so only the first listed file of a folder prints it.
		/// </summary>
		private bool bWriteHeader = true;

		/// <summary>
		/// Set only by the three-argument constructor; the parameterless constructor leaves it
		/// null, so any path that logs through AddInfo needs the other constructor.
		/// </summary>
		private readonly IReportConfiguration _reportConfiguration;
		private IDisplayProgressUI		uiProgress;
		private IUIServices				uiServices;
		/// <summary>
		/// Sticky: IsCancelled sets it once the progress UI reports a cancel and nothing in this
		/// class clears it, so every later loop on the same instance stops at its first check.
		/// </summary>
		private bool					bActionCancelled = false;

		// To be able to re-use it
		private static SHFILEOPSTRUCT _ShFile = new SHFILEOPSTRUCT(); 



		/// <summary>
		/// Leaves the report log, progress sink and UI services null; UpdateProgress and
		/// IsCancelled accept a null sink and CreateDirectory falls back to a message box, but
		/// methods that call AddInfo need the other constructor.
		/// </summary>
		public Helper()
		{
		}

		public Helper(IUIServices uiServ, IReportConfiguration uiRepConfiguration, IDisplayProgressUI uiDispProgress)
		{
			_reportConfiguration = uiRepConfiguration;
			uiProgress = uiDispProgress;
			uiServices = uiServ;
		}

		/// <summary>
		/// Removes the folder with everything under it (an age limit of 0 makes DeleteDirectory
		/// drop the whole tree), recreates it empty and then grants the access rule, so the rule
		/// lands on the new folder rather than the old one.
		/// </summary>
		public void ClearAndCreateDirectory(string directoryPath)
		{
			try						
			{
				DeleteDirectory(directoryPath, true, 0);
				System.IO.Directory.CreateDirectory(directoryPath);
				SetDirectoryAccessRights(directoryPath);
			}
			catch (Exception ex)
			{
				// A failure from any of the three steps, including an access-rule error rethrown
				// by SetDirectoryAccessRights, is shown with the deleting-directory message and
				// not rethrown; callers get no return value to test.
				if (uiServices != null) uiServices.ShowInformation(Resources.MSG_ERR_TITLE,string.Format(Resources.MSG_ERR_DeletingDirectory,directoryPath, ex.Message));
				else MessageBox.Show(string.Format(Resources.MSG_ERR_DeletingDirectory, directoryPath, ex.Message));
				return;
			}
		}

		/// <summary>
		/// Creates the folder and any missing parents when it doesn't exist; an existing folder is
		/// left as is, and errors are shown to the user instead of thrown.
		/// </summary>
		public void CreateDirectory(string TargetDirectory)
		{
			try
			{
				System.IO.DirectoryInfo targetDirectory = new System.IO.DirectoryInfo(TargetDirectory);
				if (!targetDirectory.Exists)
				{
					targetDirectory.Create();				

				}
			}
			catch(Exception ex)
			{
				if (uiServices != null) uiServices.ShowInformation(Resources.MSG_ERR_TITLE,string.Format(Resources.MSG_ERR_CreatingDirectory,TargetDirectory, ex.Message));
				else MessageBox.Show(string.Format(Resources.MSG_ERR_CreatingDirectory, TargetDirectory, ex.Message));
			}
		}

		/// <summary>
		/// Copies the files of one folder, overwriting same-named targets, and with bRecurse
		/// repeats this for each subfolder into a same-named target subfolder. An lMaxAgeInDays of
		/// zero or less copies every file; a missing source is logged and nothing is created in the
		/// target.
		/// </summary>
		public void CopyDirectory(string SourceDirectory, string TargetDirectory, bool bRecurse, long lMaxAgeInDays)
		{
			System.IO.DirectoryInfo sourceDirectory = new System.IO.DirectoryInfo(SourceDirectory);
			System.IO.DirectoryInfo targetDirectory = new System.IO.DirectoryInfo(TargetDirectory);

			string sMessage = string.Format(Resources.INFO_CopyDirectory, sourceDirectory.Name);
			
			if (sourceDirectory.Exists == false)
			{
				_reportConfiguration.AddInfo(Resources.MSG_ERR_CopyDirectory_Failed, SourceDirectory);
				return;
			}

			if (targetDirectory.Exists == false)
				targetDirectory.Create();

			UpdateProgress(uiProgress, string.Empty, sMessage);
			_reportConfiguration.AddInfo(Resources.INFO_CopyDirectory, SourceDirectory);
			// Copy each file into it's new directory.
			FileInfo[] arrFiles = sourceDirectory.GetFiles();
			for (int i = 0; i < arrFiles.Length; i++)
			{
				// Checked before each file, so a cancel stops mid-folder and files already copied
				// stay in the target.
				if (IsCancelled(uiProgress))
					return;

				// Should we copy;
				if (lMaxAgeInDays > 0)
				{
					DateTime dt = System.IO.File.GetLastWriteTime(arrFiles[i].FullName);
					// Counts whole days since the last write: with a limit of 7, a file written 8
					// days 3 hours ago gives 8 and is skipped, while one written 7 days 23 hours
					// ago gives 7 and is copied.
					if ((System.DateTime.Now - dt).Days > lMaxAgeInDays)
						continue;
				}

				UpdateProgress(uiProgress, string.Empty, string.Format(Resources.INFO_CopyFile, arrFiles[i].Name));
				_reportConfiguration.AddInfo(Resources.INFO_CopyFile, arrFiles[i].Name);
				string tmpFileName = System.IO.Path.Combine(targetDirectory.FullName, arrFiles[i].Name);
				try
				{
					System.IO.File.Copy(arrFiles[i].FullName, tmpFileName,true);
				}
				catch(Exception ex)
				{ 
					// A failed copy is logged and the loop moves on to the next file.
					_reportConfiguration.AddInfo(Resources.MSG_ERR_TITLE, string.Format(Resources.MSG_ERR_CopyFile_Failed, arrFiles[i].Name, ex.Message));
				}
			}

			if (bRecurse)
			{
				System.IO.DirectoryInfo[] subDirectories = sourceDirectory.GetDirectories();
				for (int i = 0; i < subDirectories.Length; i++)
				{
					string tmpNewName = System.IO.Path.Combine(targetDirectory.FullName, subDirectories[i].Name);
					// A cancelled recursion returns early, and the sticky check after it keeps the
					// remaining sibling folders from being started.
					CopyDirectory(subDirectories[i].FullName, tmpNewName, bRecurse, lMaxAgeInDays);

					if (IsCancelled(uiProgress))
						return;
				}
			}
		}

		/// <summary>
		/// Same as the overload above, but searchPattern filters only the files of each folder;
		/// every subfolder is still walked and created in the target, even when nothing in it
		/// matches.
		/// </summary>
		public void CopyDirectory(string SourceDirectory, string TargetDirectory, bool bRecurse, long lMaxAgeInDays, string searchPattern)
		{
			System.IO.DirectoryInfo sourceDirectory = new System.IO.DirectoryInfo(SourceDirectory);
			System.IO.DirectoryInfo targetDirectory = new System.IO.DirectoryInfo(TargetDirectory);

			string sMessage = string.Format(Resources.INFO_CopyDirectory, sourceDirectory.Name);
			
			if (sourceDirectory.Exists == false)
			{
				_reportConfiguration.AddInfo(Resources.MSG_ERR_CopyDirectory_Failed, SourceDirectory);
				return;
			}

			if (targetDirectory.Exists == false)
				targetDirectory.Create();

			UpdateProgress(uiProgress, string.Empty, sMessage);
			_reportConfiguration.AddInfo(Resources.INFO_CopyDirectory, SourceDirectory);
			// Copy each file into it's new directory.
			System.IO.FileInfo[] arrFiles = sourceDirectory.GetFiles(searchPattern);
			for (int i = 0; i < arrFiles.Length; i++)
			{
				if (IsCancelled(uiProgress))
					return;

				// Should we copy;
				if (lMaxAgeInDays > 0)
				{
					DateTime dt = System.IO.File.GetLastWriteTime(arrFiles[i].FullName);
					if ((System.DateTime.Now - dt).Days > lMaxAgeInDays)
						continue;
				}

				UpdateProgress(uiProgress, string.Empty, string.Format(Resources.INFO_CopyFile, arrFiles[i].Name));
				_reportConfiguration.AddInfo(Resources.INFO_CopyFile, arrFiles[i].Name);
				string tmpFileName = System.IO.Path.Combine(targetDirectory.FullName, arrFiles[i].Name);
				try
				{
					System.IO.File.Copy(arrFiles[i].FullName, tmpFileName,true);
				}
				catch(Exception ex)
				{ 
					_reportConfiguration.AddInfo(Resources.MSG_ERR_TITLE, string.Format(Resources.MSG_ERR_CopyFile_Failed, arrFiles[i].Name, ex.Message));
				}
			}

			if (!bRecurse) return;
			System.IO.DirectoryInfo[] subDirectories = sourceDirectory.GetDirectories();
			for (int i = 0; i < subDirectories.Length; i++)
			{
				string tmpNewName = System.IO.Path.Combine(targetDirectory.FullName, subDirectories[i].Name);
				CopyDirectory(subDirectories[i].FullName, tmpNewName, bRecurse, lMaxAgeInDays, searchPattern);

				if (IsCancelled(uiProgress))
					return;
			}
		}

		/// <summary>
		/// True when '*' or '?' appears anywhere in the string, directory part included; a null
		/// argument throws.
		/// </summary>
		public static bool FileNameHasWildcards(string FilePathName)
		{
			return ( FilePathName.IndexOfAny(new Char[]{'*','?'}) != -1);
		}

		/// <summary>
		/// Copies one file into the folder, creating the folder first; a missing or zero-length
		/// source is skipped silently. File.Copy is called without overwrite, so a same-named file
		/// already in the target throws and is logged like any other failure.
		/// </summary>
		public void CopyFile(string FilePathName, string TargetDirectory)
		{
			FileInfo fi = new FileInfo(FilePathName);
			try
			{
				this.CreateDirectory(TargetDirectory);
				DirectoryInfo di = new DirectoryInfo(TargetDirectory);
				if (!di.Exists) di.Create();

				if (fi.Exists && fi.Length != 0)
				{
					UpdateProgress(uiProgress,string.Empty, string.Format(Resources.INFO_CopyFile,fi.Name));
					File.Copy(FilePathName, System.IO.Path.Combine(TargetDirectory, fi.Name));
				}
			}
			catch (Exception ex)
			{
				_reportConfiguration.AddInfo(Resources.MSG_ERR_TITLE, string.Format(Resources.MSG_ERR_CopyFile_Failed, fi.Name,ex.Message));
			}
		}

		/// <summary>
		/// With lMaxAgeInDays 0, the whole tree goes in one call and bRecurse is ignored.
		/// Otherwise, with bRecurse, subfolders are handled first so they can be gone before this
		/// folder's emptiness test. Files inside the age limit are deleted, as are all files when
		/// the limit is negative, and the folder itself goes only once nothing is left in it.
		/// </summary>
		public void DeleteDirectory(string sourceDirectory, bool bRecurse, long lMaxAgeInDays)
		{	
			System.IO.DirectoryInfo sourceFolder = new System.IO.DirectoryInfo(sourceDirectory);
			// A missing folder is a no-op rather than an error.
			if (!sourceFolder.Exists)
				return;		

			// clear the read only flag of files in directory and sub directories
			foreach (var fileName in Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories))
			{ 
				FileInfo file = new FileInfo(fileName);
				if (file.Exists && file.IsReadOnly)
				{
					// XOR clears the flag here because this line runs only when IsReadOnly is
					// true; read-only files would otherwise make the delete calls below throw.
					File.SetAttributes(file.FullName, file.Attributes ^ FileAttributes.ReadOnly); 
                    file.Refresh();   
				}
			}

			sourceFolder.Refresh();
			if (lMaxAgeInDays == 0)	// Delete Whole Folder
			{
				sourceFolder.Delete(true);
				return;
			}

			if (bRecurse)
			{
				System.IO.DirectoryInfo[] subDirectories = sourceFolder.GetDirectories();
				foreach (System.IO.DirectoryInfo di in subDirectories)
				{
					DeleteDirectory(di.FullName, bRecurse, lMaxAgeInDays);
				}
			}
																							   
			System.IO.FileInfo[] arrFiles = sourceFolder.GetFiles();
			foreach (System.IO.FileInfo fi in arrFiles)
			{
				if (lMaxAgeInDays > 0)
				{
					// The age test here uses last access time, not last write time as the copy
					// methods do.
					System.DateTime dtLastAccess = System.IO.File.GetLastAccessTime(fi.FullName);
					// Files older than the limit are skipped and kept, and so is the folder that
					// holds them.
					if ((System.DateTime.Now - dtLastAccess).Days > lMaxAgeInDays )
						continue;
				}

				System.IO.FileAttributes attributes = System.IO.File.GetAttributes(fi.FullName);
				System.IO.File.SetAttributes(fi.FullName, attributes & ~System.IO.FileAttributes.ReadOnly); // Remove the read/only attribute.
				System.IO.File.Delete(fi.FullName);
			}

            // Non-recursive delete, only once no file or subfolder remains.
            if (sourceFolder.GetFileSystemInfos().Length == 0)
                System.IO.Directory.Delete(sourceDirectory);
        }

		/// <summary>
		/// Adds an allow rule to the folder's existing ACL that gives the named account full
		/// control, inherited by subfolders and files, then writes the ACL back; any failure is
		/// rethrown to the caller.
		/// </summary>
		public static void SetDirectoryAccessRights(string directoryPath)
		{

			try
			{			
				DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
				DirectorySecurity acl = directoryInfo.GetAccessControl();

				acl.AddAccessRule(new FileSystemAccessRule("BISUsers",
					FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
					AccessControlType.Allow));

				directoryInfo.SetAccessControl(acl);
            }
            catch (Exception)
            {
				throw;
			}
		}

		/// <summary>
		/// Dumps information about a specific file to a StreamWriter.
		/// </summary>
		/// <param name="sFilePathName">The pathname of the file itself can be given</param>
		public bool DumpFileInfo(StreamWriter sw, string sFilePathName, bool writeHeader)
		{
            // Only files with a non-empty product version are written; others return true with no
            // output. A file that can't be read, for example a missing path, makes GetVersionInfo
            // throw, and the catch reports it to progress and returns false.
            try
			{
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(sFilePathName);
                // check product version
                if (!string.IsNullOrEmpty(fileVersionInfo.ProductVersion))
                {
                    System.IO.FileInfo fileInfo = new FileInfo(sFilePathName);

                    // The header follows the first versioned file. If the folder's first file has
                    // no product version, nothing is printed, bWriteHeader stays true, and the
                    // next versioned file prints the header instead.
                    if (writeHeader)
                    {
                        sw.WriteLine("");
                        sw.WriteLine("");
                        sw.WriteLine("");
                        sw.WriteLine("Files of directory {0}", fileInfo.DirectoryName);
                        sw.WriteLine("");
                        // Header columns are padded to line up with the row format below: name 35
                        // wide, two dates 20 wide, size 10 wide right-aligned, and version 20
                        // wide.
                        string tmpHeader = string.Format("{0,-35}  {1,-20} {2,-20} {3,10} {4,-20}",
                            "Name",
                            "Created at",
                            "Last access",
                            "Size",
                            "File version");
                        sw.WriteLine(tmpHeader);
                        sw.WriteLine("--------------------------------------------------------------------------------------------------------------------");
                        bWriteHeader = false;
                    }

                    UpdateProgress(uiProgress, string.Empty, string.Format(Resources.INFO_FileInfo1, fileInfo.Name));
                    // Negative widths left-align and positive ones right-align, so the name pads
                    // on the right while dates, size and version pad on the left; longer values
                    // aren't cut and push later columns along.
                    string tmpLine = string.Format("{0,-35} {1,20} {2,20} {3,10} {4,20}",
		                fileInfo.Name,
		                fileInfo.CreationTime,
		                fileInfo.LastAccessTime,
		                fileInfo.Length,
		                fileVersionInfo.ProductVersion);
                    sw.WriteLine(tmpLine);
                }
			}
			catch(Exception ex)
			{
				// Errors reach only the progress display, not the report log.
				UpdateProgress(uiProgress, string.Empty, string.Format(Resources.MSG_ERR_FileInfo_Failed,ex.Message));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Obtains Info on all Files inside of the given Directory.
		/// </summary>
		public void DumpAllFileInfos(StreamWriter streamWriter, string directory, bool recursive)
		{
			System.IO.DirectoryInfo sourceDirectory = new System.IO.DirectoryInfo(directory);

			// A missing directory returns silently, with nothing logged or written.
			if (!sourceDirectory.Exists)
				return;

			UpdateProgress(uiProgress, string.Empty, string.Format(Resources.INFO_FileInfo, directory));
			_reportConfiguration.AddInfo(Resources.INFO_FileInfo, directory);
			FileInfo[] arrFiles = sourceDirectory.GetFiles();
			if (arrFiles.Length > 0)
			{
				// Set for each folder that has files, so each folder's listing gets its own
				// header; DumpFileInfo clears the field after writing it, and the loop passes the
				// current value on each call.
				bWriteHeader = true;
				foreach (System.IO.FileInfo fileInfo in arrFiles)
				{
					if (IsCancelled(uiProgress))
						return;

					// The bool result is ignored, so a file that fails is simply left out of the
					// table.
					this.DumpFileInfo(streamWriter, fileInfo.FullName, bWriteHeader);
				}				
			}

			if (recursive)
			{
				DirectoryInfo[] subDirectories = sourceDirectory.GetDirectories();
				foreach (System.IO.DirectoryInfo di in subDirectories)
				{
					// A subfolder with this name, in any letter case, is skipped together with
					// everything below it.
					if (di.Name.ToUpper() == "Customer_Configuration".ToUpper()) continue;

					this.DumpAllFileInfos(streamWriter, di.FullName, true);
					if (IsCancelled(uiProgress))
						return;
				}
			}
		}

	
		/// <summary>
		/// Returns the machine's backup command for a category with the quoted placeholder replaced
		/// by the quoted target: backup.exe "%TARGETPATH%" with target C:\Out becomes backup.exe
		/// "C:\Out", and a placeholder without the quotes is left as is. Unknown, BisPlatform and
		/// any other value GetReportCategoryName doesn't name give an empty string, as does a
		/// missing key.
		/// </summary>
		public static string GetBackupApplicationPath(ReportCategory category, string sTargetPath)
		{
			string sCategoryName = GetReportCategoryName(category);
            if (sCategoryName == string.Empty )
				return string.Empty;

			string sRegKey = string.Format(@"SOFTWARE\Security Systems\{0}\PlatformPlugins\Manager", sCategoryName);
			string sApp = null;

			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegKey))
			{
				if (key != null)
				{
					// A key without a Backup value gives an empty command.
					sApp = (string)key.GetValue("Backup", string.Empty);
					return (sApp.Replace("\"%TARGETPATH%\"", "\"" + sTargetPath + "\""));
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Obtain a ReportCategory value from the given name...
		/// </summary>
		public static ReportCategory GetReportCategory(string sCategoryName)
		{
			ReportCategory category = ReportCategory.Unknown;
			// Built on each call. Keys are lower case and the lookup lowers the input, so "Video
			// Engine", "VIDEO" and "video engine" all give VideoEngine.
			Hashtable ht = new Hashtable();
			ht["general"] = ReportCategory.BisGeneral;
			ht["video engine"] = ReportCategory.VideoEngine;
			ht["access engine"] = ReportCategory.AccessEngine;
			ht["automation engine"] = ReportCategory.AutomationEngine;
			ht["security engine"] = ReportCategory.SecurtiyEngine;
			ht["event log"] = ReportCategory.EventLog;
			ht["eventlog"] = ReportCategory.EventLog;

			ht["video"] = ReportCategory.VideoEngine;
			ht["access"] = ReportCategory.AccessEngine;
			ht["automation"] = ReportCategory.AutomationEngine;
			ht["security"] = ReportCategory.SecurtiyEngine;
			ht["bis platform"] = ReportCategory.BisPlatform;
			ht["bisplatform"] = ReportCategory.BisPlatform;
			ht["multi bis"] = ReportCategory.MultiBIS;
			ht["multibis"] = ReportCategory.MultiBIS;
			ht["elicensing"] = ReportCategory.eLicensing;
			ht["licensing"] = ReportCategory.eLicensing;
			
			try
			{
				// An unmatched name makes the indexer return null, unboxing null to the enum
				// throws, and the empty catch keeps Unknown; a null argument throws in
				// ToLowerInvariant and ends the same way.
				category = (ReportCategory)ht[sCategoryName.ToLowerInvariant()];
			}
			catch (Exception )
			{
			}
			
			return category;
		}

		/// <summary>
		/// Obtain a proper name from the enum value ...
		/// </summary>
		public static string GetReportCategoryName(ReportCategory categoryName)
		{
			// Not an exact inverse of GetReportCategory: "BIS" maps back to Unknown because the
			// table has no "bis" key, while BisPlatform and Unknown map to an empty string.
			switch (categoryName)
			{
				case ReportCategory.AutomationEngine:
					return "Automation Engine";
				case ReportCategory.SecurtiyEngine:
					return "Security Engine";
				case ReportCategory.VideoEngine:
					return "Video Engine";
				case ReportCategory.AccessEngine:
					return "Access Engine";
				case ReportCategory.BisGeneral:
					return "BIS";
				case ReportCategory.EventLog:
					return "EventLog";
				case ReportCategory.MultiBIS:
					return "Multi BIS";
				case ReportCategory.eLicensing:
					return "eLicensing";
				default:
					return string.Empty;
			}
		}
		/// <summary>
		/// Only the four engine categories are checked against their install paths; every other
		/// value, Unknown included, counts as available.
		/// </summary>
		public static bool IsReportCategoryAvailable(ReportCategory categoryName)
		{
			switch (categoryName)
			{
				case ReportCategory.AutomationEngine:
					return IsAutomationEngineInstalled();
				case ReportCategory.SecurtiyEngine:
					return IsSecurityEngineInstalled();
				case ReportCategory.VideoEngine:
					return IsVideoEngineInstalled();
				case ReportCategory.AccessEngine:
					return IsACEInstalled();
				default:
					return true;
			}
		}

		/// <summary>
		/// A name that doesn't map to a category becomes Unknown and so reports true.
		/// </summary>
		public static bool IsReportCategoryAvailable(string categoryName)
		{
			ReportCategory rc = Helper.GetReportCategory(categoryName);
			return IsReportCategoryAvailable(rc);
		}

		/// <summary>
		/// Only EventLog and eLicensing depend on the logbook database name being set; any other
		/// name, unknown ones included, returns true.
		/// </summary>
		public static bool IsEventLogInstalled(string categoryName)
		{
			ReportCategory cat = GetReportCategory(categoryName);
			if ((cat == ReportCategory.EventLog) || (cat == ReportCategory.eLicensing))
			{
				return IsEventLogAvailable();
			}
	
			return true;
		}
		/// <summary>
		/// Determine the name of the SQL server instance based on registry entry
		/// </summary>
		public static string GetEventLog_SqlServerInstanceName()
		{
			// Null when the key or the value is missing; the string cast throws if the value has
			// another registry type.
			string sqlServerInstanceName = null;

			string sRegKey = @"SOFTWARE\Security Systems\Platform";
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegKey))
			{
				if (key != null)
				{
					sqlServerInstanceName = (string)key.GetValue("SQLServerInstanceName");
				}
			}
			return sqlServerInstanceName;
		}

		/// <summary>
		/// Determine the name of the logbook database based on registry entry
		/// </summary>
		public static string GetEventLog_DataBaseName()
		{
			// Null when the key or value is missing; IsEventLogAvailable treats null and empty the
			// same.
			string logbookDatabaseName = null;

			string sRegKey = @"SOFTWARE\Security Systems\Platform";
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegKey))
			{
				if (key != null)
				{
					logbookDatabaseName = (string)key.GetValue("LogbookDatabaseName");
				}
			}
			return logbookDatabaseName;
		}


		/// <summary>
		/// IsBIS Installed?
		/// </summary>
		public static bool IsBISInstalled()
		{
			// Installed means a non-empty InstallationPath value under the platform key; the
			// folder itself isn't checked for existence.
			string appFolder = Helper.getBISInstallationPath();
			return ((appFolder != null) && (appFolder != string.Empty));
		}

		/// <summary>
		/// IsAccess Engine Installed?
		/// </summary>
		public static bool IsACEInstalled()
		{
			string sFolder = Helper.getACEInstallationPath();
			return ((sFolder != null) && (sFolder != string.Empty));
		}


		/// <summary>
		/// IsVideoEngine Installed?
		/// </summary>
		public static bool IsVideoEngineInstalled()
		{
			string sFolder = Helper.getVideoEngineInstallationPath();
			return ((sFolder != null) && (sFolder != string.Empty));
		}

		/// <summary>
		/// IsSecurtiyEngine Installed?
		/// </summary>
		public static bool IsSecurityEngineInstalled()
		{
			string sFolder = Helper.getSecurityEngineInstallationPath();
			return ((sFolder != null) && (sFolder != string.Empty));
		}
		public static bool IsAutomationEngineInstalled()
		{
			string sFolder = Helper.getAutomationEngineInstallationPath();
			return ((sFolder != null) && (sFolder != string.Empty));
		}

		/// <summary>
		/// IsEventLog available
		/// </summary>
		public static bool IsEventLogAvailable()
		{
			// Availability rests only on the logbook database name in the registry; no connection
			// to the database is attempted.
			string sFolder = Helper.GetEventLog_DataBaseName();
			return ((sFolder != null) && (sFolder != string.Empty));
		}

		public static string getBISInstallationPath()
		{			
			return getInstallationPath("Platform");
		}

		public static string getACEInstallationPath()
		{			
			return getInstallationPath("Access Engine");
		}

		public static string getVideoEngineInstallationPath()
		{
			return getInstallationPath("Video Engine");
		}

		public static string getSecurityEngineInstallationPath()
		{
			return getInstallationPath("Security Engine");
		}

		public static string getAutomationEngineInstallationPath()
		{
			return getInstallationPath("Automation Engine");
		}

		/// <summary>
		/// Reads InstallationPath from a key under HKLM named after the feature, returning null if
		/// the key or value is missing. Registry.LocalMachine opens the view matching the process's
		/// bitness, so a 32-bit process on 64-bit Windows reads the redirected 32-bit branch.
		/// </summary>
		public static string getInstallationPath(string Feature)
		{
			string sFolder = null;
			string sRegKey = string.Format(@"SOFTWARE\Security Systems\{0}", Feature);
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sRegKey))
			{
				if (key != null)
				{
					sFolder = (string)key.GetValue("InstallationPath");
				}
			}
			return sFolder;
		}


		/// <summary>
		/// Uses a throwaway parameterless instance, so creation errors are shown in a message box
		/// rather than through UI services.
		/// </summary>
		public static void CreateDirectoryEx(string TargetDirectory)
		{
			Helper helper = new Helper();
			helper.CreateDirectory(TargetDirectory);
		}

		/// <summary>
		/// Maps the platform and version numbers to a name: Win32NT 5.1 gives "Windows XP", every
		/// 6.x gives "Windows VISTA", and any pair not listed, such as major 10, stays "Unknown".
		/// </summary>
		private string GetOSVersionInfoText()
		{
			OperatingSystem OSInfo = System.Environment.OSVersion;

			string sOSText = "Unknown";

			switch (OSInfo.Platform)
			{
				case PlatformID.Win32Windows:
				{
					int iMinorVersion = OSInfo.Version.Minor;
					switch( iMinorVersion )
					{
						case 0:
							sOSText = "Windows 95";
							break; 
						case 10:
							sOSText = "Windows 98";
							break; 
						case 90:
							sOSText = "Windows Me";
							break; 
					}
				} break;

				case PlatformID.Win32NT:
				{
					int iMajorVersion = OSInfo.Version.Major;
					switch( iMajorVersion )
					{
						case 3:
							sOSText ="Windows NT 3.51";
							break; 
						case 4:
							sOSText ="Windows NT 4.0";
							break; 
						case 5:
							if (OSInfo.Version.Minor == 0)
							{
								sOSText ="Windows 2000";
							}
							else if (OSInfo.Version.Minor == 1)
							{
								sOSText ="Windows XP";
							}
							else if (OSInfo.Version.Minor == 2 )
							{
								sOSText ="Windows Server 2003";
							}
							break; 
						case 6:
							sOSText ="Windows VISTA";
							break; 
					}
				} break;
			}

			return sOSText;
		}

		/// <summary>
		/// Copies through the shell rather than File.Copy, so the shell interprets sSource,
		/// including wildcards, applies the undo flag and shows its own progress or prompts. The
		/// parent folder of sTarget is created first.
		/// </summary>
		public static void CopyFiles(string sSource, string sTarget)
		{
			try 
			{
				FileInfo destinationFile = new FileInfo(sTarget);
				if (destinationFile.Directory != null && !destinationFile.Directory.Exists)
					destinationFile.Directory.Create();

				_ShFile.wFunc = FO_Operations.FO_COPY;
				_ShFile.fFlags = (ushort)FO_Flags.FOF_ALLOWUNDO; 
				// The shell reads both as lists that end in two nulls; the marshaller adds the second.
				_ShFile.pFrom = sSource + '\0'; 
				_ShFile.pTo = sTarget + '\0'; 

				// Thats it!
				SHFileOperation(ref _ShFile);

			}
			catch (Exception ex) 
			{
				// Exceptions are shown in a message box regardless of any UI services.
				MessageBox.Show(ex.Message);
			}
		}

		// To copy the files matching a pattern into a directory
		// uiProgress may be null.
		public void CopyFilesEx(string sSource, string sTarget)
		{
			// sSource is either a folder, copied with pattern *.*, or a path whose last segment
			// holds wildcards; C:\Logs\*.log splits into folder C:\Logs and pattern *.log. Each
			// match goes through CopyFile, so empty files are skipped and existing targets aren't
			// overwritten.
			try 
			{
				System.IO.DirectoryInfo targetDirectory = new DirectoryInfo(sTarget);
				string sPattern = "*.*";
				string sDir = sSource;
				if (FileNameHasWildcards(sSource))
				{
					int mark = sSource.LastIndexOf(@"\");
					// Without a backslash, the whole string stays the folder path and the pattern
					// stays *.*.
					if (mark != -1)
					{
						sDir = sSource.Substring(0, mark);
						sPattern = sSource.Substring(mark + 1);
					}
				}
			
				DirectoryInfo sourceDirectory = new DirectoryInfo(sDir);
				FileInfo[] arrFiles = sourceDirectory.GetFiles(sPattern);
				for (int i =  0; i < arrFiles.Length; i++)
				{
					CopyFile(arrFiles[i].FullName, sTarget);
					
					// Checked after each file, so the file in progress finishes before the loop
					// stops.
					if (IsCancelled(uiProgress))
						return;
				}
			}
			catch (Exception ex) 
			{
				// Errors outside CopyFile, such as a missing source folder throwing from GetFiles,
				// are logged once under the full source string.
				_reportConfiguration.AddInfo(Resources.MSG_ERR_TITLE, string.Format(Resources.MSG_ERR_CopyFile_Failed, sSource, ex.Message));
			}
		}

		/// <summary>
		/// The parameter hides the field of the same name. sMessage goes in as the step text and
		/// sTitle as the caption, with -1 passed for both step counts.
		/// </summary>
		private void UpdateProgress(IDisplayProgressUI uiProgress, string sTitle, string sMessage)
		{
			if (uiProgress != null)
			{
				UpdateProgressArgs eventArgs = new UpdateProgressArgs(sMessage,sTitle, -1, -1);
				uiProgress.UpdateProgressDisplay(eventArgs);
			}
		}

		/// <summary>
		/// Returns true once a cancel has been seen, and after that it no longer reads the sink; a
		/// null sink never cancels.
		/// </summary>
		private bool IsCancelled(IDisplayProgressUI uiProgress)
		{
			if (bActionCancelled)
				return true;

			bActionCancelled = uiProgress != null && uiProgress.Cancel;
			if (bActionCancelled)
				return true;
			return false;
		}
	}
}
