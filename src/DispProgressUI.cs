/*
 * Shows a progress form on a separate background thread with its own message loop, while the
 * calling thread does the work and sends updates. StartProgressBar starts that thread and blocks
 * on an AutoResetEvent until the form signals that it has been created. FinishProgressBar asks the
 * form to close, waits for the closed signal, and then waits for the thread to end. Both threads
 * share the form field, and the form's thread clears it when its loop ends, so readers copy the
 * field into a local first. StartAutoProgressBar sets the caption, info text and timer before
 * starting.
 */
using System;
using System.Windows.Forms;

namespace BugReporter
{
    public class DispProgressUI : IDisplayProgressUI
    {
        #region Properties
        public bool Cancel
        {
            // Reads false while no form exists, so a cancel checked before start or after finish
            // counts as not cancelled.
            get { return ProgressForm?.Cancel == true; }
        }

        public bool Visible
        {
            get { return ProgressForm?.GetVisibleState() == true; }
            set
            {
                if (ProgressForm != null) ProgressForm.SetVisible(value);
            }
        }
        #endregion
        #region Ctor
        public DispProgressUI(IWindowsApplicationEvents mainForm)
        {
            // Registered once here, so every later activation of the main form runs
            // MainForm_Activated.
            mainForm.ActivateAppEvent += new ActivateAppHandler(MainForm_Activated);
            this.MainForm = mainForm;
        }
        #endregion Ctor
        #region methods

        /// <summary>
        /// Dispay progress form 
        /// </summary>
        public void StartProgressBar()
        {
            // The event exists before the thread starts, so the form's created signal always has
            // an event to set.
            ev = new System.Threading.AutoResetEvent(false);
            trd = new System.Threading.Thread(ThreadTask);
            trd.IsBackground = true;
            trd.Start();
            // Blocks until the created notification arrives, then clears ev so that later
            // notifications do nothing.
            ev.WaitOne();
            ev = null;
        }

        /// <summary>
        /// Display progress form with status text
        /// </summary>
        /// <param name="CaptionString"></param>
        /// <param name="TimerInterval"></param>

        public void StartAutoProgressBar(string CaptionString, string InfoString, int TimerInterval)
        {
            AutoProgress = true;
            timerInterval = TimerInterval;
            szCaption = CaptionString;
            szInfo = InfoString;

            StartProgressBar();
        }

        /// <summary>
        /// Runs on the form's thread and sets the event only while a start or finish call is
        /// waiting on it.
        /// </summary>
        public void ProgressForm_ProgressCreatedNotification(object sender)
        {
            if (ev != null)
                ev.Set();
        }

        public void ProgressForm_ProgressClosedNotification(object sender)
        {
            if (ev != null)
                ev.Set();
        }

        /// <summary>
        /// Close progress, free resources
        /// </summary>
        public void FinishProgressBar()
        {

            System.Threading.Thread thisThread = System.Threading.Thread.CurrentThread;
            EventArgs e = new EventArgs();

            ProgressForm progressForm = ProgressForm;
            // Clearing the shared field first makes later update and activation calls skip the
            // form.
            ProgressForm = null;
            if (progressForm != null)
            {
                // A fresh event lets the closed notification wake the wait below.
                ev = new System.Threading.AutoResetEvent(false);
                progressForm.CloseForm(thisThread, e);
                if (ev != null)
                    ev.WaitOne();
                // Waits up to 10 seconds for the form thread to end. If it is still running, the
                // close is asked for once more, and after another 10 seconds the thread is
                // aborted.
                if (!trd.Join(10000))
                {
                    progressForm.CloseForm(thisThread, e);
                    if (!trd.Join(10000))
                        trd.Abort();
                }
                ev = null;
            }
            // The next plain StartProgressBar shows the plain form again.
            AutoProgress = false;
        }

        public void UpdateProgressDisplay(UpdateProgressArgs progressData)
        {
            // Read once: the form's thread clears the field when the form closes.
            ProgressForm progressForm = ProgressForm;
            if (progressForm != null)
            {
                System.Threading.Thread thisThread = System.Threading.Thread.CurrentThread;
                // The calling thread is handed to the form along with the progress data.
                progressForm.ShowProgress(thisThread, progressData);
            }
        }

        /// <summary>
        /// Runs on the background thread, where it builds the form, hooks both notifications, and
        /// then lets Application.Run pump messages until the form closes.
        /// </summary>
        private void ThreadTask()
        {
            //Create instance of associated progress form;
            if (AutoProgress)
            {
                // In auto mode, the form receives the caption, info text and timer interval stored
                // by StartAutoProgressBar.
                this.ProgressForm = new ProgressForm(szCaption, szInfo, timerInterval);
            }
            else
            {
                this.ProgressForm = new ProgressForm();
            }
            this.ProgressForm.Cancel = false;
            this.ProgressForm.ProgressCreatedNotification += ProgressForm_ProgressCreatedNotification;
            this.ProgressForm.ProgressClosedNotification += ProgressForm_ProgressClosedNotification;
            Application.Run(ProgressForm);
            // Cleared once the loop ends, which is why other methods copy the field before using
            // it.
            this.ProgressForm = null;
        }

        private bool MainForm_Activated(object sender, EventArgs e)
        {
            //Bring the progress form back to front 
            ProgressForm progressForm = ProgressForm;
            if ((progressForm != null) && (progressForm.Visible))
            {
                progressForm.BringProgressToFront(sender, e);
            }
            // Always returns true, whether or not a form was brought to the front.
            return true;
        }
        #endregion methods

        #region private data
        private System.Threading.Thread trd = null;
        private ProgressForm ProgressForm;
        private IWindowsApplicationEvents MainForm;
        private System.Threading.AutoResetEvent ev = null;

        //Display text after progress bar
        //
        private bool AutoProgress;
        private string szCaption;
        private string szInfo;
        private int timerInterval;
        #endregion private data
    }
}
