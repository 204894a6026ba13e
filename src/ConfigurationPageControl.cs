/*
 * Provides the page on which the user chooses an output folder and picks the report actions to
 * collect, and shows progress text for the collection. initTreeNode copies a DSConfig into
 * dsConfig, keeps the first copy it ever receives as the reset default, and builds a tree with one
 * node per category and one child per visible action row, each child linked to its row through
 * Tag. Tri-state check events write the user's choices back into the rows' Enabled flags and block
 * unchecking locked actions. Select All, Reset and the Show All box each rebuild the tree through
 * initTreeNode with cancelTreeCheckingEvent raised, so programmatic check changes are not written
 * back or vetoed. AddInfo and the BugReportPathFileName setter marshal onto the UI thread, so
 * other threads can call them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Data;

namespace BugReporter
{
	public class ConfigurationPageControl : System.Windows.Forms.UserControl, IReportConfiguration
	{
        private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblActions;
		private System.Windows.Forms.TextBox editFilename;
		private System.Windows.Forms.TextBox editOutput;
		private System.Windows.Forms.Button btnFilename;
        /// <summary>
        /// Output location; the folder button may append a trailing backslash here that the text
        /// box does not show.
        /// </summary>
        private string ZIPPath = string.Empty;

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.ImageList imageListTree;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnResetToDefault;
		/// <summary>
		/// Working copy that all check handlers edit; it stays null until initTreeNode succeeds,
		/// and the public queries need it set.
		/// </summary>
		private DSConfig dsConfig = null;
		/// <summary>
		/// Snapshot of the first configuration passed to initTreeNode; later calls do not replace
		/// it.
		/// </summary>
		private DSConfig dsConfigDefault = null;
		private TreeViewTriState treeViewTriState;
		private System.Windows.Forms.Button BtnSelectAll;
		/// <summary>
		/// While true, both tree check handlers return at once, so rebuilding the tree neither
		/// changes rows nor cancels checks.
		/// </summary>
		private bool cancelTreeCheckingEvent = false;
		private System.Windows.Forms.CheckBox chkShowAll;
		private System.Windows.Forms.Button btnInfo;
		private System.Windows.Forms.ToolTip toolTip1;

		public ConfigurationPageControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			toolTip1.SetToolTip(this.editFilename, Resources.TT_ConfigPage_Filename);
			toolTip1.SetToolTip(this.btnFilename, Resources.TT_ConfigPage_BtnFilename);
			toolTip1.SetToolTip(this.treeViewTriState, Resources.TT_ConfigPage_TreeView);
			toolTip1.SetToolTip(this.chkShowAll, Resources.TT_ConfigPage_ShowAll);
			toolTip1.SetToolTip(this.btnResetToDefault, Resources.TT_ConfigPage_ResetToDefault);
			toolTip1.SetToolTip(this.BtnSelectAll, Resources.TT_ConfigPage_BtnSelectAll);
			toolTip1.SetToolTip(this.btnInfo, Resources.TT_ConfigPage_Info);

			editFilename.Text = ZIPPath;
			treeViewTriState.Sort();
		}

		public DSConfig GetCurrentConfiguration()
		{
			return this.dsConfig;
		}

        /// <summary>
        /// Only the setter marshals to the UI thread; the getter reads the field directly.
        /// </summary>
        public string BugReportPathFileName
        {
            get
            {
                return ZIPPath;
            }
            set
            {
                if (this.InvokeRequired)
                {
                    SetBugReportPathFileNameHandler Handler = new SetBugReportPathFileNameHandler(SetBugReportPathFileName);
                    this.Invoke(Handler, new object[] { value });
                    return;
                }

                SetBugReportPathFileName(value);
            }
        }
        private delegate void AddInfoHandler(string Info, params object[] Params);
        private delegate string GetBugReportPathFileNameHandler();
        private delegate void SetBugReportPathFileNameHandler(string newValue);

        private void SetBugReportPathFileName(string sNewValue)
        {
            // Unlike the folder button, this stores the value exactly as given, with no trailing
            // backslash added.
            editFilename.Text = ZIPPath = sNewValue;
        }
		/// <summary>
		/// Info is a composite format string, so literal braces in it must be doubled; each call
		/// appends one line ending in CRLF.
		/// </summary>
		public void AddInfo(string Info, params object[] oArray)
		{
			if (this.InvokeRequired)
			{
				AddInfoHandler Handler = new AddInfoHandler(AddInfo);
				this.Invoke(Handler, new object[] { Info, oArray });
				return; 
			}
			string s;
			s = string.Format(Info, oArray);
			editOutput.AppendText(s + "\r\n");
		}

		/// <summary>
		/// Looks at every row of a category available for the product, whether or not it is shown
		/// in the tree, and matches the type case-insensitively, so "db" or "Db" also count.
		/// </summary>
		public bool IsDataBaseActionSelected()
		{
			foreach(DSConfig.ActionsRow row in dsConfig.Actions)
			{
				if(row.Enabled && Helper.IsReportCategoryAvailable(row.Category))
				{
					string s = row.Type;
					s = s.ToUpper();
					if(s == "DB")
						return true;
				}
			}
			return false;
		}
		public void ClearInfo()
		{
			editOutput.Clear();
		}
		/// <summary>
		/// Returns false only for a null argument; the working copy lets the user's edits stay off
		/// the caller's dataset until GetCurrentConfiguration is read.
		/// </summary>
		public bool initTreeNode(DSConfig dsconfig)
		{
			if(dsconfig == null) return false;
			//save default configuration
            if (this.dsConfigDefault == null)
                this.dsConfigDefault = (DSConfig)dsconfig.Copy();
			
			dsConfig = (DSConfig)dsconfig.Copy();

			this.treeViewTriState.Nodes.Clear();
			Hashtable hashCategory  = new Hashtable();
			// A row is skipped if its category is unavailable or has no event log installed, if it
			// is locked while Show All is off, or if it is not visible.
			foreach(DSConfig.ActionsRow row in dsConfig.Actions.Rows)
			{
				//filter actions which are not for current product
                if (!Helper.IsReportCategoryAvailable(row.Category) || !Helper.IsEventLogInstalled(row.Category))
                {
                    continue;
                }

				// Unless this box is checked, locked actions are left out of the tree.
				if(this.chkShowAll.Checked == false)
				{// filter all locked actions
					if(row.Locked)
						continue;
				}

				if(row.Visible == false)
					continue;

				//Add non-existing root node(category node)
				if(hashCategory[row.Category] == null)
				{
					TreeNode newNode = new TreeNode(row.Category);
					newNode.ImageIndex = 0;
					hashCategory[row.Category] = newNode;
				}

				TreeNode category = (TreeNode)hashCategory[row.Category];

				//create sub node
				TreeNode subNode = new TreeNode(row.ActionName);
				// Image 0 is the category icon; types without their own icon, such as "DB", reuse
				// image 1.
				switch(row.Type)
				{
					case "FileCopy":
						subNode.ImageIndex = 1;
						break;
					case "RegExport":
						subNode.ImageIndex = 2;
						break;
					case "ListFiles":
						subNode.ImageIndex = 3;
						break;
					default:
						subNode.ImageIndex = 1;
                        break;
				}
				subNode.SelectedImageIndex = subNode.ImageIndex;
				// The event handlers cast Tag back to the row to read Locked and to write Enabled.
				subNode.Tag = row;
				subNode.Checked = row.Enabled;
				if(row.Locked)
					subNode.ForeColor = SystemColors.GrayText;

				// A second row with the same category and action name gets no node; it still
				// follows the first one's check state through EnableAllRelatedHiddenRows.
				if(IsNodeUnique(category, subNode) ==true)// same sub node can not be added twice
					category.Nodes.Add(subNode);
			}

			//add category node to tree
			foreach(DictionaryEntry de in hashCategory)
			{
				TreeNode catNode = (TreeNode)hashCategory[de.Key];
				// A category starts checked only when each of its children is checked.
				catNode.Checked = this.allSubNodesChecked(catNode);
				this.treeViewTriState.Nodes.Add(catNode);
			}
			foreach(TreeNode topNode in this.treeViewTriState.Nodes)
			{
				topNode.ExpandAll();
			}

            //expand and init check states
            this.treeViewTriState.UseTriStateCheckBoxes = true;
            // Pushing check states into the tri-state control would otherwise run the check
            // handlers for every leaf.
            this.cancelTreeCheckingEvent = true;
            foreach (TreeNode topNode in this.treeViewTriState.Nodes)
            {
                InitAllNodeCheckState(topNode);
            }
            this.cancelTreeCheckingEvent = false;

            if (this.treeViewTriState.Nodes.Count > 0)
            {
                this.treeViewTriState.Nodes[0].EnsureVisible();
            }
            return true;
        }
		/// <summary>
		/// Returns true for a node with no children.
		/// </summary>
		private bool allSubNodesChecked(TreeNode parentNode)
		{
			foreach(TreeNode node in parentNode.Nodes)
			{
				if(node.Checked == false)
					return false;
			}
			return true;
		}
		private bool IsNodeUnique(TreeNode currentCat, TreeNode subNode)
		{
			foreach(TreeNode aNode in currentCat.Nodes)
			{
				DSConfig.ActionsRow desRow = (DSConfig.ActionsRow)aNode.Tag;
				DSConfig.ActionsRow srcRow = (DSConfig.ActionsRow)subNode.Tag;
				if(desRow.Category == srcRow.Category &&
				desRow.ActionName == srcRow.ActionName)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Children without a row in Tag are ignored, so a node whose children have no rows, or
		/// that has no children at all, counts as all locked.
		/// </summary>
		private bool AreAllSubNodesLocked(TreeNode parentNode)
		{
			foreach(TreeNode node in parentNode.Nodes)
			{
				DSConfig.ActionsRow row = (DSConfig.ActionsRow)node.Tag;
				if(row!=null && row.Locked == false)
					return false;
			}
			return true;
		}
		private bool AreSomeSubNodesLocked(TreeNode parentNode)
		{
			foreach(TreeNode node in parentNode.Nodes)
			{
				DSConfig.ActionsRow row = (DSConfig.ActionsRow)node.Tag;
				if(row!=null && row.Locked == true)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Example: choosing C:\Reports leaves the text box showing C:\Reports, and because
		/// FileInfo gives C:\ as its DirectoryName, ZIPPath becomes C:\Reports\; for the drive root
		/// C:\ DirectoryName is null and no backslash is added.
		/// </summary>
		private void btnFilename_Click(object sender, System.EventArgs e)
		{
            folderBrowserDialog1.ShowNewFolderButton = true;
            folderBrowserDialog1.SelectedPath = editFilename.Text;
            // The dialog result is not checked; since SelectedPath was preset to the current text,
            // cancelling leaves the path unchanged.
            folderBrowserDialog1.ShowDialog(this);
            editFilename.Text = folderBrowserDialog1.SelectedPath;
            FileInfo fi = new FileInfo(folderBrowserDialog1.SelectedPath);
            ZIPPath = editFilename.Text;
            if (fi.DirectoryName != null && fi.DirectoryName != string.Empty)
                ZIPPath += @"\";
		}
		/// <summary>
		/// initTreeNode copies its argument, so the default snapshot itself is never edited.
		/// </summary>
		private void btnResetToDefault_Click(object sender, System.EventArgs e)
		{
			if(dsConfigDefault!=null)
			{
				this.cancelTreeCheckingEvent = true;
				this.initTreeNode(dsConfigDefault);
				this.cancelTreeCheckingEvent = false;
			}
            // If the box was unchecked, this raises CheckedChanged, which rebuilds the tree a
            // second time from the newly reset dsConfig.
            this.chkShowAll.Checked = true;
        }

		/// <summary>
		/// Enables the rows in dsConfig, then rebuilds the tree so the checkboxes reflect the new
		/// Enabled values.
		/// </summary>
		private void BtnSelectAll_Click(object sender, System.EventArgs e)
		{
			this.cancelTreeCheckingEvent = true;
			foreach(TreeNode node in treeViewTriState.Nodes)
			{
				SelectAllNodes(node);
			}
			initTreeNode(dsConfig);
			this.cancelTreeCheckingEvent = false;
		}

		/// <summary>
		/// Sets Enabled on every row of an available category, including locked and hidden rows, no
		/// matter which node is passed.
		/// </summary>
		private void SelectAllNodes(TreeNode node)
		{
			foreach(DSConfig.ActionsRow row in dsConfig.Actions.Rows)
			{
                if (!Helper.IsReportCategoryAvailable(row.Category))
                    continue;

                //set all rows to be checked
				if(row.Enabled == false)
					row.Enabled = true;
			}
		}

		/// <summary>
		/// Recurses to the leaves and sets each leaf's tri-state from its plain Checked value,
		/// which initTreeNode took from row.Enabled.
		/// </summary>
		private void InitAllNodeCheckState(TreeNode node)
		{
			foreach(TreeNode subNode in node.Nodes)
			{
                if (subNode.Nodes.Count > 0)
                    InitAllNodeCheckState(subNode);
                else
                {
                    if (subNode.Checked == true)
                        this.treeViewTriState.SetNodeCheckState(subNode, CheckState.Checked);
                    else
                        this.treeViewTriState.SetNodeCheckState(subNode, CheckState.Unchecked);
                }
			}
		}

		/// <summary>
		/// Rebuilds from the working copy, so check choices already made survive switching locked
		/// rows in or out of view.
		/// </summary>
		private void chkShowAll_CheckedChanged(object sender, System.EventArgs e)
		{
			this.cancelTreeCheckingEvent = true;
			initTreeNode(dsConfig);
			this.cancelTreeCheckingEvent = false;		
		}

		/// <summary>
		/// Vetoes a check change before it is applied: a locked leaf cannot be unchecked, and a
		/// category cannot be unchecked when none of its children is unlocked.
		/// </summary>
		private void treeViewTriState_BeforeTriStateCheck(object sender, TreeViewTriState.TreeViewCancelTriStateEventArgs args)
		{
			if(this.cancelTreeCheckingEvent == true)
				return;
			TreeNode currentNode = args.Node;
			if(currentNode.Nodes.Count ==0)
			{
				DSConfig.ActionsRow row = (DSConfig.ActionsRow)currentNode.Tag;
				// If the node is locked
				if(row!=null && row.Locked==true)
				{
					// Do not allow unchecking it
					if(args.NewCheckState== CheckState.Unchecked)
						args.Cancel= true;
				}
			}
			else
			{
				if(args.NewCheckState== CheckState.Unchecked)
				{
					// do not allow unchecke if all sub are locked
					if(this.AreAllSubNodesLocked(currentNode)==true)
						args.Cancel= true;
				}
			}
		}

		/// <summary>
		/// Applies an accepted check change to the rows; for a category, only unlocked children are
		/// changed, and an Indeterminate state changes nothing.
		/// </summary>
		private void treeViewTriState_AfterTriStateCheck(object sender, TreeViewTriState.TreeViewTriStateEventArgs args)
		{
			if(this.cancelTreeCheckingEvent == true)
				return;
			//update the row status of dsConfig
			TreeNode currentNode = args.Node;
			if(currentNode.Nodes.Count == 0)
			{
				DSConfig.ActionsRow row = (DSConfig.ActionsRow)currentNode.Tag;
				// Indeterminate or Unchecked both count as disabled.
				row.Enabled= (args.CheckState== CheckState.Checked);
                // handle hidden action rows that have the same category and name
                EnableAllRelatedHiddenRows(row);
			}
            else
            {
                if (args.CheckState != CheckState.Indeterminate)
                {
                    for (int i = 0; i < currentNode.Nodes.Count; i++)
                    {
                        DSConfig.ActionsRow row = (DSConfig.ActionsRow)currentNode.Nodes[i].Tag;
                        if (row != null && row.Locked == false)
                        {
                            row.Enabled = (args.CheckState == CheckState.Checked);
                            // handle hidden action rows that have the same category and name
                            EnableAllRelatedHiddenRows(row);
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Copies row.Enabled to every row with the same category and action name, including rows
        /// that have no node in the tree.
        /// </summary>
        private void EnableAllRelatedHiddenRows(DSConfig.ActionsRow row)
        {
            foreach (DSConfig.ActionsRow tempRow in dsConfig.Actions.Rows)
            {
                if (tempRow.Category == row.Category && tempRow.ActionName == row.ActionName)
                    tempRow.Enabled = row.Enabled;
            }
        }

		/// <summary>
		/// Lists every enabled row in the working copy, including rows filtered out of the tree.
		/// </summary>
		private void btnInfo_Click(object sender, System.EventArgs e)
		{
			ClearInfo();
			foreach(DSConfig.ActionsRow row in dsConfig.Actions.Rows)
			{
				if(row.Enabled)
					this.editOutput.AppendText(string.Format("Category: {0} - Action: {1}", row.Category, row.ActionName)+ "\r\n");
            }
        }

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationPageControl));
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblActions = new System.Windows.Forms.Label();
            this.imageListTree = new System.Windows.Forms.ImageList(this.components);
            this.editFilename = new System.Windows.Forms.TextBox();
            this.editOutput = new System.Windows.Forms.TextBox();
            this.btnFilename = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnResetToDefault = new System.Windows.Forms.Button();
            this.BtnSelectAll = new System.Windows.Forms.Button();
            this.chkShowAll = new System.Windows.Forms.CheckBox();
            this.btnInfo = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.treeViewTriState = new TreeViewTriState();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lblActions
            // 
            resources.ApplyResources(this.lblActions, "lblActions");
            this.lblActions.Name = "lblActions";
            // 
            // imageListTree
            // 
            this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
            this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTree.Images.SetKeyName(0, "");
            this.imageListTree.Images.SetKeyName(1, "");
            this.imageListTree.Images.SetKeyName(2, "");
            this.imageListTree.Images.SetKeyName(3, "");
            // 
            // editFilename
            // 
            resources.ApplyResources(this.editFilename, "editFilename");
            this.editFilename.Name = "editFilename";
            this.editFilename.ReadOnly = true;
            this.toolTip1.SetToolTip(this.editFilename, resources.GetString("editFilename.ToolTip"));
            // 
            // editOutput
            // 
            resources.ApplyResources(this.editOutput, "editOutput");
            this.editOutput.BackColor = System.Drawing.Color.Gainsboro;
            this.editOutput.ForeColor = System.Drawing.Color.Black;
            this.editOutput.Name = "editOutput";
            this.editOutput.ReadOnly = true;
            // 
            // btnFilename
            // 
            resources.ApplyResources(this.btnFilename, "btnFilename");
            this.btnFilename.Name = "btnFilename";
            this.toolTip1.SetToolTip(this.btnFilename, resources.GetString("btnFilename.ToolTip"));
            this.btnFilename.UseVisualStyleBackColor = false;
            this.btnFilename.Click += new System.EventHandler(this.btnFilename_Click);
            // 
            // btnResetToDefault
            // 
            resources.ApplyResources(this.btnResetToDefault, "btnResetToDefault");
            this.btnResetToDefault.Name = "btnResetToDefault";
            this.toolTip1.SetToolTip(this.btnResetToDefault, resources.GetString("btnResetToDefault.ToolTip"));
            this.btnResetToDefault.UseVisualStyleBackColor = true;
            this.btnResetToDefault.Click += new System.EventHandler(this.btnResetToDefault_Click);
            // 
            // BtnSelectAll
            // 
            this.BtnSelectAll.AccessibleRole = System.Windows.Forms.AccessibleRole.Grip;
            resources.ApplyResources(this.BtnSelectAll, "BtnSelectAll");
            this.BtnSelectAll.Name = "BtnSelectAll";
            this.toolTip1.SetToolTip(this.BtnSelectAll, resources.GetString("BtnSelectAll.ToolTip"));
            this.BtnSelectAll.UseVisualStyleBackColor = true;
            this.BtnSelectAll.Click += new System.EventHandler(this.BtnSelectAll_Click);
            // 
            // chkShowAll
            // 
            resources.ApplyResources(this.chkShowAll, "chkShowAll");
            this.chkShowAll.Checked = true;
            this.chkShowAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowAll.Name = "chkShowAll";
            this.chkShowAll.UseVisualStyleBackColor = true;
            this.chkShowAll.CheckedChanged += new System.EventHandler(this.chkShowAll_CheckedChanged);
            // 
            // btnInfo
            // 
            resources.ApplyResources(this.btnInfo, "btnInfo");
            this.btnInfo.Name = "btnInfo";
            this.toolTip1.SetToolTip(this.btnInfo, resources.GetString("btnInfo.ToolTip"));
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // treeViewTriState
            // 
            resources.ApplyResources(this.treeViewTriState, "treeViewTriState");
            this.treeViewTriState.AutoCheckChilds = true;
            this.treeViewTriState.AutoCheckParents = true;
            this.treeViewTriState.HideSelection = false;
            this.treeViewTriState.ImageList = this.imageListTree;
            this.treeViewTriState.Name = "treeViewTriState";
            this.toolTip1.SetToolTip(this.treeViewTriState, resources.GetString("treeViewTriState.ToolTip"));
            this.treeViewTriState.UseTriStateCheckBoxes = true;
            this.treeViewTriState.BeforeTriStateCheck += new TreeViewTriState.BeforeTriStateCheckEventHandler(this.treeViewTriState_BeforeTriStateCheck);
            this.treeViewTriState.AfterTriStateCheck += new TreeViewTriState.AfterTriStateCheckEventHandler(this.treeViewTriState_AfterTriStateCheck);
            // 
            // ConfigurationPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.chkShowAll);
            this.Controls.Add(this.BtnSelectAll);
            this.Controls.Add(this.treeViewTriState);
            this.Controls.Add(this.btnResetToDefault);
            this.Controls.Add(this.btnFilename);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblActions);
            this.Controls.Add(this.editFilename);
            this.Controls.Add(this.editOutput);
            this.Name = "ConfigurationPageControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
