/*
 * Builds one report run from six action rows and checks how its configuration control turns them
 * into a tri-state tree: one root per available category, one leaf shared by rows with the same
 * action name, locked rows that stay enabled, and the show-all, select-all, reset and info
 * buttons. Row reads the actions table in the order the rows are written, so each index below
 * names one of those lines.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BugReporter.Tests
{
	/// <summary>
	/// The action tree: categories, locked and hidden actions, and its buttons.
	/// </summary>
	public class ConfigurationTests
	{
		/// <summary>
		/// Row 1 repeats row 0's category and action with a false last field, rows 2 and 4 have a
		/// true eighth field and stay enabled in the lock check, and row 5's category has no
		/// installation path, so it gets no root.
		/// </summary>
		private readonly ReportRun run = new ReportRun(ReportRun.WriteConfig(new[]
		{
			"General|Logs|FileCopy|logs|Logs|false|true|false|true",
			"General|Logs|FileCopy|more logs|Logs|false|true|false|false",
			"General|Registry|RegExport|HKLM|Registry|false|true|true|true",
			"General|Versions|ListFiles|bin|FileInfo|false|false|false|true",
			"BIS Platform|Basics|FileCopy|basics|Basics|false|true|true|true",
			"Automation Engine|Automation logs|FileCopy|logs|Automation|false|false|false|true",
		}));
		private readonly TreeViewTriState tree;

		public ConfigurationTests()
		{
			tree = TestEnvironment.Find<TreeViewTriState>(run.Configuration, "treeViewTriState");
		}

		private DSConfig.ActionsRow Row(int index)
		{
			return (DSConfig.ActionsRow)run.Configuration.GetCurrentConfiguration().Actions.Rows[index];
		}

		[Fact]
		public void TreeHasOneRootPerAvailableCategoryAndShowAllShowsTheLockedActions()
		{
			// Root order isn't asserted, hence the sort; General has three leaves because rows 0
			// and 1 share the Logs node.
			Assert.Equal(new[] { "BIS Platform", "General" }, tree.Nodes.Cast<TreeNode>().Select(node => node.Text).OrderBy(text => text));
			Assert.Equal(3, TestEnvironment.Node(tree.Nodes, "General").Nodes.Count);

			// With show-all off, locked Registry leaves General, and BIS Platform, whose only row
			// is locked, loses its root altogether.
			TestEnvironment.Find<CheckBox>(run.Configuration, "chkShowAll").Checked = false;
			TreeNode general = Assert.Single(tree.Nodes.Cast<TreeNode>());
			Assert.Equal("General", general.Text);
			Assert.Equal(new[] { "Logs", "Versions" }, general.Nodes.Cast<TreeNode>().Select(node => node.Text));
		}

		[Fact]
		public void LockedActionsCannotBeUnchecked()
		{
			TreeNode general = TestEnvironment.Node(tree.Nodes, "General");
			tree.SetNodeCheckState(TestEnvironment.Node(general.Nodes, "Registry"), CheckState.Unchecked);
			tree.SetNodeCheckState(TestEnvironment.Node(tree.Nodes, "BIS Platform"), CheckState.Unchecked);

			Assert.True(Row(2).Enabled);
			Assert.True(Row(4).Enabled);
			Assert.True(TestEnvironment.Node(general.Nodes, "Registry").Checked);
			Assert.True(TestEnvironment.Node(tree.Nodes, "BIS Platform").Checked);
		}

		[Fact]
		public void UncheckingACategoryDisablesItsUnlockedActionsAndTheirHiddenTwins()
		{
			TreeNode general = TestEnvironment.Node(tree.Nodes, "General");
			// Rows 0 and 1 go off together, locked row 2 stays on, so General shows the
			// Indeterminate image; StateImageIndex holds the CheckState value.
			tree.SetNodeCheckState(general, CheckState.Unchecked);

			Assert.False(Row(0).Enabled);
			Assert.False(Row(1).Enabled);
			Assert.True(Row(2).Enabled);
			Assert.Equal((int)CheckState.Indeterminate, general.StateImageIndex);

			// Re-checking the shared Logs leaf turns its hidden twin, row 1, back on as well.
			tree.SetNodeCheckState(TestEnvironment.Node(general.Nodes, "Logs"), CheckState.Checked);
			Assert.True(Row(1).Enabled);
		}

		[Fact]
		public void SelectAllResetAndInfo()
		{
			TextBox output = TestEnvironment.Find<TextBox>(run.Configuration, "editOutput");
			Button info = TestEnvironment.Find<Button>(run.Configuration, "btnInfo");
			// PerformClick only raises Click on a button that can be selected, which needs the
			// control on a shown form.
			using (Form form = new Form())
			{
				form.Controls.Add(run.Configuration);
				form.Show();

				// Select all enables row 3 but not row 5, whose category is unavailable.
				TestEnvironment.Find<Button>(run.Configuration, "BtnSelectAll").PerformClick();
				Assert.True(Row(3).Enabled);
				Assert.False(Row(5).Enabled);
				info.PerformClick();
				Assert.Contains("Category: General - Action: Versions", output.Text);

				TestEnvironment.Find<Button>(run.Configuration, "btnResetToDefault").PerformClick();
				Assert.False(Row(3).Enabled);
				info.PerformClick();
				Assert.DoesNotContain("Versions", output.Text);
			}
		}

		[Fact]
		public void DatabaseActionCountsOnlyWhenEnabledInAnAvailableCategory()
		{
			// Row 1 alone has a true seventh field, but its category is unavailable, so the check
			// starts false; enabling row 0, in General, turns it true.
			ReportRun database = new ReportRun(ReportRun.WriteConfig(new[]
			{
				"General|Database|DB||Database|false|false|false|true",
				"Automation Engine|Database|db||Database|false|true|false|true",
			}));
			Assert.False(database.Configuration.IsDataBaseActionSelected());
			((DSConfig.ActionsRow)database.Configuration.GetCurrentConfiguration().Actions.Rows[0]).Enabled = true;
			Assert.True(database.Configuration.IsDataBaseActionSelected());
		}
	}
}
