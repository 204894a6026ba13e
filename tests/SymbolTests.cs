/*
 * Checks how ReportControler expands symbols in action paths, using a configuration with no
 * actions and three registry symbols: one under local machine, one under current user, and one
 * whose key never exists. ReplaceSymbols is private, so it is called through reflection.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace BugReporter.Tests
{
	/// <summary>
	/// Symbols in action paths: the special folders and the configured registry symbols.
	/// </summary>
	public class SymbolTests
	{
		private readonly ReportRun run = new ReportRun(ReportRun.WriteConfig(new string[0],
			@"$BIS$|HKLM\SOFTWARE\Security Systems\SymbolTest|Folder",
			@"$USER$|HKCU\Software\BisConfigCollectorSymbolTest|Folder",
			@"$GONE$|HKEY_LOCAL_MACHINE\SOFTWARE\Security Systems\Missing|Folder"));

		private string ReplaceSymbols(string path)
		{
			return (string)typeof(ReportControler).GetMethod("ReplaceSymbols", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(run.Controler, new object[] { path });
		}

		[Fact]
		public void SpecialFoldersAreReplacedInAnUppercasedPath()
		{
			// The rest of the path is uppercased: $ProgramFiles$\App\log becomes the Program Files
			// folder plus \APP\LOG, and a path with no keyword yields an empty string.
			Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\APP\LOG", run.Controler.CheckForSpecialKeywords(@"$ProgramFiles$\App\log"));
			Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\APP", ReplaceSymbols(@"%ProgramData%\App"));
			Assert.Equal(string.Empty, run.Controler.CheckForSpecialKeywords(@"C:\App"));
		}

		[Fact]
		public void RegistrySymbolsAreReadFromTheirKeys()
		{
			TestEnvironment.SetLocalMachineValue(@"SOFTWARE\Security Systems\SymbolTest", "Folder", @"D:\BIS\");
			using (RegistryKey user = Registry.CurrentUser.CreateSubKey(@"Software\BisConfigCollectorSymbolTest"))
				user.SetValue("Folder", @"E:\Home");
			try
			{
				// The trailing backslash in D:\BIS\ is not doubled when it is joined with \Logs.
				Assert.Equal(@"D:\BIS\Logs", ReplaceSymbols(@"$BIS$\Logs"));
				Assert.Equal(@"E:\Home\Logs", ReplaceSymbols(@"$USER$\Logs"));
				// A missing key leaves the symbol in place and writes a not-found line to the
				// output box.
				Assert.Equal(@"$GONE$\Logs", ReplaceSymbols(@"$GONE$\Logs"));
				Assert.Contains(@"*** Registry path 'HKEY_LOCAL_MACHINE\SOFTWARE\Security Systems\Missing' not found", TestEnvironment.Find<TextBox>(run.Configuration, "editOutput").Text);
			}
			finally
			{
				// The current-user key is removed even when an assertion fails, so it does not
				// carry over into later runs.
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\BisConfigCollectorSymbolTest", false);
			}
		}
	}
}
