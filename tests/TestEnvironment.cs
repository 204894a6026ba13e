using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BugReporter.Tests
{
	/// <summary>
	/// A private registry, event log and temp folder for the whole test run, the stand-ins of stubs/
	/// on PATH, and small helpers to reach the controls of the program's pages.
	/// </summary>
	internal static class TestEnvironment
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "BisConfigCollectorTests-" + Guid.NewGuid().ToString("N"));

		public static readonly string RepositoryFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

		static TestEnvironment()
		{
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder("registry"));
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + NewFolder("eventlog"));
			Environment.SetEnvironmentVariable("PATH", Path.Combine(RepositoryFolder, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
		}

		/// <summary>
		/// Makes sure that the environment is set before a test touches the registry.
		/// </summary>
		public static void Init()
		{
		}

		public static string NewFolder(string name)
		{
			return Directory.CreateDirectory(Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;
		}

		public static string WriteFile(string folder, string name, string text)
		{
			string file = Path.Combine(folder, name);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
			return file;
		}

		public static void SetLocalMachineValue(string key, string name, string value)
		{
			using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(key))
				regKey.SetValue(name, value);
		}

		public static void DeleteLocalMachineKey(string key)
		{
			Registry.LocalMachine.DeleteSubKeyTree(key, false);
		}

		/// <summary>
		/// The control of that name and type among the descendants of parent.
		/// </summary>
		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		public static TreeNode Node(TreeNodeCollection nodes, string text)
		{
			return nodes.Cast<TreeNode>().Single(node => node.Text == text);
		}
	}
}
