/*
 * A tab page that holds an attachment-list control, reports the page as valid when the list has
 * items, and copies those items into a target folder. CopyAttachments fetches the list once,
 * creates the folder, and then handles each item in turn. For each item it updates the progress
 * display, logs the name to the report configuration, and then either saves the image as JPEG or
 * copies the file from its source path, overwriting any file already there. If one item fails, the
 * error is logged and the loop moves on. A cancel request is checked after each item.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace BugReporter
{
    public class AttachmentPage : TabPage, IReportAttachments
    {
        private System.ComponentModel.IContainer components;
        private AttachmentPageControl attachmentPageControl;

        public AttachmentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call reads a fresh list from the hosted control, so validity follows whatever is
        /// listed at the moment.
        /// </summary>
        public bool IsValid()
        {
            return Attachments.Count > 0;
        }

        public void CopyAttachments(string TargetPath, IReportConfiguration uiBugConfiguration, IDisplayProgressUI uiProgress)
        {
            List<AttachmentItem> workList = this.attachmentPageControl.GetAttachmentList();

            // With no items, nothing is created or logged, not even the target folder.
            if (workList.Count == 0)
                return;

            Helper.CreateDirectoryEx(TargetPath);

            // Total steps equal the item count, and the step counter rises before each display, so
            // three items show as 1, 2 and 3 of 3.
            UpdateProgressArgs ProgressData = new UpdateProgressArgs(string.Empty, string.Empty, workList.Count, 0);

            foreach (var attachmentFile in workList)
            {
                ProgressData.StepsSoFar++;
                try
                {
                    uiProgress.UpdateProgressDisplay(ProgressData);
                    // A non-empty NewName renames the copy; otherwise the item keeps its own name.
                    string newName = (attachmentFile.NewName != string.Empty ? attachmentFile.NewName : attachmentFile.name);

                    uiBugConfiguration.AddInfo(Resources.INFO_CopyAttachment, newName);

                    if (attachmentFile.type == "image")
                    {
                        // Images are saved again as JPEG under a .jpg name, e.g. "shot.png"
                        // becomes "shot.jpg" and "shot" becomes "shot.jpg". Only the last
                        // extension is replaced.
                        newName = Path.ChangeExtension(newName, ".jpg");
                        // The image held in memory by the item is written out, so no source path
                        // is read.
                        attachmentFile.image.Save(Path.Combine(TargetPath, newName), ImageFormat.Jpeg);
                    }
                    else
                    {
                        string source = Path.Combine(attachmentFile.path, attachmentFile.name);
                        // This item's display call has already run, so this text appears with the
                        // next item's step.
                        ProgressData.StepString = string.Format("Copy attachment {0}", source);
                        // Overwrite is true, so a file with the same name in the target folder is
                        // replaced.
                        File.Copy(source, Path.Combine(TargetPath, newName), true);
                    }
                }
                // A file that can't be read or written is noted, and the next one is copied.
                catch (Exception ex)
                {
                    ProgressData.StepString = string.Format(Resources.MSG_ERR_CopyAttachmentFailed, ex.Message);
                    // The original item name is logged here, not the new name.
                    uiBugConfiguration.AddInfo(Resources.MSG_ERR_CopyAttachmentFailed, attachmentFile.name);
                }
                // The item in progress always finishes or fails first, and a cancel leaves the
                // earlier copies in place.
                if (uiProgress.Cancel)
                    return;
            }
        }

        public List<AttachmentItem> Attachments
        {
            // Every access reads through to the hosted control, and the page keeps no list of its
            // own.
            get { return attachmentPageControl.GetAttachmentList(); }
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
        /// Layout and text for the control and the page come from resources keyed by this type, and
        /// the page is named tpAttachments.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentPage));
            this.attachmentPageControl = new AttachmentPageControl();
            this.SuspendLayout();
            // 
            // attachmentPageControl
            // 
            resources.ApplyResources(this.attachmentPageControl, "attachmentPageControl");
            this.attachmentPageControl.Name = "attachmentPageControl";
            // 
            // AttachmentPage
            // 
            this.Controls.Add(this.attachmentPageControl);
            resources.ApplyResources(this, "$this");
            this.Name = "tpAttachments";
            this.ResumeLayout(false);
        }
    }
}
