/*
 * Exercises the description and attachment pages through a ReportRun built on the shipped
 * configuration: the required title, Escape closing the window, and how CopyAttachments writes
 * each listed file into a target folder. Each test builds its own ReportRun, so no page or folder
 * is shared between tests.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BugReporter.Tests
{
	/// <summary>
	/// The description and attachment pages.
	/// </summary>
	public class PageTests
	{
		[Fact]
		public void TitleIsRequired()
		{
			ReportRun run = new ReportRun(null);
			// The ReportRun constructor fills in the title, so the page starts valid, and clearing
			// the title alone is enough to make it invalid.
			Assert.True(run.Description.IsValid());
			TestEnvironment.Find<TextBox>(run.Description, "txtTitle").Text = string.Empty;
			Assert.False(run.Description.IsValid());
		}

		[Fact]
		public void EscapeInAFieldQuitsTheApplication()
		{
			ReportRun run = new ReportRun(null);
			// The page is hosted in a tab control on a shown form so that Escape has a visible
			// window to close.
			TabControl tabs = new TabControl();
			tabs.TabPages.Add(run.Description);
			Form form = new Form();
			form.Controls.Add(tabs);
			form.Show();

			TextBox title = TestEnvironment.Find<TextBox>(run.Description, "txtTitle");
			// OnKeyPress is protected, so reflection raises KeyPress on the title box as a typed
			// Escape would.
			typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(title, new object[] { new KeyPressEventArgs((char)Keys.Escape) });

			Assert.False(form.Visible);
		}

		[Fact]
		public void ImageAttachmentIsSavedAsJpegUnderItsNewNameAndAFailingFileStopsNoOther()
		{
			ReportRun run = new ReportRun(null);
			string folder = TestEnvironment.NewFolder("attachments");
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(8, 8))
				bitmap.Save(Path.Combine(folder, "shot.png"), System.Drawing.Imaging.ImageFormat.Png);
			// Two attachments share one PNG: one is renamed with a .png extension and the other
			// has no extension, and both are expected to arrive as .jpg files.
			run.Attach(Path.Combine(folder, "shot.png")).NewName = "screen.png";
			run.Attach(Path.Combine(folder, "shot.png")).NewName = "photo";
			// This file is listed and then deleted, so its copy fails while the other attachments
			// are still copied.
			string gone = TestEnvironment.WriteFile(folder, "gone.txt", "gone");
			run.Attach(gone);
			File.Delete(gone);
			run.Attach(TestEnvironment.WriteFile(folder, "notes.txt", "my notes"));
			Assert.True(run.Attachments.IsValid());

			string target = TestEnvironment.NewFolder("target");
			run.Attachments.CopyAttachments(target, run.Configuration, run.UI);

			byte[] jpeg = File.ReadAllBytes(Path.Combine(target, "screen.jpg"));
			// 0xFF 0xD8 is the JPEG start-of-image marker, which shows the image was re-encoded
			// and not just renamed.
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
			Assert.True(File.Exists(Path.Combine(target, "photo.jpg")));
			Assert.Contains(string.Format(Resources.MSG_ERR_CopyAttachmentFailed, "gone.txt"), TestEnvironment.Find<TextBox>(run.Configuration, "editOutput").Text);
			Assert.Equal("my notes", File.ReadAllText(Path.Combine(target, "notes.txt")));
		}

		[Fact]
		public void EmptyAttachmentListIsInvalidAndCopiesNothing()
		{
			ReportRun run = new ReportRun(null);
			// The target subfolder does not exist yet, so its absence afterwards shows that an
			// empty list creates no folder.
			string target = Path.Combine(TestEnvironment.NewFolder("target"), "Attachments");
			Assert.False(run.Attachments.IsValid());
			run.Attachments.CopyAttachments(target, run.Configuration, run.UI);
			Assert.False(Directory.Exists(target));
		}
	}
}
