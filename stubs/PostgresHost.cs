// Stand-in support code: maps SQL Server instance names to the PostgreSQL host that serves here.
using System;

namespace Stubs
{
	/// <summary>
	/// Turns a SQL Server instance name ("host\instance") into the host of the PostgreSQL server
	/// that stands in for that instance.
	/// </summary>
	internal static class PostgresHost
	{
		/// <summary>
		/// The part before the backslash; "(local)" means this machine and gives "localhost".
		/// </summary>
		public static string FromInstanceName(string instanceName)
		{
			string host = instanceName.Split('\\')[0];
			if (string.Equals(host, "(local)", StringComparison.OrdinalIgnoreCase))
			{
				return "localhost";
			}
			return host;
		}
	}
}
