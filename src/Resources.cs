/*
 * Gives the rest of the program typed access to the embedded string table, each static property
 * reading one entry by its key through a single shared ResourceManager. Nothing is cached in this
 * class, so a change of the calling thread's UI culture shows in the very next read.
 */
using System.Resources;

namespace BugReporter
{
	/// <summary>
	/// The texts of Resources.resx, looked up in the current UI culture.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// Built once, when the class is first used, and shared by every property. The base name
		/// must match the manifest name of this assembly's embedded resources; otherwise the first
		/// lookup throws MissingManifestResourceException rather than returning null.
		/// </summary>
		private static readonly ResourceManager ResourceManager = new ResourceManager("BugReporter.Resources", typeof(Resources).Assembly);

		/// <summary>
		/// Each property looks its key up again on every read, in the CurrentUICulture of the
		/// reading thread, and falls back to the neutral resources; a key found in none of them
		/// gives null, which callers get unchanged.
		/// </summary>
		internal static string INFO_CleaningTargetFolder
		{
			// The key is a string literal, so renaming a property leaves its lookup on the old
			// key. Property name and key are kept equal by hand, and the lookup is case-sensitive
			// because IgnoreCase keeps its default of false.
			get { return ResourceManager.GetString("INFO_CleaningTargetFolder"); }
		}

		internal static string INFO_CollectingBaseInfo
		{
			get { return ResourceManager.GetString("INFO_CollectingBaseInfo"); }
		}

		internal static string INFO_CollectingSystemInfo
		{
			get { return ResourceManager.GetString("INFO_CollectingSystemInfo"); }
		}

		internal static string INFO_CopyAttachment
		{
			get { return ResourceManager.GetString("INFO_CopyAttachment"); }
		}

		internal static string INFO_CopyDirectory
		{
			get { return ResourceManager.GetString("INFO_CopyDirectory"); }
		}

		internal static string INFO_CopyFile
		{
			get { return ResourceManager.GetString("INFO_CopyFile"); }
		}

		internal static string INFO_CopyFiles
		{
			get { return ResourceManager.GetString("INFO_CopyFiles"); }
		}

		internal static string INFO_Copy_IIS_LogFiles
		{
			get { return ResourceManager.GetString("INFO_Copy_IIS_LogFiles"); }
		}

		internal static string INFO_Copy_SystemEventLog
		{
			get { return ResourceManager.GetString("INFO_Copy_SystemEventLog"); }
		}

		internal static string INFO_Copy_VE_LogFiles
		{
			get { return ResourceManager.GetString("INFO_Copy_VE_LogFiles"); }
		}

		internal static string INFO_CreatingReport
		{
			get { return ResourceManager.GetString("INFO_CreatingReport"); }
		}

		internal static string INFO_CreatingZIPArchive
		{
			get { return ResourceManager.GetString("INFO_CreatingZIPArchive"); }
		}

		internal static string INFO_ExportingRegistry
		{
			get { return ResourceManager.GetString("INFO_ExportingRegistry"); }
		}

		internal static string INFO_FileInfo
		{
			get { return ResourceManager.GetString("INFO_FileInfo"); }
		}

		internal static string INFO_FileInfo1
		{
			get { return ResourceManager.GetString("INFO_FileInfo1"); }
		}

		internal static string INFO_ProcessInfo
		{
			get { return ResourceManager.GetString("INFO_ProcessInfo"); }
		}

		internal static string INFO_ReadingConfigurationFile
		{
			get { return ResourceManager.GetString("INFO_ReadingConfigurationFile"); }
		}

		internal static string INFO_ZIPArchiveCreated
		{
			get { return ResourceManager.GetString("INFO_ZIPArchiveCreated"); }
		}

		internal static string MSG_App_Exit
		{
			get { return ResourceManager.GetString("MSG_App_Exit"); }
		}

		internal static string MSG_BOX_TITLE
		{
			get { return ResourceManager.GetString("MSG_BOX_TITLE"); }
		}

		internal static string MSG_ERR_ActionNotSupported
		{
			get { return ResourceManager.GetString("MSG_ERR_ActionNotSupported"); }
		}

		internal static string MSG_ERR_CREATE_ZIP
		{
			get { return ResourceManager.GetString("MSG_ERR_CREATE_ZIP"); }
		}

