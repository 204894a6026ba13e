using System;
using System.Windows.Forms;

namespace BugReporter
{
	/// <summary>
	/// Starts the application with its main window.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
