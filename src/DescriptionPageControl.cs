/*
 * Gathers the description of a report. Each property reads its control at the time of the call,
 * with no stored copy, and only the reporter and the customer can also be set from outside. The
 * date and the time come from two separate pickers, each formatted with its own Declares format.
 * Every input's KeyPress is wired to one handler that raises the control's own KeyPress, so a
 * parent can react to typing anywhere on the page.
 */
using System.Windows.Forms;

namespace BugReporter
{
	/// <summary>
	/// Input fields of the problem description: title, description, reporter, customer, date and
	/// time of the error, days of logs to collect and the ZIP password with its confirmation.
	/// Key presses in any field are raised as this control's own KeyPress event.
	/// </summary>
	public class DescriptionPageControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblReporter;
		private System.Windows.Forms.TextBox txtReporter;
		private System.Windows.Forms.Label lblCustomer;
		private System.Windows.Forms.TextBox txtCustomer;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.DateTimePicker dtpDate;
		private System.Windows.Forms.Label lblTime;
		private System.Windows.Forms.DateTimePicker dtpTime;
		private System.Windows.Forms.Label lblDays;
		private System.Windows.Forms.NumericUpDown numMaxDays;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblConfirm;
		private System.Windows.Forms.TextBox txtConfirmPassword;

		public DescriptionPageControl()
		{
			InitializeComponent();
		}

		public string BugTitle { get { return txtTitle.Text; } }

		public string BugDescription { get { return txtDescription.Text; } }

		/// <summary>
		/// Also settable, writing straight into the text box.
		/// </summary>
		public string ReporterUserName
		{
			get { return txtReporter.Text; }
			set { txtReporter.Text = value; }
		}

		public string ClientName
		{
			get { return txtCustomer.Text; }
			set { txtCustomer.Text = value; }
		}

		/// <summary>
		/// Returned as typed; comparing it with FileConfirmPassword is left to the caller.
		/// </summary>
		public string FilePassword { get { return txtPassword.Text; } }

		public string FileConfirmPassword { get { return txtConfirmPassword.Text; } }

		/// <summary>
		/// The date of the error, formatted with Declares.DT_Format.
		/// </summary>
		public string BugDate { get { return dtpDate.Value.ToString(Declares.DT_Format); } }

		/// <summary>
		/// The time of the error, formatted with Declares.TM_Format.
		/// </summary>
		public string BugTime { get { return dtpTime.Value.ToString(Declares.TM_Format); } }

		/// <summary>
		/// How many days back log files are collected.
		/// </summary>
		public int MaxDays { get { return (int)numMaxDays.Value; } }

