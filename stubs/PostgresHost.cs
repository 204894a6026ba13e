// Stand-in support code: maps SQL Server instance names to the PostgreSQL host that serves here,
// and builds the connection strings of the stand-ins that reach it.
using System;
using Npgsql;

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

		/// <summary>
		/// Connection string for the database on host as userName; an empty password is left out,
		/// for a server that trusts the connection. Without pooling, closing a connection really
		/// ends the session on the server.
		/// </summary>
		public static string GetConnectionString(string host, string userName, string password, string database)
		{
			NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
			builder.Host = host;
			builder.Username = userName;
			if (!string.IsNullOrEmpty(password))
			{
				builder.Password = password;
			}
			builder.Database = database;
			builder.Pooling = false;
			return builder.ConnectionString;
		}
	}
}
