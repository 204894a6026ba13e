using System;
using System.Threading;
using System.Windows.Forms;

namespace BugReporter
{
	/// <summary>
	/// Progress window with a step text, a progress bar and a Cancel button. It runs its own
	/// message loop on a thread of its own (see <see cref="DispProgressUI"/>); the public methods
	/// may be called from other threads and pass the work on to the form's thread.
	/// </summary>
	public class ProgressForm : Form
	{
		/// <summary>
		/// Set to true by the Cancel button; the caller resets it and polls it.
		/// </summary>
		public bool Cancel;

		/// <summary>
		/// Raised on the form's thread once the form is shown.
		/// </summary>
		public event Action<object> ProgressCreatedNotification;

		/// <summary>
		/// Raised on the form's thread once the form has closed.
		/// </summary>
		public event Action<object> ProgressClosedNotification;

		private System.ComponentModel.IContainer components;
		private Label lblStep;
		private ProgressBar progressBar;
		private Button btnCancel;
		private System.Windows.Forms.Timer timerAuto;

		// True while the last update gave real step counts; the auto timer leaves the bar alone then.
		private bool stepsKnown;

		/// <summary>
		/// Plain mode: the bar moves only with the step counts passed to <see cref="ShowProgress"/>.
		/// </summary>
		public ProgressForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Auto mode: while the step count is unknown (-1) a timer with the given interval (in
		/// milliseconds) moves the bar round and round.
		/// </summary>
		public ProgressForm(string caption, string info, int timerInterval)
			: this()
		{
			this.Text = caption;
			this.lblStep.Text = info;
			this.timerAuto.Interval = timerInterval;
			this.timerAuto.Enabled = true;
		}

		public bool GetVisibleState()
		{
			if (InvokeRequired)
				return (bool)Invoke(new Func<bool>(GetVisibleState));
			return Visible;
		}

		public void SetVisible(bool visible)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<bool>(SetVisible), visible);
				return;
			}
			Visible = visible;
		}

		/// <summary>
		/// Closes the form. Does not wait for it: the caller waits for
		/// <see cref="ProgressClosedNotification"/>. The thread argument is not used.
		/// </summary>
		public void CloseForm(Thread caller, EventArgs e)
		{
			if (IsDisposed || !IsHandleCreated)
			{
				// Already closed: tell the waiting caller again so it is not left waiting.
				OnProgressClosed();
				return;
			}
			BeginInvoke(new MethodInvoker(Close));
		}

		/// <summary>
		/// Shows one progress message: the step text and the caption when not empty, and the
		/// position when both step counts are known (TotalSteps &gt; 0, StepsSoFar &gt;= 0).
		/// Otherwise the count is unknown and, in auto mode, the timer moves the bar. Waits until
		/// the form has shown it, because callers reuse the arguments object. The thread argument
		/// is not used.
		/// </summary>
		public void ShowProgress(Thread caller, UpdateProgressArgs progressData)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<Thread, UpdateProgressArgs>(ShowProgress), caller, progressData);
				return;
			}
			if (!string.IsNullOrEmpty(progressData.StepString))
				lblStep.Text = progressData.StepString;
			if (!string.IsNullOrEmpty(progressData.CaptionString))
				Text = progressData.CaptionString;

			stepsKnown = progressData.TotalSteps > 0 && progressData.StepsSoFar >= 0;
			if (stepsKnown)
			{
				progressBar.Maximum = progressData.TotalSteps;
				progressBar.Value = Math.Min(progressData.StepsSoFar, progressData.TotalSteps);
			}
		}

		/// <summary>
		/// Brings the form to the front and activates it; called from the main form's thread. A form
		/// without a window (not yet shown, or already closed) is left alone.
		/// </summary>
		public void BringProgressToFront(object sender, EventArgs e)
		{
			if (IsHandleCreated && !IsDisposed)
				BeginInvoke(new MethodInvoker(ActivateIfOpen));
		}

		private void ActivateIfOpen()
		{
			if (!IsDisposed)
				Activate();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			ProgressCreatedNotification?.Invoke(this);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			timerAuto.Enabled = false;
			base.OnFormClosed(e);
			OnProgressClosed();
		}

		private void OnProgressClosed()
		{
			ProgressClosedNotification?.Invoke(this);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Cancel = true;
			btnCancel.Enabled = false;
		}

		private void timerAuto_Tick(object sender, EventArgs e)
		{
			if (stepsKnown)
				return;
			// Unknown count: a fixed 0..100 scale, one step per tick, back to the start at the end.
			progressBar.Maximum = 100;
			if (progressBar.Value >= progressBar.Maximum)
				progressBar.Value = progressBar.Minimum;
			else
				progressBar.Value = Math.Min(progressBar.Value + progressBar.Step, progressBar.Maximum);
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
			this.components = new System.ComponentModel.Container();
			this.lblStep = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.btnCancel = new System.Windows.Forms.Button();
			this.timerAuto = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblStep
			// 
			this.lblStep.AutoEllipsis = true;
			this.lblStep.Location = new System.Drawing.Point(12, 9);
			this.lblStep.Name = "lblStep";
			this.lblStep.Size = new System.Drawing.Size(360, 40);
			this.lblStep.TabIndex = 0;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 55);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(360, 23);
			this.progressBar.Step = 10;
			this.progressBar.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(297, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// timerAuto
			// 
			this.timerAuto.Tick += new System.EventHandler(this.timerAuto_Tick);
			// 
			// ProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			// The title is set before ClientSize: with ControlBox false, Mono leaves room for the
			// title bar only when the form already has a title, and a later title eats the client area.
			this.Text = "Progress";
			this.ClientSize = new System.Drawing.Size(384, 123);
			this.ControlBox = false;
			this.Controls.Add(this.lblStep);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
	}
}
