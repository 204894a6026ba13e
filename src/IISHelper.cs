using System;
using System.Collections;
using System.DirectoryServices;
using System.IO;


namespace BugReporter
{
	/// <summary>
	/// Finds the log folder of each IIS web site through the ADSI IIS provider.
	/// </summary>
	class IISHelper
	{
		public static ArrayList GetIISLogFilePath()
		{	
			ArrayList foldersPath = new ArrayList();
			try
			{
				string machineName = "LocalHost";
				// Needs the IIS metabase provider; without it the error is swallowed and an empty
				// list is returned.
				using (DirectoryEntry ent = new DirectoryEntry("IIS://"+machineName+"/w3svc"))
				foreach( DirectoryEntry currentEntry in ent.Children)
				using (currentEntry)
				{
					if(currentEntry.SchemaClassName=="IIsWebServer")
					{
						// Each site's logs lie in a W3SVC folder named with its site number, for
						// example W3SVC1. The folder may name environment variables, such as
						// %SystemDrive%\inetpub\logs\LogFiles.
						string tempPath = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(currentEntry.Properties["LogFileDirectory"].Value.ToString()),"W3SVC"+currentEntry.Name);
						foldersPath.Add(tempPath);
					}
				}
			}
			catch(Exception)
			{

			}

			return foldersPath;
		}
	}

}
