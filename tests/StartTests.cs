/*
 * Opens the real main window on the shipped configuration and checks its three tab pages, the
 * General actions in the tree, and that the report path ends in a backslash.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BugReporter.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowHasThreePagesAndShowsTheShippedActions()
		{
			TestEnvironment.Init();
			using (MainForm form = new MainForm())
			{
				TabControl tabs = TestEnvironment.Find<TabControl>(form, "tabControl");
				Assert.IsType<DescriptionPage>(tabs.TabPages[0]);
				Assert.IsType<AttachmentPage>(tabs.TabPages[1]);
				// The configuration page is the first control inside the third tab, not the tab
				// itself.
				ConfigurationPageControl configuration = Assert.IsType<ConfigurationPageControl>(tabs.TabPages[2].Controls[0]);

				TreeNode general = TestEnvironment.Node(TestEnvironment.Find<TreeViewTriState>(form, "treeViewTriState").Nodes, "General");
				string[] actions = general.Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
				Assert.Contains("Platform log files", actions);
				Assert.Contains("Registry", actions);
				Assert.EndsWith(@"\", configuration.BugReportPathFileName);
			}
		}
	}
}
