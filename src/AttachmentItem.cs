using System.Drawing;
using System.IO;

namespace BugReporter
{
	/// <summary>
	/// One file the user attached to the report. Image files are held in memory as a bitmap,
	/// so the file on disk is not locked.
	/// </summary>
	public class AttachmentItem
	{
		/// <summary>File name without its folder.</summary>
		public string name;
		/// <summary>Folder of the file.</summary>
		public string path;
		/// <summary>"image" for image files, "file" otherwise.</summary>
		public string type;
		/// <summary>The loaded picture of an image file; null for other files.</summary>
		public Image image;
		/// <summary>The name the user gave the attachment; string.Empty until renamed.</summary>
		public string NewName = string.Empty;

		private static readonly string[] ImageExtensions = { ".bmp", ".jpg", ".jpeg", ".png", ".gif", ".tif", ".tiff" };

		/// <summary>
		/// Describes the file at fullPath; an image file (recognised by its extension) is loaded.
		/// </summary>
		public AttachmentItem(string fullPath)
		{
			name = Path.GetFileName(fullPath);
			path = Path.GetDirectoryName(fullPath);
			type = "file";
			string extension = Path.GetExtension(fullPath).ToLowerInvariant();
			if (System.Array.IndexOf(ImageExtensions, extension) >= 0)
			{
				type = "image";
				// Copy into a new bitmap and dispose the source, which keeps the file open.
				using (Image source = Image.FromFile(fullPath))
				{
					image = new Bitmap(source);
				}
			}
		}
	}
}