		internal static string MSG_ERR_CopyAttachmentFailed
		{
			get { return ResourceManager.GetString("MSG_ERR_CopyAttachmentFailed"); }
		}

		internal static string MSG_ERR_CopyDirectory_Failed
		{
			get { return ResourceManager.GetString("MSG_ERR_CopyDirectory_Failed"); }
		}

		internal static string MSG_ERR_CopyFile_Failed
		{
			get { return ResourceManager.GetString("MSG_ERR_CopyFile_Failed"); }
		}

		internal static string MSG_ERR_CreatingDirectory
		{
			get { return ResourceManager.GetString("MSG_ERR_CreatingDirectory"); }
		}

		internal static string MSG_ERR_DBBackup_Failed
		{
			get { return ResourceManager.GetString("MSG_ERR_DBBackup_Failed"); }
		}

		internal static string MSG_ERR_DBConnect_Failed
		{
			get { return ResourceManager.GetString("MSG_ERR_DBConnect_Failed"); }
		}

		internal static string MSG_ERR_DeletingDirectory
		{
			get { return ResourceManager.GetString("MSG_ERR_DeletingDirectory"); }
		}

		internal static string MSG_ERR_FileInfo_Failed
		{
			get { return ResourceManager.GetString("MSG_ERR_FileInfo_Failed"); }
		}

		internal static string MSG_ERR_TITLE
		{
			get { return ResourceManager.GetString("MSG_ERR_TITLE"); }
		}

		internal static string MSG_INFO_DBBackup_Configuration
		{
			get { return ResourceManager.GetString("MSG_INFO_DBBackup_Configuration"); }
		}

		internal static string MSG_INFO_DBBackup_Running
		{
			get { return ResourceManager.GetString("MSG_INFO_DBBackup_Running"); }
		}

		internal static string MSG_INFO_DBBackup_Successful
		{
			get { return ResourceManager.GetString("MSG_INFO_DBBackup_Successful"); }
		}

		internal static string MSG_INFO_TITLE
		{
			get { return ResourceManager.GetString("MSG_INFO_TITLE"); }
		}

		internal static string MSG_ReportCancelled
		{
			get { return ResourceManager.GetString("MSG_ReportCancelled"); }
		}

		internal static string MSG_StopBugReport
		{
			get { return ResourceManager.GetString("MSG_StopBugReport"); }
		}

		internal static string TT_ConfigPage_BtnFilename
		{
			get { return ResourceManager.GetString("TT_ConfigPage_BtnFilename"); }
		}

		internal static string TT_ConfigPage_BtnSelectAll
		{
			get { return ResourceManager.GetString("TT_ConfigPage_BtnSelectAll"); }
		}

		internal static string TT_ConfigPage_Filename
		{
			get { return ResourceManager.GetString("TT_ConfigPage_Filename"); }
		}

		internal static string TT_ConfigPage_Info
		{
			get { return ResourceManager.GetString("TT_ConfigPage_Info"); }
		}

		internal static string TT_ConfigPage_ResetToDefault
		{
			get { return ResourceManager.GetString("TT_ConfigPage_ResetToDefault"); }
		}

		internal static string TT_ConfigPage_ShowAll
		{
			get { return ResourceManager.GetString("TT_ConfigPage_ShowAll"); }
		}

		internal static string TT_ConfigPage_TreeView
		{
			get { return ResourceManager.GetString("TT_ConfigPage_TreeView"); }
		}

		internal static string BTN_Close
		{
			get { return ResourceManager.GetString("BTN_Close"); }
		}

		internal static string BTN_CreateReport
		{
			get { return ResourceManager.GetString("BTN_CreateReport"); }
		}

		internal static string MSG_ERR_AttachmentMissing
		{
			get { return ResourceManager.GetString("MSG_ERR_AttachmentMissing"); }
		}

		internal static string MSG_ERR_PasswordMismatch
		{
			get { return ResourceManager.GetString("MSG_ERR_PasswordMismatch"); }
		}

		internal static string MSG_ERR_TitleMissing
		{
			get { return ResourceManager.GetString("MSG_ERR_TitleMissing"); }
		}

		internal static string TAB_Configuration
		{
			get { return ResourceManager.GetString("TAB_Configuration"); }
		}
	}
}