		/// <summary>
		/// Passes a key press in any field on to this control's KeyPress event.
		/// </summary>
		private void Field_KeyPress(object sender, KeyPressEventArgs e)
		{
			// KeyPress is raised with the field's own event args, so a handler that sets Handled
			// also stops the key in the field.
			this.OnKeyPress(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Labels sit in a column at x 8 and inputs at x 168, one row every 26 pixels. The days
		/// field spans 0 to 3650 and starts at 7, and both password boxes mask their text.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblReporter = new System.Windows.Forms.Label();
			this.txtReporter = new System.Windows.Forms.TextBox();
			this.lblCustomer = new System.Windows.Forms.Label();
			this.txtCustomer = new System.Windows.Forms.TextBox();
			this.lblDate = new System.Windows.Forms.Label();
			this.dtpDate = new System.Windows.Forms.DateTimePicker();
			this.lblTime = new System.Windows.Forms.Label();
			this.dtpTime = new System.Windows.Forms.DateTimePicker();
			this.lblDays = new System.Windows.Forms.Label();
			this.numMaxDays = new System.Windows.Forms.NumericUpDown();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblConfirm = new System.Windows.Forms.Label();
			this.txtConfirmPassword = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.numMaxDays)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Location = new System.Drawing.Point(8, 11);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Title (required):";
			// 
			// txtTitle
			// 
			this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtTitle.Location = new System.Drawing.Point(168, 8);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(384, 20);
			this.txtTitle.TabIndex = 1;
			this.txtTitle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Location = new System.Drawing.Point(8, 37);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.TabIndex = 2;
			this.lblDescription.Text = "Description:";
			// 
			// txtDescription
			// 
			this.txtDescription.AcceptsReturn = true;
			this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDescription.Location = new System.Drawing.Point(168, 34);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(384, 120);
			this.txtDescription.TabIndex = 3;
			this.txtDescription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblReporter
			// 
			this.lblReporter.AutoSize = true;
			this.lblReporter.Location = new System.Drawing.Point(8, 165);
			this.lblReporter.Name = "lblReporter";
			this.lblReporter.TabIndex = 4;
			this.lblReporter.Text = "Reporter:";
			// 
			// txtReporter
			// 
			this.txtReporter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtReporter.Location = new System.Drawing.Point(168, 162);
			this.txtReporter.Name = "txtReporter";
			this.txtReporter.Size = new System.Drawing.Size(384, 20);
			this.txtReporter.TabIndex = 5;
			this.txtReporter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblCustomer
			// 
			this.lblCustomer.AutoSize = true;
			this.lblCustomer.Location = new System.Drawing.Point(8, 191);
			this.lblCustomer.Name = "lblCustomer";
			this.lblCustomer.TabIndex = 6;
			this.lblCustomer.Text = "Customer:";
			// 
			// txtCustomer
			// 
			this.txtCustomer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtCustomer.Location = new System.Drawing.Point(168, 188);
			this.txtCustomer.Name = "txtCustomer";
			this.txtCustomer.Size = new System.Drawing.Size(384, 20);
			this.txtCustomer.TabIndex = 7;
			this.txtCustomer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblDate
			// 
			this.lblDate.AutoSize = true;
			this.lblDate.Location = new System.Drawing.Point(8, 217);
			this.lblDate.Name = "lblDate";
			this.lblDate.TabIndex = 8;
			this.lblDate.Text = "Date of the error:";
			// 
			// dtpDate
			// 
			this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDate.Location = new System.Drawing.Point(168, 214);
			this.dtpDate.Name = "dtpDate";
			this.dtpDate.Size = new System.Drawing.Size(120, 20);
			this.dtpDate.TabIndex = 9;
			this.dtpDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblTime
			// 
			this.lblTime.AutoSize = true;
			this.lblTime.Location = new System.Drawing.Point(8, 243);
			this.lblTime.Name = "lblTime";
			this.lblTime.TabIndex = 10;
			this.lblTime.Text = "Time of the error:";
			// 
			// dtpTime
			// 
			this.dtpTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dtpTime.Location = new System.Drawing.Point(168, 240);
			this.dtpTime.Name = "dtpTime";
			this.dtpTime.ShowUpDown = true;
			this.dtpTime.Size = new System.Drawing.Size(120, 20);
			this.dtpTime.TabIndex = 11;
			this.dtpTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblDays
			// 
			this.lblDays.AutoSize = true;
			this.lblDays.Location = new System.Drawing.Point(8, 269);
			this.lblDays.Name = "lblDays";
			this.lblDays.TabIndex = 12;
			this.lblDays.Text = "Days of logs to collect:";
			// 
			// numMaxDays
			// 
			this.numMaxDays.Location = new System.Drawing.Point(168, 266);
			this.numMaxDays.Maximum = new decimal(new int[] {
				3650,
				0,
				0,
				0});
			this.numMaxDays.Name = "numMaxDays";
			this.numMaxDays.Size = new System.Drawing.Size(80, 20);
			this.numMaxDays.TabIndex = 13;
			this.numMaxDays.Value = new decimal(new int[] {
				7,
				0,
				0,
				0});
			this.numMaxDays.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(8, 295);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.TabIndex = 14;
			this.lblPassword.Text = "ZIP password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtPassword.Location = new System.Drawing.Point(168, 292);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(384, 20);
			this.txtPassword.TabIndex = 15;
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// lblConfirm
			// 
			this.lblConfirm.AutoSize = true;
			this.lblConfirm.Location = new System.Drawing.Point(8, 321);
			this.lblConfirm.Name = "lblConfirm";
			this.lblConfirm.TabIndex = 16;
			this.lblConfirm.Text = "Confirm password:";
			// 
			// txtConfirmPassword
			// 
			this.txtConfirmPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtConfirmPassword.Location = new System.Drawing.Point(168, 318);
			this.txtConfirmPassword.Name = "txtConfirmPassword";
			this.txtConfirmPassword.Size = new System.Drawing.Size(384, 20);
			this.txtConfirmPassword.TabIndex = 17;
			this.txtConfirmPassword.UseSystemPasswordChar = true;
			this.txtConfirmPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Field_KeyPress);
			// 
			// DescriptionPageControl
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblReporter);
			this.Controls.Add(this.txtReporter);
			this.Controls.Add(this.lblCustomer);
			this.Controls.Add(this.txtCustomer);
			this.Controls.Add(this.lblDate);
			this.Controls.Add(this.dtpDate);
			this.Controls.Add(this.lblTime);
			this.Controls.Add(this.dtpTime);
			this.Controls.Add(this.lblDays);
			this.Controls.Add(this.numMaxDays);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblConfirm);
			this.Controls.Add(this.txtConfirmPassword);
			this.Name = "DescriptionPageControl";
			this.Size = new System.Drawing.Size(560, 348);
			((System.ComponentModel.ISupportInitialize)(this.numMaxDays)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
