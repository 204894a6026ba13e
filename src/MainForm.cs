/*
 * Hosts the description, attachment and configuration pages in a tab control and runs a report in
 * the background when Create is clicked. The constructor wires a ReportControler to the pages and
 * to this form, loads the configuration file from the program folder and sets the archive path to
 * My Documents. A click validates the pages, disables the button and starts GenerateBugReport
 * through a delegate's BeginInvoke; ReportEnded returns to the UI thread to restore the log and
 * enable the button again. The message methods marshal themselves onto the UI thread, so the
 * worker may call them directly.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BugReporter
{
	/// <summary>
	/// Main window: the wizard pages of a report, and the user interface services that the report
	/// logic calls from its worker thread.
	/// </summary>
	public class MainForm : Form, IUIServices, IWindowsApplicationEvents
	{
		private System.ComponentModel.IContainer components = null;
		private TabControl tabControl;
		private DescriptionPage descriptionPage;
		private AttachmentPage attachmentPage;
		private TabPage tpConfiguration;
		private ConfigurationPageControl configurationPageControl;
		private Button btnCreate;
		private Button btnClose;
		private ReportControler reportControler;
		private TextBox messageLog;
		private int messageLogHeight;

		public event ActivateAppHandler ActivateAppEvent;

		public MainForm()
		{
			InitializeComponent();
			Text = Declares.TOOL_NAME;
			tpConfiguration.Text = Resources.TAB_Configuration;
			btnCreate.Text = Resources.BTN_CreateReport;
			btnClose.Text = Resources.BTN_Close;

			// Find searches nested controls; if the configuration page has no control named
			// editOutput, indexing the empty result throws here.
			messageLog = (TextBox)configurationPageControl.Controls.Find("editOutput", true)[0];
			reportControler = new ReportControler(this, descriptionPage, attachmentPage, configurationPageControl);
			// The configuration read from the program folder feeds the configuration tree, so the
			// tree is built before any report can start.
			configurationPageControl.initTreeNode(reportControler.ReadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Declares.CONFIG_FILE_NAME)));
			// Ends in a backslash, the folder form of BugReportPathFileName rather than a full
			// file name.
			configurationPageControl.BugReportPathFileName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\";
		}

		#region IUIServices

		public void ShowInformation(string title, string message)
		{
			// Invoke blocks the worker until the box is closed, so messages from a report appear
			// one at a time and in order.
			if (InvokeRequired)
			{
				Invoke(new Action<string, string>(ShowInformation), title, message);
				return;
			}
			MessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowInformationEx(string message, Exception e)
		{
			ShowInformation(Resources.MSG_ERR_TITLE, message + Environment.NewLine + e.Message);
		}

		public UserAcknowledgmentResults ShowQuestion(string title, string message, UserAcknowledgmentOptions options)
		{
			if (InvokeRequired)
			{
				// The result crosses threads boxed as object and is cast back.
				return (UserAcknowledgmentResults)Invoke(new Func<string, string, UserAcknowledgmentOptions, UserAcknowledgmentResults>(ShowQuestion), title, message, options);
			}
			DialogResult result = MessageBox.Show(this, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			// The box always offers Yes and No; any result other than Yes counts as No.
			return result == DialogResult.Yes ? UserAcknowledgmentResults.Yes : UserAcknowledgmentResults.No;
		}

		public IDisplayProgressUI CreateDisplayProgressUI()
		{
			// Each call makes a new progress display owned by this form.
			return new DispProgressUI(this);
		}

		#endregion

		/// <summary>
		/// Checks the pages, then creates the report off the UI thread in a work folder of its own
		/// under the temp folder; the button stays off until the report has ended.
		/// </summary>
		private void btnCreate_Click(object sender, EventArgs e)
		{
			string missing = null;
			// Checks run in order and only the first failure is shown: a missing title, then a
			// missing attachment, then a password mismatch. Two empty passwords match, so leaving
			// both empty passes.
			if (!descriptionPage.IsValid())
				missing = Resources.MSG_ERR_TitleMissing;
			else if (!attachmentPage.IsValid())
				missing = Resources.MSG_ERR_AttachmentMissing;
			else if (descriptionPage.FilePassword != descriptionPage.FileConfirmPassword)
				missing = Resources.MSG_ERR_PasswordMismatch;
			if (missing != null)
			{
				ShowInformation(Resources.MSG_ERR_TITLE, missing);
				return;
			}

			// Disabled before the worker starts, so a second click cannot start another report in
			// the same work folder.
			btnCreate.Enabled = false;
			// Under Mono a control that scrolls on this thread while the progress window's thread runs
			// its own message loop freezes both (mono/mono#20598). The message log scrolls as the
			// report adds lines, so it is folded to no height until the report has ended.
			messageLogHeight = messageLog.Height;
			messageLog.Height = 0;
			// The work folder ends in a separator, so that files named by appending to it land inside.
			string workFolder = Path.Combine(Path.GetTempPath(), Declares.TOOL_NAME) + Path.DirectorySeparatorChar;
			ReportControler.DoBugReport doBugReport = new ReportControler.DoBugReport(reportControler.GenerateBugReport);
			// The delegate runs on a thread-pool thread and calls ReportEnded when it finishes;
			// the delegate is also passed as state, so ReportEnded can call EndInvoke on it.
			doBugReport.BeginInvoke(workFolder, Declares.DEFAULT_OUTFILE_NAME, ReportEnded, doBugReport);
		}

		private void ReportEnded(IAsyncResult result)
		{
			// EndInvoke rethrows any exception from the report; the finally restores the UI either
			// way.
			try
			{
				((ReportControler.DoBugReport)result.AsyncState).EndInvoke(result);
			}
			finally
			{
				// ReportEnded runs on the worker, so the restore is posted to the UI thread;
				// BeginInvoke does not wait, so the callback returns at once.
				BeginInvoke(new MethodInvoker(delegate
				{
					messageLog.Height = messageLogHeight;
					// Brings the caret into view once the log has its height back.
					messageLog.ScrollToCaret();
					btnCreate.Enabled = true;
				}));
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The form stays open whenever the controller's CanExit returns false.
			e.Cancel = !reportControler.CanExit();
		}

		private void MainForm_Activated(object sender, EventArgs e)
		{
			// The event is raised only when there is a subscriber, and the form does not use the
			// handler's bool result.
			if (ActivateAppEvent != null)
				ActivateAppEvent(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.descriptionPage = new BugReporter.DescriptionPage();
			this.attachmentPage = new BugReporter.AttachmentPage();
			this.tpConfiguration = new System.Windows.Forms.TabPage();
			this.configurationPageControl = new BugReporter.ConfigurationPageControl();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tpConfiguration.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.descriptionPage);
			this.tabControl.Controls.Add(this.attachmentPage);
			this.tabControl.Controls.Add(this.tpConfiguration);
			this.tabControl.Location = new System.Drawing.Point(12, 12);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(660, 500);
			this.tabControl.TabIndex = 0;
			// 
			// tpConfiguration
			// 
			this.tpConfiguration.Controls.Add(this.configurationPageControl);
			this.tpConfiguration.Name = "tpConfiguration";
			this.tpConfiguration.Padding = new System.Windows.Forms.Padding(3);
			this.tpConfiguration.TabIndex = 2;
			// 
			// configurationPageControl
			// 
			this.configurationPageControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.configurationPageControl.Name = "configurationPageControl";
			this.configurationPageControl.TabIndex = 0;
			// 
			// btnCreate
			// 
			this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCreate.Location = new System.Drawing.Point(446, 522);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(120, 28);
			this.btnCreate.TabIndex = 1;
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(572, 522);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(100, 28);
			this.btnClose.TabIndex = 2;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(684, 562);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnCreate);
			this.Controls.Add(this.btnClose);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.tabControl.ResumeLayout(false);
			this.tpConfiguration.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
