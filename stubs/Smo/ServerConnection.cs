// Stands in for SMO's Microsoft.SqlServer.Management.Common.ServerConnection (SQL Server
// Management Objects); here it connects to PostgreSQL through Npgsql.
using Npgsql;
using Stubs;

namespace Microsoft.SqlServer.Management.Common
{
	/// <summary>
	/// Connection to a database server, named by a SQL Server instance name. It reaches the
	/// PostgreSQL server on the host named before the backslash, as the given user.
	/// </summary>
	public class ServerConnection
	{
		readonly string host;
		readonly string userName;
		readonly string password;
		NpgsqlConnection connection;

		/// <summary>
		/// Nothing is opened until <see cref="Connect"/> or the first query.
		/// </summary>
		/// <param name="serverInstance">"host\instance", or only "host"; "(local)" is this machine.</param>
		/// <param name="userName">PostgreSQL role to log in as.</param>
		/// <param name="password">Its password; empty when the server trusts the connection.</param>
		public ServerConnection(string serverInstance, string userName, string password)
		{
			host = PostgresHost.FromInstanceName(serverInstance);
			this.userName = userName;
			this.password = password;
		}

		/// <summary>
		/// SQL Server setting, kept for the callers; it does not apply to PostgreSQL here.
		/// </summary>
		public bool TrustServerCertificate { get; set; }

		/// <summary>
		/// SQL Server setting, kept for the callers; it does not apply to PostgreSQL here.
		/// </summary>
		public bool EncryptConnection { get; set; }

		/// <summary>
		/// Opens the connection to the server (its maintenance database "postgres"). Throws what
		/// Npgsql throws when it can't connect.
		/// </summary>
		public void Connect()
		{
			if (connection != null)
			{
				return;
			}
			NpgsqlConnection opened = new NpgsqlConnection(GetConnectionString("postgres"));
			opened.Open();
			connection = opened;
		}

		/// <summary>
		/// Closes the connection; does nothing when there is none.
		/// </summary>
		public void Disconnect()
		{
			if (connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}

		/// <summary>
		/// Runs a query on the server connection, connecting first if needed, with
		/// <paramref name="name"/> as its parameter @name; returns the first column of the first
		/// row, or null when there is no row.
		/// </summary>
		internal object ExecuteScalar(string sql, string name)
		{
			Connect();
			using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
			{
				command.Parameters.AddWithValue("name", name);
				return command.ExecuteScalar();
			}
		}

		/// <summary>
		/// Opens a new connection to the given database on the same server as the same user.
		/// </summary>
		internal NpgsqlConnection OpenDatabase(string database)
		{
			NpgsqlConnection opened = new NpgsqlConnection(GetConnectionString(database));
			opened.Open();
			return opened;
		}

		string GetConnectionString(string database)
		{
			return PostgresHost.GetConnectionString(host, userName, password, database);
		}
	}
}
