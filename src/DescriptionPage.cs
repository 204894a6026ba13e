/*
 * A tab page that wraps a description control and passes its fields through as properties for the
 * report. Only the title decides whether the page is valid. The user name and client name can be
 * set from outside, and the other fields are read-only. Pressing Escape in the hosted control ends
 * the application.
 */
using System.Windows.Forms;


namespace BugReporter
{
    public class DescriptionPage : TabPage, IReportDescription
    {
        private System.ComponentModel.IContainer components;
        private DescriptionPageControl descriptionPageControl1;

        public DescriptionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// true, if all required data has been added
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // An empty title fails the check, and the description, passwords and dates are not
            // checked here.
            return BugTitle != string.Empty;
        }

        /// <summary>
        /// Bug description
        /// </summary>
        public string BugDescription { get { return this.descriptionPageControl1.BugDescription; } }

        /// <summary>
        /// Bug title
        /// </summary>
        public string BugTitle { get { return this.descriptionPageControl1.BugTitle; } }

        /// <summary>
        /// User name
        /// </summary>
        public string ReporterUserName
        {
            get { return this.descriptionPageControl1.ReporterUserName; }
            // Writes go straight to the hosted control, which holds the value, and the page keeps
            // no copy.
            set { this.descriptionPageControl1.ReporterUserName = value; }
        }

        public string ClientName
        {
            get { return this.descriptionPageControl1.ClientName; }
            // Works the same way as ReporterUserName, passing the value through to the control.
            set { this.descriptionPageControl1.ClientName = value; }
        }


        /// <summary>
        /// File Password
        /// </summary>
        public string FilePassword { get { return this.descriptionPageControl1.FilePassword; } }

        /// <summary>
        /// File Confirm Password
        /// </summary>
        public string FileConfirmPassword { get { return this.descriptionPageControl1.FileConfirmPassword; } }

        /// <summary>
        /// Date and time are passed on as strings without any parsing.
        /// </summary>
        public string BugDate { get { return this.descriptionPageControl1.BugDate; } }

        public string BugTime { get { return this.descriptionPageControl1.BugTime; } }
        public int MaxDays { get { return this.descriptionPageControl1.MaxDays; } }

        /// <summary>
        /// This handler is wired in InitializeComponent. Application.Exit tells every message loop
        /// to close, so Escape ends the whole program and not just this page.
        /// </summary>
        private void descriptionPageControl1_KeyPress(object sender, KeyPressEventArgs e)
        {
            //esc
            if (e.KeyChar == (char)Keys.Escape)
                Application.Exit();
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
        /// Besides applying resources, this setup hooks the Escape handler to the control's
        /// KeyPress event and names the page tpDescription.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DescriptionPage));
            this.descriptionPageControl1 = new DescriptionPageControl();
            this.SuspendLayout();
            // 
            // descriptionPageControl1
            // 
            resources.ApplyResources(this.descriptionPageControl1, "descriptionPageControl1");
            this.descriptionPageControl1.Name = "descriptionPageControl1";
            this.descriptionPageControl1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.descriptionPageControl1_KeyPress);
            // 
            // DescriptionPage
            // 
            this.Controls.Add(this.descriptionPageControl1);
            resources.ApplyResources(this, "$this");
            this.Name = "tpDescription";
            this.ResumeLayout(false);
        }
    }
}
