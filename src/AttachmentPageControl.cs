/*
 * Keeps the report's attachments as rows of a details list view, each row's Tag holding its
 * AttachmentItem, so the list itself is the only store and GetAttachmentList reads it back in
 * display order. Adding builds a row for each chosen file, renaming goes through the list view's
 * label editing, and removing drops the selected rows.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BugReporter
{
	/// <summary>
	/// Lists the report's attachments and lets the user add, rename (in place) and remove them.
	/// </summary>
	public class AttachmentPageControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListView listViewAttachments;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnFolder;
		private System.Windows.Forms.ColumnHeader columnNewName;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRename;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;

		public AttachmentPageControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The attachments in the order shown.
		/// </summary>
		public List<AttachmentItem> GetAttachmentList()
		{
			List<AttachmentItem> list = new List<AttachmentItem>();
			// Each row's Tag was set to its AttachmentItem when the row was added, so the cast
			// holds for every row.
			foreach (ListViewItem item in listViewAttachments.Items)
				list.Add((AttachmentItem)item.Tag);
			return list;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog(this) != DialogResult.OK)
				return;
			// Multiselect is on, so several files can arrive at once; a file picked twice becomes
			// two rows.
			foreach (string fileName in openFileDialog1.FileNames)
			{
				AttachmentItem attachment = new AttachmentItem(fileName);
				// The three texts fill the File name, Folder and New name columns; the last stays
				// empty until a rename.
				ListViewItem item = new ListViewItem(new string[] { attachment.name, attachment.path, string.Empty });
				item.Tag = attachment;
				listViewAttachments.Items.Add(item);
			}
		}

		private void btnRename_Click(object sender, System.EventArgs e)
		{
			if (listViewAttachments.SelectedItems.Count == 0)
				return;
			// Focus goes to the list before the edit starts, and only the first selected row is
			// edited.
			listViewAttachments.Focus();
			listViewAttachments.SelectedItems[0].BeginEdit();
		}

		/// <summary>
		/// The edited label becomes the new name; the name column keeps the original file name.
		/// </summary>
		private void listViewAttachments_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			// Label is null when the edit was cancelled.
			if (e.Label == null)
				return;
			ListViewItem item = listViewAttachments.Items[e.Item];
			((AttachmentItem)item.Tag).NewName = e.Label;
			item.SubItems[2].Text = e.Label;
			// Cancelling keeps the row's label, the first column, on the original file name, so
			// the new name lives only in the Tag and the third column. Example: renaming log.txt
			// to crash.txt leaves log.txt under File name and shows crash.txt under New name.
			e.CancelEdit = true;
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			// A removed row takes its AttachmentItem with it, so the item no longer appears in
			// GetAttachmentList.
			foreach (ListViewItem item in listViewAttachments.SelectedItems)
				listViewAttachments.Items.Remove(item);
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
			this.listViewAttachments = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnFolder = new System.Windows.Forms.ColumnHeader();
			this.columnNewName = new System.Windows.Forms.ColumnHeader();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// listViewAttachments
			// 
			this.listViewAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.listViewAttachments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnName,
				this.columnFolder,
				this.columnNewName});
			this.listViewAttachments.FullRowSelect = true;
			this.listViewAttachments.HideSelection = false;
			this.listViewAttachments.LabelEdit = true;
			this.listViewAttachments.Location = new System.Drawing.Point(8, 8);
			this.listViewAttachments.Name = "listViewAttachments";
			this.listViewAttachments.Size = new System.Drawing.Size(448, 284);
			this.listViewAttachments.TabIndex = 0;
			this.listViewAttachments.UseCompatibleStateImageBehavior = false;
			this.listViewAttachments.View = System.Windows.Forms.View.Details;
			this.listViewAttachments.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewAttachments_AfterLabelEdit);
			// 
			// columnName
			// 
			this.columnName.Text = "File name";
			this.columnName.Width = 140;
			// 
			// columnFolder
			// 
			this.columnFolder.Text = "Folder";
			this.columnFolder.Width = 180;
			// 
			// columnNewName
			// 
			this.columnNewName.Text = "New name";
			this.columnNewName.Width = 120;
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.Location = new System.Drawing.Point(464, 8);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(88, 24);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "Add...";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRename
			// 
			this.btnRename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRename.Location = new System.Drawing.Point(464, 40);
			this.btnRename.Name = "btnRename";
			this.btnRename.Size = new System.Drawing.Size(88, 24);
			this.btnRename.TabIndex = 2;
			this.btnRename.Text = "Rename";
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemove.Location = new System.Drawing.Point(464, 72);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(88, 24);
			this.btnRemove.TabIndex = 3;
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "All files (*.*)|*.*";
			this.openFileDialog1.Multiselect = true;
			this.openFileDialog1.Title = "Add attachments";
			// 
			// AttachmentPageControl
			// 
			this.Controls.Add(this.listViewAttachments);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnRename);
			this.Controls.Add(this.btnRemove);
			this.Name = "AttachmentPageControl";
			this.Size = new System.Drawing.Size(560, 300);
			this.ResumeLayout(false);
		}
	}
}
