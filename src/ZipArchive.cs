using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace BugReporter
{
	/// <summary>
	/// Packs a folder into a ZIP archive.
	/// </summary>
	internal static class ZipArchive
	{
		/// <summary>
		/// Packs the files of sourceFolder into zipFile, every entry encrypted with password; an
		/// empty password packs them unencrypted.
		/// </summary>
		/// <param name="zipFile">Full path of the archive to create; an existing file is replaced.</param>
		/// <param name="sourceFolder">Folder whose files are packed.</param>
		/// <param name="password">Password of the entries; empty for none.</param>
		/// <param name="rootFolderName">Folder inside the archive that holds the entries, so that the
		/// archive unpacks into one folder of that name.</param>
		/// <param name="recurse">true to pack the subfolders of sourceFolder too.</param>
		public static void CreateZipWithPassword(string zipFile, string sourceFolder, string password, string rootFolderName, bool recurse)
		{
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFile)))
			{
				if (!string.IsNullOrEmpty(password))
					zip.Password = password;
				AddFolder(zip, new DirectoryInfo(sourceFolder), rootFolderName + "/", recurse);
			}
		}

		private static void AddFolder(ZipOutputStream zip, DirectoryInfo folder, string entryPrefix, bool recurse)
		{
			foreach (FileInfo file in folder.GetFiles())
			{
				zip.PutNextEntry(new ZipEntry(entryPrefix + file.Name) { DateTime = file.LastWriteTime });
				using (FileStream source = file.OpenRead())
					source.CopyTo(zip);
			}
			if (!recurse)
				return;
			foreach (DirectoryInfo subFolder in folder.GetDirectories())
				AddFolder(zip, subFolder, entryPrefix + subFolder.Name + "/", true);
		}
	}
}
