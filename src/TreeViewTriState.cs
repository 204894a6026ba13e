using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BugReporter
{
	/// <summary>
	/// A TreeView whose nodes carry a check box with three states: unchecked, checked and
	/// indeterminate. The boxes are state images (TreeView.CheckBoxes stays off), so a node's
	/// StateImageIndex holds its state: 0 unchecked, 1 checked, 2 indeterminate. A click on the
	/// box or Space on the selected node checks an unchecked or indeterminate node and unchecks a
	/// checked one. Each node's Checked property is true only while its state is Checked.
	/// </summary>
	public class TreeViewTriState : System.Windows.Forms.TreeView
	{
		/// <summary>
		/// Raised before a node takes a new state; setting Cancel keeps the node (and, for the
		/// node that was set, the whole change) as it was.
		/// </summary>
		public delegate void BeforeTriStateCheckEventHandler(object sender, TreeViewCancelTriStateEventArgs args);

		/// <summary>
		/// Raised once for the node that was set, after it and the nodes that follow it changed.
		/// </summary>
		public delegate void AfterTriStateCheckEventHandler(object sender, TreeViewTriStateEventArgs args);

		/// <summary>
		/// Data of BeforeTriStateCheck: the node and the state it is about to take.
		/// </summary>
		public class TreeViewCancelTriStateEventArgs : CancelEventArgs
		{
			public TreeViewCancelTriStateEventArgs(TreeNode node, CheckState newCheckState)
			{
				this.Node = node;
				this.NewCheckState = newCheckState;
			}

			public TreeNode Node { get; private set; }

			public CheckState NewCheckState { get; private set; }
		}

		/// <summary>
		/// Data of AfterTriStateCheck: the node that was set and the state that was asked for, even
		/// when its children now make it show another one.
		/// </summary>
		public class TreeViewTriStateEventArgs : EventArgs
		{
			public TreeViewTriStateEventArgs(TreeNode node, CheckState checkState)
			{
				this.Node = node;
				this.CheckState = checkState;
			}

			public TreeNode Node { get; private set; }

			public CheckState CheckState { get; private set; }
		}

		public event BeforeTriStateCheckEventHandler BeforeTriStateCheck;

		public event AfterTriStateCheckEventHandler AfterTriStateCheck;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageListStates;
		private bool useTriStateCheckBoxes = false;
		private bool autoCheckChilds = false;
		private bool autoCheckParents = false;

		public TreeViewTriState()
		{
			InitializeComponent();
			AddStateImages();
		}

		/// <summary>
		/// Shows the check boxes. Setting it also gives every node that has no state yet the one
		/// its Checked property says.
		/// </summary>
		[DefaultValue(false)]
		public bool UseTriStateCheckBoxes
		{
			get { return this.useTriStateCheckBoxes; }
			set
			{
				this.useTriStateCheckBoxes = value;
				this.StateImageList = value ? this.imageListStates : null;
				InitUnsetNodes(this.Nodes);
			}
		}

		/// <summary>
		/// A node set to Checked or Unchecked passes that state down to all its children, each of
		/// which may veto it for itself (and so for its own children).
		/// </summary>
		[DefaultValue(false)]
		public bool AutoCheckChilds
		{
			get { return this.autoCheckChilds; }
			set { this.autoCheckChilds = value; }
		}

		/// <summary>
		/// A node with children shows Checked when all of them are checked, Unchecked when none
		/// is, and Indeterminate otherwise; this is worked out again up to the root after each change.
		/// </summary>
		[DefaultValue(false)]
		public bool AutoCheckParents
		{
			get { return this.autoCheckParents; }
			set { this.autoCheckParents = value; }
		}

		/// <summary>
		/// Sets a node's state as a user's click would, with the events and the automatic checks.
		/// </summary>
		public void SetNodeCheckState(TreeNode node, CheckState state)
		{
			if (!RaiseBeforeTriStateCheck(node, state))
				return;

			ApplyDown(node, state);

			if (this.autoCheckParents)
			{
				for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
					ApplyState(parent, GetStateFromChildren(parent));
			}

			if (AfterTriStateCheck != null)
				AfterTriStateCheck(this, new TreeViewTriStateEventArgs(node, state));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!this.useTriStateCheckBoxes || e.Button != MouseButtons.Left)
				return;
			TreeViewHitTestInfo hit = HitTest(e.Location);
			if (hit.Node != null && hit.Location == TreeViewHitTestLocations.StateImage)
				ToggleNode(hit.Node);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && this.useTriStateCheckBoxes && this.SelectedNode != null && e.KeyCode == Keys.Space)
			{
				ToggleNode(this.SelectedNode);
				e.Handled = true;
			}
		}

		private void ToggleNode(TreeNode node)
		{
			if (GetState(node) == CheckState.Checked)
				SetNodeCheckState(node, CheckState.Unchecked);
			else
				SetNodeCheckState(node, CheckState.Checked);
		}

		/// <summary>
		/// Returns false when a handler vetoed the change.
		/// </summary>
		private bool RaiseBeforeTriStateCheck(TreeNode node, CheckState state)
		{
			TreeViewCancelTriStateEventArgs args = new TreeViewCancelTriStateEventArgs(node, state);
			if (BeforeTriStateCheck != null)
				BeforeTriStateCheck(this, args);
			return !args.Cancel;
		}

		/// <summary>
		/// Sets the node (already allowed) and, with AutoCheckChilds, each child that allows it.
		/// With AutoCheckParents a node whose children took the state then shows what they hold.
		/// </summary>
		private void ApplyDown(TreeNode node, CheckState state)
		{
			ApplyState(node, state);
			if (!this.autoCheckChilds || state == CheckState.Indeterminate || node.Nodes.Count == 0)
				return;

			foreach (TreeNode child in node.Nodes)
			{
				if (RaiseBeforeTriStateCheck(child, state))
					ApplyDown(child, state);
			}
			if (this.autoCheckParents)
				ApplyState(node, GetStateFromChildren(node));
		}

		private static CheckState GetStateFromChildren(TreeNode node)
		{
			bool anyChecked = false;
			bool anyUnchecked = false;
			foreach (TreeNode child in node.Nodes)
			{
				CheckState childState = GetState(child);
				if (childState == CheckState.Indeterminate)
					return CheckState.Indeterminate;
				if (childState == CheckState.Checked)
					anyChecked = true;
				else
					anyUnchecked = true;
			}
			if (anyChecked && anyUnchecked)
				return CheckState.Indeterminate;
			return anyChecked ? CheckState.Checked : CheckState.Unchecked;
		}

		/// <summary>
		/// A node that has no state image index yet counts by its Checked property.
		/// </summary>
		private static CheckState GetState(TreeNode node)
		{
			if (node.StateImageIndex < 0)
				return node.Checked ? CheckState.Checked : CheckState.Unchecked;
			return (CheckState)node.StateImageIndex;
		}

		private static void ApplyState(TreeNode node, CheckState state)
		{
			// Checked first: on Windows it writes the native state image, which the index then
			// overrides.
			node.Checked = (state == CheckState.Checked);
			node.StateImageIndex = (int)state;
		}

		private static void InitUnsetNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.StateImageIndex < 0)
					node.StateImageIndex = (int)GetState(node);
				InitUnsetNodes(node.Nodes);
			}
		}

		/// <summary>
		/// Draws the three boxes in CheckState order, so that a state's value is its image index.
		/// </summary>
		private void AddStateImages()
		{
			CheckBoxState[] boxes = { CheckBoxState.UncheckedNormal, CheckBoxState.CheckedNormal, CheckBoxState.MixedNormal };
			foreach (CheckBoxState box in boxes)
			{
				Bitmap bitmap = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.Transparent);
					CheckBoxRenderer.DrawCheckBox(g, new Point(2, 1), box);
				}
				this.imageListStates.Images.Add(bitmap);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.imageListStates = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// imageListStates
			// 
			this.imageListStates.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListStates.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListStates.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// TreeViewTriState
			// 
			this.Name = "TreeViewTriState";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
