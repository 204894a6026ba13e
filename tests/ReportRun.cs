using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace BugReporter.Tests
{
	/// <summary>
	/// The pages and the report controller joined as the main window joins them, with a recording
	/// test double for the window's services, a title, a password and an output folder of its own.
	/// </summary>
	internal class ReportRun
	{
		public const string Password = "pw1";
		public readonly RecordingUIServices UI = new RecordingUIServices();
		public readonly DescriptionPage Description = new DescriptionPage();
		public readonly AttachmentPage Attachments = new AttachmentPage();
		public readonly ConfigurationPageControl Configuration = new ConfigurationPageControl();
		public readonly ReportControler Controler;
		public readonly string OutputFolder = TestEnvironment.NewFolder("out");
		public readonly string WorkFolder = Path.Combine(TestEnvironment.NewFolder("work"), "Report") + Path.DirectorySeparatorChar;

		/// <param name="configFile">Configuration to read; null for the shipped one.</param>
		public ReportRun(string configFile)
		{
			TestEnvironment.Init();
			Controler = new ReportControler(UI, Description, Attachments, Configuration);
			Configuration.initTreeNode(Controler.ReadConfig(configFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Declares.CONFIG_FILE_NAME)));
			Configuration.BugReportPathFileName = OutputFolder + @"\";
			TestEnvironment.Find<TextBox>(Description, "txtTitle").Text = "Crash at start";
			TestEnvironment.Find<TextBox>(Description, "txtPassword").Text = Password;
		}

		/// <summary>
		/// Writes a configuration: each action "Category|ActionName|Type|Path|TargetFolder|Recurse|Enabled|Locked|Visible",
		/// each symbol "SymbolKey|RegPath|RegValueName".
		/// </summary>
		public static string WriteConfig(string[] actions, params string[] symbols)
		{
			DSConfig config = new DSConfig();
			foreach (string action in actions)
			{
				string[] v = action.Split('|');
				config.Actions.Rows.Add(v[0], v[1], v[2], v[3], v[4], string.Empty, bool.Parse(v[5]), bool.Parse(v[6]), bool.Parse(v[7]), bool.Parse(v[8]));
			}
			foreach (string symbol in symbols)
				config.ReplaceSymbols.Rows.Add(symbol.Split('|'));
			string file = Path.Combine(TestEnvironment.NewFolder("config"), "config.xml");
			config.WriteXml(file);
			return file;
		}

		/// <summary>
		/// Adds a file to the attachment list as the Add button does.
		/// </summary>
		public AttachmentItem Attach(string file)
		{
			AttachmentItem attachment = new AttachmentItem(file);
			ListViewItem item = new ListViewItem(new string[] { attachment.name, attachment.path, string.Empty });
			item.Tag = attachment;
			TestEnvironment.Find<ListView>(Attachments, "listViewAttachments").Items.Add(item);
			return attachment;
		}

		/// <summary>
		/// Creates the report as the Create button does, and returns the ZIP's path.
		/// </summary>
		public string Generate()
		{
			Controler.GenerateBugReport(WorkFolder, Declares.DEFAULT_OUTFILE_NAME);
			return Configuration.BugReportPathFileName;
		}

		/// <summary>
		/// The text of each file in the ZIP, by its path below the archive's root folder.
		/// </summary>
		public static Dictionary<string, string> ReadZip(string zipFile)
		{
			Dictionary<string, string> files = new Dictionary<string, string>();
			using (ZipFile zip = new ZipFile(zipFile))
			{
				zip.Password = Password;
				foreach (ZipEntry entry in zip)
				{
					using (StreamReader reader = new StreamReader(zip.GetInputStream(entry), Encoding.UTF8, true))
						files[entry.Name.Substring(Declares.DEFAULT_OUTFILE_NAME.Length + 1)] = reader.ReadToEnd();
				}
			}
			return files;
		}
	}
}
